// Stand-in for the Unity engine (UnityEngine.MonoBehaviour, Coroutine, WaitForSeconds): engine messages by name, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The engine calls Awake, Start, Update and OnDestroy by name, whatever their access, also when a
    /// base class declares them. A Start returning IEnumerator runs as a coroutine.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awoken;
        [NonSerialized] internal bool _started;

        private static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Runs the routine up to its first yield at once; the rest runs from the frame loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            if (_gameObject._isAsset || _destroyed)
            {
                coroutine._done = true;
            }
            else if (coroutine.Step())
            {
                EngineHost.Coroutines.Add(coroutine);
            }
            return coroutine;
        }

        /// <summary>Calls the named parameterless method if the class has one; an exception is logged, as the engine does.</summary>
        internal void SendMessage(string message)
        {
            var method = FindMessage(GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                if (method.Invoke(this, null) is IEnumerator routine)
                {
                    StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(message + " of " + this + " failed: " + e.InnerException);
            }
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            lock (Messages)
            {
                if (!Messages.TryGetValue((type, message), out var method))
                {
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        method = t.GetMethod(message, flags, null, Type.EmptyTypes, null);
                    }
                    Messages[(type, message)] = method;
                }
                return method;
            }
        }
    }

    /// <summary>
    /// A running routine: `yield return null` resumes next frame, a WaitForSeconds once the time has
    /// passed, a Coroutine once it ends; a yielded IEnumerator runs nested first. It stops with its object.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour _owner;
        internal readonly int _startFrame = EngineHost.FrameCount;
        internal bool _done;
        private readonly Stack<IEnumerator> _routines = new Stack<IEnumerator>();
        private float _resumeAt;
        private Coroutine _waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routines.Push(routine);
        }

        /// <summary>Runs to the next yield when it is due; false once finished (or failed, logged).</summary>
        internal bool Step()
        {
            if (Time.time < _resumeAt || (_waitFor != null && !_waitFor._done))
            {
                return true;
            }
            _waitFor = null;
            try
            {
                while (_routines.Count > 0)
                {
                    var routine = _routines.Peek();
                    if (!routine.MoveNext())
                    {
                        _routines.Pop();
                        continue;
                    }
                    if (routine.Current is IEnumerator nested)
                    {
                        _routines.Push(nested);
                        continue;
                    }
                    if (routine.Current is WaitForSeconds wait)
                    {
                        _resumeAt = Time.time + wait._seconds;
                    }
                    _waitFor = routine.Current as Coroutine;
                    return true;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Coroutine of " + _owner + " failed: " + e);
            }
            _done = true;
            return false;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }
}
