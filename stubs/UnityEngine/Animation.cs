// Stand-in for the Unity engine's animation components (Animator, Animation, AnimationState, AnimationClip):
// nothing moves; each records what is asked of it, and a played clip runs for its length of game time.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        // A blank clip, as a scene without art gives, lasts one second.
        public float length { get; } = 1f;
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
            set { _startTime = Time.time - value; }
        }

        public float normalizedTime
        {
            get { return time / length; }
            set { time = value * length; }
        }
    }

    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        private AnimationState _playing;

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
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private string _stateName;
        private bool _stopped;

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

        // A trigger stays set until a state consumes it; with no state machine here, it stays recorded.
        public void SetTrigger(string name)
        {
            _parameters[name] = true;
        }

        public void Play(string stateName)
        {
            _stateName = stateName;
            _stopped = false;
        }

        public void Stop()
        {
            _stopped = true;
        }

        // Back to the controller's defaults: no parameter set, the default state.
        public void Rebind()
        {
            _parameters.Clear();
            _stateName = null;
        }
    }
}
