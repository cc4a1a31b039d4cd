/*
 * Lists one user's works ten per page, with paging, a return button, and buttons that open that
 * user's likes and messages. Start takes userid from PlayerStateUI when none was set, queues the
 * first "GetUserWorks" request, and loads the UI package. ShowUI then wires the buttons and calls
 * Init, which parses the response into jd and rebuilds the pooled list. Page buttons change
 * CurrentPage, adjust button visibility themselves, show an overlay, and refetch with Init as the
 * callback.
 */
using FairyGUI;
using LitJson;
using System.Text.RegularExpressions;
using UnityEngine;

public class OtherTSAllWork : FGUI
{

    GList List_Work;
    /// <summary>
    /// One-based page number sent to GetUserWorks.
    /// </summary>
    private int CurrentPage = 1;
    JsonData jd;
    int totalPage;
    GButton Btn_Last;
    GButton Btn_Next;
    public string userid;
    GComponent gcom;
    public override void Awake()
    {

    }

    public override void Start()
    {
        // Without a userid from the creator, the UserId of PlayerStateUI's zpObj is used as a
        // string.
        if (string.IsNullOrEmpty(userid)) userid = GlobalData.Instance.GetComponent<PlayerStateUI>().zpObj["UserId"].ValueAsInt().ToString();
        XmlCommand.GetUserWorks(userid, CurrentPage,loader);
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "othertsallwork.unity3d", "");
            loader.StartDownAssetBundle(() => {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "othertsallwork.unity3d"));
                ShowUI();
            }, true);
        }
        else
        {
            AddGuiResByLocal("othertsallwork");
            loader.StartDownAssetBundle(ShowUI, true);
        }

    }

    private void ShowUI()
    {

        AddGuiToScreen("OtherTSAllWork", "OtherTSAllWork");
        List_Work = contentPane.GetChild("List_Work").asList;
        Btn_Last = contentPane.GetChild("Btn_Last").asButton;
        Btn_Next = contentPane.GetChild("Btn_Next").asButton;
        Btn_Last.onClick.Add(OnClick);
        Btn_Next.onClick.Add(OnClick);
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_PingJia").onClick.Add(OnClick);
        contentPane.GetChild("Btn_LiuYan").onClick.Add(OnClick);
        // The first load is page 1, so Btn_Last starts hidden. After that OnClick maintains both
        // buttons, while Init only ever hides Btn_Next.
        Btn_Last.visible = false;
        Init();
       
    }

    private void Init()
    {

        if (gcom != null)
        {
            gcom.Dispose();
        }
        jd = JsonMapper.ToObject(loader.GetString("GetUserWorks"));
        // Ten items per page, rounded up: 25 works give ceil(2.5) = 3 pages.
        totalPage = (int)Mathf.Ceil(jd["Data"]["total"].ValueAsInt() / 10f);
        if (CurrentPage >= totalPage)
        {
            Btn_Next.visible = false;
        }
        List_Work.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"]["item"].Count; i++)
        {
            GComponent gcom = List_Work.AddItemFromPool().asCom;
            // The "ZP" plus index name is parsed back by OnClick to find the item in jd.
            gcom.name = "ZP" + i;

            gcom.GetChild("Text_ShiName").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["biaoti"].ValueAsString();
            gcom.GetChild("Text_Zan").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["Zan"].ValueAsString();
            gcom.GetChild("Text_HaoPing").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["GoodRate"].ValueAsString();

            Debug.Log(GlobalData.PostServer + "/" + jd["Data"]["item"].ValueAsArray()[i]["imgsrc"]);

            // When imgsrc is present it is used directly as the image URL. Otherwise the remote
            // default image is loaded.
            if (jd["Data"]["item"].ValueAsArray()[i]["imgsrc"] != null)
            {
                ((MyGLoader)gcom.GetChild("Loader_Img").asLoader).AddUrl(jd["Data"]["item"].ValueAsArray()[i]["imgsrc"].ValueAsString(),false);
            }
            else
            {
                ((MyGLoader)gcom.GetChild("Loader_Img").asLoader).AddUrl(GlobalData.LibRemote + "default.png",false);
            }
            gcom.onClick.Add(OnClick);
        }
    }

    void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        if (name.Substring(0,2) =="ZP")
        {
            // "ZP3" becomes "3", so item 3 of the current response is handed to a new OtherWork
            // component.
            int id = int.Parse(Regex.Replace(name, @"[^0-9.]+", ""));
            GlobalData.Instance.gameObject.AddComponent<OtherWork>().ZPObj = jd["Data"]["item"].ValueAsArray()[id];
            return;
        }
        switch (name)
        {
            // Leaving page 2 for page 1 hides Btn_Last, and Btn_Next always reappears. Btn_Next
            // below hides itself on reaching totalPage from the last parsed response.
            case "Btn_Last":
                PlayClickSound();
                CurrentPage--;
                if (CurrentPage==1)
                {
                    Btn_Last.visible = false;
                }
                Btn_Next.visible = true;
                AddProgressTwo();
                XmlCommand.GetUserWorks(userid, CurrentPage, loader);
                loader.StartDownAssetBundle(Init);
                break;

            case "Btn_Next":
                PlayClickSound();
                CurrentPage++;
                if (CurrentPage >= totalPage)
                {
                    Btn_Next.visible = false;
                }
                Btn_Last.visible = true;
                AddProgressTwo();
                XmlCommand.GetUserWorks(userid, CurrentPage, loader);
                loader.StartDownAssetBundle(Init);
                break;
            case "Btn_Return":
                Dispose();
                break;
            case "Btn_PingJia":
                PlayClickSound();
                // The likes and messages screens are separate components, each given the same
                // userid.
                GlobalData.Instance.gameObject.AddComponent<AllZanUI>().userid = userid;
                break;
            case "Btn_LiuYan":
                PlayClickSound();
                GlobalData.Instance.gameObject.AddComponent<AllLiuYanUI>().userid = userid;
                break;

        }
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
    public override void OnDestroy()
    {

        base.OnDestroy();
    }
}
