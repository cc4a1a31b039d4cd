/*
 * Shows a binding screen whose layout depends on GlobalData.isBuildWeiXin: unbound users get a
 * variant with a bind button, bound users one with only an exit button. The bind button starts a
 * native login, either an Android activity call or the WeiXinLogin import on iPhone. The public
 * GetWXToken takes the returned code and sends it to the server's Bind command. On success it sets
 * the flag, disposes this component and adds a new one, whose Start then builds the bound layout.
 */
using FairyGUI;
using System.Runtime.InteropServices;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

public class XiaoGuoJiaBei : FGUI
{
    /// <summary>
    /// "__Internal" resolves to native code linked into the iOS app itself. This import is called
    /// only on iPhone.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void WeiXinLogin();

    public override void Awake()
    {
        
    }

    public override void Start()
    {
        // Loading happens in Start rather than Awake. Web builds wait for the bundle download
        // before calling ShowUI.
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "xiaoguojiabei.unity3d", "");
            loader.StartDownAssetBundle(() => { 
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "xiaoguojiabei.unity3d", false));
                ShowUI();
            });
        }
        else
        {
            AddGuiResByLocal("xiaoguojiabei");
            ShowUI();
        }
    }

    void ShowUI()
    {
        if (!GlobalData.isBuildWeiXin)
        {
            AddGuiToScreen("XiaoGuoJiaBei", "XiaoGuoJiaBei1");
            contentPane.GetChild("Btn_Exit").onClick.Add(OnClick);
            contentPane.GetChild("Btn_Build").onClick.Add(OnClick);
        }
        else
        {
            AddGuiToScreen("XiaoGuoJiaBei", "XiaoGuoJiaBei2");
            contentPane.GetChild("Btn_Exit").onClick.Add(OnClick);
        }
    }

    private void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        switch (name)
        {
            case "Btn_Exit":
                // Exit disposes with true rather than the false used elsewhere, then resumes
                // MainUI's background playback if MainUI exists.
                this.Dispose(true);
                if (GlobalData.Instance.GetComponent<MainUI>() != null)
                {
                    GlobalData.Instance.GetComponent<MainUI>().PlayBackGround();
                }
                break;
            case "Btn_Build":
                PlayClickSound();
                OnWeinXinLogin();
                break;
            default:
                break;
        }
    }

    void OnWeinXinLogin()
    {
        // Platforms other than Android and iPhone do nothing on this button.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass cls = new AndroidJavaClass("com.ixmenix.sz.MainActivity");
            AndroidJavaObject jo = cls.CallStatic<AndroidJavaObject>("GetInstance");
            jo.Call("OnWeiXinLoginClick");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            WeiXinLogin();
        }
    }
    public void GetWXToken(string code)
    {
        XmlCommand.Bind(code, "syrevex", loader);
        loader.StartDownAssetBundle(() =>
        {
            JsonData json = JsonMapper.ToObject(loader.GetString("Bind"));
            if (json["Code"].ValueAsInt() == 0)
            {
                GlobalData.isBuildWeiXin = true;
                // The flag is set before self-replacement, so the new component's Start picks the
                // bound layout.
                this.Dispose(false);
                GlobalData.Instance.gameObject.AddComponent<XiaoGuoJiaBei>();
            }
            else
            {
                GlobalData.popTip.Show(json["Msg"].ValueAsString(), PopType.POPTYPE_RIGTH_CLOSE);
            }
        });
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
