/*
 * Shows a ranking list for the given id. Start queues GetRankingList on the same loader as the UI
 * package, and ShowUI runs once both are ready, building one row for each Data entry with rank,
 * name, age, time and add time. Btn_Return disposes this screen and shows the ReserveStartUI
 * again, which must already be on GlobalData.Instance.
 */
using System;
using UnityEngine;
using FairyGUI;
using LitJson;
public class PaiHangUI : FGUI
{
    /// <summary>
    /// Public; it must be set before Start, which sends it with GetRankingList.
    /// </summary>
    public int id;
    GList List_PaiHang;
    JsonData jd;

    public override void Awake()
    {
    }
    public override void Start()
    {
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "paihangui.unity3d", "");
            XmlCommand.GetRankingList(id, loader);
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "paihangui.unity3d", false));
                ShowUI();
            }, true);
        }
        else
        {
            AddGuiResByLocal("paihangui");
            XmlCommand.GetRankingList(id, loader);
            loader.StartDownAssetBundle(ShowUI, true);
        }
    }
    void ShowUI()
    {
        AddGuiToScreen("PaiHangBang", "PaiHangBang");
        List_PaiHang = contentPane.GetChild("List_PaiHang").asList;
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        jd = JsonMapper.ToObject(loader.GetString("GetRankingList", true));
        List_PaiHang.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"].Count; i++)
        {
            GComponent com = List_PaiHang.AddItemFromPool().asCom;
            // The rank is the entry's position in the reply plus one, so the order of Data sets
            // the ranking.
            com.GetChild("Text_Level").asTextField.text = (i+1).ToString();
            com.GetChild("Text_Name").asTextField.text = jd["Data"].ValueAsArray()[i]["NickName"].ValueAsString();
            // The age is the current year minus the first four characters of Birthday, plus one; a
            // birth year equal to the current year gives 1岁, and a missing or short Birthday also
            // gives 1.
            int age = 1;
            if (jd["Data"].ValueAsArray()[i]["Birthday"]!=null && jd["Data"].ValueAsArray()[i]["Birthday"].ValueAsString().Length >= 4)
            {
                int year = DateTime.Now.Year;
                age = year - int.Parse(jd["Data"].ValueAsArray()[i]["Birthday"].ValueAsString().Substring(0, 4)) + 1;
            }
            com.GetChild("Text_Age").asTextField.text = age + "岁";
            // The text of the YTime value is written with 秒 after it.
            com.GetChild("Text_Time").asTextField.text = jd["Data"].ValueAsArray()[i]["YTime"] + "秒";
            com.GetChild("Text_AddTime").asTextField.text = jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString();
        }
        AddFarme(contentPane.GetChild("Btn_Return"), false);
    }
    void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        switch (name)
        {
            case "Btn_Return":
                Dispose(false);
                // The previous screen's frames and pane are restored by hand after this one is
                // disposed.
                GlobalData.Instance.GetComponent<ReserveStartUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<ReserveStartUI>().contentPane.visible = true;
                break;
        }
    }
    public override void Update()
    {
        base.Update();
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
