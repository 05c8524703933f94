/*
 * Exercises the tutorial and tween singletons against engine time. Each test resets the shared
 * engine, builds its input, advances frames with Engine.Run and then checks the resulting state.
 * The first test walks a labelled tutorial loop, and the second follows a scale curve to its end.
 */
using System.Collections.Generic;
using TaldeNor.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Both tests drive the engine stand-in's frames, which are shared static state.
    [Collection("Engine")]
    public class UITests
    {
        [Fact]
        public void TutorialTimelineFollowsLabelsAndOnlyEventStepsTakeNextStep()
        {
            // Resetting first keeps frames from an earlier test out of this test's timing.
            Engine.Reset();
            List<string> log = new List<string>();
            int loops = 0;
            TutorialTimeline timeline = new TutorialTimeline("TEST");
            timeline.DefineLabel("CHECK");
            timeline.AddTutorialStep(new TutorialStepExecute(data => log.Add("check" + loops)));
            // With loops at 0 and then 1 the condition fails and the step jumps to WAIT; once
            // loops reaches 2 it jumps to END, which the final check2 log entry records.
            timeline.AddTutorialStep(new TutorialStepGoToLabelConditional(data => loops == (int)data, "END", "WAIT", null, null, 2));
            timeline.DefineLabel("WAIT");
            // The custom event logs on when subscribed and off when unsubscribed, so each pass
            // adds that pair around the NextStep that leaves it.
            timeline.AddTutorialStep(new TutorialStepCustomEvent((subscribe, data) => log.Add(subscribe ? "on" : "off")));
            timeline.AddTutorialStep(new TutorialStepExecute(data => loops++));
            timeline.AddTutorialStep(new TutorialStepWaitSeconds(1f));
            timeline.AddTutorialStep(new TutorialStepGoToLabel("CHECK"));
            timeline.DefineLabel("END");
            TutorialTimeline finished = null;
            TutorialManager.Instance.OnTutorialFinished += t => finished = t;

            // Starting runs check0 and the conditional at once and stops on the custom event; the
            // first NextStep ends that event, so off is logged, loops becomes 1 and the wait
            // begins.
            TutorialManager.Instance.StartTutorial(timeline);
            TutorialManager.Instance.NextStep(timeline);
            // A second call lands on the wait, which only time ends.
            TutorialManager.Instance.NextStep(timeline);
            Assert.Equal(new[] { "check0", "on", "off" }, log);
            // After 1.1 s the wait ends, the goto returns to CHECK, check1 is logged and the event
            // is reached again; the next NextStep and run repeat this with loops at 2, which
            // reaches END.
            Engine.Run(1.1f);
            TutorialManager.Instance.NextStep(timeline);
            Engine.Run(1.1f);

            Assert.Equal(new[] { "check0", "on", "off", "check1", "on", "off", "check2" }, log);
            Assert.Same(timeline, finished);
            Assert.False(TutorialManager.Instance.IsTutorialRunning(timeline));
        }

        [Fact]
        public void CurveWaitsItsStandbyThenReachesItsEndValueAndCallsBack()
        {
            Engine.Reset();
            Image image = new GameObject("Icon", typeof(RectTransform)).AddComponent<Image>();
            bool called = false;
            // The test expects the curve to be alive after 0.5 s and, after a further 0.3 s, done
            // at its end scale of 2, with the callback run and the image deactivated.
            TweenManager.Instance.NewScaleCurve(image, Vector3.zero, 2f * Vector3.one, 0.5f, TweenManager.Easing.EaseOutBounce, 0.25f,
                                                TweenManager.LoopMode.None, 100000f, false, true, () => called = true);

            Engine.Run(0.5f);
            Assert.True(TweenManager.Instance.HasScaleCurve(image));
            Assert.False(called);
            Engine.Run(0.3f);

            Assert.Equal(2f, image.transform.localScale.x, 3);
            Assert.True(called);
            Assert.False(image.gameObject.activeSelf);
            Assert.False(TweenManager.Instance.HasScaleCurve(image));
            // EaseInOutCubic is symmetric, so at half time it yields half the distance: 0.5
            // between 0 and 1.
            Assert.Equal(0.5f, TweenManager.GetPositionCurve(Vector2.zero, Vector2.one, 0.5f, TweenManager.Easing.EaseInOutCubic).x, 3);
        }
    }
}
