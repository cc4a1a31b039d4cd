// 作用 ：他们的绕口令作品列表
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;
using System.Text.RegularExpressions;
using LitJson;
public class OtherWrokRaoKouLing : FGUI
{
    /// <summary>
    /// Rows built from the current page's reply; each row is named "ZP" plus its index, and OnClick
    /// uses that index to find the row's item in jd.
    /// </summary>
    GList List_Works;
    GButton Btn_Last;
    GButton Btn_Next;
    /// <summary>
    /// Number of 12-item pages, worked out in Init from Data.total; Init never lets it drop below
    /// 1.
    /// </summary>
    int totalPage;
    /// <summary>
    /// One-based page number sent with every GetZuWorks request; the page buttons change it before
    /// the new reply arrives.
    /// </summary>
    int CurrentPage = 1;

    /// <summary>
    /// Public, so the code that creates this screen must set it before Start queues the first
    /// request; every request sends it.
    /// </summary>
    public int zuid;

    GTextField Text_ZPCount;
    GTextField Text_Page;
    GTextField Text_Introduce;

    /// <summary>
    /// List type sent to GetZuWorks: 0 for Btn_PaiHang and the first load, 1 for Btn_NewPost, 2 for
    /// Btn_LingDuYuan.
    /// </summary>
    int currentType;

    /// <summary>
    /// Parsed reply of the last finished request; OnClick indexes its Data.item array, so it has to
    /// match the rows on screen.
    /// </summary>
    JsonData jd;
    /// <summary>
    /// Loading overlay made by AddProgressTwo; Init disposes it when the reply arrives.
    /// </summary>
    GComponent gcom;

    /// <summary>
    /// The tab shown as selected; it is kept untouchable so a second click cannot send the same
    /// request again.
    /// </summary>
    GButton SelectBtn;
    GButton Btn_PaiHang;
    public string BTName;
    /// <summary>
    /// Copied into Text_Introduce on every Init; the tab handlers change it before their request,
    /// so it appears together with the new list.
    /// </summary>
    string introduceText;

