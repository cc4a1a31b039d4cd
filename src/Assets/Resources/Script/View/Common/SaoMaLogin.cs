/*
 * Runs a QR-code login panel on a shared uGUI canvas in two modes: one shows a QR code fetched
 * over a WebSocket and waits for the server to report a login, the other opens the camera, decodes
 * a QR code and posts its text along with the stored Uid and Token. WebSocket opens a fresh
 * connection for each request, sends one JSON message and then keeps receiving, storing each
 * reply's text in erweimaInfo. Update polls that field every frame and acts on the reply's "Type":
 * getimg draws the code, postkey is sent back, Ewmlogin saves the credentials and closes the
 * panel, and EwmReload asks for a new image. Update also moves a "Farme" highlight between the two
 * buttons with the arrow keys and submits the highlighted button on Enter-type keys.
 */
using System;
using System.Text;
using UnityEngine;
using ZXing;
using ZXing.QrCode;
using UnityEngine.UI;
using System.Net.WebSockets;
using System.Threading;
using FairyGUI;
using LitJson;
using Image = UnityEngine.UI.Image;

public class SaoMaLogin : FGUI {
    /// <summary>
    /// Camera feed for the scanner mode. ScanQRCode sets it, CheckQRCode reads it, and the
    /// scanner's close button stops and clears it.
    /// </summary>
    WebCamTexture m_webCameraTexture;
    public Image m_QRCode;
    public Image Bg;
    public RawImage SaoSao;
    public Text Text_Introduce;
    public Button Btn_Close;
    public Button Btn_OtherLogin;
    //二维码生成类
    BarcodeWriter m_barcodeWriter;
    //二维码解析类
    BarcodeReader m_barcodeReader = new BarcodeReader();
    /// <summary>
    /// Seconds between CheckQRCode calls; 1 means one decode attempt per second.
    /// </summary>
    float m_delayTime = 1f;
    /// <summary>
    /// Latest reply text from WebSocket. Update handles it only while it is non-empty and then
    /// resets it to "", so each stored reply is handled once.
    /// </summary>
    string erweimaInfo;
    /// <summary>
    /// Current connection. Each WebSocket call disposes the previous one before creating a new one,
    /// so this class holds at most one.
    /// </summary>
    ClientWebSocket ws;
    public override void Awake()
    {
     
    }

    /// <summary>
    /// Display mode. FairyGUI touch is turned off while the uGUI canvas is up, and every exit path
    /// turns it back on.
    /// </summary>
    public void ShowQRCode()
    {
        GRoot.inst.touchable = false;
        // The reference resolution is set to the screen size and the panel is scaled by screen
        // size over 1280x720. For example, a 1920x1080 screen gives a scale of (1.5, 1.5, 1), so
        // the layout fills the screen.
        GlobalData.Instance.QRCodeCanvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(Screen.width, Screen.height);
        GlobalData.Instance.QRCodeCanvas.gameObject.transform.Find("Panel").GetComponent<Transform>().localScale = new Vector3((float)Screen.width / 1280, (float)Screen.height / 720, 1);

        GlobalData.Instance.QRCodeCanvas.gameObject.SetActive(true);
        // The canvas's first child must contain children named QRBG, QRCode, Text, Btn_Close and
        // Btn_OtherLogin. A name that is not found returns null, and the GetComponent chain then
        // throws.
        Bg = GlobalData.Instance.QRCodeCanvas.transform.GetChild(0).transform.Find("QRBG").GetComponent<Image>();
        Bg.sprite = Resources.Load<Sprite>("TV2");
        m_QRCode = GlobalData.Instance.QRCodeCanvas.transform.GetChild(0).transform.Find("QRCode").GetComponent<Image>();
        m_QRCode.gameObject.SetActive(true);
        Text_Introduce = GlobalData.Instance.QRCodeCanvas.transform.GetChild(0).transform.Find("Text").GetComponent<Text>();
        Text_Introduce.text = "打开手机上的小笨猫识字，在主界面上右上方有扫一扫，点击按钮扫描二维码来进行登录吧！";
        Btn_Close = GlobalData.Instance.QRCodeCanvas.transform.GetChild(0).transform.Find("Btn_Close").GetComponent<Button>();
        // Closing restores FairyGUI touch, hides the canvas, disposes the socket, which ends its
        // receive loop through the catch, and disposes this view.
        Btn_Close.onClick.AddListener(() => {
            GRoot.inst.touchable = true;
            GlobalData.Instance.QRCodeCanvas.gameObject.SetActive(false);
            if (ws != null)
            {
                ws.Dispose();
            }
            this.Dispose(false);
        });
        Btn_OtherLogin = GlobalData.Instance.QRCodeCanvas.transform.GetChild(0).transform.Find("Btn_OtherLogin").GetComponent<Button>();
        Btn_OtherLogin.gameObject.SetActive(true);
        // Does the same as close, then reopens the login panel through LoginView.
        Btn_OtherLogin.onClick.AddListener(() => {
            GRoot.inst.touchable = true;
            GlobalData.Instance.QRCodeCanvas.gameObject.SetActive(false);
            if (ws != null)
            {
                ws.Dispose();
            }
            this.Dispose(false);
            GlobalData.Instance.GetComponent<LoginView>().LoginPanelShow();
        });

        // Asks the server for a QR image. A reply of Type getimg is drawn by Update through
        // ShowQRCode(string,int,int).
        JsonData jsonData = new JsonData
        {
            ["Id"] = "",
            ["Type"] = "getimg",
            ["Data"] = ""
        };
        WebSocket(jsonData.ToJson());
    }

