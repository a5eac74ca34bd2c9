// Stand-in for Unity's Component, Behaviour and MonoBehaviour (engine not available here).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
        public bool CompareTag(string t) { return _gameObject.tag == t; }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && mb._awoken && _gameObject.activeInHierarchy)
                {
                    if (value) mb.Activate(); else mb.Deactivate(false);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _onEnabled, _started;

        internal void Activate()
        {
            if (_destroyed) return;
            if (!_awoken) { _awoken = true; EngineLoop.Send(this, "Awake"); }
            if (enabled && !_onEnabled && !_destroyed && _gameObject.activeInHierarchy) { _onEnabled = true; EngineLoop.Send(this, "OnEnable"); }
        }
        internal void Deactivate(bool stopCoroutines)
        {
            if (stopCoroutines) StopAllCoroutines();
            if (!_onEnabled) return;
            _onEnabled = false;
            EngineLoop.Send(this, "OnDisable");
        }

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = EngineLoop.FindMessage(GetType(), methodName);
            // If no parameterless method has that name, the null MethodInfo makes Invoke throw
            // here, whereas Unity only logs that the coroutine couldn't be started.
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine not started: game object '" + name + "' is inactive");
                return null;
            }
            var c = new Coroutine { _owner = this, _root = routine, _startFrame = Time.frameCount };
            c._stack.Push(routine);
            EngineLoop._coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in EngineLoop._coroutines) if (c._owner == (object)this && c._root == routine) c._done = true;
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineLoop._coroutines) if (c._owner == (object)this) c._done = true;
        }
    }
}
