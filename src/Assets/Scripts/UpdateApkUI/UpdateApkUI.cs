/*
 * Shows an update prompt whose confirm button sends the user to an app store. Start loads the UI
 * package either from an asset bundle on the web server, calling ShowUI in the download callback,
 * or from local resources, and ShowUI wires only Btn_Confirm. On Android the click goes through a
 * Java MarketUtils singleton and picks a store package by GlobalData.Platform; on iOS it calls the
 * native GotoAppStore function.
 */
using System.Runtime.InteropServices;
using FairyGUI;
using UnityEngine;


public class UpdateApkUI : FGUI
{
    /// <summary>
    /// "__Internal" binds to native code linked statically into the iOS player.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void GotoAppStore();

    public override void Awake()
    {
    }

    public override void Start()
    {
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "updateapkui.unity3d");
            // ShowUI runs only in the completion callback, after the bundle's package has been
            // added.
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "updateapkui.unity3d"));
                ShowUI();
            });
        }
        else
        {
            AddGuiResByLocal("updateapkui");
            ShowUI();
        }
    }


    private void ShowUI()
    {
        AddGuiToScreen("UpdateApkUI", "UpdateApkUI");

        contentPane.GetChild("Btn_Confirm").onClick.Add(OnClick);
    }

    private void OnClick(EventContext e)
    {
        string click_name = (e.sender as GObject).name;

        Debug.Log(click_name);
        if (click_name == "Btn_Confirm")
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                PlayClickSound();
                AndroidJavaClass jc_MarketUtils = new AndroidJavaClass("com.ixmenix.sz.MarketUtils");
                AndroidJavaObject jo_MarketUtils = jc_MarketUtils.CallStatic<AndroidJavaObject>("GetInstance");

                // Stays empty for any platform value not listed below, and that empty name is then
                // passed to GoToMark.
                string DefaultPackageName = "";
                switch (GlobalData.Platform)
                {
                    // This platform opens a web page through a separate method and returns without
                    // calling GoToMark.
                    case "gw":
                        jo_MarketUtils.Call("GoToGWMark", "http://www.company.example");
                        return;
                    case "huawei":
                        DefaultPackageName = "com.huawei.appmarket";
                        break;
                    case "mi":
                        DefaultPackageName = "com.xiaomi.market";
                        break;
                    case "360":
                        DefaultPackageName = "com.qihoo.appstore";
                        break;
                    case "QQ":
                        DefaultPackageName = "com.tencent.android.qqdownloader";
                        break;
                }
                // Passes the app's package id, the store package chosen above and a web address.
                jo_MarketUtils.Call("GoToMark", "air.com.elverio.sz", DefaultPackageName, "http://www.company.example");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                GotoAppStore();
            }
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
}
