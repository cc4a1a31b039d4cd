/*
 * Shows every user's works fourteen per page, ordered by one of two list types. Start queues page
 * 1 of type 1, then loads the UI package. ShowUI wires the buttons and calls Init, which disposes
 * the progress overlay, reads the response and rebuilds the list. Paging and type buttons queue a
 * new request and run Init again. Clicking a work attaches either an OtherWork or a MyWork
 * component, depending on whether the viewer owns it, and hands it that work's JSON.
 */
using System.Text.RegularExpressions;
using FairyGUI;
using LitJson;
using UnityEngine;

public class AllTSWork : FGUI {

    int currentPage = 1;
    GButton Btn_Last;
    GButton Btn_Next;
    int totalPage;
    public JsonData jd;
    GList List_Works;
    /// <summary>
    /// Progress overlay created by AddProgressTwo; the next Init disposes it.
    /// </summary>
    GComponent gcom;
    GTextField Text_Page;
    /// <summary>
    /// List type passed to GetAllWorks. It starts at 1, matching the value Start sends; Btn_PaiHang
    /// sets 0 and Btn_NewPost sets 1.
    /// </summary>
    int currentType = 1;
    public override void Awake() {
        
    }

    public override void Start() {

        // Queued before the package so the works response comes down in the same loader run that
        // ends in ShowUI.
        XmlCommand.GetAllWorks(currentPage, 1, loader);

        if (IsWeb) {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "alltswork.unity3d", "");
            loader.StartDownAssetBundle(() => {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "alltswork.unity3d"));
                ShowUI();
            }, true);
        } else {
            AddGuiResByLocal("alltswork");
            loader.StartDownAssetBundle(ShowUI, true);

        }
    }

    void ShowUI() {
        AddGuiToScreen("ALLTSWork", "ALLTSWork");

        Btn_Last = contentPane.GetChild("Btn_Last").asButton;
        Btn_Last.visible = false;
        Btn_Next = contentPane.GetChild("Btn_Next").asButton;
        List_Works = contentPane.GetChild("List_Works").asList;
        Text_Page = contentPane.GetChild("Text_Page").asTextField;
        Btn_Last.onClick.Add(OnClick);
        Btn_Next.onClick.Add(OnClick);
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_PaiHang").onClick.Add(OnClick);
        contentPane.GetChild("Btn_NewPost").onClick.Add(OnClick);

        Init();
    }
    void Init() {
        if (gcom != null) {
            gcom.Dispose();
        }
        jd = JsonMapper.ToObject(loader.GetString("GetAllWorks"));

        // Rounds up: a total of 30 gives 3 pages.
        totalPage = (int)Mathf.Ceil((float)jd["Data"]["total"].ValueAsInt() / 14);
        if(currentPage >= totalPage) {
            Btn_Next.visible = false;
        }
        Text_Page.text = currentPage + "/" + totalPage;
        List_Works.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"]["item"].Count; i++) {
            GComponent gcom = List_Works.AddItemFromPool().asCom;
            if (jd["Data"]["item"].ValueAsArray()[i]["IsFace"].ValueAsInt() == 2 || jd["Data"]["item"].ValueAsArray()[i]["IsFace"].ValueAsInt() == 1 || GlobalData.Uid == jd["Data"]["item"].ValueAsArray()[i]["UserId"].ValueAsString()) {
                (gcom.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"]["item"].ValueAsArray()[i]["Face"].ValueAsString());
            } else {
                (gcom.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "default.png");
            }

            gcom.GetChild("Text_ShiName").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["biaoti"].ValueAsString();
            gcom.GetChild("Text_UserName").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["NickName"].ValueAsString();
            // The name holds the item's position on this page, not a work id; the third item
            // becomes "ZP2". It stays valid only while jd holds the same page.
            gcom.name = "ZP" + i;
            gcom.onClick.Add(OnClick);

        }

    }

    void OnClick(EventContext e) {

        string tempname = (e.sender as GObject).name;
        Debug.Log(tempname);
        if (tempname.Substring(0,2) == "ZP") {

            // Recovers the position, for example "ZP2" gives 2, and uses it to index the current
            // page's items.
            int Id = int.Parse(Regex.Replace(tempname, "[^0-9.]+", ""));

            // The chosen component is added to the GlobalData object and given the work's JSON as
            // ZPObj.
            if (jd["Data"]["item"].ValueAsArray()[Id]["UserId"].ValueAsString() != GlobalData.Uid) {
                GlobalData.Instance.gameObject.AddComponent<OtherWork>().ZPObj = jd["Data"]["item"].ValueAsArray()[Id];
            } else {
                GlobalData.Instance.gameObject.AddComponent<MyWork>().ZPObj = jd["Data"]["item"].ValueAsArray()[Id];
            }

        } else if (tempname == "Btn_Return") {
            Dispose(false);
        } else if (tempname == "Btn_Last") {

            PlayClickSound();

            // The page label and buttons change before the response arrives; Init then redraws the
            // list.
            currentPage--;


            Text_Page.text = currentPage + "/" + totalPage;
            Btn_Next.visible = true;
            if (currentPage <= 1) {
                Btn_Last.visible = false;
            }

            AddProgressTwo();
            XmlCommand.GetAllWorks(currentPage, currentType, loader);

            loader.StartDownAssetBundle(Init);
        } else if (tempname == "Btn_Next") {
            PlayClickSound();

            currentPage++;

            Text_Page.text = currentPage + "/" + totalPage;
            Btn_Last.visible = true;
            if (currentPage >= totalPage) {
                Btn_Next.visible = false;
            }

            AddProgressTwo();
            XmlCommand.GetAllWorks(currentPage, currentType, loader);

            loader.StartDownAssetBundle(Init );
        }else if(tempname == "Btn_PaiHang") {
            PlayClickSound();

            // Switching type keeps currentPage and leaves Last and Next as they are; Init can only
            // hide Next.
            currentType = 0;
            XmlCommand.GetAllWorks(currentPage, currentType, loader);
            AddProgressTwo();
            loader.StartDownAssetBundle(Init);
        }else if(tempname == "Btn_NewPost") {
            PlayClickSound();

            currentType = 1;
            XmlCommand.GetAllWorks(currentPage, currentType, loader);
            AddProgressTwo();
            loader.StartDownAssetBundle(Init);
        }
    }


    /// <summary>
    /// The overlay is sized to the whole pane and stored in gcom so the next Init removes it.
    /// </summary>
    private void AddProgressTwo() {
        gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        contentPane.AddChild(gcom);
        gcom.width = contentPane.width;
        gcom.height = contentPane.height;
    }
    public override void Update() {
        base.Update();
    }

    public override void OnDisable() {
        
    }

    public override void OnDestroy() {
        base.OnDestroy();
    }
}
