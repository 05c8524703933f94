/*
 * Power-up effect that sits under a caller-given parent while playing and goes back to its earlier
 * parent when finished.
 */
using UnityEngine;
using ClashOfClickers.Pooling;
using ClashOfClickers.Managers;

public class SkullsFX : PowerUpFX
{
    Transform _originalParent;

    public override void Init(FXPowerUpsSpawnManager fxPowerUpsSpawnManager, PoolObjType poolObjType, Transform parent = null)
    {
        base.Init(fxPowerUpsSpawnManager, poolObjType, null);
        // Records the parent before reparenting so OnFXFinished can restore it.
        this._originalParent = transform.parent;
        transform.parent = parent;
    }

    public override void OnFXFinished(PoolObjType type)
    {
        transform.parent = _originalParent;
        base.OnFXFinished(type);
    }
}
