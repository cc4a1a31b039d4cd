/*
 * Shows the user's works in one fixed category, code 3 in every GetMyWorks call, as a paged list.
 * Start requests page 1 on the loader and loads the UI package from the web or locally, and the
 * completion callback runs ShowUI. ShowUI caches the widgets and calls RefreshUI before setting up
 * paging, because totalPage exists only after RefreshUI has parsed the response. Clicking a work
 * hides this screen and opens MyWorkTwo with Type 3. OnDestroy either adds a new RaoKouLingUI or
 * resumes the existing one.
 */
using UnityEngine;
using System.Collections;
using FairyGUI;
using System.Collections.Generic;
using LitJson;
using System.Text.RegularExpressions;
public class MyRaoKouLingWork : FGUI
{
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

    public override void Awake()
    {
    }
    // Use this for initialization
    public override void Start()
    {
        // The category code is 3 here and in both paging requests, the same code MyLeYuanWork's
        // Btn_RaoKouLing tab uses.
        XmlCommand.GetMyWorks(pageindex, 3, loader);
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "myraokoulingwork.unity3d", "");
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "myraokoulingwork.unity3d"));
                ShowUI();
            }, true);
        }
        else
        {
            AddGuiResByLocal("myraokoulingwork");
            loader.StartDownAssetBundle(ShowUI, true);
        }
    }

    private void ShowUI()
    {
        AddGuiToScreen("MyRaoKouLingWork", "MyRaoKouLingWork");
        Btn_Last = contentPane.GetChild("Btn_Last").asButton;
        Btn_Next = contentPane.GetChild("Btn_Next").asButton;
        Text_Page = contentPane.GetChild("Text_Page").asTextField;
        Text_ZPCount = contentPane.GetChild("Text_ZPCount").asTextField;
        Text_ZanCount = contentPane.GetChild("Text_ZanCount").asTextField;
        List_Work = contentPane.GetChild("List_Work").asList;
        // RefreshUI has to run before the lines below, because it sets totalPage, which decides
        // whether Btn_Next shows and what the page label reads.
        RefreshUI();
        Btn_Last.onClick.Add(OnClick);
        Btn_Next.onClick.Add(OnClick);
        Btn_Last.visible = false;
        Btn_Next.visible = false;
        // With 13 works totalPage is 2 and Btn_Next appears. With 12 or fewer there is one page,
        // and both paging buttons stay hidden.
        if (totalPage > 1)
        {
            Btn_Next.visible = true;
        }
        Text_Page.text = "" + CurrentPage + "/" + totalPage;

        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_PingJia").onClick.Add(OnClick);
        contentPane.GetChild("Btn_LiuYan").onClick.Add(OnClick);
        // Both buttons are wired to OnClick but start hidden.
        contentPane.GetChild("Btn_PingJia").visible = false;
        contentPane.GetChild("Btn_LiuYan").visible = false;
    }

    private void RefreshUI()
    {
        jd = JsonMapper.ToObject(loader.GetString("GetMyWorks"));
        Text_ZPCount.text = jd["Data"]["total"].ValueAsInt().ToString();
        Text_ZanCount.text = jd["Data"]["zan"].ValueAsInt().ToString();
        contentPane.GetChild("Text_WeiXinZanCount").asTextField.text = jd["Data"]["wxzan"].ValueAsInt().ToString();
        // Total divided by 12, rounded up; an empty result of 0 pages becomes 1.
        totalPage = (int)Mathf.Ceil(jd["Data"]["total"].ValueAsInt() / 12f);
        if (totalPage == 0)
        {
            totalPage = 1;
        }
        // Pooled items are reused, so the badge and head texture are set again for each work
        // below.
        List_Work.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"]["item"].Count; i++)
        {
            GComponent gc = List_Work.AddItemFromPool().asCom;
            // OnClick parses the digits after ZP back into this index.
            gc.name = "ZP" + i;
            gc.GetChild("Text_ShiName").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["biaoti"].ValueAsString();
            gc.GetChild("Text_Zan").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["Zan"].ValueAsInt().ToString();
            gc.GetChild("Text_HaoPing").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["GoodRate"].ValueAsInt().ToString();
            gc.GetChild("Img_LingDu").visible = false;
            if (jd["Data"]["item"].ValueAsArray()[i]["IsLingDu"] != null)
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
            // Cleared so a reused item does not show the previous head picture while the one built
            // from ZuId loads.
            gc.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader.texture = null;
            (gc.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "tangshi/pic/" + jd["Data"]["item"].ValueAsArray()[i]["ZuId"] + "_2.png");
            gc.onClick.Add(OnClick);
        }
        StartCoroutine(AddTVFarme());
    }

    /// <summary>
    /// Drops the old focus frames and waits for the end of the frame so the rebuilt list has been
    /// through one frame. It then frames every list item and the return and paging buttons.
    /// </summary>
    IEnumerator AddTVFarme()
    {
        RemoveAllFarme();
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < List_Work.numChildren; i++)
        {
            AddFarme(List_Work.GetChildAt(i), true, 0f, 0f);
        }
        AddFarme(contentPane.GetChild("Btn_Return"), false, 0f, 0f);
        AddFarme(contentPane.GetChild("Btn_Last"), false, 0f, 0f);
        AddFarme(contentPane.GetChild("Btn_Next"), false, 0f, 0f);
    }

    private void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        if (name.Substring(0, 2) == "ZP")
        {
            HideAllFarme();
            // Hides this screen while MyWorkTwo shows the chosen work.
            contentPane.visible = false;
            int id = int.Parse(Regex.Replace(name, @"[^0-9.]+", ""));
            MyWorkTwo comWork = GlobalData.Instance.gameObject.AddComponent<MyWorkTwo>();
            comWork.ZPObj = jd["Data"]["item"].ValueAsArray()[id];
            // Type 3 is the value MyLeYuanWork gives works with a ZuId from 801 to 900.
            comWork.Type = 3;
            return;
        }

        switch (name)
        {
            case "Btn_Last"://上一页
                PlayClickSound();
                // Btn_Last is hidden on page 1, so the page never goes below 1.
                CurrentPage--;
                Text_Page.text = "" + CurrentPage + "/" + totalPage;
                if (CurrentPage == 1)
                {
                    Btn_Last.visible = false;
                }
                Btn_Next.visible = true;
                XmlCommand.GetMyWorks(CurrentPage, 3, loader);
                loader.StartDownAssetBundle(() => RefreshUI(), false); break;
            case "Btn_Next"://下一页
                PlayClickSound();
                CurrentPage++;
                Text_Page.text = "" + CurrentPage + "/" + totalPage;
                // Btn_Next hides once the new page reaches totalPage. The request then fetches
                // that page, and RefreshUI rebuilds the list.
                if (CurrentPage >= totalPage)
                {
                    Btn_Next.visible = false;
                }
                Btn_Last.visible = true;

                XmlCommand.GetMyWorks(CurrentPage, 3, loader);
                loader.StartDownAssetBundle(() => RefreshUI(), false); break;
            case "Btn_PingJia":
                PlayClickSound();
                // Opens AllZanUI for the current user id.
                GlobalData.Instance.gameObject.AddComponent<AllZanUI>().userid = GlobalData.Uid;
                break;
            case "Btn_LiuYan":
                PlayClickSound();
                GlobalData.Instance.gameObject.AddComponent<AllLiuYanUI>().userid = GlobalData.Uid;
                break;
            case "Btn_Return":
                Dispose(false);
                break;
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
        // On TV a new RaoKouLingUI is added. Otherwise the existing one on the GlobalData object
        // is resumed: follow mode is turned off, its coroutines are stopped, LingDu is started
        // again, and its frames and content pane are shown.
        if (IsTv)
        {
            GlobalData.Instance.gameObject.AddComponent<RaoKouLingUI>();
        }
        else
        {
            RaoKouLingUI comRaoKouLing = GlobalData.Instance.gameObject.GetComponent<RaoKouLingUI>();
            comRaoKouLing.isFollow = false;
            comRaoKouLing.StopAllCoroutines();
            comRaoKouLing.StartCoroutine(comRaoKouLing.LingDu());
            comRaoKouLing.ShowAllFarme();
            comRaoKouLing.contentPane.visible = true;
        }
    }
}
