/*
 * Shows a looping list with one row per character group from the WordList response. Each character
 * is colored by learning progress, and the panel has return and skip-setting buttons. Start queues
 * the package together with the WordList request. ShowUI parses the response into jd, and Init
 * binds the list to renderListItem, which fills rows as they scroll into view. RefreshState
 * reloads WordList, rebinds the list and scrolls back near the last rendered row. On TV builds
 * each rendered row restarts a coroutine that sets the up, down and left actions, which move a
 * "Kuang" highlight over the list's first six children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using FairyGUI;
using LitJson;
using UnityEngine;

public class ZiKu : FGUI
{
    private GList List_LineZi;
    /// <summary>
    /// Parsed WordList response; Data holds one entry per list row.
    /// </summary>
    private JsonData jd;
    /// <summary>
    /// Index of the row rendered most recently; RefreshState scrolls back relative to it.
    /// </summary>
    private int Index = 0;
    // Use this for initialization
    public override void Awake()
    {

    }

    public override void Start()
    {
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "settingview.unity3d", "");
            XmlCommand.WordList(loader);
            loader.StartDownAssetBundle(() =>
            {

                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "settingview.unity3d"));
                ShowUI();

            }, true);
        }
        else
        {
            AddGuiResByLocal("settingview");
            XmlCommand.WordList(loader);
            loader.StartDownAssetBundle(ShowUI, true);
        }
    }

    /// <summary>
    /// Waits one frame so the list's children exist, then clears the frames and sets the navigation
    /// actions. The first child gets a frame with alpha 0, and its Kuang box shows the highlight
    /// instead.
    /// </summary>
    IEnumerator AddTVFarme(int index)
    {
        if (!IsTv)
        {
            yield break;
        }

        yield return new WaitForEndOfFrame();

        RemoveAllFarme();

        // Up hides Kuang on children 0 to 5, scrolls up and shows the box on child 4. Because of
        // this the list needs at least six child objects.
        UpDownAction = () =>
         {
             RemoveAllFarme();
             List_LineZi.GetChildAt(0).asCom.GetChild("Kuang").visible = false;
             List_LineZi.GetChildAt(1).asCom.GetChild("Kuang").visible = false;
             List_LineZi.GetChildAt(2).asCom.GetChild("Kuang").visible = false;
             List_LineZi.GetChildAt(3).asCom.GetChild("Kuang").visible = false;
             List_LineZi.GetChildAt(4).asCom.GetChild("Kuang").visible = false;
             List_LineZi.GetChildAt(5).asCom.GetChild("Kuang").visible = false;
             List_LineZi.scrollPane.ScrollUp();
             List_LineZi.GetChildAt(4).asCom.GetChild("Kuang").visible = true;
         };
        DownDownAction = () =>
         {
             // If raycom's parent is not the list, Down only removes the frames and stops without
             // scrolling.
             if (raycom.parent != List_LineZi)
             {
                 RemoveAllFarme();
                 return;
             }
             List_LineZi.GetChildAt(0).asCom.GetChild("Kuang").visible = false;
             List_LineZi.GetChildAt(1).asCom.GetChild("Kuang").visible = false;
             List_LineZi.GetChildAt(2).asCom.GetChild("Kuang").visible = false;
             List_LineZi.GetChildAt(3).asCom.GetChild("Kuang").visible = false;
             List_LineZi.GetChildAt(4).asCom.GetChild("Kuang").visible = false;
             List_LineZi.GetChildAt(5).asCom.GetChild("Kuang").visible = false;
             List_LineZi.scrollPane.ScrollDown();
         };
        // Left moves the frame out of the list onto the return button.
        LeftDownAction = () =>
         {
             RemoveAllFarme();
             AddFarme(contentPane.GetChild("Btn_Return"));
         };


        AddFarme(List_LineZi.GetChildAt(0), true);
        frame.alpha = 0;
        List_LineZi.GetChildAt(0).asCom.GetChild("Kuang").visible = true;

    }

    private void ShowUI()
    {

        AddGuiToScreen("SettingView", "ZiKu");

        jd = JsonMapper.ToObject(loader.GetString("WordList"));

        List_LineZi = contentPane.GetChild("List_LineZi").asList;

        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_TiaoZi").onClick.Add(OnClick);

        Init();

    }

    private void Init()
    {
        // In a virtual, looping list only the visible rows exist as children, and they are reused.
        // renderListItem refills each one from jd, and numItems sets the row count to the length
        // of Data.
        List_LineZi.SetVirtualAndLoop();
        List_LineZi.itemRenderer = renderListItem;
        List_LineZi.numItems = jd["Data"].Count;

        List_LineZi.scrollPane.ScrollLeft();
    }

    public void RefreshState()
    {
        XmlCommand.WordList(loader);
        loader.StartDownAssetBundle(() =>
        {
            jd = JsonMapper.ToObject(loader.GetString("WordList"));
            Init();
            // Scrolls to five rows before Index. When Index is below 5, the list stays where Init
            // left it.
            if (Index >= 5)
            {
                List_LineZi.ScrollToView(Index - 5);
            }
        }, true);
    }

    /// <summary>
    /// A character is black by default. It turns red if everything is learned, if its group's ZuId
    /// is below LearnZuId, or if the ZuId is equal and today's task is done; otherwise it turns
    /// blue when its id appears in TiaoZi. Example: with LearnZuId 4 and the task not done, group 3
    /// shows red and group 4 shows black or blue.
    /// </summary>
    private void renderListItem(int index, GObject obj)
    {
        GComponent item = obj.asCom;

        string ziGroup = jd["Data"].ValueAsArray()[index]["Word"].ValueAsString();
        string ziGroupBianHao = jd["Data"].ValueAsArray()[index]["WordId"].ValueAsString();
        // The i-th '|' segment of Word fills the i-th child of List_Zi and is matched with the
        // i-th segment of WordId. Both strings must have as many segments as the row has children.
        for (int i = 0; i < ziGroup.Split('|').Length; i++)
        {
            GComponent chileItem = item.GetChild("List_Zi").asList.GetChildAt(i).asCom;
            chileItem.GetChild("Text_Zi").asTextField.color = Color.black;
            chileItem.GetChild("Text_Zi").asTextField.text = ziGroup.Split('|')[i];
            if (GlobalData.ZiAllLearnDone)
            {
                chileItem.GetChild("Text_Zi").asTextField.color = Color.red;
            }
            else if (jd["Data"].ValueAsArray()[index]["ZuId"].ValueAsInt() < GlobalData.LearnZuId ||
                (jd["Data"].ValueAsArray()[index]["ZuId"].ValueAsInt() == GlobalData.LearnZuId && GlobalData.IsTodayTaskDone == true))
            {
                chileItem.GetChild("Text_Zi").asTextField.color = Color.red;
            }
            else
            {
                for (int j = 0; j < GlobalData.TiaoZi.Split('|').Length; j++)
                {
                    if (GlobalData.TiaoZi.Split('|')[j] == ziGroupBianHao.Split('|')[i])
                    {
                        chileItem.GetChild("Text_Zi").asTextField.color = Color.blue;
                    }
                }
            }
        }
        item.GetChild("Text_Group").asTextField.text = "第" + jd["Data"][index]["ZuId"].ValueAsInt() + "组";
        item.GetChild("Text_ShiName").asTextField.text = jd["Data"][index]["ShiCiName"].ValueAsString();
        item.GetChild("Text_ZuoZhe").asTextField.text = jd["Data"][index]["Zuozhe"].ValueAsString();
        (item.GetChild("Loader_Shi").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "tangshi/pic/" + (index + 1) + "_2.png");
        // The row is named "Zi" plus its ZuId so that OnClick can recover the group number.
        item.name = "Zi" + jd["Data"][index]["ZuId"].ValueAsInt();

        item.onClick.Add(OnClick);
        Index = index;

        Debug.Log(index);
        StartCoroutine(AddTVFarme(index));

    }

    private void OnClick(EventContext e)
    {
        string objName = (e.sender as GObject).name;
        Debug.Log(objName);
        if (objName.Substring(0, 2) == "Zi")
        {
            // Everything except digits and dots is stripped, so "Zi12" becomes 12. The value is
            // only logged.
            int index = int.Parse(Regex.Replace(objName, "[^0-9.]+", ""));
            Debug.Log(index);
        }
        else if (objName == "Btn_Return")
        {
            // The panel is disposed first, and MainUI is restored only if that component is
            // present.
            Dispose(true);
            if (GlobalData.Instance.GetComponent<MainUI>())
            {
                GlobalData.Instance.GetComponent<MainUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<MainUI>().contentPane.visible = true;
                GlobalData.Instance.GetComponent<MainUI>().PlayBackGround();
            }
        }
        else if (objName == "Btn_TiaoZi")
        {
            PlayClickSound();
            // Opens the skip-setting screen by adding a TiaoZiSetting component to the global
            // object.
            GlobalData.Instance.gameObject.AddComponent<TiaoZiSetting>();
        }

    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    public override void OnDisable()
    {

    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
