/*
 * Builds a summary screen from three server queries that are fetched along with the UI package. It
 * fills three lists, each capped at five entries: uploaded works with total and zan counts, recent
 * messages with relative times, and recent LingDu entries showing an avatar, age and nickname.
 * Each item is named after its index so OnClick can find its record. Clicking a work opens
 * OtherWork or MyWork depending on who owns it, and the buttons open TSLDUI or AllTSWork or close
 * the screen.
 */
using UnityEngine;
using FairyGUI;
using LitJson;
using System.Text.RegularExpressions;

public class TSShow : FGUI
{

    #region 属性
    /// <summary>
    /// This page number is passed to all three queries. No shown code changes it from 1.
    /// </summary>
    private int CurrentPage = 1;
    GList List_LD;
    GList List_UpLoad;
    int totalPage;

    /// <summary>
    /// Holds the AllDongTai result first and is then replaced by the GetNewLingDu result.
    /// </summary>
    JsonData jd;

    /// <summary>
    /// Kept after ShowUI because OnClick indexes into its item array.
    /// </summary>
    JsonData workObj;
    GList List_Message;
    #endregion
    public override void Awake()
    {
    }
    public override void Start()
    {
        if(IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "tsshow.unity3d", "");
            // The queries go onto the same loader before StartDownAssetBundle, so ShowUI can read
            // their results back with GetString using the query names.
            XmlCommand.GetNewLingDu(CurrentPage, loader);
            XmlCommand.GetAllWorks(CurrentPage, 1, loader);
            XmlCommand.AllDongTai(CurrentPage, loader);
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "tsshow.unity3d"));
                ShowUI();
            });
        }
        else
        {
            AddGuiResByLocal("tsshow");
            XmlCommand.GetNewLingDu(CurrentPage, loader);
            XmlCommand.GetAllWorks(CurrentPage, 1, loader);
            XmlCommand.AllDongTai(CurrentPage, loader);
            loader.StartDownAssetBundle(ShowUI);
        }
    }

    void ShowUI()
    {
        AddGuiToScreen("TSShow", "TSShow");
        List_LD = contentPane.GetChild("List_LD").asList;
        List_UpLoad = contentPane.GetChild("List_UpLoad").asList;
        List_Message = contentPane.GetChild("List_Message").asList;

        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_MoreLD").onClick.Add(OnClick);
        contentPane.GetChild("Btn_MoreUP").onClick.Add(OnClick);
        contentPane.GetChild("Btn_AllZP").onClick.Add(OnClick);

        workObj = JsonMapper.ToObject(loader.GetString("GetAllWorks"));
        // The totals come from the response, not from the number of items shown below.
        contentPane.GetChild("Text_ZuoPinCount").asTextField.text = workObj["Data"]["total"].ValueAsInt().ToString();
        contentPane.GetChild("Text_HongHuaCount").asTextField.text = workObj["Data"]["zan"].ValueAsInt().ToString();
        List_UpLoad.RemoveChildrenToPool();
        // Shows at most the first five works, and the index i is kept in each item's name.
        for (int i = 0; i < workObj["Data"]["item"].Count; i++)
        {
            if (i >= 5)
            {
                break;
            }
            GComponent item = List_UpLoad.AddItemFromPool().asCom;
            if (workObj["Data"]["item"].ValueAsArray()[i]["imgsrc"] != null)
            {
                (item.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.PostServer + "/" + workObj["Data"]["item"].ValueAsArray()[i]["imgsrc"]);
            }
            if (workObj["Data"]["item"].ValueAsArray()[i]["biaoti"] != null)
            {
                item.GetChild("Text_ShiName").asTextField.text = workObj["Data"]["item"].ValueAsArray()[i]["biaoti"].ValueAsString();
            }
            // AddTime must contain a space that separates the date from the time, or indexing [1]
            // throws.
            item.GetChild("Text_ShiTime").asTextField.text = workObj["Data"]["item"].ValueAsArray()[i]["AddTime"].ValueAsString().Split(' ')[0] + " " + workObj["Data"]["item"].ValueAsArray()[i]["AddTime"].ValueAsString().Split(' ')[1];
            item.onClick.Add(OnClick);
            item.name = "ZP" + i;
        }

        jd = JsonMapper.ToObject(loader.GetString("AllDongTai"));

        List_Message.RemoveChildrenToPool();
        // The current time is read once, so every row is measured against the same moment.
        System.DateTime dt = System.DateTime.Now;
        for (int i = 0; i < jd["Data"].Count; i++)
        {
            if (i >= 5)
            {
                break;
            }
            GComponent item = List_Message.AddItemFromPool().asCom;
            if (jd["Data"].ValueAsArray()[i]["Message"] != null)
            {
                item.GetChild("Text_Message").asTextField.text = jd["Data"].ValueAsArray()[i]["Message"].ValueAsString();
            }
            GTextField textShowTime = item.GetChild("Text_Time").asTextField;
            // Parses AddTime as "year-month-day hour:minute:second". Any part that is missing or
            // not a number throws.
            var year = int .Parse( jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString().Split(' ')[0].Split('-')[0]);
            var month = int.Parse(jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString().Split(' ')[0].Split('-')[1]);
            var day = int.Parse(jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString().Split(' ')[0].Split('-')[2]);
            // On the same day it uses the first unit in which now is larger. A post at 09:50 read
            // at 11:10 shows 2 in hours, because 11 is greater than 9. A post at 11:05:10 read at
            // 11:05:30 shows 20 in seconds.
            if (dt.Year == year&&dt.Month == month&&dt.Day == day)
            {
                if (dt.Hour > int.Parse(jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString().Split(' ')[1].Split(':')[0]))
                {
                    textShowTime.text = (dt.Hour - int.Parse(jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString().Split(' ')[1].Split(':')[0])) + "时前";
                }
                else if (dt.Minute > int.Parse(jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString().Split(' ')[1].Split(':')[1]))
                {
                    textShowTime.text = (dt.Minute - int.Parse(jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString().Split(' ')[1].Split(':')[1])) + "分前";
                }
                else if (dt.Second > int.Parse(jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString().Split(' ')[1].Split(':')[2]))
                {
                    textShowTime.text = (dt.Second - int.Parse(jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString().Split(' ')[1].Split(':')[2])) + "秒前";
                }
                else
                {
                    textShowTime.text = "1秒前";
                }
            }
            else if (dt.Year == year && dt.Month == month && dt.Day >day )
            {
                // These branches compare calendar fields only. A post from late yesterday still
                // counts as 1 day.
                textShowTime.text = (dt.Day - day) + "天前";
            }
            else if (dt.Year == year && dt.Month > month)
            {
                textShowTime.text = (dt.Month - month) + "月前";
            }
            else if (dt.Year >year)
            {
                textShowTime.text = (dt.Year - year) + "年前";
            }
        }

        jd = JsonMapper.ToObject(loader.GetString("GetNewLingDu"));

        List_LD.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"]["item"].Count; i++)
        {
            if (i >= 5)
            {
                break;
            }
            GComponent item = List_LD.AddItemFromPool().asCom;
            // The real face is shown when IsFace is 1 or 2, or when the entry belongs to the
            // logged-in user. Anyone else gets default.png.
            if (jd["Data"]["item"].ValueAsArray()[i]["IsFace"].ValueAsInt() == 2 || jd["Data"]["item"].ValueAsArray()[i]["IsFace"].ValueAsInt() == 1 || GlobalData.Uid == jd["Data"]["item"].ValueAsArray()[i]["UserId"].ValueAsString())
            {
                (item.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"]["item"].ValueAsArray()[i]["Face"].ValueAsString());
            }
            else
            {
                (item.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "default.png");
            }
            if (jd["Data"]["item"].ValueAsArray()[i]["City"] != null)
            {
                item.GetChild("Text_City").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["City"].ValueAsString();
            }
            else
            {
                item.GetChild("Text_City").asTextField.text = "未填写";
            }
           
            // Age counts the birth year as 1, so a birth year 10 years before the current year
            // gives 11. It stays 1 when Birthday is missing or shorter than 4 characters.
            int age = 1;
            if (jd["Data"]["item"].ValueAsArray()[i]["Birthday"] != null && jd["Data"]["item"].ValueAsArray()[i]["Birthday"].ValueAsString().Length >= 4)
            {
                age = dt.Year - int.Parse(jd["Data"]["item"].ValueAsArray()[i]["Birthday"].ValueAsString().Substring(0,4))+1;
            }
            // The text shown in Text_City ends up as age, a space, then NickName.
            item.GetChild("Text_City").asTextField.text = age + " " + jd["Data"]["item"].ValueAsArray()[i]["NickName"];

            item.onClick.Add(OnClick);
            item.name = "Uid" + i;
        }
    }

    /// <summary>
    /// Names that start with ZP or Uid are list items and are handled before the switch. Any other
    /// name falls through to the button cases.
    /// </summary>
    void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;
        Debug.Log(name);

        if (name.Substring(0, 2) == "ZP")
        {
            PlayClickSound();
            // Removes everything except digits and dots, so "ZP3" gives 3, the index into
            // workObj's item array.
            int point = int.Parse(Regex.Replace(name, "[^0-9.]+", ""));
            // A work owned by the logged-in user opens MyWork, and anyone else's opens OtherWork.
            // Both receive the same item record.
            if (GlobalData.Uid != workObj["Data"]["item"].ValueAsArray()[point]["UserId"].ValueAsString())
            {
                GlobalData.Instance.gameObject.AddComponent<OtherWork>().ZPObj = workObj["Data"]["item"].ValueAsArray()[point];
            }
            else
            {
                GlobalData.Instance.gameObject.AddComponent<MyWork>().ZPObj = workObj["Data"]["item"].ValueAsArray()[point];
            }
            return;
        }
        else if (name.Substring(0, 3) == "Uid")
        {
            // Clicking a LingDu item plays no sound and does nothing else.
            return;
        }

        switch (name)
        {
            case "Btn_MoreLD":
                PlayClickSound();
                GlobalData.Instance.gameObject.AddComponent<TSLDUI>();
                break;
            case "Btn_Return":
                Dispose(false);
                break;
            case "Btn_MoreUP":
            case "Btn_AllZP":
                PlayClickSound();
                GlobalData.Instance.gameObject.AddComponent<AllTSWork>();
                break;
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
