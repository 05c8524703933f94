/*
 * Meteor power-up effect. After _cooldownTime seconds, a shadow grows from zero to full scale
 * while the rock falls from a fixed start point to this object's position over _effectTime
 * seconds. Once both times have passed, the shadow and rock are hidden and the explosion is shown.
 * InitEffects resets every part so that a pooled instance can replay.
 */
using ClashOfClickers.Managers;
using TaldeNor.DesignPatterns;
using UnityEngine;

public class MeteorFX : PowerUpFX
{
   [SerializeField]
   private Transform _shadow;
   [SerializeField]
   private Transform _meteorRock;
   [SerializeField]
   private GameObject _explosion;
   [SerializeField]
   private float _effectTime = 0;
   [SerializeField]
   private float _cooldownTime = 0;

    /// <summary>
    /// This start point is a world position, because the rock's position is set in world space.
    /// </summary>
    private Vector3 _meteorRockInitialPosition = new Vector3(0, 22, 0);
   private Vector3 vector3Zero = Vector3.zero;
   private Vector3 vector3One = Vector3.one;
   private float _secondsPassedSinceStart = 0;
   private float _secondsLerp = 0;
    
	void Update()
	{
        UpdateParticles();
	}

    public override void Init(int deckInd, FXPowerUpsSpawnManager fxPowerUpsSpawnManager, Transform transform)
    {
        base.Init(deckInd, fxPowerUpsSpawnManager, transform);

        InitEffects();
    }

    protected override void InitEffects()
    {
        // Always
        _shadow.gameObject.SetActive(true);
        _shadow.localScale = vector3Zero;

        _meteorRock.gameObject.SetActive(true);
         _meteorRock.position = _meteorRockInitialPosition;
        _explosion.SetActive(false);

        _secondsPassedSinceStart = 0;
        _secondsLerp = 0; 
    }

    protected override void UpdateParticles()
    {
        _secondsPassedSinceStart += Time.deltaTime;

        if(_secondsPassedSinceStart > _cooldownTime)
        {
            _secondsLerp += Time.deltaTime;
            // Vector3.Lerp clamps its factor to the range 0 to 1, so both values hold at their end
            // once _effectTime has elapsed. For example, with an _effectTime of 2, one second
            // after cooldown gives a factor of 0.5: half scale, with the rock halfway down.
            _shadow.localScale = Vector3.Lerp(vector3Zero, vector3One, _secondsLerp/ _effectTime);
            _meteorRock.position = Vector3.Lerp(_meteorRockInitialPosition, transform.position, _secondsLerp / _effectTime);

            // This check keeps passing on every later frame, so the explosion stays shown until
            // the object is reinitialized.
            if(_secondsPassedSinceStart > _effectTime + _cooldownTime)
            {
                _shadow.gameObject.SetActive(false);
                _meteorRock.gameObject.SetActive(false);
                _explosion.SetActive(true);
            }
        }
    }
}
