// The start: does the Unity player's part. It builds what the start scene holds (the GlobalData object
// with its components, the AudioMananger object, the cameras and canvases), runs the frame loop and reads
// one command a line (click, type, key, send, add, wait, tree, quit); see README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FairyGUI;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        Run(args, Console.In);
    }

    public static void Run(string[] args, TextReader input)
    {
        string root = FindRoot();
        // With no --data, each run gets a new folder under the temp path, so no saved data carries
        // over from an earlier run.
        string data = Option(args, "--data") ?? Path.Combine(Path.GetTempPath(), "xbm-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        // The --web map defaults to stubs/web/map.txt under the solution folder. When --camera is
        // absent, null is passed.
        Engine.Init(root, Path.GetFullPath(data), Path.GetFullPath(Option(args, "--web") ?? Path.Combine(root, "stubs/web/map.txt")), Option(args, "--camera"));
        // Set before the scene is built, so the components added there already see the TV flag.
        GlobalData.ISTV = args.Contains("--tv");
        BuildStartScene();
        // One run of the frame loop before the first command, so the start components get their
        // first frames before any input.
        Engine.Run(1f);
        string line;
        // Reading stops on the quit command, when the game itself asks to quit, or at the end of
        // input.
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            // Only the first space splits, so the rest of the line keeps its spaces for type and
            // send.
            string[] words = line.Trim().Split(' ', 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                switch (words[0])
                {
                    // continue, not break, so a blank line runs no frames.
                    case "": continue;
                    case "quit": return;
                    // Invariant culture makes "0.5" read the same under any locale. wait runs its
                    // own frames and skips the usual run after a command. A number that does not
                    // parse throws and is reported below.
                    case "wait": Engine.Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); continue;
                    case "tree": Tree(); break;
                    case "click": Click(rest); break;
                    case "type":
                        // The text may hold spaces. A path with no text clears the field.
                        string[] pathText = rest.Split(' ', 2);
                        GTextInput field = Find(pathText[0]) as GTextInput;
                        if (field == null) { Console.WriteLine("no " + pathText[0]); break; }
                        field.text = pathText.Length > 1 ? pathText[1] : "";
                        // onChanged is called by hand so its handlers run as they would for typed
                        // text.
                        field.onChanged.Call();
                        break;
                    // Key names match without case, so "space" and "Space" both work. An unknown
                    // name throws and is reported below.
                    case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
                    case "swipe":
                        string[] swipe = rest.Split(' ');
                        if (!(Find(swipe[0]) is GList list)) { Console.WriteLine("no " + swipe[0]); break; }
                        // One page is one list width. "right" moves back by it; any other
                        // direction, or none, moves forward. With width 720 at posX 720, "right"
                        // gives 0 and "left" gives 1440.
                        list.scrollPane.SetPosX(list.scrollPane.posX + (swipe.Length > 1 && swipe[1] == "right" ? -list.width : list.width), true);
                        break;
                    case "send":
                        // Object name, message name, then one optional string argument that may
                        // hold spaces.
                        string[] send = rest.Split(' ', 3);
                        GameObject target = GameObject.Find(send[0]);
                        if (target == null) { Console.WriteLine("no " + send[0]); break; }
                        if (send.Length > 2) target.SendMessage(send[1], send[2]); else target.SendMessage(send[1]);
                        break;
                    case "add":
                        // The name must be the full type name as the GlobalData assembly knows it.
                        Type type = typeof(GlobalData).Assembly.GetType(rest);
                        if (type == null) { Console.WriteLine("no " + rest); break; }
                        GlobalData.Instance.gameObject.AddComponent(type);
                        break;
                    // An unknown command runs no frames.
                    default: Console.WriteLine("unknown command " + words[0]); continue;
                }
            }
            catch (Exception e) { Console.Error.WriteLine(e); } // as Unity logs a handler's exception and goes on
            // Every command that reaches here, even one that threw or printed "no", is followed by
            // a run of frames so its effects show before the next line.
            Engine.Run(1f);
        }
    }

    /// <summary>What the start scene holds, as the Unity editor had it.</summary>
    static void BuildStartScene()
    {
        // Set before the package is added and before any UI is built, so every loader the UI
        // creates is a MyGLoader.
        UIObjectFactory.SetLoaderExtension(typeof(MyGLoader));
        UIPackage.AddPackage(AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "Android/fgui/public.unity3d")));

        GameObject audio = new GameObject("AudioMananger");
        for (int i = 0; i < 4; i++) audio.AddComponent<AudioSource>();
        AudioManager audioManager = audio.AddComponent<AudioManager>();
        // An empty array rather than null.
        audioManager.AudioClipArray = new AudioClip[0];

        // The CanvasScaler is what lets Tree list this root object.
        GameObject logo = new GameObject("StartLogoCanvas");
        logo.AddComponent<CanvasScaler>();
        Child(logo, "Image").AddComponent<UnityEngine.UI.Image>();
        GameObject close = Child(logo, "Btn_Close");
        close.AddComponent<Button>();
        Child(close, "Text").AddComponent<Text>();

        GameObject globalData = new GameObject("GlobalData");
        GlobalData global = globalData.AddComponent<GlobalData>();
        global.audioManager = audioManager;
        global.StartLogoCanvas = logo;
        global.StageCamera = new GameObject("StageCamera").AddComponent<Camera>();
        global.ShotCamera = new GameObject("ShotCamera").AddComponent<Camera>();
        // These canvases start inactive. Tree and click skip them until the game activates them.
        global.CameraCanvas = Inactive("CameraCanvas");
        GameObject panel = Child(global.CameraCanvas, "Panel");
        UI(panel, "RawImage").AddComponent<RawImage>();
        foreach (string name in new[] { "Btn_Photo", "Btn_Change", "Btn_Camera", "Btn_Close" }) UI(panel, name).AddComponent<Button>();
        global.QRCodeCanvas = Inactive("QRCodeCanvas");
        panel = Child(global.QRCodeCanvas, "Panel");
        UI(panel, "QRBG").AddComponent<UnityEngine.UI.Image>();
        UI(panel, "QRCode").AddComponent<UnityEngine.UI.Image>().gameObject.SetActive(false);
        UI(panel, "RawImage").AddComponent<RawImage>().gameObject.SetActive(false);
        UI(panel, "Text").AddComponent<Text>();
        foreach (string name in new[] { "Btn_Close", "Btn_OtherLogin" })
        {
            GameObject button = UI(panel, name);
            button.AddComponent<Button>();
            Child(button, "Farme");
        }
        // Both the button and its Farme child start hidden, so click finds neither path among the
        // uGUI objects until the game shows them.
        panel.transform.Find("Btn_OtherLogin").gameObject.SetActive(false);
        panel.transform.Find("Btn_OtherLogin/Farme").gameObject.SetActive(false);
        global.StoryCanvas = Inactive("StoryCanvas");
        global.StoryCanvas.AddComponent<Canvas>();
        GameObject book = Child(global.StoryCanvas, "Book_Ver_T");
        book.AddComponent<RectTransform>();
        book.AddComponent<UnityEngine.UI.Image>();
        Child(book, "Kuang").AddComponent<UnityEngine.UI.Image>().gameObject.SetActive(false);
        Child(book, "Btn_Listen").AddComponent<Button>();
        Child(book, "Btn_Return").AddComponent<Button>();
        PageTurningTouch pages = book.AddComponent<PageTurningTouch>();
        // A straight line from (0,0) to (1,1).
        pages.m_AnimCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        pages.m_NextPage = Child(book, "NextPage").AddComponent<UnityEngine.UI.Image>();
        pages.m_RFront = Child(book, "RFront").AddComponent<UnityEngine.UI.Image>();
        pages.m_PageRoot_R = Child(book, "PageRoot_R");
        pages.m_TurningMask_R = Child(pages.m_PageRoot_R, "TurningMask_R").AddComponent<RectTransform>();
        pages.m_TurningPage_R = Child(pages.m_TurningMask_R.gameObject, "TurningPage_R").AddComponent<RectTransform>();
        pages.m_PageShadow_R = Child(pages.m_PageRoot_R, "PageShadow_R").AddComponent<RectTransform>();
        pages.m_FrontMask_R = Child(pages.m_PageRoot_R, "FrontMask_R").AddComponent<RectTransform>();
        pages.m_FrontPage_R = Child(pages.m_FrontMask_R.gameObject, "FrontPage_R").AddComponent<RectTransform>();
        pages.m_FrontPage_R.gameObject.AddComponent<UnityEngine.UI.Image>();
        pages.m_PageRoot_L = Child(book, "PageRoot_L");
        pages.m_TurningMask_L = Child(pages.m_PageRoot_L, "TurningMask_L").AddComponent<RectTransform>();
        pages.m_TurningPage_L = Child(pages.m_TurningMask_L.gameObject, "TurningPage_L").AddComponent<RectTransform>();
        pages.m_PageShadow_L = Child(pages.m_PageRoot_L, "PageShadow_L").AddComponent<RectTransform>();
        pages.m_FrontMask_L = Child(pages.m_PageRoot_L, "FrontMask_L").AddComponent<RectTransform>();
        pages.m_FrontPage_L = Child(pages.m_FrontMask_L.gameObject, "FrontPage_L").AddComponent<RectTransform>();
        pages.m_FrontPage_L.gameObject.AddComponent<UnityEngine.UI.Image>();
        global.TSLeranCanvasSimple = Inactive("TSLeranCanvasSimple");
        panel = Child(global.TSLeranCanvasSimple, "Panel");
        Child(panel, "Bg").AddComponent<UnityEngine.UI.Image>();
        Child(panel, "Text_ShiName").AddComponent<Text>();
        for (int i = 1; i <= 6; i++)
        {
            GameObject zi = Child(panel, "Btn_Zi" + i);
            zi.AddComponent<Button>();
            Child(zi, "Text").AddComponent<Text>();
        }
        foreach (string name in new[] { "Btn_Listen", "Btn_Return", "Btn_Last", "Btn_Next" }) UI(panel, name).AddComponent<Button>();
        UI(panel, "Kuang").AddComponent<UnityEngine.UI.Image>().gameObject.SetActive(false);
        // This object has no CanvasScaler, so Tree never lists it or its bars.
        GameObject bars = new GameObject("Canvas");
        foreach (string bar in new[] { "Left_Image", "Right_Image", "Up_Image", "Down_Image" }) Child(bars, bar).AddComponent<RectTransform>();
        new GameObject("Video").AddComponent<UnityEngine.Video.VideoPlayer>().enabled = false;
        // These are added last, after every GlobalData field is set and every object they use
        // exists. LoaderProgress is initialised before the other two are added.
        globalData.AddComponent<LoaderProgress>().Init();
        globalData.AddComponent<CheckUpdateVersion>();
        globalData.AddComponent<StartLogoUI>();
    }

    /// <summary>
    /// A plain object under parent, carrying only its Transform.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    // A uGUI object (with its RectTransform) under parent.
    static GameObject UI(GameObject parent, string name)
    {
        GameObject child = Child(parent, name);
        child.AddComponent<RectTransform>();
        return child;
    }

    /// <summary>
    /// A root canvas that starts inactive. Its CanvasScaler lets Tree list it once the game
    /// activates it.
    /// </summary>
    static GameObject Inactive(string name)
    {
        GameObject canvas = new GameObject(name);
        canvas.AddComponent<CanvasScaler>();
        canvas.SetActive(false);
        return canvas;
    }

    /// <summary>
    /// The FairyGUI stage is searched first. A uGUI Button at the same path is tried only when no
    /// GObject matches.
    /// </summary>
    static void Click(string path)
    {
        GObject obj = Find(path);
        if (obj != null)
        {
            // The object and every parent up to the root must be touchable and visible. The first
            // one that fails decides the message, and nothing is clicked.
            for (GObject o = obj; o != null; o = o.parent)
                if (!o.touchable) { Console.WriteLine("untouchable " + path); return; }
                else if (!o.visible) { Console.WriteLine("hidden " + path); return; }
            // Calls the click handlers directly. No touch events are sent.
            obj.onClick.Call();
            return;
        }
        Button button = FindGameObject(path)?.GetComponent<Button>();
        if (button != null) button.onClick.Invoke();
        else Console.WriteLine("no " + path);
    }

    /// <summary>A GObject by names from the stage; the last match of the path wins.</summary>
    static GObject Find(string path)
    {
        GObject found = null;
        Walk(GRoot.inst, path.Split('/'), 0, ref found);
        return found;
    }

    /// <summary>
    /// A numeric name under a GList picks the child at that index, so "list/0" is the first item.
    /// Anywhere else, every name is compared as text.
    /// </summary>
    static void Walk(GComponent parent, string[] names, int depth, ref GObject found)
    {
        for (int i = 0; i < parent.numChildren; i++)
        {
            GObject child = parent.GetChildAt(i);
            // This reads as (number and GList) ? index test : name test. So "2" under a plain
            // component matches a child named "2".
            bool match = int.TryParse(names[depth], out int index) && parent is GList ? i == index : Name(child) == names[depth];
            if (!match) continue;
            // A later match replaces an earlier one, which is what makes the last match win.
            if (depth == names.Length - 1) found = child;
            else if (child is GComponent com) Walk(com, names, depth + 1, ref found);
        }
    }

    static string Name(GObject obj)
    {
        // An object with no name of its own is shown and matched by its package item name.
        return string.IsNullOrEmpty(obj.name) && obj.packageItem != null ? obj.packageItem.name : obj.name;
    }

    /// <summary>
    /// The first name must be an active root object, and the rest is a transform path beneath it.
    /// The object found must be active in the hierarchy. Among roots with the same name, the last
    /// one that matches wins.
    /// </summary>
    static GameObject FindGameObject(string path)
    {
        string[] names = path.Split('/');
        GameObject found = null;
        foreach (GameObject rootObject in Engine.RootObjects)
        {
            if (rootObject.name != names[0] || !rootObject.activeSelf) continue;
            Transform t = names.Length == 1 ? rootObject.transform : rootObject.transform.Find(string.Join("/", names.Skip(1)));
            if (t != null && t.gameObject.activeInHierarchy) found = t.gameObject;
        }
        return found;
    }

    /// <summary>The screen: every visible object, indented under its parent.</summary>
    static void Tree()
    {
        // The FairyGUI stage comes first, then each active root object that has a CanvasScaler.
        TreeOf(GRoot.inst, 0);
        foreach (GameObject canvas in Engine.RootObjects.Where(g => g.activeSelf && g.GetComponent<CanvasScaler>() != null))
            TreeOf(canvas.transform, 0);
    }

    static void TreeOf(GComponent parent, int depth)
    {
        for (int i = 0; i < parent.numChildren; i++)
        {
            GObject child = parent.GetChildAt(i);
            // Skips hidden objects, fully transparent objects that cannot be touched, and objects
            // whose display object is inactive. Their children are skipped with them.
            if (!child.visible || child.alpha == 0 && !child.touchable || !child.displayObject.isActive) continue;
            string line = new string(' ', depth * 2) + child.GetType().Name + " " + Name(child);
            // At most one detail per object: a button's title and selection, a loader's url or
            // else its texture name, or a text field's text.
            if (child is GButton button) line += (string.IsNullOrEmpty(button.title) ? "" : " \"" + button.title + "\"") + (button.selected ? " [selected]" : "");
            else if (child is GLoader loader && !string.IsNullOrEmpty(loader.url)) line += " " + loader.url;
            else if (child is GLoader shown && shown.texture?.nativeTexture != null) line += " texture " + shown.texture.nativeTexture.name;
            else if (child is GTextField && !string.IsNullOrEmpty(child.text)) line += " \"" + child.text + "\"";
            // Non-black text colour is printed as RRGGBB hex, each channel scaled to 0–255 and
            // truncated. For example, (1, 0.5, 0) gives #FF7F00.
            if (child is GTextField coloured && !coloured.color.Equals(Color.black))
                line += " #" + string.Concat(new[] { coloured.color.r, coloured.color.g, coloured.color.b }.Select(c => ((int)(c * 255)).ToString("X2")));
            else if (child is GList shownList && shownList.scrollPane.posX > 0) line += " page " + (shownList.GetFirstChildInView() + 1);
            Console.WriteLine(line);
            if (child is GComponent com) TreeOf(com, depth + 1);
        }
    }

    static void TreeOf(Transform t, int depth)
    {
        string line = new string(' ', depth * 2) + t.gameObject.name;
        Text text = t.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text)) line += " \"" + text.text + "\"";
        Console.WriteLine(line);
        // Only children that are active themselves are listed. The caller has already checked the
        // root.
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf) TreeOf(t.GetChild(i), depth + 1);
    }

    static string Option(string[] args, string name)
    {
        int i = Array.IndexOf(args, name);
        // A flag given last, with no value after it, counts as absent.
        return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
    }

    static string FindRoot()
    {
        // The working folder is searched first, then the program's folder, each upward to the
        // drive root.
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (string dir = Path.GetFullPath(start); dir != null; dir = Path.GetDirectoryName(dir))
                if (File.Exists(Path.Combine(dir, "XiaoBenMao.sln"))) return dir;
        throw new DirectoryNotFoundException("XiaoBenMao.sln not found above " + Directory.GetCurrentDirectory());
    }
}
