/*
 * Moves this object every frame from the device's gyroscope attitude. Tilt around the y axis
 * drives the x position and tilt around the x axis drives the y position. Both axes sample the
 * same animation curve, scaled by their amplitudes.
 */
using TaldeNor.DesignPatterns;
using UnityEngine;

public class GyroscopeParallax : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve _animationPositionX;
    [SerializeField]
    private float _ampX = 0.5f;
    [SerializeField]
    private float _ampY = 0.05f;

    [SerializeField]
    private bool _invertMovement;

    private Vector3 _cachedGyroVector;

    void Update()
    {
        _cachedGyroVector = Input.gyro.attitude.eulerAngles;

        // Angles above 180 are folded to 360 minus the angle, so the curve input is the distance
        // from zero in degrees. For example, y = 350 folds to 10, which gives 0.01 * 10 / 0.5 =
        // 0.2 with the default _ampX.
        float geometricTimerX = 0.01f * (_cachedGyroVector.y > 180f ? 360f - _cachedGyroVector.y : _cachedGyroVector.y) / Mathf.Abs(_ampX);
        float geometricTimerY = 0.01f * (_cachedGyroVector.x > 180f ? 360f - _cachedGyroVector.x : _cachedGyroVector.x) / Mathf.Abs(_ampY);

        // Mathf.Sign(180 - angle) sets the direction: angles below 180 push positive and angles
        // above 180 push negative. The folded value from the curve sets the magnitude.
        transform.position = new Vector3(_ampX * Mathf.Sign(180f - _cachedGyroVector.y) * _animationPositionX.Evaluate(geometricTimerX),
                                         _ampY * Mathf.Sign(180f - _cachedGyroVector.x) * _animationPositionX.Evaluate(geometricTimerY),
                                         0);
    }

    public void Init()
    {
        Input.gyro.enabled = false;
        Input.gyro.enabled = true;
    }
}
