/*
 * Places a pooled battle effect between two fighters and hands it back to the spawn manager when
 * it ends. Init stores the manager and the fighters, then positions the effect at once.
 */
using UnityEngine;
using ClashOfClickers.Managers;

public class FinishFX : MonoBehaviour
{
    [HideInInspector]
    public Fighter [] warriors;

    FXBattleSpawnManager _fxBattleSpawnManager;
    Vector3 _halfPos;

    [SerializeField]
    Vector3 _offsetPos;
    [SerializeField]
    bool _offsetZFixed;

    [SerializeField]
    float _randomAmplitudeFactorOffset;

    public void Init(FXBattleSpawnManager fxBattleSpawnManager, Fighter[] warriors)
    {
        this._fxBattleSpawnManager = fxBattleSpawnManager;
        this.warriors = warriors;
        SetPosition();
    }

    public void SetPosition()
    {
        if (warriors != null)
        {           
            // Needs at least two fighters. For example, x values of 2 and 6 average to 4.
            _halfPos = warriors[0].transform.position + warriors[1].transform.position;
            _halfPos /= 2f;
            // Random.value is in 0..1, so each axis shifts by up to half the factor either way.
            _halfPos.x += _randomAmplitudeFactorOffset * (Random.value - 0.5f);
            _halfPos.y += _randomAmplitudeFactorOffset * (Random.value - 0.5f);
            transform.position = _halfPos;
        }

        var position2 = transform.position;
        position2 += _offsetPos;
      
        // Replaces z with the offset's z instead of adding it.
        if (_offsetZFixed)
            position2.z = _offsetPos.z;

        transform.position = position2;
    }

    public void WhenFinishFX(ClashOfClickers.Pooling.PoolObjType type)
    {
        _fxBattleSpawnManager.ReleaseFX(type, this.transform);
    }
}
