/*
 * Resurrection effect shown on the battle HUD. Init reparents it, resets its scale, enables its
 * image and starts the image loop. Each frame it checks the image and releases itself to the pool
 * once the image is no longer enabled.
 */
using BattleHUDScreenController = ClashOfClickers.UI.BattleHUDScreenController;
using FXPowerUpsSpawnManager = ClashOfClickers.Managers.FXPowerUpsSpawnManager;
using TaldeNor.UI;
using UnityEngine;
using UI = UnityEngine.UI;

public class ResurrectionDeadFX : PowerUpFX
{
    [SerializeField]
    private UI.Image _image;
    [SerializeField]
    private ImageLooper _imageLooper;

    void Update()
    {
        UpdateParticles();
    }

    public override void Init(int deckInd, FXPowerUpsSpawnManager fxPowerUpsSpawnManager, Transform transform)
    {
        base.Init(deckInd, fxPowerUpsSpawnManager, transform);

        this.transform.parent = BattleHUDScreenController.ScreenController.BattleHUDScreenViewTransform;
        // The parent setter keeps the world scale, so the local scale is reset under the HUD.
        this.transform.localScale = Vector3.one;


        InitEffects();
    }

    protected override void InitEffects()
    {
        _image.enabled = true;
        _imageLooper.ActivateAndStartAnimation(true);
    }

    protected override void UpdateParticles()
    {
        // The image becoming disabled is the only release trigger; until then the effect stays
        // alive.
        if(!_image.enabled)
        {
            OnFXFinished(ClashOfClickers.Pooling.PoolObjType.ResurrectDeadFX);
        }
    }
}
