using UnityEngine;

/// <summary>
/// A path made of cubic Bezier segments that share their end points (points 0-3 are the first
/// segment, 3-6 the second, and so on), in local space. t runs from 0 to 1 over the whole path.
/// </summary>
public class BezierSpline : MonoBehaviour
{
	[SerializeField]
	private Vector3[] _points;

	/// <summary>
	/// Speed factor for the characters that walk this path.
	/// </summary>
	[SerializeField]
	private float _characterSpeed = 1f;

	public float CharacterSpeed { get { return _characterSpeed; } }

	private int CurveCount { get { return (_points == null) ? 0 : (_points.Length - 1) / 3; } }

	/// <summary>
	/// World position at t. A path without a whole segment stays at its own position.
	/// </summary>
	public Vector3 GetPoint (float t)
	{
		if (CurveCount == 0)
		{
			return transform.position;
		}
		int i = GetSegment(ref t);
		return transform.TransformPoint(Bezier.GetPoint(_points[i], _points[i + 1], _points[i + 2], _points[i + 3], t));
	}

	/// <summary>
	/// World-space derivative of the position with respect to t over the whole path, so its
	/// magnitude is the distance covered per unit of t at that point.
	/// </summary>
	public Vector3 GetVelocity (float t)
	{
		if (CurveCount == 0)
		{
			return Vector3.zero;
		}
		int i = GetSegment(ref t);
		Vector3 derivative = Bezier.GetFirstDerivative(_points[i], _points[i + 1], _points[i + 2], _points[i + 3], t) * CurveCount;
		return transform.TransformPoint(derivative) - transform.position;
	}

	/// <summary>
	/// Turns the path's t into the index of the segment's first point and the t inside it; for
	/// example t 0.75 on two segments gives segment 1 (index 3) at 0.5.
	/// </summary>
	private int GetSegment (ref float t)
	{
		if (t >= 1f)
		{
			t = 1f;
			return _points.Length - 4;
		}
		t = Mathf.Clamp01(t) * CurveCount;
		int segment = (int)t;
		t -= segment;
		return segment * 3;
	}
}
