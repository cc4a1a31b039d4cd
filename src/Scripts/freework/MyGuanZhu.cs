/*
 * Shows, in pages of 8, either the accounts the user follows or the user's fans, plus a feed of
 * friends' activity. Start registers the first friends page and the activity feed. ShowUI builds
 * the feed once, then calls AddFriends. Btn_Fan's touchable flag records which list is active: it
 * is touchable while the friends list is shown, and it decides which request the page buttons
 * send. Every request adds a LoaderProgressTwo overlay, and AddFriends or AddFans disposes it when
 * the data arrives. Clicking a person opens PlayerStateUI with that entry.
 */
using FairyGUI;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using System.Text.RegularExpressions;
using System;

public class MyGuanZhu : FGUI
{
    private JsonData jd;
    private GList List_Friend;
    private GButton Btn_Friend;
    private GButton Btn_Fan;
    /// <summary>
    /// Recomputed by AddFriends and AddFans from each response's total.
    /// </summary>
    private int totalPage = 0;
    private int CurrentPage = 1;
    private GButton Btn_Last;
    private GButton Btn_Next;
    private GList List_DongTai;
    /// <summary>
    /// Holds the loading overlay from AddProgressTwo; the loop variables with the same name inside
    /// the methods are separate locals.
    /// </summary>
    private GComponent gcom;
    private GTextField Text_Tip;

