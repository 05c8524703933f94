using UnityEngine;

/// <summary>
/// Drives a fighter's or builder unit's sprite: its animator, which way it faces and its glow
/// effects. This base is a plain one-sided sprite that faces left by mirroring its scale;
/// HeroSpriteControl adds a back and a front armature.
/// </summary>
public class SpriteControl : MonoBehaviour
{
    protected Animator _selfAnimator;

    private Vector3 _lastPosition;

    // ---------------------------
    // | MonoBehaviour Functions |
    // ---------------------------
    protected virtual void Awake()
    {
        _selfAnimator = GetComponentInChildren<Animator>();
        _lastPosition = transform.position;
    }

    // ---------------------
    // | Public Properties |
    // ---------------------
    public virtual Animator SelfAnimator
    {
        get
        {
            return _selfAnimator;
        }
    }

    // ------------------
    // | Public Methods |
    // ------------------
    /// <summary>
    /// Turns the sprite towards the goal.
    /// </summary>
    public void LookAtGoal(Vector3 goal)
    {
        LookAt(goal - transform.position);
    }

    /// <summary>
    /// Turns the sprite the way it has moved since the last call; standing still keeps the
    /// current facing.
    /// </summary>
    public void UpdateLookAt()
    {
        Vector3 position = transform.position;
        LookAt(position - _lastPosition);
        _lastPosition = position;
    }

    /// <summary>
    /// A plain sprite has no glow, so the callback runs at once.
    /// </summary>
    public virtual void EnableDeathGlow(System.Action<Fighter> callback, Fighter fighter)
    {
        callback(fighter);
    }

    public virtual void EnableDamageGlow(Color color, float duration)
    {
    }

    public virtual void ResetSpriteGlow()
    {
    }

    public virtual Transform GetDeadParticlePosition()
    {
        return transform;
    }

    // -------------------
    // | Private Methods |
    // -------------------
    /// <summary>
    /// Moving up the screen shows the back, and moving left flips the sprite.
    /// </summary>
    private void LookAt(Vector3 direction)
    {
        if (direction.x == 0f && direction.y == 0f)
        {
            return;
        }
        ChangeAnimationDirection(direction.y > 0f);
        if (direction.x != 0f)
        {
            ChangeFlip(direction.x < 0f);
        }
    }

    /// <summary>
    /// A one-sided sprite shows the same side either way.
    /// </summary>
    protected virtual void ChangeAnimationDirection(bool isBack)
    {
    }

    protected virtual void ChangeFlip(bool flip)
    {
        Vector3 scale = transform.localScale;
        scale.x = flip ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
        transform.localScale = scale;
    }
}
