/*
 * First review mini-game: the player hears a character's sound, sees its pinyin and picks the
 * matching character from four buttons. ShowUI reads the character pool (Peichenzi, PeichenZipy,
 * PeichenziId) and the ids under review from GlobalData.LearnJson, and records in RightArrayNum
 * where each reviewed id sits in the pool. SetZi builds one round around
 * RightArrayNum[currentZiNum]. OnClick scores the pick and plays a success or fail transition
 * whose end calls SetMovieNormal. That either starts the next round or, once currentZiNum reaches
 * GlobalData.LearnZiCount, ends the game and opens ReserveWrongZiGame1.
 */
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;
using LitJson;


public class ReserveWrongZiGame0 : FGUI
{

    /// <summary>
    /// Pool positions of the reviewed characters, in WordId order; currentZiNum indexes into this
    /// list.
    /// </summary>
    private List<int> RightArrayNum = new List<int>();

    /// <summary>
    /// Picks the package and component variant, "wronggame0_{num}.unity3d" and "WrongGame0_{num}";
    /// it must be set before ShowUI.
    /// </summary>
    public int num;
    private GTextField Text_PinYin;
    private string word, pinyint;
    private JsonData jd;

    private GObject MovieNormal;
    private Transition Trans_Success;
    private Transition Trans_Fail;
    private GComponent Com_Success;
    private GComponent Com_Fail;
    private string[] ziIdArray;
    private List<string> tempArray;
    private List<string> tempPYArray;

    /// <summary>
    /// Slot 0-3 that holds the correct character in the current round.
    /// </summary>
    private int rightNum;

    private int currentZiNum;//当前字编号

    private float totalCount;//提交次数
    private float rightCount;//正确次数

    public override void Awake()
    {

    }
    public override void Start()
    {



    }

