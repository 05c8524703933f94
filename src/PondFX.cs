/*
 * Pond poison power-up effect, set at a fixed depth. Init shows the runes, hides the pond and its
 * glow, then reads the active duration for the deck slot from MetaSkillManager. PondFXEventHelper
 * calls OnRunesAnimationFinished to hide the runes and OnPondCooldownFinished to reveal the pond.
 * Once the duration is exceeded, the disable animation plays and the object returns to the spawn
 * manager after the clip's length.
 */
using System.Collections;
using System.Collections.Generic;
using ClashOfClickers.Managers;
using ClashOfClickers.Pooling;
using TaldeNor.DesignPatterns;
using UnityEngine;

public class PondFX : PowerUpFX
{
    [SerializeField]
    private GameObject _runes;
    [SerializeField]
    private GameObject _pond;
    [SerializeField]
    private GameObject _pondGlow;
    [SerializeField]
    private Animation _pondDisableAnimation;
    [SerializeField]
    private AnimationClip _pondDisableAnimationClip;
    /// <summary>
    /// This value is not serialized. Init sets it from the power-up's ActiveDuration.
    /// </summary>
    private float _effectTime = 0;
    private float _secondsPassedSinceStart = 0;
    private bool _isDisabling = false;
    [SerializeField]
    private float _depth = 110;
        
    void Update()
    {
        UpdateParticles();
    }

    public override void Init(int deckInd, FXPowerUpsSpawnManager fxPowerUpsSpawnManager, Transform transform)
    {
        base.Init(deckInd, fxPowerUpsSpawnManager, transform);
        InitEffects();

        // It is set after InitEffects, but UpdateParticles only runs from Update, so the duration
        // is in place before the first check.
        _effectTime = Singleton<MetaSkillManager>.Instance.GetAllyPowerupValues(PowerupManager.PowerupList.POND_POISON_POWERUP, deckInd).ActiveDuration;
    }

    public void OnPondCooldownFinished()
    {
        _pondGlow.SetActive(true);
        _pond.SetActive(true);
        _pond.GetComponent<SpriteRenderer>().color = Color.white;

        // Stops any disable animation still playing, so it does not act on the newly shown pond.
        _pondDisableAnimation.Stop();
    }

    public void OnRunesAnimationFinished()
    {
        _runes.SetActive(false);
    }

    public override void OnFXFinished(PoolObjType type)
    {
        StartCoroutine(DisableParticles(type));
    }

    protected override void InitEffects()
    {
        // Only z is replaced. The x and y positions from spawning are kept.
        transform.position = new Vector3(transform.position.x, transform.position.y, _depth);

        _runes.SetActive(true);
        _pond.SetActive(false);
        _pondGlow.gameObject.SetActive(false);

        _secondsPassedSinceStart = 0;
        _isDisabling = false;
    }

    protected override void UpdateParticles()
    {
        _secondsPassedSinceStart += Time.deltaTime;

        // Once time is up, the disable coroutine starts a single time until the object is reused.
        if(!_isDisabling && _secondsPassedSinceStart > _effectTime)
        {
            _isDisabling = true;
            OnFXFinished(PoolObjType.PondFX);
        }
    }

    private IEnumerator DisableParticles(PoolObjType type)
    {
        _pondDisableAnimation.Play();

        // The wait matches the clip length, so the release happens when the disable animation
        // ends.
        yield return new WaitForSeconds(_pondDisableAnimationClip.length);
        _fxPowerUpsSpawnManager.ReleasePowerUpOfType(type, transform);
    }
}
