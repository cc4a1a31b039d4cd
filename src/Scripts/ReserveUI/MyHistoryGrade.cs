/*
 * Shows the user's past results for one unit, listed one row per record, with the user's profile
 * header above them. Start registers the history request on the shared loader, then loads the UI
 * package either as an asset bundle from the web server or from local resources. ShowUI runs as
 * the download callback and reads the "GetMyHistory" response from loader, so it depends on that
 * request having been registered first. The return button disposes the view, and OnDestroy makes
 * ReserveUI visible again.
 */
using FairyGUI;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

public class MyHistoryGrade : FGUI
{
    /// <summary>
    /// Must be set before Start runs, because Start sends it with the history request and ShowUI
    /// prints it in the tip label, e.g. 3 gives "第3单元".
    /// </summary>
    public int id;
    private GList List_Grade;
    private JsonData jd;

    public override void Awake()
    {

    }
    public override void Start()
    {
        // Registered before StartDownAssetBundle; ShowUI later fetches the result from loader
        // under the key "GetMyHistory".
        XmlCommand.GetMyHistory(id, loader);
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "myhistorygrade.unity3d", "");
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "myhistorygrade.unity3d", false));
                ShowUI();
            }, true);
        }
        else
        {
            AddGuiResByLocal("myhistorygrade");
            loader.StartDownAssetBundle(ShowUI, true);
        }
    }

    /// <summary>
    /// Called by name through Invoke in ShowUI, so renaming it silently stops the TV frame from
    /// being added.
    /// </summary>
    void AddTVFarme()
    {
        AddFarme(contentPane.GetChild("Btn_Return"), false);
    }

    void ShowUI()
    {
        AddGuiToScreen("MyHistoryGrade", "MyHistoryGrade");
        contentPane.GetChild("Text_Tip").asTextField.text = "第" + id + "单元";

        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);

        List_Grade = contentPane.GetChild("List_Grade").asList;
        // Returns any existing rows to the pool before the list is rebuilt from the response.
        List_Grade.RemoveChildrenToPool();
        jd = JsonMapper.ToObject(loader.GetString("GetMyHistory"));
        // One row per entry in Data. Text_Level is the 1-based position, so the third entry shows
        // "3", and YTime gets a seconds suffix.
        for (int i = 0; i < jd["Data"].Count; i++)
        {
            GComponent gcom = List_Grade.AddItemFromPool().asCom;
            gcom.GetChild("Text_Level").asTextField.text = (i + 1).ToString();
            gcom.GetChild("Text_AddTime").asTextField.textFormat.size = 35;
            gcom.GetChild("Text_Time").asTextField.text = jd["Data"].ValueAsArray()[i]["YTime"] + "秒";
            gcom.GetChild("Text_AddTime").asTextField.text = jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString();
        }

        // With no face URL the head loader is left untouched.
        if (!string.IsNullOrEmpty(GlobalData.Face))
        {
            MyGLoader loaderhead = contentPane.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader;
            loaderhead.AddUrl(GlobalData.Face);
        }
        contentPane.GetChild("Text_AgeAndName").asTextField.text = GlobalData.Age + "岁 " + GlobalData.UserBbName;

        // Province and city are joined with no separator; only the province decides whether the
        // placeholder text is shown.
        if (!string.IsNullOrEmpty(GlobalData.UserProvince))
        {
            contentPane.GetChild("Text_Address").asTextField.text = GlobalData.UserProvince + GlobalData.UserCity;
        }
        else
        {
            contentPane.GetChild("Text_Address").asTextField.text = "未填写城市";
        }

        if (IsTv)
        {
            Invoke("AddTVFarme", 0.1f);
        }
    }
    void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        if (name == "Btn_Return")
        {
            Dispose();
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
    /// Expects a ReserveUI component on GlobalData.Instance; its frames and content pane are shown
    /// again once this view is gone.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        GlobalData.Instance.GetComponent<ReserveUI>().ShowAllFarme();
        GlobalData.Instance.GetComponent<ReserveUI>().contentPane.visible = true;
    }

}
