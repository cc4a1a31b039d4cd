/*
 * Lets the user pick a photo, position and scale it in a crop area, and upload a 400×400 capture
 * of it as the account's head image. Awake hides the camera canvas and enables GUI touch, and
 * Start asks the platform for a photo; ShowUI, called with a file path, builds the crop view and
 * starts LoadImage. Confirm either starts DoScreenShot or, when the account is not bound to
 * WeChat, offers binding, and the binding result arrives in GetWXToken. DoScreenShot renders
 * ShotCamera into a texture, saves it as JPEG and posts it with signed headers, and on success it
 * closes this view and the camera UI.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using FairyGUI;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

public class UploadHead : FGUI
{
    /// <summary>
    /// Draggable container inserted at child index 1 of the pane; it holds the loader that shows
    /// the photo and is resized along with it.
    /// </summary>
    private GComponent sprite;
    private GLoader _simg;
    private WWW www;
    public Image image;
    private Texture2D texture;
    private GComponent aimg;
    private GImage _nimg;
    /// <summary>
    /// Last slider value; 50 is the neutral point that gives a factor of 1 in Scale.
    /// </summary>
    private int silderValue = 50;
    private GSlider slid;
    private GTextField Text_Tip;
    private GComponent gcom;

    private GComponent BuildWeiXin;
    public override void Awake()
    {
        // A failed load and Btn_back both reverse these two settings.
        GlobalData.Instance.CameraCanvas.gameObject.SetActive(false);
        GRoot.inst.touchable = true;
        AddGuiResByLocal("uploadhead");
    }

    public override void Start()
    {
        OpenPhoto();
    }

    /// <summary>
    /// Loads Test1.png from streaming assets on Android, iOS or the macOS editor, then wires the
    /// same three buttons as LoadImage.
    /// </summary>
    IEnumerator Test()
    {
        GComponent gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        contentPane.AddChild(gcom);
        if (Application.platform == RuntimePlatform.Android)
        {
            using (UnityWebRequest request = UnityWebRequestTexture.GetTexture("file://" + Application.streamingAssetsPath + "/Test1.png"))
            {
                yield return request.SendWebRequest();
                gcom.Dispose();
                texture = DownloadHandlerTexture.GetContent(request);
                _simg.width = texture.width;
                _simg.height = texture.height;

                sprite.width = texture.width;
                sprite.height = texture.height;
                sprite.x = sprite.height / 2;
                sprite.y = sprite.width / 2;

                sprite.x = _nimg.x;
                sprite.y = _nimg.y;
                _simg.texture = new NTexture(texture);
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            using (UnityWebRequest request = UnityWebRequestTexture.GetTexture("file://" + Application.streamingAssetsPath + "/Test1.png"))
            {
                yield return request.SendWebRequest();
                gcom.Dispose();
                texture = DownloadHandlerTexture.GetContent(request);
                _simg.width = texture.width;
                _simg.height = texture.height;

                sprite.width = texture.width;
                sprite.height = texture.height;
                sprite.x = sprite.height / 2;
                sprite.y = sprite.width / 2;

                sprite.x = _nimg.x;
                sprite.y = _nimg.y;
                _simg.texture = new NTexture(texture);
            }
        }


        contentPane.GetChild("Btn_sure").onClick.Add(OnClick);
        contentPane.GetChild("Btn_back").onClick.Add(OnClick);
        contentPane.GetChild("Btn_XuanZhuan").onClick.Add(OnClick);
    }

    public void OpenPhoto()
    {
        // On Android and iOS nothing is shown here; only the editor branches call ShowUI directly,
        // with a bundled image, and other platforms do nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc_intent = new AndroidJavaClass("com.ixmenix.sz.GetPhoto");
            AndroidJavaObject jo_intent = jc_intent.CallStatic<AndroidJavaObject>("GetInstance");
            jo_intent.Call("PhotoClick");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IOS_OpenAlbum();
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            ShowUI(Application.streamingAssetsPath + "/ad1.png");
        }
    }

    [DllImport("__Internal")]
    private static extern void IOS_OpenCamera();

    [DllImport("__Internal")]
    private static extern void IOS_OpenAlbum();

    public void OpenCamera()
    {
        // Android only: asks the Java GetPhoto singleton to take a photo, with no platform check.
        AndroidJavaClass jc_intent = new AndroidJavaClass("com.ixmenix.sz.GetPhoto");
        AndroidJavaObject jo_intent = jc_intent.CallStatic<AndroidJavaObject>("GetInstance");
        jo_intent.Call("takephoto");
    }

    public void GetImagePath(string imagePath)
    {
        Debug.Log("imagePath:" + imagePath);
        // A null path is ignored and leaves the crop view unbuilt.
        if (imagePath == null)
        {
            return;
        }
        ShowUI(imagePath);
    }

    public void GetTakeImagePath(string imagePath)
    {
        if (imagePath == null)
        {
            return;
        }
        ShowUI(imagePath);
    }

    private void Message(string filenName)
    {
        // Builds a path from a bare file name, so "a.jpg" becomes persistentDataPath/a.jpg.
        string imagePath = Application.persistentDataPath + "/" + filenName;
        ShowUI(imagePath);
    }

    private void ShowUI(string imagePath)
    {
        // ShotCamera is switched on and aimed at a stored render texture; DoScreenShot later swaps
        // in its own 400×400 target and switches the camera off.
        GlobalData.Instance.ShotCamera.gameObject.SetActive(true);
        GlobalData.Instance.ShotCamera.targetTexture = Resources.Load<RenderTexture>("Shot Texture");

        AddGuiToScreen("UploadHead", "UploadHead");

        Text_Tip = contentPane.GetChild("Text_Tip").asTextField;
        Text_Tip.visible = true;
        // Starts the tip animation at once with a 100-second repeat interval; ChangeTip cancels
        // itself once the tip is hidden.
        InvokeRepeating("ChangeTip", 0, 100);

        sprite = UIPackage.CreateObject("UploadHead", "sprite").asCom;
        sprite.draggable = true;
        sprite.onDragMove.Add(Move);

        slid = contentPane.GetChild("slider").asSlider;
        slid.onChanged.Add(slider);

        // Index 1 places the photo above the pane's first child and below the others.
        contentPane.AddChildAt(sprite, 1);

        _simg = sprite.GetChild("simg").asLoader;

        // _nimg is an empty image added to n34, and the photo's position is later copied from it.
        aimg = contentPane.GetChild("n34").asCom;
        _nimg = new GImage();
        aimg.AddChild(_nimg);

        // The buttons get wired only after the image loads, so no click reaches OnClick before
        // texture is set.
        StartCoroutine(LoadImage(imagePath));
    }

    public void ChangeTip()
    {
        if (Text_Tip != null)
        {
            // Appends a dot until the text is longer than 10 characters, then resets it to the
            // base message ending in one dot.
            if (Text_Tip.text.Length <= 10)
            {
                Text_Tip.text += ".";
            }
            else
            {
                Text_Tip.text = "正在载入图片中.";
            }
        }
        // Checked after the update, so the invoke is cancelled on the first call after LoadImage
        // hides the tip.
        if (Text_Tip == null || !Text_Tip.visible)
        {
            CancelInvoke("ChangeTip");
        }
    }

    IEnumerator LoadImage(string imagePath)
    {
        // A progress overlay covers the load and is disposed as soon as the request finishes,
        // whether or not it succeeded.
        GComponent gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        contentPane.AddChild(gcom);

        using (UnityWebRequest request = UnityWebRequestTexture.GetTexture("file://" + imagePath))
        {
            yield return request.SendWebRequest();

            gcom.Dispose();
            texture = DownloadHandlerTexture.GetContent(request);
            // A missing texture undoes Awake's changes and leaves the buttons unwired.
            if (texture == null)
            {
                //图片载入失败，如同返回键回到相机界面
                Dispose(false);
                GlobalData.Instance.CameraCanvas.gameObject.SetActive(true);
                GRoot.inst.touchable = false;
                yield break;
            }

            // Loader and sprite both take the texture's pixel size, which Scale later multiplies.
            _simg.width = texture.width;
            _simg.height = texture.height;

            sprite.width = texture.width;
            sprite.height = texture.height;
            sprite.x = sprite.height / 2;
            sprite.y = sprite.width / 2;

            // The final position is taken from the _nimg marker inside n34.
            sprite.x = _nimg.x;
            sprite.y = _nimg.y;
            _simg.texture = new NTexture(texture);
        }
        Text_Tip.visible = false;
        contentPane.GetChild("Btn_sure").onClick.Add(OnClick);
        contentPane.GetChild("Btn_back").onClick.Add(OnClick);
        contentPane.GetChild("Btn_XuanZhuan").onClick.Add(OnClick);
    }
    #region "独立函数"

    void slider(EventContext context)
    {
        // The cast to int drops any fraction of the slider value before scaling.
        silderValue = (int)slid.value;
        Scale(silderValue);
    }

    void Move()
    {
    }

    //拉伸
    void Scale(int scale = 50)
    {
        // Factor is 1 + (scale − 50) × 0.02, so 50 gives 1.0, 100 gives 2.0 and 0 gives 0; sizes
        // always start from the texture's own size, so repeated changes never compound.
        silderValue = scale;
        Debug.Log(silderValue);
        double Value = 1 + (scale - 50) * 0.02;
        _simg.width = (float)(texture.width * Value);
        _simg.height = (float)(texture.height * Value);

        sprite.width = (float)(texture.width * Value);
        sprite.height = (float)(texture.height * Value);
    }

    //添加按键事件
    void OnClick(EventContext e)
    {
        string click_name = (e.sender as GObject).name;
        Debug.Log(click_name);

        // Confirm uploads at once if the account is already bound; otherwise it requires WeChat to
        // be installed and opens a binding panel whose button starts the native login.
        if (click_name == "Btn_sure")
        {
            PlayClickSound();
            PlayClickSound();
            if (GlobalData.isBuildWeiXin)
            {
                StartCoroutine(DoScreenShot());
            }
            else
            {
                if (!GlobalData.IsWeiXinInstall)
                {
                    GlobalData.popTip.Show("您的设备没有安装微信,不能使用此功能！");
                    return;
                }
                // Kept in a field so GetWXToken can close the panel when the binding result
                // arrives.
                BuildWeiXin = UIPackage.CreateObject("Public", "BuildWeiXin").asCom;
                BuildWeiXin.width = contentPane.width;
                BuildWeiXin.height = contentPane.height;
                contentPane.AddChild(BuildWeiXin);
                BuildWeiXin.GetChild("Btn_Close").onClick.Add(delegate ()
                {
                    BuildWeiXin.Dispose();
                });
                BuildWeiXin.GetChild("Btn_BuildWeiXin").onClick.Add(delegate ()
                {
                    PlayClickSound();
                    OnWeinXinLogin();
                });
            }
            return;
        }
        // Back does the same as a failed load: dispose this view, show the camera canvas and turn
        // GUI touch off.
        if (click_name == "Btn_back")
        {
            PlayExitSound();
            Dispose(false);
            GlobalData.Instance.CameraCanvas.gameObject.SetActive(true);
            GRoot.inst.touchable = false;
        }

        if (click_name == "Btn_XuanZhuan")
        {
            PlayClickSound();
            // Only the loader turns, a quarter turn per click; the sprite's width and height are
            // not swapped.
            _simg.rotation += 90;
        }
    }

    private void OnWeinXinLogin()
    {
        // Only Android starts the login; on other platforms the binding button does nothing
        // further.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc_intent = new AndroidJavaClass("com.ixmenix.sz.MainActivity");
            AndroidJavaObject jo_intent = jc_intent.CallStatic<AndroidJavaObject>("GetInstance");
            jo_intent.Call("OnWeiXinLoginClick");
        }
    }

    public void GetWXToken(string code)
    {
        // Sends the code through the Bind command and parses the JSON reply; Code 0 marks the
        // account bound and continues straight to the upload, any other code shows the server's
        // Msg, and the panel is closed in both cases.
        XmlCommand.Bind(code, "syrevex", loader);
        loader.StartDownAssetBundle(() =>
        {
            JsonData data = JsonMapper.ToObject(loader.GetString("Bind"));
            if (data["Code"].ValueAsInt() == 0)
            {
                if (BuildWeiXin != null)
                {
                    BuildWeiXin.Dispose();
                }
                GlobalData.isBuildWeiXin = true;
                StartCoroutine(DoScreenShot());
            }
            else
            {
                if (BuildWeiXin != null)
                {
                    BuildWeiXin.Dispose();
                }
                GlobalData.popTip.Show(data["Msg"].ValueAsString());
            }
        });
    }

    IEnumerator DoScreenShot()
    {
        // The n34 marker is hidden so it stays out of the capture.
        aimg.visible = false;
        if (!Directory.Exists(Application.persistentDataPath + "/Head"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Head");
        }
        // Written as persistentDataPath/Head/<Uid>.jpg, replacing any earlier file for the same
        // user.
        string shotPath = Application.persistentDataPath + "/Head/" + GlobalData.Uid + ".jpg";
        Rect rect = new Rect(0, 0, 400, 400);

        // ShotCamera renders once into a temporary 400×400 target, which is made active so
        // ReadPixels copies it from the origin; both targets are cleared afterwards and the camera
        // is switched off.
        RenderTexture rttemp = new RenderTexture(400, 400, 0);

        GlobalData.Instance.ShotCamera.targetTexture = rttemp;
        GlobalData.Instance.ShotCamera.Render();
        RenderTexture.active = rttemp;
        Texture2D tex = new Texture2D(400, 400, TextureFormat.RGB24, false);
        tex.ReadPixels(rect, 0, 0);
        tex.Apply();
        GlobalData.Instance.ShotCamera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rttemp);
        GlobalData.Instance.ShotCamera.gameObject.SetActive(false);

        byte[] bytes = tex.EncodeToJPG();
        File.WriteAllBytes(shotPath, bytes);

        // The file just written is read back and sent as txtfile, named face<Uid>.jpg, alongside a
        // Uid field.
        byte[] headBytes = File.ReadAllBytes(shotPath);
        WWWForm form = new WWWForm();
        form.AddBinaryData("txtfile", headBytes, "face" + GlobalData.Uid + ".jpg");
        form.AddField("Uid", GlobalData.Uid);
        using (UnityWebRequest request = UnityWebRequest.Post("https://image.company.example/api/Upload/Face", form))
        {
            // DateTime.Now.ToString uses local time in the current culture's format; Signature is
            // the lowercase hex MD5 of Uid, that timestamp, the token and the form object
            // converted to a string, with the timestamp also sent in its own header.
            string timestamp = DateTime.Now.ToString();
            string md5Str = GlobalData.Uid + timestamp + GlobalData.Token + form;
            request.SetRequestHeader("Uid", GlobalData.Uid.ToString());
            request.SetRequestHeader("Timestamp", timestamp);
            request.SetRequestHeader("Signature", BuildMd5(md5Str));

            // The overlay fills the pane until the response arrives.
            gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
            gcom.width = contentPane.width;
            gcom.height = contentPane.height;
            contentPane.AddChild(gcom);

            yield return request.SendWebRequest();
            gcom.Dispose();
            if (request.isNetworkError || request.isHttpError)
            {
                GlobalData.popTip.Show("网络错误！");
            }
            else
            {
                Debug.Log(request.downloadHandler.text);
                JsonData data = JsonMapper.ToObject(request.downloadHandler.text);
                // On success this view and the CameraUI are disposed, the camera canvas hidden and
                // touch re-enabled; MainUI replays its background and frames only when no
                // SettingView component exists, and ChangeState(false) runs either way.
                if (data["Code"].ValueAsInt() == 0)
                {
                    GlobalData.popTip.Show("头像上传完成！");
                    Dispose(false);
                    GlobalData.Instance.GetComponent<CameraUI>().Dispose(false);

                    GlobalData.Instance.CameraCanvas.gameObject.SetActive(false);
                    GRoot.inst.touchable = true;

                    MainUI mui = GlobalData.Instance.gameObject.GetComponent<MainUI>();

                    if (GlobalData.Instance.GetComponent<SettingView>() == null)
                    {
                        mui.PlayBackGround();
                        mui.ShowAllFarme();
                    }
                    GlobalData.Instance.gameObject.GetComponent<MainUI>().ChangeState(false);
                }
                else
                {
                    GlobalData.popTip.Show("头像上传失败,请检查网络！");
                }
            }
        }
    }

    public bool SaveRenderTextureToPNG(RenderTexture rt, string contents, string pngName)
    {
        // Copies a render texture into contents/pngName.png, creating the folder if needed and
        // restoring the previously active render texture; it returns true whenever it completes
        // without throwing.
        RenderTexture prev = RenderTexture.active;
        RenderTexture.active = rt;
        Texture2D png = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
        png.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        byte[] bytes = png.EncodeToPNG();
        if (!Directory.Exists(contents))
            Directory.CreateDirectory(contents);
        FileStream file = File.Open(contents + "/" + pngName + ".png", FileMode.Create);
        BinaryWriter writer = new BinaryWriter(file);
        writer.Write(bytes);
        file.Close();
        UnityEngine.Object.DestroyImmediate(png);
        RenderTexture.active = prev;
        return true;
    }

    private static string BuildMd5(string str)
    {
        // Returns 32 lowercase hex characters, with the dashes that BitConverter inserts removed.
        MD5 md5 = MD5.Create();
        //将字符串转换成字节数组
        byte[] byteOld = System.Text.Encoding.UTF8.GetBytes(str);
        //调用加密方法
        byte[] byteNew = md5.ComputeHash(byteOld);
        //将加密结果转换为字符串
        return BitConverter.ToString(byteNew).Replace("-", "").ToLower();
    }
    #endregion
    public override void Update()
    {
        base.Update();

        // Both aspect branches set the same values: orthographic size is 400 / pane height × 5, so
        // a 1080-high pane gives about 1.85, and the camera centers horizontally on the pane's
        // first child mesh at y = -5.
        if ((float)Screen.width / Screen.height > 1.7777778)
        {
            GlobalData.Instance.ShotCamera.orthographicSize = 400 / contentPane.height * 5;
            GlobalData.Instance.ShotCamera.transform.position = new Vector3(contentPane.displayObject.gameObject.transform.GetChild(0).GetComponent<MeshRenderer>().bounds.center.x, -5f, 0f);
        }
        else
        {
            GlobalData.Instance.ShotCamera.orthographicSize = 400 / contentPane.height * 5;
            GlobalData.Instance.ShotCamera.transform.position = new Vector3(contentPane.displayObject.gameObject.transform.GetChild(0).GetComponent<MeshRenderer>().bounds.center.x, -5f, 0f);
        }

    }

    public override void OnDisable()
    {
    }

    public override void OnDestroy()
    {
    }
}
