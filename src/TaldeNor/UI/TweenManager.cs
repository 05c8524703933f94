using System;
using System.Collections.Generic;
using TaldeNor.DesignPatterns;
using UnityEngine;
using UnityEngine.UI;

namespace TaldeNor.UI
{
    /// <summary>
    /// Moves values of UI graphics over unscaled game time, so they still move while the game is
    /// paused: local position, scale, rotation, color or alpha of a Graphic, and the alpha of a
    /// CanvasGroup. Each target has at most one curve of each kind (the color and the alpha of a
    /// graphic share one); a new curve replaces the old one. A curve waits standbyTime, then goes
    /// from its start to its end value over duration with the easing. LoopMode.None ends there;
    /// Loop restarts and PingPong turns back, until loopDuration seconds have passed. At the end
    /// the target's GameObject is turned off if asked and the end callback is called. A stopped
    /// curve leaves its value where it is and calls nothing.
    /// </summary>
    public class TweenManager : Singleton<TweenManager>
    {
        public enum Easing
        {
            Linear,
            EaseInQuad,
            EaseOutQuad,
            EaseInOutQuad,
            EaseInCubic,
            EaseOutCubic,
            EaseInOutCubic,
            EaseInQuart,
            EaseOutQuart,
            EaseInOutQuart,
            EaseInExpo,
            EaseInCirc,
            EaseOutSine,
            EaseInOutSine,
            EaseOutSineHalf,
            EaseOutElastic,
            EaseOutBounce,
            EaseInOutBack
        }

        public enum LoopMode
        {
            None,
            Loop,
            PingPong
        }

        /// <summary>
        /// The default loop length: 100000 s, about 28 hours, so a looped curve plays on for the
        /// whole session. A curve with LoopMode.None ignores it.
        /// </summary>
        private const float Forever = 100000f;

        /// <summary>
        /// Elapsed counts from creation and includes the standby time. From and To hold up to four
        /// parts; single values use x only and leave the rest zero.
        /// </summary>
        private class Curve
        {
            public Component Target;
            public Vector4 From;
            public Vector4 To;
            public float Duration;
            public Easing Easing;
            public float StandbyTime;
            public LoopMode LoopMode;
            public float LoopDuration;
            public bool DeactivateOnFinish;
            public Action OnFinished;
            public Action<Vector4> Apply;
            public float Elapsed;
        }

        /// <summary>
        /// Keyed by target, so starting a curve of the same kind replaces the old one. The color
        /// and alpha curves share one dictionary.
        /// </summary>
        private readonly Dictionary<Component, Curve> _positionCurves = new Dictionary<Component, Curve>();
        private readonly Dictionary<Component, Curve> _scaleCurves = new Dictionary<Component, Curve>();
        private readonly Dictionary<Component, Curve> _rotationCurves = new Dictionary<Component, Curve>();
        private readonly Dictionary<Component, Curve> _colorCurves = new Dictionary<Component, Curve>();
        private readonly Dictionary<Component, Curve> _canvasGroupAlphaCurves = new Dictionary<Component, Curve>();

        /// <summary>
        /// The value at progress t (0 to 1) between from and to, through the easing.
        /// </summary>
        public static Vector4 GetPositionCurve(Vector4 from, Vector4 to, float t, Easing easing)
        {
            // t is clamped before easing. Elastic and back easings still go past 0 and 1, giving
            // values beyond from or to.
            float e = Ease(easing, Mathf.Clamp01(t));
            // For example, from 0 to 10 with an eased 0.25 gives 2.5 on each part.
            return new Vector4(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e, from.w + (to.w - from.w) * e);
        }

        public void NewPositionCurve(Graphic graphic, Vector3 from, Vector3 to, float duration, Easing easingName = Easing.Linear, float standbyTime = 0f,
                                     LoopMode loopMode = LoopMode.None, float loopDuration = Forever, bool activateOnStart = false, bool deactivateOnFinish = false, Action onFinished = null)
        {
            NewCurve(_positionCurves, graphic, from, to, duration, easingName, standbyTime, loopMode, loopDuration, activateOnStart, deactivateOnFinish, onFinished,
                     v => graphic.transform.localPosition = v);
        }

