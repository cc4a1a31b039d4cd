/*
 * Lists the works in one group given by zuid, twelve per page, under three sort or filter tabs
 * that set currentType to 0, 1 or 2. Start queues "GetZuWorks" for page 1 and type 0, then loads
 * the UI package, and ShowUI wires the buttons, preselects Btn_PaiHang, and calls Init. Init
 * parses the response into jd, fills each pooled item's head image, name, city and badge, sets the
 * intro text, and re-registers focus frames one frame later. Tab, page and RefreshState calls
 * queue a new request on the shared loader with Init as the callback. On destroy, control returns
 * to a TangShi component.
 */
using System.Collections;
using System.Collections.Generic;
using FairyGUI;
using LitJson;
using System.Text.RegularExpressions;
using UnityEngine;

public class OtherTSWork : FGUI
{
    GList List_Works;
    private int CurrentPage = 1;
    GButton Btn_Last;
    GButton Btn_Next;
    int totalPage;
    /// <summary>
    /// Group id set by the creator. Every GetZuWorks request uses it.
    /// </summary>
    public int zuid;
    GTextField Text_ZPCount;
    GTextField Text_Page;
    GTextField Text_Introduce;
    /// <summary>
    /// Tab value sent with each request: Btn_PaiHang 0, Btn_NewPost 1, Btn_LingDu 2.
    /// </summary>
    int currentType = 0;
    JsonData jd;
    GComponent gcom;
    GButton SelectBtn;
    GButton Btn_PaiHang;
    /// <summary>
    /// Title inserted into the intro text that Init shows after each load.
    /// </summary>
    public string TSName;
    string introduceText;
    public override void Awake()
    {

    }

