/*
 * Fetches learning progress and the current settings from the server, shows a panel of option
 * buttons that reflects those settings, and uploads every change the user makes. Start queues the
 * LearnWords and GetSetting requests on the same loader as the UI package, so ShowUI runs once all
 * of them have arrived. ShowUI wires the buttons to OnClick and calls Init, which parses both
 * responses into GlobalData and selects one button per group. OnClick moves the selection within a
 * group, collects the digit of each selected button in child order, and sends UpdateSetting.
 * UpLoadSettingDone then requests both responses again and reruns Init, while the gcom overlay
 * covers the panel.
 */
using FairyGUI;
using LitJson;
using System;
using UnityEngine;

public class XueXiCanShuSetting : FGUI
{

    /// <summary>
    /// Progress overlay that covers the panel while an upload or a reload is pending; Init disposes
    /// it, so it disappears once fresh data has been applied.
    /// </summary>
    private GComponent gcom;

    public override void Awake()
    {
    }

    // Use this for initialization
    public override void Start()
    {
        // Both requests are queued before the download starts, so Init can read their responses by
        // the names "LearnWords" and "GetSetting".
        XmlCommand.LearnWords(loader);
        XmlCommand.GetSetting(loader);

        if (IsWeb)
        {
            // In web builds the package bundle is queued under its URL and read back with that
            // same URL as the key before the UI is built.
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "xuexicanshusetting.unity3d", "");
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "xuexicanshusetting.unity3d"));
                ShowUI();
            }, true);
        }
        else
        {
            // Outside web builds the package comes from local resources, and the same loader run
            // still delivers the two queued requests before ShowUI.
            AddGuiResByLocal("xuexicanshusetting");
            loader.StartDownAssetBundle(ShowUI, true);
        }
    }

    private void ShowUI()
    {


        AddGuiToScreen("XueXiCanShuSetting", "XueXiCanShuSetting");

        contentPane.GetChild("Btn_Close").onClick.Add(OnClick);
        // Each button child gets OnClick, and OnClick tells the settings groups apart by the
        // button's name.
        for (int i = 0; i < contentPane.numChildren; i++)
        {
            if (contentPane.GetChildAt(i).asButton != null)
            {
                contentPane.GetChildAt(i).onClick.Add(OnClick);
            }
        }

        // Init must run after the package is on screen, because it looks up contentPane children
        // by name.
        Init();

        // Gives every button child a frame through AddFarme.
        AddTVFarme();
    }

    private void AddTVFarme()
    {
        for (int i = 0; i < contentPane.numChildren; i++)
        {
            if (contentPane.GetChildAt(i).asButton != null)
            {
                AddFarme(contentPane.GetChildAt(i));
            }
        }
    }

    private void Init()
    {
        // Removes any overlay left by an upload or reload; on the first call gcom is null and this
        // step is skipped.
        if (gcom != null)
        {
            gcom.Dispose();
        }

        JsonData jdLearnWords = JsonMapper.ToObject(loader.GetString("LearnWords"));
        // When Msg equals the fixed message text, every character counts as learned and the count
        // is set to 6; otherwise the group id, the today flag and the count are read from Data.
        if (jdLearnWords["Msg"].ValueAsString() == "字已经学完！")
        {
            GlobalData.ZiAllLearnDone = true;
            GlobalData.LearnZiCount = 6;
        }
        else
        {
            GlobalData.ZiAllLearnDone = false;
            GlobalData.LearnZuId = jdLearnWords["Data"]["ZuId"].ValueAsInt();
            GlobalData.IsTodayTaskDone = jdLearnWords["Data"]["IsTodayTask"].ValueAsBoolean();
            // The count is the number of '|'-separated ids. For example "12|13|14" gives 3, and an
            // empty string still gives 1.
            GlobalData.LearnZiCount = jdLearnWords["Data"]["WordId"].ValueAsString().Split('|').Length;

        }
        GlobalData.LearnJson = jdLearnWords;
        JsonData jd = JsonMapper.ToObject(loader.GetString("GetSetting"));
        GlobalData.PinYinSwitch = jd["Data"]["PinYin"].ValueAsBoolean();
        GlobalData.PinDuSwitch = jd["Data"]["PinDu"].ValueAsBoolean();
        GlobalData.IsPlayBackMusic = jd["Data"]["YingYue"].ValueAsBoolean();
        // TimeManage 1 gives LearnTime 20 and 2 gives 30; any other value gives 999999.
        if (jd["Data"]["TimeManage"].ValueAsInt() == 1)
        {
            GlobalData.LearnTime = 20;
        }
        else if (jd["Data"]["TimeManage"].ValueAsInt() == 2)
        {
            GlobalData.LearnTime = 30;
        }
        else
        {
            GlobalData.LearnTime = 999999;
        }
        // Only DayGroup values 1 and 2 change anything; any other value leaves the three flags and
        // both buttons as they were.
        if (jd["Data"]["DayGroup"].ValueAsInt() == 1)
        {
            GlobalData.DayGroup1 = true;
            GlobalData.DayGroup2 = false;
            GlobalData.DayGroup3 = false;
            // The selected button is also made untouchable, so clicking the active option again
            // does nothing; OnClick makes the buttons touchable again when another option is
            // chosen.
            contentPane.GetChild("Btn_ZUSwitch1").asButton.selected = true;
            contentPane.GetChild("Btn_ZUSwitch1").asButton.touchable = false;
            contentPane.GetChild("Btn_ZUSwitch2").asButton.selected = false;
        }
        else if (jd["Data"]["DayGroup"].ValueAsInt() == 2)
        {
            GlobalData.DayGroup1 = false;
            GlobalData.DayGroup2 = true;
            GlobalData.DayGroup3 = false;
            contentPane.GetChild("Btn_ZUSwitch2").asButton.selected = true;
            contentPane.GetChild("Btn_ZUSwitch2").asButton.touchable = false;
            contentPane.GetChild("Btn_ZUSwitch1").asButton.selected = false;
        }

        // The three time buttons mirror TimeManage in the same way as LearnTime above, and any
        // value other than 1 or 2 selects button 3.
        if (jd["Data"]["TimeManage"].ValueAsInt() == 1)
        {
            contentPane.GetChild("Btn_TimeSwitch1").asButton.selected = true;
            contentPane.GetChild("Btn_TimeSwitch1").asButton.touchable = false;
            contentPane.GetChild("Btn_TimeSwitch2").asButton.selected = false;
            contentPane.GetChild("Btn_TimeSwitch3").asButton.selected = false;
        }
        else if (jd["Data"]["TimeManage"].ValueAsInt() == 2)
        {
            contentPane.GetChild("Btn_TimeSwitch2").asButton.selected = true;
            contentPane.GetChild("Btn_TimeSwitch2").asButton.touchable = false;
            contentPane.GetChild("Btn_TimeSwitch1").asButton.selected = false;
        }
        else
        {
            contentPane.GetChild("Btn_TimeSwitch3").asButton.selected = true;
            contentPane.GetChild("Btn_TimeSwitch3").asButton.touchable = false;
            contentPane.GetChild("Btn_TimeSwitch1").asButton.selected = false;
            contentPane.GetChild("Btn_TimeSwitch2").asButton.selected = false;
        }

        // True selects button 1 and false selects button 2; PinYin, FuXi and YingYue below follow
        // the same pattern.
        if (jd["Data"]["PinDu"].ValueAsBoolean())
        {
            contentPane.GetChild("Btn_PDSwitch1").asButton.selected = true;
            contentPane.GetChild("Btn_PDSwitch1").asButton.touchable = false;
            contentPane.GetChild("Btn_PDSwitch2").asButton.selected = false;
        }
        else
        {
            contentPane.GetChild("Btn_PDSwitch2").asButton.selected = true;
            contentPane.GetChild("Btn_PDSwitch2").asButton.touchable = false;
            contentPane.GetChild("Btn_PDSwitch1").asButton.selected = false;
        }

        if (jd["Data"]["PinYin"].ValueAsBoolean())
        {
            contentPane.GetChild("Btn_PYSwitch1").asButton.selected = true;
            contentPane.GetChild("Btn_PYSwitch1").asButton.touchable = false;
            contentPane.GetChild("Btn_PYSwitch2").asButton.selected = false;
        }
        else
        {
            contentPane.GetChild("Btn_PYSwitch2").asButton.selected = true;
            contentPane.GetChild("Btn_PYSwitch2").asButton.touchable = false;
            contentPane.GetChild("Btn_PYSwitch1").asButton.selected = false;
        }

        // DaoDu is read as an int: 1 selects TSSwitch1 and any other value selects TSSwitch2.
        if (jd["Data"]["DaoDu"].ValueAsInt() == 1)
        {
            contentPane.GetChild("Btn_TSSwitch1").asButton.selected = true;
            contentPane.GetChild("Btn_TSSwitch1").asButton.touchable = false;
            contentPane.GetChild("Btn_TSSwitch2").asButton.selected = false;
        }
        else
        {
            contentPane.GetChild("Btn_TSSwitch2").asButton.selected = true;
            contentPane.GetChild("Btn_TSSwitch2").asButton.touchable = false;
            contentPane.GetChild("Btn_TSSwitch1").asButton.selected = false;
        }

        if (jd["Data"]["FuXi"].ValueAsBoolean())
        {
            contentPane.GetChild("Btn_FXSwitch1").asButton.selected = true;
            contentPane.GetChild("Btn_FXSwitch1").asButton.touchable = false;
            contentPane.GetChild("Btn_FXSwitch2").asButton.selected = false;
        }
        else
        {
            contentPane.GetChild("Btn_FXSwitch2").asButton.selected = true;
            contentPane.GetChild("Btn_FXSwitch2").asButton.touchable = false;
            contentPane.GetChild("Btn_FXSwitch1").asButton.selected = false;
        }

        if (jd["Data"]["YingYue"].ValueAsBoolean())
        {
            contentPane.GetChild("Btn_BgSwitch1").asButton.selected = true;
            contentPane.GetChild("Btn_BgSwitch1").asButton.touchable = false;
            contentPane.GetChild("Btn_BgSwitch2").asButton.selected = false;
        }
        else
        {
            contentPane.GetChild("Btn_BgSwitch2").asButton.selected = true;
            contentPane.GetChild("Btn_BgSwitch2").asButton.touchable = false;
            contentPane.GetChild("Btn_BgSwitch1").asButton.selected = false;
        }


    }

    /// <summary>
    /// A click on a group button moves that group's selection and triggers an upload of all
    /// settings; Btn_Close disposes the panel.
    /// </summary>
    private void OnClick(EventContext e)
    {
        string objName = (e.sender as GObject).name;
        Debug.Log(objName);

        int index = -1;

        // The name without its last character identifies the group, and the last character is the
        // option number. For example, "Btn_TimeSwitch2" gives the prefix "Btn_TimeSwitch" and
        // index 2.
        if (objName.Substring(0, objName.Length - 1) == "Btn_ZUSwitch")
        {
            index = int.Parse(objName.Substring(objName.Length - 1, 1));
            // Every option in the group is cleared and unlocked first, so afterwards exactly the
            // clicked one is selected and locked.
            for (int i = 1; i < 3; i++)
            {
                contentPane.GetChild("Btn_ZUSwitch" + i).asButton.selected = false;
                contentPane.GetChild("Btn_ZUSwitch" + i).asButton.touchable = true;
            }

            contentPane.GetChild("Btn_ZUSwitch" + index).asButton.selected = true;
            contentPane.GetChild("Btn_ZUSwitch" + index).asButton.touchable = false;
        }
        else if (objName.Substring(0, objName.Length - 1) == "Btn_TimeSwitch")
        {
            index = int.Parse(objName.Substring(objName.Length - 1, 1));
            // The time group has three options, so this loop runs to i < 4 where the other groups
            // stop at 3.
            for (int i = 1; i < 4; i++)
            {
                contentPane.GetChild("Btn_TimeSwitch" + i).asButton.selected = false;
                contentPane.GetChild("Btn_TimeSwitch" + i).asButton.touchable = true;
            }

            contentPane.GetChild("Btn_TimeSwitch" + index).asButton.selected = true;
            contentPane.GetChild("Btn_TimeSwitch" + index).asButton.touchable = false;
        }
        else if (objName.Substring(0, objName.Length - 1) == "Btn_PDSwitch")
        {
            index = int.Parse(objName.Substring(objName.Length - 1, 1));
            for (int i = 1; i < 3; i++)
            {
                contentPane.GetChild("Btn_PDSwitch" + i).asButton.selected = false;
                contentPane.GetChild("Btn_PDSwitch" + i).asButton.touchable = true;
            }

            contentPane.GetChild("Btn_PDSwitch" + index).asButton.selected = true;
            contentPane.GetChild("Btn_PDSwitch" + index).asButton.touchable = false;
        }
        else if (objName.Substring(0, objName.Length - 1) == "Btn_PYSwitch")
        {
            index = int.Parse(objName.Substring(objName.Length - 1, 1));
            for (int i = 1; i < 3; i++)
            {
                contentPane.GetChild("Btn_PYSwitch" + i).asButton.selected = false;
                contentPane.GetChild("Btn_PYSwitch" + i).asButton.touchable = true;
            }

            contentPane.GetChild("Btn_PYSwitch" + index).asButton.selected = true;
            contentPane.GetChild("Btn_PYSwitch" + index).asButton.touchable = false;
        }
        else if (objName.Substring(0, objName.Length - 1) == "Btn_DDSWitch")
        {
            index = int.Parse(objName.Substring(objName.Length - 1, 1));
            for (int i = 1; i < 3; i++)
            {
                contentPane.GetChild("Btn_DDSWitch" + i).asButton.selected = false;
                contentPane.GetChild("Btn_DDSWitch" + i).asButton.touchable = true;
            }

            contentPane.GetChild("Btn_DDSWitch" + index).asButton.selected = true;
            contentPane.GetChild("Btn_DDSWitch" + index).asButton.touchable = false;
        }
        else if (objName.Substring(0, objName.Length - 1) == "Btn_TSSwitch")
        {
            index = int.Parse(objName.Substring(objName.Length - 1, 1));
            for (int i = 1; i < 3; i++)
            {
                contentPane.GetChild("Btn_TSSwitch" + i).asButton.selected = false;
                contentPane.GetChild("Btn_TSSwitch" + i).asButton.touchable = true;
            }

            contentPane.GetChild("Btn_TSSwitch" + index).asButton.selected = true;
            contentPane.GetChild("Btn_TSSwitch" + index).asButton.touchable = false;
        }
        else if (objName.Substring(0, objName.Length - 1) == "Btn_FXSwitch")
        {
            index = int.Parse(objName.Substring(objName.Length - 1, 1));
            for (int i = 1; i < 3; i++)
            {
                contentPane.GetChild("Btn_FXSwitch" + i).asButton.selected = false;
                contentPane.GetChild("Btn_FXSwitch" + i).asButton.touchable = true;
            }

            contentPane.GetChild("Btn_FXSwitch" + index).asButton.selected = true;
            contentPane.GetChild("Btn_FXSwitch" + index).asButton.touchable = false;
        }
        else if (objName.Substring(0, objName.Length - 1) == "Btn_BgSwitch")
        {
            index = int.Parse(objName.Substring(objName.Length - 1, 1));
            for (int i = 1; i < 3; i++)
            {
                contentPane.GetChild("Btn_BgSwitch" + i).asButton.selected = false;
                contentPane.GetChild("Btn_BgSwitch" + i).asButton.touchable = true;
            }

            contentPane.GetChild("Btn_BgSwitch" + index).asButton.selected = true;
            contentPane.GetChild("Btn_BgSwitch" + index).asButton.touchable = false;
        }

        // These defaults are sent for any setting that no selected button overrides.
        int n = -1;
        int DayGroup = 0;
        int Model = 0;
        int TimeManage = 0;
        bool PinDu = true;
        bool PinYin = true;
        bool DianDu = true;
        int DaoDu = 0;
        int x = 0;
        bool FuXi = false;
        bool YingYue = true;
        // index stays -1 for Btn_Close and for any button outside the known groups, so those
        // clicks send no upload.
        if (index != -1)
        {
            // Children are scanned in order, and the n-th selected button (counting from 0)
            // becomes one setting: 0 DayGroup, 1 TimeManage, 2 PinDu, 3 PinYin, 4 DaoDu, 5 FuXi, 6
            // YingYue. The groups must therefore sit in this child order, each with one selected
            // button, or the values shift into the wrong settings.
            for (int i = 0; i < contentPane.numChildren; i++)
            {
                if (contentPane.GetChildAt(i).asButton != null && contentPane.GetChildAt(i).asButton.selected)
                {
                    PlayClickSound();
                    Debug.Log(contentPane.GetChildAt(i).asButton.name);
                    // x is the last character of the selected button's name. For the boolean
                    // settings, 1 means true and any other digit means false.
                    x = int.Parse(contentPane.GetChildAt(i).asButton.name.Substring(contentPane.GetChildAt(i).asButton.name.Length - 1, 1));
                    Debug.Log(x);
                    n++;
                    switch (n)
                    {
                        case 0: DayGroup = x; break;
                        case 1: TimeManage = x; break;
                        case 2:
                            if (x == 1)
                            {
                                PinDu = true;
                            }
                            else
                            {
                                PinDu = false;
                            }
                            break;
                        case 3:
                            if (x == 1)
                            {
                                PinYin = true;
                            }
                            else
                            {
                                PinYin = false;
                            }
                            break;
                        case 4: DaoDu = x; break;
                        case 5:
                            if (x == 1)
                            {
                                FuXi = true;
                            }
                            else
                            {
                                FuXi = false;
                            }
                            break;
                        case 6:
                            if (x == 1)
                            {
                                YingYue = true;
                            }
                            else
                            {
                                YingYue = false;
                            }
                            break;
                    }
                }
            }

            // The overlay is added before the request and stays until UpLoadSettingDone disposes
            // it.
            gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
            contentPane.AddChild(gcom);
            gcom.width = contentPane.width;
            gcom.height = contentPane.height;

            Debug.Log(FuXi);
            Debug.Log(YingYue);

            // No case above assigns Model or DianDu, so they are sent with their initial values, 0
            // and true.
            XmlCommand.UpdateSetting(DayGroup, Model, TimeManage, PinDu, PinYin, DianDu, DaoDu, FuXi, YingYue, loader);
            // UpLoadSettingDone runs when this request has finished.
            loader.StartDownAssetBundle(UpLoadSettingDone, false);
        }

        if (objName == "Btn_Close")
        {
            Dispose(false);
        }
    }

    /// <summary>
    /// Drops the upload overlay and requests LearnWords and GetSetting again. When they arrive,
    /// Init rebuilds GlobalData and the button states from the server's answer.
    /// </summary>
    private void UpLoadSettingDone()
    {
        gcom.Dispose();
        Debug.Log(loader.GetString("UpdateSetting"));
        XmlCommand.LearnWords(loader);
        XmlCommand.GetSetting(loader);
        loader.StartDownAssetBundle(Init, false);

        // A new overlay covers the reload, and Init disposes it through gcom when it runs.
        gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        contentPane.AddChild(gcom);
        gcom.width = contentPane.width;
        gcom.height = contentPane.height;
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    public override void OnDisable()
    {

    }

    /// <summary>
    /// On destroy, MainUI's state is switched back and the SettingView panel and its frames are
    /// shown again.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        
        GlobalData.Instance.GetComponent<MainUI>().ChangeState(false);
        GlobalData.Instance.gameObject.GetComponent<SettingView>().ShowAllFarme();
        GlobalData.Instance.gameObject.GetComponent<SettingView>().contentPane.visible = true;
    }
}