        public void NewScaleCurve(Graphic graphic, Vector3 from, Vector3 to, float duration, Easing easingName = Easing.Linear, float standbyTime = 0f,
                                  LoopMode loopMode = LoopMode.None, float loopDuration = Forever, bool activateOnStart = false, bool deactivateOnFinish = false, Action onFinished = null)
        {
            NewCurve(_scaleCurves, graphic, from, to, duration, easingName, standbyTime, loopMode, loopDuration, activateOnStart, deactivateOnFinish, onFinished,
                     v => graphic.transform.localScale = v);
        }

        public void NewRotationCurve(Graphic graphic, Vector3 from, Vector3 to, float duration, Easing easingName = Easing.Linear, float standbyTime = 0f,
                                     LoopMode loopMode = LoopMode.None, float loopDuration = Forever, bool activateOnStart = false, bool deactivateOnFinish = false, Action onFinished = null)
        {
            NewCurve(_rotationCurves, graphic, from, to, duration, easingName, standbyTime, loopMode, loopDuration, activateOnStart, deactivateOnFinish, onFinished,
                     v => graphic.transform.localEulerAngles = v);
        }

        public void NewColorCurve(Graphic graphic, Color from, Color to, float duration, Easing easingName = Easing.Linear, float standbyTime = 0f,
                                  LoopMode loopMode = LoopMode.None, float loopDuration = Forever, bool activateOnStart = false, bool deactivateOnFinish = false, Action onFinished = null)
        {
            NewCurve(_colorCurves, graphic, new Vector4(from.r, from.g, from.b, from.a), new Vector4(to.r, to.g, to.b, to.a), duration, easingName, standbyTime,
                     loopMode, loopDuration, activateOnStart, deactivateOnFinish, onFinished, v => graphic.color = new Color(v.x, v.y, v.z, v.w));
        }

        public void NewColorCurveAlpha(Graphic graphic, float from, float to, float duration, Easing easingName = Easing.Linear, float standbyTime = 0f,
                                       LoopMode loopMode = LoopMode.None, float loopDuration = Forever, bool activateOnStart = false, bool deactivateOnFinish = false, Action onFinished = null)
        {
            // Only x carries the alpha. Each frame this reads the graphic's current rgb, so a
            // color set elsewhere is kept. It replaces a running full color curve on the same
            // graphic, and the other way round.
            NewCurve(_colorCurves, graphic, new Vector4(from, 0f, 0f, 0f), new Vector4(to, 0f, 0f, 0f), duration, easingName, standbyTime, loopMode, loopDuration,
                     activateOnStart, deactivateOnFinish, onFinished, v => graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, v.x));
        }

        public void NewCanvasGroupAlphaCurve(CanvasGroup canvasGroup, float from, float to, float duration, Easing easingName = Easing.Linear, float standbyTime = 0f,
                                             LoopMode loopMode = LoopMode.None, float loopDuration = Forever, bool activateOnStart = false, bool deactivateOnFinish = false, Action onFinished = null)
        {
            NewCurve(_canvasGroupAlphaCurves, canvasGroup, new Vector4(from, 0f, 0f, 0f), new Vector4(to, 0f, 0f, 0f), duration, easingName, standbyTime, loopMode,
                     loopDuration, activateOnStart, deactivateOnFinish, onFinished, v => canvasGroup.alpha = v.x);
        }

        public bool HasPositionCurve(Graphic graphic)
        {
            return _positionCurves.ContainsKey(graphic);
        }

        public bool HasScaleCurve(Graphic graphic)
        {
            return _scaleCurves.ContainsKey(graphic);
        }

        public bool HasColorCurve(Graphic graphic)
        {
            return _colorCurves.ContainsKey(graphic);
        }

        public void StopScaleCurve(Graphic graphic)
        {
            _scaleCurves.Remove(graphic);
        }

        /// <summary>
        /// Removing a key that is absent does nothing, so each stop works with no curve running.
        /// </summary>
        public void TryStopPositionCurve(Graphic graphic)
        {
            _positionCurves.Remove(graphic);
        }

        public void TryStopScaleCurve(Graphic graphic)
        {
            _scaleCurves.Remove(graphic);
        }

