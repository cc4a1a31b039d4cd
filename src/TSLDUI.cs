/*
 * Shows a paged list of works fetched as JSON, with the page count based on twelve entries per
 * page. Start loads the UI package, either as an asset bundle from the web server or from local
 * resources, and queues the GetNewLingDu request for the current page on the shared loader; once
 * both arrive, ShowUI binds the controls and calls Init, which parses the response and fills the
 * list. The last and next buttons change currentPage, cover the panel with a progress component
 * kept in gcom, and request the page again with Init as the callback. Init disposes that overlay
 * before it redraws.
 */
using UnityEngine;
using FairyGUI;
using System;
using LitJson;

public class TSLDUI : FGUI {
	GList List_Works;
	GButton Btn_Last, Btn_Next;
	public override void Awake(){
		
	}
	/// <summary>
	/// Pages are counted from 1; totalPage is recomputed by Init from each response.
	/// </summary>
	int currentPage = 1;
	int totalPage;
	int zuid;
    public JsonData jd;
    public override void Start(){
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "tsldui.unity3d", "");
            // The data request is queued before the download starts, so ShowUI runs only after
            // both the package and the page data are loaded.
            XmlCommand.GetNewLingDu(currentPage,loader);
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "tsldui.unity3d", false));
                ShowUI();
            }, true);
        }
        else
        {
            AddGuiResByLocal("tsldui");
            XmlCommand.GetNewLingDu(currentPage, loader);
            loader.StartDownAssetBundle(ShowUI, true);
        }
    }


    GTextField Text_LDZPCount, Text_LDPeopleCount;
    void ShowUI()
    {
        AddGuiToScreen("TSLDUI", "TSLDUI");
        Btn_Last = contentPane.GetChild("Btn_Last").asButton;
        Btn_Next = contentPane.GetChild("Btn_Next").asButton;
        Btn_Last.onClick.Add(OnClick);
        Btn_Next.onClick.Add(OnClick);
        Btn_Last.visible = false;
        Text_LDZPCount = contentPane.GetChild("Text_LDZPCount").asTextField;
        Text_LDPeopleCount = contentPane.GetChild("Text_LDPeopleCount").asTextField;
        Text_Page = contentPane.GetChild("Text_Page").asTextField;
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        Init();
    }
    int currentType=0;
    GComponent gcom;
    GTextField Text_Page;
    void Init()
    {
        // gcom is null on first load and after a page change holds the progress overlay added by
        // OnClick, which is removed here once the new data has arrived.
        if (gcom!=null)
        {
            gcom.Dispose();
        }
        jd = JsonMapper.ToObject(loader.GetString("GetNewLingDu", true));

        Text_LDZPCount.text = jd["Data"]["zuopin"].ValueAsInt().ToString();
        Text_LDPeopleCount.text = jd["Data"]["total"].ValueAsInt().ToString();
        // Uses the "total" field: 25 gives 25 / 12f = 2.08, rounded up to 3 pages; 0 gives 0
        // pages, so the check below hides Next.
        totalPage = (int)Mathf.Ceil((jd["Data"]["total"].ValueAsInt() / 12f));
        Text_Page.text = currentPage + "/" + totalPage;
        // Next is only hidden here; the Btn_Last handler shows it again.
        if (currentPage>=totalPage)
        {
            Btn_Next.visible = false;
        }
        List_Works = contentPane.GetChild("List_Works").asList;
        // Items from the previous page go back to the pool, and AddItemFromPool below reuses them.
        List_Works.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"]["item"].Count; i++)
        {
            GComponent com = List_Works.AddItemFromPool().asCom;
            // The real face URL is used when IsFace is 1 or 2 or the entry is the current user's;
            // otherwise a default avatar from LibRemote is shown.
            if (jd["Data"]["item"].ValueAsArray()[i]["IsFace"].ValueAsInt() == 2
                || jd["Data"]["item"].ValueAsArray()[i]["IsFace"].ValueAsInt() == 1
                || GlobalData.Uid == jd["Data"]["item"].ValueAsArray()[i]["UserId"].ValueAsString())
            {
                (com.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.PostServer + "/" + jd["Data"]["item"].ValueAsArray()[i]["Face"], false);
            }
            else
            {
                (com.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "游客头像.png", false);
            }
            // Age counts the birth year as 1, so a birth year five years before the current one
            // shows 6. It stays 1 when Birthday is missing or shorter than four characters.
            int age = 1;
            if (jd["Data"]["item"].ValueAsArray()[i]["Birthday"]!=null && jd["Data"]["item"].ValueAsArray()[i]["Birthday"].ValueAsString().Length >= 4)
            {
                age = System.DateTime.Now.Year - int.Parse(jd["Data"]["item"].ValueAsArray()[i]["Birthday"].ValueAsString().Substring(0, 4)) + 1;
            }
            com.GetChild("Text_AgeAndName").asTextField.text = age + "岁  " + jd["Data"]["item"].ValueAsArray()[i]["NickName"];
            if (jd["Data"]["item"].ValueAsArray()[i]["City"]!=null)
            {
                com.GetChild("Text_City").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["City"].ValueAsString();
            }
            else
            {
                com.GetChild("Text_City").asTextField.text = "未填写城市";
            }
            // The "ZP" prefix lets OnClick recognise list items, whose clicks it then ignores.
            com.name = "ZP" + i;
            com.onClick.Add(OnClick);
        }
    }

    private void OnClick(EventContext e)
    {
        string strName = (e.sender as GObject).name;
        Debug.Log(strName);
        // Substring(0, 2) needs a sender name of at least two characters, which every handler
        // registered in this class has.
        if (strName.Substring(0, 2) == "ZP")
        {
            return;
        }
        switch (strName)
        {
            case "Btn_Last":
                {
                    PlayClickSound();
                    // The counter and page label change at once, before the new page's data has
                    // loaded.
                    currentPage -- ;
                    Text_Page.text = currentPage + "/" + totalPage;
                    Btn_Next.visible = true;
                    if (currentPage <= 1)
                    {
                        Btn_Last.visible = false;
                    }
                    
                    // The overlay covers the whole panel while loading, and its reference is kept
                    // in gcom so that Init can dispose it.
                    gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
                    gcom.width = contentPane.width;
                    gcom.height = contentPane.height;
                    contentPane.AddChild(gcom);
                    XmlCommand.GetNewLingDu(currentPage, loader);
                    loader.StartDownAssetBundle(Init,false);
                }
                break;
            case "Btn_Next":
                {
                    PlayClickSound();
                    currentPage ++ ;
                    Text_Page.text = currentPage + "/" + totalPage;
                    Btn_Last.visible = true;
                    gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
                    gcom.width = contentPane.width;
                    gcom.height = contentPane.height;
                    contentPane.AddChild(gcom);
                    // Unlike Btn_Last, this checks the bound after incrementing, so Next hides on
                    // reaching the last page.
                    if (currentPage >= totalPage)
                    {
                        Btn_Next.visible = false;
                    }
                    XmlCommand.GetNewLingDu(currentPage, loader);
                    loader.StartDownAssetBundle(Init, false);
                }
                break;

            case "Btn_Return":
                {
                    // Closes this window; there is no further paging after return.
                    Dispose(false);
                }
                break;

            default:
                break;
        }
    }

    // Update is called once per frame
    public override void Update () {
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
