/*
 * Loads the data for the group id in zuid, then shows its title, author and lines with optional
 * pinyin, plus a row of characters that can be tapped. Loading runs in order: first the data
 * request, then the full audio and the UI package (downloaded on web, added locally otherwise),
 * and finally ShowUI. ShowUI builds the lists and starts the TangShiLingDu coroutine, which plays
 * the audio and highlights the title, then the author, then each line. It steps by the
 * pipe-separated "interval" durations, measured against playtime, which Update advances only while
 * audio plays. Button clicks go through OnClick: playback, recording, the works screens, the
 * TSIntroduce screen or returning to TangShiList.
 */
using FairyGUI;
using LitJson;
using UnityEngine;
public class TangShi : FGUI {
    /// <summary>
    /// Group id shared with other screens: it goes into the info request and the full-audio key
    /// "TSAll" + zuid, and Btn_Return sets it back to -1.
    /// </summary>
    public static int zuid = -1;

    private GList List_Title;
    private GList List_ZuoZhe;
    private GList List_Shi;
    private GList List_Zi;
    private GButton Btn_Play;
    private GButton Btn_PostLuYin;
    private Vector2 MouseLocalPos;
    private GLoader Sliderbg;
    private GLoader Slider;
    private GImage ScrollBall;

    /// <summary>
    /// Parsed response of the info request; LuYin, TSLearnUI and TSIntroduce receive the same
    /// object.
    /// </summary>
    public JsonData jd;
    private AudioSource audioSource;
    private GTextField Text_Time;
    /// <summary>
    /// Index of the List_Shi line now highlighted; -1 means no line is highlighted yet.
    /// </summary>
    private int ShiScrollNum = -1;
    /// <summary>
    /// Pipe-separated seconds: entry 0 is for the title, entry 1 for the author, and entry 2 + i
    /// for line i.
    /// </summary>
    private string interval;
    /// <summary>
    /// Seconds of audio actually played since the last highlight step; pausing freezes it, so the
    /// highlight waits too.
    /// </summary>
    private float playtime;
    /// <summary>
    /// On TV a button sets this just before Dispose, so AddTVFarme can focus that button when the
    /// screen is built again; Btn_Return clears it.
    /// </summary>
    public static string TVChoiceBtnName;
    /// <summary>
    /// Overlay made by AddProgressTwo, disposed when the rename request returns.
    /// </summary>
    private GComponent gcom;

