// Stand-in for the Unity engine's MonoBehaviour, coroutines and yield instructions. The engine loop (Engine.cs)
// calls the scripts' messages by name and steps the coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool live;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var method = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)method.Invoke(this, value == null ? null : new[] { value });
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.StopCoroutines(c => c.owner == this && c.routine == routine);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(c => c.owner == this && c.methodName == methodName);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(c => c.owner == this);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time);
        }

        public void CancelInvoke()
        {
            Engine.CancelInvokes(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.CancelInvokes(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Engine.IsInvoking(this, methodName);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;
        internal float until;
        internal int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
        }

        // Runs the routine up to its next yield; a yielded routine runs nested, at once.
        internal void Step()
        {
            while (!done)
            {
                var top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (done) return;
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) done = true;
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                wait = current;
                frame = Time.frameCount;
                if (current is WaitForSeconds w) until = Time.time + w.seconds;
                if (current is WaitForSecondsRealtime r) until = Time.realtimeSinceStartup + r.seconds;
                return;
            }
        }

        internal bool Ready(Engine.Phase phase)
        {
            switch (wait)
            {
                case WaitForEndOfFrame _:
                    return phase == Engine.Phase.EndOfFrame;
                case WaitForFixedUpdate _:
                    return phase == Engine.Phase.Fixed;
            }
            if (phase != Engine.Phase.Update || Time.frameCount <= frame) return false;
            switch (wait)
            {
                case WaitForSeconds _:
                    return Time.time >= until;
                case WaitForSecondsRealtime _:
                    return Time.realtimeSinceStartup >= until;
                case Coroutine other:
                    return other.done;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return true;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// In Unity this class is a CustomYieldInstruction with a settable waitTime; here it is a plain
    /// YieldInstruction whose end time Coroutine.Step sets when it is yielded and Ready checks.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !_predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitWhile(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return _predicate(); }
        }
    }
}
