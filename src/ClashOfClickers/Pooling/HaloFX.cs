/*
 * Pooled halo effect whose initialization only passes the spawn manager on to the base class.
 */
using UnityEngine;

namespace ClashOfClickers.Pooling
{
    public class HaloFX : PowerUpFX
    {
        public override void Init(int deckInd, Managers.FXPowerUpsSpawnManager fxPowerUpsSpawnManager, Transform transform){
            base.Init(deckInd, fxPowerUpsSpawnManager, transform);
        }
    }
    

}
