/*
 * Shows a panel whose only control is a close button. Awake queues the package bundle from the
 * web, Android or iOS server depending on the build and platform, then builds the UI when the
 * download finishes. Closing disposes the component, and OnDestroy shows MainUI again and restarts
 * its background audio.
 */
using UnityEngine;
using FairyGUI;

public class YuGao : FGUI
{
    public override void Awake()
    {
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "yugao.unity3d", "yugao.unity3d");
            loader.StartDownAssetBundle(() =>
            {
                // The bundle is looked up by the short key "yugao.unity3d", which AddList's third
                // argument supplied, not by its URL.
                UIPackage.AddPackage(loader.GetAssetBundle("yugao.unity3d"));
                ShowUI();
            }, true);
        }
        else
        {
            // The Android server serves Android and the Windows editor, and the iOS server serves
            // iPhone and the macOS editor. Any other platform queues nothing before the download
            // starts.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
            {
                loader.AddList(LoadFileType.AssetBundles, GlobalData.WebAndroidServer + "yugao.unity3d", "yugao.unity3d");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
            {
                loader.AddList(LoadFileType.AssetBundles, GlobalData.WebIosServer + "yugao.unity3d", "yugao.unity3d");
            }

            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle("yugao.unity3d"));
                ShowUI();
            }, true);
        }
    }

    // Use this for initialization
    public override void Start()
    {

    }

    private void ShowUI()
    {
        AddGuiToScreen("YuGao", "YuGao");
        contentPane.GetChild("Btn_Close").onClick.Add(OnClick);
        AddTVFarme();
    }

    private void AddTVFarme()
    {
        // Only the close button gets a frame.
        AddFarme(contentPane.GetChild("Btn_Close"));
    }

    private void OnClick(EventContext e)
    {
        string objName = (e.sender as GObject).name;
        Debug.Log(objName);
        if (objName == "Btn_Close")
        {
            Dispose(false);
        }

    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();

    }

    public override void OnDisable()
    {

    }

    /// <summary>
    /// Restores MainUI's frames, background audio and visibility after this panel is destroyed.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        GlobalData.Instance.gameObject.GetComponent<MainUI>().ShowAllFarme();
        GlobalData.Instance.gameObject.GetComponent<MainUI>().PlayBackGround();
        GlobalData.Instance.gameObject.GetComponent<MainUI>().contentPane.visible = true;
    }


}