    public override void Awake() {
        // Queues the request and starts the loader; the callback reads the reply under the key
        // "GetZuWordInfo".
        XmlCommand.GetZuWordInfo(zuid, loader);
        loader.StartDownAssetBundle(() => {
            jd = JsonMapper.ToObject(loader.GetString("GetZuWordInfo"));
            // Only queued here; it downloads in the next StartDownAssetBundle run, before ShowUI.
            loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "tangshi/mp3/" + zuid + ".mp3", "TSAll" + zuid);
            if (IsWeb) {
                loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "tangshi.unity3d");
                // On web the package bundle must be registered with UIPackage before ShowUI,
                // because ShowUI creates components from it.
                loader.StartDownAssetBundle(() => {
                    UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "tangshi.unity3d"));
                    loader.StartDownAssetBundle(ShowUI);
                });
            } else {
                AddGuiResByLocal("tangshi");
                loader.StartDownAssetBundle(ShowUI);
            }
        });
    }

    public override void Start() {

    }
    /// <summary>
    /// Registers focus frames on every button and, with the extra flag, on each character item,
    /// then focuses the remembered button or Btn_MyWork. It runs from Invoke after ShowUI and again
    /// when the rename dialog closes.
    /// </summary>
    private void AddTVFarme() {
        AddFarme(contentPane.GetChild("Btn_Listen"));
        AddFarme(contentPane.GetChild("Btn_MyWork"));
        AddFarme(contentPane.GetChild("Btn_OtherWork"));
        AddFarme(contentPane.GetChild("Btn_ShangXi"));
        AddFarme(contentPane.GetChild("Btn_ZhuShi"));
        AddFarme(contentPane.GetChild("Btn_Return"));
        AddFarme(Btn_Play);
        AddFarme(Btn_PostLuYin);
        for (int i = 0; i < List_Zi.numChildren; i++) {
            AddFarme(List_Zi.GetChildAt(i), true);
        }
        if (!string.IsNullOrEmpty(TVChoiceBtnName))
            ShowFarme(contentPane.GetChild(TVChoiceBtnName));
        else
            ShowFarme(contentPane.GetChild("Btn_MyWork"));
    }
    public void ShowUI() {
        // Resets the loader before queueing the character audio, so the earlier downloads are not
        // queued again.
        loader.Init();
        // Each WordId entry gets an audio clip keyed "Zi" + id, the same key the character items
        // are named with, so OnClick can find the clip from the item name.
        for (int i = 0; i < jd["Data"]["WordId"].ValueAsString().Split('|').Length; i++) {
            loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "ziciju/zi/mp3/" + jd["Data"]["WordId"].ValueAsString().Split('|')[i] + ".mp3", "Zi" + jd["Data"]["WordId"].ValueAsString().Split('|')[i]);
        }
        // Started without a callback; until it finishes, OnClick ignores character taps because
        // GetIsRuning is true.
        loader.StartDownAssetBundle(null, false);

        // Uses the fourth AudioSource on the AudioMananger object, so that object needs at least
        // four sources.
        audioSource = GameObject.Find("AudioMananger").GetComponents<AudioSource>()[3];
        AddGuiToScreen("TangShi", "TangShi");
        List_Title = contentPane.GetChild("List_Title").asList;
        List_ZuoZhe = contentPane.GetChild("List_ZuoZhe").asList;
        List_Shi = contentPane.GetChild("List_Shi").asList;
        List_Zi = contentPane.GetChild("List_Zi").asList;
        // Clears any existing items so the lists hold only what is built from jd below.
        List_Title.RemoveChildrenToPool();
        List_ZuoZhe.RemoveChildrenToPool();
        List_Shi.RemoveChildrenToPool();
        List_Zi.RemoveChildrenToPool();
        Btn_Play = contentPane.GetChild("Btn_Play").asButton;
        Btn_PostLuYin = contentPane.GetChild("Btn_PostLuYin").asButton;
        Btn_Play.onClick.Add(OnClick);
        Btn_PostLuYin.onClick.Add(OnClick);
        contentPane.GetChild("Btn_MyWork").onClick.Add(OnClick);
        contentPane.GetChild("Btn_OtherWork").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Listen").onClick.Add(OnClick);
        contentPane.GetChild("Btn_ShangXi").onClick.Add(OnClick);
        contentPane.GetChild("Btn_ZhuShi").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        Text_Time = contentPane.GetChild("Text_Time").asTextField;
        Text_Time.text = "00:00";
        Sliderbg = contentPane.GetChild("Mp3Progress").asCom.GetChild("bg").asLoader;
        ScrollBall = contentPane.GetChild("Mp3Progress").asCom.GetChild("ScrollBall").asImage;
        Slider = contentPane.GetChild("Mp3Progress").asCom.GetChild("Silder").asLoader;
        
        interval = jd["Data"]["interval"].ValueAsString();

        // Peichenzi gives the visible text and WordId at the same index gives the item name, so
        // WordId needs at least as many entries as Peichenzi.
        for (int i = 0; i < jd["Data"]["Peichenzi"].ValueAsString().Split('|').Length; i++) {
            GComponent com = List_Zi.AddItemFromPool().asCom;
            com.GetChild("Text_Zi").asTextField.text = jd["Data"]["Peichenzi"].ValueAsString().Split('|')[i];
            com.onClick.Add(OnClick);
            com.name = "Zi" + jd["Data"]["WordId"].ValueAsString().Split('|')[i];
        }
        // Characters in the title and author treated as punctuation: they show no pinyin and use
        // up no pinyin entry.
        var tishuFuhao = new char[] { '》', '《', '>', '<', '！', '？', '）', '（', ')', '(', '】', '【', ' ', ']', '[', ',', '.', '?', '!', '\'', '"' ,'·'};
        // Pinyin index kept apart from the character index, so skipped marks keep them aligned:
        // for "A·B", A takes entry 0, the · is hidden, and B takes entry 1.
        int txt_py_num = 0;
        string Title = jd["Data"]["biaoti"].ValueAsString();
        for (int i = 0; i < Title.Length; i++) {
            GComponent pot = List_Title.AddItemFromPool().asCom;
            if (GlobalData.PinYinSwitch) {
                if (System.Array.IndexOf(tishuFuhao, Title.ToCharArray()[i]) >= 0) {
                    pot.GetChild("Text_PY").visible = false;
                } else {
                    pot.GetChild("Text_PY").visible = true;
                    pot.GetChild("Text_PY").asTextField.text = jd["Data"]["biaoti_py"].ValueAsString().Split('|')[txt_py_num];
                    txt_py_num++;
                }
            }
            else {
                pot.GetChild("Text_PY").visible = false;
            }
            pot.GetChild("Text_Zi").asTextField.text = Title.ToCharArray()[i].ToString();
            // Long titles get items shrunk to 0.9 and a tighter gap: 9 characters give -10, 10
            // give -13, 11 or more give -15; shorter titles keep the default gap.
            if (Title.Length == 9) {
                pot.scale = new Vector2(0.9f, 0.9f);
                List_Title.columnGap = -10;
            }
            else if (Title.Length == 10) {
                pot.scale = new Vector2(0.9f, 0.9f);
                List_Title.columnGap = -13;
            }
            else if (Title.Length >= 11) {
                pot.scale = new Vector2(0.9f, 0.9f);
                List_Title.columnGap = -15;
            }
        }
        // The author's pinyin starts its own index at 0.
        txt_py_num = 0;
        string Writer = jd["Data"]["zuozhe"].ValueAsString();
        string Writer_py = jd["Data"]["zuozhe_py"].ValueAsString();
        for (int i = 0; i < Writer.Length; i++) {
            GComponent pot = List_ZuoZhe.AddItemFromPool().asCom;
            if (GlobalData.PinYinSwitch) {
                if (System.Array.IndexOf(tishuFuhao, Writer.ToCharArray()[i]) >= 0) {
                    Debug.Log("是特殊符号");
                    pot.GetChild("Text_PY").visible = false;
                } else {
                    pot.GetChild("Text_PY").visible = true;
                    pot.GetChild("Text_PY").asTextField.text = Writer_py.Split('|')[txt_py_num];
                    txt_py_num++;
                }
            }else {
                pot.GetChild("Text_PY").visible = false;
            }
            pot.GetChild("Text_Zi").asTextField.text = Writer.ToCharArray()[i].ToString();
        }
        string ju_feng1 = jd["Data"]["ju1"].ValueAsString();
        string ju_feng1py = jd["Data"]["ju1_py"].ValueAsString();
        // zi_num counts every character over all lines, starting at -1 so the first is 0. zi_num2
        // counts punctuation so far, so zi_num - zi_num2 indexes ju1_py. Example: with lines "ab，"
        // and "c", a takes 0, b takes 1, "，" raises zi_num2 to 1, and c takes 3 - 1 = 2.
        int zi_num = -1;
        int zi_num2 = 0;

        // Each '$'-separated part of ju1 becomes one List_Shi item, whose List_Line holds one item
        // per character.
        for (int k = 0; k < ju_feng1.Split('$').Length; k++) {
            Debug.Log(ju_feng1.Split('$')[k]);
            GComponent com1 = List_Shi.AddItemFromPool().asCom;
            com1.GetChild("List_Line").asList.RemoveChildrenToPool();
            string line = ju_feng1.Split('$')[k];
            //防字符串中含有空格，以致读取出错
            line = line.Replace(" ", "");
            for (int l = 0; l < line.ToCharArray().Length; l++) {
                if (l < line.ToCharArray().Length) {
                    zi_num++;
                }
                GComponent com2 = com1.GetChild("List_Line").asList.AddItemFromPool().asCom;
                com2.GetChild("Text_Zi").asTextField.text = line.ToCharArray()[l].ToString();
                if (GlobalData.PinYinSwitch && l < line.ToCharArray().Length) {
                    // Strips the punctuation in this pattern; if nothing is left, the character
                    // counts as punctuation. This set is not the tishuFuhao set used for the title
                    // and author.
                    if (!string.IsNullOrEmpty(System.Text.RegularExpressions.Regex.Replace(com2.GetChild("Text_Zi").asTextField.text, "[\\[ \\] \\^ \\-_*×――(^)（^）$%~!@#$…&%￥—+=<>《》!！??？:：•`·、。，；,.;\"‘’“”-]", ""))) {
                        com2.GetChild("Text_PY").visible = true;
                        com2.GetChild("Text_PY").asTextField.text = ju_feng1py.Split('|')[zi_num - zi_num2];
                    } else {
                        com2.GetChild("Text_PY").visible = false;
                        zi_num2++;
                    }
                }
                else {
                    com2.GetChild("Text_PY").visible = false;
                }
            }
        }
        // Playback and highlighting begin as soon as the lists are built; focus frames are added
        // 0.1 s later through Invoke by method name.
        StartCoroutine(TangShiLingDu());
        Invoke("AddTVFarme",0.1f);
    }

    /// <summary>
    /// Runs one recitation: it sets the full clip, plays it and highlights title, author and each
    /// line in turn. ShiScrollInit stops it, and the title highlight shows again at each restart.
    /// The last line's highlight stays until Update clears it when audio time is back at 0.
    /// </summary>
    public System.Collections.IEnumerator TangShiLingDu() {
        ShiScrollNum = -1;

        audioSource.clip = loader.GetAudio("TSAll" + zuid);
        Debug.Log("唐诗mp3文件:" + audioSource.clip);
        AudioManager.AudioManagerDispose();
        // PlayTangShi toggles playback; the callers start this coroutine only when the audio time
        // is 0, so the audio plays from there.
        PlayTangShi();
        Btn_Play.selected = true;
        for (int i = 0; i < List_Title.numChildren; i++) {
            List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = false;
        }
        for (int i = 0; i < List_ZuoZhe.numChildren; i++) {
            List_ZuoZhe.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = false;
        }

        for (int i = 0; i < List_Shi.numChildren; i++) {
            List_Shi.GetChildAt(i).asCom.GetChild("Panel_Line").visible = false;
        }
        // Every highlight is hidden first, then only the title's is shown.
        for (int i = 0; i < List_Title.numChildren; i++) {
            List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = true;
        }
        playtime = 0;
        // playtime grows only while audio plays, so this wait measures played time, not wall time.
        yield return new WaitUntil(() => playtime >= float.Parse(interval.Split('|')[0]));
        for (int i = 0; i < List_Title.numChildren; i++) {
            List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = false;
        }
        for (int i = 0; i < List_ZuoZhe.numChildren; i++) {
            List_ZuoZhe.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = true;
        }
        playtime = 0;
        yield return new WaitUntil(() => playtime >= float.Parse(interval.Split('|')[1]));
        // One step per line, so interval needs 2 + the number of lines entries.
        for (int i = 0; i < jd["Data"]["ju1"].ValueAsString().Split('$').Length; i++) {
            playtime = 0;
            ShiScrollNum++;
            // The first line step hides the author highlight; each later step hides the line
            // before.
            if (ShiScrollNum == 0) {
                for (int j = 0; j < List_ZuoZhe.numChildren; j++) {
                    List_ZuoZhe.GetChildAt(j).asCom.GetChild("Panel_Zi").visible = false;
                }
            }else if (ShiScrollNum > 0) {
                List_Shi.GetChildAt(ShiScrollNum-1).asCom.GetChild("Panel_Line").visible = false;
            }
            List_Shi.ScrollToView(ShiScrollNum);

            List_Shi.GetChildAt(ShiScrollNum).asCom.GetChild("Panel_Line").visible = true;
            yield return new WaitUntil(() => playtime >= float.Parse(interval.Split('|')[2+i]));
        }
    }
    /// <summary>
    /// Adds a LoaderProgressTwo overlay the size of contentPane and keeps it in gcom.
    /// </summary>
    private void AddProgressTwo() {
        gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        contentPane.AddChild(gcom);
        gcom.width = contentPane.width;
        gcom.height = contentPane.height;
    }
    private void OnClick(EventContext e) {
        // Actions are chosen by the sender's name: character items are named "Zi" + id, buttons by
        // their own names.
        string ComName = ((GObject)e.sender).name;
        Debug.Log(ComName);
        if (ComName.Substring(0, 2) == "Zi") {
            // Keeps only the digits and dots of the name to get the id for the clip key.
            var num = int.Parse(System.Text.RegularExpressions.Regex.Replace(ComName, "[^0-9.]+", ""));
            // Character taps do nothing while the loader is still downloading or while the full
            // audio is playing.
            if (loader.GetIsRuning()) {
                return;
            }
            if (audioSource.isPlaying) {
                return;
            }
            // Character audio plays on a separate AudioManager source, not on the full-audio
            // source.
            AudioManager._AudioSource_AudioEffectB.clip = loader.GetAudio("Zi" + num);
            AudioManager._AudioSource_AudioEffectB.Play();
            return;
        }
        switch (ComName) {
            case "Btn_Play":
                // Pauses if playing and restarts the whole sequence if at 0; otherwise it resumes,
                // and the waiting coroutine goes on as playtime grows.
                if (audioSource.isPlaying) {
                    audioSource.Pause();
                } else if (audioSource.time == 0) {
                    StartCoroutine(TangShiLingDu());
                } else {
                    audioSource.Play();
                }
                break;
            case "Btn_Return":
                // Clears the static state so the next opening starts fresh, then shows TangShiList
                // again if it exists.
                zuid = -1;
                TVChoiceBtnName = "";
                Dispose();
                if (GlobalData.Instance.GetComponent<TangShiList>() != null) {
                    TangShiList tslist = GlobalData.Instance.GetComponent<TangShiList>();
                    tslist.ShowAllFarme();
                    tslist.contentPane.visible = true;
                }
                break;
            case "Btn_PostLuYin":
                // On web or TV, recording only toggles playback, hides the focus frames and shows
                // a tip; closing the tip toggles playback again and restores the frames.
                if (IsWeb || IsTv) {
                    if (audioSource.isPlaying) {
                        audioSource.Pause();
                    } else if (audioSource.time == 0) {
                        StartCoroutine(TangShiLingDu());
                    } else {
                        audioSource.Play();
                    }
                    HideAllFarme();
                    GlobalData.popTip.Show("请到移动设备上进行！", PopType.POPTYPE_RIGTH_CLOSE, null, () => {
                        if (audioSource.isPlaying) {
                            audioSource.Pause();
                        } else if (audioSource.time == 0) {
                            StartCoroutine(TangShiLingDu());
                        } else {
                            audioSource.Play();
                        }
                        ShowAllFarme();
                    });
                } else {
                    // A user whose name is still the account or "游客" must set a display name
                    // before recording.
                    if (GlobalData.UserBbName == GlobalData.UserAccount || GlobalData.UserBbName == "游客") {
                        GComponent Com_ChangeName = UIPackage.CreateObject("Public", "Com_ChangeName").asCom;
                        Com_ChangeName.width = contentPane.width;
                        Com_ChangeName.height = contentPane.height;
                        GTextField Text_Name = Com_ChangeName.GetChild("Text_Name").asTextField;
                        Text_Name.text = "";
                        contentPane.AddChild(Com_ChangeName);
                        // Focus is limited to the name field while the dialog is open.
                        RemoveAllFarme();
                        AddFarme(Text_Name);
                        Com_ChangeName.GetChild("Btn_Close").onClick.Add(() => {
                            RemoveAllFarme();
                            Com_ChangeName.Dispose();
                            AddTVFarme();
                            ShowFarme(contentPane.GetChild("Btn_PostLuYin"));
                        });
                        Com_ChangeName.GetChild("Btn_Confirm").onClick.Add(() => {
                            // The name must be non-empty and at most 10 by GetStringLength.
                            if (string.IsNullOrEmpty(Text_Name.text)) {
                                GlobalData.popTip.Show("名字不能为空", PopType.POPTYPE_RIGTH_CLOSE, null, null);
                                return;
                            }
                            if (GlobalData.Instance.GetStringLength(Text_Name.text) > 10) {
                                GlobalData.popTip.Show("名字大于限制长度，中文最多取5个，英文最多取10个！", PopType.POPTYPE_RIGTH_CLOSE, null, null);
                                return;
                            }
                            AddProgressTwo();
                            XmlCommand.UpdateUserName(Text_Name.text, loader);
                            loader.StartDownAssetBundle(() => {
                                if (gcom != null) gcom.Dispose();
                                JsonData resultJd = JsonMapper.ToObject(loader.GetString("UpdateUserName"));
                                // Code 0 means success: close the dialog, store the name, refresh
                                // MainUI, stop playback and open LuYin with the same data.
                                if (resultJd["Code"].ValueAsInt() == 0) {
                                    Com_ChangeName.Dispose();
                                    GlobalData.UserBbName = Text_Name.text;
                                    GlobalData.Instance.GetComponent<MainUI>().ChangeUesrInfo();
                                    ShiScrollInit();
                                    GlobalData.Instance.gameObject.AddComponent<LuYin>().jd = jd;
                                }else
                                    GlobalData.popTip.Show(resultJd["Msg"].ValueAsString(), PopType.POPTYPE_RIGTH_CLOSE, null, null, "", 3f);
                                
                            },false);
                        });
                    }
                    else {
                        // Stops the recitation before LuYin opens, so the two audio streams don't
                        // overlap.
                        ShiScrollInit();
                        GlobalData.Instance.gameObject.AddComponent<LuYin>().jd = jd;
                    }
                }
                break;
            case "Btn_MyWork":
                PlayClickSound();
                // TV builds dispose this screen and remember the button. Other builds only hide
                // contentPane and stop playback, so the screen can be shown again.
                if (IsTv) {
                    TVChoiceBtnName = "Btn_MyWork";
                    Dispose();
                } else {
                    contentPane.visible = false;
                    ShiScrollInit();
                }
                GlobalData.Instance.gameObject.AddComponent<MyTSWork>();
                break;
            case "Btn_OtherWork":
                PlayClickSound();
                if (IsTv) {
                    TVChoiceBtnName = "Btn_OtherWork";
                    Dispose();
                } else {
                    contentPane.visible = false;
                    ShiScrollInit();
                }
                OtherTSWork othertswork = GlobalData.Instance.gameObject.AddComponent<OtherTSWork>();
                othertswork.zuid = zuid;
                othertswork.TSName = jd["Data"]["biaoti"].ValueAsString();
                break;
            case "Btn_Listen":
                PlayClickSound();
                if (IsTv) {
                    TVChoiceBtnName = "Btn_Listen";
                    Dispose();
                } else {
                    contentPane.visible = false;
                    ShiScrollInit();
                }
                
                GlobalData.Instance.gameObject.AddComponent<TSLearnUI>().jd = jd;
                break;
            case "Btn_ShangXi":
                PlayClickSound();
                if (IsTv) {
                    TVChoiceBtnName = "Btn_ShangXi";
                    Dispose();
                } else {
                    contentPane.visible = false;
                    ShiScrollInit();
                }
                TSIntroduce tsintro0 = GlobalData.Instance.gameObject.AddComponent<TSIntroduce>();
                tsintro0.jd = jd;
                // On web the tsintroduce bundle is downloaded and registered before the introduce
                // screen builds its UI.
                if (IsWeb) {
                    loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "tsintroduce.unity3d");
                    loader.StartDownAssetBundle(()=> {
                        UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "tsintroduce.unity3d"));
                        tsintro0.ShowUI();
                        tsintro0.ShowShangXi();
                    });
                }else {
                    tsintro0.ShowUI();
                    tsintro0.ShowShangXi();
                }
                break;
            case "Btn_ZhuShi":
                PlayClickSound();
                if (IsTv) {
                    TVChoiceBtnName = "Btn_ZhuShi";
                    Dispose();
                } else {
                    contentPane.visible = false;
                    ShiScrollInit();
                }
                TSIntroduce tsintro1 = GlobalData.Instance.gameObject.AddComponent<TSIntroduce>();
                tsintro1.jd = jd;
                if (IsWeb) {
                    loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "tsintroduce.unity3d");
                    loader.StartDownAssetBundle(() => {
                        UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "tsintroduce.unity3d"));
                        tsintro1.ShowUI();
                        tsintro1.ShowZhuShi();
                    });
                }else {
                    tsintro1.ShowUI();
                    tsintro1.ShowZhuShi();
                }
                break;
        }
    }
    /// <summary>
    /// Stops every coroutine on this component, including TangShiLingDu, clears the play button and
    /// resets the line index.
    /// </summary>
    private void ShiScrollInit() {
        StopAllCoroutines();
        AudioManager.AudioManagerDispose();
        Btn_Play.selected = false;
        ShiScrollNum = -1;
    }
    /// <summary>
    /// Toggles the full audio: plays it if stopped, pauses it if playing.
    /// </summary>
    void PlayTangShi() {
        if (!audioSource.isPlaying) {
            audioSource.Play();
        } else {
            audioSource.Pause();
        }
    }
    /// <summary>
    /// Turns seconds into "mm:ss"; hours are worked out but not shown. For example, 3725 gives hour
    /// 1, minute 2 and second 5, which prints as "02:05".
    /// </summary>
    string ChangeTime(float time) {
        int hour = (int)time / 3600;
        int minute = (int)(time - (hour * 3600)) / 60;
        int second = (int)(time - (hour * 3600)) % 60;
        string m, s;
        if (minute < 10) {
            m = "0" + minute;
        } else {
            m = minute.ToString();
        }
        if (second < 10) {
            s = "0" + second;
        } else {
            s = second.ToString();
        }
        return m + ":" + s;
    }
    /// <summary>
    /// Each frame, while audio plays, this advances playtime and moves the progress bar. When
    /// playback sits at time 0 (not started or finished), it resets the UI.
    /// </summary>
    public override void Update() {
        base.Update();
        if (audioSource == null) {
            return;
        }
        if (audioSource.isPlaying) {
            playtime += Time.deltaTime;
            // Progress is a 0–1 scale: 30 s of a 120 s clip gives 0.25, and the ball is centred on
            // the bar's end.
            Slider.scaleX = audioSource.time / audioSource.clip.length;
            ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;
            Text_Time.text = ChangeTime(audioSource.time);
        } else {
            // A pause with time above 0 leaves the progress and highlights as they are.
            if (audioSource.time == 0) {
                // Stops the reset after the screen has been disposed and contentPane is gone.
                if (contentPane == null) return;
                List_Shi.ScrollToView(0);
                Slider.scaleX = 0;
                ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;
                Btn_Play.selected = false;
                Text_Time.text = "00:00";

                for (int i = 0; i < List_Shi.numChildren; i++) {
                    List_Shi.GetChildAt(i).asCom.GetChild("Panel_Line").visible = false;
                }
            }
        }
    }
    public override void OnDisable() {
    }
    public override void OnDestroy() {
        base.OnDestroy();
    }
}
