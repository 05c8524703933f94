/*
 * Base for pooled power-up effects. Both Init overloads only store the spawn manager, and
 * OnFXFinished returns this transform to it under the given pool type. InitEffects and
 * UpdateParticles are empty hooks for subclasses.
 */
using ClashOfClickers.Pooling;
using FXPowerUpsSpawnManager = ClashOfClickers.Managers.FXPowerUpsSpawnManager;
using UnityEngine;

public class PowerUpFX : MonoBehaviour
{
    /// <summary>
    /// This field is set by Init, so Init must run before OnFXFinished.
    /// </summary>
    protected FXPowerUpsSpawnManager _fxPowerUpsSpawnManager;

    public virtual void Init(int deckInd, FXPowerUpsSpawnManager fxPowerUpsSpawnManager, Transform transform = null)
    {
        _fxPowerUpsSpawnManager = fxPowerUpsSpawnManager;
    }

    public virtual void Init(FXPowerUpsSpawnManager fxPowerUpsSpawnManager, PoolObjType poolObjType, Transform transform = null)
    {
        _fxPowerUpsSpawnManager = fxPowerUpsSpawnManager;
    }

    public virtual void OnFXFinished(PoolObjType type)
    {
        _fxPowerUpsSpawnManager.ReleasePowerUpOfType(type, transform);
    }

    protected virtual void InitEffects()
    {
        
    }

    protected virtual void UpdateParticles()
    {
        
    }
}
