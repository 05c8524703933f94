/*
 * Drives a hero drawn by two DragonBone armatures, one seen from the back and one from the front,
 * each with its own Animator. Only one side's GameObject is active at a time, and _selfAnimator
 * records which one. On Awake, every renderer of each armature is pointed at a single material
 * instance, so glow parameters written to it affect that whole side. Death and damage glows first
 * cache a renderer of the current side, then coroutines animate flash amount and alpha on its
 * shared material. ResetSpriteGlow restores the defaults and clears the cache.
 */
using UnityEngine;
using System.Collections;
using TaldeNor.DesignPatterns;
using DragonBone;
using ClashOfClickers.Managers;

public class HeroSpriteControl : SpriteControl
{
    [Header("Animator")]
    [SerializeField]
    private Animator _backAnimator;

    [SerializeField]
    private Animator _frontAnimator;

    [Header("Dragon Bone")]
    [SerializeField]
    private DragonBoneArmature _backDragonBones;

    [SerializeField]
    private DragonBoneArmature _frontDragonBones;

    [Header("Posición partículas")]
    [SerializeField]
    private Transform _backDeadParticlePosition;
    [SerializeField]
    private Transform _frontDeadParticlePosition;

    /// <summary>
    /// This is a renderer of the side that was current when the last glow started. A null value
    /// means no glow values are pending a reset, and the glow setters need it to be non-null.
    /// </summary>
    private Renderer _cachedDragonBoneSlots;

    public Animator FrontAnimator { get { return _frontAnimator; } set { _frontAnimator = value; } }

    public Animator BackAnimator { get { return _backAnimator; } set { _backAnimator = value; } }

    public DragonBoneArmature BackDragonBones { get { return _backDragonBones; } set { _backDragonBones = value; } }

    public DragonBoneArmature FrontDragonBones { get { return _frontDragonBones; } set { _frontDragonBones = value; } }

    // ---------------------------
    // | MonoBehaviour Functions |
    // ---------------------------
    protected override void Awake()
    {
        // The back animator is the default current side until ChangeAnimationDirection picks the
        // front.
        _selfAnimator = _backAnimator;

        _backAnimator.SetBool("Idle", false);
        _frontAnimator.SetBool("Idle", false);

        // Setup shared materials
        Material material = _frontDragonBones.GetComponentInChildren<Renderer>().material;
        // Reading .material on the first renderer instantiates a copy for this hero. Passing true
        // includes inactive children, so every renderer on the side ends up on that one copy.
        Renderer[] renders = _frontDragonBones.gameObject.GetComponentsInChildren<Renderer>(true);

        for (int i = 0; i < renders.Length; ++i)
        {
            renders[i].sharedMaterial = material;

            SpriteMesh spriteMesh = renders[i].GetComponent<SpriteMesh>();
            if (spriteMesh != null)
            {
                // SpriteMesh components also have their atlas material pointed at the same
                // instance.
                spriteMesh.atlasMat = material;
            }
        }

        material = _backDragonBones.GetComponentInChildren<Renderer>().material;
        renders = _backDragonBones.gameObject.GetComponentsInChildren<Renderer>(true);

        for (int i = 0; i < renders.Length; ++i)
        {
            renders[i].sharedMaterial = material;

            SpriteMesh spriteMesh = renders[i].GetComponent<SpriteMesh>();
            if (spriteMesh != null)
            {
                spriteMesh.atlasMat = material;
            }
        }
    }

    private void OnDisable()
    {
        // ResetSpriteGlow dereferences the cache, so it only runs when a glow has set one.
        if (_cachedDragonBoneSlots != null)
        {
            ResetSpriteGlow();
        }
    }

    // ---------------------
    // | Public Properties |
    // ---------------------
    public override Animator SelfAnimator
    {
        get
        {
            // If the property is read before Awake has assigned the field, it falls back to the
            // back animator.
            if (_selfAnimator == null)
            {
                _selfAnimator = _backAnimator;
            }

            return _selfAnimator;
        }
    }

    public Transform BackDeadParticlePosition { get { return _backDeadParticlePosition; } set { _backDeadParticlePosition = value; } }

    public Transform FrontDeadParticlePosition { get { return _frontDeadParticlePosition; } set { _frontDeadParticlePosition = value; } }

    // ------------------
    // | Public Methods |
    // ------------------
    public override void EnableDeathGlow(System.Action<Fighter> callback, Fighter fighter)
    {
        // Any running damage coroutine is cancelled so that it cannot overwrite the flash amount
        // while the death glow runs.
        StopAllCoroutines();
        SetDragonBoneCache();
        SetDragonBoneGlowColor(Singleton<BattleData>.Instance.GlowColor);
        StartCoroutine(DeathAnimation(callback, fighter));
    }

