/*
 * Drives the login screen: it loads the UI package, shows the agreement panel until its pref is
 * set, and then either logs in again from a stored Uid and Token or waits for a button. Each
 * server call follows one pattern: an XmlCommand method queues a request on loader,
 * loader.StartDownAssetBundle runs it, and the callback reads the reply with loader.GetString
 * under the same name. The token, password, guest and WeiXinLogin paths all end in GetUserInfo. On
 * success, GetUserInfo fills GlobalData, disposes this view and adds MainUI. On TV builds, every
 * panel change rebuilds the focus frames with RemoveAllFarme and AddFarme so the remote can only
 * reach controls that are visible.
 */
using FairyGUI;
using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Screen object built on FGUI, which provides contentPane, loader, IsWeb and IsTv, the frame
/// helpers and the sound helpers used below. Panels opened from here are added as children of
/// contentPane and sized to it.
/// </summary>
public class LoginView : FGUI
{
    /// <summary>
    /// Native entry point for the WeiXinLogin flow on iOS builds, where "__Internal" binds to code
    /// linked into the app. It is only called when Application.platform is IPhonePlayer.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void WeiXinLogin();

    /// <summary>
    /// Web builds load the LoginView and XieYi packages by name, and other builds load the local
    /// "loginview" resource. Both then run ShowUI and, if needed, the first agreement page.
    /// </summary>
    public override void Start()
    {
        Debug.Log(Application.persistentDataPath);
        if (IsWeb)
        {
            UIPackage.AddPackage("LoginView");
            UIPackage.AddPackage("XieYi");
            ShowUI();
            // PlayerPrefs.GetInt returns 0 when the key is missing, so a first launch always opens
            // ShowXieYi1. On TV, RemoveAllFarme runs first so remote focus stays on the agreement
            // page and not the login buttons behind it.
            if (PlayerPrefs.GetInt("isAgreeXieYi") == 0)
            {
                if (IsTv) RemoveAllFarme();
                GlobalData.Instance.gameObject.AddComponent<XieYi>().ShowXieYi1();
            }
        }
        else
        {
            AddGuiResByLocal("loginview");
            ShowUI();
            if (PlayerPrefs.GetInt("isAgreeXieYi") == 0)
            {
                if (IsTv) RemoveAllFarme();
                GlobalData.Instance.gameObject.AddComponent<XieYi>().ShowXieYi1();
            }
        }
    }

    /// <summary>
    /// Builds the main screen and wires its buttons, then picks the start path. If the server is
    /// closed it unblocks input and stops there. With a stored Uid and Token it runs TokenLogin and
    /// continues in RefreshToken. Otherwise it only marks start loading as done.
    /// </summary>
    public void ShowUI()
    {
        AddGuiToScreen("LoginView", "LoginView");
        Com_XieYi = contentPane.GetChild("Com_XieYi").asCom;
        // Btn_Agree toggles Img_Agree, and OnClick reads Img_Agree.visible as the agreed flag. The
        // flag exists only in the UI and is not saved.
        Com_XieYi.GetChild("Btn_Agree").onClick.Add(delegate ()
        {
            if (Com_XieYi.GetChild("Img_Agree").visible)
            {
                Com_XieYi.GetChild("Img_Agree").visible = false;
                return;
            }
            Com_XieYi.GetChild("Img_Agree").visible = true;
        });
        Com_XieYi.GetChild("Btn_YinSi").onClick.Add(delegate ()
        {
            HideAllFarme();
            PlayClickSound();
            GlobalData.Instance.gameObject.AddComponent<XieYi>().ShowXieYi2();
        });
        Com_XieYi.GetChild("Btn_XieYi").onClick.Add(delegate ()
        {
            HideAllFarme();
            PlayClickSound();
            GlobalData.Instance.gameObject.AddComponent<XieYi>().ShowXieYi3(null);
        });
        Btn_Guang = contentPane.GetChild("Btn_Guang").asButton;
        Btn_Login = contentPane.GetChild("Btn_Login").asButton;
        Btn_Froget = contentPane.GetChild("Btn_Froget").asButton;
        Btn_Login2 = contentPane.GetChild("Btn_Login2").asButton;
        Btn_Guang2 = contentPane.GetChild("Btn_Guang2").asButton;
        Btn_WXGuang = contentPane.GetChild("Btn_WXGuang").asButton;
        // Only one group is shown at a time. If IsWeiXinInstall is set, the WX guest and second
        // guest buttons are shown. If not, the plain guest button and second login button are
        // shown. All six buttons still get OnClick.
        if (GlobalData.IsWeiXinInstall)
        {
            Btn_WXGuang.visible = true;
            Btn_Guang2.visible = true;
            Btn_Guang.visible = false;
            Btn_Login2.visible = false;
        }
        else
        {
            Btn_WXGuang.visible = false;
            Btn_Guang2.visible = false;
            Btn_Guang.visible = true;
            Btn_Login2.visible = true;
        }
        Btn_Guang.onClick.Add(OnClick);
        Btn_Login.onClick.Add(OnClick);
        Btn_Froget.onClick.Add(OnClick);
        Btn_Login2.onClick.Add(OnClick);
        Btn_Guang2.onClick.Add(OnClick);
        Btn_WXGuang.onClick.Add(OnClick);
        AddTVFarme();
        // This return skips both auto-login and IsStartLoadDone. Hiding StartLogoCanvas and
        // setting GRoot touchable are what let the user reach the tip and the buttons.
        if (!GlobalData.ISServerOpen)
        {
            GlobalData.popTip.Show("当前服务器正在维护！", PopType.POPTYPE_RIGTH_CLOSE);
            GRoot.inst.touchable = true;
            GlobalData.Instance.StartLogoCanvas.gameObject.SetActive(false);
            return;
        }
        // Auto-login needs both prefs to be non-empty. GlobalData.Uid is parsed with int.Parse, so
        // a stored Uid that is not numeric throws here.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Uid")) && !string.IsNullOrEmpty(PlayerPrefs.GetString("Token")))
        {
            GlobalData.Uid = PlayerPrefs.GetString("Uid");
            GlobalData.Token = PlayerPrefs.GetString("Token");
            XmlCommand.TokenLogin(int.Parse(GlobalData.Uid), GlobalData.Token, loader);
            loader.StartDownAssetBundle(delegate ()
            {
                RefreshToken();
            }, true);
            return;
        }
        // Reached only when the server is open and no stored Uid and Token pair exists.
        GlobalData.IsStartLoadDone = true;
    }