    public override void Awake()
    {
    }
    public override void Start()
    {
        // The works request goes on the same loader as the UI package, so one StartDownAssetBundle
        // call waits for both and ShowUI can read the reply at once.
        XmlCommand.GetZuWorks(CurrentPage, zuid, 0, loader);
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "otherwrokraokouling.unity3d", "");
            loader.StartDownAssetBundle(() =>
            {
                // The downloaded bundle has to be registered with UIPackage before ShowUI creates
                // the screen from it.
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "otherwrokraokouling.unity3d", false));
                ShowUI();
            }, true);
        }
        else
        {
            AddGuiResByLocal("otherwrokraokouling");
            loader.StartDownAssetBundle(ShowUI, true);
        }
    }
    void ShowUI()
    {
        AddGuiToScreen("OtherWrokRaoKouLing", "OtherWrokRaoKouLing");
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        // Btn_PaiHang starts selected and untouchable because Start's first request used type 0,
        // which matches this tab.
        Btn_PaiHang = contentPane.GetChild("Btn_PaiHang").asButton;
        SelectBtn = Btn_PaiHang;
        SelectBtn.selected = true;
        SelectBtn.touchable = false;
        Btn_PaiHang.onClick.Add(OnClick);
        contentPane.GetChild("Btn_NewPost").onClick.Add(OnClick);
        contentPane.GetChild("Btn_LingDuYuan").onClick.Add(OnClick);
        contentPane.GetChild("Btn_LingDuBiaoZhun").onClick.Add(OnClick);
        Btn_Last = contentPane.GetChild("Btn_Last").asButton;
        Btn_Next = contentPane.GetChild("Btn_Next").asButton;
        Text_ZPCount = contentPane.GetChild("Text_ZPCount").asTextField;
        Text_Page = contentPane.GetChild("Text_Page").asTextField;
        Text_Introduce = contentPane.GetChild("Text_Introduce").asTextField;
        Btn_Last.onClick.Add(OnClick);
        Btn_Next.onClick.Add(OnClick);
        // Hidden because CurrentPage starts at 1; if there is only one page, Init hides Btn_Next
        // as well.
        Btn_Last.visible = false;
        List_Works = contentPane.GetChild("List_Works").asList;
        introduceText = "位同学上传了《" + BTName + "》，加油！";
        // Init fills the screen from the reply that Start already downloaded.
        Init();
    }
    void Init()
    {
        // Every later request puts up a LoaderProgressTwo overlay first, and the reply removes it
        // here; on the first load none exists.
        if (gcom != null)
        {
            gcom.Dispose();
        }
        // Reads the reply the loader stored under the request name "GetZuWorks".
        jd = JsonMapper.ToObject(loader.GetString("GetZuWorks", true));
        // Twelve works per page, rounded up: a total of 25 gives 25/12f = 2.08, so 3 pages; a
        // total of 0 gives 0, which is raised to 1 below so the counter reads "1/1".
        totalPage = (int)Mathf.Ceil(jd["Data"]["total"].ValueAsInt() / 12f);
        if (totalPage == 0)
        {
            totalPage = 1;
        }
        Text_ZPCount.text = jd["Data"]["total"].ValueAsInt() + "";
        // This only hides Btn_Next; the click handlers make it visible again before they request
        // another page.
        if (CurrentPage >= totalPage)
        {
            Btn_Next.visible = false;
        }
        Text_Page.text = CurrentPage + "/" + totalPage;
        // Rows go back to the pool and are reused, so each field set below overwrites what an
        // earlier page left.
        List_Works.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"]["item"].Count; i++)
        {
            GComponent com = List_Works.AddItemFromPool().asCom;          
            // The user's face is shown when IsFace is 2 or more, or when it is 1 and the work
            // belongs to the signed-in user (UserId equals GlobalData.Uid); in every other case
            // default.png from GlobalData.LibRemote is loaded.
            if (jd["Data"]["item"].ValueAsArray()[i]["IsFace"].ValueAsInt() >= 2 || (jd["Data"]["item"].ValueAsArray()[i]["IsFace"].ValueAsInt() == 1 && GlobalData.Uid == jd["Data"]["item"].ValueAsArray()[i]["UserId"].ValueAsString()))
                (com.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"]["item"].ValueAsArray()[i]["Face"].ValueAsString(), false);
            else
                (com.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "default.png", false);
            int age = 1;
           if (jd["Data"]["item"].ValueAsArray()[i]["Birthday"] != null && jd["Data"]["item"].ValueAsArray()[i]["Birthday"].ValueAsString().Length >= 4)
            {
                age = DateTime.Now.Year - int.Parse(jd["Data"]["item"].ValueAsArray()[i]["Birthday"].ValueAsString().Substring(0, 4)) + 1;
            }
            com.GetChild("Text_AgeAndName").asTextField.text =jd["Data"]["item"].ValueAsArray()[i]["NickName"].ValueAsString();
            // An empty or missing City shows the placeholder text "未填写城市" instead.
            if (!string.IsNullOrEmpty(jd["Data"]["item"].ValueAsArray()[i]["City"].ValueAsString()))
            {
                com.GetChild("Text_City").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["City"].ValueAsString();
            }
            else
            {
                com.GetChild("Text_City").asTextField.text = "未填写城市";
            }
            // When an item has no IsLingDu field, Img_LingDu keeps the visibility the pooled row
            // already had.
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
            // The name carries the row index: "ZP3" is parsed back to 3 in OnClick, which then
            // reads Data.item[3] from jd.
            com.name = "ZP" + i.ToString();
            com.onClick.Add(OnClick);
        }
        Text_Introduce.text = introduceText;
        StartCoroutine(AddTVFarme());        
    }
    IEnumerator AddTVFarme()
    {
        // Waits for the end of the frame so the rows Init added are in List_Works before frames
        // are attached to them.
        yield return new WaitForEndOfFrame();
        // Clears the previous page's frames, then adds one for each list row and one for each
        // fixed button; only the buttons pass false.
        RemoveAllFarme();
        for (int i = 0; i < List_Works.numChildren; i++)
        {
            AddFarme(List_Works.GetChildAt(i));
        }
        AddFarme(contentPane.GetChild("Btn_PaiHang"), false);
        AddFarme(contentPane.GetChild("Btn_NewPost"), false);
        AddFarme(contentPane.GetChild("Btn_LingDuYuan"), false);
        AddFarme(contentPane.GetChild("Btn_LingDuBiaoZhun"), false);
        AddFarme(contentPane.GetChild("Btn_Return"), false);
        AddFarme(contentPane.GetChild("Btn_Last"), false);
        AddFarme(contentPane.GetChild("Btn_Next"), false);
    }
    public override void Update()
    {
        base.Update();
    }
    void OnClick(EventContext e)
    {
        // Every button and list row shares this handler, and it tells them apart by the GObject
        // name.
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        // A work row opens the detail screen here; none of the switch cases below match a "ZP"
        // name.
        if (name.Substring(0, 2) == "ZP")
        {
            PlayClickSound();
            // Removes everything except digits and dots, so "ZP11" becomes 11, the row's index in
            // this page's Data.item.
            int i = int.Parse(Regex.Replace(name, "[^0-9.]+", ""));
            int UserId = jd["Data"]["item"].ValueAsArray()[i]["UserId"].ValueAsInt();
            // The user id is compared as a string with GlobalData.Uid. The signed-in user's own
            // work opens MyWorkTwo, anyone else's opens OtherWorkTwo, and both get the item JSON
            // and Type 3.
            if (UserId.ToString() != GlobalData.Uid)
            {
                HideAllFarme();
                // This screen is hidden, not destroyed, so its page and tab state are still there
                // when it is shown again.
                contentPane.visible = false;
                OtherWorkTwo other = GlobalData.Instance.gameObject.AddComponent<OtherWorkTwo>();
                other.ZPObj = jd["Data"]["item"].ValueAsArray()[i];
                other.Type = 3;
            }
            else
            {
                HideAllFarme();
                contentPane.visible = false;
                MyWorkTwo my = GlobalData.Instance.gameObject.AddComponent<MyWorkTwo>();
                my.ZPObj = jd["Data"]["item"].ValueAsArray()[i];
                my.Type = 3;
            }
        }
        switch (name)
        {
            case "Btn_Last":
                PlayClickSound();
                // The counter text changes right away, before the reply; Init then writes it again
                // with the new total.
                CurrentPage--;
                Text_Page.text = CurrentPage + "/" + totalPage;
                if (CurrentPage == 1)
                {
                    Btn_Last.visible = false;
                }
                Btn_Next.visible = true;
                // The overlay covers the screen until Init disposes it after the reply.
                AddProgressTwo();
                XmlCommand.GetZuWorks(CurrentPage,zuid, currentType, loader);
                loader.StartDownAssetBundle(Init, false);
                break;
            case "Btn_Next":
                PlayClickSound();
                CurrentPage++;
                Text_Page.text = CurrentPage + "/" + totalPage;
                if (CurrentPage >= totalPage)
                {
                    Btn_Next.visible = false;
                }
                Btn_Last.visible = true;
                AddProgressTwo();
                // Btn_Next sets introduceText again; Btn_Last leaves it as it was.
                introduceText = "位同学上传了《" + BTName + "》，加油！";
                XmlCommand.GetZuWorks(CurrentPage,zuid, currentType, loader);
                loader.StartDownAssetBundle(Init, false);
                break;
            case "Btn_Return":
                // Dispose(false) ends this screen; OnDestroy handles going back to the list
                // screen.
                Dispose(false);
                break;
            case "Btn_PaiHang":
                // Each tab goes back to page 1 and shows Btn_Next; Init hides it again if the new
                // list has only one page.
                CurrentPage = 1;
                Btn_Last.visible = false;
                Btn_Next.visible = true;
                PlayClickSound();
                if (SelectBtn != null)
                {
                    SelectBtn.selected = false;
                    SelectBtn.touchable = true;
                }
                // The clicked tab replaces the old selection, and the old tab becomes clickable
                // again.
                SelectBtn = e.sender as GButton;
                SelectBtn.selected = true;
                SelectBtn.touchable = false;
                currentType = 0;
                AddProgressTwo();
                introduceText = "位同学上传了《" + BTName + "》，加油！";
                XmlCommand.GetZuWorks(CurrentPage,zuid, currentType, loader);
                loader.StartDownAssetBundle(Init, false);
                break;
            // Unlike the other two tabs, this one keeps whatever introduceText was last set.
            case "Btn_NewPost":
                CurrentPage = 1;
                Btn_Last.visible = false;
                Btn_Next.visible = true;
                PlayClickSound();
                if (SelectBtn != null)
                {
                    SelectBtn.selected = false;
                    SelectBtn.touchable = true;
                }
                SelectBtn = e.sender as GButton;
                SelectBtn.selected = true;
                SelectBtn.touchable = false;
                currentType = 1;
                AddProgressTwo();
                XmlCommand.GetZuWorks(CurrentPage, zuid, currentType, loader);
                loader.StartDownAssetBundle(Init, false);
                break;
            case "Btn_LingDuYuan":
                CurrentPage = 1;
                Btn_Last.visible = false;
                Btn_Next.visible = true;
                PlayClickSound();
                if (SelectBtn != null)
                {
                    SelectBtn.selected = false;
                    SelectBtn.touchable = true;
                }
                SelectBtn = e.sender as GButton;
                SelectBtn.selected = true;
                SelectBtn.touchable = false;
                currentType = 2;
                AddProgressTwo();
                // This tab uses a different sentence, "位同学的《…》被评为领读作品！", instead of the upload
                // sentence.
                introduceText = "位同学的《" + BTName + "》被评为领读作品！";
                XmlCommand.GetZuWorks(CurrentPage,zuid, currentType, loader);
                loader.StartDownAssetBundle(Init, false);
                break;
            case "Btn_LingDuBiaoZhun":
                PlayClickSound();
                HideAllFarme();
                contentPane.visible = false;
                // LingDuBiaoZhun is added on the GlobalData object while this screen stays hidden
                // under it.
                GlobalData.Instance.gameObject.AddComponent<LingDuBiaoZhun>();
                break;
        }
    }

    /// <summary>
    /// Public way to reload the current page and tab, with the same overlay-then-Init steps as the
    /// page buttons.
    /// </summary>
    public void RefreshState()
    {
        AddProgressTwo();
        XmlCommand.GetZuWorks(CurrentPage,zuid, currentType, loader);
        loader.StartDownAssetBundle(Init, false);
    }

    /// <summary>
    /// Each call makes a new overlay the size of contentPane and stores it in gcom so Init can
    /// dispose it.
    /// </summary>
    void AddProgressTwo()
    {
        gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        contentPane.AddChild(gcom);
        gcom.width = contentPane.width;
        gcom.height = contentPane.height;
    }
    public override void OnDisable()
    {
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
        // On TV a new RaoKouLingUI component is added. Otherwise a RaoKouLingUI must already be on
        // GlobalData.Instance, and it is brought back: isFollow is cleared, its coroutines stop,
        // its frames are shown, LingDu restarts and its pane becomes visible.
        if (IsTv)
        {
            GlobalData.Instance.gameObject.AddComponent<RaoKouLingUI>();
        }
        else
        {
            RaoKouLingUI raoKouLingUI = GlobalData.Instance.GetComponent<RaoKouLingUI>();
            raoKouLingUI.isFollow = false;
            raoKouLingUI.StopAllCoroutines();
            raoKouLingUI.ShowAllFarme();
            raoKouLingUI.StartCoroutine(raoKouLingUI.LingDu());
            raoKouLingUI.contentPane.visible = true;
        }
    }
}
