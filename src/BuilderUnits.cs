/*
 * Base class for the builder-scene units. OnEnable forwards to the virtual OnEnableInit, where
 * overrides call the base first to cache the transform and SpriteControl. FixedUpdate calls the
 * virtual UpdateIA only while GameBuilderManager is in Playing, GoToPrefight or Prefight.
 * Subclasses move either straight toward _goal or along the _path spline, with progress running
 * from 0 to 1.
 */
using System;
using ClashOfClickers.UI;
using ClashOfClickers.Managers;
using TaldeNor.DesignPatterns;
using UnityEngine;

	public abstract class BuilderUnits : MonoBehaviour
	{
		[SerializeField] protected UnitType _type;
		public UnitType Type { get { return _type; } }

		public enum UnitType { BuilderAllyA, BuilderAllyB, BuilderAllyC, Villager, Crow }

		protected float   _unitSpeed;
		protected BezierSpline  _path;
		protected float   _pathProgress;
	
		protected Vector3       _goal;
		protected float         _reachDist = 0.2f;

		protected SpriteControl _spriteControl;
	
		protected Transform     _transform;

		void OnEnable()
		{
			OnEnableInit();
		}

		void FixedUpdate ()
		{
			if( GameBuilderManager.Instance.State == GameBuilderManager.GameBuilderState.Playing 
				|| GameBuilderManager.Instance.State == GameBuilderManager.GameBuilderState.GoToPrefight
				|| GameBuilderManager.Instance.State == GameBuilderManager.GameBuilderState.Prefight)
			{
				UpdateIA();
			}
		}

		protected virtual void OnEnableInit()
		{
			_transform = transform;
			_spriteControl     = GetComponent<SpriteControl>();
		}

		protected virtual void UpdateIA() { }

		protected void Move( Vector3 target )
		{
			// Steps unitSpeed units per second toward the target; a zero-length direction
			// normalizes to zero, so a unit already on its target stays put.
			transform.Translate( Vector3.Normalize( target - transform.position ) * _unitSpeed * Time.fixedDeltaTime );
		}

		protected void MoveToGoal()
		{
			Move( _goal );
		}

		protected bool HasReachedGoal()
		{
			return ( Vector3.Distance( transform.position, _goal ) < _reachDist );
		}
		
		protected void MovePath()
		{
			// Dividing by the spline's speed at the current progress keeps world speed near
			// constant: with a 0.02 s step, velocity magnitude 4, unit speed 1 and CharacterSpeed
			// 2, progress rises by 0.01.
			_pathProgress += ( Time.fixedDeltaTime / _path.GetVelocity( _pathProgress ).magnitude ) * _unitSpeed * _path.CharacterSpeed;

			// Clamping at 1 keeps GetPoint on the end of the curve and lets HasEndedPath report
			// true.
			if( _pathProgress > 1f ) 
				_pathProgress = 1f;

			Vector3 position = _path.GetPoint( _pathProgress );
			
			transform.position = PoolManager.Instance.DepthReorder.DoDepthReorder( position );
		}

		protected bool HasEndedPath()
		{
			return ( _pathProgress >= 1.0f );
		}
	}