    /// <summary>
    /// On TV, registers focus frames for the main buttons, the three agreement buttons and
    /// Btn_WeiXinLogin, and focuses Btn_Guang. Btn_Guang is offset by -180 and -30, and the
    /// agreement buttons pass true where the others pass false. Elsewhere it does nothing. Panel
    /// close handlers call it to restore main-screen focus.
    /// </summary>
    public void AddTVFarme()
    {
        if (IsTv)
        {
            AddFarme(Btn_Guang, false, -180f, -30f);
            AddFarme(Com_XieYi.GetChild("Btn_Agree"), true, 0f, 0f);
            AddFarme(Com_XieYi.GetChild("Btn_YinSi"), true, 0f, 0f);
            AddFarme(Com_XieYi.GetChild("Btn_XieYi"), true, 0f, 0f);
            AddFarme(Btn_Login, false, 0f, 0f);
            AddFarme(Btn_Froget, false, 0f, 0f);
            AddFarme(contentPane.GetChild("Btn_WeiXinLogin"), false, 0f, 0f);
            ShowFarme(Btn_Guang);
        }
    }

    /// <summary>
    /// Callback for TokenLogin. A Code of 0 means the token is accepted, and GetUserInfo is
    /// requested next. Any other code unblocks the screen and shows the server's Msg.
    /// </summary>
    public void RefreshToken()
    {
        var jsonData = LitJson.JsonMapper.ToObject(loader.GetString("TokenLogin", true));
        if (jsonData["Code"].ValueAsInt() == 0)
        {
            Debug.Log("Token值有效，继续获取用户信息！");
            XmlCommand.GetUserInfo(loader);
            loader.StartDownAssetBundle(delegate ()
            {
                GetUserInfo();
            }, true);
            return;
        }
        RemoveAllFarme();
        GlobalData.Instance.StartLogoCanvas.gameObject.SetActive(false);
        GRoot.inst.touchable = true;
        // Stored Uid and Token are overwritten only after the user confirms the tip. AddTVFarme
        // then restores focus, which RemoveAllFarme cleared above.
        GlobalData.popTip.Show(jsonData["Msg"].ValueAsString(), PopType.POPTYPE_CONFIRM, delegate ()
        {
            PlayerPrefs.SetString("Uid", null);
            PlayerPrefs.SetString("Token", null);
            AddTVFarme();
        });
    }