    public override void Awake()
    {
    }
    public override void Start()
    {
        XmlCommand.MyFriends(CurrentPage, loader);
        XmlCommand.MyFriendsDongTai(loader);
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "myguanzhu.unity3d", "");
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "myguanzhu.unity3d", false));
                ShowUI();
            }, true);
        }
        else
        {
            AddGuiResByLocal("myguanzhu");
            loader.StartDownAssetBundle(ShowUI, true);
        }
    }

    void ShowUI()
    {
        AddGuiToScreen("MyGuanZhu", "MyGuanZhu");
        Text_Tip = contentPane.GetChild("Text_Tip").asTextField;

        List_Friend = contentPane.GetChild("List_Friend").asList;
        List_DongTai = contentPane.GetChild("List_DongTai").asList;
        Btn_Friend = contentPane.GetChild("Btn_Friend").asButton;
        // The friends tab starts active. Making it untouchable prevents re-clicking it and also
        // serves as the mode flag read by the page buttons.
        Btn_Friend.selected = true;
        Btn_Friend.touchable = false;
        Btn_Friend.onClick.Add(OnClick);
        Btn_Fan = contentPane.GetChild("Btn_Fan").asButton;
        Btn_Fan.onClick.Add(OnClick);
        Btn_Last = contentPane.GetChild("Btn_Last").asButton;
        // Page 1 has no previous page; Next visibility is decided in AddFriends once the total is
        // known.
        Btn_Last.visible = false;
        Btn_Next = contentPane.GetChild("Btn_Next").asButton;
        Btn_Last.onClick.Add(OnClick);
        Btn_Next.onClick.Add(OnClick);

        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);

        // The feed is parsed only once. jd is then overwritten by AddFriends, so OnClick always
        // indexes into the person list.
        jd = JsonMapper.ToObject(loader.GetString("MyFriendsDongTai"));
        List_DongTai.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"].Count; i++)
        {
            GComponent gcom = List_DongTai.AddItemFromPool().asCom;
            // A non-empty Zuopin gives an upload message. Otherwise JiangZhang picks a message:
            // one specific value gets its own wording and any other gets the medal message. If
            // both are empty, only the time is set and the text keeps the pooled item's value.
            if (!string.IsNullOrEmpty(jd["Data"].ValueAsArray()[i]["Zuopin"].ValueAsString()))
            {
                gcom.GetChild("Text_DongTi").asTextField.text = "[color=#FF33CC]" + jd["Data"].ValueAsArray()[i]["NickName"] + "[/color] 上传了作品《[color=#00008B]" + jd["Data"].ValueAsArray()[i]["Zuopin"] + "[/color]》,大家快去捧场哦！";
            }
            else if (!string.IsNullOrEmpty(jd["Data"].ValueAsArray()[i]["JiangZhang"].ValueAsString()))
            {
                if (jd["Data"].ValueAsArray()[i]["JiangZhang"].ValueAsString() == "领读小明星")
                {
                    gcom.GetChild("Text_DongTi").asTextField.text = "[color=#FF33CC]" + jd["Data"].ValueAsArray()[i]["NickName"] + "[/color] [color=#00008B]" + jd["Data"].ValueAsArray()[i]["Zuopin"] + "[/color]》,被官方评为领读作品，恭喜！";
                }
                else
                {
                    gcom.GetChild("Text_DongTi").asTextField.text = "[color=#FF33CC]" + jd["Data"].ValueAsArray()[i]["NickName"] + "[/color] 获得了勋章“[color=#00008B]" + jd["Data"].ValueAsArray()[i]["JiangZhang"] + "[/color]”，恭喜恭喜！";
                }
            }
            gcom.GetChild("Text_Time").asTextField.text = jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString();
        }

        AddFriends();
    }

    void AddFriends()
    {
        // Next is shown first and then hidden again when the current page is the last one.
        Btn_Next.visible = true;
        // Removes the loading overlay added before this request; on the first call from ShowUI no
        // overlay exists.
        if (gcom != null)
        {
            gcom.Dispose();
        }
        jd = JsonMapper.ToObject(loader.GetString("MyFriends"));
        // 8 per page: a total of 17 gives 17 / 8f = 2.125, rounded up to 3. A total of 0 gives 0
        // pages, and since CurrentPage 1 >= 0, Next stays hidden.
        totalPage = (int)Mathf.Ceil(jd["Data"]["total"].ValueAsInt() / 8f);
        if (CurrentPage >= totalPage)
        {
            Btn_Next.visible = false;
        }
        List_Friend.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"]["item"].Count; i++)
        {
            GComponent gcom = List_Friend.AddItemFromPool().asCom;
            // The package's default head image is shown while AddUrl fetches the real one.
            gcom.GetChild("Loader_Head").asLoader.texture = UIPackage.CreateObject("MyGuanZhu", "头像").asImage.texture;
            // IsFace of 2 or more selects the account's own Face URL; any lower value loads
            // default.png from LibRemote.
            if (jd["Data"]["item"].ValueAsArray()[i]["IsFace"].ValueAsInt() >= 2)
            {
                (gcom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"]["item"].ValueAsArray()[i]["Face"].ValueAsString());
            }
            else
            {
                (gcom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "default.png", false);
            }
            // Age counts the birth year as age 1: it is the current year minus the first four
            // characters of Birthday, plus 1. A missing or shorter Birthday keeps 1, and four
            // characters that are not digits make int.Parse throw.
            int Age = 1;
            if (jd["Data"]["item"].ValueAsArray()[i]["Birthday"] != null && jd["Data"]["item"].ValueAsArray()[i]["Birthday"].ValueAsString().Length >= 4)
            {
                Age = DateTime.Now.Year - int.Parse(jd["Data"]["item"].ValueAsArray()[i]["Birthday"].ValueAsString().Substring(0, 4)) + 1;
            }
            Debug.Log(jd["Data"]["item"].ValueAsArray()[i]["NickName"]);
            gcom.GetChild("Text_AgeAndName").asTextField.text = Age + "岁 " + jd["Data"]["item"].ValueAsArray()[i]["NickName"];
            // A missing or empty City shows the placeholder text.
            if (!string.IsNullOrEmpty(jd["Data"]["item"].ValueAsArray()[i]["City"].ValueAsString()))
            {
                gcom.GetChild("Text_City").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["City"].ValueAsString();
            }
            else
            {
                gcom.GetChild("Text_City").asTextField.text = "未设置城市";
            }

            // Only the exact value "男" selects Btn_XB and any other value unselects it; a missing
            // Sex leaves the pooled button as it was.
            if (jd["Data"]["item"].ValueAsArray()[i]["Sex"] != null)
            {
                if (jd["Data"]["item"].ValueAsArray()[i]["Sex"].ValueAsString() == "男")
                {
                    gcom.GetChild("Btn_XB").asButton.selected = true;
                }
                else
                {
                    gcom.GetChild("Btn_XB").asButton.selected = false;
                }
            }
            // The index in the item array is stored in the name for OnClick to recover.
            gcom.name = "ZP" + i;
            gcom.onClick.Add(OnClick);
        }
        Text_Tip.text = "我关注了" + jd["Data"]["total"] + "位小朋友！";
    }

    void AddFans()
    {
        Btn_Next.visible = true;
        if (gcom != null)
        {
            gcom.Dispose();
        }
        // Builds the fan list in the same way as AddFriends, from the "MyFans" response. Here City
        // is checked only for null, so an empty string shows a blank city.
        jd = JsonMapper.ToObject(loader.GetString("MyFans"));

        totalPage = (int)Mathf.Ceil(jd["Data"]["total"].ValueAsInt() / 8f);
        if (CurrentPage >= totalPage)
        {
            Btn_Next.visible = false;
        }
        List_Friend.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"]["item"].Count; i++)
        {
            GComponent gcom = List_Friend.AddItemFromPool().asCom;
            gcom.GetChild("Loader_Head").asLoader.texture = UIPackage.CreateObject("MyGuanZhu", "头像").asImage.texture;
            if (jd["Data"]["item"].ValueAsArray()[i]["IsFace"].ValueAsInt() >= 2)
            {
                (gcom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"]["item"][i]["Face"].ValueAsString());
            }
            else
            {
                (gcom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "default.png", false);
            }
            int Age = 1;
            if (jd["Data"]["item"].ValueAsArray()[i]["Birthday"] != null && jd["Data"]["item"].ValueAsArray()[i]["Birthday"].ValueAsString().Length >= 4)
            {
                Age = DateTime.Now.Year - int.Parse(jd["Data"]["item"].ValueAsArray()[i]["Birthday"].ValueAsString().Substring(0, 4)) + 1;
            }
            gcom.GetChild("Text_AgeAndName").asTextField.text = Age + "岁 " + jd["Data"]["item"].ValueAsArray()[i]["NickName"];
            if (jd["Data"]["item"].ValueAsArray()[i]["City"] != null)
            {
                gcom.GetChild("Text_City").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["City"].ValueAsString();
            }
            else
            {
                gcom.GetChild("Text_City").asTextField.text = "未设置城市";
            }
            if (jd["Data"]["item"].ValueAsArray()[i]["Sex"] != null)
            {
                if (jd["Data"]["item"].ValueAsArray()[i]["Sex"].ValueAsString() == "男")
                {
                    gcom.GetChild("Btn_XB").asButton.selected = true;
                }
                else
                {
                    gcom.GetChild("Btn_XB").asButton.selected = false;
                }
            }
            gcom.name = "ZP" + i;
            gcom.onClick.Add(OnClick);
        }
        Text_Tip.text = "我有" + jd["Data"]["total"] + "位粉丝了！";

    }

    public override void Update()
    {
        base.Update();
    }

    void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        if (name.Substring(0, 2) == "ZP")
        {
            // "ZP12" becomes 12, an index into the page currently held in jd.
            int j = int.Parse(Regex.Replace(name, @"[^0-9.]+", ""));
            PlayerStateUI p = GlobalData.Instance.gameObject.AddComponent<PlayerStateUI>();
            p.zpObj = jd["Data"]["item"].ValueAsArray()[j];
            p.zpid = 1;
        }
        else
        {
            switch (name)
            {
                case "Btn_Return":
                    {
                        Dispose();
                        break;
                    }
                case "Btn_Friend":
                    {
                        PlayClickSound();
                        // Switching tabs restarts at page 1 and swaps selected and touchable, so
                        // the active tab cannot be clicked again.
                        CurrentPage = 1;
                        Btn_Fan.selected = false;
                        Btn_Fan.touchable = true;
                        Btn_Friend.selected = true;
                        Btn_Friend.touchable = false;
                        Btn_Last.visible = false;
                        // The overlay covers the pane until the callback below disposes it.
                        AddProgressTwo();
                        XmlCommand.MyFriends(1, loader);
                        loader.StartDownAssetBundle(AddFriends);
                        break;
                    }
                case "Btn_Fan":
                    {
                        PlayClickSound();
                        CurrentPage = 1;
                        Btn_Fan.selected = true;
                        Btn_Fan.touchable = false;
                        Btn_Friend.selected = false;
                        Btn_Friend.touchable = true;
                        Btn_Last.visible = false;
                        AddProgressTwo();
                        XmlCommand.MyFans(1, loader);
                        loader.StartDownAssetBundle(AddFans);
                        break;
                    }
                case "Btn_Last":
                    {
                        PlayClickSound();
                        CurrentPage--;
                        Btn_Next.visible = true;
                        if (CurrentPage <= 1)
                        {
                            Btn_Last.visible = false;
                        }
                        AddProgressTwo();
                        // Btn_Fan is touchable only while the friends list is active.
                        if (Btn_Fan.touchable)
                        {
                            //我关注的
                            XmlCommand.MyFriends(CurrentPage, loader);
                            loader.StartDownAssetBundle(AddFriends);

                        }
                        else
                        {
                            XmlCommand.MyFans(CurrentPage, loader);
                            loader.StartDownAssetBundle(AddFans);

                        }
                        break;
                    }
                case "Btn_Next":
                    {
                        PlayClickSound();
                        CurrentPage++;
                        Btn_Last.visible = true;
                        // With totalPage 3, moving to page 3 hides Next.
                        if (CurrentPage >= totalPage)
                        {
                            Btn_Next.visible = false;
                        }
                        AddProgressTwo();
                        if (Btn_Fan.touchable)
                        {
                            //我关注的
                            XmlCommand.MyFriends(CurrentPage, loader);
                            loader.StartDownAssetBundle(AddFriends);

                        }
                        else
                        {
                            XmlCommand.MyFans(CurrentPage, loader);
                            loader.StartDownAssetBundle(AddFans);

                        }
                        break;
                    }
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// Covers the whole content pane. Only the most recent overlay is kept in gcom, and that is the
    /// one the next data callback disposes.
    /// </summary>
    void AddProgressTwo()
    {
        gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        gcom.width = contentPane.width;
        gcom.height = contentPane.height;
        contentPane.AddChild(gcom);
    }

    public override void OnDisable()
    {

    }
    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
