/*
 * Moves a cloud sprite from its start x to the mirrored x while fading it by an opacity curve,
 * then waits a random delay and repeats. Init must run after Awake to cache the renderer and
 * choose the first side and delay.
 */
using UnityEngine;

public class EnvironmentBattleCloud : MonoBehaviour 
{
	[SerializeField] float _minSpawnTime;
	[SerializeField] float _maxSpawnTime;

	[SerializeField] float _totalTravelTime;

	[SerializeField] AnimationCurve _opacityAnimation;

	float _spawnTime;
	float _travelTime;

	Vector3 _initialPosition;
	Vector3 _finalPosition;

	SpriteRenderer _spriteRenderer;

	Color cachedColor;

	void Awake()
	{
		_initialPosition = _finalPosition = transform.position;
	}

	void Update()
	{
		if(_spawnTime < Time.time)
			MoveCloud();
	}

	public void Init()
	{
		_spriteRenderer = GetComponent<SpriteRenderer>();
		ResetCloudParameters();
	}

	void MoveCloud()
	{
		ChangeCloudPositionAndAlpha();

		_travelTime += Time.deltaTime;

		if(_travelTime > _totalTravelTime)
			ResetCloudParameters();
	}

	void ChangeCloudPositionAndAlpha()
	{
		// Progress runs from 0 to 1; 3 seconds into a 6 second trip places the cloud halfway and
		// samples the curve at 0.5.
		transform.position = Vector3.Lerp(_initialPosition, _finalPosition ,  _travelTime/_totalTravelTime);
		cachedColor = _spriteRenderer.color;
		cachedColor.a =  _opacityAnimation.Evaluate( _travelTime/_totalTravelTime);
		_spriteRenderer.color = cachedColor;
	}

	void ResetCloudParameters()
	{
		_spawnTime = Time.time + Random.Range(_minSpawnTime, _maxSpawnTime);
		_travelTime = 0.0f;
		// Integer Random.Range yields -1 or 0, so Mathf.Sign gives -1 or 1 and the start side
		// flips about half the time.
		_initialPosition.x *= Mathf.Sign(Random.Range(-1,1));
		_finalPosition.x = -_initialPosition.x;
		transform.position = _initialPosition;
	}
}