        public void TryStopRotationCurve(Graphic graphic)
        {
            _rotationCurves.Remove(graphic);
        }

        public void TryStopColorCurve(Graphic graphic)
        {
            _colorCurves.Remove(graphic);
        }

        public void TryStopCanvasGroupAlphaCurve(CanvasGroup canvasGroup)
        {
            _canvasGroupAlphaCurves.Remove(canvasGroup);
        }

        /// <summary>
        /// Leaves every value where it is and calls no end callback.
        /// </summary>
        public void StopAll()
        {
            _positionCurves.Clear();
            _scaleCurves.Clear();
            _rotationCurves.Clear();
            _colorCurves.Clear();
            _canvasGroupAlphaCurves.Clear();
        }

        private void NewCurve(Dictionary<Component, Curve> curves, Component target, Vector4 from, Vector4 to, float duration, Easing easing, float standbyTime,
                              LoopMode loopMode, float loopDuration, bool activateOnStart, bool deactivateOnFinish, Action onFinished, Action<Vector4> apply)
        {
            Curve curve = new Curve();
            curve.Target = target;
            curve.From = from;
            curve.To = to;
            curve.Duration = duration;
            curve.Easing = easing;
            curve.StandbyTime = standbyTime;
            curve.LoopMode = loopMode;
            curve.LoopDuration = loopDuration;
            curve.DeactivateOnFinish = deactivateOnFinish;
            curve.OnFinished = onFinished;
            curve.Apply = apply;
            // Replaces any curve of this kind already on target without calling its end callback.
            curves[target] = curve;

            if (activateOnStart)
            {
                // Done before the first value is applied. This only ever turns objects on; an
                // inactive target is still driven by Update here.
                target.gameObject.SetActive(true);
            }
            // The start value holds through the standby time.
            apply(from);
        }

        private void Update()
        {
            // A long hitch arrives as one large step and can finish a curve within a single frame.
            float deltaTime = Time.unscaledDeltaTime;
            Step(_positionCurves, deltaTime);
            Step(_scaleCurves, deltaTime);
            Step(_rotationCurves, deltaTime);
            Step(_colorCurves, deltaTime);
            Step(_canvasGroupAlphaCurves, deltaTime);
        }

        private static void Step(Dictionary<Component, Curve> curves, float deltaTime)
        {
            // Iterate over a copy: end callbacks may add, replace or stop curves, which would
            // break a live enumeration of the dictionary.
            foreach (Curve curve in new List<Curve>(curves.Values))
            {
                Curve current;
                if (!curves.TryGetValue(curve.Target, out current) || current != curve)
                {
                    // Stopped or replaced by an earlier callback of this frame.
                    continue;
                }
                // Unity's == reports a destroyed component as null. The key is still the same
                // object, so Remove drops its curve.
                if (curve.Target == null)
                {
                    curves.Remove(curve.Target);
                    continue;
                }

                curve.Elapsed += deltaTime;
                // Negative during standby. Then nothing is applied, and the start value set at
                // creation stays.
                float time = curve.Elapsed - curve.StandbyTime;
                if (time < 0f)
                {
                    continue;
                }
                // A looping curve ends only after loopDuration, whatever the number of cycles.
                // Time is capped there so the last value applied is the one at that exact moment.
                bool finished = curve.LoopMode == LoopMode.None ? time >= curve.Duration : time >= curve.LoopDuration;
                if (finished && curve.LoopMode != LoopMode.None)
                {
                    time = curve.LoopDuration;
                }
                curve.Apply(GetPositionCurve(curve.From, curve.To, Progress(curve, time), curve.Easing));

                if (finished)
                {
                    // Removed before the callbacks, so a callback can start a new curve on the
                    // same target without it being removed here.
                    curves.Remove(curve.Target);
                    if (curve.DeactivateOnFinish)
                    {
                        // The object is turned off before OnFinished runs.
                        curve.Target.gameObject.SetActive(false);
                    }
                    if (curve.OnFinished != null)
                    {
                        curve.OnFinished();
                    }
                }
            }
        }

