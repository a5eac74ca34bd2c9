// Stand-in for Unity's GameObject (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _isAsset;
        Transform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, typeof(Transform)) { }
        public GameObject(string name, params Type[] components) : this(name, false, typeof(Transform))
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool isAsset, Type transformType)
        {
            this.name = name;
            _isAsset = isAsset;
            _transform = (Transform)Attach(transformType);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is taken as a tag in this stub, while Unity throws for a tag that is not
        /// defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (_isAsset || _destroyed || !_activeSelf) return false;
                Transform p = _transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            EngineLoop.Transition(this, was);
        }

        internal Component Attach(Type type)
        {
            // Of RequireComponent, only a required RectTransform has an effect here, by swapping
            // the Transform for a RectTransform; Unity also adds every other required component,
            // which this stub never does.
            if (_transform != null && !(_transform is RectTransform) && (type == typeof(RectTransform)
                || Array.Exists((RequireComponent[])type.GetCustomAttributes(typeof(RequireComponent), true), r => r.m_Type0 == typeof(RectTransform))))
                ToRect();
            if (type == typeof(RectTransform) && _transform != null) return _transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            if (!_isAsset) EngineLoop.Register(c);
            return c;
        }

        void ToRect()
        {
            Transform old = _transform;
            var r = new RectTransform { _gameObject = this, _parent = old._parent, localPosition = old.localPosition, localScale = old.localScale, localRotation = old.localRotation };
            if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = r;
            r._children.AddRange(old._children);
            foreach (Transform c in r._children) c._parent = r;
            _components[_components.IndexOf(old)] = r;
            if (!_isAsset) { EngineLoop.Unregister(old); EngineLoop.Register(r); }
            old._destroyed = true;
            _transform = r;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = Attach(type);
            if (c is MonoBehaviour mb && activeInHierarchy) mb.Activate();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in _components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in _components) if (c is T t) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go._activeSelf) return;
            foreach (Component c in go._components) if (c is T t) list.Add(t);
            foreach (Transform child in go._transform._children) Collect(child.gameObject, includeInactive, list);
        }
    }
}
