/*
 * A singleton that turns touches into per-frame tap counts and raycast hits. Update counts each
 * new touch as a tap. It also turns accumulated swipe distance into extra swipe taps at the rate
 * set by SwipeDistToTap. GetInputRaycast classifies the first touch that hits a collider as Tap,
 * TapAndHold or Swipe, and caches the hit object's tag. GetLastFrameTapsOfZone compares against
 * that cached tag, so its zone test reflects the last successful raycast call.
 */
using System;

using UnityEngine;

using TaldeNor.DesignPatterns;
using ClashOfClickers.Managers;


public class InputManager : Singleton<InputManager>
{
    #region attributes
    private int _lastFrameTaps = 0;
    private int _lastFrameSwipeTaps = 0;

    private float _swipeDistAccum = 0;

    private bool _beenInStationaryState = false;
    private Vector2 _lastPosStationary = Vector2.zero;

    private float _deltaStationary;

    private string _zoneTagCache;
    private Vector2 _tp = Vector2.zero;

    private Vector3 _lastPos;
    /// <summary>
    /// A sentinel meaning no previous position. It is reset whenever a touch begins, so the first
    /// Moved frame of a new touch adds no swipe distance.
    /// </summary>
    private Vector3 _posNull = new Vector3(-10000, -10000, -10000);

    #endregion

    #region UnityCalls

    private void Update()
    {
        // Both counts are rebuilt every frame. Leftover swipe distance carries over through
        // _swipeDistAccum instead.
        _lastFrameTaps = 0;
        _lastFrameSwipeTaps = 0;
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                _lastFrameTaps++;
                _lastPos = _posNull;
            }
        }

        // Pixel distance is normalised to screen height. A swipe across the full height adds 2000
        // units, whatever the resolution.
        _swipeDistAccum += GetInputPixelsSwipe() * 2000 / Screen.height;

        // A threshold of zero or less skips the conversion, so no swipe taps are produced.
        if (EconomyManager.GlobalParameters.SwipeDistToTap > 0)
        {
            // Whole multiples of the threshold become swipe taps, and the remainder is kept for
            // the next frame. For example, with a threshold of 300 and 750 accumulated, 2 taps are
            // added and 150 remains.
            _lastFrameSwipeTaps += Mathf.FloorToInt(_swipeDistAccum / EconomyManager.GlobalParameters.SwipeDistToTap);
            _swipeDistAccum -= Mathf.FloorToInt(_swipeDistAccum / EconomyManager.GlobalParameters.SwipeDistToTap) * EconomyManager.GlobalParameters.SwipeDistToTap;
        }
    }
    #endregion

    #region Methods
    public InputRaycastData GetInputRaycast(Camera camera)
    {
        // The first touch, in Input.touches order, whose phase produces a hit ends the search.
        // Other touches are ignored for this call.
        foreach (Touch touch in Input.touches)
        {
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    RaycastHit hit;
                    Ray ray = camera.ScreenPointToRay(touch.position);
                    if (Physics.Raycast(ray, out hit))
                    {
                        _beenInStationaryState = false;
                        _zoneTagCache = hit.collider.gameObject.tag;
                        return new InputRaycastData(
                            hit.collider.gameObject,
                            Input.mousePosition,
                            InputRaycastData.InputType.Tap,
                            touch.fingerId
                        );
                    }
                    break;
                case TouchPhase.Moved:
                    _tp = touch.position;
                    _tp.x /= Screen.width;
                    _tp.y /= Screen.height;
                    // Positions here are screen fractions, so 0.1 is a tenth of the screen. A
                    // finger that was stationary and has moved less than that still reports
                    // TapAndHold, not Swipe.
                    _deltaStationary = Vector2.Distance(_tp, _lastPosStationary);
                    if (_beenInStationaryState && _deltaStationary < 0.1f)
                    {
                        ray = camera.ScreenPointToRay(touch.position);
                        if (Physics.Raycast(ray, out hit))
                        {
                            _zoneTagCache = hit.collider.gameObject.tag;
                            return new InputRaycastData(
                                hit.collider.gameObject,
                                Input.mousePosition,
                                InputRaycastData.InputType.TapAndHold,
                                touch.fingerId
                            );
                        }
                    }
                    else
                    {
                        _beenInStationaryState = false;
                        ray = camera.ScreenPointToRay(touch.position);
                        if (Physics.Raycast(ray, out hit))
                        {
                            _zoneTagCache = hit.collider.gameObject.tag;
                            return new InputRaycastData(
                                hit.collider.gameObject,
                                Input.mousePosition,
                                InputRaycastData.InputType.Swipe,
                                touch.fingerId
                            );
                        }
                    }
                    break;
                case TouchPhase.Stationary:
                    ray = camera.ScreenPointToRay(touch.position);
                    if (Physics.Raycast(ray, out hit))
                    {
                        _beenInStationaryState = true;
                        // Stored as a screen fraction so that the Moved case can compare against
                        // it.
                        _lastPosStationary = touch.position;
                        _lastPosStationary.x /= Screen.width;
                        _lastPosStationary.y /= Screen.height;
                        _zoneTagCache = hit.collider.gameObject.tag;
                        return new InputRaycastData(
                            hit.collider.gameObject,
                            Input.mousePosition,
                            InputRaycastData.InputType.TapAndHold,
                            touch.fingerId
                        );
                    }
                    break;
                // Ending a touch clears the hold state but returns nothing. A hold is reported
                // only while the finger is down.
                case TouchPhase.Ended:
                    _beenInStationaryState = false;
                    break;
            }
        }
        return null;
    }

    /// <summary>
    /// These are the counts from this component's latest Update. Scripts whose Update runs earlier
    /// in the frame see the previous frame's values.
    /// </summary>
    public int GetLastFrameTaps(bool addSwipeToTaps)
    {
        return addSwipeToTaps ? _lastFrameTaps + _lastFrameSwipeTaps : _lastFrameTaps;
    }

    public int GetLastFrameTapsOfZone(string zone, bool addSwipeToTaps)
    {
        if (_zoneTagCache != null && _zoneTagCache.Equals(zone))
        {
            return GetLastFrameTaps(addSwipeToTaps);
        }
        return 0;
    }
    #endregion

    private float GetInputPixelsSwipe()
    {
        // Only the first moving touch is measured. Its distance is taken from the single stored
        // position, which is shared by all fingers.
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Moved)
            {
                if (_lastPos == _posNull)
                {
                    _lastPos = Input.GetTouch(i).position;
                    return 0;
                }
                float distance = Vector3.Distance(Input.GetTouch(i).position, _lastPos);
                _lastPos = Input.GetTouch(i).position;
                return distance;
            }
        }
        return 0;
    }
}