    public override void Start()
    {
        // Type 0 here matches Btn_PaiHang being preselected in ShowUI.
        XmlCommand.GetZuWorks(CurrentPage, zuid, 0,loader);
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "othertswork.unity3d", "");
            loader.StartDownAssetBundle(() => {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "othertswork.unity3d"));
                ShowUI();
            }, true);
        }
        else
        {
            AddGuiResByLocal("othertswork");
            loader.StartDownAssetBundle(ShowUI, true);
        }
    }

    private void ShowUI()
    {
       
        AddGuiToScreen("OtherTSWork", "OtherTSWork");

        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        Btn_PaiHang = contentPane.GetChild("Btn_PaiHang").asButton;
        SelectBtn = Btn_PaiHang;
        SelectBtn.selected = true;
        SelectBtn.touchable = false;
        Btn_PaiHang.onClick.Add(OnClick);
        contentPane.GetChild("Btn_NewPost").onClick.Add(OnClick);
        contentPane.GetChild("Btn_LingDu").onClick.Add(OnClick);
        contentPane.GetChild("Btn_LingDuBiaoZhun").onClick.Add(OnClick);
        Btn_Last = contentPane.GetChild("Btn_Last").asButton;
        Btn_Next = contentPane.GetChild("Btn_Next").asButton;
        Text_ZPCount = contentPane.GetChild("Text_ZPCount").asTextField;
        Text_Page = contentPane.GetChild("Text_Page").asTextField;
        Text_Introduce = contentPane.GetChild("Text_Introduce").asTextField;
        Btn_Last.onClick.Add(OnClick);
        Btn_Next.onClick.Add(OnClick);
        List_Works = contentPane.GetChild("List_Works").asList;
        // The intro text is stored, not shown yet. Init writes it into Text_Introduce after every
        // load, and the tabs replace it before refetching.
        introduceText = "位同学上传了《" + TSName + "》，加油！";
        Init();
    }

    /// <summary>
    /// Waits until the end of the frame, then registers each list item and the tab, page and return
    /// buttons with AddFarme. Init clears the old frames before starting this.
    /// </summary>
    IEnumerator AddTVFarmeWork()
    {

        yield return new WaitForEndOfFrame();
        for (int i = 0; i < List_Works.numChildren; i++)
        {

            AddFarme(List_Works.GetChildAt(i), true);
        }
        AddFarme(contentPane.GetChild("Btn_NewPost"));
        AddFarme(contentPane.GetChild("Btn_LingDu"));
        AddFarme(Btn_PaiHang);
        AddFarme(contentPane.GetChild("Btn_LingDuBiaoZhun"));
        AddFarme(contentPane.GetChild("Btn_Return"));
        AddFarme(contentPane.GetChild("Btn_Next"));
        AddFarme(contentPane.GetChild("Btn_Last"));
    }

    private void Init()
    {
        if (gcom != null)
        {
            gcom.Dispose();
        }
        jd = JsonMapper.ToObject(loader.GetString("GetZuWorks"));
        // Twelve per page, rounded up, with 0 raised to 1: a total of 13 gives 2 pages, and a
        // total of 0 gives 1.
        totalPage = (int)Mathf.Ceil(jd["Data"]["total"].ValueAsInt() / 12f);
        if (totalPage == 0)
        {
            totalPage = 1;
        }
        Text_ZPCount.text = jd["Data"]["total"].ValueAsInt().ToString();
        // Same visibility rule as the list pages: on a single page both buttons hide, on the last
        // page only Btn_Last shows, and otherwise Btn_Next shows with Btn_Last from page 2 on.
        if (totalPage == 1)
        {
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
        List_Works.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"]["item"].Count; i++)
        {
            GComponent gcom = List_Works.AddItemFromPool().asCom;
            // The stored face is shown when IsFace is 2 or more, or when IsFace is 1 and the work
            // belongs to the current user. Every other case loads the remote default image.
            if (jd["Data"]["item"].ValueAsArray()[i]["IsFace"].ValueAsInt() >= 2 || (jd["Data"]["item"].ValueAsArray()[i]["IsFace"].ValueAsInt() == 1 && GlobalData.Uid == jd["Data"]["item"].ValueAsArray()[i]["UserId"].ValueAsString()))
            {
                (gcom.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).
                    AddUrl(jd["Data"]["item"].ValueAsArray()[i]["Face"].ValueAsString(),false);
            }
            else
            {
                (gcom.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).
                    AddUrl(GlobalData.LibRemote + "default.png",false);
            }

            if (jd["Data"]["item"].ValueAsArray()[i]["Birthday"] != null && jd["Data"]["item"].ValueAsArray()[i]["Birthday"].ValueAsString().Length >= 4)
            {
                int nowYear = System.DateTime.Now.Year;
                int birthYear = int.Parse(jd["Data"]["item"].ValueAsArray()[i]["Birthday"].ValueAsString().Substring(0, 4));
            }

            gcom.GetChild("Text_AgeAndName").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["NickName"].ValueAsString();
            // An empty or missing City shows fixed placeholder text instead.
            if (!string.IsNullOrEmpty(jd["Data"]["item"].ValueAsArray()[i]["City"].ValueAsString()))
            {
                gcom.GetChild("Text_City").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["City"].ValueAsString();
            }
            else
            {
                gcom.GetChild("Text_City").asTextField.text = "未填写城市";
            }

            if (jd["Data"]["item"].ValueAsArray()[i]["IsLingDu"] != null)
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
            // OnClick turns this "ZP" plus index name back into the item's index in jd.
            gcom.name = "ZP" + i;
            gcom.onClick.Add(OnClick);
        }
        Text_Introduce.text = introduceText;

        RemoveAllFarme();
        StartCoroutine(AddTVFarmeWork());
    }

    void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        // Picks OtherWork or MyWork by comparing the item's UserId with GlobalData.Uid. In both
        // cases this screen's frames and contentPane are hidden before the detail component is
        // added. The name then reaches the switch below but matches none of its cases.
        if (name.Substring(0,2) =="ZP")
        {
            int id = int.Parse(Regex.Replace(name, @"[^0-9.]+", ""));
            int userid = jd["Data"]["item"].ValueAsArray()[id]["UserId"].ValueAsInt();
            if (userid.ToString() != GlobalData.Uid)
            {
                HideAllFarme();
                contentPane.visible = false;
                GlobalData.Instance.gameObject.AddComponent<OtherWork>().ZPObj = jd["Data"]["item"].ValueAsArray()[id];
            }
            else
            {
                HideAllFarme();
                contentPane.visible = false;
                GlobalData.Instance.gameObject.AddComponent<MyWork>().ZPObj = jd["Data"]["item"].ValueAsArray()[id];
            }
        }
        switch (name)
        {
            // Page buttons keep currentType, so paging stays within the active tab.
            case "Btn_Last":
                PlayClickSound();
                CurrentPage--;
                AddProgressTwo();
                XmlCommand.GetZuWorks(CurrentPage, zuid, currentType,loader);
                loader.StartDownAssetBundle(Init);
                break;

            case "Btn_Next":
                PlayClickSound();
                CurrentPage++;
                AddProgressTwo();
                XmlCommand.GetZuWorks(CurrentPage, zuid, currentType,loader);
                loader.StartDownAssetBundle(Init);
                break;
            case "Btn_Return":
                Dispose();
                break;
            // Each tab resets to page 1, moves the selected, untouchable state from SelectBtn to
            // itself, sets currentType and the intro text, shows the overlay, and refetches.
            case "Btn_PaiHang":
                CurrentPage = 1;
                PlayClickSound();
                if (SelectBtn != null)
                {
                    SelectBtn.selected = false;
                    SelectBtn.touchable = true;
                }
                SelectBtn = (e.sender as GButton);
                SelectBtn.selected = true;
                SelectBtn.touchable = false;
                currentType = 0;
                AddProgressTwo();
                introduceText = "位同学上传了《" + TSName + "》，加油！";
                XmlCommand.GetZuWorks(CurrentPage, zuid, currentType,loader);
                loader.StartDownAssetBundle(Init);
                break;
            case "Btn_NewPost":
                CurrentPage = 1;
                PlayClickSound();
                if (SelectBtn != null)
                {
                    SelectBtn.selected = false;
                    SelectBtn.touchable = true;
                }
                SelectBtn = (e.sender as GButton);
                SelectBtn.selected = true;
                SelectBtn.touchable = false;
                currentType = 1;
                AddProgressTwo();
                introduceText = "位同学上传了《" + TSName + "》，加油！";
                XmlCommand.GetZuWorks(CurrentPage, zuid, currentType,loader);
                loader.StartDownAssetBundle(Init);
                break;
            case "Btn_LingDu":
                CurrentPage = 1;
                PlayClickSound();
                if (SelectBtn != null)
                {
                    SelectBtn.selected = false;
                    SelectBtn.touchable = true;
                }
                SelectBtn = (e.sender as GButton);
                SelectBtn.selected = true;
                SelectBtn.touchable = false;
                currentType = 2;
                AddProgressTwo();
                introduceText = "位同学的《" + TSName + "》被评为了领读作品！";
                XmlCommand.GetZuWorks(CurrentPage, zuid, currentType,loader);
                loader.StartDownAssetBundle(Init);
                break;
            // Opens LingDuBiaoZhun without changing the selected tab or reloading.
            case "Btn_LingDuBiaoZhun":
                PlayClickSound();
                HideAllFarme();
                GlobalData.Instance.gameObject.AddComponent<LingDuBiaoZhun>();
                break;
        }
    }

    /// <summary>
    /// Reloads the current page and tab, with the overlay, so another component can refresh this
    /// list.
    /// </summary>
    public void RefreshState()
    {
        AddProgressTwo();
        XmlCommand.GetZuWorks(CurrentPage, zuid, currentType, loader);
        loader.StartDownAssetBundle(Init);
    }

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

    /// <summary>
    /// On TV a new TangShi component is added. Elsewhere an existing TangShi is revived by
    /// restarting its TangShiLingDu coroutine, showing its frames, and making its contentPane
    /// visible again.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        if (IsTv)
        {
            GlobalData.Instance.gameObject.AddComponent<TangShi>();
        }
        else if (GlobalData.Instance.GetComponent<TangShi>() != null)
        {
            TangShi tangShi = GlobalData.Instance.GetComponent<TangShi>();
            tangShi.StartCoroutine(tangShi.TangShiLingDu());
            tangShi.ShowAllFarme();
            tangShi.contentPane.visible = true;
        }
    }
}
