/*
 * Shows one user's works as a paged list filtered by a category value, with totals for works and
 * likes, and opens a detail screen when an item is clicked. Start queues the first works request
 * on the shared loader, then loads the UI package from a web asset bundle or local resources, and
 * ShowUI builds the screen once that load finishes. RefreshUI parses the loader's latest
 * "GetUserAllWorks" result into jd, rebuilds the pooled list and page buttons, and registers focus
 * frames on the next frame. Paging and category buttons change CurrentPage or zuclass, queue a new
 * request on the same loader and call RefreshUI again when it completes. jd must stay the response
 * that built the list, because item clicks index into it.
 */
using System.Collections;
using System.Collections.Generic;
using FairyGUI;
using LitJson;
using System.Text.RegularExpressions;
using UnityEngine;

public class OtherLeYuanWork : FGUI
{
    /// <summary>
    /// One-based page number sent with every request. Category buttons reset it to 1, and the page
    /// buttons step it by one.
    /// </summary>
    private int CurrentPage = 1;
    /// <summary>
    /// Category value sent to the server. It starts at 4, the value Btn_MyWork sets, which matches
    /// ShowUI preselecting that button.
    /// </summary>
    private int zuclass = 4;
    /// <summary>
    /// Most recently parsed response. OnClick indexes its item array with the number taken from the
    /// clicked item's name.
    /// </summary>
    JsonData jd;
    GList List_Work;
    int totalPage;
    GButton Btn_Last;
    GButton Btn_Next;
    GTextField Text_Page;
    GTextField Text_ZPCount;
    GTextField Text_ZanCount;
    GButton Btn_MyWork;
    GButton SelectBtn;
    /// <summary>
    /// Whose works are listed. The creator sets it before Start runs, and OnClick compares it with
    /// GlobalData.Uid to choose the detail screen.
    /// </summary>
    public string userid;
    /// <summary>
    /// Progress overlay made by AddProgressTwo. RefreshUI disposes it once the new data has
    /// arrived.
    /// </summary>
    GComponent gcom;
    public override void Awake()
    {
        
    }