    /// <summary>
    /// Scanner mode. The preview is the RawImage at child index 2, not looked up by name. The
    /// camera starts only on Android or iOS; on other platforms the panel opens with no preview.
    /// </summary>
    public void ShowSaoSao()
    {
        GRoot.inst.touchable = false;
        GlobalData.Instance.QRCodeCanvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(Screen.width, Screen.height);
        GlobalData.Instance.QRCodeCanvas.gameObject.transform.Find("Panel").GetComponent<Transform>().localScale = new Vector3((float)Screen.width / 1280, (float)Screen.height / 720, 1);

        GlobalData.Instance.QRCodeCanvas.gameObject.SetActive(true);
        Bg = GlobalData.Instance.QRCodeCanvas.transform.GetChild(0).transform.Find("QRBG").GetComponent<Image>();
        Bg.sprite = Resources.Load<Sprite>("TV1");
        SaoSao = GlobalData.Instance.QRCodeCanvas.transform.GetChild(0).transform.GetChild(2).GetComponent<RawImage>();
        SaoSao.gameObject.SetActive(true);
        Debug.LogWarning("SaoSao:" + SaoSao);
        Text_Introduce = GlobalData.Instance.QRCodeCanvas.transform.GetChild(0).transform.Find("Text").GetComponent<Text>();
        Text_Introduce.text = "用于智能电视版扫码登录,请扫描智能电视上的二维码进行登录！";
        Text_Introduce.gameObject.SetActive(true);
        Debug.LogWarning("Text_Introduce:" + Text_Introduce);
        Btn_Close = GlobalData.Instance.QRCodeCanvas.transform.GetChild(0).transform.Find("Btn_Close").GetComponent<Button>();
        // Removes the highlight from Close. Update reads these Farme objects to decide which
        // button is focused.
        Btn_Close.gameObject.transform.Find("Farme").gameObject.SetActive(false);
        Btn_Close.onClick.AddListener(() => {
            GRoot.inst.touchable = true;
            GlobalData.Instance.QRCodeCanvas.gameObject.SetActive(false);
            Text_Introduce.gameObject.SetActive(false);
            // The camera is stopped before its reference is dropped so the device is released.
            if (m_webCameraTexture != null)
                m_webCameraTexture.Stop();
            m_webCameraTexture = null;
            if (ws != null)
            {
                ws.Dispose();
            }
            this.Dispose(false);
        });
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            StartCoroutine("ScanQRCode");
        }
    }


    public override void Update()
    {
        if (!string.IsNullOrEmpty(erweimaInfo))
        {
            Debug.Log("服务器返回二维码信息");
            JsonData json = JsonMapper.ToObject(erweimaInfo);
            // Any Type other than these four is ignored, and the reply is still cleared below.
            if (json["Type"].ValueAsString() == "getimg")
            {
                ShowQRCode(json["Data"].ValueAsString(), 256, 256);
            }
            else if (json["Type"].ValueAsString() == "postkey")
            {
                // The postkey reply is sent back unchanged, over a new connection.
                WebSocket(json.ToJson());
            }
            else if(json["Type"].ValueAsString()=="Ewmlogin")
            {
                GRoot.inst.touchable = true;
                GlobalData.Instance.QRCodeCanvas.gameObject.SetActive(false);
                this.Dispose(false);
                if (ws !=null)
                    ws.Dispose();
               
                // The credentials go into both PlayerPrefs and GlobalData before the user-info
                // request, which reads them from there.
                PlayerPrefs.SetString("Uid", json["Data"]["Uid"].ValueAsString());
                PlayerPrefs.SetString("Token", json["Data"]["Token"].ValueAsString());
                GlobalData.Uid= json["Data"]["Uid"].ValueAsString();
                GlobalData.Token = json["Data"]["Token"].ValueAsString();
                XmlCommand.GetUserInfo(GlobalData.Instance.gameObject.GetComponent<LoginView>().GetLoader);
                // Once the asset bundle download finishes, the callback calls
                // LoginView.GetUserInfo.
                GlobalData.Instance.gameObject.GetComponent<LoginView>().GetLoader.StartDownAssetBundle(delegate { GlobalData.Instance.gameObject.GetComponent<LoginView>().GetUserInfo(); }, true);
            }
            else if (json["Type"].ValueAsString() == "EwmReload")
            {
                JsonData jsonData = new JsonData
                {
                    ["Id"] = "",
                    ["Type"] = "getimg",
                    ["Data"] = ""
                };
                WebSocket(jsonData.ToJson());
            }
            erweimaInfo = "";
        }
        // Up moves the highlight to Close only when Other login is highlighted.
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            if (Btn_OtherLogin.gameObject.transform.Find("Farme").gameObject.activeSelf)
            {
                Btn_Close.gameObject.transform.Find("Farme").gameObject.SetActive(true);
                Btn_OtherLogin.gameObject.transform.Find("Farme").gameObject.SetActive(false);
            }
            else
            {
                return;
            }
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            // Down moves the highlight to Other login only when that button is active. ShowQRCode
            // activates it; ShowSaoSao does not.
            if (Btn_OtherLogin.gameObject.activeSelf)
            {
                Btn_Close.gameObject.transform.Find("Farme").gameObject.SetActive(false);
                Btn_OtherLogin.gameObject.transform.Find("Farme").gameObject.SetActive(true);
            }
            else
            {
                return;
            }
        }
        else if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown((KeyCode)10) || Input.GetKeyDown(KeyCode.None) || Input.GetKeyDown(KeyCode.JoystickButton0))
        {
            // Sends a submit event to whichever button shows Farme. A uGUI Button handles submit
            // by invoking its onClick listeners, so this runs the same closures as a click.
            UnityEngine.EventSystems.PointerEventData data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            if(Btn_Close.gameObject.transform.Find("Farme").gameObject.activeSelf)
            {
                UnityEngine.EventSystems.ExecuteEvents.Execute(Btn_Close.gameObject, data, UnityEngine.EventSystems.ExecuteEvents.submitHandler);
            }
            else if(Btn_OtherLogin.gameObject.transform.Find("Farme").gameObject.activeSelf)
            {
                UnityEngine.EventSystems.ExecuteEvents.Execute(Btn_OtherLogin.gameObject, data, UnityEngine.EventSystems.ExecuteEvents.submitHandler);
            }
        }
    }

    /// <summary>
    /// Because this is async void, callers continue at once and are never told of errors;
    /// exceptions go only to Console. The receive loop has no exit of its own and ends only when an
    /// awaited call throws.
    /// </summary>
    public async void WebSocket(string content)
    {
        try
        {
            if (ws != null)
            {
                ws.Dispose();
            }
            ws = new ClientWebSocket();
            // A default token that is never cancelled, so connect and send wait until they finish
            // or throw.
            CancellationToken ct = new CancellationToken();
            Uri serverUri = new Uri("wss://api.scanlogin.example/ws/scanlogin");
            await ws.ConnectAsync(serverUri, ct);
            // The whole JSON string is sent as one binary frame (endOfMessage is true).
            await ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(content)), WebSocketMessageType.Binary, true, ct);
            Debug.Log("开始发送消息！");
            Debug.Log(Application.persistentDataPath);
            while (true)
            {
                var bytes = new byte[1024];
                await ws.ReceiveAsync(new ArraySegment<byte>(bytes), CancellationToken.None);
                // Decodes the whole 1024-byte buffer and then strips trailing NULs. For example, a
                // 40-byte reply leaves 984 zero bytes, which TrimEnd removes.
                erweimaInfo = Encoding.UTF8.GetString(bytes, 0, bytes.Length).TrimEnd('\0');
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
        }
    }

    /// <summary>
    /// 扫描QRCODE
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator ScanQRCode()
    {
        // Waits for the permission prompt to be answered. If access is denied, neither branch
        // below runs and no preview starts.
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        //获取摄像头
        if (Application.HasUserAuthorization(UserAuthorization.WebCam) && WebCamTexture.devices.Length == 0)//设备没有摄像头：不开预览，界面留给关闭
        {
            yield break;
        }
        else if (Application.HasUserAuthorization(UserAuthorization.WebCam) && WebCamTexture.devices.Length != 0)
        {
            // Uses the first listed device and requests 1280x720 at 60 fps; the device may supply
            // a different size.
            m_webCameraTexture = new WebCamTexture(WebCamTexture.devices[0].name,1280,720,60);
            SaoSao.texture = m_webCameraTexture;   
            m_webCameraTexture.Play();
            if (Application.platform == RuntimePlatform.Android)
            {
                // On Android the preview is turned against the reported rotation; for example, an
                // angle of 90 gives z = -90. Other platforms flip it 180 degrees on Y and Z.
                SaoSao.rectTransform.localEulerAngles = new Vector3(0, 0, -m_webCameraTexture.videoRotationAngle);
            }
            else
            {
                SaoSao.rectTransform.localEulerAngles = new Vector3(0, 180, 180);
            }
            Text_Introduce.gameObject.SetActive(true);
            // Calls CheckQRCode immediately and then every m_delayTime seconds until a code is
            // found.
            InvokeRepeating("CheckQRCode", 0f, m_delayTime);
        }
    }
    Texture2D Texture2Texture2D(Texture texture)
    {
        Texture2D dest = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, false);
        RenderTexture currentRT = RenderTexture.active;

        RenderTexture renderTexture = RenderTexture.GetTemporary(texture.width, texture.height, 32);
        Graphics.Blit(texture, renderTexture);

        RenderTexture.active = renderTexture;
        //注意，此外的源纹理尺寸要和目标Texture2D的尺寸相同
        dest.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
        dest.Apply();

        RenderTexture.active = currentRT;
        RenderTexture.ReleaseTemporary(renderTexture);
        return dest;
    }
    /// <summary>
    /// Decodes the current frame using the texture's own width and height, which must match the
    /// length of the pixel array.
    /// </summary>
    void CheckQRCode()
    {
        Color32[] pixels = m_webCameraTexture.GetPixels32();

        var result = m_barcodeReader.Decode(pixels, m_webCameraTexture.width, m_webCameraTexture.height);
        Debug.Log("正在扫描二维码");
        if (result != null)
        {
            Debug.Log("二维码信息:" + result.Text);
            //扫到二维码后停止扫描
            CancelInvoke("CheckQRCode");
            // Sends the scanned text as Key together with the stored Uid and Token. The server's
            // reply comes back through Update.
            JsonData json = new JsonData
            {
                ["Id"] = "",
                ["Type"] = "postkey",
                ["Data"] = new JsonData
                {
                    ["Uid"] = GlobalData.Uid,
                    ["Token"] = GlobalData.Token,
                    ["Key"] = result.Text
                }
            };
            WebSocket(json.ToJson());
        }
    }

    /// <summary>
    /// Called from Update with 256x256. The sprite covers the whole texture and its pivot is at the
    /// bottom-left (Vector2.zero).
    /// </summary>
    void ShowQRCode(string s_str, int s_width, int s_height)
    {
        Texture2D tex = new Texture2D(s_width, s_height);

        // The array from GeneQRCode must match the texture size for SetPixels32 to fill it.
        tex.SetPixels32(GeneQRCode(s_str, s_width, s_height));
        tex.Apply();



        m_QRCode.sprite = Sprite.Create(tex, new Rect(0, 0, s_width, s_height), Vector2.zero);
    }

    /// <summary>
    /// Encodes the text as UTF-8 with a 3-module quiet zone at the requested size. Each call builds
    /// a new writer, replacing m_barcodeWriter.
    /// </summary>
    Color32[] GeneQRCode(string s_formatStr, int s_width, int s_height)
    {
        QrCodeEncodingOptions qrCodeEncodingOptions = new QrCodeEncodingOptions();
        qrCodeEncodingOptions.CharacterSet = "UTF-8";
        qrCodeEncodingOptions.Width = s_width;
        qrCodeEncodingOptions.Height = s_height;
        qrCodeEncodingOptions.Margin = 3;

        m_barcodeWriter = new BarcodeWriter
        {
            Format = BarcodeFormat.QR_CODE,
            Options = qrCodeEncodingOptions
        };

        return m_barcodeWriter.Write(s_formatStr);
    }


}
