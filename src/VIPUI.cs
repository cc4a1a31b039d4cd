/*
 * Shows the VIP purchase screen: it loads the vipui package from the web server or locally, wires
 * the plan buttons, and on a plan click records a plan code in PayType and opens a payment-choice
 * overlay. From that overlay the ZFB and WX buttons either ask the server for an in-app order and
 * pass it to a native Android object, or open a QR-code overlay whose image URL embeds PayType and
 * the user id. While the QR overlay is open, RefreshVip polls the server every two seconds. Once
 * payment is reported, it closes this screen and restores TangShiList or MainUI. PayType is the
 * state every payment request reads, so it must be set before ChoiceUIShow runs.
 */
using FairyGUI;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

public class VIPUI : FGUI
{
    /// <summary>
    /// Plan code sent with every payment request and built into the QR URL. It starts at the first
    /// plan's code, so it is never null, and each plan button overwrites it before the choice
    /// overlay opens.
    /// </summary>
    string PayType = "xbmszvip1";
    /// <summary>
    /// Current payment-choice overlay. The QR overlay's close handler re-registers focus frames on
    /// its buttons, so this overlay must still exist while the QR overlay is shown.
    /// </summary>
    private GComponent choiceUI;
    public override void Awake()
    {
        // On web builds the bundle is fetched by URL and registered as a UI package before the
        // screen is built. Locally the package is added by name, and ShowUI is still deferred to
        // the loader's completion callback.
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "vipui.unity3d", "");
            loader.StartDownAssetBundle(() => {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "vipui.unity3d", false));
                ShowUI();
            });
        }
        else
        {
            AddGuiResByLocal("vipui");
            loader.StartDownAssetBundle(() =>
            {
                ShowUI();
            });
        }
    }

    public override void Start()
    {
    }

    void ShowUI()
    {
        AddGuiToScreen("VIPUI", "VIPUI");
        // All five buttons share OnClick, which tells them apart by the sender's object name, so
        // these strings must match the package's child names.
        contentPane.GetChild("Btn_OneYear").onClick.Add(OnClick);
        contentPane.GetChild("Btn_ThreeYear").onClick.Add(OnClick);
        contentPane.GetChild("Btn_SixYear").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_HuiFuGouMai").onClick.Add(OnClick);
        // Focus frames are added a tenth of a second later. Invoke finds AddTVFarme by its name
        // string, so renaming that method stops the frames from appearing without any compile
        // error.
        Invoke("AddTVFarme", 0.1f);
    }

    void AddTVFarme()
    {
        AddFarme(contentPane.GetChild("Btn_OneYear"));
        AddFarme(contentPane.GetChild("Btn_ThreeYear"));
        AddFarme(contentPane.GetChild("Btn_SixYear"));
        AddFarme(contentPane.GetChild("Btn_Return"));
    }

    private void OnClick(EventContext e)
    {
        // The sender's name is compared against the child names wired in ShowUI.
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        switch (name)
        {
            // Each plan case sets PayType before anything else, so a later payment request or QR
            // URL uses that plan. An existing VIP gets a tip instead of the choice overlay.
            case "Btn_OneYear":
                PayType = "xbmszvip1";
                PlayClickSound();
                if (GlobalData.IsVIP)
                {
                    GlobalData.popTip.Show("您已经是尊贵的VIP用户，不需要重复开通！", PopType.POPTYPE_RIGTH_CLOSE);
                }
                else
                {
                    ChoiceUIShow();
                }
                break;
            case "Btn_ThreeYear":
                PayType = "xbmszvip2";
                PlayClickSound();
                if (GlobalData.IsVIP)
                {
                    GlobalData.popTip.Show("您已经是尊贵的VIP用户，不需要重复开通！", PopType.POPTYPE_RIGTH_CLOSE);
                }
                else
                {
                    ChoiceUIShow();
                }
                break;
            case "Btn_SixYear":
                PayType = "xbmszvip3";
                PlayClickSound();
                if (GlobalData.IsVIP)
                {
                    GlobalData.popTip.Show("您已经是尊贵的VIP用户，不需要重复开通！", PopType.POPTYPE_RIGTH_CLOSE);
                }
                else
                {
                    ChoiceUIShow();
                }
                break;
            case "Btn_Return":
                // Returning disposes this screen and re-shows whichever screen is underneath:
                // TangShiList if that component is on the global object, otherwise MainUI.
                Dispose(false);
                if (GlobalData.Instance.GetComponent<TangShiList>() == null)
                {
                    GlobalData.Instance.GetComponent<MainUI>().ShowAllFarme();
                    GlobalData.Instance.GetComponent<MainUI>().contentPane.visible = true;
                }
                else
                {
                    GlobalData.Instance.GetComponent<TangShiList>().ShowAllFarme();
                    GlobalData.Instance.GetComponent<TangShiList>().contentPane.visible = true;
                }
                break;
            case "Btn_HuiFuGouMai":
                PlayClickSound();
                if (GlobalData.IsVIP)
                {
                    GlobalData.popTip.Show("您已经是尊贵的VIP用户，不需要重复开通！", PopType.POPTYPE_RIGTH_CLOSE);
                }

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Opens the QR-code overlay. Type 1 loads the first QR endpoint and any other value loads the
    /// second, each URL ending in PayType and the user id. Polling starts before the overlay is
    /// built: RefreshVip runs at once and then every two seconds until closing or a paid status
    /// cancels it.
    /// </summary>
    void VIPSaoMaShow(int type)
    {
        InvokeRepeating(nameof(RefreshVip), 0, 2);
        GComponent VIPSaoMaUI = UIPackage.CreateObject("VIPUI", "VIPSaoMa").asCom;
        // Sized to the screen so the overlay covers the choice overlay and plan buttons beneath
        // it.
        VIPSaoMaUI.width = contentPane.width;
        VIPSaoMaUI.height = contentPane.height;
        contentPane.AddChild(VIPSaoMaUI);
        // Frames are cleared so that only this overlay's close button can take focus.
        RemoveAllFarme();
        AddFarme(VIPSaoMaUI.GetChild("Btn_Close"));
        if (type == 1)
        {
            (VIPSaoMaUI.GetChild("Loader_Vip").asLoader as MyGLoader).AddUrl("https://pay.vendor.example/Alipay/QrCode/" + PayType + "/" + GlobalData.Uid, true);
        }
        else
        {
            (VIPSaoMaUI.GetChild("Loader_Vip").asLoader as MyGLoader).AddUrl("https://pay.vendor.example/WeChatPay/QrCode/" + PayType + "/" + GlobalData.Uid, true);
        }
        VIPSaoMaUI.GetChild("Btn_Close").onClick.Add(() =>
        {
            // Closing hands focus back to the choice overlay, which is still underneath.
            RemoveAllFarme();
            AddFarme(choiceUI.GetChild("Btn_ZFB"));
            AddFarme(choiceUI.GetChild("Btn_WX"));
            AddFarme(choiceUI.GetChild("Btn_Close"));
            // CancelInvoke with no arguments stops every pending Invoke on this component, which
            // includes the RefreshVip polling.
            CancelInvoke();
            VIPSaoMaUI.Dispose();
            PlayExitSound();
        });
    }
    /// <summary>
    /// Sends a pay-status query for the current PayType and parses the reply as JSON, where a Data
    /// value of 1 counts as paid. On payment it stops polling, disposes the VIPUI, calls
    /// MainUI.ChangeState(false) and re-shows TangShiList if present, otherwise MainUI. Any other
    /// Data value leaves polling running for the next two-second tick.
    /// </summary>
    private void RefreshVip()
    {
        XmlCommand.QrCodePayStatus(PayType, loader);
        loader.StartDownAssetBundle(() =>
        {
            string xmlstring = loader.GetString("QrCodePayStatus");
            JsonData json = JsonMapper.ToObject(xmlstring);
            if (json["Data"].ValueAsInt() == 1)
            {
                CancelInvoke();
                // Looked up on the global object rather than using this, so it disposes whichever
                // VIPUI component is attached there.
                if (GlobalData.Instance.gameObject.GetComponent<VIPUI>() != null)
                {
                    GlobalData.Instance.gameObject.GetComponent<VIPUI>().Dispose(false);
                }
                GlobalData.Instance.GetComponent<MainUI>().ChangeState(false);
                if (GlobalData.Instance.GetComponent<TangShiList>() == null)
                {
                    GlobalData.Instance.GetComponent<MainUI>().ShowAllFarme();
                    GlobalData.Instance.GetComponent<MainUI>().contentPane.visible = true;
                }
                else
                {
                    GlobalData.Instance.GetComponent<TangShiList>().ShowAllFarme();
                    GlobalData.Instance.GetComponent<TangShiList>().contentPane.visible = true;
                }
            }
        }, false);
    }

    /// <summary>
    /// Creates a fresh choice overlay on each call, stores it in choiceUI and moves the focus
    /// frames to its three buttons.
    /// </summary>
    private void ChoiceUIShow()
    {
        choiceUI = UIPackage.CreateObject("VIPUI", "ChoiceUI").asCom;
        choiceUI.width = contentPane.width;
        choiceUI.height = contentPane.height;
        contentPane.AddChild(choiceUI);
        RemoveAllFarme();
        AddFarme(choiceUI.GetChild("Btn_ZFB"));
        AddFarme(choiceUI.GetChild("Btn_WX"));
        AddFarme(choiceUI.GetChild("Btn_Close"));
        choiceUI.GetChild("Btn_Close").onClick.Add(() =>
        {
            RemoveAllFarme();
            AddFarme(contentPane.GetChild("Btn_OneYear"));
            AddFarme(contentPane.GetChild("Btn_ThreeYear"));
            AddFarme(contentPane.GetChild("Btn_SixYear"));
            AddFarme(contentPane.GetChild("Btn_Return"));
            choiceUI.Dispose();
            PlayExitSound();
            // Focus returns to the plan button matching PayType. For example, xbmszvip2 highlights
            // Btn_ThreeYear, and an unrecognised code highlights none.
            if (PayType == "xbmszvip1")
            {
                ShowFarme(contentPane.GetChild("Btn_OneYear"));
            }
            else if (PayType == "xbmszvip2")
            {
                ShowFarme(contentPane.GetChild("Btn_ThreeYear"));
            }
            else if (PayType == "xbmszvip3")
            {
                ShowFarme(contentPane.GetChild("Btn_SixYear"));
            }
        });
        choiceUI.GetChild("Btn_ZFB").onClick.Add(() =>
        {
            // On iPhone the QR overlay is always used. Elsewhere the in-app route is taken only
            // when GlobalData reports the app as installed.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                VIPSaoMaShow(1);
                return;
            }
            if (!GlobalData.IsZFBXinInstall)
            {
                VIPSaoMaShow(1);
            }
            else
            {
                XmlCommand.ZFBAppPay(PayType, loader);
                loader.StartDownAssetBundle(() =>
                {
                    string xmlstring = loader.GetString("ZFBAppPay");
                    JsonData json = JsonMapper.ToObject(xmlstring);
                    // Code 0 means the server created an order, and its Data string goes to the
                    // native Android object's payV2 method. On other platforms nothing further
                    // happens. A nonzero code shows the server's Msg text.
                    if (json["Code"].ValueAsInt() == 0)
                    {
                        if (Application.platform == RuntimePlatform.Android)
                        {
                            AndroidJavaClass cls = new AndroidJavaClass("com.ixmenix.sz.ZFB.PayDemoActivity");
                            AndroidJavaObject jo = cls.CallStatic<AndroidJavaObject>("GetInstance");
                            jo.Call("payV2", json["Data"].ValueAsString());
                        }
                    }
                    else
                    {
                        GlobalData.popTip.Show(json["Msg"].ValueAsString(), PopType.POPTYPE_RIGTH_CLOSE);
                    }
                });
            }
        });
        choiceUI.GetChild("Btn_WX").onClick.Add(() =>
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                VIPSaoMaShow(0);
                return;
            }
            if (!GlobalData.IsWeiXinInstall)
            {
                VIPSaoMaShow(0);
            }
            else
            {
                XmlCommand.WXAppPay(PayType, loader);
                loader.StartDownAssetBundle(() =>
                {
                    string xmlstring = loader.GetString("WXAppPay");
                    JsonData json = JsonMapper.ToObject(xmlstring);
                    if (json["Code"].ValueAsInt() == 0)
                    {
                        if (Application.platform == RuntimePlatform.Android)
                        {
                            AndroidJavaClass cls = new AndroidJavaClass("com.ixmenix.sz.MainActivity");
                            AndroidJavaObject jo = cls.CallStatic<AndroidJavaObject>("GetInstance");
                            // Unlike the ZFB branch, Data is serialized with ToJson here rather
                            // than read with ValueAsString.
                            jo.Call("OnWeiXinPayClick", json["Data"].ToJson());
                        }
                    }
                    else
                    {
                        GlobalData.popTip.Show(json["Msg"].ValueAsString(), PopType.POPTYPE_RIGTH_CLOSE);
                    }
                });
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
