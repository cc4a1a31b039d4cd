/*
 * Settings screen that shows the user's profile from GlobalData and offers the avatar, learning
 * parameters, two agreement pages and a return button. On web builds the settingview bundle is
 * downloaded and ShowUI runs in the download callback once the package is added; otherwise the
 * local package is added and ShowUI runs at once. ShowUI wires every control to OnClick, fills the
 * data and registers the frames. SetData is public, so the profile can be refreshed without
 * rebuilding the screen.
 */
using FairyGUI;
using UnityEngine;

/// <summary>
/// 设置页面
/// </summary>
public class SettingView : FGUI
{
    private GLoader Loader_Head;

    public override void Start()
    {
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "settingview.unity3d", "");
            loader.StartDownAssetBundle(() =>
            {
                // The same URL that queued the bundle is used to fetch it, so the two strings must
                // match.
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "settingview.unity3d"));
                ShowUI();
            }, true);
        }
        else
        {
            AddGuiResByLocal("settingview");
            ShowUI();
        }
    }

    private void ShowUI()
    {
        AddGuiToScreen("SettingView", "SettingView");

        // SetData casts this loader to MyGLoader, so the view must create loaders of that type or
        // the cast throws.
        Loader_Head = contentPane.GetChild("Loader_Head").asLoader;
        Loader_Head.onClick.Add(OnClick);
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_XueXiCanShu").onClick.Add(OnClick);
        contentPane.GetChild("Btn_XieYi2").onClick.Add(OnClick);
        contentPane.GetChild("Btn_XieYi3").onClick.Add(OnClick);

        // SetData runs after Loader_Head is assigned, since it uses that field.
        SetData();

        AddTVFarme();
    }

    private void AddTVFarme()
    {
        AddFarme(contentPane.GetChild("Btn_Return"));
        AddFarme(Loader_Head);
        AddFarme(contentPane.GetChild("Btn_XueXiCanShu"));
        AddFarme(contentPane.GetChild("Btn_XieYi2"));
        AddFarme(contentPane.GetChild("Btn_XieYi3"));
    }

    /// <summary>
    /// 刷新显示的用户数据
    /// </summary>
    public void SetData()
    {
        contentPane.GetChild("Text_Name").asTextField.text = GlobalData.UserBbName;
        contentPane.GetChild("Text_Age").asTextField.text = GlobalData.Age + "岁";
        contentPane.GetChild("Text_Sex").asTextField.text = GlobalData.UserSex;
        contentPane.GetChild("Text_Account").asTextField.text = GlobalData.UserAccount;
        contentPane.GetChild("Text_Phone").asTextField.text = GlobalData.PhoneNum;
        // The avatar is loaded only when a face URL is set; otherwise the loader keeps what the
        // view gave it.
        if (!string.IsNullOrEmpty(GlobalData.Face))
        {
            ((MyGLoader)Loader_Head).AddUrl(GlobalData.Face, true);
        }
    }

    private void OnClick(EventContext e)
    {
        string objName = (e.sender as GObject).name;
        Debug.Log(objName);
        switch (objName)
        {
            case "Btn_Return":  //返回主界面
                Dispose(false);
                GlobalData.Instance.GetComponent<MainUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<MainUI>().contentPane.visible = true;
                GlobalData.Instance.GetComponent<MainUI>().PlayBackGround();
                break;
            case "Loader_Head":  //头像
                PlayClickSound();
                // TV and web builds get a tip instead of the camera view.
                if (IsTv || IsWeb)
                {
                    GlobalData.popTip.Show("请在移动设备上进行！", PopType.POPTYPE_RIGTH_CLOSE);
                }
                else
                {
                    GlobalData.Instance.gameObject.AddComponent<CameraUI>();
                }
                break;
            case "Btn_XueXiCanShu":  //学习参数
                PlayClickSound();
                HideAllFarme();
                // Only the learning parameters button hides this view; the agreement buttons hide
                // the frames but leave the view visible.
                contentPane.visible = false;
                GlobalData.Instance.gameObject.AddComponent<XueXiCanShuSetting>();
                break;
            case "Btn_XieYi2":  //隐私政策
                HideAllFarme();
                GlobalData.Instance.gameObject.AddComponent<XieYi>().ShowXieYi2();
                break;
            case "Btn_XieYi3":  //用户协议
                HideAllFarme();
                GlobalData.Instance.gameObject.AddComponent<XieYi>().ShowXieYi3();
                break;
        }
    }
}
