// Our replacement of the FairyGUI library (lists): GList with its item pool, ScrollPane, Controller.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    public delegate void ListItemRenderer(int index, GObject item);

    public enum ListLayoutType { SingleColumn, SingleRow }

    public class GList : GComponent
    {
        readonly Dictionary<string, Queue<GObject>> pool = new Dictionary<string, Queue<GObject>>();
        bool isVirtual;
        int _numItems, _selectedIndex = -1;

        public GList() { scrollPane = new ScrollPane(this); }

        public string defaultItem { get; set; }
        public ListLayoutType layout { get; set; }
        public int columnGap { get; set; }
        public ListItemRenderer itemRenderer { get; set; }
        public EventListener onClickItem { get { return Listener("onClickItem"); } }

        // The selected item; with button items, its button is the one selected.
        public int selectedIndex
        {
            get { return _selectedIndex < numChildren ? _selectedIndex : -1; }
            set
            {
                _selectedIndex = value;
                for (int i = 0; i < numChildren; i++)
                    if (GetChildAt(i) is GButton b) b.selected = i == value;
            }
        }

        internal void ItemClicked(GObject item)
        {
            selectedIndex = GetChildIndex(item);
            onClickItem.Call(item);
        }

        public GObject GetFromPool(string url)
        {
            if (string.IsNullOrEmpty(url)) url = defaultItem;
            // A missing default item, or an item that can't be created, throws here; FairyGUI's
            // GetFromPool returns null in both cases.
            if (string.IsNullOrEmpty(url)) throw new InvalidOperationException("GList '" + name + "' has no default item");
            if (pool.TryGetValue(url, out Queue<GObject> q) && q.Count > 0) return q.Dequeue();
            GObject o = UIPackage.CreateObjectFromURL(url);
            if (o == null) throw new InvalidOperationException("GList '" + name + "': no item " + url);
            return o;
        }

        public void ReturnToPool(GObject obj)
        {
            string url = obj.resourceURL ?? defaultItem;
            if (!pool.TryGetValue(url, out Queue<GObject> q)) pool[url] = q = new Queue<GObject>();
            q.Enqueue(obj);
        }

        public GObject AddItemFromPool() { return AddChild(GetFromPool(null)); }
        public GObject AddItemFromPool(string url) { return AddChild(GetFromPool(url)); }
        public void RemoveChildToPoolAt(int index) { ReturnToPool(RemoveChildAt(index)); }
        public void RemoveChildrenToPool() { while (numChildren > 0) RemoveChildToPoolAt(0); }

        // Virtual lists make every item here (nothing is drawn, so there is no need to recycle).
        public void SetVirtualAndLoop() { isVirtual = true; }

        public int numItems
        {
            get { return isVirtual ? _numItems : numChildren; }
            set
            {
                _numItems = value;
                while (numChildren > value) RemoveChildToPoolAt(numChildren - 1);
                while (numChildren < value) AddItemFromPool();
                RefreshVirtualList();
            }
        }

        public void RefreshVirtualList()
        {
            if (itemRenderer == null) return;
            for (int i = 0; i < numChildren; i++) itemRenderer(i, GetChildAt(i));
        }

        public override GObject AddChildAt(GObject child, int index)
        {
            base.AddChildAt(child, index);
            Layout();
            return child;
        }

        public override GObject RemoveChildAt(int index, bool dispose = false)
        {
            GObject child = base.RemoveChildAt(index, dispose);
            Layout();
            return child;
        }

        // Items one after another: down a column, or along a row.
        internal void Layout()
        {
            float pos = 0;
            foreach (GObject c in children)
            {
                // Column items are stacked with no gap here; FairyGUI adds the list's line gap
                // between them.
                if (layout == ListLayoutType.SingleRow) { c.SetXY(pos, 0); pos += c.width + columnGap; }
                else { c.SetXY(0, pos); pos += c.height; }
            }
        }

        public int GetFirstChildInView()
        {
            Layout();
            bool row = layout == ListLayoutType.SingleRow;
            float start = row ? scrollPane.posX : scrollPane.posY;
            for (int i = 0; i < numChildren; i++)
            {
                GObject c = GetChildAt(i);
                if ((row ? c.x + c.width : c.y + c.height) > start) return i;
            }
            return -1;
        }

        public void ScrollToView(int index, bool ani = false, bool setFirst = false)
        {
            scrollPane.ScrollToView(GetChildAt(index), ani, setFirst);
        }
    }

    public class ScrollPane
    {
        readonly GComponent owner;
        float _posX, _posY;

        public ScrollPane(GComponent owner)
        {
            this.owner = owner;
            onScroll = new EventListener(owner, "onScroll");
            onScrollEnd = new EventListener(owner, "onScrollEnd");
        }

        public EventListener onScroll { get; }
        public EventListener onScrollEnd { get; }
        float viewWidth { get { return owner.width; } }
        float viewHeight { get { return owner.height; } }

        float Extent(bool horizontal)
        {
            (owner as GList)?.Layout();
            float e = 0;
            foreach (GObject c in owner.children) e = Math.Max(e, horizontal ? c.x + c.width : c.y + c.height);
            return e;
        }

        public float posX { get { return _posX; } set { SetPosX(value, false); } }
        public float posY { get { return _posY; } set { SetPosY(value, false); } }
        public float scrollingPosX { get { return _posX; } }

        // Scrolling is instant here: the new position is told to onScroll, then onScrollEnd.
        public void SetPosX(float value, bool ani)
        {
            value = Math.Max(0, Math.Min(value, Extent(true) - viewWidth));
            if (value == _posX) return;
            _posX = value;
            onScroll.Call();
            onScrollEnd.Call();
        }

        public void SetPosY(float value, bool ani)
        {
            value = Math.Max(0, Math.Min(value, Extent(false) - viewHeight));
            if (value == _posY) return;
            _posY = value;
            onScroll.Call();
            onScrollEnd.Call();
        }

        // One step is one item (the first child's size).
        float Step(bool horizontal)
        {
            if (owner.numChildren == 0) return 0;
            GObject c = owner.GetChildAt(0);
            return horizontal ? c.width : c.height;
        }
        /// <summary>
        /// A step here is the first item's size times ratio; FairyGUI uses the pane's scroll step.
        /// </summary>
        public void ScrollLeft(float ratio = 1, bool ani = false) { SetPosX(_posX - Step(true) * ratio, ani); }
        public void ScrollRight(float ratio = 1, bool ani = false) { SetPosX(_posX + Step(true) * ratio, ani); }
        public void ScrollUp(float ratio = 1, bool ani = false) { SetPosY(_posY - Step(false) * ratio, ani); }
        public void ScrollDown(float ratio = 1, bool ani = false) { SetPosY(_posY + Step(false) * ratio, ani); }

        public void ScrollToView(GObject obj, bool ani = false, bool setFirst = false)
        {
            (owner as GList)?.Layout();
            if (setFirst || obj.x < _posX) SetPosX(obj.x, ani);
            else if (obj.x + obj.width > _posX + viewWidth) SetPosX(obj.x + obj.width - viewWidth, ani);
            if (setFirst || obj.y < _posY) SetPosY(obj.y, ani);
            else if (obj.y + obj.height > _posY + viewHeight) SetPosY(obj.y + obj.height - viewHeight, ani);
        }

        // Nothing drags here, so there is no drag to cancel.
        public void CancelDragging() { }
    }

    public class Controller
    {
        int _selectedIndex;

        public Controller(string name, List<string> pageNames)
        {
            this.name = name;
            this.pageNames = pageNames;
            _selectedIndex = pageNames.Count > 0 ? 0 : -1;
            onChanged = new EventListener(this, "onChanged");
        }

        public string name { get; }
        public GComponent parent { get; internal set; }
        public List<string> pageNames { get; }
        public int pageCount { get { return pageNames.Count; } }
        public EventListener onChanged { get; }

        public int selectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (value == _selectedIndex) return;
                SetSelectedIndex(value);
                onChanged.Call();
            }
        }

        // Changes the page without telling onChanged.
        public void SetSelectedIndex(int value)
        {
            if (value < -1 || value >= pageCount) throw new ArgumentOutOfRangeException("value", "controller '" + name + "' has " + pageCount + " pages");
            _selectedIndex = value;
        }

    }
}
