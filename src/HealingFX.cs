/*
 * Healing power-up effect that moves itself under a given parent and plays its particle system for
 * _effectTime seconds. It then stops emitting and waits two seconds. Finally it restores its
 * earlier parent and hands itself back to the spawn manager as a HealingFX.
 */
using System.Collections;
using System.Collections.Generic;
using ClashOfClickers.Managers;
using TaldeNor.DesignPatterns;
using UnityEngine;
using ClashOfClickers.Pooling;

public class HealingFX : PowerUpFX
{
    [SerializeField]
    private float _effectTime = 0;

    [SerializeField]
    private ParticleSystem _particleSystem;

    private float _secondsPassed = 0;

    private bool _isDisabling = false;

    private Transform _originalParent;

    void Update()
	{
        UpdateParticles();
	}

    public override void Init(FXPowerUpsSpawnManager fxPowerUpsSpawnManager, PoolObjType type, Transform parent)
    {
        // The base overload only stores the manager. The parent argument is applied below.
        base.Init(fxPowerUpsSpawnManager, type, transform);

        // The parent from before reparenting is saved so that DisableParticles can put the object
        // back there before pooling it.
        _originalParent = transform.parent;

        transform.parent = parent;

        InitEffects();
    }
                
    public override void OnFXFinished(PoolObjType type)
    {
        StartCoroutine(DisableParticles(type));
    }

    protected override void InitEffects()
    {
        _secondsPassed = 0f;
        // The flag is cleared so that a reused instance can trigger its release again.
        _isDisabling = false;

        _particleSystem.Play();
    }

    protected override void UpdateParticles()
    {
        _secondsPassed += Time.deltaTime;

        // Once time is up, the release coroutine starts a single time until the object is reused.
        if (!_isDisabling && _secondsPassed > _effectTime)
        {
            _isDisabling = true;
            OnFXFinished(PoolObjType.HealingFX);
        }
    }

    private IEnumerator DisableParticles(PoolObjType type)
    {
        _particleSystem.Stop();

        // Stop only halts emission, so the wait lets particles already emitted fade before the
        // object is pooled.
        yield return new WaitForSeconds(2.0f);
        transform.parent = _originalParent;
        _fxPowerUpsSpawnManager.ReleasePowerUpOfType(type, transform);
    }
}
