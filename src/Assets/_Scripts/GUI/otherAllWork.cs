/*
 * Pages through a user's works ten per page, using XmlCommand.GetUserWorks and reading the reply
 * from loader under the key "GetUserWorks". Start falls back to the current player's UserId when
 * userid is empty, queues page 1 and loads the UI package; ShowUI then wires the buttons and calls
 * Init. A page change updates CurrentPage, adds a LoaderProgressTwo overlay stored in gcom,
 * requests the page and reruns Init, which disposes that overlay and rebuilds the list. Clicking
 * an item adds an OtherWork component holding that item's JSON.
 */
using LitJson;
using System.Text.RegularExpressions;
using FairyGUI;
using UnityEngine;
public class OtherAllWork : FGUI
{
    private GList List_Work;
    private JsonData jd;
    private int CurrentPage = 1;
    private int totalPage;
    private GButton Btn_Last;
    private GButton Btn_Next;
    public string userid;
    private GComponent gcom;
    public override void Awake()
    {
    }
    public override void Start()
    {
        // An empty userid means the current player's works; the id comes from the zpObj of
        // PlayerStateUI.
        if (string.IsNullOrEmpty(userid)) userid = GlobalData.Instance.GetComponent<PlayerStateUI>().zpObj["UserId"].ValueAsInt().ToString();

        XmlCommand.GetUserWorks(userid, CurrentPage, loader);


        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "otheralllwork.unity3d", "");
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "otheralllwork.unity3d"));
                ShowUI();
            });
        }
        else
        {
            AddGuiResByLocal("otheralllwork");
            loader.StartDownAssetBundle(ShowUI);
        }
    }

    private void ShowUI()
    {
        AddGuiToScreen("OtherAlllWork", "OtherAlllWork");

        List_Work = contentPane.GetChild("List_Work").asList;
        Btn_Last = contentPane.GetChild("Btn_Last").asButton;
        Btn_Next = contentPane.GetChild("Btn_Next").asButton;

        //添加事件监听
        Btn_Last.onClick.Add(OnClick);
        Btn_Next.onClick.Add(OnClick);
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_PingJia").onClick.Add(OnClick);
        contentPane.GetChild("Btn_LiuYan").onClick.Add(OnClick);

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
        // Float division keeps the remainder, e.g. a total of 23 gives ceil(2.3) = 3 pages; a
        // total of 0 gives 0 pages, and the check below then hides Btn_Next.
        totalPage = (int)Mathf.Ceil(jd["Data"]["total"].ValueAsInt() / 10.0f);
        // Init only hides Btn_Next; the Btn_Last case is what shows it again.
        if (CurrentPage >= totalPage)
        {
            Btn_Next.visible = false;
        }
        List_Work.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"]["item"].Count; i++)
        {
            GComponent com = List_Work.AddItemFromPool().asCom;
            // The number is the item's position in this page's item array, not an id, so OnClick
            // indexes jd with it directly, e.g. "ZP2" is the third item.
            com.name = "ZP" + i;
            com.GetChild("Text_ShiName").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["biaoti"].ValueAsString();
            com.GetChild("Text_Zan").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["Zan"] + "";
            com.GetChild("Text_HaoPing").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["GoodRate"] + "";
            com.onClick.Add(OnClick);
        }
    }

    private void OnClick(EventContext e)
    {
        string result = (e.sender as GObject).name;
        Debug.Log(result);
        // Item names never match a switch case, so an item click only runs this branch. The new
        // OtherWork gets ZPObj in the same frame it is added, before its Start runs.
        if (result.Substring(0, 2) == "ZP")
        {
            PlayClickSound();
            int index = int.Parse(Regex.Replace(result, "[^0-9.]+", ""));
            GlobalData.Instance.gameObject.AddComponent<OtherWork>().ZPObj = jd["Data"]["item"].ValueAsArray()[index];
        }
        switch (result)
        {
            case "Btn_Last":
                PlayClickSound();
                // Page 1 hides Btn_Last and any step back shows Btn_Next; the request is queued
                // before the download starts so that Init reads the new page.
                CurrentPage--;
                if (CurrentPage == 1)
                {
                    Btn_Last.visible = false;
                }
                Btn_Next.visible = true;
                AddProgressTwo();
                XmlCommand.GetUserWorks(userid, CurrentPage, loader);
                loader.StartDownAssetBundle(Init, false);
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
                loader.StartDownAssetBundle(Init, false);
                break;
            case "Btn_Return":
                Dispose(false);
                break;
            case "Btn_PingJia"://评价
                PlayClickSound();
                GlobalData.Instance.gameObject.AddComponent<AllZanUI>().userid = userid;
                break;
            case "Btn_LiuYan"://留言
                PlayClickSound();
                GlobalData.Instance.gameObject.AddComponent<AllLiuYanUI>().userid = userid;
                break;
        }
    }


    /// <summary>
    /// The overlay covers the whole pane and is kept in gcom so the next Init can dispose it.
    /// </summary>
    private void AddProgressTwo()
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
