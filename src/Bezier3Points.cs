/*
 * Quadratic and cubic curve components keep their control points in local space and use the shared
 * Bezier helpers to turn them into world positions and world-space velocities.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Bezier3Points : BezierCurve 
{
	public Bezier3Points()
	{
	}
	public override void Reset () 
	{
		// The default arch runs from x = -10 to x = 10 with its middle control point at (0, 10).
		// The curve itself reaches only y = 5 at t = 0.5.
		points = new Vector3[] 
		{
			new Vector3(-10f, 0f, 0f),
			new Vector3(0f, 10f, 0f),
			new Vector3(10f, 0f, 0f)
		};
	}
	public override Vector3 GetWorldPoint (float t) 
	{
		return transform.TransformPoint(Bezier.GetPoint(points[0], points[1], points[2], t));
	}
	protected override Vector3 GetVelocity (float t) 
	{
		// The derivative is a direction, not a point. Subtracting transform.position after
		// TransformPoint removes the translation and keeps only rotation and scale.
		return transform.TransformPoint(Bezier.GetFirstDerivative(points[0], points[1],	points[2], t)) - transform.position;
	}
}
[ExecuteInEditMode]
public class Bezier4Points : BezierCurve
{
	public Bezier4Points()
	{
	}
	public override void Reset () 
	{
		points = new Vector3[] 
		{
			new Vector3(-10f, 0f, 0f),
			new Vector3(-10f, 10f, 0f),	
			new Vector3(10f, 10f, 0f),
			new Vector3(10f, 0f, 0f)
		};
	}
	public override Vector3 GetWorldPoint (float t) 
	{
		return transform.TransformPoint(Bezier.GetPoint(points[0], points[1], points[2], points[3], t));
	}
	protected override Vector3 GetVelocity (float t) 
	{
		return transform.TransformPoint(Bezier.GetFirstDerivative(points[0], points[1],	points[2], points[3], t)) - transform.position;
	}
}
