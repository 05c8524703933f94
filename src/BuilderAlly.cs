/*
 * Moves an allied builder along a randomly chosen spline for its type, then has it wait and board.
 * OnEnableInit runs from the base OnEnable and resets the state and path. The base FixedUpdate
 * calls UpdateIA each physics tick: while Walking, the ally advances along the path until progress
 * reaches 1 and then switches to Waiting. While Waiting, UpdateWait moves it to Board and notifies
 * GameBuilderManager once the wait time is reached.
 */
using System;
using ClashOfClickers.Managers;
using ClashOfClickers.UI;
using TaldeNor.DesignPatterns;
using UnityEngine;

	public class BuilderAlly : BuilderUnits
	{
		public enum BuilderAllyState { Walking, Waiting, Board }

		private      BuilderAllyState _state;
		private float         _angle;
		private float         _secondsToWait;
		private float         _secondsWaiting;
		private Vector3       _tempPosition;
		private Animator _selfAnimator;

		protected override void OnEnableInit()
		{
			base.OnEnableInit();

			// Only the Playing state resets the ally; in any other state it keeps its previous
			// fields and only the base caches are refreshed.
			if( GameBuilderManager.Instance.State == GameBuilderManager.GameBuilderState.Playing )
			{
				_angle          = 0;
				_secondsWaiting = 0;
				_state          = BuilderAllyState.Walking;
				_secondsToWait  = 0;
				
				// Random.Range with integer bounds excludes the maximum, so every index of the
				// matching array can be picked; other unit types leave _path as it was.
				if( _type == UnitType.BuilderAllyA )
				{
					_path = BuilderScreenController.ScreenController.PathsBuildingA[UnityEngine.Random.Range( 0, BuilderScreenController.ScreenController.PathsBuildingA.Length )];
				}
				else if( _type == UnitType.BuilderAllyB )
				{
					_path = BuilderScreenController.ScreenController.PathsBuildingB[UnityEngine.Random.Range( 0, BuilderScreenController.ScreenController.PathsBuildingB.Length )];
				}
				else if( _type == UnitType.BuilderAllyC )
				{
					_path = BuilderScreenController.ScreenController.PathsBuildingC[UnityEngine.Random.Range( 0, BuilderScreenController.ScreenController.PathsBuildingC.Length )];
				}

				_pathProgress   = 0.0f;
				_unitSpeed      = 1f;
				_selfAnimator   = GetComponent<Animator>();
			}
		}

		/// <summary>
		/// Board is called only from UpdateWait, which runs only in Waiting, and UpdateIA does
		/// nothing in Board, so the manager is notified once until OnEnableInit resets the state.
		/// </summary>
		protected void Board()
		{
			_state = BuilderAllyState.Board;	
			GameBuilderManager.Instance.NotifyBoardBuilderAlly( this );
		}

		protected void Wait()
		{
			_state = BuilderAllyState.Waiting;
		}

		protected override void UpdateIA()
		{
			if( GameBuilderManager.Instance.State == GameBuilderManager.GameBuilderState.Playing 
				|| GameBuilderManager.Instance.State == GameBuilderManager.GameBuilderState.GoToPrefight
				|| GameBuilderManager.Instance.State == GameBuilderManager.GameBuilderState.Prefight)
			{
				if( _state != BuilderAllyState.Board )
				{
					_spriteControl.UpdateLookAt();

					if( _state == BuilderAllyState.Walking )
					{
						if( !HasEndedPath() )
						{
							MovePath();
						}
						else
						{
							Wait();
						}
					}
					else if( _state == BuilderAllyState.Waiting )
					{
						UpdateWait();
					}
				}
			}
		}
		
		private void UpdateWait()
		{
			_secondsWaiting += Time.fixedDeltaTime;

			if( _secondsWaiting >= _secondsToWait )
			{
				Board();
			}
			else
			{
				// The angle advances 2000 degrees per second, and each tick adds 0.05 times its
				// sine to the height, so the steps switch sign and the ally bobs up and down while
				// waiting.
				_angle += 2000 * Time.deltaTime;
		
				_tempPosition   = _transform.position;
				_tempPosition.y += 0.05f * Mathf.Sin( _angle * Mathf.Deg2Rad );
				_transform.position = _tempPosition;
			}
		}
	}
