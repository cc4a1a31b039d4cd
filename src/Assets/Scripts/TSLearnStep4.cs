/*
 * Shows the final step of a poem lesson and routes the user onward. Start queues the
 * GetTangshiWordList request. On web it then downloads and registers the tslearnstep4 asset
 * bundle; elsewhere it adds the local package, and in both cases ShowUI runs once loading ends.
 * ShowUI fills the Peichenzi word list, the picture, number and title, and wires six buttons to
 * OnClick. Most buttons close this screen and either bring back TSLearnUI or hand control to
 * TangShi; the recording button may first ask for a new user name before opening LuYin with jd.
 */
using LitJson;
using UnityEngine;
using FairyGUI;
using System;

public class TSLearnStep4 : FGUI
{

    /// <summary>
    /// Poem data under Data (ZuId, biaoti, Peichenzi). It is assigned by the creator before Start
    /// runs and is passed on to LuYin.
    /// </summary>
    public JsonData jd;
    private GList List_Zi;
    /// <summary>
    /// Progress overlay made by AddProgressTwo and disposed in the UpdateUserName callback.
    /// </summary>
    private GComponent gcom;

    public override void Awake()
    {


    }

    //数据初始化
    public override void Start()
    {
        // Queued before any download starts, so the response is in loader under GetTangshiWordList
        // by the time ShowUI reads it.
        XmlCommand.GetTangshiWordList(loader);
        if (IsWeb)
        {
            //2.添加包裹
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "tslearnstep4.unity3d", "");
            //3.开始下载
            loader.StartDownAssetBundle(() => {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "tslearnstep4.unity3d", false));
                ShowUI();
            }, true);
            // Keeps the web path from also running the local-package load below.
            return;
        }
        AddGuiResByLocal("tslearnstep4");

        //4.开始加载
        loader.StartDownAssetBundle(ShowUI, true);
    }
    //ui显示
    private void ShowUI()
    {
        AddGuiToScreen("TSLearnStep4", "TSLearnStep4");
        List_Zi = contentPane.GetChild("List_Zi").asList;
        List_Zi.RemoveChildrenToPool();
        // Peichenzi is split on '|' with one list item per part, the same way as the Word list in
        // TSLearnStep3.
        for (int i = 0, count = jd["Data"]["Peichenzi"].ValueAsString().Split('|').Length; i < count; i++)
        {
            List_Zi.AddItemFromPool().asCom.GetChild("Text_Zi").asTextField.text = jd["Data"]["Peichenzi"].ValueAsString().Split('|')[i];
        }
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Last").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Next").onClick.Add(OnClick);
        contentPane.GetChild("Btn_LearnAgain").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Share").onClick.Add(OnClick);
        contentPane.GetChild("Btn_PostLY").onClick.Add(OnClick);
        GLoader loader_ShiBg = contentPane.GetChild("Com_Loader").asCom.GetChild("Loader_Shi").asLoader;
        var jddata = JsonMapper.ToObject(loader.GetString("GetTangshiWordList", false));
        Debug.Log(GlobalData.LibRemote + "tangshi/pic/ " + jd["Data"]["ZuId"].ValueAsInt() + "_1.png");
        (loader_ShiBg as MyGLoader).AddUrl(GlobalData.LibRemote + "tangshi/pic/" + jd["Data"]["ZuId"].ValueAsInt() + "_1.png");
        contentPane.GetChild("Text_Num").asTextField.text = jd["Data"]["ZuId"].ValueAsInt().ToString();
        contentPane.GetChild("Text_ShiName").asTextField.text = jd["Data"]["biaoti"].ValueAsString();
        // Invoke finds AddTVFarme by name after 0.1 seconds, so renaming that method without
        // updating this string stops it from running.
        Invoke("AddTVFarme", 0.1f);
    }

    /// <summary>
    /// Applies AddFarme to five buttons; Btn_Share is not among them.
    /// </summary>
    private void AddTVFarme()
    {
        AddFarme(contentPane.GetChild("Btn_Next"));
        AddFarme(contentPane.GetChild("Btn_Last"));
        AddFarme(contentPane.GetChild("Btn_LearnAgain"));
        AddFarme(contentPane.GetChild("Btn_PostLY"));
        AddFarme(contentPane.GetChild("Btn_Return"));
    }

    /// <summary>
    /// Covers the whole pane with the Public/LoaderProgressTwo component and keeps it in gcom so
    /// the rename callback can remove it.
    /// </summary>
    private void AddProgressTwo()
    {
        gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        contentPane.AddChild(gcom);
        gcom.width = contentPane.width;
        gcom.height = contentPane.height;
    }
    //点击事件
    private void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        switch (name)
        {
            case "Btn_Return":
                Dispose(false);
                // Both this screen and the TSLearnUI component are closed before TangShi is
                // recreated on TV or restored elsewhere.
                GlobalData.Instance.gameObject.GetComponent<TSLearnUI>().Dispose(false);
                if (IsTv)
                    GlobalData.Instance.gameObject.AddComponent<TangShi>();
                else
                {
                    // Off TV the existing TangShi component is reused: its TangShiLingDu coroutine
                    // is restarted, its frames are shown and its pane is made visible again.
                    GlobalData.Instance.GetComponent<TangShi>().StartCoroutine(GlobalData.Instance.GetComponent<TangShi>().TangShiLingDu());
                    GlobalData.Instance.GetComponent<TangShi>().ShowAllFarme();
                    GlobalData.Instance.GetComponent<TangShi>().contentPane.visible = true;
                }

                break;
            case "Btn_Last":
                Dispose(false);
                // Returns to the TSLearnUI screen still on the object, replaying its audio and
                // showing its pane.
                GlobalData.Instance.gameObject.GetComponent<TSLearnUI>().PlayMp3();
                GlobalData.Instance.gameObject.GetComponent<TSLearnUI>().ShowAllFarme();
                GlobalData.Instance.gameObject.GetComponent<TSLearnUI>().contentPane.visible = true;
                break;
            case "Btn_Next":
                Dispose(false);
                GlobalData.Instance.gameObject.GetComponent<TSLearnUI>().Dispose(false);
                if (IsTv)
                    GlobalData.Instance.gameObject.AddComponent<TangShi>();
                else
                {
                    GlobalData.Instance.GetComponent<TangShi>().StartCoroutine(GlobalData.Instance.GetComponent<TangShi>().TangShiLingDu());
                    GlobalData.Instance.GetComponent<TangShi>().ShowAllFarme();
                    GlobalData.Instance.GetComponent<TangShi>().contentPane.visible = true;
                }
                break;
            case "Btn_LearnAgain":
                Dispose(false);
                // Reuses the same TSLearnUI but calls its Init to restart it.
                GlobalData.Instance.gameObject.GetComponent<TSLearnUI>().Init();
                GlobalData.Instance.gameObject.GetComponent<TSLearnUI>().ShowAllFarme();
                GlobalData.Instance.gameObject.GetComponent<TSLearnUI>().contentPane.visible = true;
                break;
            case "Btn_Share":
                break;
            case "Btn_PostLY":
                PlayClickSound();
                // On web and TV the frames are hidden and ShowAllFarme is passed to the tip so it
                // runs when the tip closes.
                if (IsWeb || IsTv)
                {
                    HideAllFarme();
                    GlobalData.popTip.Show("请到移动设备上进行！", PopType.POPTYPE_RIGTH_CLOSE, null, ShowAllFarme);
                }
                else
                {
                    // When UserBbName equals UserAccount, a name must be set through the
                    // Com_ChangeName dialog before LuYin opens; otherwise LuYin opens at once.
                    if (GlobalData.UserBbName == GlobalData.UserAccount)
                    {
                        GComponent Com_ChangeName = UIPackage.CreateObject("Public", "Com_ChangeName").asCom;

                        Com_ChangeName.width = contentPane.width;
                        Com_ChangeName.height = contentPane.height;
                        GTextField Text_Name = Com_ChangeName.GetChild("Text_Name").asTextField;
                        Text_Name.text = "";
                        contentPane.AddChild(Com_ChangeName);
                        Com_ChangeName.GetChild("Btn_Close").onClick.Add(() => {
                            Com_ChangeName.Dispose();
                        });
                        Com_ChangeName.GetChild("Btn_Confirm").onClick.Add(() => {
                            //用户账号昵称检测
                            if (string.IsNullOrEmpty(Text_Name.text)) { GlobalData.popTip.Show("名字不能为空", PopType.POPTYPE_RIGTH_CLOSE); return; }
                            // Length counts UTF-16 units, so a five-character name passes and a
                            // six-character one is refused.
                            if (Text_Name.text.Length > 5) { GlobalData.popTip.Show("名字不能超过五个字符", PopType.POPTYPE_RIGTH_CLOSE); return; }
                            AddProgressTwo();
                            //修改名字
                            XmlCommand.UpdateUserName(Text_Name.text, loader);
                            loader.StartDownAssetBundle(() => {
                                //删除进度条
                                if (gcom != null)
                                {
                                    gcom.Dispose();
                                }
                                JsonData result = JsonMapper.ToObject(loader.GetString("UpdateUserName", true));
                                // On Code 0 the dialog and both lesson screens close,
                                // MainUI.ChangeState(false) runs and LuYin opens with jd; any
                                // other code shows the reply's Msg.
                                if (result["Code"].ValueAsInt() == 0)
                                {
                                    Com_ChangeName.Dispose();
                                    GlobalData.Instance.GetComponent<MainUI>().ChangeState(false);
                                    Dispose(false);
                                    GlobalData.Instance.gameObject.GetComponent<TSLearnUI>().Dispose(false);
                                    GlobalData.Instance.gameObject.AddComponent<LuYin>().jd = jd;

                                }
                                else
                                {
                                    GlobalData.popTip.Show(result["Msg"].ValueAsString(), PopType.POPTYPE_RIGTH_CLOSE, null, null, "", 3);
                                }
                            }, false);
                        });
                    }
                    else
                    {
                        Dispose(false);
                        GlobalData.Instance.gameObject.GetComponent<TSLearnUI>().Dispose(false);
                        GlobalData.Instance.gameObject.AddComponent<LuYin>().jd = jd;

                    }
                }
                break;
        }
    }

    //更新数据
    public override void Update()
    {
        base.Update();

    }
    //界面关闭显示
    public override void OnDisable()
    {
    }
    //界面销毁时执行
    public override void OnDestroy()
    {
    }

}
