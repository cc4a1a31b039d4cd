// Our replacement of the FairyGUI library (packages): UIPackage read from the XML views of DESIGN.md, UIObjectFactory, UIConfig.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using FairyGUI.Utils;
using UnityEngine;

namespace FairyGUI
{
    public class UIPackage
    {
        static readonly Dictionary<string, UIPackage> packages = new Dictionary<string, UIPackage>();
        internal readonly Dictionary<string, XElement> items = new Dictionary<string, XElement>();

        public string name { get; private set; }
        /// <summary>
        /// The id is the package name here; in FairyGUI it is a separate id read from the package.
        /// </summary>
        public string id { get { return name; } }

        // The bundle's text is a view: <package name="X"> holding one element per item (<component name="Comp">...).
        public static UIPackage AddPackage(AssetBundle bundle)
        {
            if (bundle == null) throw new ArgumentNullException("bundle");
            // The bundle's text is parsed as XML here; FairyGUI reads its own binary package
            // description out of the bundle.
            XElement root = XElement.Parse(bundle.text);
            string n = (string)root.Attribute("name") ?? bundle.name;
            if (!packages.TryGetValue(n, out UIPackage pkg)) packages[n] = pkg = new UIPackage { name = n };
            pkg.items.Clear();
            foreach (XElement e in root.Elements()) pkg.items[(string)e.Attribute("name") ?? ""] = e;
            return pkg;
        }

        // By path (the web build's packages): only a package already loaded by that name is found.
        public static UIPackage AddPackage(string assetPath)
        {
            UIPackage pkg = GetByName(System.IO.Path.GetFileName(assetPath));
            // Nothing is loaded from Resources here: an unloaded package logs and gives null,
            // whereas FairyGUI loads it by path and throws if it can't.
            if (pkg == null) Debug.Log("FairyGUI: package not loaded: " + assetPath);
            return pkg;
        }

        public static UIPackage GetByName(string name)
        {
            packages.TryGetValue(name ?? "", out UIPackage pkg);
            return pkg;
        }

        /// <summary>
        /// An unknown name is ignored here; FairyGUI throws for one that is not a loaded package.
        /// </summary>
        public static void RemovePackage(string name) { packages.Remove(name); }

        public static GObject CreateObject(string pkgName, string resName)
        {
            UIPackage pkg = GetByName(pkgName);
            if (pkg == null) { Debug.Log("FairyGUI: package not found: " + pkgName); return null; }
            return pkg.CreateObject(resName);
        }

        public GObject CreateObject(string resName)
        {
            GObject o = ViewReader.Create(this, resName);
            if (o == null) Debug.Log("FairyGUI: resource not found: " + resName + " in " + name);
            return o;
        }

        public static GObject CreateObjectFromURL(string url)
        {
            string[] parts = (url ?? "").Replace("ui://", "").Split('/');
            return parts.Length == 2 ? CreateObject(parts[0], parts[1]) : null;
        }

    }

    public static class UIObjectFactory
    {
        static Type loaderType = typeof(GLoader);
        // From then on every loader (in views and made by the factory) is of that GLoader subclass.
        public static void SetLoaderExtension(Type type) { loaderType = type; }
        internal static GLoader NewLoader() { return (GLoader)Activator.CreateInstance(loaderType); }
    }

    public static class UIConfig
    {
        public static float defaultScrollDecelerationRate = 0.967f;
    }
}

namespace FairyGUI.Utils
{
    // Builds objects from the view elements (DESIGN.md "Views").
    public static class ViewReader
    {
        internal static GObject Create(UIPackage pkg, string resName)
        {
            if (!pkg.items.TryGetValue(resName, out XElement def)) return null;
            GObject o = NewObject(def.Name.LocalName);
            o.packageItem = new PackageItem { owner = pkg, name = resName };
            Apply(o, def, pkg, true);
            return o;
        }