    /// <summary>
    /// The creator calls this after the loader already holds the bundle, since Start does nothing.
    /// </summary>
    public void ShowUI()
    {
        
        // Starts loading the second game's resources now, so that GameEnd can check whether that
        // load has finished.
        GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().WrongGame1Load();
        Debug.Log("wronggame0_" + num + ".unity3d");
        UIPackage.AddPackage(loader.GetAssetBundle("wronggame0_" + num + ".unity3d"));

        AddGuiToScreen("WrongGame0_" + num, "Game");
        Text_PinYin = contentPane.GetChild("Text_PinYin").asTextField;
        jd = GlobalData.LearnJson;
        contentPane.GetChild("Btn_PinYin").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Exit").onClick.Add(OnClick);

        MovieNormal = contentPane.GetChild("MovieNormal");
        Com_Success = contentPane.GetChild("Movie_Success").asCom;
        Com_Fail = contentPane.GetChild("Movie_Fail").asCom;
        Trans_Fail = contentPane.GetChild("Movie_Fail").asCom.GetTransition("t0");
        Trans_Success = contentPane.GetChild("Movie_Success").asCom.GetTransition("t0");
        word = GlobalData.LearnJson["Data"]["Peichenzi"].ValueAsString();
        pinyint = GlobalData.LearnJson["Data"]["PeichenZipy"].ValueAsString();
        ziIdArray = GlobalData.LearnJson["Data"]["PeichenziId"].ValueAsString().Split('|');
        for (int i = 0; i < GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|').Length; i++)
        {
            int ziId = int.Parse(GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|')[i]);
            for (int j = 0; j < ziIdArray.Length; j++)
            {
                // Ids are compared as integers: WordId "34|12" against PeichenziId "5|12|34" gives
                // RightArrayNum [2, 1]. Every match is added, so a pool id that appears twice adds
                // two positions.
                if (ziId == int.Parse(ziIdArray[j]))
                {
                    RightArrayNum.Add(j);
                }
            }
        }
        for (int i = 1; i < 5; i++)
        {
            contentPane.GetChild("Btn_Zi" + i).asButton.onClick.Add(OnClick);
        }
        SetZi();
    }
    private void AddTVFarme()
    {
        for (int i = 0; i < 4; i++)
        {
            AddFarme(contentPane.GetChild("Btn_Zi" + (i + 1)));
        }
        AddFarme(contentPane.GetChild("Btn_Exit"));
        AddFarme(contentPane.GetChild("Btn_PinYin"));
        ShowFarme(contentPane.GetChild("Btn_Zi1"));
    }

    private void SetZi()
    {
        List<string> wordArray = new List<string>();
        for (int i = 0; i < word.Split('|').Length; i++)
        {
            wordArray.Add(word.Split('|')[i]);
        }
        List<string> pinyintArray = new List<string>();
        for (int i = 0; i < pinyint.Split('|').Length; i++)
        {
            pinyintArray.Add(pinyint.Split('|')[i]);
        }
        tempPYArray = new List<string>();
        // The correct pinyin and character go into slot 0 of tempPYArray and tempArray.
        tempPYArray.Add(pinyintArray[RightArrayNum[currentZiNum]]);
        tempArray = new List<string>();//随机抽取四个汉字
        tempArray.Add(word.Split('|')[RightArrayNum[currentZiNum]]);
        // Distractors are drawn at random from the pool. A draw equal to the correct character is
        // rejected, and each accepted entry is removed from both lists, so it cannot be drawn
        // twice and words stay aligned with their pinyin.
        while (tempArray.Count < 4)
        {
            int randomNum = UnityEngine.Random.Range(0, wordArray.Count);
            if (word.Split('|')[RightArrayNum[currentZiNum]] != wordArray[randomNum])
            {
                tempArray.Add(wordArray[randomNum]);
                tempPYArray.Add(pinyintArray[randomNum]);
                wordArray.RemoveAt(randomNum);
                pinyintArray.RemoveAt(randomNum);
            }
        }
        // The code treats randomList as an order of 0-3: the display slot i where randomList[i] is
        // 0 gets the correct character, and that i becomes rightNum.
        List<int> randomList = GlobalData.RandonList(4);
        wordArray = new List<string>();
        pinyintArray = new List<string>();
        Text_PinYin.text = "";
        for (int i = 0; i < 4; i++)
        {
            if (randomList[i] == 0)
            {
                rightNum = i;
                for (int j = 0; j < tempPYArray[randomList[i]].Split('|').Length; j++)
                {
                    Text_PinYin.text += tempPYArray[randomList[i]].Split('|')[j];
                }
            }
            wordArray.Add(tempArray[randomList[i]]);
            pinyintArray.Add(tempPYArray[randomList[i]]);
            contentPane.GetChild("Text_Zi" + (i + 1)).asTextField.text = tempArray[randomList[i]];
            contentPane.GetChild("Btn_Zi" + (i + 1)).onClick.Add(OnClick);
        }
        // Plays the sound of the character under review; AddTVFarme is invoked by name 0.1 s
        // later.
        AddMp3();
        Invoke("AddTVFarme", 0.1f);
    }

    private void AddMp3()
    {
        AudioManager.AudioManagerDispose();
        // The clip name is "zi" plus the pool id at the correct position.
        AudioManager.AddAudioEffectBAudio(loader.GetAudio("zi" + ziIdArray[RightArrayNum[currentZiNum]]), 0.5f, null);
        AudioManager.Play_AudioEffectBDic();
    }

    private void OnClick(EventContext e)
    {
        string str = (e.sender as GObject).name;
        Debug.Log(str);
        // Button names end in a single digit 1-4, so "Btn_Zi3" yields index 3, which is compared
        // against rightNum + 1.
        if (str.Substring(0, str.Length - 1) == "Btn_Zi")
        {
            int index = int.Parse(str.Substring(str.Length - 1, 1));
            RemoveAllFarme();
            totalCount++;
            if (index - 1 == rightNum)
            {
                // SetBtnEnable flips touchability. Called here, it disables the four buttons while
                // the transition plays, and SetMovieNormal flips them back.
                SetBtnEnable();
                Debug.Log("选择正确");
                rightCount++;
                // Only a correct pick advances currentZiNum; after a wrong one, SetZi repeats the
                // same character with new distractors.
                currentZiNum++;
                MovieNormal.visible = false;
                Com_Success.visible = true;
                Trans_Success.Play(SetMovieNormal);

            }
            else
            {
                SetBtnEnable();
                MovieNormal.visible = false;
                Com_Fail.visible = true;
                Trans_Fail.Play(SetMovieNormal);
            }
        }
        else if (str == "Btn_Exit")
        {
            Dispose(false);
        }
        else if (str == "Btn_PinYin")
        {
            // The pinyin button replays the current character's sound.
            AddMp3();
        }
    }

    private void SetMovieNormal()
    {
        // When every reviewed character has been answered, a confirm popup leads to GameEnd; the
        // buttons are not re-enabled in this branch.
        if (currentZiNum >= GlobalData.LearnZiCount)
        {
            GlobalData.popTip.Show("游戏通关", PopType.POPTYPE_CONFIRM, GameEnd, null, "", 3f);
        }
        else
        {
            SetBtnEnable();
            SetZi();
            Com_Success.visible = false;
            Com_Fail.visible = false;
            MovieNormal.visible = true;
        }
    }

    private void SetBtnEnable()
    {
        for (int i = 0; i < 4; i++)
        {
            if (contentPane.GetChild("Btn_Zi" + (i + 1)).touchable == true)
            {
                contentPane.GetChild("Btn_Zi" + (i + 1)).touchable = false;
            }
            else
            {
                contentPane.GetChild("Btn_Zi" + (i + 1)).touchable = true;
            }
        }
    }

    /// <summary>
    /// Opens the second game once its resources are ready. If WrongGame1Loader is still running,
    /// progress is shown and SZPublicLoader.WrongGame1Add takes over; otherwise a
    /// ReserveWrongZiGame1 is added with that loader and num and shown right away.
    /// </summary>
    private void GameEnd()
    {
        Dispose(false);
        if (SZPublicLoader.WrongGame1Loader.GetIsRuning())
        {
            SZPublicLoader.WrongGame1Loader.ShowProgress();
            GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().WrongGame1Add();
        }
        else
        {
            ReserveWrongZiGame1 reserveWrongZiGame1 = GlobalData.Instance.gameObject.AddComponent<ReserveWrongZiGame1>();
            reserveWrongZiGame1.SetLoader(SZPublicLoader.WrongGame1Loader);
            reserveWrongZiGame1.num = SZPublicLoader.wrongGame1Num;
            reserveWrongZiGame1.ShowUI();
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