    public override void EnableDamageGlow(Color color, float duration)
    {
        SetDragonBoneCache();
        SetDragonBoneGlowColor(color);
        StartCoroutine(DamageAnimation(duration));
    }

    public override void ResetSpriteGlow()
    {
        // This writes to the cached renderer's material, so it needs a prior SetDragonBoneCache
        // call.
        SetDragonBoneGlowAmount(0f);
        SetDragonBoneGlowAlpha(1f);
        _cachedDragonBoneSlots = null;
    }

    public override Transform GetDeadParticlePosition()
    {
        // The front particle position is used only while the front animator is current. Otherwise
        // the back position is returned.
        return (_selfAnimator == _frontAnimator) ? _frontDeadParticlePosition : _backDeadParticlePosition;
    }

    // -------------------
    // | Private Methods |
    // -------------------
    protected override void ChangeAnimationDirection(bool isBack)
    {
        if (isBack)
        {
            // When the front side is not active, the hero is already facing back, so the call does
            // nothing. The else branch mirrors this for the back side.
            if (!_frontAnimator.isActiveAndEnabled)
            {
                return;
            }

            // The Idle flag is copied to the side being shown so that it continues in the same
            // idle state.
            _backAnimator.SetBool("Idle", _frontAnimator.GetBool("Idle"));
            _selfAnimator = _backAnimator;
        }
        else
        {
            if (!_backAnimator.isActiveAndEnabled)
            {
                return;
            }

            _frontAnimator.SetBool("Idle", _backAnimator.GetBool("Idle"));
            _selfAnimator = _frontAnimator;
        }

        _backAnimator.gameObject.SetActive(isBack);
        _frontAnimator.gameObject.SetActive(!isBack);
    }

    protected override void ChangeFlip(bool flip)
    {
        // The front armature takes the requested flip and the back armature always takes the
        // opposite value. The early return skips the work when the front already matches.
        if (_frontDragonBones.flipX == flip)
        {
            return;
        }

        _frontDragonBones.flipX = flip;
        _backDragonBones.flipX = !flip;
    }

    private void SetDragonBoneCache()
    {
        // All renderers of a side share one material, so the first renderer's sharedMaterial
        // stands for the whole side.
        _cachedDragonBoneSlots = (_selfAnimator == _frontAnimator) ? _frontDragonBones.GetComponentInChildren<Renderer>() : _backDragonBones.GetComponentInChildren<Renderer>();
    }

    private void SetDragonBoneGlowColor(Color color)
    {
        _cachedDragonBoneSlots.sharedMaterial.SetColor("_FlashColor", color);
    }

    private void SetDragonBoneGlowAmount(float amount)
    {
        _cachedDragonBoneSlots.sharedMaterial.SetFloat("_FlashAmount", amount);
    }

    private void SetDragonBoneGlowAlpha(float alpha)
    {
        _cachedDragonBoneSlots.sharedMaterial.SetFloat("_FlashAlpha", alpha);
    }

    private IEnumerator DeathAnimation(System.Action<Fighter> callback, Fighter fighter)
    {
        // Wait some time
        yield return new WaitForSeconds(Singleton<BattleData>.Instance.AnimationDelaySeconds);

        // Intensify color for some time
        float time = 0f;
        // Each loop writes the value before advancing time, so it never reaches the end value. For
        // example, with a duration of 0.5 and deltaTime of 0.1, the amount goes 0, 0.2, 0.4, 0.6,
        // 0.8 and then the loop exits. A duration of zero or less skips the phase.
        float duration = Singleton<BattleData>.Instance.DeadGlowSeconds;

        while (time < duration)
        {
            SetDragonBoneGlowAmount(time / duration);
            time += Time.deltaTime;
            yield return null;
        }

        // Desintegrate character for some time
        time = 0f;
        // Alpha falls from 1 toward 0 over AlphaSeconds, and the callback runs only after this
        // phase.
        duration = Singleton<BattleData>.Instance.AlphaSeconds;

        while (time < duration)
        {
            SetDragonBoneGlowAlpha(1f - time / duration);
            time += Time.deltaTime;
            yield return null;
        }

        // Call callback when finished
        callback(fighter);
    }

    private IEnumerator DamageAnimation(float duration)
    {
        // Earlier damage coroutines are not stopped, so overlapping calls each write the flash
        // amount every frame. After the loop, the last sampled curve value stays on the material.
        float time = 0f;
        float curveEvaluation = 0f;

        while (time < duration)
        {
            // The curve is sampled at normalized time, from 0 up to just below 1.
            curveEvaluation = Singleton<BattleData>.Instance.DamageColorCurve.Evaluate(time / duration);
            SetDragonBoneGlowAmount(curveEvaluation);

            _cachedDragonBoneSlots.sharedMaterial.SetFloat("_FlashAmount", curveEvaluation);

            time += Time.deltaTime;
            yield return null;
        }
    }
}
