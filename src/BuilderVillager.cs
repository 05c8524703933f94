/*
 * Makes a villager face the tap zone, play random idle gestures, and dance with particles for one
 * second after each tap. OnTapZoneHandler sets _timeToStartIdle to 1, and UpdateIA counts it down
 * each physics tick. Once it reaches zero, UpdateIA stops the dancing and emission and runs the
 * idle-gesture timer. The static _villagersPraying flag is shared by all villagers, so the looping
 * prayer sound starts on the first tap and is faded by the first villager to return to idle.
 */
using ClashOfClickers;
using ClashOfClickers.Managers;
using ClashOfClickers.UI;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using UnityEngine;

	public class BuilderVillager : BuilderUnits
	{
		private GameObject _area;
		private float      _animationBehaviourTime;
		private float      _changeAnimationBehaviourTime;
		private float      _timeToStartIdle;
		private static bool _villagersPraying = false;
		
		private Animator _selfAnimator;

		[SerializeField]
		private ParticleSystem _particles;

		protected override void OnEnableInit()
		{
			base.OnEnableInit();

			if( GameBuilderManager.Instance.State == GameBuilderManager.GameBuilderState.Playing )
			{
				// -----------------------------------------
				// 2 - Trabajadores - Mirando a la zona de acción
				// -----------------------------------------
				_area = GameBuilderManager.Instance.TapZone.gameObject;
				_spriteControl.LookAtGoal( _area.transform.position );
				_unitSpeed     = 0f;
				_reachDist     = 0.2f;
				_selfAnimator  = GetComponent<Animator>();
				_animationBehaviourTime       = 0f;
				// The first idle gesture comes after 1 to 3 seconds; later ones come every 2 to 5
				// seconds.
				_changeAnimationBehaviourTime = UnityEngine.Random.Range( 1f, 3f );
				_timeToStartIdle              = 0f;
				_selfAnimator.SetBool( "isDancing", false );
				
				// The system keeps running with emission off, so a tap only has to toggle emission
				// to show particles.
				_particles.Play();
				_particles.enableEmission = false;
				
				// Removing the handler before adding it keeps a single subscription when the
				// villager is enabled again.
				BuilderScreenController.ScreenController.OnTapZone -= OnTapZoneHandler;
				BuilderScreenController.ScreenController.OnTapZone += OnTapZoneHandler;
			}
		}

		protected override void UpdateIA()
		{
			_timeToStartIdle -= Time.fixedDeltaTime;

			if( _timeToStartIdle <= 0f )
			{
				_particles.enableEmission = false;
				_selfAnimator.SetBool( "isDancing", false );
				_timeToStartIdle                = 0f;

				_animationBehaviourTime += Time.fixedDeltaTime;

				if( _animationBehaviourTime > _changeAnimationBehaviourTime )
				{
					if( UnityEngine.Random.value < 0.5f )
					{
						_selfAnimator.SetTrigger( "Menea-Cabeza" );
					}
					else
					{
						_selfAnimator.SetTrigger( "LookSomething" );
						// The integer Random.Range excludes 2, so Choice is 0 or 1.
						_selfAnimator.SetInteger( "Choice", UnityEngine.Random.Range( 0, 2 ) );
					}

					_animationBehaviourTime       = 0f;
					_changeAnimationBehaviourTime = UnityEngine.Random.Range( 2f, 5f );
				}

				// Only the first villager to go idle after a tap clears the shared flag, so the
				// prayer sound is faded once.
				if( _villagersPraying )
				{
					_villagersPraying = false;
					AudioManager.Instance.StartFade( Sounds.AudioUnitDruidPray, 0.0f, 0.7f, true );
				}
			}
		}
		
		private void OnTapZoneHandler()
		{
			// Inactive villagers ignore taps; only active ones start dancing.
			if( gameObject.activeInHierarchy )
			{
				_selfAnimator.SetBool( "isDancing", true );
				_timeToStartIdle = 1f;
				_particles.enableEmission = true;
				
				if( !_villagersPraying )
				{
					_villagersPraying = true;
					AudioManager.Instance.PlayAudio( Sounds.AudioUnitDruidPray, true );
				}
			}
		}
	}
