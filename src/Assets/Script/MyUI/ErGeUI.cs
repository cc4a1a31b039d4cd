/*
 * Shows one entry's title and lines from the static jd data, loads its audio for zuid, and plays
 * it in one of two modes. LingDu plays the whole clip on audioSource and highlights each line once
 * playtime, which Update advances only while that clip plays, reaches the next value in interval.
 * FollowDu instead queues a backing clip and then one clip per line on AudioManager, and it
 * highlights each line from the playback callbacks. Both modes share ShiScrollNum as the index of
 * the highlighted line. zuid and jd must be set before Start runs, and the button handlers leave
 * this screen for the other work screens or for the recording component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using FairyGUI;
using LitJson;
using UnityEngine;
using UnityEngine.UI;


public class ErGeUI : FGUI
{
    /// <summary>
    /// Used to build every audio URL and loader key below, and passed on to OtherErGeWork.
    /// </summary>
    public static int zuid;

    string biaoti;
    /// <summary>
    /// Read as Data.biaoti (title text), Data.ju1 (lines separated by '$'), Data.ju1_py and
    /// Data.interval ('|'-separated seconds).
    /// </summary>
    public static JsonData jd;

    GList List_Title, List_Shi;
    GButton Btn_Play;

    GLoader Sliderbg, Slider;
    GImage ScrollBall;

    AudioSource audioSource;
    GTextField Text_Time;
    /// <summary>
    /// Entry 0 is how long the title stays highlighted, and entry 1+i is how long line i stays
    /// highlighted. LingDu parses by index, so it needs at least one more entry than there are
    /// lines.
    /// </summary>
    string interval;
    /// <summary>
    /// Seconds of actual playback since the last reset. Pausing audioSource freezes it, so the
    /// highlight schedule pauses with the audio.
    /// </summary>
    float playtime;

    /// <summary>
    /// When true, Update skips its listen-mode reset of the progress bar and line highlights.
    /// </summary>
    public bool isFollow;

    /// <summary>
    /// Name of the button to focus when the screen is rebuilt. Btn_Return clears it, so the next
    /// open focuses Btn_OtherWork by default.
    /// </summary>
    public static string TVChoiceBtnName;

    /// <summary>
    /// Full-screen loading overlay created by AddProgressTwo and disposed once the name-update
    /// reply arrives.
    /// </summary>
    GComponent gcom;


    public override void Awake()
    {
    }

    public override void Start()
    {
        // The clip is cleared so Update returns early until LingDu assigns the full clip.
        audioSource = GameObject.Find("AudioMananger").GetComponents<AudioSource>()[3];
        audioSource.clip = null;

        if (IsWeb)
        {
            loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "tangshi/mp3/" + zuid + ".mp3", "TSAll" + zuid);
            //All背后音乐
            loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "tangshi/mp3/" + zuid + "_bt.mp3", "TSBT" + zuid + "_bt");

        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            loader.AddList(LoadFileType.Audio, "file://" + Application.streamingAssetsPath + "/tangshi/mp3/" + zuid + ".mp3", "TSAll" + zuid);
            //All背后音乐
            loader.AddList(LoadFileType.Audio, "file://" + Application.streamingAssetsPath + "/tangshi/mp3/" + zuid + "_bt.mp3", "TSBT" + zuid + "_bt");

        }
        else
        {
            loader.AddList(LoadFileType.Audio, Application.streamingAssetsPath + "/tangshi/mp3/" + zuid + ".mp3", "TSAll" + zuid);
            //All背后音乐
            loader.AddList(LoadFileType.Audio, Application.streamingAssetsPath + "/tangshi/mp3/" + zuid + "_bt.mp3", "TSBT" + zuid + "_bt");
        }

        // One clip per '$'-separated line, with keys numbered from 1. For example, ju1 "a$b$c"
        // with zuid 7 gives TSJu7_1, TSJu7_2 and TSJu7_3, which FollowDu later fetches by line
        // index + 1.
        for (int i = 0; i < jd["Data"]["ju1"].ValueAsString().Split('$').Length; i++)
        {
            if (IsWeb)
            {

                loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "tangshi/mp3/" + zuid + "_" + (i + 1) + ".mp3", "TSJu" + zuid + "_" + (i + 1));

            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
            {
                loader.AddList(LoadFileType.Audio, "file://" + Application.streamingAssetsPath + "/tangshi/mp3/" + zuid + "_" + (i + 1) + ".mp3", "TSJu" + zuid + "_" + (i + 1));

            }
            else
            {
                loader.AddList(LoadFileType.Audio, Application.streamingAssetsPath + "/tangshi/mp3/" + zuid + "_" + (i + 1) + ".mp3", "TSJu" + zuid + "_" + (i + 1));

            }
        }

        // ShowUI is passed as the completion callback of this load step, so the lists and the
        // LingDu call are only built after the loader reports completion.
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "ergeui.unity3d", "");
            loader.StartDownAssetBundle(() =>
            {
                assestBundle = loader.GetAssetBundle(GlobalData.WebServer + "ergeui.unity3d", false);
                UIPackage.AddPackage(assestBundle);
                ShowUI();
            }, true);
        }
        else
        {
            AddGuiResByLocal("ergeui");
            loader.StartDownAssetBundle(ShowUI, true);
        }

    }
    /// <summary>
    /// Wires the buttons, fills the title and line lists from jd, then starts listen mode.
    /// </summary>
    void ShowUI()
    {
        AddGuiToScreen("ErGeUI", "ErGeUI");
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_MyWork").onClick.Add(OnClick);
        contentPane.GetChild("Btn_OtherWork").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Try").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Listen").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Play").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Follow").onClick.Add(OnClick);

        List_Title = contentPane.GetChild("List_Title").asList;
        // Emptying the lists to the pool first means only items added below are shown.
        List_Title.RemoveChildrenToPool();
        List_Shi = contentPane.GetChild("List_Shi").asList;
        List_Shi.RemoveChildrenToPool();
        Btn_Play = contentPane.GetChild("Btn_Play").asButton;

        Text_Time = contentPane.GetChild("Text_Time").asTextField;
        Text_Time.text = "00:00/00:00";

        Sliderbg = contentPane.GetChild("Mp3Progress").asCom.GetChild("bg").asLoader;
        ScrollBall = contentPane.GetChild("Mp3Progress").asCom.GetChild("ScrollBall").asImage;
        Slider = contentPane.GetChild("Mp3Progress").asCom.GetChild("Silder").asLoader;

        biaoti = jd["Data"]["biaoti"].ValueAsString();
        interval = jd["Data"]["interval"].ValueAsString();
        // One title item per character of biaoti.
        for (int i = 0; i < biaoti.Length; i++)
        {
            List_Title.AddItemFromPool().asCom.GetChild("Text_Zi").asTextField.text = biaoti.ToCharArray()[i].ToString();
        }

        string shi = jd["Data"]["ju1"].ValueAsString();
        string shi_py = jd["Data"]["ju1_py"].ValueAsString();

        int index = -1;
        int index_Py = 0;
        for (int i = 0; i < shi.Split('$').Length; i++)
        {
            Debug.Log(shi.Split('$')[i]);
            GComponent Com_Line = List_Shi.AddItemFromPool().asCom;
            Com_Line.GetChild("List_Line").asList.RemoveChildrenToPool();
            string shitext = shi.Split('$')[i];
            // Spaces are stripped so each List_Line item holds exactly one character. For example,
            // "ab cd" becomes four items.
            shitext = shitext.Replace(" ", "");
            for (int j = 0; j < shitext.ToCharArray().Length; j++)
            {
                if (j < shitext.ToCharArray().Length)
                {
                    index++;
                }

                // A negative column gap pulls the character items closer together than their
                // width.
                Com_Line.GetChild("List_Line").asList.columnGap = -15;
                GComponent Com_Zi = Com_Line.GetChild("List_Line").asList.AddItemFromPool().asCom;
                Com_Zi.GetChild("Text_Zi").asTextField.text = shitext.ToCharArray()[j].ToString();


                if (GlobalData.PinYinSwitch)
                {
                    if (j < shitext.ToCharArray().Length)
                    {
                        string str = Com_Zi.GetChild("Text_Zi").asTextField.text;

                        Regex.Replace(Com_Zi.GetChild("Text_Zi").asTextField.text, "[\\[ \\] \\^ \\-_*×――(^)（^）$%~!@#$…&%￥—+=<>《》!！??？:：•`·、。，；,.;\"‘’“”-]", "");
                        index_Py++;
                    }


                }



            }
        }
        // Listen mode starts as soon as the screen is built. AddTVFarme is invoked by name after
        // 0.1 s, and the handlers that leave the screen call CancelInvoke so it does not fire on a
        // hidden screen.
        StartCoroutine(LingDu());
        Invoke("AddTVFarme", 0.1f);
    }

    /// <summary>
    /// Registers a focus frame on each button, then shows the focus on the remembered button, or on
    /// Btn_OtherWork when none is remembered.
    /// </summary>
    void AddTVFarme()
    {
        AddFarme(contentPane.GetChild("Btn_OtherWork"), false, 0, 0);
        AddFarme(contentPane.GetChild("Btn_Return"), false, 0, 0);
        AddFarme(contentPane.GetChild("Btn_MyWork"), false, 0, 0);
        AddFarme(contentPane.GetChild("Btn_Play"), false, 0, 0);
        AddFarme(contentPane.GetChild("Btn_Try"), false, 0, 0);
        AddFarme(contentPane.GetChild("Btn_Listen"), false, 0, 0);
        AddFarme(contentPane.GetChild("Btn_Follow"), false, 0, 0);
        if (!string.IsNullOrEmpty(TVChoiceBtnName))
        {
            ShowFarme(contentPane.GetChild(TVChoiceBtnName));
        }
        else
        {
            ShowFarme(contentPane.GetChild("Btn_OtherWork"));
        }
    }

    /// <summary>
    /// 灵读
    /// </summary>
    public IEnumerator LingDu()
    {

        // Re-enables the play button, which FollowDu grays out because its audio is not on
        // audioSource.
        Btn_Play.grayed = false;
        Btn_Play.touchable = true;
        playtime = 0;
        ShiScrollNum = -1;
        audioSource.clip = loader.GetAudio("TSAll" + zuid);

        // Stops anything queued on AudioManager so follow-mode clips do not overlap the full clip.
        AudioManager.AudioManagerDispose();




        // PlayZuoPin toggles audioSource: it starts the freshly assigned clip when the source is
        // not playing.
        PlayZuoPin();

        Btn_Play.selected = true;

        // All highlights are hidden first, then only the title is highlighted for the intro span.
        for (int i = 0; i < List_Title.numChildren; i++)
        {
            List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = false;
        }
        for (int i = 0; i < List_Shi.numChildren; i++)
        {
            List_Shi.GetChildAt(i).asCom.GetChild("Panel_Line").visible = false;
        }

        for (int i = 0; i < List_Title.numChildren; i++)
        {
            List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = true;
        }

        // With interval "3|4|5", this wait ends once 3 s of playback have passed.
        yield return new WaitUntil(() => playtime >= float.Parse(interval.Split('|')[0]));

        for (int i = 0; i < jd["Data"]["ju1"].ValueAsString().Split('$').Length; i++)
        {
            // Resetting playtime makes each interval entry a duration measured from the start of
            // that line, not from the start of the clip.
            playtime = 0;
            ShiScrollNum++;
            // On the first line the title highlight is removed; on later lines the previous line's
            // highlight is removed.
            if (ShiScrollNum == 0)
            {
                for (int j = 0; j < List_Title.numChildren; j++)
                {
                    List_Title.GetChildAt(j).asCom.GetChild("Panel_Zi").visible = false;
                }
            }
            else if (ShiScrollNum > 0)
            {
                List_Shi.GetChildAt(ShiScrollNum - 1).asCom.GetChild("Panel_Line").visible = false;
            }

            // Scrolls up to two lines ahead so upcoming lines stay visible, falling back near the
            // end. For example, with 4 lines at index 2, 4 > 4 fails and 4 > 3 holds, so it
            // scrolls to index 3.
            if (List_Shi.numChildren > (ShiScrollNum + 2))
            {
                List_Shi.ScrollToView(ShiScrollNum + 2);
            }
            else if (List_Shi.numChildren > (ShiScrollNum + 1))
            {
                List_Shi.ScrollToView(ShiScrollNum + 1);
            }
            else
            {
                List_Shi.ScrollToView(ShiScrollNum);
            }


            List_Shi.GetChildAt(ShiScrollNum).asCom.GetChild("Panel_Line").visible = true;
            // Holds line i's highlight for interval[1+i] seconds of playback.
            yield return new WaitUntil(() => playtime >= float.Parse(interval.Split('|')[1 + i]));

        }
    }

    /// <summary>
    /// 跟读
    /// </summary>
    public void FollowDu()
    {
        // Follow mode does not use audioSource, so the progress bar and time are reset by hand.
        // The play button is disabled because it only controls audioSource.
        Slider.scaleX = 0;
        ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;
        Btn_Play.selected = false;
        Btn_Play.grayed = true;
        Btn_Play.touchable = false;
        Text_Time.text = "00:00";
        ShiScrollNum = -1;

        AudioManager.AudioManagerDispose();
        Btn_Play.selected = true;
        for (int i = 0; i < List_Title.numChildren; i++)
        {
            List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = false;
        }
        for (int i = 0; i < List_Shi.numChildren; i++)
        {
            List_Shi.GetChildAt(i).asCom.GetChild("Panel_Line").visible = false;
        }
        // The backing clip is queued first with no delay, and its callback highlights the title.
        AudioManager.AddAudioEffectBAudio(loader.GetAudio("TSBT" + zuid + "_bt"), 0, () =>
        {
            for (int i = 0; i < List_Title.numChildren; i++)
            {
                List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = true;
            }
        });
        // Each line clip is queued with this value, read at the moment it is queued, which is the
        // backing clip's length.
        float dealyTime = loader.GetAudio("TSBT" + zuid + "_bt").length;
        Debug.Log("dealyTime:" + dealyTime);
        for (int j = 0; j < jd["Data"]["ju1"].ValueAsString().Split('$').Length; j++)
        {

            AudioManager.AddAudioEffectBAudio(loader.GetAudio("TSJu" + zuid + "_" + (j + 1)), dealyTime, () =>
            {

                // Each line clip's callback advances ShiScrollNum by one, so line highlights
                // follow the order in which the callbacks fire, not the loop variable j.
                ShiScrollNum++;
                dealyTime = loader.GetAudio("TSJu" + zuid + "_" + (ShiScrollNum + 1)).length + 2;

                if (ShiScrollNum == 0)
                {
                    for (int i = 0; i < List_Title.numChildren; i++)
                    {
                        List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = false;
                    }
                }
                else if (ShiScrollNum > 0)
                {
                    List_Shi.GetChildAt(ShiScrollNum - 1).asCom.GetChild("Panel_Line").visible = false;
                }


                List_Shi.GetChildAt(ShiScrollNum).asCom.GetChild("Panel_Line").visible = true;
                if (List_Shi.numChildren > (ShiScrollNum + 2))
                {
                    List_Shi.ScrollToView(ShiScrollNum + 2);
                }
                else if (List_Shi.numChildren > (ShiScrollNum + 1))
                {
                    List_Shi.ScrollToView(ShiScrollNum + 1);
                }
                else
                {
                    List_Shi.ScrollToView(ShiScrollNum);
                }


            });
        }
        // Starts the queued sequence; its final callback removes the highlight from the last line
        // reached.
        AudioManager.Play_AudioEffectBDic(() =>
        {
            List_Shi.GetChildAt(ShiScrollNum).asCom.GetChild("Panel_Line").visible = false;
        });

    }

    /// <summary>
    /// Pauses when already playing, otherwise plays, so calling it twice returns the source to its
    /// earlier state.
    /// </summary>
    private void PlayZuoPin()
    {
        if (!audioSource.isPlaying)
        {
            audioSource.Play();
        }
        else
        {
            audioSource.Pause();
        }

    }

    /// <summary>
    /// Index of the highlighted line. -1 means no line yet (title or intro). LingDu and the
    /// FollowDu callbacks both move it, so switching modes must reset it.
    /// </summary>
    private int ShiScrollNum = -1;
    /// <summary>
    /// 跟读，灵读初始化
    /// </summary>
    private void ShiScrollInit()
    {
        AudioManager.AudioManagerDispose();
        AudioManager.AudioEffectVolumns = 1;
        Btn_Play.selected = false;
        ShiScrollNum = -1;
    }

    /// <summary>
    /// 添加加载控件
    /// </summary>
    private void AddProgressTwo()
    {
        gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        contentPane.AddChild(gcom);
        gcom.width = contentPane.width;
        gcom.height = contentPane.height;
    }

    /// <summary>
    /// Dispatches on the sender's name, so each case label must match the child names used in
    /// ShowUI.
    /// </summary>
    void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        switch (name)
        {
            case "Btn_Return":
                // Cleared so the next open of this screen focuses the default button.
                TVChoiceBtnName = "";

                AudioManager.AudioManagerDispose();
                StopAllCoroutines();
                PlayExitSound();
                Dispose(false);
                GlobalData.Instance.GetComponent<HappySquareUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<HappySquareUI>().contentPane.visible = true;
                break;
            case "Btn_MyWork":
                TVChoiceBtnName = "Btn_MyWork";
                AudioManager.AudioManagerDispose();
                CancelInvoke();

                StopAllCoroutines();
                PlayClickSound();

                // On TV the screen is disposed; elsewhere it is only hidden, so it can be shown
                // again later.
                if (IsTv)
                {
                    Dispose(false);
                }
                else
                {
                    HideAllFarme();
                    contentPane.visible = false;
                }
                GlobalData.Instance.gameObject.AddComponent<MyErGeWork>();
                break;
            case "Btn_OtherWork":
                TVChoiceBtnName = "Btn_OtherWork";
                CancelInvoke();
                StopAllCoroutines();

                AudioManager.AudioManagerDispose();
                PlayClickSound();

                if (IsTv)
                {
                    Dispose(false);
                }
                else
                {
                    HideAllFarme();
                    contentPane.visible = false;
                }


                // The other-works component gets the same entry id and the title text.
                OtherErGeWork other = GlobalData.Instance.gameObject.AddComponent<OtherErGeWork>();
                other.zuid = zuid;
                other.BTName = biaoti;
                break;
            case "Btn_Try":
                // Recording is not offered on web or TV builds; focus frames are hidden while the
                // tip is open and restored when it closes.
                if (IsWeb || IsTv)
                {
                    HideAllFarme();
                    GlobalData.popTip.Show("请到移动设备上进行！", PopType.POPTYPE_RIGTH_CLOSE, null, () =>
                    {
                        ShowAllFarme();
                    });
                }
                else
                {
                    // When the display name is still the account name or the guest name, a new
                    // name must be set before recording starts.
                    if (GlobalData.UserBbName == GlobalData.UserAccount || GlobalData.UserBbName == "游客")
                    {

                        GComponent Com_ChangeName = UIPackage.CreateObject("Public", "Com_ChangeName").asCom;
                        Com_ChangeName.width = contentPane.width;
                        Com_ChangeName.height = contentPane.height;

                        GTextField Text_Name = Com_ChangeName.GetChild("Text_Name").asTextField;
                        Text_Name.text = "";

                        contentPane.AddChild(Com_ChangeName);
                        Com_ChangeName.GetChild("Btn_Close").onClick.Add(() =>
                        {
                            Com_ChangeName.Dispose();
                        });

                        Com_ChangeName.GetChild("Btn_Confirm").onClick.Add(() =>
                        {

                            if (string.IsNullOrEmpty(Text_Name.text))
                            {
                                GlobalData.popTip.Show("名字不能为空", PopType.POPTYPE_RIGTH_CLOSE);
                                return;
                            }
                            // The limit of 10 is applied to whatever
                            // GlobalData.Instance.GetStringLength returns for the text.
                            if (GlobalData.Instance.GetStringLength(Text_Name.text) > 10)
                            {
                                GlobalData.popTip.Show("名字大于限制长度，中文最多取5个，英文最多取10个！", PopType.POPTYPE_RIGTH_CLOSE);
                                return;
                            }
                            AddProgressTwo();
                            XmlCommand.UpdateUserName(Text_Name.text, loader);
                            loader.StartDownAssetBundle(() =>
                            {
                                if (gcom != null)
                                {
                                    gcom.Dispose();
                                }
                                // The reply is stored by the loader under the key
                                // "UpdateUserName"; Code 0 is taken as success and Msg is shown
                                // otherwise.
                                JsonData json = JsonMapper.ToObject(loader.GetString("UpdateUserName"));

                                if (json["Code"].ValueAsInt() == 0)
                                {
                                    Com_ChangeName.Dispose();
                                    GlobalData.UserBbName = Text_Name.text;

                                    GlobalData.Instance.GetComponent<MainUI>().ChangeUesrInfo();

                                    AudioManager.AudioManagerDispose();
                                    StopAllCoroutines();
                                    // Audio and coroutines are stopped here so listen mode does
                                    // not keep playing under the recording screen.
                                    GlobalData.Instance.gameObject.AddComponent<LeYuanLuYin>().jd = jd;
                                }
                                else
                                {
                                    GlobalData.popTip.Show(json["Msg"].ValueAsString(), PopType.POPTYPE_RIGTH_CLOSE, null, null, "", 3.0f);
                                }
                            }, false);

                        });
                    }
                    else
                    {
                        AudioManager.AudioManagerDispose();
                        StopAllCoroutines();
                        GlobalData.Instance.gameObject.AddComponent<LeYuanLuYin>().jd = jd;
                    }
                }
                break;
            case "Btn_Listen":
                AudioManager.AudioManagerDispose();
                CancelInvoke();
                ShiScrollInit();
                // isFollow must be set before the next Update so the listen-mode reset applies
                // again.
                isFollow = false;
                StopAllCoroutines();
                StartCoroutine(LingDu());
                break;
            case "Btn_Follow":
                AudioManager.AudioManagerDispose();
                CancelInvoke();
                ShiScrollInit();
                isFollow = true;
                StopAllCoroutines();
                FollowDu();
                break;
            case "Btn_Play":
                if (audioSource.isPlaying)
                {
                    audioSource.Pause();
                }
                else
                {
                    // A stopped source at time 0 is treated as never started or finished, so
                    // LingDu restarts and the highlights resync. A paused source keeps its time
                    // and simply resumes.
                    if (audioSource.time == 0)
                    {
                        StopAllCoroutines();
                        StartCoroutine(LingDu());
                    }
                    else
                    {
                        audioSource.Play();
                    }
                }
                break;
        }
    }


    /// <summary>
    /// Returns only minutes and seconds; minutes exclude whole hours. For example, 3725 s gives
    /// h=1, m=2, s=5 and returns "02:05".
    /// </summary>
    String ChangeTime(float time)
    {
        int h = (int)time / 3600;
        int m = ((int)time - h * 3600) / 60;
        int s = ((int)time - h * 3600) % 60;
        string tH, tM, tS;
        if (h < 10)
        {
            tH = "0" + h;
        }
        else
        {
            tH = "" + h;
        }
        if (m < 10)
        {
            tM = "0" + m;
        }
        else
        {
            tM = "" + m;
        }
        if (s < 10)
        {
            tS = "0" + s;
        }
        else
        {
            tS = "" + s;
        }

        return tM + ":" + tS;
    }



    public override void Update()
    {
        base.Update();
        // Nothing is updated until LingDu assigns a clip, which also covers the time before the UI
        // exists.
        if (audioSource.clip == null)
        {
            return;
        }
        if (audioSource.isPlaying)
        {
            // Only playback time counts toward playtime, which drives LingDu's WaitUntil checks.
            playtime += Time.deltaTime;
            Slider.scaleX = (audioSource.time / audioSource.clip.length);
            ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;
            Text_Time.text = ChangeTime(audioSource.time);

        }
        else
        {
            // In listen mode, a stopped source at time 0 resets the bar, play button, time text
            // and highlights. This runs on every such frame, while a paused source with a nonzero
            // time keeps its display.
            if (isFollow == false)
            {
                if (audioSource.time == 0)
                {
                    // contentPane can be gone after Dispose, so the UI fields are not touched
                    // then.
                    if (contentPane == null)
                    {
                        return;
                    }
                    List_Shi.ScrollToView(0);

                    audioSource.time = 0;
                    Slider.scaleX = audioSource.time / audioSource.clip.length;
                    ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;
                    Btn_Play.selected = false;

                    Text_Time.text = "00:00";
                    for (int i = 0; i < List_Shi.numChildren; i++)
                    {
                        List_Shi.GetChildAt(i).asCom.GetChild("Panel_Line").visible = false;
                    }
                }
            }
        }
    }

    public override void OnDisable()
    {
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
