/*
 * Second review mini-game: the reviewed character is shown as text and the player picks its pinyin
 * from four buttons, each of which plays its own character's sound when selected. Awake builds
 * RightArrayNum from GlobalData.LearnJson, so LearnJson must be set before the component is added.
 * ShowUI then loads the "wronggame1_{num}" package and calls SetZi for the first round. A first
 * click on a button selects it, a click on another moves the selection, and a second click on the
 * selected button submits it. After LearnZiCount correct answers, SetMovieNormal asks the server
 * to remove the reviewed ids, refreshes ReserveWrongUI and closes the game.
 */
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;
using LitJson;


public class ReserveWrongZiGame1 : FGUI
{
    /// <summary>
    /// Pool positions of the reviewed characters, in WordId order; currentZiNum indexes into this
    /// list.
    /// </summary>
    private List<int> RightArrayNum = new List<int>();
    public int num;
    private GObject MovieNormal;
    private Transition Trans_Success;
    private Transition Trans_Fail;
    private GComponent Com_Success;
    private GComponent Com_Fail;

    private GTextField Text_Zi;         
    private string word, pinyint;

    private List<string> tempArray;//随机抽取四个汉字
    private List<string> tempPYArray;//随机抽取四个拼音
    private List<string> tempZiIdArray;//随机抽取四个汉字ID

    private string[] ziIdArray;
    private int rightNum;
    private float totalCount;//提交次数
    private float rightCount;//正确次数
    private int currentZiNum;//当前字编号
    /// <summary>
    /// 1-based slot of the last submitted button.
    /// </summary>
    private int btnIndex;
    /// <summary>
    /// The button that is selected but not yet submitted; while it is null, a Btn_Zi click only
    /// selects.
    /// </summary>
    private GButton currentBtn;

    /// <summary>
    /// The four answer buttons in slot order; their names are rewritten every round.
    /// </summary>
    List<GButton> gButtons = new List<GButton>();

