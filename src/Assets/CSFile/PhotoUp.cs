/*
 * Shows the head photo the camera just saved and lets the player retake it or upload it as their
 * profile picture. Awake loads the "photoup" UI package, from the web server as an asset bundle or
 * from local resources, and ShowUI then opens the panel, loads the saved jpg and routes all three
 * buttons to OnClick. Confirm and retake both play transition t0 backwards, close the panel and
 * hand control back to CameraUI with the camera canvas shown again. Upload needs
 * GlobalData.isBuildWeiXin: when it is unset, a binding dialog calls the native WeiXin login, and
 * GetWXToken binds the returned code and starts UpLoadHead on success. UpLoadHead posts the jpg as
 * a multipart form with Uid, Timestamp and MD5 Signature headers.
 */
using FairyGUI;
using LitJson;
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 摄像后上传个人头像
/// </summary>
public class PhotoUp : FGUI
{
    /// <summary>
    /// Image loader inside Com_Loader that shows the local photo file.
    /// </summary>
    private GLoader Loader_Img;

    /// <summary>
    /// Binding dialog overlay; null until the first unbound upload attempt, and disposed by its
    /// close button, by a finished bind, or when the panel closes.
    /// </summary>
    private GComponent BuildWeiXin;

    /// <summary>
    /// 获取微信token
    /// </summary>
    [DllImport("__Internal", EntryPoint = "WeiXinLogin")]
    extern static void WeiXinLogin();

