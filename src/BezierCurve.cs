using UnityEngine;

/// <summary>
/// Base of a single Bezier curve (Bezier3Points, Bezier4Points) whose control points are kept in
/// local space.
/// </summary>
public abstract class BezierCurve : MonoBehaviour
{
	public Vector3[] points;

	/// <summary>
	/// Puts the control points back to the curve's default shape.
	/// </summary>
	public abstract void Reset ();

	public abstract Vector3 GetWorldPoint (float t);

	protected abstract Vector3 GetVelocity (float t);
}
