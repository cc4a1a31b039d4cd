/*
 * Lists groups of works for one of three categories and opens the matching player when a group is
 * picked. zuclass holds the category: 1 for Btn_TongYao, 2 for Btn_ErGe and 3 for Btn_RaoKouLing.
 * Start requests category 2's list along with the view package and a sound; ShowUI then wires the
 * buttons, and RefreshUI builds the items from the GetLeYuanList JSON. A tab click changes
 * zuclass, shows a progress overlay and requests a new list, and its arrival reruns RefreshUI. An
 * item click requests that group's details and passes them to TongYaoUI, ErGeUI or RaoKouLingUI
 * through their static jd and zuid.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using FairyGUI;
using LitJson;

public class HappySquareUI : FGUI
{

    GButton Btn_ErGe;
    /// <summary>
    /// This is the current tab. It stays selected and non-touchable, so clicking it again does
    /// nothing until another tab takes over.
    /// </summary>
    GButton SelectBtn;
    GList List_Works;
    JsonData jd;
    /// <summary>
    /// This holds the progress overlay from AddProgressTwo. RefreshUI disposes it once the new list
    /// has arrived.
    /// </summary>
    GComponent gcom;
    GTextField Text_Tip;

    int zuclass = 2; //1童谣，2二歌，3绕口令

    public override void Awake()
    {
    }

    public override void Start()
    {
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "mp3/map1_kxgc.mp3");
        XmlCommand.GetLeYuanList(2, loader);
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "happysquareui.unity3d");
            loader.
                StartDownAssetBundle
                (
                    delegate
                    {
                        UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "happysquareui.unity3d"));
                        this.ShowUI();
                    },
                    true
                );
        }
        else
        {
            AddGuiResByLocal("happysquareui");
            loader.StartDownAssetBundle(ShowUI, true);
        }
    }

    void ShowUI()
    {
        AddGuiToScreen("HappySquareUI", "HappySquareUI");

        Text_Tip = contentPane.GetChild("Text_Tip").asTextField;
        Text_Tip.text = "精选了12首儿歌";

		AudioManager.PlayAudioEffectA(loader.GetAudio(GlobalData.LibRemote + "mp3/map1_kxgc.mp3"));

        Btn_ErGe = contentPane.GetChild("Btn_ErGe").asButton;
        // Btn_ErGe starts selected, which matches the zuclass default of 2 and the list requested
        // in Start.
        SelectBtn = Btn_ErGe;
        SelectBtn.selected = true;
        SelectBtn.touchable = false;

        Btn_ErGe.onClick.Add(OnClick);

        contentPane.GetChild("Btn_TongYao").onClick.Add(OnClick);
        contentPane.GetChild("Btn_RaoKouLing").onClick.Add(OnClick);
        contentPane.GetChild("Btn_LingDuBiaoZhun").onClick.Add(OnClick);
        contentPane.GetChild("Btn_MyWork").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);


        RefreshUI();
    }

    void RefreshUI()
    {
        if (gcom != null)
        {
            gcom.Dispose();
        }

        List_Works = contentPane.GetChild("List_Works").asList;
        // Old items go back to the pool for AddItemFromPool below to reuse. An empty Data array
        // leaves the list empty.
        List_Works.RemoveChildrenToPool();

        // The JSON is expected to be an object whose Data array holds ZuId and ShiCiName. For
        // example, ZuId 15 gives the image tangshi/pic/15_2.png and the item name ZP15, which
        // OnClick parses back.
        jd = JsonMapper.ToObject(loader.GetString("GetLeYuanList"));

        for (int i = 0; i < jd["Data"].ValueAsArray().Count; i++)
        {
            GComponent tempgcom = List_Works.AddItemFromPool().asCom;
            if (IsWeb)
            {
                (tempgcom.GetChild("Loader_Img").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + @"tangshi/pic/" + jd["Data"].ValueAsArray()[i]["ZuId"] + @"_2.png");
            }
            else
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
                {
                    (tempgcom.GetChild("Loader_Img").asLoader as MyGLoader).AddUrl(@"file://" + Application.streamingAssetsPath + @"/tangshi/pic/" + jd["Data"].ValueAsArray()[i]["ZuId"] + @"_2.png");
                }
                else
                {
                    (tempgcom.GetChild("Loader_Img").asLoader as MyGLoader).AddUrl(Application.streamingAssetsPath + @"/tangshi/pic/" + jd["Data"].ValueAsArray()[i]["ZuId"] + @"_2.png");
                }
            }

            tempgcom.GetChild("Text_Name").asTextField.text = jd["Data"].ValueAsArray()[i]["ShiCiName"].ValueAsString();
            tempgcom.name = "ZP" + jd["Data"].ValueAsArray()[i]["ZuId"];

            tempgcom.onClick.Add(OnClick);
        }

        // Frames are attached in AddTVFarme after the end of the frame rather than here.
        // RemoveAllFarme there clears the previous list's frames first, so refreshes do not pile
        // them up.
        StartCoroutine(AddTVFarme());
    }

    IEnumerator AddTVFarme()
    {
        yield return new WaitForEndOfFrame();

        RemoveAllFarme();
        for (int i = 0; i < List_Works.numChildren; i++)
        {
            AddFarme(List_Works.GetChildAt(i), true, 0, -60);
        }

        AddFarme(contentPane.GetChild("Btn_TongYao"), false, 0, 0);
        AddFarme(contentPane.GetChild("Btn_RaoKouLing"), false, 0, 0);
        AddFarme(contentPane.GetChild("Btn_LingDuBiaoZhun"), false, 0, 0);
        AddFarme(contentPane.GetChild("Btn_Return"), false, 0, 0);
        AddFarme(contentPane.GetChild("Btn_MyWork"), false, 0, 0);
        AddFarme(Btn_ErGe, false, 0, 0);
    }

    void OnClick(EventContext e)
    {
        string strName = (e.sender as GObject).name;

        Debug.Log(strName);

        // Every sender registered in this class has a name at least two characters long, so
        // Substring(0, 2) does not throw.
        if (strName.Substring(0, 2) == "ZP")
        {
            // The regex keeps only digits and dots, so ZP15 becomes 15.
            int id = int.Parse(Regex.Replace(strName, "[^0-9.]+", ""));
            // The three branches differ only in the target class. jd and zuid are static and set
            // before AddComponent, so the new component can read them as soon as its Awake runs.
            if (zuclass == 1)
            {
                XmlCommand.GetZuWordInfo(id, loader);
                loader.StartDownAssetBundle(() =>
                {
                    HideAllFarme();
                    contentPane.visible = true;
                    TongYaoUI.jd = JsonMapper.ToObject(loader.GetString("GetZuWordInfo"));
                    TongYaoUI.zuid = id;
                    GlobalData.Instance.gameObject.AddComponent<TongYaoUI>();
                },true);
            }
            else if (zuclass == 2)
            {
                XmlCommand.GetZuWordInfo(id, loader);
                loader.StartDownAssetBundle(() =>
                {
                    HideAllFarme();
                    contentPane.visible = true;
                    ErGeUI.jd = JsonMapper.ToObject(loader.GetString("GetZuWordInfo"));
                    ErGeUI.zuid = id;
                    GlobalData.Instance.gameObject.AddComponent<ErGeUI>();
                }, true);
            }
            else if (zuclass == 3)
            {
                XmlCommand.GetZuWordInfo(id, loader);
                loader.StartDownAssetBundle(() =>
                {
                    HideAllFarme();
                    contentPane.visible = true;
                    RaoKouLingUI.jd = JsonMapper.ToObject(loader.GetString("GetZuWordInfo"));
                    RaoKouLingUI.zuid = id;
                    GlobalData.Instance.gameObject.AddComponent<RaoKouLingUI>();
                }, true);
            }

            // Item clicks stop here, so the name checks below only see the fixed buttons.
            return;
        }

        if (strName == "Btn_ErGe")
        {
            PlayClickSound();

            zuclass = 2;

            if (SelectBtn != null)
            {
                SelectBtn.selected = false;
                SelectBtn.touchable = true;
            }
            SelectBtn = e.sender as GButton;
            SelectBtn.selected = true;
            SelectBtn.touchable = false;
            // The overlay covers the view until the requested list arrives and RefreshUI disposes
            // it.
            AddProgressTwo();

            Text_Tip.text = "精选了12首儿歌";

            XmlCommand.GetLeYuanList(2, loader);
            loader.StartDownAssetBundle(RefreshUI);
        }
        else if (strName == "Btn_TongYao")
        {
            PlayClickSound();

            zuclass = 1;

            if (SelectBtn != null)
            {
                SelectBtn.selected = false;
                SelectBtn.touchable = true;
            }
            SelectBtn = e.sender as GButton;
            SelectBtn.selected = true;
            SelectBtn.touchable = false;
            AddProgressTwo();
            Text_Tip.text = "精选了12首童谣";

            XmlCommand.GetLeYuanList(1, loader);
            loader.StartDownAssetBundle(RefreshUI);
        }
        else if (strName == "Btn_RaoKouLing")
        {
            PlayClickSound();

            zuclass = 3;

            if (SelectBtn != null)
            {
                SelectBtn.selected = false;
                SelectBtn.touchable = true;
            }
            SelectBtn = e.sender as GButton;
            SelectBtn.selected = true;
            SelectBtn.touchable = false;
            AddProgressTwo();
            Text_Tip.text = "精选了12首绕口令";

            XmlCommand.GetLeYuanList(3, loader);
            loader.StartDownAssetBundle(RefreshUI);
        }
        else if (strName == "Btn_LingDuBiaoZhun")
        {
            PlayClickSound();
        }
        else if (strName == "Btn_Return")
        {
            Dispose(true);
        }
        else if (strName == "Btn_MyWork")
        {
            PlayClickSound();

            // The frames are hidden and the view kept visible before MyLeYuanWork is added, in the
            // same order the item branches use.
            HideAllFarme();
            contentPane.visible = true;
            GlobalData.Instance.gameObject.AddComponent<MyLeYuanWork>();
        }
    }

    void AddProgressTwo()
    {

        gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;

        contentPane.AddChild(gcom);

        // The overlay is sized to the whole contentPane so it covers the view.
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
        // This restores MainUI's background sound, frames and visibility. A MainUI component must
        // be on the GlobalData object, or GetComponent returns null and these calls throw.
        GlobalData.Instance.GetComponent<MainUI>().PlayBackGround();
        GlobalData.Instance.GetComponent<MainUI>().ShowAllFarme();
        GlobalData.Instance.GetComponent<MainUI>().contentPane.visible = true;
    }

}