        /// <summary>
        /// How far along the curve is, 0 to 1, after time seconds of playing.
        /// </summary>
        private static float Progress(Curve curve, float time)
        {
            // A zero or negative duration jumps straight to the end value and avoids a division by
            // zero, looping or not.
            if (curve.Duration <= 0f)
            {
                return 1f;
            }
            // For example, with Duration 2 and PingPong, time 5 gives 2.5 cycles: whole 2 (even,
            // going forward), part 0.5. Time 3 gives 1.5: whole 1, going back, so 0.5.
            float cycles = time / curve.Duration;
            if (curve.LoopMode == LoopMode.None)
            {
                return Mathf.Clamp01(cycles);
            }
            // time is never negative here, so the cast truncates the same as a floor.
            int whole = (int)cycles;
            float part = cycles - whole;
            if (part == 0f && whole > 0)
            {
                // Exactly at the end of a cycle: at its end value, not back at the start.
                whole--;
                part = 1f;
            }
            return curve.LoopMode == LoopMode.PingPong && whole % 2 == 1 ? 1f - part : part;
        }

        /// <summary>
        /// Every easing maps 0 to 0 and 1 to 1, except EaseOutSineHalf, which comes back to 0.
        /// </summary>
        private static float Ease(Easing easing, float t)
        {
            switch (easing)
            {
                case Easing.EaseInQuad:
                    return t * t;
                case Easing.EaseOutQuad:
                    return 1f - (1f - t) * (1f - t);
                case Easing.EaseInOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(-2f * t + 2f, 2f) / 2f;
                case Easing.EaseInCubic:
                    return t * t * t;
                case Easing.EaseOutCubic:
                    return 1f - Mathf.Pow(1f - t, 3f);
                case Easing.EaseInOutCubic:
                    return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
                case Easing.EaseInQuart:
                    return t * t * t * t;
                case Easing.EaseOutQuart:
                    return 1f - Mathf.Pow(1f - t, 4f);
                case Easing.EaseInOutQuart:
                    return t < 0.5f ? 8f * t * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 4f) / 2f;
                case Easing.EaseInExpo:
                    // Guarded because the formula at t = 0 gives 2^-10, about 0.001, not 0.
                    return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
                case Easing.EaseInCirc:
                    return 1f - Mathf.Sqrt(1f - t * t);
                case Easing.EaseOutSine:
                    return Mathf.Sin(t * Mathf.PI / 2f);
                case Easing.EaseInOutSine:
                    return Mathf.Pow(Mathf.Sin(t * Mathf.PI / 2f), 2f);
                case Easing.EaseOutSineHalf:
                    // Half a sine wave: out to the end value and back, so a looped curve pulses.
                    return Mathf.Sin(t * Mathf.PI);
                case Easing.EaseOutElastic:
                    // The endpoints are returned as they are, so the curve lands exactly on its
                    // end value. The formula alone is off by about 0.001 at t = 1.
                    return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
                case Easing.EaseOutBounce:
                    return BounceOut(t);
                case Easing.EaseInOutBack:
                    // Dips below 0 near the start and goes past 1 near the end, so the value
                    // briefly passes from and to.
                    const float c2 = 1.70158f * 1.525f;
                    return t < 0.5f
                        ? Mathf.Pow(2f * t, 2f) * ((c2 + 1f) * 2f * t - c2) / 2f
                        : (Mathf.Pow(2f * t - 2f, 2f) * ((c2 + 1f) * (2f * t - 2f) + c2) + 2f) / 2f;
                default:
                    return t;
            }
        }

        private static float BounceOut(float t)
        {
            // n1 is d1 squared, so the first arc reaches 1 at t = 1/d1, about 0.364. Each later
            // arc also ends at 1, and the last at t = 1.
            const float n1 = 7.5625f;
            const float d1 = 2.75f;
            if (t < 1f / d1)
            {
                return n1 * t * t;
            }
            if (t < 2f / d1)
            {
                t -= 1.5f / d1;
                return n1 * t * t + 0.75f;
            }
            if (t < 2.5f / d1)
            {
                t -= 2.25f / d1;
                return n1 * t * t + 0.9375f;
            }
            t -= 2.625f / d1;
            return n1 * t * t + 0.984375f;
        }
    }
}