    public override void Start()
    {
        // The works request is queued on the same loader before the package load starts, so its
        // result is there when ShowUI calls RefreshUI.
        XmlCommand.GetUserAllWorks(CurrentPage, zuclass, userid,loader);
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "otherleyuanwork.unity3d", "");
            // On web the package comes from an asset bundle and must be registered with UIPackage
            // before ShowUI creates the screen from it.
            loader.StartDownAssetBundle(() => {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "otherleyuanwork.unity3d"));
                ShowUI();
            }, true);
        }
        else
        {
            AddGuiResByLocal("otherleyuanwork");
            loader.StartDownAssetBundle(ShowUI, true);
        }
    }

    /// <summary>
    /// Runs only after the package is available. Btn_MyWork is marked selected and made untouchable
    /// so clicking the active category again does nothing. Every button feeds the same OnClick,
    /// which dispatches on the sender's name.
    /// </summary>
    private void ShowUI()
    {
        AddGuiToScreen("OtherLeYuanWork", "OtherLeYuanWork");
        Btn_MyWork = contentPane.GetChild("Btn_MyWork").asButton;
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
        RefreshUI();
    }

    private void RefreshUI()
    {
        // Removes the overlay that a category click showed while this data loaded.
        if (gcom != null)
        {
            gcom.Dispose();
        }
        jd = JsonMapper.ToObject(loader.GetString("GetUserAllWorks"));
        // Twelve items per page, rounded up: a total of 25 gives 25/12f = 2.08, so 3 pages. A
        // total of 0 gives 0, which the next check raises to 1, so the label reads "1/1" and not
        // "1/0".
        totalPage = (int)Mathf.Ceil(jd["Data"]["total"].ValueAsInt() / 12f);
        if (totalPage == 0)
        {
            totalPage = 1;
        }
        Text_Page = contentPane.GetChild("Text_Page").asTextField;
        Text_ZPCount = contentPane.GetChild("Text_ZPCount").asTextField;
        Text_ZPCount.text = jd["Data"]["total"].ValueAsInt().ToString();
        Text_ZanCount = contentPane.GetChild("Text_ZanCount").asTextField;
        Text_ZanCount.text = jd["Data"]["zan"].ValueAsInt().ToString();
        contentPane.GetChild("Text_WeiXinZanCount").asTextField.text = jd["Data"]["wxzan"].ValueAsInt().ToString();

        //分页
        if (totalPage == 1)
        {
            // With one page both buttons hide. On the last page only Btn_Last shows. Otherwise
            // Btn_Next shows, and Btn_Last shows from page 2 on. With 3 pages: page 1 shows Next
            // only, page 2 both, page 3 Last only.
            Btn_Next.visible = false;
            Btn_Last.visible = false;
        }
        else if (CurrentPage >= totalPage)
        {
            Btn_Next.visible = false;
            Btn_Last.visible = true;
        }
        else
        {
            Btn_Next.visible = true;
            if (CurrentPage >= 2)
            {
                Btn_Last.visible = true;
            }
            else
            {
                Btn_Last.visible = false;
            }
        }
        Text_Page.text = CurrentPage + "/" + totalPage;
        //作品List
        List_Work = contentPane.GetChild("List_Work").asList;
        // Items go back to the pool and are reused by AddItemFromPool, so each text and image
        // below is set again for every item.
        List_Work.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"]["item"].Count; i++)
        {
            GComponent gcom = List_Work.AddItemFromPool().asCom;
            // The "ZP" plus index name is what OnClick parses back into the index into jd's item
            // array.
            gcom.name = "ZP" + i;
            gcom.GetChild("Text_ShiName").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["biaoti"].ValueAsString();
            gcom.GetChild("Text_Zan").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["Zan"].ValueAsInt().ToString();
            gcom.GetChild("Text_HaoPing").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["GoodRate"].ValueAsInt().ToString();
            // IsLingDu is optional. When it is absent, the Img_LingDu visibility is left as it
            // was.
            if (jd["Data"]["item"].ValueAsArray()[i]["IsLingDu"]!=null)
            {
                if (jd["Data"]["item"].ValueAsArray()[i]["IsLingDu"].ValueAsBoolean())
                {
                    gcom.GetChild("Img_LingDu").visible = true;
                }
                else
                {
                    gcom.GetChild("Img_LingDu").visible = false;
                }
            }
            // The texture is cleared before the new URL is added, so a reused item does not keep
            // the previous head image.
            gcom.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader.texture = null;

            if (IsWeb)
            {
                ((MyGLoader)gcom.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader).AddUrl(
                GlobalData.LibRemote + "tangshi/pic/" + jd["Data"]["item"].ValueAsArray()[i]["ZuId"] + "_2" + ".png",false);
                gcom.onClick.Add(OnClick);
            }
            else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
            {
                ((MyGLoader)gcom.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader).AddUrl(
                "file://" + Application.streamingAssetsPath + "/" + "tangshi/pic/" + jd["Data"]["item"].ValueAsArray()[i]["ZuId"] + "_2" + ".png",false);
                gcom.onClick.Add(OnClick);
            }
            else
            {

                ((MyGLoader)gcom.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader).AddUrl(
                    Application.streamingAssetsPath + "/" + "tangshi/pic/" + jd["Data"]["item"].ValueAsArray()[i]["ZuId"] + "_2" + ".png",false);
                gcom.onClick.Add(OnClick);
            }
            

        }

        // Frames are registered in a coroutine so that it can wait a frame after the list is
        // rebuilt.
        StartCoroutine(AddTVFarme());
    }

    /// <summary>
    /// Clears all focus frames, then waits until the end of the frame before registering each list
    /// item and the Last, Next and Return buttons with AddFarme. The wait means registration
    /// happens after the newly added items have gone through a frame.
    /// </summary>
    IEnumerator AddTVFarme()
    {
        RemoveAllFarme();
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < List_Work.numChildren; i++)
        {
           
            AddFarme(List_Work.GetChildAt(i), true);
        }

        AddFarme(Btn_Last);
        AddFarme(Btn_Next);
        AddFarme(contentPane.GetChild("Btn_Return"));
    }

    void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        if (name.Substring(0, 2) == "ZP")
        {
            
            HideAllFarme();
            // Strips every character except digits and dots, so "ZP11" becomes "11" and selects
            // item 11.
            int id = int.Parse(Regex.Replace(name, @"[^0-9.]+", ""));
            // When the viewer is not the listed user, OtherWorkTwo or OtherWork opens and receives
            // userid. Otherwise MyWorkTwo or MyWork opens. In both cases a ZuId above 600 picks
            // the "Two" variant.
            if (GlobalData.Uid != userid)
            {
                if (jd["Data"]["item"].ValueAsArray()[id]["ZuId"].ValueAsInt() > 600)
                {
                    OtherWorkTwo otherWorkTwo = GlobalData.Instance.gameObject.AddComponent<OtherWorkTwo>();
                    otherWorkTwo.userid = userid;
                    otherWorkTwo.ZPObj = jd["Data"]["item"].ValueAsArray()[id];
                }
                else
                {
                    OtherWork otherWork = GlobalData.Instance.gameObject.AddComponent<OtherWork>();
                    otherWork.userid = userid;
                    otherWork.ZPObj = jd["Data"]["item"].ValueAsArray()[id];
                }
                // Returning here keeps item names out of the button switch below.
                return;
            }
            if(jd["Data"]["item"].ValueAsArray()[id]["ZuId"].ValueAsInt()>600)
            GlobalData.Instance.gameObject.AddComponent<MyWorkTwo>().ZPObj = jd["Data"]["item"].ValueAsArray()[id];
            else
            GlobalData.Instance.gameObject.AddComponent<MyWork>().ZPObj = jd["Data"]["item"].ValueAsArray()[id];
            return;
        }
        switch (name)
        {
            // The page buttons only move CurrentPage and refetch. RefreshUI then recomputes which
            // of them are visible. No progress overlay is added on this path.
            case "Btn_Last":
                PlayClickSound();
                CurrentPage--;
                XmlCommand.GetUserAllWorks(CurrentPage, zuclass, userid,loader);
                loader.StartDownAssetBundle(RefreshUI);
                break;

            case "Btn_Next":
                PlayClickSound();
                CurrentPage++;
                XmlCommand.GetUserAllWorks(CurrentPage, zuclass,userid, loader);
                loader.StartDownAssetBundle(RefreshUI);
                break;
            case "Btn_Return":
                Dispose();
                break;
                // Each category button resets to page 1 and sets zuclass: TangShi 0, TongYao 1,
                // ErGe 2, RaoKouLing 3, MyWork 4. It then moves the selected, untouchable state
                // from SelectBtn to itself, shows the overlay and refetches.
                case "Btn_TangShi":
                PlayClickSound();
                CurrentPage = 1;
                zuclass = 0;
              if (SelectBtn!=null)
                {
                    SelectBtn.selected = false;
                    SelectBtn.touchable = true;
                }
                SelectBtn = (e.sender as GButton);
                SelectBtn.selected = true;
                SelectBtn.touchable = false;
                AddProgressTwo();
                XmlCommand.GetUserAllWorks(CurrentPage, zuclass, userid,loader);
                loader.StartDownAssetBundle(RefreshUI);
                break;
                case "Btn_MyWork":
                PlayClickSound();
                CurrentPage = 1;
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
                XmlCommand.GetUserAllWorks(CurrentPage, zuclass, userid,loader);
                loader.StartDownAssetBundle(RefreshUI);
                break;
                case "Btn_ErGe":
                PlayClickSound();
                CurrentPage = 1;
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
                XmlCommand.GetUserAllWorks(CurrentPage, zuclass, userid,loader);
                loader.StartDownAssetBundle(RefreshUI);
                break;
            case "Btn_TongYao":
                PlayClickSound();
                CurrentPage = 1;
                zuclass = 1;
                if (SelectBtn != null)
                {
                    SelectBtn.selected = false;
                    SelectBtn.touchable = true;
                }
                SelectBtn = (e.sender as GButton);
                SelectBtn.selected = true;
                SelectBtn.touchable = false;
                AddProgressTwo();
                XmlCommand.GetUserAllWorks(CurrentPage, zuclass,userid,loader);
                loader.StartDownAssetBundle(RefreshUI);
                break;
            case "Btn_RaoKouLing":
                PlayClickSound();
                CurrentPage = 1;
                zuclass = 3;
                if (SelectBtn != null)
                {
                    SelectBtn.selected = false;
                    SelectBtn.touchable = true;
                }
                SelectBtn = (e.sender as GButton);
                SelectBtn.selected = true;
                SelectBtn.touchable = false;
                AddProgressTwo();
                XmlCommand.GetUserAllWorks(CurrentPage, zuclass, userid,loader);
                loader.StartDownAssetBundle(RefreshUI);
                break;
            
           
        }
    }

    /// <summary>
    /// Creates a full-screen overlay from the "Public" package and keeps it in gcom so the next
    /// RefreshUI or Init disposes it. A second call before that refresh replaces the reference to
    /// the first overlay.
    /// </summary>
    void AddProgressTwo()
    {
        gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        contentPane.AddChild(gcom);
        gcom.width = contentPane.width;
        gcom.height = contentPane.height;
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

        base.OnDestroy();
    }
}
