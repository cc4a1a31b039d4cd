/*
 * Builds and starts the asset downloads for each lesson stage: three story parts, three learning
 * setups, three lesson games and two review games. When a download finishes, it attaches the
 * matching UI component to GlobalData.Instance's game object. Each stage pairs a Load method with
 * an Add method. The Load method re-inits one shared static WebRequestDownloadItem, queues audio,
 * images and bundles with URLs built from GlobalData.LearnJson and the lesson group id, and starts
 * it. The Add method subscribes a one-shot handler to that loader's OnLoadDownEvent, which shows
 * the UI and then unsubscribes itself. Loaders and chosen game numbers are static and shared by
 * every instance, while ziIdArray is per-instance scratch that each Load overwrites.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class SZPublicLoader : FGUI
{
    /// <summary>
    /// The three story loaders are static, so every SZPublicLoader instance drives the same
    /// objects, and each StoryLearnNLoad call re-inits its loader before queuing.
    /// </summary>
    public static WebRequestDownloadItem storyLearn1Load = new WebRequestDownloadItem();
    public static WebRequestDownloadItem storyLearn2Load = new WebRequestDownloadItem();
    public static WebRequestDownloadItem storyLearn3Load = new WebRequestDownloadItem();

    /// <summary>
    /// Queues the first story part for group LearnZuId: begin and end narration, then parts 1 to 3
    /// as audio plus image, and on web the storylearnui bundle. The optional ac runs from the
    /// download callback after that bundle is added to FairyGUI.
    /// </summary>
    public void StoryLearn1Load(System.Action ac = null)
    {
        storyLearn1Load.Init();
        // Ceil(LearnZuId / 5f) is the unit, and LearnZuId minus five per earlier unit is the
        // position within it. For LearnZuId 7 that is Ceil(1.4) = 2 and 7 - 5 = 2, giving
        // gushi/mp3/2_2begin.mp3. For LearnZuId 5 it is 1 and 5, so multiples of five map to
        // position 5. Both values are whole floats and print without a decimal part.
        storyLearn1Load.AddList(LoadFileType.Audio, GlobalData.LibRemote + "gushi/mp3/" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "begin.mp3", "");
        storyLearn1Load.AddList(LoadFileType.Audio, GlobalData.LibRemote + "gushi/mp3/" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "end.mp3", "");
        // i runs 1, 2, 3; parts 4 and 5 are queued separately by StoryLearn2Load and
        // StoryLearn3Load.
        for (int i = 1; i < 4; i++)
        {
            // Audio and image of a part share one unit_position_part stem and are keyed storyMp3
            // or storyImg plus that stem, e.g. storyMp32_2_1 and storyImg2_2_1 for LearnZuId 7,
            // part 1.
            storyLearn1Load.AddList(LoadFileType.Audio, GlobalData.LibRemote + "gushi/mp3/" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "_" + i + ".mp3", "storyMp3" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "_" + i);
            storyLearn1Load.AddList(LoadFileType.Images, GlobalData.LibRemote + "gushi/pic/" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "_" + i + ".png", "storyImg" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "_" + i);
        }
        // Only on web is the UI package fetched as a bundle from WebServer; otherwise nothing
        // beyond the media is queued.
        if (IsWeb)
        {
            storyLearn1Load.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "storylearnui.unity3d", "");
        }
        storyLearn1Load.StartDownAssetBundle(() =>
        {
            // The bundle is fetched back by the exact URL it was queued under, so the two strings
            // must stay identical.
            if (IsWeb)
            {
                FairyGUI.UIPackage.AddPackage(storyLearn1Load.GetAssetBundle(GlobalData.WebServer + "storylearnui.unity3d"));
            }
            if (ac != null)
            {
                ac.Invoke();
            }
        });
    }

    /// <summary>
    /// Each call adds one more subscription to the shared loader, so call it once per download that
    /// should open StoryLearnUI.
    /// </summary>
    public void StoryLearn1LoadAdd()
    {
        storyLearn1Load.OnLoadDownEvent += StoryLearn1LoadRemove;
    }

    /// <summary>
    /// Adds a new StoryLearnUI component to GlobalData.Instance's game object and shows it, then
    /// removes itself so it fires once per subscription.
    /// </summary>
    private void StoryLearn1LoadRemove()
    {
        GlobalData.Instance.gameObject.AddComponent<StoryLearnUI>().ShowUI();
        storyLearn1Load.OnLoadDownEvent -= StoryLearn1LoadRemove;
    }



    /// <summary>
    /// Queues only part 4, using the same unit_position naming as StoryLearn1Load, plus the
    /// storylearnui bundle on web.
    /// </summary>
    public void StoryLearn2Load(System.Action ac = null)
    {
        storyLearn2Load.Init();
        storyLearn2Load.AddList(LoadFileType.Audio, GlobalData.LibRemote + "gushi/mp3/" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "_4.mp3", "storyMp3" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "_4");
        storyLearn2Load.AddList(LoadFileType.Images, GlobalData.LibRemote + "gushi/pic/" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "_4.png", "storyImg" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "_4");
        if (IsWeb)
        {
            storyLearn2Load.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "storylearnui.unity3d", "");
        }
        storyLearn2Load.StartDownAssetBundle(() =>
        {
            if (IsWeb)
            {
                FairyGUI.UIPackage.AddPackage(storyLearn2Load.GetAssetBundle(GlobalData.WebServer + "storylearnui.unity3d"));
            }
            if (ac != null)
            {
                ac.Invoke();
            }
        });
    }

    public void StoryLearn2LoadAdd()
    {
        storyLearn2Load.OnLoadDownEvent += StoryLearn2LoadRemove;
    }

    private void StoryLearn2LoadRemove()
    {
        GlobalData.Instance.gameObject.AddComponent<StoryLearnUI>().ShowUI();
        storyLearn2Load.OnLoadDownEvent -= StoryLearn2LoadRemove;
    }


    /// <summary>
    /// Queues only part 5, with the same naming and bundle handling as StoryLearn2Load.
    /// </summary>
    public void StoryLearn3Load(System.Action ac = null)
    {
        storyLearn3Load.Init();
        storyLearn3Load.AddList(LoadFileType.Audio, GlobalData.LibRemote + "gushi/mp3/" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "_5.mp3", "storyMp3" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "_5");
        storyLearn3Load.AddList(LoadFileType.Images, GlobalData.LibRemote + "gushi/pic/" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "_5.png", "storyImg" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "_5");
        if (IsWeb)
        {
            storyLearn3Load.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "storylearnui.unity3d", "");
        }
        storyLearn3Load.StartDownAssetBundle(() =>
        {
            if (IsWeb)
            {
                FairyGUI.UIPackage.AddPackage(storyLearn3Load.GetAssetBundle(GlobalData.WebServer + "storylearnui.unity3d"));
            }
            if (ac != null)
            {
                ac.Invoke();
            }
        });
    }

    public void StoryLearn3LoadAdd()
    {
        storyLearn3Load.OnLoadDownEvent += StoryLearn3LoadRemove;
    }

    private void StoryLearn3LoadRemove()
    {
        GlobalData.Instance.gameObject.AddComponent<StoryLearnUI>().ShowUI();
        storyLearn3Load.OnLoadDownEvent -= StoryLearn3LoadRemove;
    }



    public static WebRequestDownloadItem learnSetup1Loader = new WebRequestDownloadItem();
    /// <summary>
    /// Holds the ids split by the current Load call; each Load reassigns it before use, and only
    /// Load methods in this class read it.
    /// </summary>
    string[] ziIdArray;
    /// <summary>
    /// Queues three audio clips and a card image for each character id in Data.WordId, plus the
    /// learnsetup bundle on web. That bundle is added to FairyGUI before ac is called.
    /// </summary>
    public void LearnSetup1Load(System.Action ac = null)
    {
        learnSetup1Loader.Init();
        // WordId is a '|'-separated list of ids. An empty string splits into one empty entry, on
        // which int.Parse below throws FormatException.
        ziIdArray = GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|');
        if (IsWeb)
        {
            learnSetup1Loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "learnsetup.unity3d", "");
        }
        for (int i = 0; i < ziIdArray.Length; i++)
        {
            int id = int.Parse(ziIdArray[i]);
            // Keys use the parsed integer, so an entry written 07 is keyed zi7, ci7 and ju7.
            learnSetup1Loader.AddList(LoadFileType.Audio, GlobalData.Zi(id, 1), "zi" + id); //拼音
            learnSetup1Loader.AddList(LoadFileType.Audio, GlobalData.Zi(id, 2), "ci" + id); //组词
            learnSetup1Loader.AddList(LoadFileType.Audio, GlobalData.Zi(id, 3), "ju" + id);
        }
        // Re-reads and re-splits WordId on every pass instead of using ziIdArray; the entries are
        // the same, so images line up with the audio above.
        for (int i = 0; i < GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|').Length; i++)
        {
            // The image key keeps the raw id text and the .png suffix, e.g. 12.png, unlike the
            // audio keys.
            learnSetup1Loader.AddList(LoadFileType.Images, GlobalData.LibRemote + "ziciju/zi/card/" + GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|')[i] + ".png", GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|')[i] + ".png");
        }
        learnSetup1Loader.StartDownAssetBundle(() =>
        {
            if (IsWeb)
            {
                FairyGUI.UIPackage.AddPackage(learnSetup1Loader.GetAssetBundle(GlobalData.WebServer + "learnsetup.unity3d"));
            }
            if (ac != null)
            {
                ac.Invoke();
            }
        });
    }

    public void LearnSetup1LoadAdd()
    {
        learnSetup1Loader.OnLoadDownEvent += LearnSetup1LoadRemove;
    }

    private void LearnSetup1LoadRemove()
    {
        GlobalData.Instance.gameObject.AddComponent<LearnSetup1>().ShowUI();
        learnSetup1Loader.OnLoadDownEvent -= LearnSetup1LoadRemove;
    }


    public static WebRequestDownloadItem learnSetup2Loader = new WebRequestDownloadItem();
    /// <summary>
    /// The right and wrong clips are queued by LearnSetup2Load and by all three lesson games, each
    /// keyed by its own file name.
    /// </summary>
    List<string> m_RightMP3 = new List<string>() { "right11.mp3", "right12.mp3", "right13.mp3" };
    List<string> m_WrongMP3 = new List<string>() { "wrong10.mp3", "wrong11.mp3", "wrong12.mp3" };
    /// <summary>
    /// Built once when the instance is constructed, so it keeps LibRemote's value from that moment;
    /// the review games below read LibRemote at call time instead.
    /// </summary>
    string gameSound = GlobalData.LibRemote + "ziciju/zi/game/";
    /// <summary>
    /// Queues the pinyin clip of each id in Data.PeichenziId plus the six feedback clips. No bundle
    /// or UI package is involved, so the callback only calls ac.
    /// </summary>
    public void LearnSetup2Load(System.Action ac = null)
    {
        learnSetup2Loader.Init();
        ziIdArray = GlobalData.LearnJson["Data"]["PeichenziId"].ValueAsString().Split('|');
        for (int i = 0; i < ziIdArray.Length; i++)
        {
            // Unlike LearnSetup1Load, the key uses the raw id text, so 07 is keyed zi07 while Zi
            // receives the parsed 7.
            learnSetup2Loader.AddList(LoadFileType.Audio, GlobalData.Zi(int.Parse(ziIdArray[i]), 1), "zi" + ziIdArray[i]); //拼音
        }

        foreach (string item in m_RightMP3)
        {
            learnSetup2Loader.AddList(LoadFileType.Audio, gameSound + item, item);
        }
        foreach (string item in m_WrongMP3)
        {
            learnSetup2Loader.AddList(LoadFileType.Audio, gameSound + item, item);
        }
        learnSetup2Loader.StartDownAssetBundle(() =>
        {
            if (ac != null)
            {
                ac.Invoke();
            }
        });
    }

    public void LearnSetup2LoadAdd()
    {
        learnSetup2Loader.OnLoadDownEvent += LearnSetup2LoadRemove;
    }

    private void LearnSetup2LoadRemove()
    {
        GlobalData.Instance.gameObject.AddComponent<LearnSetup2>().ShowUI();
        learnSetup2Loader.OnLoadDownEvent -= LearnSetup2LoadRemove;
    }

    public static WebRequestDownloadItem learnSetup3Loader = new WebRequestDownloadItem();
    /// <summary>
    /// Queues every pinyin syllable listed in Data.Zipingyinc, then the pinyin clip of each WordId
    /// character.
    /// </summary>
    public void LearnSetup3Load(System.Action ac = null)
    {
        learnSetup3Loader.Init();
        ziIdArray = GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|');
        // Zipingyinc holds groups separated by '$', each a '|'-separated syllable list. A value
        // like a|b$c yields the entries a, b and c.
        for (int i = 0; i < GlobalData.LearnJson["Data"]["Zipingyinc"].ValueAsString().Split('$').Length; i++)
        {
            string pinyin = GlobalData.LearnJson["Data"]["Zipingyinc"].ValueAsString().Split('$')[i];
            for (int j = 0; j < pinyin.Split('|').Length; j++)
            {
                // The syllable text is both PinYin's argument and the key, so a syllable listed in
                // two groups is queued twice under one key.
                learnSetup3Loader.AddList(LoadFileType.Audio, GlobalData.PinYin(pinyin.Split('|')[j]), pinyin.Split('|')[j]); //拼音
            }
        }
        // Keys here also use the raw id text, as in LearnSetup2Load.
        for (int i = 0; i < ziIdArray.Length; i++)
        {
            learnSetup3Loader.AddList(LoadFileType.Audio, GlobalData.Zi(int.Parse(ziIdArray[i]), 1), "zi" + ziIdArray[i]); //拼音
        }
        learnSetup3Loader.StartDownAssetBundle(() =>
        {
            if (ac != null)
            {
                ac.Invoke();
            }
        });
    }

    public void LearnSetup3LoadAdd()
    {
        learnSetup3Loader.OnLoadDownEvent += LearnSetup3LoadRemove;
    }

    private void LearnSetup3LoadRemove()
    {
        GlobalData.Instance.gameObject.AddComponent<LearnSetup3>().ShowUI();
        learnSetup3Loader.OnLoadDownEvent -= LearnSetup3LoadRemove;
    }

    /// <summary>
    /// Set by Game0Load before the download starts and read by Game0LoadRemove when it configures
    /// the Game0 component.
    /// </summary>
    public static int game0Num;
    public static WebRequestDownloadItem Game0Loader = new WebRequestDownloadItem();
    /// <summary>
    /// Resolves the lesson group id and queues the platform's first game bundle for it, the WordId
    /// pinyin clips and the feedback clips. It then starts the download with no callback, so Game0
    /// is shown only through the Game0LoadAdd subscription.
    /// </summary>
    public void Game0Load()
    {
        Game0Loader.Init();
        ziIdArray = GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|');
        // Integer Random.Range with equal bounds returns the lower bound, so game0Num is always 1.
        game0Num = Random.Range(1, 1);
        // In review the group id comes from GlobalData.LearnZuId, and otherwise from Data.ZuId. A
        // nonzero TestLearnay overrides both, and the initial 1 is always replaced.
        int LearnZuId = 1;
        if (GlobalData.IsReview)
        {
            LearnZuId = GlobalData.LearnZuId;
        }
        else
        {
            LearnZuId = GlobalData.LearnJson["Data"]["ZuId"].ValueAsInt();
        }
        if (GlobalData.TestLearnay != 0)
        {
            LearnZuId = GlobalData.TestLearnay;
        }
        // The bundle name uses unit = Ceil(id / 5) and position id - 5 * (unit - 1). For id 12
        // that is unit 3, position 2, giving learngame3_2_1.unity3d keyed 3_2_1.unity3d.
        int unit = (int)Mathf.Ceil(LearnZuId / 5f);
        // The bundle folder follows the running player: Android and Linux use Android, Windows
        // uses Web or Android by IsWeb, iPhone and macOS use Ios, and WebGL uses Web. Any other
        // platform, such as an editor, queues no bundle.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.LinuxPlayer)
        {
            Game0Loader.AddList(LoadFileType.AssetBundles, gameSound + "Android/learngame" + unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_1" + ".unity3d", unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_1" + ".unity3d");
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (IsWeb)
            {
                Game0Loader.AddList(LoadFileType.AssetBundles, gameSound + "Web/learngame" + unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_1" + ".unity3d", unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_1" + ".unity3d");
            }
            else
            {
                Game0Loader.AddList(LoadFileType.AssetBundles, gameSound + "Android/learngame" + unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_1" + ".unity3d", unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_1" + ".unity3d");
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Game0Loader.AddList(LoadFileType.AssetBundles, gameSound + "Ios/learngame" + unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_1" + ".unity3d", unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_1" + ".unity3d");
        }
        else if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            Game0Loader.AddList(LoadFileType.AssetBundles, gameSound + "Web/learngame" + unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_1" + ".unity3d", unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_1" + ".unity3d");
        }
        for (int i = 0; i < ziIdArray.Length; i++)
        {
            Game0Loader.AddList(LoadFileType.Audio, GlobalData.Zi(int.Parse(ziIdArray[i]), 1), "zi" + ziIdArray[i]); //拼音
        }
        foreach (string item in m_RightMP3)
        {
            Game0Loader.AddList(LoadFileType.Audio, gameSound + item, item);
        }
        foreach (string item in m_WrongMP3)
        {
            Game0Loader.AddList(LoadFileType.Audio, gameSound + item, item);
        }
        Game0Loader.StartDownAssetBundle();
    }

    public void Game0LoadAdd()
    {
        Game0Loader.OnLoadDownEvent += Game0LoadRemove;
    }

    /// <summary>
    /// Attaches Game0, hands it the shared Game0Loader and game0Num, shows it, then drops its own
    /// subscription so it runs once.
    /// </summary>
    private void Game0LoadRemove()
    {
        var go = GlobalData.Instance.gameObject.AddComponent<Game0>();
        go.SetLoader(Game0Loader);
        go.num = game0Num;
        go.ShowUI();
        Game0Loader.OnLoadDownEvent -= Game0LoadRemove;
    }



    public static int game1Num;
    public static int game2Num;
    public static WebRequestDownloadItem Game1Loader = new WebRequestDownloadItem();
    /// <summary>
    /// Same flow as Game0Load, but with the _2 bundle and pinyin clips for Data.PeichenziId instead
    /// of WordId.
    /// </summary>
    public void Game1Load()
    {
        Game1Loader.Init();
        game1Num = Random.Range(1, 1);
        int LearnZuId = 1;
        if (GlobalData.IsReview)
        {
            LearnZuId = GlobalData.LearnZuId;
        }
        else
        {
            LearnZuId = GlobalData.LearnJson["Data"]["ZuId"].ValueAsInt();
        }
        if (GlobalData.TestLearnay != 0)
        {
            LearnZuId = GlobalData.TestLearnay;
        }
        int unit = (int)Mathf.Ceil(LearnZuId / 5f);
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.LinuxPlayer)
        {
            Game1Loader.AddList(LoadFileType.AssetBundles, gameSound + "Android/learngame" + unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_2" + ".unity3d", unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_2" + ".unity3d");
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (IsWeb)
            {
                Game1Loader.AddList(LoadFileType.AssetBundles, gameSound + "Web/learngame" + unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_2" + ".unity3d", unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_2" + ".unity3d");
            }
            else
            {
                Game1Loader.AddList(LoadFileType.AssetBundles, gameSound + "Android/learngame" + unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_2" + ".unity3d", unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_2" + ".unity3d");
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Game1Loader.AddList(LoadFileType.AssetBundles, gameSound + "Ios/learngame" + unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_2" + ".unity3d", unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_2" + ".unity3d");
        }
        else if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            Game1Loader.AddList(LoadFileType.AssetBundles, gameSound + "Web/learngame" + unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_2" + ".unity3d", unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_2" + ".unity3d");
        }
        // The id list is read after the bundle is queued; it does not depend on the resolved group
        // id.
        ziIdArray = GlobalData.LearnJson["Data"]["PeichenziId"].ValueAsString().Split('|');
        for (int i = 0; i < ziIdArray.Length; i++)
        {
            Game1Loader.AddList(LoadFileType.Audio, GlobalData.Zi(int.Parse(ziIdArray[i]), 1), "zi" + ziIdArray[i]); //拼音
        }
        foreach (string item in m_RightMP3)
        {
            Game1Loader.AddList(LoadFileType.Audio, gameSound + item, item);
        }
        foreach (string item in m_WrongMP3)
        {
            Game1Loader.AddList(LoadFileType.Audio, gameSound + item, item);
        }
        Game1Loader.StartDownAssetBundle();
    }

    public void Game1LoadAdd()
    {
        Game1Loader.OnLoadDownEvent += Game1LoadRemove;
    }

    private void Game1LoadRemove()
    {
        var go = GlobalData.Instance.gameObject.AddComponent<Game1>();
        go.SetLoader(Game1Loader);
        go.num = game1Num;
        go.ShowUI();
        Game1Loader.OnLoadDownEvent -= Game1LoadRemove;
    }

    /// <summary>
    /// Same flow, with the _3 bundle and the clips from Zi(id, 2) keyed ci plus id for Data.WordId.
    /// </summary>
    public void Game2Load()
    {
        Game2Loader.Init();
        // Writes game1Num, which Game2LoadRemove passes to Game2; as in the other lesson games the
        // value is always 1.
        game1Num = Random.Range(1, 1);
        int LearnZuId = 1;
        if (GlobalData.IsReview)
        {
            LearnZuId = GlobalData.LearnZuId;
        }
        else
        {
            LearnZuId = GlobalData.LearnJson["Data"]["ZuId"].ValueAsInt();
        }
        if (GlobalData.TestLearnay != 0)
        {
            LearnZuId = GlobalData.TestLearnay;
        }
        int unit = (int)Mathf.Ceil(LearnZuId / 5f);
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.LinuxPlayer)
        {
            Game2Loader.AddList(LoadFileType.AssetBundles, gameSound + "Android/learngame" + unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_3" + ".unity3d", unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_3" + ".unity3d");
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (IsWeb)
            {
                Game2Loader.AddList(LoadFileType.AssetBundles, gameSound + "Web/learngame" + unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_3" + ".unity3d", unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_3" + ".unity3d");
            }
            else
            {
                Game2Loader.AddList(LoadFileType.AssetBundles, gameSound + "Android/learngame" + unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_3" + ".unity3d", unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_3" + ".unity3d");
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Game2Loader.AddList(LoadFileType.AssetBundles, gameSound + "Ios/learngame" + unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_3" + ".unity3d", unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_3" + ".unity3d");
        }
        else if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            Game2Loader.AddList(LoadFileType.AssetBundles, gameSound + "Web/learngame" + unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_3" + ".unity3d", unit + "_" + (LearnZuId - 5 * (unit - 1)) + "_3" + ".unity3d");
        }

        ziIdArray = GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|');
        for (int i = 0; i < ziIdArray.Length; i++)
        {
            int id = int.Parse(ziIdArray[i]);
            Game2Loader.AddList(LoadFileType.Audio, GlobalData.Zi(id, 2), "ci" + id); //组词
        }
        foreach (string item in m_RightMP3)
        {
            Game2Loader.AddList(LoadFileType.Audio, gameSound + item, item);
        }
        foreach (string item in m_WrongMP3)
        {
            Game2Loader.AddList(LoadFileType.Audio, gameSound + item, item);
        }
        Game2Loader.StartDownAssetBundle();
    }
    public static WebRequestDownloadItem Game2Loader = new WebRequestDownloadItem();
    public void Game2LoadAdd()
    {
        Game2Loader.OnLoadDownEvent += Game2LoadRemove;
    }

    /// <summary>
    /// Mirrors Game0LoadRemove with Game2, Game2Loader and game1Num.
    /// </summary>
    private void Game2LoadRemove()
    {
        var go = GlobalData.Instance.gameObject.AddComponent<Game2>();
        go.SetLoader(Game2Loader);
        go.num = game1Num;
        go.ShowUI();
        Game2Loader.OnLoadDownEvent -= Game2LoadRemove;
    }

    public static int tangshizuid;//第几zu
    public static JsonData tangshiJd;//第几个诗
    public static WebRequestDownloadItem TangShiListLoader = new WebRequestDownloadItem();
    public static WebRequestDownloadItem TangShiTempLoader = new WebRequestDownloadItem();
    public static WebRequestDownloadItem TangShiLoader = new WebRequestDownloadItem();

    public static WebRequestDownloadItem WrongGame0Loader = new WebRequestDownloadItem();
    public static int wrongGame0Num;
    /// <summary>
    /// Chooses a review game number and queues that review bundle for the platform plus the WordId
    /// pinyin clips. It starts the download with no callback, so WrongGame0Add supplies the UI
    /// step.
    /// </summary>
    public void WrongGame0Load()
    {
        WrongGame0Loader.Init();
        // Groups up to 10 use their own number, so group 4 gets wronggame0_4. Higher groups get
        // Random.Range(1, 11), which picks 1 to 10 because the integer upper bound is exclusive. A
        // group of 0 or below passes through unchanged.
        if (GlobalData.LearnZuId <= 10)
        {
            wrongGame0Num = GlobalData.LearnZuId;
        }
        else
        {
            wrongGame0Num = Random.Range(1, 11);
        }

        // Uses the same platform folder mapping as the lesson games, under
        // ziciju/zi/game/<folder>/fuxi/ of LibRemote. The key is the bare file name, e.g.
        // wronggame0_4.unity3d.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.LinuxPlayer)
        {
            WrongGame0Loader.AddList(LoadFileType.AssetBundles, GlobalData.LibRemote + "ziciju/zi/game/Android/fuxi/wronggame0_" + wrongGame0Num + ".unity3d", "wronggame0_" + wrongGame0Num + ".unity3d");
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)//windows
        {
            if (IsWeb)
            {
                WrongGame0Loader.AddList(LoadFileType.AssetBundles, GlobalData.LibRemote + "ziciju/zi/game/Web/fuxi/wronggame0_" + wrongGame0Num + ".unity3d", "wronggame0_" + wrongGame0Num + ".unity3d");
            }
            else
            {
                WrongGame0Loader.AddList(LoadFileType.AssetBundles, GlobalData.LibRemote + "ziciju/zi/game/Android/fuxi/wronggame0_" + wrongGame0Num + ".unity3d", "wronggame0_" + wrongGame0Num + ".unity3d");
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            WrongGame0Loader.AddList(LoadFileType.AssetBundles, GlobalData.LibRemote + "ziciju/zi/game/Ios/fuxi/wronggame0_" + wrongGame0Num + ".unity3d", "wronggame0_" + wrongGame0Num + ".unity3d");
        }
        else if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            WrongGame0Loader.AddList(LoadFileType.AssetBundles, GlobalData.LibRemote + "ziciju/zi/game/Web/fuxi/wronggame0_" + wrongGame0Num + ".unity3d", "wronggame0_" + wrongGame0Num + ".unity3d");
        }
        ziIdArray = GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|');
        for (int i = 0; i < ziIdArray.Length; i++)
        {
            WrongGame0Loader.AddList(LoadFileType.Audio, GlobalData.Zi(int.Parse(ziIdArray[i]), 1), "zi" + ziIdArray[i]); //拼音
        }
        WrongGame0Loader.StartDownAssetBundle();
    }

    public void WrongGame0Add()
    {
        WrongGame0Loader.OnLoadDownEvent += WrongGame0AddRemove;
    }

    /// <summary>
    /// Gives ReserveWrongZiGame0 the shared loader and the same number that named the bundle, shows
    /// it, then removes the one-shot subscription.
    /// </summary>
    private void WrongGame0AddRemove()
    {
        var go = GlobalData.Instance.gameObject.AddComponent<ReserveWrongZiGame0>();
        go.SetLoader(WrongGame0Loader);
        go.num = wrongGame0Num;
        go.ShowUI();
        WrongGame0Loader.OnLoadDownEvent -= WrongGame0AddRemove;
    }

    public static WebRequestDownloadItem WrongGame1Loader = new WebRequestDownloadItem();
    public static int wrongGame1Num;
    /// <summary>
    /// Mirrors WrongGame0Load for the wronggame1_ bundles. Its number is picked by the same rule
    /// but independently, so above group 10 the two review games can get different numbers.
    /// </summary>
    public void WrongGame1Load()
    {
        WrongGame1Loader.Init();
        if (GlobalData.LearnZuId <= 10)
        {
            wrongGame1Num = GlobalData.LearnZuId;
        }
        else
        {
            wrongGame1Num = Random.Range(1, 11);
        }
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.LinuxPlayer)
        {
            WrongGame1Loader.AddList(LoadFileType.AssetBundles, GlobalData.LibRemote + "ziciju/zi/game/Android/fuxi/wronggame1_" + wrongGame1Num + ".unity3d", "wronggame1_" + wrongGame1Num + ".unity3d");
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)//windows
        {
            if (IsWeb)
            {
                WrongGame1Loader.AddList(LoadFileType.AssetBundles, GlobalData.LibRemote + "ziciju/zi/game/Web/fuxi/wronggame1_" + wrongGame1Num + ".unity3d", "wronggame1_" + wrongGame1Num + ".unity3d");
            }
            else
            {
                WrongGame1Loader.AddList(LoadFileType.AssetBundles, GlobalData.LibRemote + "ziciju/zi/game/Android/fuxi/wronggame1_" + wrongGame1Num + ".unity3d", "wronggame1_" + wrongGame1Num + ".unity3d");
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            WrongGame1Loader.AddList(LoadFileType.AssetBundles, GlobalData.LibRemote + "ziciju/zi/game/Ios/fuxi/wronggame1_" + wrongGame1Num + ".unity3d", "wronggame1_" + wrongGame1Num + ".unity3d");
        }
        else if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            WrongGame1Loader.AddList(LoadFileType.AssetBundles, GlobalData.LibRemote + "ziciju/zi/game/Web/fuxi/wronggame1_" + wrongGame1Num + ".unity3d", "wronggame1_" + wrongGame1Num + ".unity3d");
        }
        ziIdArray = GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|');
        for (int i = 0; i < ziIdArray.Length; i++)
        {
            WrongGame1Loader.AddList(LoadFileType.Audio, GlobalData.Zi(int.Parse(ziIdArray[i]), 1), "zi" + ziIdArray[i]); //拼音
        }
        WrongGame1Loader.StartDownAssetBundle();
    }

    public void WrongGame1Add()
    {
        WrongGame1Loader.OnLoadDownEvent += WrongGame1AddRemove;
    }

    /// <summary>
    /// Shows ReserveWrongZiGame1 with the loader and number from WrongGame1Load, then unsubscribes.
    /// </summary>
    private void WrongGame1AddRemove()
    {
        var go = GlobalData.Instance.gameObject.AddComponent<ReserveWrongZiGame1>();
        go.SetLoader(WrongGame1Loader);
        go.num = wrongGame1Num;
        go.ShowUI();
        WrongGame1Loader.OnLoadDownEvent -= WrongGame1AddRemove;
    }
}
