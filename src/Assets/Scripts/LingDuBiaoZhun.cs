/*
 * Loads the "lingdubiaozhun" UI package, either as an AssetBundle from the web server or from
 * local resources, then shows the LingDuBiaoZhun panel with one confirm button. Clicking it
 * disposes the panel. On destroy, the first matching work component on GlobalData.Instance gets
 * its frames and content pane made visible again.
 */
using LitJson;
using UnityEngine;

public class LingDuBiaoZhun : FGUI
{
    public override void Awake()
    {
        if (IsWeb)
        {
            // The bundle key here must match the URL passed to GetAssetBundle in the callback
            // exactly, or the package lookup fails.
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "lingdubiaozhun.unity3d", "");
            // ShowUI waits for this callback because contentPane and Btn_Confirm only exist once
            // the package has been added.
            loader.StartDownAssetBundle(delegate {
                FairyGUI.UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "lingdubiaozhun.unity3d"));
                ShowUI();
            });
        }
        else
        {
            AddGuiResByLocal("lingdubiaozhun");
            loader.StartDownAssetBundle(ShowUI);
        }
    }
    public override void Start()
    {

    }
    void ShowUI()
    {

        AddGuiToScreen("LingDuBiaoZhun", "LingDuBiaoZhun");
        contentPane.GetChild("Btn_Confirm").onClick.Add(new FairyGUI.EventCallback1(OnClick));
        AddTVFarme();
    }
    void AddTVFarme()
    {
        AddFarme(contentPane.GetChild("Btn_Confirm"), false, 0, 0);
    }
    void OnClick(FairyGUI.EventContext e)
    {
        string name = (e.sender as FairyGUI.GObject).name;
        Debug.Log(name);
        // Only Btn_Confirm is wired to this handler, so other sender names fall through without
        // action.
        if (name == "Btn_Confirm")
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

    public override void OnDestroy()
    {
        base.OnDestroy();
        // The else-if chain restores only the first component found, and does nothing if none of
        // the four are present.
        if (GlobalData.Instance.GetComponent<OtherTSWork>() != null)
        {
            GlobalData.Instance.GetComponent<OtherTSWork>().ShowAllFarme();
            GlobalData.Instance.GetComponent<OtherTSWork>().contentPane.visible = true;
        }
        else if (GlobalData.Instance.GetComponent<OtherErGeWork>() != null)
        {
            GlobalData.Instance.GetComponent<OtherErGeWork>().ShowAllFarme();
            GlobalData.Instance.GetComponent<OtherErGeWork>().contentPane.visible = true;
        }
        else if (GlobalData.Instance.GetComponent<OtherWrokTongYao>() != null) {
            GlobalData.Instance.GetComponent<OtherWrokTongYao>().ShowAllFarme();
            GlobalData.Instance.GetComponent<OtherWrokTongYao>().contentPane.visible = true;
        }
        else if (GlobalData.Instance.GetComponent<OtherWrokRaoKouLing>() != null) {
            GlobalData.Instance.GetComponent<OtherWrokRaoKouLing>().ShowAllFarme();
            GlobalData.Instance.GetComponent<OtherWrokRaoKouLing>().contentPane.visible = true;
        }
    }
}
