/*
 * Shows another user's profile: name, age, city, praise counts, up to five recent activities,
 * their works and their messages, with actions to follow, leave a message, see more works or see
 * achievements. The caller sets zpObj (and optionally zpid) before Start, which queues four
 * XmlCommand requests on the shared loader along with the UI package. ShowUI then wires the
 * buttons, and Init fills the view from the loader's results by request name. After a message is
 * sent, the same four requests are queued again and Init reruns. OnClick routes by sender name,
 * and work items named "ZP<index>" map back to rows of workObj; gcom holds the loading overlay
 * that each finished request disposes.
 */
using FairyGUI;
using LitJson;
using System.Text.RegularExpressions;
using System;
using UnityEngine;

/// <summary>
/// 他人详情
/// </summary>
public class PlayerStateUI : FGUI
{
    /// <summary>
    /// 诗作品对象
    /// </summary>
    public JsonData zpObj;

    /// <summary>
    /// Reused in Init for the user info, activity and message responses in turn.
    /// </summary>
    private JsonData jd;

    /// <summary>
    /// Kept after Init so OnClick can look up a clicked work by its index.
    /// </summary>
    private JsonData workObj;

    private string userid;

    private GList List_DongTai;

    private GList List_Work;

    private GList List_Message;

    private GButton Btn_GuanZhu;

    /// <summary>
    /// Follow state from the server, flipped locally on a mobile follow click.
    /// </summary>
    private bool isguanzhu;

    /// <summary>
    /// Transition t0, played forward to open Com_LiuYan and backwards to close it.
    /// </summary>
    private Transition trans;

    private GTextField Text_Message;

    /// <summary>
    /// 作品id
    /// </summary>
    public int zpid = -1;

    /// <summary>
    /// Loading overlay from AddProgressTwo, disposed when the pending request completes or when
    /// Init runs.
    /// </summary>
    private GComponent gcom;

    private GTextField Text_Name;

    public override void Awake()
    {
    }

