// Stand-in for the Unity engine (UnityEngine.dll): Object, GameObject, Component, Transform.
// No rendering: a plain object tree that runs the project's scripts as the Unity player would.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.IsDestroyed; }

        internal virtual bool IsDestroyed { get { return false; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.IsDestroyed, bn = ReferenceEquals(b, null) || b.IsDestroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && IsDestroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }
    }

    public class GameObject : Object
    {
        public GameObject() : this("New Game Object") { }
        public GameObject(string name) { this.name = name; transform = new Transform(this); }

        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool destroyed;
        internal override bool IsDestroyed { get { return destroyed; } }
        public GameObject gameObject { get { return this; } }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool destroyed;
        internal override bool IsDestroyed { get { return destroyed; } }
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component, System.Collections.IEnumerable
    {
        internal Transform(GameObject owner) { go = owner; }
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parent_;
        public System.Collections.IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }
}
