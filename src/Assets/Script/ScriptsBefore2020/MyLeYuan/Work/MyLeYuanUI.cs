/*
 * Shows a paged list of the user's works filtered by a category code, fetching each page as JSON
 * and rebuilding the list from it. Start asks XmlCommand.GetMyWorks for page 1 with the current
 * category, loads the UI package from the web server or locally, and the completion callback runs
 * ShowUI, which wires the buttons and calls RefreshUI. RefreshUI reads the "GetMyWorks" string
 * back from the shared loader, fills the counters, page label and list, and schedules the focus
 * frames. OnClick handles list items, paging and category tabs; every page or tab change requests
 * new data and reruns RefreshUI. OnDestroy re-shows one parent screen found on the GlobalData
 * object.
 */
using UnityEngine;
using System.Collections;
using FairyGUI;
using System.Collections.Generic;
using LitJson;
using System.Text.RegularExpressions;
public class MyLeYuanWork : FGUI
{
    /// <summary>
    /// Page requested by Start only; CurrentPage carries the page number after that.
    /// </summary>
    private int pageindex = 1;
    private int CurrentPage = 1;//当前页

    private JsonData jd;//json数据
    private GList List_Work; //作品列表

    private int totalPage;//总页数

    private GButton Btn_Last;
    private GButton Btn_Next;
    private GTextField Text_Page;
    private GTextField Text_ZPCount;
    private GTextField Text_ZanCount;
    private GButton Btn_MyWork;
    private GButton SelectBtn;


