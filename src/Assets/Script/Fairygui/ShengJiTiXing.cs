/*
 * Shows a popup with two buttons once its UI package and a sound are loaded. On web builds the
 * package is downloaded as an asset bundle; otherwise it comes from local resources. Awake queues
 * the loads, and ShowUI runs when they finish: it puts the panel on screen, plays the sound and
 * routes both buttons to OnClick. OnClick disposes the popup and then either restores MainUI or
 * adds a VIPUI component.
 */
using UnityEngine;
using FairyGUI;
using FairyGUI.Utils;

public class ShengJiTiXing : FGUI
{
    public override void Awake()
    {
        // Queued in both branches, so ShowUI can fetch the clip from the loader using the same URL
        // as its key.
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "mp3/vip.mp3", "");
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "shengjitixing.unity3d", "");
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "shengjitixing.unity3d"));
                ShowUI();
            }, true);
        }
        else
        {
            AddGuiResByLocal("shengjitixing");
            loader.StartDownAssetBundle(ShowUI, true);
        }
    }

    public override void Start()
    {

    }
    #region 私有方法
    private void ShowUI()
    {
        AddGuiToScreen("ShengJiTiXing", "ShengJiTiXing");
        AudioManager.PlayAudioEffectA(loader.GetAudio(GlobalData.LibRemote + "mp3/vip.mp3"));
        contentPane.GetChild("Btn_Close").onClick.Add(OnClick);
        contentPane.GetChild("Btn_SJKC").onClick.Add(OnClick);
        // Invoke calls the frame setup by method name 0.1 seconds after the buttons are wired, so
        // renaming AddTVFarme means updating this string.
        Invoke("AddTVFarme", 0.1f);
    }
    private void AddTVFarme()
    {
        AddFarme(contentPane.GetChild("Btn_SJKC"));
        AddFarme(contentPane.GetChild("Btn_Close"));
    }
    void OnClick(EventContext e)
    {
        // Dispatch goes by the clicked object's name, so these cases must match the child names
        // looked up in ShowUI.
        string str = (e.sender as GObject).name;
        Debug.Log(str);
        switch (str)
        {
            case "Btn_Close":
                Dispose(false);
                GlobalData.Instance.gameObject.GetComponent<MainUI>().ShowAllFarme();
                GlobalData.Instance.gameObject.GetComponent<MainUI>().contentPane.visible = true;
                break;
            case "Btn_SJKC":
                Dispose(false);
                GlobalData.Instance.gameObject.AddComponent<VIPUI>();
                break;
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
    }
    #endregion

}
