/*
 * Resurrection buddy effect drawn on the battle HUD. Init reparents it to the HUD view, resets its
 * scale, records its pool type, and starts an image loop plus two tweens. One tween scales the
 * graphic from zero to one; the other moves it from its position to the HUD's resurrection final
 * point. When the move finishes, its callback spawns a ResurrectDeadFX and releases this object.
 */
using BattleHUDScreenController = ClashOfClickers.UI.BattleHUDScreenController;
using ClashOfClickers.Pooling;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using UI = UnityEngine.UI;
using UnityEngine;
using FXPowerUpsSpawnManager = ClashOfClickers.Managers.FXPowerUpsSpawnManager;

public class ResurrectionBuddyFX : PowerUpFX
{
    [SerializeField]
    private UI.Graphic _graphic;
    [SerializeField]
    private ImageLooper _imageLooper;

    [SerializeField]
    private float _scaleTime = 0.5f;
    [SerializeField]
    private float _travelTime = 1.5f;
    [SerializeField]
    private TweenManager.Easing _scaleEasing = TweenManager.Easing.EaseInCirc;
    [SerializeField]
    private TweenManager.Easing _positionEasing = TweenManager.Easing.EaseOutSine;

    /// <summary>
    /// The pool type is stored so that the parameterless tween callback can release the object
    /// under the right type.
    /// </summary>
    private PoolObjType _poolObjType;

    void Update()
    {
        UpdateParticles();
    }

    public override void Init(FXPowerUpsSpawnManager fxPowerUpsSpawnManager, PoolObjType poolObjType, Transform transform = null)
    {
        base.Init(fxPowerUpsSpawnManager, poolObjType, transform);

        this.transform.parent = BattleHUDScreenController.ScreenController.BattleHUDScreenViewTransform;
        // Setting the parent keeps the world scale, so the local scale is reset to one under the
        // HUD.
        this.transform.localScale = Vector3.one;
        _poolObjType = poolObjType;

        InitEffects();
    }

    private void OnCurveFinished()
    {
        OnFXFinished(_poolObjType);
    }

    public override void OnFXFinished(PoolObjType type)
    {
        // The dead-resurrection effect is spawned at this object's position before this instance
        // is returned to the pool.
        _fxPowerUpsSpawnManager.SpawnBattlePositionPowerUp(PoolObjType.ResurrectDeadFX, transform.position, 0);
        base.OnFXFinished(type);
    }

    protected override void InitEffects()
    {
        _imageLooper.ActivateAndStartAnimation(false);

        // The scale tween has no callback; only the position tween's completion ends the effect,
        // after _travelTime.
        Singleton<TweenManager>.Instance.NewScaleCurve(
            _graphic,
            Vector3.zero,
            Vector3.one,
            _scaleTime,
            _scaleEasing,
            0f,
            TweenManager.LoopMode.None,
            100000f,
            false,
            false);

        Singleton<TweenManager>.Instance.NewPositionCurve(
            _graphic,
            transform.position,
            BattleHUDScreenController.ScreenController.ResurrectionBuddiesSpawnFinalPoint,
            _travelTime,
            _positionEasing,
            0f,
            TweenManager.LoopMode.None,
            100000f,
            false,
            false,
            OnCurveFinished);
    }
}
