// Our replacement of the FairyGUI library (widgets): buttons, texts, inputs, loaders, images, bars, clips, NTexture.
using UnityEngine;

namespace FairyGUI
{
    public enum ButtonMode { Common, Check, Radio }

    public class NTexture
    {
        public NTexture(Texture texture) { nativeTexture = texture; }
        public Texture nativeTexture { get; }
        public int width { get { return nativeTexture == null ? 0 : nativeTexture.width; } }
        public int height { get { return nativeTexture == null ? 0 : nativeTexture.height; } }
    }

    public class GButton : GComponent
    {
        bool _selected;
        public ButtonMode mode { get; set; }
        public string title { get { return text; } set { text = value; } }
        public bool selected { get { return _selected; } set { _selected = value; } }
        public EventListener onChanged { get { return Listener("onChanged"); } }

        // A check button flips on click, a radio button turns on; both tell onChanged.
        internal override void OnEvent(string type)
        {
            if (type == "onClick" && mode != ButtonMode.Common)
            {
                bool was = _selected;
                _selected = mode == ButtonMode.Check ? !_selected : true;
                if (was != _selected) onChanged.Call();
            }
            base.OnEvent(type);
        }
    }

    public class TextFormat
    {
        public int size = 24;
        public Color color = Color.black;
    }

    public class GTextField : GObject
    {
        public TextFormat textFormat { get; set; } = new TextFormat();
        public Color color { get { return textFormat.color; } set { textFormat.color = value; } }
    }

    public class GRichTextField : GTextField
    {
    }

    public class GTextInput : GTextField
    {
        public EventListener onChanged { get { return Listener("onChanged"); } }
    }

    public class GLoader : GObject
    {
        string _url;
        NTexture _texture;
        bool external;

        public string url
        {
            get { return _url; }
            set
            {
                if (_url == value) return;
                ClearContent();
                _url = value;
                LoadContent();
            }
        }
        GComponent component;

        public NTexture texture
        {
            get { return _texture; }
            set { url = null; ClearContent(); _texture = value; }
        }

        // "ui://Pkg/Item" comes from a loaded package; any other url is external.
        protected void LoadContent()
        {
            if (string.IsNullOrEmpty(_url)) return;
            if (_url.StartsWith("ui://"))
            {
                GObject o = UIPackage.CreateObjectFromURL(_url);
                if (o is GImage img) _texture = img.texture;
                else component = o as GComponent;
            }
            else LoadExternal();
        }

        // External content: a texture in Resources by that name.
        protected virtual void LoadExternal()
        {
            Texture2D tex = Resources.Load<Texture2D>(_url);
            if (tex != null) onExternalLoadSuccess(new NTexture(tex));
            else onExternalLoadFailed();
        }

        protected virtual void FreeExternal(NTexture texture) { }

        protected void onExternalLoadSuccess(NTexture texture) { _texture = texture; external = true; }
        protected void onExternalLoadFailed() { _texture = null; }

        void ClearContent()
        {
            if (_texture != null && external) FreeExternal(_texture);
            _texture = null;
            external = false;
            component?.Dispose();
            component = null;
        }

        public override void Dispose()
        {
            if (isDisposed) return;
            ClearContent();
            base.Dispose();
        }
    }

    public class GImage : GObject
    {
        public NTexture texture { get; set; }
        public Color color { get; set; } = Color.white;
    }

    /// <summary>
    /// GGraph, GGroup and GMovieClip are empty here, so none of FairyGUI's drawing, grouping or
    /// playback members exist on them.
    /// </summary>
    public class GGraph : GObject
    {
    }

    public class GGroup : GObject
    {
    }

    public class GMovieClip : GObject
    {
    }

    public class GProgressBar : GComponent
    {
        /// <summary>
        /// Setting value only stores the number, whereas FairyGUI's progress bar also updates its
        /// display to match.
        /// </summary>
        public double value { get; set; }
    }

    public class GSlider : GComponent
    {
        public double value { get; set; }
        public EventListener onChanged { get { return Listener("onChanged"); } }
    }
}