    public override void Start()
    {
        userid = zpObj["UserId"].ValueAsInt().ToString();
        if (zpid == -1) zpid = zpObj["Id"].ValueAsInt();
        Debug.Log(userid);
        // These requests share the loader with the UI package, so their results are ready when the
        // load callback calls ShowUI and Init.
        XmlCommand.DongTai(userid, loader);
        XmlCommand.GetWorkUserInfo(userid, loader, 0, 0);
        XmlCommand.GetUserWorks(userid, 1, loader);
        XmlCommand.GetUserMessage(1, userid, loader);

        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "playerstateui.unity3d");
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "playerstateui.unity3d"));
                ShowUI();
            });
        }
        else
        {
            AddGuiResByLocal("playerstateui");
            loader.StartDownAssetBundle(() =>
            {
                ShowUI();
            });
        }
    }

    private void ShowUI()
    {
        AddGuiToScreen("PlayerStateUI", "PlayerStateUI");
        List_DongTai = contentPane.GetChild("List_DongTai").asList;
        List_Work = contentPane.GetChild("List_Work").asList;
        List_Message = contentPane.GetChild("List_Message").asList;
        Text_Message = contentPane.GetChild("Com_LiuYan").asCom.GetChild("Text_Message").asTextInput;
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_More").onClick.Add(OnClick);
        contentPane.GetChild("Btn_GuanZhu").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Gift").onClick.Add(OnClick);
        contentPane.GetChild("Btn_LiuYan").onClick.Add(OnClick);
        contentPane.GetChild("Btn_LiuYan").onClick.Add(OnClick);
        contentPane.GetChild("Com_LiuYan").asCom.GetChild("Btn_Send").onClick.Add(OnClick);
        contentPane.GetChild("Com_LiuYan").asCom.GetChild("Btn_Close").onClick.Add(OnClick);
        trans = contentPane.GetTransition("t0");
        // The message panel's name field shows the profile owner's nickname, set in Init.
        Text_Name = contentPane.GetChild("Com_LiuYan").asCom.GetChild("Text_Name").asTextField;

        Btn_GuanZhu = contentPane.GetChild("Btn_GuanZhu").asButton;
        Btn_GuanZhu.onClick.Add(OnClick);
        Init();
    }

    private void Init()
    {
        // Removes an overlay left from sending a message, since Init is the last step of that
        // refresh.
        if (gcom != null) gcom.Dispose();

        jd = JsonMapper.ToObject(loader.GetString("GetWorkUserInfo"));

        Text_Name.text = jd["Data"]["NickName"].ValueAsString();
        contentPane.GetChild("Text_Zan").asTextField.text = $"{jd["Data"]["Flower"]}";
        contentPane.GetChild("Text_HaoPing").asTextField.text = $"{jd["Data"]["GoodRate"]}";
        // The follow button starts in the selected state when the user is already followed.
        isguanzhu = jd["Data"]["IsGuanZhu"].ValueAsBoolean();
        if (isguanzhu)
        {
            Btn_GuanZhu.selected = true;
        }
        // Age counts the birth year as 1, so a birthday in the current year gives 1; it stays 1
        // when Birthday is missing or shorter than four characters.
        int _age = 1;
        if (jd["Data"]["Birthday"] != null && jd["Data"]["Birthday"].ValueAsString().Length >= 4)
        {
            _age = DateTime.Now.Year - int.Parse(jd["Data"]["Birthday"].ValueAsString().Substring(0, 4)) + 1;
        }
        contentPane.GetChild("Text_AgeAndName").asTextField.text = _age + "岁 " + jd["Data"]["NickName"];
        // The head image loads only when IsFace is 2 or more; otherwise the loader keeps its
        // content.
        if (jd["Data"]["IsFace"].ValueAsInt() >= 2)
            ((MyGLoader)contentPane.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader).AddUrl(jd["Data"]["Face"].ValueAsString());
        // With no province the label shows a "city not filled in" text instead of province plus
        // city.
        if (!string.IsNullOrEmpty(jd["Data"]["Province"].ValueAsString()))
            contentPane.GetChild("Text_Address").asTextField.text = jd["Data"]["Province"] + jd["Data"]["City"].ValueAsString();
        else
        {
            contentPane.GetChild("Text_Address").asTextField.text = "未填写城市";
        }

        jd = JsonMapper.ToObject(loader.GetString("DongTai"));
        List_DongTai.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"].Count; i++)
        {
            // Only the first five activity entries are shown.
            if (i >= 5) break;
            GComponent _com = List_DongTai.AddItemFromPool().asCom;
            // A nonempty Zuopin means an uploaded work; otherwise a nonempty JiangZhang means a
            // medal, with one specific medal value shown as a lead-reading award that names the
            // Zuopin instead of the medal.
            if (!string.IsNullOrEmpty(jd["Data"].ValueAsArray()[i]["Zuopin"].ValueAsString()))
            {
                // The [color] tags are UBB markup that FairyGUI text fields render as coloured
                // text.
                _com.GetChild("Com_Scroll").asCom.GetChild("Text_Notice").asTextField.text = " 上传了作品《[color=#00008B]" + jd["Data"].ValueAsArray()[i]["Zuopin"] + "[/color]》！";
            }
            else if (!string.IsNullOrEmpty(jd["Data"].ValueAsArray()[i]["JiangZhang"].ValueAsString()))
            {
                if (jd["Data"].ValueAsArray()[i]["JiangZhang"].ValueAsString() == "领读小明星")
                {
                    _com.GetChild("Com_Scroll").asCom.GetChild("Text_Notice").asTextField.text = " [color=#00008B]" + jd["Data"].ValueAsArray()[i]["Zuopin"] + "[/color]》,被官方评为领读作品！";
                }
                else
                {
                    _com.GetChild("Com_Scroll").asCom.GetChild("Text_Notice").asTextField.text = " 获得了勋章“[color=#00008B]" + jd["Data"].ValueAsArray()[i]["JiangZhang"] + "[/color]”！";
                }
            }
            _com.GetChild("Text_Time").asTextField.text = jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString();
        }

        workObj = JsonMapper.ToObject(loader.GetString("GetUserWorks"));
        List_Work.RemoveChildren();
        for (int i = 0; i < workObj["Data"]["item"].Count; i++)
        {
            GComponent _com = List_Work.AddItemFromPool().asCom;
            ((MyGLoader)_com.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader).AddUrl(GlobalData.LibRemote + "tangshi/pic/" +
                workObj["Data"]["item"].ValueAsArray()[i]["ZuId"] + "_2.png");
            _com.GetChild("Text_Zan").asTextField.text = $"{workObj["Data"]["item"].ValueAsArray()[i]["Zan"]}";
            _com.GetChild("Text_HaoPing").asTextField.text = $"{workObj["Data"]["item"].ValueAsArray()[i]["GoodRate"]}";
            _com.GetChild("Text_ShiName").asTextField.text = workObj["Data"]["item"].ValueAsArray()[i]["biaoti"].ValueAsString();
            if (workObj["Data"]["item"].ValueAsArray()[i]["IsLingDu"].ValueAsBoolean())
            {
                _com.GetChild("Img_LingDu").visible = true;
            }
            else
            {
                _com.GetChild("Img_LingDu").visible = false;
            }
            // The "ZP" + index name is how OnClick finds this item's row in workObj.
            _com.name = "ZP" + i;
            _com.onClick.Add(OnClick);
        }

        jd = JsonMapper.ToObject(loader.GetString("GetUserMessage"));
        List_Message.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"]["item"].Count; i++)
        {
            GComponent _com = List_Message.AddItemFromPool().asCom;
            // Messages without a Face use the default.png avatar from LibRemote.
            if (jd["Data"]["item"].ValueAsArray()[i]["Face"] != null)
                ((MyGLoader)_com.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader).AddUrl(jd["Data"]["item"].ValueAsArray()[i]["Face"].ValueAsString());
            else
                ((MyGLoader)_com.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader).AddUrl(GlobalData.LibRemote + "default.png");
            _com.GetChild("Btn_Email").visible = false;
            _com.GetChild("Text_Name").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["UserName"].ValueAsString();
            _com.GetChild("Text_Message").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["Message"].ValueAsString();
            _com.GetChild("Text_Time").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["AddTime"].ValueAsString();
        }
    }

    private void NoticeSrcoll(GTextField gTextField)
    {
        // Scrolls only text that is wider than its parent: it moves left by the overflow, so the
        // right edge meets the parent's, over ceil(width × 0.01) seconds (350 wide gives 4), after
        // a 5-second delay, then jumps back to 0 and repeats for as long as it stays wider.
        if (gTextField.width > gTextField.parent.width)
        {
            GTweener tweener = gTextField.TweenMoveX(-(gTextField.width - gTextField.parent.width), (int)Mathf.Ceil(gTextField.width * 0.01f));
            tweener.SetEase(EaseType.Linear);
            tweener.SetDelay(5);
            tweener.OnComplete(() =>
            {
                gTextField.x = 0;
                NoticeSrcoll(gTextField);
            });
        }
    }

    private void OnClick(EventContext e)
    {
        string _name = ((GObject)e.sender).name;
        Debug.Log(_name);
        if (_name.Substring(0, 2) == "ZP")
        {
            // Strips every character except digits and dots, so "ZP3" gives index 3.
            int _index = int.Parse(Regex.Replace(_name, "[^0-9.]+", ""));
            // Another user's works open in OtherWork or OtherWorkTwo and the viewer's own works in
            // MyWork or MyWorkTwo, with ZuId 600 as the dividing value in both cases.
            if (GlobalData.Uid != userid)
            {
                if(workObj["Data"]["item"].ValueAsArray()[_index]["ZuId"].ValueAsInt() <= 600)
                {
                    OtherWork _otherWork = GlobalData.Instance.gameObject.AddComponent<OtherWork>();
                    _otherWork.userid = userid;
                    _otherWork.ZPObj = workObj["Data"]["item"].ValueAsArray()[_index];
                }
                else
                {
                    Debug.Log("FileUrl:"+ workObj["Data"]["item"].ValueAsArray()[_index]["FileUrl"]);
                    OtherWorkTwo _otherWork = GlobalData.Instance.gameObject.AddComponent<OtherWorkTwo>();
                    _otherWork.userid = userid;
                    _otherWork.ZPObj = workObj["Data"]["item"].ValueAsArray()[_index];
                }
            }
            else
            {
                if (workObj["Data"]["item"].ValueAsArray()[_index]["ZuId"].ValueAsInt() <= 600)
                {
                    GlobalData.Instance.gameObject.AddComponent<MyWork>().ZPObj = workObj["Data"]["item"].ValueAsArray()[_index];
                }
                else
                {
                    GlobalData.Instance.gameObject.AddComponent<MyWorkTwo>().ZPObj = workObj["Data"]["item"].ValueAsArray()[_index];
                }
            }
            return;
        }

        switch (_name)
        {
            case "Btn_Return"://返回
                Dispose(false);
                break;
            case "Btn_More"://查看更多作品
                PlayClickSound();
                GlobalData.Instance.gameObject.AddComponent<OtherLeYuanWork>().userid = userid;
                break;
            case "Btn_GuanZhu"://关注
                PlayClickSound();
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )
                {
                    // The button is first reset to the stored state, so the early returns below
                    // leave it showing the server's follow state.
                    if (isguanzhu)
                    {
                        Btn_GuanZhu.selected = true;
                    }
                    else
                    {
                        Btn_GuanZhu.selected = false;
                    }
                    if (IsWeb)
                    {
                        GlobalData.popTip.Show("根据网络安全法的规定，该功能需要绑定微信，请先到移动端绑定微信！",PopType.POPTYPE_RIGTH_CLOSE);
                        return;
                    }
                    if (!GlobalData.IsWeiXinInstall)
                    {
                        GlobalData.popTip.Show("您的设备没有安装微信,不能使用此功能！",PopType.POPTYPE_RIGTH_CLOSE);
                        return;
                    }
                    // The state flips only after the web and install checks pass, and GuanZhuClick
                    // sends follow or unfollow based on the new selection.
                    Btn_GuanZhu.selected = isguanzhu = !isguanzhu;
                    GuanZhuClick();
                }
                else
                {
                    // Off mobile, GuanZhuClick acts on whatever selection the click left, and
                    // isguanzhu is not updated.
                    GuanZhuClick();
                }
                break;
            case "Btn_Gift"://查看更多成绩
                PlayClickSound();
                GlobalData.Instance.gameObject.AddComponent<OtherAchievementUI>().userid = userid;
                break;
            case "Btn_LiuYan"://留言
                PlayClickSound();
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )
                {
                    if (!GlobalData.IsWeiXinInstall)
                    {
                        GlobalData.popTip.Show("您的设备没有安装微信,不能使用此功能！",PopType.POPTYPE_RIGTH_CLOSE);
                        return;
                    }
                    LiuYanClick();
                }
                else
                {
                    LiuYanClick();
                }
                break;
            case "Btn_Send"://发送
                PlayClickSound();
                // Messages shorter than five characters are rejected before any request is sent.
                if (Text_Message.text.ToCharArray().Length < 5)
                {
                    GlobalData.popTip.Show("留言太短，请重新编辑!",PopType.POPTYPE_RIGTH_CLOSE);
                    return;
                }
                AddProgressTwo();
                XmlCommand.SendMessage(userid, Text_Message.text, loader);
                loader.StartDownAssetBundle(() =>
                {
                    JsonData _senMessJd = JsonMapper.ToObject(loader.GetString("SendMessage"));
                    if (_senMessJd["Code"].ValueAsInt() == 0)
                    {
                        // On success all four profile requests are queued again; Init runs once
                        // they finish, which refreshes the lists and removes the overlay.
                        XmlCommand.DongTai(userid, loader);
                        XmlCommand.GetUserWorks(userid, 1, loader);
                        XmlCommand.GetUserMessage(1, userid, loader);
                        XmlCommand.GetWorkUserInfo(userid, loader, zpid, 0);

                        trans.PlayReverse(() =>
                        {
                            contentPane.GetChild("Com_LiuYan").visible = false;
                        });
                        loader.StartDownAssetBundle(() =>
                        {
                            Init();
                        });
                    }
                    else
                    {
                        // On failure the overlay is removed here, and the server's Msg is shown.
                        if (gcom != null) gcom.Dispose();
                        GlobalData.popTip.Show(_senMessJd["Msg"] + "",PopType.POPTYPE_RIGTH_CLOSE);
                    }
                }, false);
                break;
            case "Btn_Close"://关闭
                trans.PlayReverse(() =>
                {
                    contentPane.GetChild("Com_LiuYan").visible = false;
                });
                break;
        }
    }

    /// <summary>
    /// Makes the message panel visible before t0 plays, because the close path hides it only once
    /// the reverse transition finishes.
    /// </summary>
    private void LiuYanClick()
    {
        contentPane.GetChild("Com_LiuYan").visible = true;
        trans.Play();
    }

    /// <summary>
    /// The button's selected state decides between FollowUser and UnFollowUser; either response
    /// only ends the loading overlay.
    /// </summary>
    private void GuanZhuClick()
    {
        if (Btn_GuanZhu.selected)
        {
            AddProgressTwo();
            XmlCommand.FollowUser(userid, loader);
            loader.StartDownAssetBundle(() =>
            {
                if (gcom != null) gcom.Dispose();
                JsonData jsonData = JsonMapper.ToObject(loader.GetString("FollowUser"));
            }, false);
        }
        else
        {
            AddProgressTwo();
            XmlCommand.UnFollowUser(userid, loader);
            loader.StartDownAssetBundle(() =>
            {
                if (gcom != null) gcom.Dispose();
                JsonData jsonData = JsonMapper.ToObject(loader.GetString("UnFollowUser"));
            }, false);
        }
    }

    /// <summary>
    /// Stretches a LoaderProgressTwo overlay over the whole panel and keeps it in gcom so the
    /// request callback can dispose it.
    /// </summary>
    private void AddProgressTwo()
    {
        gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        contentPane.AddChild(gcom);
        gcom.width = contentPane.width;
        gcom.height = contentPane.height;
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
