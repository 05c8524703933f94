/*
 * Sets an object's z from its y through a curve, for depth sorting; Init fills in the ranges and
 * the curve.
 */
using UnityEngine;
//  깊이 조정.
//  2D전투,2D맵등 에 사용 가능.


public class DepthReorder : MonoBehaviour
{
	[SerializeField]private float _minZ;
	[SerializeField]private float _maxZ;
	[SerializeField]private float _minY;
	[SerializeField]private float _maxY;
	[SerializeField]private AnimationCurve _animationCurve;

	public DepthReorder () {}

	public void Init()
	{
		_minY = -15;
		_maxY = 15;
		_minZ = 0;
		_maxZ = 100;
		_animationCurve = AnimationCurve.Linear(0, _minZ, 1.1f , _maxZ);
	}

	public Vector3 DoDepthReorder (Vector3 myTransform)
	{
		Vector3 newTransform = myTransform;
		// With Init's values, y = 0 gives t = 15 / 30 = 0.5, and z = 0.5 / 1.1 * 100, about 45.5.
		newTransform.z = _animationCurve.Evaluate((myTransform.y - _minY) / (_maxY - _minY));
		myTransform = newTransform;
		return myTransform;
	}
}
