/*
 * Lists the wrong characters the server has on record for the player, in groups, and starts a
 * review of one character or of a whole group. Start queues the GetMyCuoZi request on the shared
 * loader along with the UI package, and ShowUI builds the list once both have loaded; Refresh
 * sends the request again and rebuilds the same rows. Each row stores its group index and
 * character ids in its object name. OnClick parses that name, cuts the matching slice out of the
 * cached jd and stores it in GlobalData.LearnJson before handing control to LearnSetup1.
 * AddTVFarme sets up remote-control focus frames and arrow-key handlers after the list has been
 * laid out.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using FairyGUI;
using LitJson;
using UnityEngine;

public class ReserveWrongUI : FGUI
{
    /// <summary>
    /// Outer list with one item per element of Data.item; Refresh and the TV focus handlers reuse
    /// it, so ShowUI must have run first.
    /// </summary>
    private GList List_WrongZi;
    /// <summary>
    /// Last parsed GetMyCuoZi response; OnClick reads group data from it, so it has to match the
    /// rows currently shown.
    /// </summary>
    private JsonData jd;
    public override void Awake()
    {

    }
    public override void Start()
    {
        // This only queues the request on loader; the response is read under the key "GetMyCuoZi"
        // inside ShowUI, after the StartDownAssetBundle callback fires.
        XmlCommand.GetMyCuoZi(loader);
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "wrongziclearui.unity3d");
            loader.StartDownAssetBundle(() =>
            {
                // The package has to be registered with UIPackage before ShowUI can create the
                // WrongZiClearUI view from it.
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "wrongziclearui.unity3d"));
                ShowUI();
            });
        }
        else
        {
            AddGuiResByLocal("wrongziclearui");
            loader.StartDownAssetBundle(ShowUI);
        }
    }
    private void ShowUI()
    {
        AddGuiToScreen("WrongZiClearUI","WrongZiClearUI");
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        List_WrongZi = contentPane.GetChild("List_WrongZi").asList;
        // Returns any earlier rows to the pool so that building the list again does not stack
        // duplicates.
        List_WrongZi.RemoveChildrenToPool();
        jd = JsonMapper.ToObject(loader.GetString("GetMyCuoZi"));
        // The tip shows the server's total, not the number of groups in the list.
        contentPane.GetChild("Text_Tip").asTextField.text = "共有" + jd["Data"]["total"] + "个错字需要消除";
        // Each element of Data.item is one group; its Word, WordId and AddTime hold values joined
        // by '|', and position j in each list belongs to the same character.
        for (int i = 0; i < jd["Data"]["item"].ValueAsArray().Count; i++)
        {
            GComponent groupItem = List_WrongZi.AddItemFromPool().asCom;
            groupItem.GetChild("Text_Group").asTextField.text = (i+1).ToString();
            GList itemList = groupItem.GetChild("List_Zi").asList;
            itemList.RemoveChildrenToPool();
            string[] ziArray = jd["Data"]["item"].ValueAsArray()[i]["Word"].ValueAsString().Split('|');
            string[] ziIdArray = jd["Data"]["item"].ValueAsArray()[i]["WordId"].ValueAsString().Split('|');
            string btnName = "";
            for (int j = 0; j < ziArray.Length; j++)
            {
                GComponent ziItem = itemList.AddItemFromPool().asCom;
                ziItem.GetChild("Text_Zi").asTextField.text = ziArray[j];
                ziItem.onClick.Add(OnClick);
                // The name carries the group and the id for OnClick: group 2 and id 15 give
                // "Zi2_15".
                ziItem.name = "Zi" + i + "_" + ziIdArray[j];
                if (j == 0)
                {
                    // The clear button's name joins every id of the group after a single prefix,
                    // so ids 15, 16 and 17 in group 2 give "Zi2_15|16|17", which OnClick treats as
                    // a whole-group review.
                    btnName = "Zi" + i + "_" + ziIdArray[j];
                }
                else
                {
                    btnName += "|" + ziIdArray[j];
                }
                // The AddTime entry at position j is split at spaces; piece 0 goes to the first
                // text field and piece 1 to the second.
                ziItem.GetChild("Text_AddTime1").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["AddTime"].ValueAsString().Split('|')[j].Split(' ')[0];
                ziItem.GetChild("Text_AddTime2").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["AddTime"].ValueAsString().Split('|')[j].Split(' ')[1];

            }
            groupItem.GetChild("Btn_Clear").onClick.Add(OnClick);
            groupItem.GetChild("Btn_Clear").name = btnName;
        }
        StartCoroutine(AddTVFarme());
    }

    /// <summary>
    /// Reloads the list in place; ReserveWrongZiGame1 calls it after reviewed ids are removed on
    /// the server. It only sends the request again, because Start already registered the package
    /// and ShowUI already set List_WrongZi and the return-button handler.
    /// </summary>
    public void Refresh()
    {
        XmlCommand.GetMyCuoZi(loader);
        loader.StartDownAssetBundle(() =>
        {
            List_WrongZi.RemoveChildrenToPool();
            jd = JsonMapper.ToObject(loader.GetString("GetMyCuoZi"));
            contentPane.GetChild("Text_Tip").asTextField.text = "共有" + jd["Data"]["total"] + "个错字需要消除";
            for (int i = 0; i < jd["Data"]["item"].ValueAsArray().Count; i++)
            {
                GComponent groupItem = List_WrongZi.AddItemFromPool().asCom;
                groupItem.GetChild("Text_Group").asTextField.text = (i + 1).ToString();
                GList itemList = groupItem.GetChild("List_Zi").asList;
                itemList.RemoveChildrenToPool();
                string[] ziArray = jd["Data"]["item"].ValueAsArray()[i]["Word"].ValueAsString().Split('|');
                string[] ziIdArray = jd["Data"]["item"].ValueAsArray()[i]["WordId"].ValueAsString().Split('|');
                string btnName = "";
                for (int j = 0; j < ziArray.Length; j++)
                {
                    GComponent ziItem = itemList.AddItemFromPool().asCom;
                    ziItem.GetChild("Text_Zi").asTextField.text = ziArray[j];
                    ziItem.onClick.Add(OnClick);
                    ziItem.name = "Zi" + i + "_" + ziIdArray[j];
                    if (j == 0)
                    {
                        btnName = "Zi" + i + "_" + ziIdArray[j];
                    }
                    else
                    {
                        btnName += "|" + ziIdArray[j];
                    }
                    ziItem.GetChild("Text_AddTime1").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["AddTime"].ValueAsString().Split('|')[j].Split(' ')[0];
                    ziItem.GetChild("Text_AddTime2").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["AddTime"].ValueAsString().Split('|')[j].Split(' ')[1];

                }
                // Finds the clear button by child index 3 instead of by name; AddTVFarme uses the
                // same index to frame it.
                groupItem.GetChildAt(3).onClick.Add(OnClick);
                groupItem.GetChildAt(3).name = btnName;
            }
            StartCoroutine(AddTVFarme());
        });
    }
    private IEnumerator AddTVFarme()
    {
        // Every handler below captures index, so up and down presses share one selected group that
        // stays set between key presses.
        int index = 0;
        // Waiting until the end of the frame lets the list finish layout, so the scroll position
        // and child positions used for the frames are current.
        yield return new WaitForEndOfFrame();
        RemoveAllFarme();
        for (int i = 0; i < List_WrongZi.numChildren; i++)
        {
            // The vertical offset of -posY + 100 moves each frame to follow the list's current
            // scroll.
            AddFarme(List_WrongZi.GetChildAt(i).asCom.GetChildAt(3), true, 0, -List_WrongZi.scrollPane.posY + 100);
        }
        AddFarme(contentPane.GetChild("Btn_Return"));
        // Left moves the focus to the return button alone.
        LeftDownAction = () =>
        {
            RemoveAllFarme();
            AddFarme(contentPane.GetChild("Btn_Return"));

        };
        // Right puts the frames back on the row at index and on the return button.
        RightDownAction = () =>
        {
            RemoveAllFarme();
            for (int i = 0; i < List_WrongZi.numChildren; i++)
            {
                AddFarme(List_WrongZi.GetChildAt(index).asCom.GetChildAt(3), true,0, -List_WrongZi.scrollPane.posY+100);
            }
            AddFarme(contentPane.GetChild("Btn_Return"));
        };
        UpDownAction = () =>
        {
            // Up and down only act when the focused object raycom sits two levels inside
            // List_WrongZi, that is, inside a row; index does not go below 0.
            if (raycom.parent.parent.name == "List_WrongZi")
            {
                if (index == 0)
                    return;
                RemoveAllFarme();
                // index is decremented first, and then that row is scrolled into view and framed.
                List_WrongZi.ScrollToView(--index,true);
                for (int i = 0; i < List_WrongZi.numChildren; i++)
                {
                    AddFarme(List_WrongZi.GetChildAt(index).asCom.GetChildAt(3), true, 0, -List_WrongZi.scrollPane.posY + 100);
                }
            }
        };

        DownDownAction = () =>
        {
            if (raycom.parent.parent.name == "List_WrongZi")
            {
                // Moving down stops at the last row, numChildren - 1.
                if (index >= List_WrongZi.numChildren-1)
                    return;
                RemoveAllFarme();
                List_WrongZi.ScrollToView(++index, true);
                for (int i = 0; i < List_WrongZi.numChildren; i++)
                {
                    AddFarme(List_WrongZi.GetChildAt(index).asCom.GetChildAt(3), true, 0, -List_WrongZi.scrollPane.posY + 100);
                }
            }
        };
    }
    private void OnClick(EventContext e)
    {
        string str = (e.sender as GObject).name;
        Debug.Log(str);
        int ziIndex = 0;
        // Row items and clear buttons are the objects whose names start with "Zi".
        if (str.Substring(0,2)=="Zi")
        {
            PlayClickSound();
            // The group index is the part before '_' with every character except digits and '.'
            // removed, so "Zi2_15|16" yields 2.
            int ziGroupIndex = int.Parse(Regex.Replace(str.Split('_')[0], @"[^0-9.]+", ""));
            Debug.Log("点击到的组:" + ziGroupIndex);
            // Everything after '_' is taken: one id for a single character, or several ids joined
            // by '|' for a clear button.
            string ziId = str.Split('_')[1];
            JsonData temp = new JsonData();
            GlobalData.ReviewWrongZi = ziId;
            GlobalData.IsReview = true;
            // The JSON round trip gives a separate copy, so the per-character edits below write
            // into tempJd and leave jd unchanged for later clicks.
            JsonData tempJd = JsonMapper.ToObject(jd.ToJson());
            temp["Data"] = tempJd["Data"]["item"].ValueAsArray()[ziGroupIndex];
            // Two or more ids mean a whole-group review: LearnJson gets the group with its '|'
            // lists unchanged, and LearnZiCount gets the number of ids.
            if (ziId.Split('|').Length >= 2)
            {
                GlobalData.LearnZiCount = ziId.Split('|').Length;
                GlobalData.LearnJson = temp;
            }
            else
            {
                // Finds the clicked id within the group; if it is not found, ziIndex stays 0.
                for (int i = 0; i < tempJd["Data"]["item"].ValueAsArray()[ziGroupIndex]["WordId"].ValueAsString().Split('|').Length; i++)
                {
                    if (tempJd["Data"]["item"].ValueAsArray()[ziGroupIndex]["WordId"].ValueAsString().Split('|')[i] == ziId)
                    {
                        ziIndex = i;
                        break;
                    }
                }
                Debug.Log(ziIndex);
                // Each field is cut down to its entry at ziIndex; Zipingyint, Zipingyinc and Juzi
                // are split on '$', the others on '|'. With WordId "15|16" and id 16, ziIndex is 1
                // and every field keeps its second entry.
                temp["Data"]["WordId"] = tempJd["Data"]["item"].ValueAsArray()[ziGroupIndex]["WordId"].ValueAsString().Split('|')[ziIndex];
                temp["Data"]["Word"] = tempJd["Data"]["item"].ValueAsArray()[ziGroupIndex]["Word"].ValueAsString().Split('|')[ziIndex];
                temp["Data"]["Zipingyin"] = tempJd["Data"]["item"].ValueAsArray()[ziGroupIndex]["Zipingyin"].ValueAsString().Split('|')[ziIndex];
                temp["Data"]["Zipingyint"] = tempJd["Data"]["item"].ValueAsArray()[ziGroupIndex]["Zipingyint"].ValueAsString().Split('$')[ziIndex];
                temp["Data"]["Zipingyinc"] = tempJd["Data"]["item"].ValueAsArray()[ziGroupIndex]["Zipingyinc"].ValueAsString().Split('$')[ziIndex];
                temp["Data"]["Ciyu"] = tempJd["Data"]["item"].ValueAsArray()[ziGroupIndex]["Ciyu"].ValueAsString().Split('|')[ziIndex];
                temp["Data"]["Juzi"] = tempJd["Data"]["item"].ValueAsArray()[ziGroupIndex]["Juzi"].ValueAsString().Split('$')[ziIndex];
                GlobalData.LearnJson = temp;
                GlobalData.LearnZiCount = 1;
            }
            Debug.Log(JsonMapper.ToJson(GlobalData.LearnJson));
            GlobalData.IsReview = true;
            HideAllFarme();
            // The list is hidden rather than disposed, so this instance is still there for Refresh
            // while the review runs.
            contentPane.visible = false;
            // On TV, LearnSetup1 is added directly; elsewhere SZPublicLoader first loads its
            // resources and shows progress if that load is still running.
            if (IsTv)
            {
                GlobalData.Instance.gameObject.AddComponent<LearnSetup1>();
            }
            else
            {
                var publicLoader = GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>();
                publicLoader.LearnSetup1Load();
                if (SZPublicLoader.learnSetup1Loader.GetIsRuning())
                {
                    SZPublicLoader.learnSetup1Loader.ShowProgress();
                    publicLoader.LearnSetup1LoadAdd();
                }
                else
                {
                    GlobalData.Instance.gameObject.AddComponent<LearnSetup1>().ShowUI();
                }
            }
        }
        else if (str == "Btn_Return")
        {
            // Leaving while IsReview is set also switches MainUI back and clears the flag.
            if (GlobalData.IsReview)
            {
                GetComponent<MainUI>().ChangeState(false);
                GlobalData.IsReview = false;
            }
            // After this view is disposed, the ReserveUI it was opened from is shown again along
            // with its focus frames.
            Dispose(false);
            GlobalData.Instance.GetComponent<ReserveUI>().ShowAllFarme();
            GlobalData.Instance.GetComponent<ReserveUI>().contentPane.visible = true;
        }
    }

    // Update is called once per frame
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
