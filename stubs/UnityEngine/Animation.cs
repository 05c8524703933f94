// Stand-in for the Unity engine's animation components (Animator, Animation, AnimationState, AnimationClip,
// AnimationEvent, RuntimeAnimatorController): nothing moves; each records what is asked of it, and a played clip runs
// for its length of game time. The Animator plays the clip of the state a trigger or Play names and raises the clip's
// events at their times; so does the Animation for the clip it plays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName { get; set; }

        public float time { get; set; }
    }

    public class AnimationClip : Object
    {
        private readonly List<AnimationEvent> _events = new List<AnimationEvent>();

        // A blank clip, as a scene without art gives, lasts one second.
        public float length { get; set; } = 1f;

        public AnimationEvent[] events
        {
            get { return _events.ToArray(); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            _events.Add(evt);
        }
    }

    // An Animator's controller: its states, each named after the clip it plays.
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimationState
    {
        private float _startTime;

        public AnimationState(AnimationClip clip)
        {
            this.clip = clip;
        }

        public AnimationClip clip { get; set; }

        public float length
        {
            get { return clip.length; }
        }

        public float time
        {
            get { return Time.time - _startTime; }
            set { _startTime = Time.time - value; eventsFrom = value; }
        }

        // The clip's events from this time on are still to come: a jump of the time skips those before it.
        internal float eventsFrom;

        public float normalizedTime
        {
            get { return time / length; }
            set { time = value * length; }
        }
    }

    public class Animation : Behaviour
    {
        private static readonly List<Animation> All = new List<Animation>();
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        private AnimationState _playing;

        public Animation()
        {
            All.Add(this);
        }

        // The default clip: the scene gives every Animation one, here a blank clip.
        public AnimationClip clip { get; set; } = new AnimationClip();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                _states.TryGetValue(name, out state);
                return state;
            }
        }

        public bool isPlaying
        {
            get { return _playing != null && _playing.time < _playing.length; }
        }

        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            AnimationState state = this[clip.name];
            if (state == null || state.clip != clip)
            {
                _states[clip.name] = state = new AnimationState(clip);
            }
            return Play(state);
        }

        // A clip name the component does not hold yet stands for a clip of the scene: a blank one.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                _states[animation] = state = new AnimationState(new AnimationClip { name = animation });
            }
            return Play(state);
        }

        private bool Play(AnimationState state)
        {
            state.time = 0f;
            _playing = state;
            return true;
        }

        public void Stop()
        {
            Rewind();
            _playing = null;
        }

        public void Rewind()
        {
            foreach (AnimationState state in _states.Values)
            {
                state.time = 0f;
            }
        }

        // Each frame after Update: the events that the playing clip's time passed, up to its end, go to the object's scripts.
        internal static void Advance()
        {
            All.RemoveAll(a => !a);
            foreach (var animation in All.ToList())
            {
                var state = animation._playing;
                if (state == null || !animation.isActiveAndEnabled || state.eventsFrom > state.length) continue;
                var from = state.eventsFrom;
                var to = state.time;
                state.eventsFrom = to >= state.length ? float.MaxValue : to;
                Animator.RaiseEvents(animation.gameObject, state.clip, from, to, to >= state.length);
            }
        }

        internal static void Reset()
        {
            All.Clear();
        }
    }

    // The controller's first clip is its default state: it plays, looping, while the Animator's object is active, and
    // again from its start each time the object comes back. A triggered or played state's clip plays once, then the
    // default state again.
    public class Animator : Behaviour
    {
        private static readonly List<Animator> All = new List<Animator>();
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        [NonSerialized] private AnimationClip _clip;
        [NonSerialized] private float _time;
        [NonSerialized] private bool _live;
        [NonSerialized] private bool _stopped;

        public Animator()
        {
            All.Add(this);
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetBool(string name, bool value)
        {
            _parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            object value;
            return _parameters.TryGetValue(name, out value) && (bool)value;
        }

        public void SetInteger(string name, int value)
        {
            _parameters[name] = value;
        }

        // A trigger leads to the state of its name, whose clip plays, and is used up; with no such state it stays set.
        public void SetTrigger(string name)
        {
            _parameters[name] = true;
            if (PlayClip(name))
            {
                _parameters.Remove(name);
            }
        }

        public void Play(string stateName)
        {
            PlayClip(stateName);
        }

        public void Stop()
        {
            _stopped = true;
        }

        // Back to the controller's defaults: no parameter set, the default state.
        public void Rebind()
        {
            _parameters.Clear();
            _live = false;
        }

        private AnimationClip Clip(string stateName)
        {
            return runtimeAnimatorController == null ? null : runtimeAnimatorController.animationClips.FirstOrDefault(c => stateName == null || c.name == stateName);
        }

        private bool PlayClip(string stateName)
        {
            AnimationClip clip = Clip(stateName);
            if (clip == null || !Wake())
            {
                return false;
            }
            _clip = clip;
            _time = 0f;
            _stopped = false;
            return true;
        }

        // An active Animator that was not: it starts over in the default state.
        private bool Wake()
        {
            if (!isActiveAndEnabled)
            {
                _live = false;
                return false;
            }
            if (!_live)
            {
                _live = true;
                _stopped = false;
                _clip = Clip(null);
                _time = 0f;
            }
            return true;
        }

        // Each frame after Update, as Unity's animation step: the playing clips go on, and the events they pass are sent to
        // the scripts on the Animator's object.
        internal static void Advance(float deltaTime)
        {
            All.RemoveAll(a => !a);
            foreach (var animator in All.ToList())
            {
                if (!animator.Wake() || animator._stopped || animator._clip == null) continue;
                var clip = animator._clip;
                var from = animator._time;
                animator._time += deltaTime;
                var ended = animator._time >= clip.length;
                if (ended)
                {
                    animator._clip = animator.Clip(null);
                    animator._time = 0f;
                }
                RaiseEvents(animator.gameObject, clip, from, from + deltaTime, ended);
            }
        }

        internal static void Reset()
        {
            All.Clear();
        }

        // The clip's events from its time from up to its time to (to its end, once it has ended) go to the object's scripts.
        internal static void RaiseEvents(GameObject gameObject, AnimationClip clip, float from, float to, bool ended)
        {
            foreach (var evt in clip.events.Where(e => e.time >= from && (e.time < to || ended)))
            {
                var receivers = gameObject.GetComponents<MonoBehaviour>().Where(mb => Engine.FindMethod(mb.GetType(), evt.functionName, 0) != null).ToList();
                if (receivers.Count == 0) Debug.LogError("'" + gameObject.name + "' AnimationEvent '" + evt.functionName + "' has no receiver!");
                foreach (var mb in receivers) Engine.SendMessage(mb, evt.functionName, null);
            }
        }
    }
}
