// Our replacement of the FairyGUI library (the object tree): GObject, DisplayObject, GComponent, GRoot.
// A plain tree with events; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FairyGUI
{
    public enum RelationType { Left_Left, Left_Center, Left_Right, Center_Center, Right_Left, Right_Center, Right_Right, Top_Top, Top_Middle, Top_Bottom, Middle_Middle, Bottom_Top, Bottom_Middle, Bottom_Bottom, Width, Height, Size }

    // The engine-side object of a GObject: its GameObject is made when first asked for.
    public class DisplayObject
    {
        readonly GObject owner;
        GameObject go;
        internal DisplayObject(GObject owner) { this.owner = owner; }
        // Its transform follows the object's place on the stage, as FairyGUI keeps it (y up in the world).
        public GameObject gameObject { get { go = go ?? new GameObject(owner == null ? GetType().Name : owner.packageItem != null ? owner.packageItem.name : owner.name); if (owner != null) { Vector2 p = owner.LocalToGlobal(Vector2.zero); go.transform.localPosition = new Vector3(p.x, -p.y, 0); } return go; } }
        // Not FairyGUI: false once code has deactivated the GameObject (gameObject.SetActive(false)), which hides it.
        public bool isActive { get { return go == null || go.activeSelf; } }
    }

    public class Image : DisplayObject
    {
        public Image() : base(null) { }
    }

    public class PackageItem
    {
        public UIPackage owner { get; internal set; }
        public string name { get; internal set; }
    }

    public class GObject
    {
        Dictionary<string, EventListener> listeners;
        float _x, _y, _z, _width, _height;
        string _text;
        int _sortingOrder;

        public GObject() { displayObject = new DisplayObject(this); }

        public string name { get; set; } = "";
        public object data { get; set; }
        public GComponent parent { get; internal set; }
        public PackageItem packageItem { get; internal set; }
        /// <summary>
        /// Here the URL is the package and item names joined by a slash; FairyGUI joins the package
        /// id and item id with no slash.
        /// </summary>
        public string resourceURL { get { return packageItem == null ? null : "ui://" + packageItem.owner.name + "/" + packageItem.name; } }
        public DisplayObject displayObject { get; }
        public bool isDisposed { get; private set; }

        public float x { get { return _x; } set { SetXY(value, _y); } }
        public float y { get { return _y; } set { SetXY(_x, value); } }
        public virtual float width { get { return _width; } set { SetSize(value, _height); } }
        public virtual float height { get { return _height; } set { SetSize(_width, value); } }
        public Vector3 position { get { return new Vector3(_x, _y, _z); } set { SetXY(value.x, value.y); _z = value.z; } }
        public Vector2 size { get { return new Vector2(_width, _height); } set { SetSize(value.x, value.y); } }
        public float scaleX { get; set; } = 1;
        public float scaleY { get; set; } = 1;
        public Vector2 scale { get { return new Vector2(scaleX, scaleY); } set { SetScale(value.x, value.y); } }
        public float rotation { get; set; }
        public float alpha { get; set; } = 1;
        public bool visible { get; set; } = true;
        public bool touchable { get; set; } = true;
        public bool grayed { get; set; }
        public bool enabled { get { return !grayed && touchable; } set { grayed = !value; touchable = value; } }
        public bool draggable { get; set; }
        public virtual string text { get { return _text; } set { _text = value; } }

        // Children with a higher sortingOrder stay above (after) the others in their parent.
        public int sortingOrder
        {
            get { return _sortingOrder; }
            set { _sortingOrder = value; parent?.SortChildren(); }
        }

        public void SetXY(float xv, float yv) { _x = xv; _y = yv; }
        public virtual void SetSize(float wv, float hv) { _width = wv; _height = hv; }
        public void SetScale(float sx, float sy) { scaleX = sx; scaleY = sy; }

        public GComponent asCom { get { return this as GComponent; } }
        public GButton asButton { get { return this as GButton; } }
        public GTextField asTextField { get { return this as GTextField; } }
        public GTextInput asTextInput { get { return this as GTextInput; } }
        public GLoader asLoader { get { return this as GLoader; } }
        public GList asList { get { return this as GList; } }
        public GImage asImage { get { return this as GImage; } }
        public GGroup asGroup { get { return this as GGroup; } }
        public GProgressBar asProgress { get { return this as GProgressBar; } }
        public GSlider asSlider { get { return this as GSlider; } }

        internal EventListener Listener(string type)
        {
            if (listeners == null) listeners = new Dictionary<string, EventListener>();
            if (!listeners.TryGetValue(type, out EventListener l)) listeners[type] = l = new EventListener(this, type);
            return l;
        }
        public EventListener onClick { get { return Listener("onClick"); } }
        public EventListener onTouchBegin { get { return Listener("onTouchBegin"); } }
        public EventListener onTouchEnd { get { return Listener("onTouchEnd"); } }
        public EventListener onRollOver { get { return Listener("onRollOver"); } }
        public EventListener onRollOut { get { return Listener("onRollOut"); } }
        public EventListener onDragMove { get { return Listener("onDragMove"); } }

        // What the object itself does when an event reaches it, before the callbacks run:
        // a click on a list's child selects it and fires the list's onClickItem.
        internal virtual void OnEvent(string type)
        {
            if (type == "onClick" && parent is GList list) list.ItemClicked(this);
        }

        public void RemoveFromParent() { parent?.RemoveChild(this); }

        public virtual void Dispose()
        {
            if (isDisposed) return;
            isDisposed = true;
            RemoveFromParent();
            GTween.Kill(this);
        }

        // Relations keep an object sized to its target; the stage never resizes here, so there is nothing to follow.
        public void AddRelation(GObject target, RelationType relationType) { }

        /// <summary>
        /// This sums x and y up the parent chain, so scale, rotation and pivots are ignored, while
        /// FairyGUI applies them; GlobalToLocal below does the same in reverse.
        /// </summary>
        public Vector2 LocalToGlobal(Vector2 pt)
        {
            for (GObject o = this; o != null; o = o.parent) { pt.x += o._x; pt.y += o._y; }
            return pt;
        }
        public Vector2 GlobalToLocal(Vector2 pt)
        {
            for (GObject o = this; o != null; o = o.parent) { pt.x -= o._x; pt.y -= o._y; }
            return pt;
        }

        public GTweener TweenMoveX(float endX, float duration)
        {
            float startX = _x;
            return GTween.Start(this, duration, t => x = startX + (endX - startX) * t);
        }
    }

    public class GComponent : GObject
    {
        internal readonly List<GObject> children = new List<GObject>();
        internal readonly List<Transition> transitions = new List<Transition>();
        public List<Controller> controllers { get; } = new List<Controller>();
        public ScrollPane scrollPane { get; internal set; }
        public int numChildren { get { return children.Count; } }
        public float viewWidth { get { return width; } }

        public GObject AddChild(GObject child) { return AddChildAt(child, children.Count); }

        public virtual GObject AddChildAt(GObject child, int index)
        {
            if (child.parent == this) children.Remove(child);
            else child.RemoveFromParent();
            // An index past the end is clamped to the end here; FairyGUI throws for an invalid
            // child index.
            children.Insert(Math.Min(index, children.Count), child);
            child.parent = this;
            SortChildren();
            return child;
        }

        internal void SortChildren()
        {
            if (children.Any(c => c.sortingOrder != 0))
            {
                List<GObject> sorted = children.OrderBy(c => c.sortingOrder).ToList();
                children.Clear();
                children.AddRange(sorted);
            }
        }

        public virtual GObject RemoveChild(GObject child, bool dispose = false)
        {
            int i = children.IndexOf(child);
            if (i >= 0) RemoveChildAt(i, dispose);
            return child;
        }

        public virtual GObject RemoveChildAt(int index, bool dispose = false)
        {
            GObject child = children[index];
            children.RemoveAt(index);
            child.parent = null;
            if (dispose) child.Dispose();
            return child;
        }

        public void RemoveChildren() { RemoveChildren(0, -1, false); }
        public void RemoveChildren(int beginIndex, int endIndex, bool dispose)
        {
            if (endIndex < 0 || endIndex >= children.Count) endIndex = children.Count - 1;
            for (int i = beginIndex; i <= endIndex; i++) RemoveChildAt(beginIndex, dispose);
        }

        public GObject GetChild(string name) { return children.Find(c => c.name == name); }
        public GObject GetChildAt(int index) { return children[index]; }
        public int GetChildIndex(GObject child) { return children.IndexOf(child); }
        public GObject[] GetChildren() { return children.ToArray(); }
        public Controller GetController(string name) { return controllers.Find(c => c.name == name); }
        public Transition GetTransition(string name) { return transitions.Find(t => t.name == name); }

        public override void Dispose()
        {
            if (isDisposed) return;
            foreach (Transition t in transitions) t.Stop();
            // As FairyGUI: the children are disposed but stay in the list (code may still read them in OnDestroy).
            foreach (GObject c in children.ToArray()) { c.parent = null; c.Dispose(); }
            base.Dispose();
        }
    }

    // The stage: a 1334x750 root that holds every view on screen.
    public class GRoot : GComponent
    {
        static GRoot _inst;
        public static GRoot inst { get { return _inst ?? (_inst = new GRoot()); } }
        /// <summary>
        /// The size stays 1334x750 here; FairyGUI's GRoot takes its size from the screen.
        /// </summary>
        GRoot() { name = "GRoot"; SetSize(1334, 750); }
    }
}