    /// <summary>
    /// Handler shared by the six main buttons, routed by the sender's name. The server-open check
    /// runs before any case, so no button works while the server is closed.
    /// </summary>
    private void OnClick(EventContext e)
    {
        if (!GlobalData.ISServerOpen)
        {
            GlobalData.popTip.Show("当前服务器正在维护！", PopType.POPTYPE_RIGTH_CLOSE);
            return;
        }
        var name = (e.sender as GComponent).name;
        switch (name)
        {
            case "Btn_Login":
            case "Btn_Login2":
                // The same guard is repeated in the login, guest and WeiXinLogin cases. Without
                // Img_Agree visible, the handler hides the frames, shows a tip and brings the
                // frames back when the tip is confirmed.
                if (!Com_XieYi.GetChild("Img_Agree").visible)
                {
                    HideAllFarme();
                    GlobalData.popTip.Show("请先同意协议,才能进入课程学习！", PopType.POPTYPE_CONFIRM, delegate ()
                    {
                        ShowAllFarme();
                    });
                    return;
                }
                // TV builds log in through the SaoMaLogin QR code component instead of the account
                // and password panel.
                if (IsTv) GlobalData.Instance.gameObject.AddComponent<SaoMaLogin>().ShowQRCode();
                else LoginPanelShow();
                return;
            case "Btn_Froget":
                ForgetWordPanelShow();
                return;
            case "Btn_Guang":
            case "Btn_Guang2":
                if (!Com_XieYi.GetChild("Img_Agree").visible)
                {
                    HideAllFarme();
                    GlobalData.popTip.Show("请先同意协议,才能进入课程学习！", PopType.POPTYPE_CONFIRM, delegate ()
                    {
                        ShowAllFarme();
                    });
                    return;
                }
                // A new XieYi component is added on every click. GetAccounts runs only from the
                // ShowXieYi4 callback, and its reply is handled by SuiBianGuangGuangShow.
                var component = GlobalData.Instance.gameObject.AddComponent<XieYi>();
                HideAllFarme();
                component.ShowXieYi4(delegate
                {
                    XmlCommand.GetAccounts(loader);
                    loader.StartDownAssetBundle(SuiBianGuangGuangShow, true);
                });
                return;
            case "Btn_WeiXinLogin":
            case "Btn_WXGuang":
                if (!Com_XieYi.GetChild("Img_Agree").visible)
                {
                    HideAllFarme();
                    GlobalData.popTip.Show("请先同意协议,才能进入课程学习！", PopType.POPTYPE_CONFIRM, delegate ()
                    {
                        ShowAllFarme();
                    });
                    return;
                }
                // Android gets a Java singleton through the static GetInstance and calls
                // OnWeiXinLoginClick on it. iOS calls the extern WeiXinLogin. On any other
                // platform the click does nothing after the agreement check.
                if (Application.platform == RuntimePlatform.Android)
                {
                    new AndroidJavaClass("com.ixmenix.sz.MainActivity").CallStatic<AndroidJavaObject>(
                        "GetInstance", Array.Empty<object>()).Call("OnWeiXinLoginClick", Array.Empty<object>());
                    return;
                }
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    WeiXinLogin();
                }
                return;
        }
    }

    /// <summary>
    /// Exchanges a code for a Uid and Token through WeiXinLogin, saves both to prefs and then
    /// requests user info. It follows the same path as OnLogin, but without account and password.
    /// </summary>
    public void GetWXToken(string code)
    {
        XmlCommand.WeiXinLogin(code, loader);
        loader.StartDownAssetBundle(delegate ()
        {
            // The flag is set to 1 before the reply is checked. If GetUserInfo later fails once,
            // the flag makes it retry through WeiXinLogin instead of the stored password.
            PlayerPrefs.SetInt("WeiXinLogin", 1);
            var jsonData = LitJson.JsonMapper.ToObject(loader.GetString("WeiXinLogin", true));
            // A field missing from the reply leaves the previous GlobalData value in place, and
            // that value is what gets saved to prefs below.
            if (jsonData["Uid"] != null)
            {
                GlobalData.Uid = jsonData["Uid"].ValueAsString();
            }
            Debug.Log("Uid" + GlobalData.Uid);
            if (jsonData["Token"] != null)
            {
                GlobalData.Token = jsonData["Token"].ValueAsString();
            }
            PlayerPrefs.SetString("Uid", GlobalData.Uid);
            PlayerPrefs.SetString("Token", GlobalData.Token);
            Debug.Log("Uid" + GlobalData.Uid);
            XmlCommand.GetUserInfo(loader);
            loader.StartDownAssetBundle(GetUserInfo, true);
        }, true);
    }

    /// <summary>
    /// Only clears the WeiXinLogin flag. The code argument is ignored and no UI changes.
    /// </summary>
    public void GetWXTokenFail(string code)
    {
        PlayerPrefs.SetInt("WeiXinLogin", 0);
    }

    /// <summary>
    /// Callback for GetAccounts. It takes the Data string as the account, pairs it with a fixed
    /// password literal and stores both in GlobalData and PlayerPrefs. It then shows the account
    /// and password on a full-screen panel whose Continue button logs in.
    /// </summary>
    private void SuiBianGuangGuangShow()
    {
        var jsonData = LitJson.JsonMapper.ToObject(loader.GetString("GetAccounts", true));
        GlobalData.UserAccount = jsonData["Data"].ValueAsString();
        // The same literal is written to Text_Password below, so changing the password here
        // without changing it there would show a value that fails to log in.
        GlobalData.UserPass = "123456";
        PlayerPrefs.SetString("UserAccount", GlobalData.UserAccount);
        PlayerPrefs.SetString("UserPass", GlobalData.UserPass);
        SuiBianGuangGuangUI = UIPackage.CreateObject("LoginView", "SuiBianGuangGuang").asCom;
        SuiBianGuangGuangUI.width = contentPane.width;
        SuiBianGuangGuangUI.height = contentPane.height;
        SuiBianGuangGuangUI.GetChild("Text_Account").asTextField.text = GlobalData.UserAccount;
        SuiBianGuangGuangUI.GetChild("Text_Password").asTextField.text = "123456";
        // Setting Btn_Continue turns on the remote-key login path in Update.
        Btn_Continue = SuiBianGuangGuangUI.GetChild("Btn_Continue").asButton;
        SuiBianGuangGuangUI.GetChild("Btn_Continue").onClick.Add(delegate ()
        {
            PlayClickSound();
            XmlCommand.Login(GlobalData.UserAccount, GlobalData.UserPass, loader);
            loader.StartDownAssetBundle(OnLogin, true);
        });
        contentPane.AddChild(SuiBianGuangGuangUI);
        // After this reset the only TV focus target is Btn_Continue.
        RemoveAllFarme();
        AddFarme(SuiBianGuangGuangUI.GetChild("Btn_Continue"), false, 0f, 0f);
    }

    /// <summary>
    /// Creates a new account and password panel on each call and adds it over the main screen. The
    /// WeiXinLogin button inside it is made visible and wired only when IsWeiXinInstall is set and
    /// the platform is Android or iOS.
    /// </summary>
    public void LoginPanelShow()
    {
        LoginPanelUI = UIPackage.CreateObject("LoginView", "LoginPanel").asCom;
        if (GlobalData.IsWeiXinInstall)
        {
            LoginPanelUI.GetChild("Btn_WeiXinLogin").visible = true;
            if (Application.platform == RuntimePlatform.Android)
            {
                LoginPanelUI.GetChild("Btn_WeiXinLogin").asButton.onClick.Add(delegate ()
                {
                    PlayClickSound();
                    new AndroidJavaClass("com.ixmenix.sz.MainActivity").CallStatic<AndroidJavaObject>(
                        "GetInstance", Array.Empty<object>()).Call("OnWeiXinLoginClick", Array.Empty<object>());
                });
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                LoginPanelUI.GetChild("Btn_WeiXinLogin").asButton.onClick.Add(delegate ()
                {
                    PlayClickSound();
                    WeiXinLogin();
                });
            }
        }
        // The inputs are cleared so a new panel starts empty. The Login handler reads their text
        // at click time, so OnLogin's fallback branch can save what the user typed.
        LoginPanelUI.GetChild("Text_InputLogin").asTextInput.text = "";
        LoginPanelUI.GetChild("Text_InputPass").asTextInput.text = "";
        LoginPanelUI.GetChild("Btn_Login").onClick.Add(delegate ()
        {
            XmlCommand.Login(LoginPanelUI.GetChild("Text_InputLogin").asTextInput.text,
                LoginPanelUI.GetChild("Text_InputPass").asTextInput.text, loader);
            loader.StartDownAssetBundle(delegate ()
            {
                OnLogin();
            }, true);
        });
        // Exit disposes the panel but leaves the LoginPanelUI field pointing at it. TV focus is
        // cleared and then rebuilt for the main screen.
        LoginPanelUI.GetChild("Btn_Exit").onClick.Add(delegate ()
        {
            PlayExitSound();
            RemoveAllFarme();
            LoginPanelUI.Dispose();
            if (IsTv) AddTVFarme();
        });
        LoginPanelUI.width = contentPane.width;
        LoginPanelUI.height = contentPane.height;
        contentPane.AddChild(LoginPanelUI);
        // On TV, focus moves to the panel's two inputs and two buttons, starting on the account
        // input.
        if (IsTv)
        {
            RemoveAllFarme();
            AddFarme(LoginPanelUI.GetChild("Text_InputLogin").asTextInput, false, 0f, 0f);
            AddFarme(LoginPanelUI.GetChild("Text_InputPass").asTextInput, false, 0f, 0f);
            AddFarme(LoginPanelUI.GetChild("Btn_Exit"), false, 0f, 0f);
            AddFarme(LoginPanelUI.GetChild("Btn_Login"), false, 0f, 0f);
            ShowFarme(LoginPanelUI.GetChild("Text_InputLogin").asTextInput);
        }
    }

    /// <summary>
    /// Adds a full-screen progress overlay from the Public package and keeps it in gcom, so the SMS
    /// reply callback can dispose it.
    /// </summary>
    private void AddProgressTwo()
    {
        gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        contentPane.AddChild(gcom);
        gcom.width = contentPane.width;
        gcom.height = contentPane.height;
    }

    /// <summary>
    /// Called once per second by InvokeRepeating after an SMS code is sent. The first call runs at
    /// once: count goes from 0 to 1, and the label shows 59 followed by the suffix. On the 60th
    /// call the label is cleared, Btn_GetCode is made usable again and the repeat is cancelled.
    /// </summary>
    private void TimeInvoke()
    {
        count++;
        Text_RegNum.text = 60 - count + "秒";
        // The TV focus list is rebuilt only if the panel field is set, because this is when
        // Btn_SendCode becomes selectable again. CancelInvoke runs either way so the timer stops.
        if (count >= 60)
        {
            if (ForgetWordPanelUI != null)
            {
                Text_RegNum.text = "";
                Btn_GetCode.grayed = false;
                Btn_GetCode.touchable = true;
                RemoveAllFarme();
                if (IsTv)
                {
                    AddFarme(ForgetWordPanelUI.GetChild("Ipnut_BuildPhone"), false, 0f, 0f);
                    AddFarme(ForgetWordPanelUI.GetChild("Input_Code"), false, 0f, 0f);
                    AddFarme(ForgetWordPanelUI.GetChild("Input_Password"), false, 0f, 0f);
                    AddFarme(ForgetWordPanelUI.GetChild("Btn_Close"), false, 0f, 0f);
                    AddFarme(ForgetWordPanelUI.GetChild("Btn_SendCode"), false, 0f, 0f);
                    AddFarme(ForgetWordPanelUI.GetChild("Btn_Confirm"), false, 0f, 0f);
                }
            }
            CancelInvoke("TimeInvoke");
        }
    }

    /// <summary>
    /// Builds the reset-password panel. Btn_SendCode checks the phone field, requests an SMS code
    /// and starts the 60-second countdown. Btn_Confirm sends code, phone and new password to
    /// UpdatePassword. Every error tip rebuilds the six TV frames when it is confirmed.
    /// </summary>
    private void ForgetWordPanelShow()
    {
        ForgetWordPanelUI = UIPackage.CreateObject("LoginView", "ForgetWordPanel").asCom;
        var Input_Phone = ForgetWordPanelUI.GetChild("Ipnut_BuildPhone").asTextField;
        Text_RegNum = ForgetWordPanelUI.GetChild("Text_RegNum").asTextField;
        Btn_GetCode = ForgetWordPanelUI.GetChild("Btn_SendCode").asButton;
        var Input_Code = ForgetWordPanelUI.GetChild("Input_Code").asTextField;
        var Input_Password = ForgetWordPanelUI.GetChild("Input_Password").asTextField;
        Input_Phone.text = "";
        Input_Code.text = "";
        Input_Password.text = "";
        ForgetWordPanelUI.GetChild("Btn_SendCode").onClick.Add(delegate ()
        {
            PlayClickSound();
            // GlobalData.isInterger decides whether the text is numeric. Only numeric text of
            // exactly 11 characters is sent. For example, a 10-digit number gets the length tip,
            // and text with letters gets the same tip from the outer branch.
            if (GlobalData.isInterger(Input_Phone.text))
            {
                if (Input_Phone.text.Length != 11)
                {
                    RemoveAllFarme();
                    GlobalData.popTip.Show("请输入正确的手机号码", PopType.POPTYPE_CONFIRM, delegate ()
                    {
                        if (IsTv)
                        {
                            AddFarme(Input_Phone, false, 0f, 0f);
                            AddFarme(Input_Code, false, 0f, 0f);
                            AddFarme(Input_Password, false, 0f, 0f);
                            AddFarme(ForgetWordPanelUI.GetChild("Btn_Close"), false, 0f, 0f);
                            AddFarme(ForgetWordPanelUI.GetChild("Btn_SendCode"), false, 0f, 0f);
                            AddFarme(ForgetWordPanelUI.GetChild("Btn_Confirm"), false, 0f, 0f);
                        }
                    });
                    return;
                }
                // This request passes false to StartDownAssetBundle and shows its own overlay,
                // which the callback disposes before parsing the reply.
                AddProgressTwo();
                XmlCommand.GetUnLoginSmsCode(Input_Phone.text, 0, loader);
                loader.StartDownAssetBundle(delegate ()
                {
                    if (gcom != null)
                    {
                        gcom.Dispose();
                    }
                    var jsonData = LitJson.JsonMapper.ToObject(loader.GetString("GetUnLoginSmsCode", true));
                    // Here a Code of 1 is treated as failure. After a failure the countdown is not
                    // started, so the user can send again.
                    if (jsonData["Code"].ValueAsInt() == 1)
                    {
                        RemoveAllFarme();
                        GlobalData.popTip.Show(jsonData["Msg"].ValueAsString(), PopType.POPTYPE_CONFIRM, delegate ()
                        {
                            if (IsTv)
                            {
                                AddFarme(Input_Phone, false, 0f, 0f);
                                AddFarme(Input_Code, false, 0f, 0f);
                                AddFarme(Input_Password, false, 0f, 0f);
                                AddFarme(ForgetWordPanelUI.GetChild("Btn_Close"), false, 0f, 0f);
                                AddFarme(ForgetWordPanelUI.GetChild("Btn_SendCode"), false, 0f, 0f);
                                AddFarme(ForgetWordPanelUI.GetChild("Btn_Confirm"), false, 0f, 0f);
                            }
                        });
                        return;
                    }
                    RemoveAllFarme();
                    // On success Btn_SendCode is left out of the TV focus list because it is
                    // disabled until TimeInvoke restores it.
                    if (IsTv)
                    {
                        AddFarme(Input_Code, false, 0f, 0f);
                        AddFarme(Input_Phone, false, 0f, 0f);
                        AddFarme(Input_Password, false, 0f, 0f);
                        AddFarme(ForgetWordPanelUI.GetChild("Btn_Close"), false, 0f, 0f);
                        AddFarme(ForgetWordPanelUI.GetChild("Btn_Confirm"), false, 0f, 0f);
                    }
                    Btn_GetCode.grayed = true;
                    Btn_GetCode.touchable = false;
                    count = 0;
                    // Resetting count before InvokeRepeating makes each send start from the full
                    // 60 seconds.
                    InvokeRepeating("TimeInvoke", 0f, 1f);
                }, false);
                return;
            }
            RemoveAllFarme();
            GlobalData.popTip.Show("请输入正确的手机号码", PopType.POPTYPE_CONFIRM, delegate ()
            {
                if (IsTv)
                {
                    AddFarme(Input_Phone, false, 0f, 0f);
                    AddFarme(Input_Code, false, 0f, 0f);
                    AddFarme(Input_Password, false, 0f, 0f);
                    AddFarme(ForgetWordPanelUI.GetChild("Btn_Close"), false, 0f, 0f);
                    AddFarme(ForgetWordPanelUI.GetChild("Btn_SendCode"), false, 0f, 0f);
                    AddFarme(ForgetWordPanelUI.GetChild("Btn_Confirm"), false, 0f, 0f);
                }
            });
        });
        ForgetWordPanelUI.GetChild("Btn_Close").onClick.Add(delegate ()
        {
            PlayExitSound();
            RemoveAllFarme();
            ForgetWordPanelUI.Dispose();
            AddTVFarme();
        });
        ForgetWordPanelUI.GetChild("Btn_Confirm").onClick.Add(delegate ()
        {
            PlayExitSound();
            RemoveAllFarme();
            // Arguments are passed as code, phone and password, in that order. The fields are not
            // checked first, so the server's Msg is the only feedback.
            XmlCommand.UpdatePassword(Input_Code.text, Input_Phone.text, Input_Password.text, loader);
            loader.StartDownAssetBundle(delegate ()
            {
                var jsonData = LitJson.JsonMapper.ToObject(loader.GetString("UpdatePassword", true));
                // Any non-zero Code is a failure, and the panel stays open with its frames
                // rebuilt.
                if (jsonData["Code"].ValueAsInt() != 0)
                {
                    RemoveAllFarme();
                    GlobalData.popTip.Show(jsonData["Msg"].ValueAsString(), PopType.POPTYPE_CONFIRM, delegate ()
                    {
                        if (IsTv)
                        {
                            AddFarme(Input_Phone, false, 0f, 0f);
                            AddFarme(Input_Code, false, 0f, 0f);
                            AddFarme(Input_Password, false, 0f, 0f);
                            AddFarme(ForgetWordPanelUI.GetChild("Btn_Close"), false, 0f, 0f);
                            AddFarme(ForgetWordPanelUI.GetChild("Btn_SendCode"), false, 0f, 0f);
                            AddFarme(ForgetWordPanelUI.GetChild("Btn_Confirm"), false, 0f, 0f);
                        }
                    });
                    return;
                }
                PlayExitSound();
                RemoveAllFarme();
                // After the user confirms the tip, the panel is disposed and the main buttons get
                // frames again. Unlike AddTVFarme, this does not check IsTv and does not call
                // ShowFarme.
                GlobalData.popTip.Show("修改密码密码成功！", PopType.POPTYPE_CONFIRM, delegate ()
                {
                    ForgetWordPanelUI.Dispose();
                    AddFarme(Btn_Login, false, 0f, 0f);
                    AddFarme(Btn_Guang, false, 0f, 0f);
                    AddFarme(Btn_Froget, false, 0f, 0f);
                    AddFarme(contentPane.GetChild("Btn_WeiXinLogin"), false, 0f, 0f);
                },null,"",3f);
            }, true);
        });
        ForgetWordPanelUI.width = contentPane.width;
        ForgetWordPanelUI.height = contentPane.height;
        contentPane.AddChild(ForgetWordPanelUI);
        if (IsTv)
        {
            RemoveAllFarme();
            AddFarme(Input_Phone, false, 0f, 0f);
            AddFarme(Input_Code, false, 0f, 0f);
            AddFarme(Input_Password, false, 0f, 0f);
            AddFarme(ForgetWordPanelUI.GetChild("Btn_Close"), false, 0f, 0f);
            AddFarme(ForgetWordPanelUI.GetChild("Btn_SendCode"), false, 0f, 0f);
            AddFarme(ForgetWordPanelUI.GetChild("Btn_Confirm"), false, 0f, 0f);
        }
    }

    /// <summary>
    /// Callback for every Login request: the password panel, guest Continue, the Update key path
    /// and the GetUserInfo retry. On Code 0 it fixes the credentials, saves Uid and Token and
    /// requests user info. On failure it clears all four stored login prefs once the tip is
    /// confirmed.
    /// </summary>
    private void OnLogin()
    {
        var jsonData = LitJson.JsonMapper.ToObject(loader.GetString("Login", true));
        if (jsonData["Code"].ValueAsInt() == 0)
        {
            // Stored credentials win over the panel's text. The panel is read only when either
            // pref is empty. On the guest path both prefs were set in SuiBianGuangGuangShow, so
            // LoginPanelUI is not read there.
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("UserAccount")) &&
                !string.IsNullOrEmpty(PlayerPrefs.GetString("UserPass")))
            {
                GlobalData.UserAccount = PlayerPrefs.GetString("UserAccount");
                GlobalData.UserPass = PlayerPrefs.GetString("UserPass");
            }
            else
            {
                PlayerPrefs.SetString("UserAccount", LoginPanelUI.GetChild("Text_InputLogin").asTextInput.text);
                PlayerPrefs.SetString("UserPass", LoginPanelUI.GetChild("Text_InputPass").asTextInput.text);
                GlobalData.UserAccount = PlayerPrefs.GetString("UserAccount");
                GlobalData.UserPass = PlayerPrefs.GetString("UserPass");
            }
            // As in GetWXToken, a missing Uid or Token keeps the previous GlobalData value, and
            // that value is what gets written to prefs.
            if (jsonData["Uid"] != null)
            {
                GlobalData.Uid = jsonData["Uid"].ValueAsString();
            }
            if (jsonData["Token"] != null)
            {
                GlobalData.Token = jsonData["Token"].ValueAsString();
            }
            Debug.Log("Uid" + GlobalData.Uid);
            PlayerPrefs.SetString("Uid", GlobalData.Uid);
            PlayerPrefs.SetString("Token", GlobalData.Token);
            XmlCommand.GetUserInfo(loader);
            loader.StartDownAssetBundle(delegate ()
            {
                GetUserInfo();
            }, true);
            return;
        }
        GlobalData.Instance.StartLogoCanvas.gameObject.SetActive(false);
        GRoot.inst.touchable = true;
        RemoveAllFarme();
        // When the tip is confirmed, a non-null LoginPanelUI gets its TV frames back. If it is
        // null, main-screen focus is restored through AddTVFarme.
        GlobalData.popTip.Show(jsonData["Msg"].ValueAsString(), PopType.POPTYPE_CONFIRM, delegate ()
        {
            PlayerPrefs.SetString("UserAccount", null);
            PlayerPrefs.SetString("UserPass", null);
            PlayerPrefs.SetString("Uid", null);
            PlayerPrefs.SetString("Token", null);
            if (LoginPanelUI != null)
            {
                if (IsTv)
                {
                    AddFarme(LoginPanelUI.GetChild("Text_InputLogin").asTextInput, false, 0f, 0f);
                    AddFarme(LoginPanelUI.GetChild("Text_InputPass").asTextInput, false, 0f, 0f);
                    AddFarme(LoginPanelUI.GetChild("Btn_Exit"), false, 0f, 0f);
                    AddFarme(LoginPanelUI.GetChild("Btn_Login"), false, 0f, 0f);
                    ShowFarme(LoginPanelUI.GetChild("Text_InputLogin").asTextInput);
                }
                return;
            }
            else
            {
                AddTVFarme();
            }
        }, null, "", 3f);
    }

    /// <summary>
    /// Final step of every login path. It copies the profile in Data into GlobalData and hands
    /// control to MainUI. If Code is missing it shows a network tip. For any other non-zero Code it
    /// retries the login once, then shows Msg and clears the stored login state.
    /// </summary>
    public void GetUserInfo()
    {
        // IsStartLoadDone is cleared first, so it stays false on all the paths below.
        GlobalData.IsStartLoadDone = false;
        var jsonData = LitJson.JsonMapper.ToObject(loader.GetString("GetUserInfo", true));
        // A missing Code means the reply did not parse into the expected shape. The screen is
        // unblocked and nothing stored is cleared, so the next launch can try again.
        if (jsonData["Code"] == null)
        {
            GlobalData.Instance.StartLogoCanvas.gameObject.SetActive(false);
            GRoot.inst.touchable = true;
            GlobalData.popTip.Show("网络错误", PopType.POPTYPE_RIGTH_CLOSE, null, null, "", 3f);
            return;
        }
        if (jsonData["Code"].ValueAsInt() == 0)
        {
            if (jsonData["Data"]["NickName"] != null)
            {
                GlobalData.UserBbName = jsonData["Data"]["NickName"].ValueAsString();
            }
            // The two tests together accept any IsFace value of 1 or more. For example, 0 keeps
            // the previous Face, while 1 or 3 copy Face.
            if (jsonData["Data"]["IsFace"].ValueAsInt() >= 2 || jsonData["Data"]["IsFace"].ValueAsInt() == 1)
            {
                GlobalData.Face = jsonData["Data"]["Face"].ValueAsString();
            }
            Debug.Log("GlobalData.Face:" + GlobalData.Face);
            if (jsonData["Data"]["Province"] != null)
            {
                GlobalData.UserProvince = jsonData["Data"]["Province"].ValueAsString();
            }
            if (jsonData["Data"]["City"] != null)
            {
                GlobalData.UserCity = jsonData["Data"]["City"].ValueAsString();
            }
            if (jsonData["Data"]["Area"] != null)
            {
                GlobalData.UserTown = jsonData["Data"]["Area"].ValueAsString();
            }
            if (jsonData["Data"]["Tel"] != null)
            {
                GlobalData.PhoneNum = jsonData["Data"]["Tel"].ValueAsString();
            }
            if (jsonData["Data"]["Sex"] != null)
            {
                GlobalData.UserSex = jsonData["Data"]["Sex"].ValueAsString();
            }
            if (jsonData["Data"]["Birthday"] != null)
            {
                GlobalData.Birthday = jsonData["Data"]["Birthday"].ValueAsString();
            }
            if (jsonData["Data"]["PassPort"] != null)
            {
                GlobalData.UserAccount = jsonData["Data"]["PassPort"].ValueAsString();
            }
            if (jsonData["Data"]["IsUpdatePassword"] != null)
            {
                GlobalData.IsUpdatePassword = jsonData["Data"]["IsUpdatePassword"].ValueAsBoolean();
            }
            // UserAccount is saved here even when PassPort is missing, in which case it keeps the
            // value set during login.
            PlayerPrefs.SetString("UserAccount", GlobalData.UserAccount);
            if (!string.IsNullOrEmpty(GlobalData.Birthday))
            {
                // Only the first four characters of Birthday are parsed as a year. A birth year
                // nine years before the current year gives Age 10. A Birthday shorter than four
                // characters, or one that does not start with digits, throws here.
                GlobalData.Age = DateTime.Now.Year - int.Parse(GlobalData.Birthday.Substring(0, 4)) + 1;
            }
            if (jsonData["Data"]["zuopin"] != null)
            {
                GlobalData.ZPCount = jsonData["Data"]["zuopin"].ValueAsInt();
            }
            if (jsonData["Data"]["IsVIP"] != null)
            {
                GlobalData.IsVIP = jsonData["Data"]["IsVIP"].ValueAsBoolean();
            }
            if (jsonData["Data"]["Zan"] != null)
            {
                GlobalData.Zan = jsonData["Data"]["Zan"].ValueAsInt();
            }
            if (jsonData["Data"]["WeixinZan"] != null)
            {
                GlobalData.WXZan = jsonData["Data"]["WeixinZan"].ValueAsInt();
            }
            if (jsonData["Data"]["VipEndTime"] != null)
            {
                GlobalData.VipEndTime = jsonData["Data"]["VipEndTime"].ValueAsString();
            }
            // Tel was copied above whenever present. This second check also sets
            // IsPhoneNumberConfirmed, but only for a non-empty number.
            if (!string.IsNullOrEmpty(jsonData["Data"]["Tel"].ValueAsString()))
            {
                GlobalData.PhoneNum = jsonData["Data"]["Tel"].ValueAsString();
                GlobalData.IsPhoneNumberConfirmed = true;
            }
            // HuaNum is the difference between the two counters. For example, Zan 12 and LastZan 9
            // give 3.
            GlobalData.HuaNum = jsonData["Data"]["Zan"].ValueAsInt() - jsonData["Data"]["LastZan"].ValueAsInt();
            GlobalData.isBuildWeiXin = jsonData["Data"]["IsWeixin"].ValueAsBoolean();
            // The login view is torn down before MainUI is added, and unused assets are released
            // in between.
            Dispose(false);
            Resources.UnloadUnusedAssets();
            GlobalData.Instance.gameObject.AddComponent<MainUI>();
            return;
        }
        // GetUserInfoCount allows one automatic retry. The first failure logs in again through
        // WeiXinLogin or the stored account, which comes back here through OnLogin. The second
        // failure falls through to the error tip.
        if (GetUserInfoCount <= 0)
        {
            if (PlayerPrefs.GetInt("WeiXinLogin") == 1)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    new AndroidJavaClass("com.ixmenix.sz.MainActivity").CallStatic<AndroidJavaObject>(
                        "GetInstance", Array.Empty<object>()).Call("OnWeiXinLoginClick", Array.Empty<object>());
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    WeiXinLogin();
                }
            }
            else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("UserAccount")) &&
                    !string.IsNullOrEmpty(PlayerPrefs.GetString("UserPass")))
            {
                XmlCommand.Login(PlayerPrefs.GetString("UserAccount"), PlayerPrefs.GetString("UserPass"), loader);
                loader.StartDownAssetBundle(delegate ()
                {
                    OnLogin();
                }, true);
            }
            // The counter goes up even when neither branch above started a retry, so the next
            // failure shows the tip.
            GetUserInfoCount++;
            return;
        }
        // Unlike the Code-null case, this failure clears every stored login pref and the
        // WeiXinLogin flag, so the next start shows the plain login screen.
        GlobalData.Instance.StartLogoCanvas.gameObject.SetActive(false);
        GRoot.inst.touchable = true;
        GlobalData.popTip.Show(jsonData["Msg"].ValueAsString(), PopType.POPTYPE_CONFIRM, null, null, "", 3f);
        PlayerPrefs.SetString("UserAccount", null);
        PlayerPrefs.SetString("UserPass", null);
        PlayerPrefs.SetString("Uid", null);
        PlayerPrefs.SetString("Token", null);
        PlayerPrefs.SetInt("WeiXinLogin", 0);
    }

    /// <summary>
    /// Runs the base update, then on TV only lets a remote key confirm the guest Continue button.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (!IsTv) return;
        if (Btn_Continue != null)
        {
            // raycom comes from the base class. Login is triggered only while the focused object
            // is named Btn_Continue, and only after SuiBianGuangGuangShow has set Btn_Continue.
            if (raycom.name == "Btn_Continue")
            {
                // Accepts any of several key codes, including KeyCode.Return and JoystickButton0.
                // Each press sends a new Login, with OnLogin as the callback.
                if (Input.GetKeyDown(KeyCode.Return)||Input.GetKeyDown((KeyCode)10)||Input.GetKeyDown(KeyCode.None)||Input.GetKeyDown(KeyCode.JoystickButton0))
                {
                    XmlCommand.Login(GlobalData.UserAccount, GlobalData.UserPass, loader);
                    loader.StartDownAssetBundle(OnLogin, true);
                }
            }
        }
    }

    private GButton Btn_Guang;

    private GButton Btn_Login;

    private GButton Btn_Froget;

    private GButton Btn_Login2;

    private GButton Btn_Guang2;

    private GButton Btn_WXGuang;

    private GComponent LoginPanelUI;

    private GComponent SuiBianGuangGuangUI;

    private GComponent ForgetWordPanelUI;

    private GComponent Com_XieYi;

    /// <summary>
    /// Stays null until the guest panel is built. While it is null, the key handling in Update is
    /// skipped.
    /// </summary>
    private GButton Btn_Continue;

    private GComponent gcom;

    /// <summary>
    /// Seconds elapsed in the SMS countdown. It is reset to 0 on each successful send and counted
    /// up to 60 by TimeInvoke.
    /// </summary>
    private int count;

    private GButton Btn_GetCode;

    private GTextField Text_RegNum;

    /// <summary>
    /// Number of failed user-info replies that already triggered a retry. GetUserInfo retries only
    /// while it is 0 or less.
    /// </summary>
    private int GetUserInfoCount;
}
