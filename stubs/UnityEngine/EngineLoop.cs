// Stand-in for Unity's player loop: lifecycle messages, coroutines and the frame (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static event Action onFrame;
        internal static readonly List<Exception> errors = new List<Exception>();
        internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Component> _live = new List<Component>();
        static readonly List<KeyValuePair<Object, float>> _pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        internal static Action _beforeCoroutines, _endOfFrame;

        public static void RunFrame(float deltaTime = 1f / 60f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;

            List<Component> snap = new List<Component>(_live);
            foreach (Component c in snap)
                if (c is MonoBehaviour mb && mb._onEnabled && !mb._started && !mb._destroyed)
                {
                    mb._started = true;
                    Send(mb, "Start");
                }
            // FixedUpdate is sent exactly once per frame here, whatever deltaTime is, while Unity
            // runs it on its own fixed timestep zero or more times per frame; LateUpdate is never
            // sent by this stub.
            Broadcast(snap, "FixedUpdate");
            Broadcast(snap, "Update");
            _beforeCoroutines?.Invoke();
            foreach (Coroutine co in _coroutines.ToArray())
                if (!co._done && co._startFrame != Time.frameCount && co.Ready()) co.Step();
            _coroutines.RemoveAll(co => co._done);
            if (onFrame != null)
                foreach (Action a in onFrame.GetInvocationList())
                {
                    try { a(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            _endOfFrame?.Invoke();
            for (int i = 0; i < _pendingDestroy.Count; i++)
            {
                if (_pendingDestroy[i].Value > Time.time) continue;
                Object o = _pendingDestroy[i].Key;
                _pendingDestroy.RemoveAt(i--);
                DestroyNow(o);
            }
            if (Application._quitRequested) Quit();
        }

        // Application.Quit ends the player after the frame: every object gets OnApplicationQuit, then is disabled and destroyed.
        static void Quit()
        {
            foreach (Component c in Live())
                if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed) Send(mb, "OnApplicationQuit");
            foreach (Component c in Live())
                if (c is Transform t && t._parent == null) DestroyNow(t.gameObject);
        }

        // Tests: end every object (DontDestroyOnLoad ones too), coroutines, pending destroys and logged errors; the clock starts again.
        internal static void Reset()
        {
            foreach (Component c in Live())
                if (c is Transform t && t._parent == null) DestroyNow(t.gameObject);
            _coroutines.Clear();
            _pendingDestroy.Clear();
            errors.Clear();
            Time.timeScale = 1f;
            Time.time = 0f;
        }

        static void Broadcast(List<Component> snap, string message)
        {
            foreach (Component c in snap)
                if (c is MonoBehaviour mb && mb._onEnabled && mb._started && !mb._destroyed) Send(mb, message);
        }

        internal static MethodInfo FindMessage(Type type, string name)
        {
            MethodInfo m;
            if (_messages.TryGetValue((type, name), out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == 0) { m = mi; break; }
            _messages[(type, name)] = m;
            return m;
        }

        internal static void Send(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMessage(mb.GetType(), name);
            if (m == null) return;
            // The returned value is dropped, so a Start (or other message) written as an
            // IEnumerator gets an iterator that is never stepped and none of its body runs, while
            // Unity runs such a Start as a coroutine.
            try { m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Register(Component c) { _live.Add(c); }
        internal static void Unregister(Component c) { _live.Remove(c); }
        internal static List<Component> Live() { return new List<Component>(_live); }

        internal static void Transition(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) ActivateTree(go); else DeactivateTree(go);
        }
        internal static void ActivateTree(GameObject go)
        {
            if (!go._activeSelf) return;
            foreach (Component c in go._components.ToArray())
                if (c is MonoBehaviour mb && go.activeInHierarchy) mb.Activate();
            foreach (Transform t in go.transform._children.ToArray()) ActivateTree(t.gameObject);
        }
        static void DeactivateTree(GameObject go, bool root = true)
        {
            if (!root && !go._activeSelf) return;
            foreach (Component c in go._components.ToArray())
                if (c is MonoBehaviour mb) mb.Deactivate(true);
                else if (c is ParticleSystem ps) ps.Stop();
            foreach (Transform t in go.transform._children.ToArray()) DeactivateTree(t.gameObject, false);
        }

        internal static void DestroyLater(Object o, float t) { _pendingDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

        internal static void DestroyNow(Object o)
        {
            if (o._destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) DeactivateTree(go);
                EndTree(go);
                go.transform._parent?._children.Remove(go.transform);
                go.transform._parent = null;
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                if (c is MonoBehaviour mb)
                {
                    mb.Deactivate(true);
                    if (mb._awoken) Send(mb, "OnDestroy");
                }
                c._destroyed = true;
                c.gameObject._components.Remove(c);
                _live.Remove(c);
            }
            else o._destroyed = true;
        }
        static void EndTree(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); if (mb._awoken && !mb._destroyed) Send(mb, "OnDestroy"); }
                c._destroyed = true;
                _live.Remove(c);
            }
            go._destroyed = true;
            foreach (Transform t in go.transform._children.ToArray()) EndTree(t.gameObject);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _root;
        internal int _startFrame;
        internal bool _done;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        object _wait;
        float _until;

        internal bool Ready()
        {
            switch (_wait)
            {
                case WaitForSeconds _: return Time.time >= _until;
                case AsyncOperation a: return a.isDone;
                // A yielded Coroutine falls here and is ready on the next frame, so it does not
                // wait for that coroutine to finish as it would in Unity.
                default: return true;
            }
        }

        internal void Step()
        {
            while (!_done)
            {
                if (_stack.Count == 0) { _done = true; return; }
                IEnumerator top = _stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); _done = true; return; }
                if (_done) return;
                if (!moved) { _stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { _stack.Push(nested); continue; }
                _wait = y;
                if (y is WaitForSeconds w) _until = Time.time + w._seconds;
                return;
            }
        }
    }
}