        static GObject NewObject(string tag)
        {
            switch (tag)
            {
                case "component": return new GComponent();
                case "button": return new GButton();
                case "text": return new GTextField();
                case "input": return new GTextInput();
                case "richtext": return new GRichTextField();
                case "loader": return UIObjectFactory.NewLoader();
                case "list": return new GList();
                case "image": return new GImage();
                case "graph": return new GGraph();
                case "group": return new GGroup();
                case "movieclip": return new GMovieClip();
                case "progressbar": return new GProgressBar();
                case "slider": return new GSlider();
                default: throw new FormatException("view: unknown element <" + tag + ">");
            }
        }

        // An element with src="Comp" or src="Pkg/Comp" keeps its own type and takes that item's attributes and children first.
        static GObject Build(XElement e, UIPackage pkg)
        {
            GObject o = NewObject(e.Name.LocalName);
            string src = (string)e.Attribute("src");
            if (src != null)
            {
                string[] parts = src.Replace("ui://", "").Split('/');
                UIPackage srcPkg = parts.Length == 2 ? UIPackage.GetByName(parts[0]) : pkg;
                string res = parts[parts.Length - 1];
                if (srcPkg != null && srcPkg.items.TryGetValue(res, out XElement def))
                {
                    o.packageItem = new PackageItem { owner = srcPkg, name = res };
                    Apply(o, def, srcPkg, true);
                }
                else Debug.Log("FairyGUI: view item not found: " + src);
            }
            Apply(o, e, pkg, false);
            return o;
        }

        static float F(string v) { return float.Parse(v, CultureInfo.InvariantCulture); }

        static void Apply(GObject o, XElement e, UIPackage pkg, bool isItem)
        {
            foreach (XAttribute a in e.Attributes())
            {
                string v = a.Value;
                switch (a.Name.LocalName)
                {
                    case "name": if (!isItem) o.name = v; break;
                    case "x": o.x = F(v); break;
                    case "y": o.y = F(v); break;
                    case "width": o.width = F(v); break;
                    case "height": o.height = F(v); break;
                    case "visible": o.visible = v != "false"; break;
                    case "touchable": o.touchable = v != "false"; break;
                    case "grayed": o.grayed = v == "true"; break;
                    case "text": case "title": o.text = v; break;
                    case "url": if (o is GLoader ld) ld.url = v; break;
                    case "selected": if (o is GButton b) b.selected = v == "true"; break;
                    case "mode": if (o is GButton m) m.mode = v == "check" ? ButtonMode.Check : v == "radio" ? ButtonMode.Radio : ButtonMode.Common; break;
                    case "item":
                        if (o is GList l) l.defaultItem = v.StartsWith("ui://") ? v : "ui://" + (v.Contains("/") ? v : pkg.name + "/" + v);
                        break;
                    case "layout": if (o is GList r) r.layout = v == "row" ? ListLayoutType.SingleRow : ListLayoutType.SingleColumn; break;
                    case "value": if (o is GProgressBar p) p.value = F(v); else if (o is GSlider s) s.value = F(v); break;
                }
            }
            foreach (XElement c in e.Elements())
            {
                GComponent com = o as GComponent;
                if (com == null) throw new FormatException("view: <" + e.Name.LocalName + "> can't hold <" + c.Name.LocalName + ">");
                string cname = (string)c.Attribute("name") ?? "";
                if (c.Name.LocalName == "controller")
                {
                    string pages = (string)c.Attribute("pages") ?? "";
                    var names = new List<string>(pages.Split(','));
                    if (int.TryParse(pages, out int count)) { names.Clear(); for (int i = 0; i < count; i++) names.Add(""); }
                    com.controllers.Add(new Controller(cname, names) { parent = com });
                }
                else if (c.Name.LocalName == "transition")
                    com.transitions.Add(new Transition(com, cname, F((string)c.Attribute("time") ?? "0")));
                else com.AddChild(Build(c, pkg));
            }
        }
    }
}