    /// <summary>
    /// Unity runs Awake during AddComponent on an active object, before ShowUI, so RightArrayNum is
    /// ready for the first SetZi. Ids are matched as integers, the same way as in
    /// ReserveWrongZiGame0.
    /// </summary>
    public override void Awake()
    {
        ziIdArray = GlobalData.LearnJson["Data"]["PeichenziId"].ValueAsString().Split('|');
        for (int i = 0; i < GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|').Length; i++)
        {
            int ziId = int.Parse(GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|')[i]);
            for (int j = 0; j < ziIdArray.Length; j++)
            {
                if (ziId == int.Parse(ziIdArray[j]))
                {
                    RightArrayNum.Add(j);
                }
            }
        }
    }
    public override void Start()
    {

    }


    public void ShowUI()
    {
        // The bundle must already be in loader, which the caller sets through SetLoader.
        UIPackage.AddPackage(loader.GetAssetBundle("wronggame1_" + num + ".unity3d"));

        AddGuiToScreen("WrongGame1_" + num, "Game");
        Text_Zi = contentPane.GetChild("Text_Zi").asTextField;
        contentPane.GetChild("Btn_Exit").onClick.Add(OnClick);

        word = GlobalData.LearnJson["Data"]["Peichenzi"].ValueAsString();
        pinyint = GlobalData.LearnJson["Data"]["PeichenZipy"].ValueAsString();
        for (int i = 0; i < 4; i++)
        {
            gButtons.Add(contentPane.GetChild("Btn_Zi" + (i + 1)).asButton);
        }
        SetZi();
    }
    private void AddTVFarme()
    {
        for (int i = 0; i < 4; i++)
        {
            AddFarme(gButtons[i]);
        }
        AddFarme(contentPane.GetChild("Btn_Exit"));
        ShowFarme(gButtons[0]);
    }

    private void SetZi()
    {
        List<string> wordArray = new List<string>();
        //将所有错字转为string类型的list
        for (int i = 0; i < word.Split('|').Length; i++)
        {
            wordArray.Add(word.Split('|')[i]);
        }
        List<string> pinyintArray = new List<string>();
        //将所有错字的拼音转为string类型的list
        for (int i = 0; i < pinyint.Split('|').Length; i++)
        {
            pinyintArray.Add(pinyint.Split('|')[i]);
        }
        //存储后面需要随机到界面上的拼音
        tempPYArray = new List<string>();
        //将一定会出现的拼音放在第一位
        tempPYArray.Add(pinyintArray[RightArrayNum[currentZiNum]]);
        //随机抽取四个汉字
        tempArray = new List<string>();
        //将一定会出现的汉字放在第一位
        tempArray.Add(word.Split('|')[RightArrayNum[currentZiNum]]);
        //取出ziId
        List<string> idArray = new List<string>();
        for (int i = 0; i < GlobalData.LearnJson["Data"]["PeichenziId"].ValueAsString().Split('|').Length; i++)
        {
            idArray.Add(GlobalData.LearnJson["Data"]["PeichenziId"].ValueAsString().Split('|')[i]);
        }
        tempZiIdArray = new List<string>();
        // Pool ids move along with the words and the pinyin, so each slot knows which sound to
        // play.
        tempZiIdArray.Add(idArray[RightArrayNum[currentZiNum]]);
        //随机抽取其余汉字凑满四个
        while (tempArray.Count < 4)
        {
            int randomNum = UnityEngine.Random.Range(0, wordArray.Count);
            if (word.Split('|')[RightArrayNum[currentZiNum]] != wordArray[randomNum])
            {
                tempArray.Add(wordArray[randomNum]);
                tempPYArray.Add(pinyintArray[randomNum]);
                tempZiIdArray.Add(idArray[randomNum]);
                wordArray.RemoveAt(randomNum);
                pinyintArray.RemoveAt(randomNum);
                idArray.RemoveAt(randomNum);
            }
        }
        //随机排列四个位置
        List<int> randomList = GlobalData.RandonList(4);
        //清空界面显示的汉字及拼音
        wordArray = new List<string>();
        pinyintArray = new List<string>();
        Text_Zi.text = "";
        for (int i = 0; i < 4; i++)
        {
            //一定会出现的正确汉字
            if (randomList[i] == 0)
            {
                //记录正确汉字位置
                rightNum = i;
                // Text_Zi shows only the correct character, as the prompt for the round.
                for (int j = 0; j < tempArray[randomList[i]].Split('|').Length; j++)
                {
                    Text_Zi.text += tempArray[randomList[i]].Split('|')[j];
                }
            }
            //显示随机的4个汉字及拼音
            wordArray.Add(tempArray[randomList[i]]);
            pinyintArray.Add(tempPYArray[randomList[i]]);
            // The four answer labels show pinyin, not characters.
            contentPane.GetChild("Text_Zi" + (i + 1)).asTextField.text = "";
            for (int j = 0; j < tempPYArray[randomList[i]].Split('|').Length; j++)
            {
                contentPane.GetChild("Text_Zi" + (i + 1)).asTextField.text += tempPYArray[randomList[i]].Split('|')[j];
            }
            // The name is reset before the id is appended so that it does not keep growing across
            // rounds; slot 2 showing id 15 becomes "Btn_Zi2_15".
            gButtons[i].name = "Btn_Zi" + (i + 1);
            gButtons[i].onClick.Add(OnClick);
            gButtons[i].name += "_" + tempZiIdArray[randomList[i]];
        }
        // Focus frames are only added on TV here.
        if (IsTv)
        {
            Invoke("AddTVFarme", 0.1f);
        }
    }

    private void AddMp3(int id)
    {
        AudioManager.AudioManagerDispose();
        AudioManager.AddAudioEffectBAudio(loader.GetAudio("zi" + id),0,null);
        AudioManager.Play_AudioEffectBDic();
    }

    private void OnClick(EventContext e)
    {
        string str = (e.sender as GObject).name;
        GButton btn = e.sender as GButton;
        // Exit disposes the view, but the method carries on; "Btn_Exit" fails every Btn_Zi check
        // below, so at most it clears frames if a button was selected.
        if (str == "Btn_Exit")
        {
            Dispose(false);
        }
        if (currentBtn != null)
        {
            // Clicking a different answer button moves the selection and plays that button's sound
            // without scoring.
            if (currentBtn != btn && str.Substring(0, 6) == "Btn_Zi")
            {
                currentBtn.selected = false;
                currentBtn = btn;
                // The third part of the name is the pool id, so "Btn_Zi2_15" gives 15.
                int ziId = int.Parse(str.Split('_')[2]);
                Debug.Log("ZiIdIndex:" + ziId);
                AddMp3(ziId);
            }
            else
            {
                RemoveAllFarme();
                if (str.Substring(0, 6) == "Btn_Zi")
                {
                    // The seventh character is the slot digit, so "Btn_Zi2_15" gives 2, which is
                    // compared against rightNum + 1.
                    btnIndex = int.Parse(str.Substring(6, 1));
                    Debug.Log(btnIndex);
                    totalCount++;
                    if (btnIndex - 1 == rightNum)
                    {
                        rightCount++;
                        Debug.Log("选择正确");
                        SetBtnEnable();
                        currentZiNum++;
                        // Each slot has its own Movie_Normal, Movie_Success and Movie_Fail
                        // children, so the fields are pointed at the submitted slot before the
                        // transition plays; SetMovieNormal hides and shows these same objects.
                        MovieNormal = contentPane.GetChild("Movie_Normal" + btnIndex);
                        MovieNormal.visible = false;
                        Com_Success = contentPane.GetChild("Movie_Success" + btnIndex).asCom;
                        Com_Success.visible = true;
                        Com_Fail = contentPane.GetChild("Movie_Fail" + btnIndex).asCom;
                        Trans_Success = Com_Success.GetTransition("t0");
                        Trans_Success.Play(SetMovieNormal);
                        // The selection is cleared so that the next round starts with a select
                        // click.
                        currentBtn.selected = false;
                        currentBtn = null;
                    }
                    else
                    {
                        SetBtnEnable();
                        MovieNormal = contentPane.GetChild("Movie_Normal" + btnIndex);
                        MovieNormal.visible = false;
                        Com_Success = contentPane.GetChild("Movie_Success" + btnIndex).asCom;
                        Com_Fail = contentPane.GetChild("Movie_Fail" + btnIndex).asCom;
                        Com_Fail.visible = true;
                        Trans_Fail = Com_Fail.GetTransition("t0");
                        Trans_Fail.Play(SetMovieNormal);
                        currentBtn.selected = false;
                        currentBtn = null;
                    }
                }
            }
        }
        else
        {
            if (str.Substring(0, 6) == "Btn_Zi")
            {
                currentBtn = btn;
                int ziId = int.Parse(str.Split('_')[2]);
                Debug.Log("ZiIdIndex:" + ziId);
                AddMp3(ziId);
            }
        }
    }

    /// <summary>
    /// Flips the touchable state of every button, so calls must come in pairs: one in OnClick
    /// before the transition and one in SetMovieNormal after it.
    /// </summary>
    private void SetBtnEnable()
    {
        for (int i = 0; i < 4; i++)
        {
            if (gButtons[i].touchable == true)
            {
                gButtons[i].touchable = false;
            }
            else
            {
                gButtons[i].touchable = true;
            }
        }
    }

    private void SetMovieNormal()
    {
        if (currentZiNum >= GlobalData.LearnZiCount)
        {
            // A LoaderProgressTwo overlay from the Public package covers the view while the
            // request runs.
            var gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
            gcom.width = contentPane.width;
            gcom.height = contentPane.height;
            contentPane.AddChild(gcom);

            // All reviewed ids are sent as one '|'-joined string. In the callback the overlay is
            // removed, ReserveWrongUI reloads its list so the removed characters drop out, and the
            // confirm popup leads to GameEnd.
            XmlCommand.RemoveCuoZi(GlobalData.LearnJson["Data"]["WordId"].ValueAsString(), loader);
            loader.StartDownAssetBundle(() =>
            {
                gcom.Dispose();
                GlobalData.Instance.GetComponent<ReserveWrongUI>().Refresh();
                GlobalData.popTip.Show("小朋友，恭喜你完成了错字复习！", PopType.POPTYPE_CONFIRM, GameEnd,null);
            },false);

        }
        else
        {
            // Turns the buttons back on, since OnClick disabled them before the transition.
            SetBtnEnable();
            SetZi();
            Com_Success.visible = false;
            Com_Fail.visible = false;
            MovieNormal.visible = true;
        }

    }
    private void GameEnd()
    {
        Dispose(false);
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
