/*
 * Shows the current user's works in pages of 12, with totals for works and likes. Start registers
 * the first-page request and loads the UI package. ShowUI caches the widgets and calls RefreshUI,
 * which parses the "GetMyWorks" response, rebuilds the list and recomputes totalPage. The page
 * buttons change CurrentPage, request that page and pass RefreshUI as the download callback.
 * Clicking a work opens MyWorkTwo with that work's JSON. Closing either adds a new ErGeUI on TV or
 * restores the existing one.
 */
using FairyGUI;
using LitJson;
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;

public class MyErGeWork : FGUI
{
    private JsonData jd;
    private GList List_Work;

    /// <summary>
    /// Used only for the first request in Start; after that CurrentPage tracks the shown page.
    /// </summary>
    private int pageindex = 1;
    private int CurrentPage = 1;
    /// <summary>
    /// Stays 0 until the first RefreshUI, so ShowUI must refresh before it checks the page count.
    /// </summary>
    private int totalPage=0;
    private GButton Btn_Last;
    private GButton Btn_Next;
    private GTextField Text_Page;
    private GTextField Text_ZPCount;
    private GTextField Text_ZanCount;

    public override void Awake()
    {
    }
    public override void Start()
    {
        XmlCommand.GetMyWorks(pageindex, 2, loader);
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "myergework.unity3d", "");
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "myergework.unity3d", false));
                ShowUI();
            }, true);
        }
        else
        {
            AddGuiResByLocal("myergework");
            loader.StartDownAssetBundle(ShowUI, true);
        }
    }

    void ShowUI()
    {
        AddGuiToScreen("MyErGeWork", "MyErGeWork");

        Btn_Last = contentPane.GetChild("Btn_Last").asButton;
        Btn_Next = contentPane.GetChild("Btn_Next").asButton;
        Text_Page = contentPane.GetChild("Text_Page").asTextField;
        Text_ZPCount = contentPane.GetChild("Text_ZPCount").asTextField;
        Text_ZanCount = contentPane.GetChild("Text_ZanCount").asTextField;
        List_Work = contentPane.GetChild("List_Work").asList;
        // Sets totalPage, which the Next-button check and the page label below depend on. For
        // example, 25 works give 3 pages, Next is shown and the label reads "1/3".
        RefreshUI();
        Btn_Last.onClick.Add(OnClick);
        Btn_Next.onClick.Add(OnClick);
        // The first page never needs Last, and Next is turned back on only when there is more than
        // one page.
        Btn_Last.visible = false;
        Btn_Next.visible = false;
        if (totalPage > 1)
        {
            Btn_Next.visible = true;
        }
        Text_Page.text = CurrentPage + "/" + totalPage;

        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_PingJia").onClick.Add(OnClick);
        contentPane.GetChild("Btn_LiuYan").onClick.Add(OnClick);
        // These buttons get handlers but start hidden.
        contentPane.GetChild("Btn_PingJia").visible = false;
        contentPane.GetChild("Btn_LiuYan").visible = false;
    }

    void RefreshUI()
    {

        // jd is replaced on every refresh. OnClick reads a work out of it by index, so indexes
        // always refer to the page currently shown.
        jd = JsonMapper.ToObject(loader.GetString("GetMyWorks"));

        Text_ZPCount.text = jd["Data"]["total"].ValueAsInt().ToString();
        Text_ZanCount.text = jd["Data"]["zan"].ValueAsInt().ToString();
        // 12 works per page: 25 / 12f = 2.08, rounded up to 3. A total of 0 gives 0, which is
        // raised to 1 below so the label reads "1/1".
        totalPage = (int)Mathf.Ceil(jd["Data"]["total"].ValueAsInt() / 12f);
        contentPane.GetChild("Text_WeiXinZanCount").asTextField.text = jd["Data"]["wxzan"].ValueAsInt().ToString();

        if (totalPage == 0)
        {
            totalPage = 1;
        }

        // Items are recycled from the pool, so every field and the name are set again for each
        // item.
        List_Work.RemoveChildrenToPool();

        for (int i = 0; i < jd["Data"]["item"].Count; i++)
        {
            GComponent com = List_Work.AddItemFromPool().asCom;
            // The index within the item array is stored in the name, and OnClick strips the
            // non-digits to get it back.
            com.name = "ZP" + i;
            com.GetChild("Text_ShiName").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["biaoti"].ValueAsString();
            com.GetChild("Text_Zan").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["Zan"].ValueAsInt().ToString();
            com.GetChild("Text_HaoPing").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["GoodRate"].ValueAsInt().ToString();
            // When IsLingDu is absent, the image keeps whatever visibility the pooled item had.
            if (jd["Data"]["item"].ValueAsArray()[i]["IsLingDu"] != null)
            {
                if (jd["Data"]["item"].ValueAsArray()[i]["IsLingDu"].ValueAsBoolean())
                {
                    com.GetChild("Img_LingDu").visible = true;
                }
                else
                {
                    com.GetChild("Img_LingDu").visible = false;
                }
            }
            // Clearing the texture first means a recycled item shows no old picture until AddUrl
            // assigns the new one, either at once from the cache or after its download.
            com.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader.texture = null;
            (com.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "tangshi/pic/" + jd["Data"]["item"].ValueAsArray()[i]["ZuId"] + "_2.png", false);
            com.onClick.Add(OnClick);
        }

        // Frames are rebuilt after each refresh so that they match the items now in the list.
        StartCoroutine(AddTVFarme());
    }

    /// <summary>
    /// Drops the old page's frames, then waits for the end of the frame so the newly added list
    /// items exist before frames are attached to them.
    /// </summary>
    IEnumerator AddTVFarme()
    {
        RemoveAllFarme();

        yield return new WaitForEndOfFrame();
        for (int i = 0; i < List_Work.numChildren; i++)
        {
            AddFarme(List_Work.GetChildAt(i));
        }
        AddFarme(contentPane.GetChild("Btn_Return"), false);
        AddFarme(contentPane.GetChild("Btn_Last"), false);
        AddFarme(contentPane.GetChild("Btn_Next"), false);
    }

    void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        // Work items are recognized by their "ZP" prefix; every other sender goes through the
        // switch below.
        if (name.Substring(0, 2) == "ZP")
        {
            HideAllFarme();
            // Everything except digits and dots is removed, so "ZP7" becomes 7, an index into the
            // current page's item array.
            int j = int.Parse(Regex.Replace(name, @"[^0-9.]+", ""));

            // The fields are set right after AddComponent, before Unity runs that component's
            // Start.
            MyWorkTwo my = GlobalData.Instance.gameObject.AddComponent<MyWorkTwo>();
            my.ZPObj = jd["Data"]["item"].ValueAsArray()[j];
            my.Type = 1;
        }
        else
        {
            switch (name)
            {
                case "Btn_Last":
                    {
                        PlayClickSound();
                        // The label updates at once, before the new page's data arrives. Last is
                        // hidden on page 1, and Next is always shown again after going back.
                        CurrentPage--;
                        Text_Page.text = CurrentPage + "/" + totalPage;
                        if (CurrentPage == 1)
                        {
                            Btn_Last.visible = false;
                        }
                        Btn_Next.visible = true;
                        XmlCommand.GetMyWorks(CurrentPage, 2, loader);
                        // RefreshUI runs only after the new GetMyWorks response has downloaded, so
                        // the list never parses a stale page.
                        loader.StartDownAssetBundle(RefreshUI);
                        break;
                    }
                case "Btn_Next":
                    {
                        PlayClickSound();
                        CurrentPage++;
                        Text_Page.text = CurrentPage + "/" + totalPage;
                        // The >= hides Next on the last page. With totalPage 3, going from page 2
                        // to page 3 hides it.
                        if (CurrentPage >= totalPage)
                        {
                            Btn_Next.visible = false;
                        }
                        Btn_Last.visible = true;

                        XmlCommand.GetMyWorks(CurrentPage, 2, loader);
                        loader.StartDownAssetBundle(RefreshUI);

                        break;
                    }
                case "Btn_PingJia":
                    {
                        PlayClickSound();
                        // Both the PingJia and LiuYan views are opened for the logged-in user's
                        // own Uid.
                        GlobalData.Instance.gameObject.AddComponent<AllZanUI>().userid = GlobalData.Uid;
                        break;
                    }
                case "Btn_LiuYan":
                    {
                        PlayClickSound();
                        GlobalData.Instance.gameObject.AddComponent<AllLiuYanUI>().userid = GlobalData.Uid;
                        break;
                    }
                case "Btn_Return":
                    {
                        Dispose();
                        break;
                    }
                default:
                    break;
            }
        }
    }

    public override void Update()
    {
        base.Update();
    }

    public override void OnDisable()
    {

    }
    /// <summary>
    /// On TV a new ErGeUI is added. Otherwise an ErGeUI must already exist: its coroutines are
    /// stopped, isFollow is cleared, LingDu is restarted, and its frames and pane are shown again.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

        if (IsTv)
        {
            GlobalData.Instance.gameObject.AddComponent<ErGeUI>();
        }
        else
        {
            ErGeUI er = GlobalData.Instance.GetComponent<ErGeUI>();
            er.StopAllCoroutines();
            er.isFollow = false;
            er.StartCoroutine(er.LingDu());
            er.ShowAllFarme();
            er.contentPane.visible = true;
        }
    }

}