    public override void Awake()
    {
        // Awake turns GRoot touch on and hides the camera canvas; the confirm and retake paths
        // undo both when they return to the camera.
        GRoot.inst.touchable = true;
        GlobalData.Instance.CameraCanvas.SetActive(false);
        if (IsWeb)
        {
            // The full bundle URL is the key the loader stores it under, so the same string is
            // used to fetch it in the callback.
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "photoup.unity3d");
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "photoup.unity3d"));
                ShowUI();
            });
        }
        else
        {
            // Local builds still wait for the loader callback before building the UI.
            AddGuiResByLocal("photoup");
            loader.StartDownAssetBundle(() =>
            {
                ShowUI();
            });
        }
    }

    public override void Start()
    {
    }

    private void ShowUI()
    {
        AddGuiToScreen("PhotoUp", "PhotoUp");
        // The file URL uses the same persistentDataPath/Head/<Uid>.jpg path that UpLoadHead later
        // reads.
        Loader_Img = contentPane.GetChild("Com_Loader").asCom.GetChild("Loader_Img").asLoader;
        ((MyGLoader)Loader_Img).AddUrl("File://" + Application.persistentDataPath + "/Head/" + GlobalData.Uid + ".jpg");
        contentPane.GetChild("PhotoUp").onClick.Add(OnClick);
        contentPane.GetChild("Com_Loader").asCom.GetChild("Btn_Replay").onClick.Add(OnClick);
        contentPane.GetChild("Com_Loader").asCom.GetChild("Btn_Upload").onClick.Add(OnClick);
    }

    /// <summary>
    /// Dispatches on the sender's name, which must match the child names wired in ShowUI.
    /// </summary>
    private void OnClick(EventContext e)
    {
        string _name = ((GObject)e.sender).name;
        Debug.Log(_name);
        switch (_name)
        {
            case "PhotoUp"://确认
                PlayClickSound();
                // Cleanup runs only when the reverse transition completes, so the panel is still
                // on screen while it plays.
                contentPane.GetTransition("t0").PlayReverse(() =>
                {
                    if (BuildWeiXin != null) BuildWeiXin.Dispose();
                    Dispose(false);
                    GlobalData.Instance.GetComponent<CameraUI>().StartOrCloseCamera();
                    GRoot.inst.touchable = false;
                    GlobalData.Instance.CameraCanvas.SetActive(true);
                });
                break;
            case "Btn_Replay"://重拍
                PlayClickSound();
                contentPane.GetTransition("t0").PlayReverse(() =>
                {
                    if (BuildWeiXin != null) BuildWeiXin.Dispose();
                    Dispose(false);
                    GlobalData.Instance.GetComponent<CameraUI>().StartOrCloseCamera();
                    GRoot.inst.touchable = false;
                    GlobalData.Instance.CameraCanvas.SetActive(true);

                });
                break;
            case "Btn_Upload"://上传
                PlayClickSound();
                // Without a bound account the upload is not started here; it begins from
                // GetWXToken once binding succeeds.
                if (!GlobalData.isBuildWeiXin)
                {
                    if (!GlobalData.IsWeiXinInstall)
                    {
                        GlobalData.popTip.Show("您的设备没有安装微信,不能使用此功能！",PopType.POPTYPE_RIGTH_CLOSE);
                        return;
                    }
                    // The dialog is sized to contentPane so it covers the whole panel.
                    BuildWeiXin = UIPackage.CreateObject("Public", "BuildWeiXin").asCom;
                    BuildWeiXin.width = contentPane.width;
                    BuildWeiXin.height = contentPane.height;
                    contentPane.AddChild(BuildWeiXin);
                    BuildWeiXin.GetChild("Btn_Close").onClick.Add(() =>
                    {
                        BuildWeiXin.Dispose();
                    });
                    BuildWeiXin.GetChild("Btn_BuildWeiXin").onClick.Add(() =>
                    {
                        PlayClickSound();
                        OnWeinXinLogin();
                    });
                    return;
                }
                StartCoroutine(UpLoadHead());
                break;
        }
    }

    /// <summary>
    /// Android reaches the login through a Java singleton from GetInstance, and iOS through the
    /// WeiXinLogin native import; on any other platform nothing happens.
    /// </summary>
    private void OnWeinXinLogin()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass m_JavaClass = new AndroidJavaClass("com.ixmenix.sz.MainActivity");
            AndroidJavaObject m_JavaObject = m_JavaClass.CallStatic<AndroidJavaObject>("GetInstance");
            m_JavaObject.Call("OnWeiXinLoginClick");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            WeiXinLogin();
        }
    }


    /// <summary>
    /// 微信token
    /// </summary>
    /// <param name="code"></param>
    public void GetWXToken(string code)
    {
        XmlCommand.Bind(code, "syrevex", loader);
        loader.StartDownAssetBundle(() =>
        {
            JsonData _jd = JsonMapper.ToObject(loader.GetString("Bind"));
            if (_jd["Code"].ValueAsInt() == 0)
            {
                if (BuildWeiXin != null) BuildWeiXin.Dispose();
                GlobalData.isBuildWeiXin = true;
                StartCoroutine(UpLoadHead());
            }
            else
            {
                if (BuildWeiXin != null) BuildWeiXin.Dispose();
                GlobalData.popTip.Show(_jd["Msg"].ValueAsString(),PopType.POPTYPE_RIGTH_CLOSE);
            }
        });

    }

    /// <summary>
    /// 上传头像
    /// </summary>
    /// <returns></returns>
    IEnumerator UpLoadHead()
    {
        // ReadAllBytes throws if the photo file is absent.
        string _filePath = Application.persistentDataPath + "/Head/" + GlobalData.Uid + ".jpg";
        byte[] bytes = File.ReadAllBytes(_filePath);

        WWWForm form = new WWWForm();
        // The server receives the image in the "txtfile" field, named face<Uid>.jpg, plus the Uid
        // field.
        form.AddBinaryData("txtfile", bytes, "face" + GlobalData.Uid + ".jpg");
        form.AddField("Uid", GlobalData.Uid);

        using (UnityWebRequest www = UnityWebRequest.Post("https://image.ixmenix.com/api/Upload/Face", form))
        {
            string _timestamp = DateTime.Now.ToString();
            // The signature string joins Uid, the local timestamp text, the session token and
            // form.ToString(); BuildMd5 hashes it, and the same timestamp is sent in its own
            // header.
            string _sign = GlobalData.Uid + _timestamp + GlobalData.Token + form.ToString();
            www.SetRequestHeader("Uid", GlobalData.Uid.ToString());
            www.SetRequestHeader("Timestamp", _timestamp);
            www.SetRequestHeader("Signature", BuildMd5(_sign));

            GComponent _loading = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
            yield return www.SendWebRequest();
            // Network and HTTP errors show a tip; a reply with a nonzero Code shows nothing.
            if (www.isNetworkError || www.isHttpError)
            {
                GlobalData.popTip.Show("网络错误！", PopType.POPTYPE_RIGTH_CLOSE);
            }
            else
            {
                Debug.Log(www.downloadHandler.text);
                JsonData _jd = JsonMapper.ToObject(www.downloadHandler.text);
                if (_jd["Code"].ValueAsInt() == 0)
                {
                    // The callback runs when the popup is confirmed: it closes this panel, exits
                    // the camera, restores the main background and frames only when no SettingView
                    // component exists, and always calls ChangeState(false).
                    GlobalData.popTip.Show("头像上传完成！", PopType.POPTYPE_CONFIRM,()=>
                    {
                        if (BuildWeiXin != null) BuildWeiXin.Dispose();
                        Dispose(false);
                        GlobalData.Instance.GetComponent<CameraUI>().ExitCamera();
                        MainUI _mainUI = GlobalData.Instance.gameObject.GetComponent<MainUI>();
                        SettingView _SettingView = GlobalData.Instance.GetComponent<SettingView>();
                        if (_SettingView == null)
                        {
                            _mainUI.PlayBackGround();
                            _mainUI.ShowAllFarme();
                        }
                        GlobalData.Instance.gameObject.GetComponent<MainUI>().ChangeState(false);
                    }, null, "", 3f);
                }
            }
        }
    }

    /// <summary>
    /// 生成MD5加密字符串
    /// </summary>
    /// <param name="str">str</param>
    /// <returns>MD5字符串</returns>
    static string BuildMd5(string str)
    {
        // Hashes the UTF-8 bytes with MD5 and writes the 16 bytes as lowercase hex, giving 32
        // characters: BitConverter gives "AB-0C-…", which becomes "ab0c…".
        string _md5info = string.Empty;
        var _hashmd5 = System.Security.Cryptography.MD5.Create();
        byte[] _ret = _hashmd5.ComputeHash(Encoding.UTF8.GetBytes(str));
        _md5info = BitConverter.ToString(_ret).Replace("-", "").ToLower();
        return _md5info;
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
    }
}
