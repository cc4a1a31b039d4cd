/*
 * Shows one page of 30 review units, each with its last-added time, best time and pass mark, masks
 * the units the learner has not unlocked, and on click opens a start screen, a grade-history
 * screen or a wrong-character screen. Start queues the sound and the unit-list request, loads the
 * UI package from a remote bundle on web or from local resources otherwise, and then calls ShowUI.
 * ShowUI parses the reply into jd and builds the list items. On TV builds, AddTVFarme then wires
 * the four direction actions, which move a highlight frame across the items and the two bottom
 * buttons and track the focused item in num. RefreshState reuses the items ShowUI built and
 * rewrites only their time texts, so it must run after ShowUI.
 */
using FairyGUI;
using LitJson;
using System;
using System.Text;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class ReserveUI : FGUI
{
    /// <summary>
    /// Holds the unit items built by ShowUI in Data order. RefreshState and the TV actions address
    /// them by list position, which equals the Data index minus the page start.
    /// </summary>
    private GList List_Com;
    /// <summary>
    /// Parsed unit-list reply shared by ShowUI, AddTVFarme, RefreshState and OnClick. Its Data
    /// array is indexed by absolute unit number, so the page start is added to a list position
    /// before reading it.
    /// </summary>
    JsonData jd = null;
    /// <summary>
    /// Loading overlay created by AddProgressTwo and disposed once RefreshState's download
    /// finishes.
    /// </summary>
    GComponent gcom;
    /// <summary>
    /// List position of the item that holds the TV highlight. The right and left actions keep it
    /// between 0 and the item count minus one.
    /// </summary>
    int num;
    int scrollViewNum = -1;
    bool Init = false;
    public override void Awake()
    {
    }

    public override void Start()
    {
        //添加资源
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "mp3/map1_fxcs.mp3", "");
        // The reply to this request is read back in ShowUI and RefreshState under the key
        // GetUnitList.
        XmlCommand.GetUnitList(loader);

        if (IsWeb)
        {
            //远程资源
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "reserveui.unity3d", "");
            //加载资源并显示UI
            loader.StartDownAssetBundle(() =>
            {
                // The package must be registered before ShowUI creates the ReserveUI component
                // from it, which is why ShowUI runs inside the download callback.
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "reserveui.unity3d", false));
                ShowUI();
            }, true);
        }
        else
        {
            //本地资源
            AddGuiResByLocal("reserveui");
            //加载资源并显示UI
            loader.StartDownAssetBundle(ShowUI, true);
        }
    }
    private void ShowUI()
    {
        //显示UI到屏幕
        AddGuiToScreen("ReserveUI", "ReserveUI");
        AudioManager.PlayAudioEffectA(loader.GetAudio(GlobalData.LibRemote + "mp3/map1_fxcs.mp3", false));
        List_Com = contentPane.GetChild("List_Com").asList;
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_ZhiNengFX").onClick.Add(OnClick);
        // These two buttons get a handler but are hidden, and OnClick only plays a sound for them.
        contentPane.GetChild("Btn_ZhiNengFX").visible = false;
        contentPane.GetChild("Btn_CoustomZi").onClick.Add(OnClick);
        contentPane.GetChild("Btn_CoustomZi").visible = false;
        contentPane.GetChild("Btn_WrongZi").onClick.Add(OnClick);
        // The audio and the unit list were queued in Start, and ShowUI runs only from the download
        // callback, so both are already loaded here.
        jd = JsonMapper.ToObject(loader.GetString("GetUnitList", true));
        List_Com.RemoveChildrenToPool();
        // The page covers Data indices from min to len - 1. Mathf.Ceil(30) is just 30, so Session
        // 2 gives indices 30 through 59.
        int len = GlobalData.Session * (int)Mathf.Ceil(30);
        int min = (GlobalData.Session - 1) * (int)Mathf.Ceil(30);
        // Records the list position of the first item on this page that has no AddTime, so the
        // view opens at the first unit not yet done. It stays -1 when every unit has one.
        int scrollIndex = -1;//跳到多少组的滚动条位置
        // Each pass fills one pooled item from Data[i] with no length check, so the reply must
        // hold at least len entries.
        for (int i = min; i < len; i++)
        {
            GComponent GC = List_Com.AddItemFromPool().asCom;
            if (jd["Data"].ValueAsArray()[i]["AddTime"] != null)
            {
                GC.GetChild("Text_AddTime").asTextField.text = jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString();
            }
            else
            {
                if (scrollIndex == -1)
                {
                    scrollIndex = i - min;
                }
                GC.GetChild("Text_AddTime").asTextField.text ="没有数据";
            }
            if (jd["Data"].ValueAsArray()[i]["YTime"] != null)
            {
                GC.GetChild("Text_Time").asTextField.text = jd["Data"].ValueAsArray()[i]["YTime"] + "秒";
                GC.GetChild("Img_Pass").visible = true;
            }
            else
            {
                GC.GetChild("Text_Time").asTextField.text = "没有数据";
                GC.GetChild("Img_Pass").visible = false;
            }
            // Units open in steps of three learned groups. For LearnZuId 7, floor(7/3) - 1 = 1, so
            // units up to absolute index 1 are open. Below 3 groups the result is negative.
            float lastOpenUnit = Mathf.Floor(GlobalData.LearnZuId / 3f) - 1;
            // Once all characters are learned, every unit is unmasked and clickable, whatever the
            // group count.
            if (GlobalData.ZiAllLearnDone)
            {
                GC.GetChild("Mask").visible = false;
                GC.GetChild("Loader_Img").onClick.Add(OnClick);
                GC.GetChild("Btn_Grade").onClick.Add(OnClick);
            }
            else if (lastOpenUnit < 0)
            {
                GC.GetChild("Mask").visible = true;
                // With fewer than 3 groups only Data index 0 can open, and only if today's task is
                // done on group 1 or the learner is already past group 1.
                if (i == 0 && ((GlobalData.IsTodayTaskDone && GlobalData.LearnZuId == 1) || GlobalData.LearnZuId > 1))
                {
                    GC.GetChild("Mask").visible = false;
                    GC.GetChild("Loader_Img").onClick.Add(OnClick);
                    GC.GetChild("Btn_Grade").onClick.Add(OnClick);
                }
            }
            else
            {
                // Index 0 uses the same rule as the low-group case above, so it does not depend on
                // lastOpenUnit.
                if (i == 0)
                {
                    //学生今天任务完成了，开放第第0关
                    if ((GlobalData.IsTodayTaskDone && GlobalData.LearnZuId == 1) ||GlobalData.LearnZuId>1)
                    {
                        GC.GetChild("Mask").visible = false;
                        GC.GetChild("Loader_Img").onClick.Add(OnClick);
                        GC.GetChild("Btn_Grade").onClick.Add(OnClick);
                    }
                }
                else
                {
                    // i is the absolute index, not the list position. With lastOpenUnit at 1,
                    // index 1 opens and index 2 stays masked. Masked items get no click handlers,
                    // and that is what locks them.
                    if (lastOpenUnit < i)
                    {
                        GC.GetChild("Mask").visible = true;
                    }
                    else if (lastOpenUnit >= i)
                    {
                        GC.GetChild("Mask").visible = false;
                        GC.GetChild("Loader_Img").onClick.Add(OnClick);
                        GC.GetChild("Btn_Grade").onClick.Add(OnClick);
                    }
                }
            }
            
            if (i==0)
            {
                // The hint text follows the unlock rule. Index 1 reads group (1+1)*3 = 6, and
                // LearnZuId 6 gives floor(6/3) - 1 = 1, which opens index 1.
                GC.GetChild("Text_Introduce").asTextField.text = "学习完第" + (i + 1) + "组字打开";
            }
            else
            {
                GC.GetChild("Text_Introduce").asTextField.text = "学习到第" + ((i + 1) * 3) + "组字打开";
            }
            // OnClick and the TV actions find these children by their new names. The image is
            // named by absolute index, and the grade button by the unit's Id from the reply.
            GC.GetChild("Loader_Img").name = "ZP" + i;
            GC.GetChild("Text_Group").asTextField.text = "第" + (i+1) + "单元";
            GC.GetChild("Btn_Grade").name = "Grade" + jd["Data"].ValueAsArray()[i]["Id"];
        }
        // Scrolls to the first unfinished unit, or to the last item when every unit has a time.
        if (scrollIndex!=-1)
        {
            List_Com.ScrollToView(scrollIndex);
        }
        else
        {
            List_Com.ScrollToView(List_Com.numChildren - 1);
        }
        
        // The TV focus starts one past the first unfinished item, clamped to the item count. When
        // scrollIndex is -1, num becomes 0.
        num = scrollIndex+1;
        if (num >List_Com.numChildren)
        {
            num = List_Com.numChildren;
        }
        StartCoroutine(AddTVFarme());
    }
    IEnumerator AddTVFarme()
    {
        // Only TV builds get highlight frames and direction actions. Elsewhere the coroutine ends
        // at once.
        if (!IsTv)
        {
            yield break;
        }
        // Waits until the end of the frame so the items added in ShowUI are in place before frames
        // are attached to them.
        yield return new WaitForEndOfFrame();
        int min = (GlobalData.Session - 1) * (int)Mathf.Ceil(30);
        for (int i = 0; i < List_Com.numChildren; i++)
        {
            // Each item gets one frame on its image and one on its grade button. The names are
            // rebuilt from the absolute index and the reply Id, exactly as ShowUI set them.
            AddFarme(List_Com.GetChildAt(i).asCom.GetChild("ZP" + (i + min)), true, 30, 140);
            AddFarme(List_Com.GetChildAt(i).asCom.GetChild("Grade" + jd["Data"].ValueAsArray()[i + min]["Id"]), true, 20, 140);
        }
        int len = List_Com.numChildren;
        // Right from an image or a grade button moves one item right and stays on the same kind of
        // child, stopping at the last item. Right from Btn_Return moves to Btn_WrongZi.
        RightDownAction = () =>
        {
            if (raycom.name.Substring(0, 2) == "ZP")
            {
                num++;
                if (num >= len)
                {
                    num = len - 1;
                }
                Debug.Log("num:" + num);
                List_Com.ScrollToView(num, true);
                // After scrolling, all frames are rebuilt with the scroll pane's posX taken from
                // the x offset, so the frames stay over the moved items.
                RemoveAllFarme();
                for (int i = 0; i < List_Com.numChildren; i++)
                {
                    AddFarme(List_Com.GetChildAt(i).asCom.GetChild("ZP" + (i + min)), true, 30 - List_Com.scrollPane.posX, 140);
                    AddFarme(List_Com.GetChildAt(i).asCom.GetChild("Grade" + jd["Data"].ValueAsArray()[i + min]["Id"]), true, 20 - List_Com.scrollPane.posX, 140);
                }
                AddFarme(contentPane.GetChild("Btn_WrongZi"), true, 0, 0);
                AddFarme(contentPane.GetChild("Btn_Return"), true, 0, 0);
                ShowFarme(List_Com.GetChildAt(num).asCom.GetChild("ZP" + (num + min)));
            }
            else if (raycom.name.Length >= 5 && raycom.name.Substring(0, 5) == "Grade")
            {
                num++;
                if (num >= len)
                {
                    num = len - 1;
                }
                Debug.Log("num:" + num);
                List_Com.ScrollToView(num, true);
                RemoveAllFarme();
                for (int i = 0; i < List_Com.numChildren; i++)
                {
                    AddFarme(List_Com.GetChildAt(i).asCom.GetChild("ZP" + (i + min)), true, 30 - List_Com.scrollPane.posX, 140);
                    AddFarme(List_Com.GetChildAt(i).asCom.GetChild("Grade" + jd["Data"].ValueAsArray()[i + min]["Id"]), true, 20 - List_Com.scrollPane.posX, 140);
                }
                AddFarme(contentPane.GetChild("Btn_WrongZi"), true, 0, 0);
                AddFarme(contentPane.GetChild("Btn_Return"), true, 0, 0);
                ShowFarme(List_Com.GetChildAt(num).asCom.GetChild("Grade" + jd["Data"].ValueAsArray()[num + min]["Id"]));
            }
            else if (raycom.name == "Btn_Return")
            {
                RemoveAllFarme();
                for (int i = 0; i < List_Com.numChildren; i++)
                {
                    AddFarme(List_Com.GetChildAt(i).asCom.GetChild("ZP" + (i + min)), true, 30 - List_Com.scrollPane.posX, 140);
                    AddFarme(List_Com.GetChildAt(i).asCom.GetChild("Grade" + jd["Data"].ValueAsArray()[i + min]["Id"]), true, 20 - List_Com.scrollPane.posX, 140);
                }
                AddFarme(contentPane.GetChild("Btn_Return"), true, 0, 0);
                AddFarme(contentPane.GetChild("Btn_WrongZi"), false, 0, 0);
                ShowFarme(contentPane.GetChild("Btn_WrongZi"));
            }
        };
        // Left mirrors Right. num drops by one and stops at 0, and Left from Btn_WrongZi moves the
        // highlight to Btn_Return.
        LeftDownAction = () =>
        {
            if (raycom.name.Substring(0, 2) == "ZP")
            {
                num--;
                if (num <= 0)
                {
                    num = 0;
                }
                List_Com.ScrollToView(num, true);
                RemoveAllFarme();
                for (int i = 0; i < List_Com.numChildren; i++)
                {
                    AddFarme(List_Com.GetChildAt(i).asCom.GetChild("ZP" + (i + min)), true, 30 - List_Com.scrollPane.posX, 140);
                    AddFarme(List_Com.GetChildAt(i).asCom.GetChild("Grade" + jd["Data"].ValueAsArray()[i + min]["Id"]), true, 20 - List_Com.scrollPane.posX, 140);
                }
                AddFarme(contentPane.GetChild("Btn_Return"), true, 0, 0);
                AddFarme(contentPane.GetChild("Btn_WrongZi"), false, 0, 0);
                ShowFarme(List_Com.GetChildAt(num).asCom.GetChild("ZP" + (num + min)));
            }
            else if (raycom.name.Length >= 5 && raycom.name.Substring(0, 5) == "Grade")
            {
                num--;
                if (num <= 0)
                {
                    num = 0;
                }
                List_Com.ScrollToView(num, true);
                RemoveAllFarme();
                for (int i = 0; i < List_Com.numChildren; i++)
                {
                    AddFarme(List_Com.GetChildAt(i).asCom.GetChild("ZP" + (i + min)), true, 30 - List_Com.scrollPane.posX, 140);
                    AddFarme(List_Com.GetChildAt(i).asCom.GetChild("Grade" + jd["Data"].ValueAsArray()[i + min]["Id"]), true, 20 - List_Com.scrollPane.posX, 140);
                }
                AddFarme(contentPane.GetChild("Btn_Return"), true, 0, 0);
                AddFarme(contentPane.GetChild("Btn_WrongZi"), false, 0, 0);
                ShowFarme(List_Com.GetChildAt(num).asCom.GetChild("Grade" + jd["Data"].ValueAsArray()[num + min]["Id"]));
            }
            else if (raycom.name == "Btn_WrongZi")
            {
                RemoveAllFarme();
                for (int i = 0; i < List_Com.numChildren; i++)
                {
                    AddFarme(List_Com.GetChildAt(i).asCom.GetChild("ZP" + (i + min)), true, 30 - List_Com.scrollPane.posX, 140);
                    AddFarme(List_Com.GetChildAt(i).asCom.GetChild("Grade" + jd["Data"].ValueAsArray()[i + min]["Id"]), true, 20 - List_Com.scrollPane.posX, 140);
                }
                AddFarme(contentPane.GetChild("Btn_Return"), true, 0, 0);
                AddFarme(contentPane.GetChild("Btn_WrongZi"), false, 0, 0);
                ShowFarme(contentPane.GetChild("Btn_Return"));
            }
        };
        // Down moves from an item's image to its grade button, and from either bottom button to
        // the image of the item at num. num itself is not changed.
        DownDownAction = () =>
        {
            if (raycom.name.Substring(0, 2) == "ZP")
            {
                if (num <= 0)
                {
                    num = 0;
                }
                List_Com.ScrollToView(num, true);
                RemoveAllFarme();
                for (int i = 0; i < List_Com.numChildren; i++)
                {
                    AddFarme(List_Com.GetChildAt(i).asCom.GetChild("ZP" + (i + min)), true, 30 - List_Com.scrollPane.posX, 140);
                    AddFarme(List_Com.GetChildAt(i).asCom.GetChild("Grade" + jd["Data"].ValueAsArray()[i + min]["Id"]), true, 20 - List_Com.scrollPane.posX, 140);
                }
                AddFarme(contentPane.GetChild("Btn_Return"), false, 0, 0);
                AddFarme(contentPane.GetChild("Btn_WrongZi"), false, 0, 0);
                ShowFarme(List_Com.GetChildAt(num).asCom.GetChild("Grade" + jd["Data"].ValueAsArray()[num + min]["Id"]));
            }
            else if (raycom.name == "Btn_Return" || raycom.name == "Btn_WrongZi")
            {
                if (num <= 0)
                {
                    num = 0;
                }
                RemoveAllFarme();
                for (int i = 0; i < List_Com.numChildren; i++)
                {
                    AddFarme(List_Com.GetChildAt(i).asCom.GetChild("ZP" + (i + min)), true, 30 - List_Com.scrollPane.posX, 140);
                    AddFarme(List_Com.GetChildAt(i).asCom.GetChild("Grade" + jd["Data"].ValueAsArray()[i + min]["Id"]), true, 20 - List_Com.scrollPane.posX, 140);
                }
                AddFarme(contentPane.GetChild("Btn_Return"), false, 0, 0);
                AddFarme(contentPane.GetChild("Btn_WrongZi"), false, 0, 0);
                ShowFarme(List_Com.GetChildAt(num).asCom.GetChild("ZP" + (num + min)));
            }
        };
        // Up moves from a grade button back to the same item's image, and from an image up to
        // Btn_Return.
        UpDownAction = () =>
        {
            if (raycom.name.Length >= 5 && raycom.name.Substring(0, 5) == "Grade")
            {
                if (num <= 0)
                {
                    num = 0;
                }
                List_Com.ScrollToView(num, true);
                RemoveAllFarme();
                for (int i = 0; i < List_Com.numChildren; i++)
                {
                    AddFarme(List_Com.GetChildAt(i).asCom.GetChild("ZP" + (i + min)), true, 30 - List_Com.scrollPane.posX, 140);
                    AddFarme(List_Com.GetChildAt(i).asCom.GetChild("Grade" + jd["Data"].ValueAsArray()[i + min]["Id"]), true, 20 - List_Com.scrollPane.posX, 140);
                }
                AddFarme(contentPane.GetChild("Btn_Return"), false, 0, 0);
                AddFarme(contentPane.GetChild("Btn_WrongZi"), false, 0, 0);
                ShowFarme(List_Com.GetChildAt(num).asCom.GetChild("ZP" + (num + min)));
            }
            else if (raycom.name.Substring(0, 2) == "ZP")
            {
                RemoveAllFarme();
                for (int i = 0; i < List_Com.numChildren; i++)
                {
                    AddFarme(List_Com.GetChildAt(i).asCom.GetChild("ZP" + (i + min)), true, 30 - List_Com.scrollPane.posX, 140);
                    AddFarme(List_Com.GetChildAt(i).asCom.GetChild("Grade" + jd["Data"].ValueAsArray()[i + min]["Id"]), true, 20 - List_Com.scrollPane.posX, 140);
                }
                AddFarme(contentPane.GetChild("Btn_Return"), false, 0, 0);
                AddFarme(contentPane.GetChild("Btn_WrongZi"), false, 0, 0);
                ShowFarme(contentPane.GetChild("Btn_Return"));
            }
        };
        // After the bottom buttons get frames, LeftDownAction runs once to lay out all frames and
        // place the first highlight from whatever raycom names. If raycom is an image, num also
        // drops by one.
        AddFarme(contentPane.GetChild("Btn_WrongZi"), true, 0, 0);
        AddFarme(contentPane.GetChild("Btn_Return"), true, 0, 0);
        LeftDownAction();
    }
    /// <summary>
    /// 刷新页面信息
    /// </summary>
    public void RefreshState()
    {
        // Shows the loading overlay, requests the unit list again, and when it arrives removes the
        // overlay and rewrites the time texts and pass marks. Masks, names and click handlers stay
        // as ShowUI set them.
        AddProgressTwo();
        XmlCommand.GetUnitList(loader);
        loader.StartDownAssetBundle(() =>
        {
            if (gcom!=null)
            {
                gcom.Dispose();
            }
            jd = JsonMapper.ToObject(loader.GetString("GetUnitList", true));
            int len = GlobalData.Session * (int)Mathf.Ceil(30);
            int min = (GlobalData.Session - 1) * (int)Mathf.Ceil(30);
            for (int i = min; i < len; i++)
            {
                // Items are reached by list position i - min, so the list must already hold the
                // page ShowUI built for the same Session.
                GComponent GC = List_Com.GetChildAt(i - min).asCom;
                if (jd["Data"].ValueAsArray()[i]["AddTime"] != null)
                {
                    GC.GetChild("Text_AddTime").asTextField.text = jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString();
                }
                else
                {
                    GC.GetChild("Text_AddTime").asTextField.text = "没有数据";
                }
                if (jd["Data"].ValueAsArray()[i]["YTime"] != null)
                {
                    GC.GetChild("Text_Time").asTextField.text = jd["Data"].ValueAsArray()[i]["YTime"] + "秒";
                    GC.GetChild("Img_Pass").visible = true;
                }
                else
                {
                    GC.GetChild("Text_Time").asTextField.text = "没有数据";
                    GC.GetChild("Img_Pass").visible = false;
                }
            }
        }, true);
    }
    private void OnClick(EventContext e)
    {
        // The sender is a child renamed in ShowUI or one of the named buttons. Its name carries
        // either an absolute index or a unit Id.
        GObject gc = (GObject)e.sender;
        string componentName = gc.name;
        Debug.Log(componentName);
        if (componentName.Substring(0, 2) == "ZP")
        {
            //字按钮
            PlayClickSound();
            HideAllFarme();
            // The pane is hidden, not disposed, so the list and its state stay in place while the
            // added component is shown.
            contentPane.visible = false;
            // The regex removes everything except digits and dots, so "ZP31" gives 31. That is the
            // absolute Data index, and its record is passed to the start screen.
            int id = int.Parse(Regex.Replace(componentName, "[^0-9.]+", ""));
            ReserveStartUI RSUI = GlobalData.Instance.gameObject.AddComponent<ReserveStartUI>();
            RSUI.jd = jd["Data"].ValueAsArray()[id];
            RSUI.Num = id;
        }
        else if (componentName.Substring(0, 5) == "Grade")
        {
            PlayClickSound();
            HideAllFarme();
            contentPane.visible = false;
            // For a grade button, "Grade12" gives 12. That is the unit Id from the reply, not a
            // list position.
            int id = int.Parse(Regex.Replace(componentName, "[^0-9.]+", ""));
            MyHistoryGrade myGrade = GlobalData.Instance.gameObject.AddComponent<MyHistoryGrade>();
            myGrade.id = id;
        }
        else
        {
            switch (componentName)
            {
                case "Btn_Return":
                    // Disposing ends this screen. OnDestroy then brings MainUI back.
                    Dispose(true);
                    break;
                case "Btn_ZhiNengFX":
                    PlayClickSound();
                    break;
                case "Btn_CoustomZi":
                    PlayClickSound();
                    break;
                case "Btn_WrongZi":
                    HideAllFarme();
                    contentPane.visible = false;
                    {
                        PlayClickSound();
                        GlobalData.Instance.gameObject.AddComponent<ReserveWrongUI>();
                    }
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// 添加加载条
    /// </summary>
    private void AddProgressTwo()
    {
        // The overlay is sized to the whole pane so it covers the list while RefreshState
        // downloads. gcom keeps it so the callback can dispose it.
        gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        gcom.width = contentPane.width;
        gcom.height = contentPane.height;
        contentPane.AddChild(gcom);
    }
    public override void Update()
    {
        base.Update();
    }



    public override void OnDisable()
    {
    }
    public override void OnDestroy()
    {
        // As this screen closes, MainUI is shown again with its background sound and its highlight
        // frames.
        base.OnDestroy();
        //播放背景MP3
        GlobalData.Instance.GetComponent<MainUI>().PlayBackGround();
        GlobalData.Instance.GetComponent<MainUI>().ShowAllFarme();
        GlobalData.Instance.GetComponent<MainUI>().contentPane.visible = true;
    }
}
