/*
 * Shows a user's messages six per page, either the viewer's own or another user's chosen by
 * userid, and lets the viewer delete their own. Start queues the first page request and then the
 * UI package; ShowUI caches the controls and calls Init. Each page change or delete queues a
 * request, puts up a progress overlay and runs Init again when the loader finishes. Init disposes
 * the overlay held in gcom, reads the response and rebuilds the list.
 */
using System.Text.RegularExpressions;
using FairyGUI;
using LitJson;
using UnityEngine;

public class AllLiuYanUI : FGUI {

    /// <summary>
    /// Must be set before Start. It is compared with GlobalData.Uid to choose the own-or-other
    /// request and to reveal the delete buttons.
    /// </summary>
    public string userid;
    /// <summary>
    /// Page numbers start at 1.
    /// </summary>
    int currentPage = 1;
    JsonData jd;
    int totalPage;
    GButton Btn_Last;
    GButton Btn_Next;
    GList List_Com;
    /// <summary>
    /// Progress overlay from the latest request; the next Init disposes it.
    /// </summary>
    GComponent gcom;
    GTextField Text_Page;
    GTextField Text_AllLiuYanCount;
    public override void Awake() {

    }

    public override void Start() {

        GetAllMessage();

        if (IsWeb) {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "allliuyanui.unity3d", "");
            loader.StartDownAssetBundle(() => {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "allliuyanui.unity3d"));
                ShowUI();
            }, true);
        } else {
            AddGuiResByLocal("allliuyanui");
            loader.StartDownAssetBundle(ShowUI, true);
        }
    }

    void ShowUI() {

        AddGuiToScreen("AllLiuYanUI", "AllLiuYanUI");

        Btn_Last = contentPane.GetChild("Btn_Last").asButton;
        Btn_Next = contentPane.GetChild("Btn_Next").asButton;
        List_Com = contentPane.GetChild("List_Com").asList;
        Text_Page = contentPane.GetChild("Text_Page").asTextField;
        Text_AllLiuYanCount = contentPane.GetChild("Text_AllLiuYanCount").asTextField;
        Btn_Last.onClick.Add(OnClick);
        Btn_Next.onClick.Add(OnClick);
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);

        Btn_Last.visible = false;

        Init();
    }

    void Init() {
        if(gcom != null) {
            gcom.Dispose();
        }
        // Reads the same response key that GetAllMessage queued for this userid.
        jd = JsonMapper.ToObject(loader.GetString(userid == GlobalData.Uid ? "GetMyWorkAllMessage" : "GetUserWorkAllMessage"));

        // Rounds up: a total of 13 gives 3 pages, and 0 gives 0.
        totalPage = (int)Mathf.Ceil((float)jd["Data"]["total"].ValueAsInt() / 6);
        Debug.Log("总页数:" + totalPage);
        // For example, if the total drops from 7 to 6 while on page 2, totalPage becomes 1, so
        // page 1 is fetched and Init runs again. A totalPage of 0 skips this.
        if (currentPage > totalPage && totalPage > 0) {//删除后总页数变少，重新取最后一页
            currentPage = totalPage;
            Btn_Last.visible = currentPage > 1;
            GetAllMessage();
            loader.StartDownAssetBundle(Init);
            return;
        }
        Text_Page.text = currentPage + "/" + totalPage;
        Text_AllLiuYanCount.text = jd["Data"]["total"].ValueAsInt() + "";
       
        // Hides Next on the last page. Last's visibility is handled in OnClick and in the block
        // above.
        if (currentPage >= totalPage) {
            Btn_Next.visible = false;
            currentPage = totalPage;
        }

        List_Com.RemoveChildrenToPool();
        // Items come from the pool, so state left by the previous page, such as a visible delete
        // button, can carry over.
        for (int i = 0; i < jd["Data"]["item"].Count; i++) {

            GComponent gcom = List_Com.AddItemFromPool().asCom;

            // The real face is shown when IsFace is 1 or 2 or the entry belongs to the current
            // user; otherwise the default image is used.
            if (jd["Data"]["item"].ValueAsArray()[i]["IsFace"].ValueAsInt() == 2 || jd["Data"]["item"].ValueAsArray()[i]["IsFace"].ValueAsInt() == 1 || GlobalData.Uid == jd["Data"]["item"].ValueAsArray()[i]["UserId"].ValueAsString()) {
                (gcom.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"]["item"].ValueAsArray()[i]["Face"].ValueAsString());
            } else {
                (gcom.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "default.png");
            }


            gcom.GetChild("Text_Name").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["NickName"].ValueAsString();
            gcom.GetChild("Text_Message").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["Message"].ValueAsString();
            gcom.GetChild("Text_Time").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["AddTime"].ValueAsString();

            // Child 5 is the delete button. It is made visible only when viewing your own messages
            // and is named "Liu" plus the message lid so OnClick can recover it.
            gcom.GetChildAt(5).onClick.Add(OnClick);
            int lid = jd["Data"]["item"].ValueAsArray()[i]["lid"].ValueAsInt();
            if(userid == GlobalData.Uid) {
                gcom.GetChildAt(5).visible = true;
            }
            gcom.GetChildAt(5).name = "Liu" + lid;
        }
    }

    void OnClick(EventContext e) {
        string tempname = (e.sender as GObject).name;
        Debug.Log(tempname);
        // Substring needs at least 3 characters; every button name here qualifies.
        if(tempname.Substring(0,3) == "Liu") {

            PlayClickSound();

            gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
            contentPane.AddChild(gcom);
            gcom.width = contentPane.width;
            gcom.height = contentPane.height;

            // Deletes by the lid parsed from the name: "Liu305" gives 305.
            XmlCommand.DeleteMessage(int.Parse(Regex.Replace(tempname, "[^0-9.]+", "")), loader);

            loader.StartDownAssetBundle(()=> {

                jd = loader.GetString("DeleteMessage");
                // After the delete, the current page is fetched again with the own-messages
                // request, and Init pulls currentPage back if that page no longer exists.
                XmlCommand.GetMyWorkAllMessage(currentPage, loader);

                loader.StartDownAssetBundle(Init);

            });

        }else if(tempname == "Btn_Return") {
            Dispose(false);
        }else if(tempname == "Btn_Last") {

            PlayClickSound();

            // The page label and button visibility change at once, before the response arrives;
            // Init then redraws the list.
            currentPage--;

            Text_Page.text = currentPage + "/" + totalPage;
            Btn_Next.visible = true;
            if (currentPage <= 1) {
                Btn_Last.visible = false;
            }

            gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
            contentPane.AddChild(gcom);
            gcom.width = contentPane.width;
            gcom.height = contentPane.height;

            GetAllMessage();

            loader.StartDownAssetBundle(Init);

        } else if (tempname == "Btn_Next") {
            PlayClickSound();

            currentPage++;

            Text_Page.text = currentPage + "/" + totalPage;
            Btn_Last.visible = true;
            if (currentPage >= totalPage) {
                Btn_Next.visible = false;
            }

            gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
            contentPane.AddChild(gcom);
            gcom.width = contentPane.width;
            gcom.height = contentPane.height;

            GetAllMessage();

            loader.StartDownAssetBundle(Init);
        }
    }
    //别人的留言用GetUserWorkAllMessage
    void GetAllMessage() {
        if (userid == GlobalData.Uid) {
            XmlCommand.GetMyWorkAllMessage(currentPage, loader);
        } else {
            XmlCommand.GetUserWorkAllMessage(currentPage, userid, loader);
        }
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