    /// <summary>
    /// Category code sent with every GetMyWorks request. The tab handlers set 0 for Btn_TangShi, 1
    /// for Btn_TongYao, 2 for Btn_ErGe, 3 for Btn_RaoKouLing and 4 for Btn_MyWork, which is why
    /// ShowUI preselects Btn_MyWork.
    /// </summary>
    private int zuclass = 4;
    /// <summary>
    /// Loading overlay created by AddProgressTwo when a tab is switched; RefreshUI disposes it once
    /// the new data has arrived.
    /// </summary>
    private GComponent gcom;
    public override void Awake()
    {
    }
    // Use this for initialization
    public override void Start()
    {
        // The data request is made on the same loader before the download starts, and RefreshUI
        // later reads the "GetMyWorks" string from that loader once the completion callback has
        // run ShowUI.
        XmlCommand.GetMyWorks(pageindex, zuclass, loader);
        if (IsWeb)
        {
            // On the web build the package arrives as an asset bundle, and it must be registered
            // with UIPackage before ShowUI can build the screen from it.
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "myleyuanwork.unity3d", "");
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "myleyuanwork.unity3d"));
                ShowUI();
            }, true);
        }
        else
        {
            AddGuiResByLocal("myleyuanwork");
            loader.StartDownAssetBundle(ShowUI, true);
        }
    }

    private void ShowUI()
    {
        AddGuiToScreen("MyLeYuanWork", "MyLeYuanWork");

        Btn_MyWork = contentPane.GetChild("Btn_MyWork").asButton;
        // The MyWork tab starts selected and non-touchable to match the starting zuclass of 4. The
        // tab handlers keep this rule: the active tab cannot be clicked again.
        Btn_MyWork.selected = true;
        Btn_MyWork.touchable = false;
        SelectBtn = Btn_MyWork;

        Btn_Last = contentPane.GetChild("Btn_Last").asButton;
        Btn_Next = contentPane.GetChild("Btn_Next").asButton;
        Btn_Last.onClick.Add(OnClick);
        Btn_Next.onClick.Add(OnClick);
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_MyWork").onClick.Add(OnClick);
        contentPane.GetChild("Btn_ErGe").onClick.Add(OnClick);
        contentPane.GetChild("Btn_TongYao").onClick.Add(OnClick);
        contentPane.GetChild("Btn_RaoKouLing").onClick.Add(OnClick);
        contentPane.GetChild("Btn_TangShi").onClick.Add(OnClick);
        // Both paging buttons start hidden; RefreshUI shows Btn_Next when there is more than one
        // page.
        Btn_Last.visible = false;
        Btn_Next.visible = false;

        RefreshUI();
    }

    private void RefreshUI()
    {
        // Removes the loading overlay that a tab switch put up, now that the new page has arrived.
        if (gcom!=null)
        {
            gcom.Dispose();
        }
        jd = JsonMapper.ToObject(loader.GetString("GetMyWorks"));
        Text_Page = contentPane.GetChild("Text_Page").asTextField;

        Text_ZPCount = contentPane.GetChild("Text_ZPCount").asTextField;
        Text_ZPCount.text = jd["Data"]["total"].ValueAsInt().ToString();

        Text_ZanCount = contentPane.GetChild("Text_ZanCount").asTextField;
        Text_ZanCount.text = jd["Data"]["zan"].ValueAsInt().ToString();
        contentPane.GetChild("Text_WeiXinZanCount").asTextField.text = jd["Data"]["wxzan"].ValueAsInt().ToString();

        // The page count is total divided by 12, rounded up. For example, 25 works give ceil(2.08)
        // = 3 pages, while 0 works give 0 pages, which is forced to 1 so the label reads 1/1.
        totalPage = (int)Mathf.Ceil(jd["Data"]["total"].ValueAsInt() / 12f);
        if (totalPage == 0)
        {
            totalPage = 1;
        }
        // This only ever turns Btn_Next on. Hiding it is left to the Btn_Next handler on the last
        // page and to the tab handlers.
        if (CurrentPage < totalPage)
        {
            Btn_Next.visible = true;
        }

        Text_Page.text = CurrentPage + "/" + totalPage;

        List_Work = contentPane.GetChild("List_Work").asList;
        // Items go back to the pool and are reused, so every field of an item, including the badge
        // and head picture below, is set again for the new data.
        List_Work.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"]["item"].Count; i++)
        {
            GComponent gc = List_Work.AddItemFromPool().asCom;
            // The index in the name is how OnClick finds this work again: item 7 is named ZP7 and
            // maps back to jd item 7.
            gc.name = "ZP" + i;
            gc.GetChild("Text_ShiName").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["biaoti"].ValueAsString();
            gc.GetChild("Text_Zan").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["Zan"].ValueAsInt().ToString();
            gc.GetChild("Text_HaoPing").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["GoodRate"].ValueAsInt().ToString();
            // The badge is hidden first so a reused item never keeps an earlier one. It is shown
            // only when the work has IsLingDu set to true.
            gc.GetChild("Img_LingDu").visible = false;
            if (jd["Data"]["item"].ValueAsArray()[i]["IsLingDu"]!=null)
            {
                if (jd["Data"]["item"].ValueAsArray()[i]["IsLingDu"].ValueAsBoolean())
                {
                    gc.GetChild("Img_LingDu").visible = true;
                }
                else
                {
                    gc.GetChild("Img_LingDu").visible = false;
                }
            }
            // Clearing the texture stops a pooled item from showing the previous work's picture
            // while the new one loads. The new URL is built from the work's ZuId.
            gc.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader.texture = null;
            (gc.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "tangshi/pic/" + jd["Data"]["item"].ValueAsArray()[i]["ZuId"] + "_2.png");
            gc.onClick.Add(OnClick);
        }
        StartCoroutine(AddTVFarme());
    }

    /// <summary>
    /// Replaces the focus frames for the rebuilt screen. It removes the old frames, then waits for
    /// the end of the frame so the new list items have been through one frame. After that it frames
    /// each list item, passing true, 0 and -60, and then the paging, tab and return buttons.
    /// </summary>
    IEnumerator AddTVFarme()
    {
        RemoveAllFarme();
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < List_Work.numChildren; i++)
        {
            AddFarme(List_Work.GetChildAt(i), true,0f,-60f);
        }
        AddFarme(Btn_Last);
        AddFarme(Btn_Next);
        AddFarme(contentPane.GetChild("Btn_TongYao"));
        AddFarme(contentPane.GetChild("Btn_RaoKouLing"));
        AddFarme(contentPane.GetChild("Btn_ErGe"));
        AddFarme(contentPane.GetChild("Btn_TangShi"));
        AddFarme(contentPane.GetChild("Btn_Return"));
    }

    private void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;

        Debug.Log(name);
        // List items are recognised by the ZP prefix. Every other sender registered here has a
        // name of at least two characters, which Substring(0, 2) requires.
        if (name.Substring(0,2)== "ZP")
        {
            HideAllFarme();
            // Strips everything except digits and dots, so ZP3 becomes 3, the index into the item
            // array.
            int id = int.Parse(Regex.Replace(name, @"[^0-9.]+", ""));

            // ZuId picks the viewer. A ZuId of 600 or below opens MyWork. Above 600 opens
            // MyWorkTwo with Type 2 for 601 to 700, Type 1 for 701 to 800 and Type 3 for 801 to
            // 900, so ZuId 750 gives Type 1. Above 900, MyWorkTwo is added without a Type being
            // set here.
            if (jd["Data"]["item"].ValueAsArray()[id]["ZuId"].ValueAsInt()>600)
            {
                MyWorkTwo comWork = GlobalData.Instance.gameObject.AddComponent<MyWorkTwo>();
                comWork.ZPObj = jd["Data"]["item"].ValueAsArray()[id];
                if (jd["Data"]["item"].ValueAsArray()[id]["ZuId"].ValueAsInt() >= 601 && jd["Data"]["item"].ValueAsArray()[id]["ZuId"].ValueAsInt() <= 700)
                {
                    comWork.Type = 2;
                }
                else if (jd["Data"]["item"].ValueAsArray()[id]["ZuId"].ValueAsInt() >= 701 && jd["Data"]["item"].ValueAsArray()[id]["ZuId"].ValueAsInt() <= 800)
                {
                    comWork.Type = 1;
                }
                else if (jd["Data"]["item"].ValueAsArray()[id]["ZuId"].ValueAsInt() >= 801 && jd["Data"]["item"].ValueAsArray()[id]["ZuId"].ValueAsInt() <= 900)
                {
                    comWork.Type = 3;
                }
            }
            else
            {
                MyWork comWork = GlobalData.Instance.gameObject.AddComponent<MyWork>();
                comWork.ZPObj = jd["Data"]["item"].ValueAsArray()[id];
            }            
            return;
        }

        switch (name)
        {
            case "Btn_Last"://上一页
                // Btn_Last is visible only from page 2 onwards, so the page cannot drop below 1;
                // the button hides again on reaching page 1.
                CurrentPage--;
                Text_Page.text = "" + CurrentPage + "/" + totalPage;
                if (CurrentPage == 1)
                {
                    Btn_Last.visible = false;
                }
                Btn_Next.visible = true;
                // Each page change fetches that page, and the loader callback rebuilds the list
                // through RefreshUI.
                XmlCommand.GetMyWorks(CurrentPage, zuclass, loader);
                loader.StartDownAssetBundle(() => RefreshUI(), false); break;
            case "Btn_Next"://下一页
                // Btn_Next hides once the new page reaches the totalPage from the last response.
                CurrentPage++;
                Text_Page.text = "" + CurrentPage + "/" + totalPage;
                if (CurrentPage >= totalPage)
                {
                    Btn_Next.visible = false;
                }
                Btn_Last.visible = true;

                XmlCommand.GetMyWorks(CurrentPage, zuclass, loader);
                loader.StartDownAssetBundle(() => RefreshUI(), false); break;
            case "Btn_Return":
                Dispose(false);
                break;
            case "Btn_TangShi":
                // Every tab case follows the same steps: set the category code, release the
                // previous tab and lock the new one, hide both paging buttons, restart at page 1
                // and show the loading overlay. The fetch and rebuild come last. The order of the
                // overlay and paging steps differs between cases.
                zuclass = 0;
                if (SelectBtn != null)
                {
                    SelectBtn.selected = false;
                    SelectBtn.touchable = true;
                }
                SelectBtn = (e.sender as GButton);
                SelectBtn.selected = true;
                SelectBtn.touchable = false;
                Btn_Last.visible = false;
                Btn_Next.visible = false;
                CurrentPage = 1;
                AddProgressTwo();

                XmlCommand.GetMyWorks(CurrentPage, zuclass, loader);
                loader.StartDownAssetBundle(() => RefreshUI(), false);
                break;
            case "Btn_MyWork":
                zuclass = 4;
                if (SelectBtn != null)
                {
                    SelectBtn.selected = false;
                    SelectBtn.touchable = true;
                }
                SelectBtn = (e.sender as GButton);
                SelectBtn.selected = true;
                SelectBtn.touchable = false;
                AddProgressTwo();

                Btn_Last.visible = false;
                Btn_Next.visible = false;
                CurrentPage = 1;
                XmlCommand.GetMyWorks(CurrentPage, zuclass, loader);
                loader.StartDownAssetBundle(() => RefreshUI(), false); break;
            case "Btn_ErGe":
                zuclass = 2;
                if (SelectBtn != null)
                {
                    SelectBtn.selected = false;
                    SelectBtn.touchable = true;
                }
                SelectBtn = (e.sender as GButton);
                SelectBtn.selected = true;
                SelectBtn.touchable = false;
                AddProgressTwo();

                Btn_Last.visible = false;
                Btn_Next.visible = false;
                CurrentPage = 1;
                XmlCommand.GetMyWorks(CurrentPage, zuclass, loader);
                loader.StartDownAssetBundle(() => RefreshUI(), false); break;
            case "Btn_TongYao":
                zuclass = 1;
                if (SelectBtn != null)
                {
                    SelectBtn.selected = false;
                    SelectBtn.touchable = true;
                }
                SelectBtn = (e.sender as GButton);
                SelectBtn.selected = true;
                SelectBtn.touchable = false;
                Btn_Last.visible = false;
                Btn_Next.visible = false;
                CurrentPage = 1;
                AddProgressTwo();

                XmlCommand.GetMyWorks(CurrentPage, zuclass, loader);
                loader.StartDownAssetBundle(() => RefreshUI(), false);
                break;
            case "Btn_RaoKouLing":
                zuclass = 3;
                if (SelectBtn != null)
                {
                    SelectBtn.selected = false;
                    SelectBtn.touchable = true;
                }
                SelectBtn = (e.sender as GButton);
                SelectBtn.selected = true;
                SelectBtn.touchable = false;
                Btn_Last.visible = false;
                Btn_Next.visible = false;
                CurrentPage = 1;
                AddProgressTwo();

                XmlCommand.GetMyWorks(CurrentPage, zuclass, loader);
                loader.StartDownAssetBundle(() => RefreshUI(), false);
                break;
        }
    }

    /// <summary>
    /// Covers the whole content pane with a loading overlay from the Public package. The reference
    /// is kept in gcom so the next RefreshUI can dispose of it.
    /// </summary>
    private void AddProgressTwo()
    {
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
    /// Looks for ErGeUI, RaoKouLingUI, TongYaoUI and HappySquareUI on the GlobalData object, in
    /// that order. It restores the frames and content pane of the first one found, so at most one
    /// screen is re-shown.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        if (GlobalData.Instance.gameObject.GetComponent<ErGeUI>() != null)
        {
            ErGeUI comErGe = GlobalData.Instance.gameObject.GetComponent<ErGeUI>();

            comErGe.ShowAllFarme();
            comErGe.contentPane.visible = true;
        }
        else if (GlobalData.Instance.gameObject.GetComponent<RaoKouLingUI>() != null)
        {
            RaoKouLingUI comRaoKouLing = GlobalData.Instance.gameObject.GetComponent<RaoKouLingUI>();

            comRaoKouLing.ShowAllFarme();
            comRaoKouLing.contentPane.visible = true;
        }
        else if (GlobalData.Instance.gameObject.GetComponent<TongYaoUI>() != null)
        {
            TongYaoUI comTongYao = GlobalData.Instance.gameObject.GetComponent<TongYaoUI>();

            comTongYao.ShowAllFarme();
            comTongYao.contentPane.visible = true;
        }
        else if (GlobalData.Instance.gameObject.GetComponent<HappySquareUI>() != null)
        {
            HappySquareUI comHappySquare = GlobalData.Instance.gameObject.GetComponent<HappySquareUI>();

            comHappySquare.ShowAllFarme();
            comHappySquare.contentPane.visible = true;
        }
    }
}
