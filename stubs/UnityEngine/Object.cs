// Stand-in for the Unity engine (UnityEngine.dll): Object, GameObject, Component, Transform.
// No rendering: a plain object tree that runs the project's scripts as the Unity player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A plain object tree with Unity's null and destroyed semantics, parenting, components and
    /// message dispatch, handing lifecycle, timing and destruction to Engine; several members Unity
    /// makes public are internal or private here, so scripts cannot reach them.
    /// </summary>
    public class Object
    {
        string name_;
        public virtual string name { get { return name_; } set { name_ = value; } }
        internal bool destroyed;

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.IsDestroyed; }

        internal virtual bool IsDestroyed { get { return destroyed; } }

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

        // At the end of the frame.
        public static void Destroy(Object obj) { if (obj) Engine.destroyQueue.Add(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        /// <summary>
        /// allowDestroyingAssets is ignored and the object is destroyed either way, unlike Unity,
        /// which refuses to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }

        // Copies a GameObject with its children and components (fields copied as they are), places it, then wakes the copy.
        public static T Instantiate<T>(T original) where T : Object { return Copy(original, t => { }); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Copy(original, t => { t.position = position; t.rotation = rotation; });
        }
        static T Copy<T>(T original, Action<Transform> place) where T : Object
        {
            // Only a GameObject can be copied: a Component original throws here, unlike Unity,
            // which clones the component's whole GameObject and returns the matching component on
            // the copy.
            if (!(original is GameObject src) || !src) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = CloneTree(src, null);
            go.name = src.name + "(Clone)";
            place(go.transform);
            if (go.activeInHierarchy) Engine.ActiveChanged(go, true);
            return (T)(Object)go;
        }

        static GameObject CloneTree(GameObject src, Transform parent)
        {
            var go = new GameObject(src.name);
            go.activeSelf_ = false;
            if (src.transform is RectTransform sr) go.AddComponent<RectTransform>().sizeDelta = sr.sizeDelta;
            Transform st = src.transform, t = go.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            t.SetParent(parent, false);
            foreach (Component sc in src.components.ToArray())
            {
                if (sc is Transform) continue;
                var nc = (Component)sc.MemberwiseClone();
                nc.go = go; nc.destroyed = false;
                go.components.Add(nc);
                if (nc is MonoBehaviour mb) { mb.awoken = mb.started = false; Engine.behaviours.Add(mb); }
            }
            foreach (Transform ch in st.children.ToArray()) CloneTree(ch.gameObject, t);
            go.activeSelf_ = src.activeSelf_;
            return go;
        }
    }

    public class GameObject : Object
    {
        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform(this);
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool isAsset;
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeSelf_; } }
        // An asset (a prefab in a bundle) is outside the scene: never active, not found; Instantiate copies it in.
        internal static GameObject NewAsset(string name) { var g = new GameObject(name); g.isAsset = true; Engine.objects.Remove(g); return g; }
        public bool activeInHierarchy { get { return activeSelf_ && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (value == activeSelf_) return;
            bool before = activeInHierarchy;
            activeSelf_ = value;
            if (before != activeInHierarchy) Engine.ActiveChanged(this, !before);
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject g in Engine.objects.ToArray())
            {
                if (!g || !g.activeInHierarchy) continue;
                Transform t = g.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.name == parts[i]) { t = t.parent; i--; }
                if (i < 0 && (!name.StartsWith("/") || t == null)) return g;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (!(transform is RectTransform)) ReplaceTransform(new RectTransform(this));
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            if (c is MonoBehaviour) Engine.InitSerializedFields(c);
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
                if (activeInHierarchy) Engine.Awaken(mb);
            }
        }

        void ReplaceTransform(Transform nt)
        {
            Transform old = transform;
            nt.localPosition = old.localPosition; nt.localRotation = old.localRotation; nt.localScale = old.localScale;
            nt.children.AddRange(old.children);
            foreach (Transform ch in old.children) ch.parent_ = nt;
            nt.parent_ = old.parent_;
            if (old.parent_ != null) old.parent_.children[old.parent_.children.IndexOf(old)] = nt;
            components[0] = nt;
            transform = nt;
        }

        public T GetComponent<T>() { foreach (Component c in components) if (c is T t && c) return t; return default; }
        public T[] GetComponents<T>() { return components.Where(c => c).OfType<T>().ToArray(); }
        // This object, then its active children depth first.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T found = GetComponent<T>();
            foreach (Transform ch in transform.children) if (found == null) found = ch.gameObject.GetComponentInChildren<T>();
            return found;
        }

        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false); }
        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true); }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }
        public override string name { get { return go?.name; } set { if (go != null) go.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        bool enabled_ = true;
        public bool enabled
        {
            get { return enabled_; }
            set
            {
                if (enabled_ == value) return;
                enabled_ = value;
                if (this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy) Engine.CallMagic(mb, value ? "OnEnable" : "OnDisable");
            }
        }
        /// <summary>
        /// This is internal here, while Unity's Behaviour.isActiveAndEnabled is public.
        /// </summary>
        internal bool isActiveAndEnabled { get { return enabled_ && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.FindMethod(GetType(), methodName, 0);
            if (m == null) { Debug.Log("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }

        public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time, rate = -1 }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time, rate = repeatRate }); }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform(GameObject owner) { go = owner; }
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parent_;
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return parent_; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parent_) return;
            Vector3 pos = position; Quaternion rot = rotation;
            bool before = go.activeInHierarchy;
            parent_?.children.Remove(this);
            parent_ = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            if (before != go.activeInHierarchy) Engine.ActiveChanged(go, !before);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>
        /// This is private here, while Unity's Transform.lossyScale is public.
        /// </summary>
        Vector3 lossyScale { get { return parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale); } }
        public Vector3 position
        {
            get { return parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
            set { localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parent_ == null ? localRotation : parent_.rotation * localRotation; }
            set { localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
        }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        /// <summary>
        /// TransformPoint and InverseTransformPoint are internal here, while Unity's are public.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }
    }

    public class RectTransform : Transform
    {
        internal RectTransform(GameObject owner) : base(owner) { }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        // Anchors are taken as centred: the anchored position is the local position.
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
    }
}
