/*
 * Runs the second teaching step, a matching game. Each lesson character is shown with a word and
 * its card, and the learner picks the matching character from six cards. ShowUI shuffles the
 * lesson order once into RandomziIdArray, randomword, randomci and RightArrayNum, which share
 * indexes. SetZi reshuffles the candidates every round and records the correct card in rightNum. A
 * correct pick advances currentZiNum; a wrong pick asks the same character again with new card
 * positions. Return, Last and Next set a flag and dispose the component. OnDestroy reads the flags
 * in that order to reopen the calling screen, go back to LearnSetup1, or go on to LearnSetup3.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;
using LitJson;
using FairyGUI;
using UnityEngine.Networking;
using System;

public class LearnSetup2 : FGUI
{
	//正确mp3名字
	List<string> m_RightMP3 = new List<string>(){ "right11.mp3",
												   "right12.mp3",
                                                   "right13.mp3" };

    //答错mp3名字
    List<string> m_WrongMP3 = new List<string>(){ "wrong10.mp3",
                                                  "wrong11.mp3",
                                                  "wrong12.mp3" };


    /// <summary>
    /// Index into the shuffled lesson arrays; the game ends once it reaches
    /// GlobalData.LearnZiCount.
    /// </summary>
    int currentZiNum = 0;//当前问到第几个汉字

    string word;//汉字
    string randomword;//打乱之后的汉字
    string peichenword;//配成字
    string randompeichenword;//打乱之后的配成字
    string ci;//词语
    string randomci;

    string[] ziIdArray;//汉字Id数组
    string[] RandomziIdArray;//打乱后的汉字Id数组
    string[] peichenziIdArray;//配成字Id数组
    string[] RandompeichenziIdArray;//打乱后的配成字Id数组


    /// <summary>
    /// Lesson character IDs as ints, in the shuffled question order; element currentZiNum is the
    /// answer for the current round.
    /// </summary>
    List<int> RightArrayNum = new List<int>();//Id数组

    /// <summary>
    /// Zero-based position of the correct card among Com_Zi1–Com_Zi6; OnClick compares the card
    /// number minus 1 with it.
    /// </summary>
    int rightNum;//正确答案的位置

    /// <summary>
    /// Static, so other code can read how long this step took; reset in ShowUI and increased every
    /// frame in Update.
    /// </summary>
    public static float LearnTime;

    GTextField Text_Zi;//汉字
    GTextField Text_Ci;//词语

    private string gameSound = GlobalData.LibRemote + "ziciju/zi/game/";

    /// <summary>
    /// On the web, nothing is loaded here. On TV, every sound, card image and feedback clip is
    /// queued and ShowUI runs once the download finishes.
    /// </summary>
    public override void Awake()
    {
        if (!IsWeb)
        {
            AddGuiResByLocal("learnsetup");
            if (IsTv)
            {
                // Character sounds are keyed "zi" + id for each PeichenziId, which is the key
                // AddMp3 later requests for the answer ID.
                ziIdArray = GlobalData.LearnJson["Data"]["PeichenziId"].ValueAsString().Split('|');

                for (int i = 0; i < ziIdArray.Length; i++)
                    loader.AddList(LoadFileType.Audio, GlobalData.Zi(int.Parse(ziIdArray[i]), 1), "zi" + ziIdArray[i]);
                for (int i = 0; i < GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|').Length; i++)
                    loader.AddList(LoadFileType.Images, GlobalData.LibRemote + "ziciju/zi/card/" + GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|')[i] + ".png", GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|')[i] + ".png");

                foreach (var item in m_RightMP3)
                    loader.AddList(LoadFileType.Audio, gameSound + item, item);
                foreach (var item in m_WrongMP3)
                    loader.AddList(LoadFileType.Audio, gameSound + item, item);

                // The second argument is passed through to StartDownAssetBundle; its meaning is
                // not visible in this file.
                loader.StartDownAssetBundle(() =>
                {
                  ShowUI();
                }, true);
            }
        }
    }

	public override void Start()
	{

	}

    /// <summary>
    /// Builds the shuffled question order, sets up the screen and starts the first round. It also
    /// starts preloading whatever comes after this step when not on TV.
    /// </summary>
    public void ShowUI()
	{
        LoaderProgress.HidePro();
        LearnTime = 0;
        // Outside review mode, the progress marker "LearnSetup" is saved as 2.
        if (!GlobalData.IsReview) PlayerPrefs.SetInt("LearnSetup", 2);
        word = GlobalData.LearnJson["Data"]["Word"].ValueAsString();
        ziIdArray = GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|');

        peichenword = GlobalData.LearnJson["Data"]["Peichenzi"].ValueAsString();//配成字
        peichenziIdArray = GlobalData.LearnJson["Data"]["PeichenziId"].ValueAsString().Split('|');

        // With several '$' groups, only the first '|' word of each group is kept; "a|b$c|d" gives
        // "a|c". Otherwise the whole Ciyu string is used as-is.
        if (GlobalData.LearnJson["Data"]["Ciyu"].ValueAsString().Split('$').Length >= 2)
        {
            for (int i = 0; i < GlobalData.LearnJson["Data"]["Ciyu"].ValueAsString().Split('$').Length; i++)
            {
                if (i != (GlobalData.LearnJson["Data"]["Ciyu"].ValueAsString().Split('$').Length - 1))
                    ci += GlobalData.LearnJson["Data"]["Ciyu"].ValueAsString().Split('$')[i].Split('|')[0] + "|";
                else
                    ci +=  GlobalData.LearnJson["Data"]["Ciyu"].ValueAsString().Split('$')[i].Split('|')[0];
            }
        }
        else
            ci = GlobalData.LearnJson["Data"]["Ciyu"].ValueAsString();

        // The same rand[i] index picks the ID, the character and the word, so position i refers to
        // one character in all three shuffled lists.
        List<int> rand = GlobalData.RandonList(ziIdArray.Length);//本轮答题的汉字位置随机数组
        RandomziIdArray = new string[ziIdArray.Length];
        for (int i = 0; i < ziIdArray.Length; i++)//循环数组
        {
            RandomziIdArray[i] = ziIdArray[rand[i]];//赋值本轮的汉字Id数组
            if(i < ziIdArray.Length - 1)
            {
                randomword = randomword + word.Split('|')[rand[i]] + "|";
                randomci = randomci + ci.Split('|')[rand[i]] + "|";
            }
            else
            {
                randomword = randomword + word.Split('|')[rand[i]];
                randomci = randomci + ci.Split('|')[rand[i]];
            }
        }

        // Adds each shuffled ID once per equal entry in ziIdArray. With distinct IDs, this turns
        // RandomziIdArray into a list of ints in the same order.
        for (int i = 0; i < RandomziIdArray.Length; i++)
        {
            int ID = int.Parse(RandomziIdArray[i]);//遍历的汉字ID
            for (int ii = 0; ii < ziIdArray.Length; ii++)
            {
                if (ID == int.Parse(ziIdArray[ii]))
                    RightArrayNum.Add(ID);//配字答案ID
            }
        }

        AddGuiToScreen("LearnSetup", "LearnSetup2");

        Text_Zi = contentPane.GetChild("Text_Zi").asTextField;
        Text_Ci = contentPane.GetChild("Text_Ci").asTextField;

        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Last").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Next").onClick.Add(OnClick);

        SetZi();

        // Preloads the next activity while this game runs: Game0 when opened from ReserveWrongUI,
        // otherwise StoryLearn1. It is skipped if that loader is already running or on TV.
        if(GlobalData.Instance.GetComponent<ReserveWrongUI>() != null)
		{
             if ((!SZPublicLoader.Game0Loader.GetIsRuning())&&!IsTv) GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().Game0Load();
		}
		else
		{
            if ((!SZPublicLoader.storyLearn1Load.GetIsRuning())&&!IsTv) GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().StoryLearn1Load();
        }
	}

    /// <summary>
    /// 翻页
    /// </summary>
    void SetZi()
    {
         
        // Candidate IDs and candidate characters are shuffled with the same index list so they
        // stay aligned.
        List<int> randpeichen = GlobalData.RandonList(peichenziIdArray.Length);
        RandompeichenziIdArray = new string[peichenziIdArray.Length];//本轮的配字打乱之后的Id数组
        randompeichenword = "";
        for (int i = 0; i < peichenziIdArray.Length; i++)
        {
            RandompeichenziIdArray[i] = peichenziIdArray[randpeichen[i]];//赋值打乱后的配字Id
            if (i < peichenziIdArray.Length - 1)
                randompeichenword = randompeichenword + peichenword.Split('|')[randpeichen[i]] + "|";
            else
                randompeichenword = randompeichenword + peichenword.Split('|')[randpeichen[i]];
        }

        // All six cards are reset to clickable and hidden before the new round is drawn.
        for (int i = 0; i < 6; i++)
        {
            contentPane.GetChild("Com_Zi" + (i + 1)).touchable = true;
            contentPane.GetChild("Com_Zi" + (i + 1)).asCom.GetChild("n0").visible = false;
            contentPane.GetChild("Com_Zi" + (i + 1)).visible = false;
        }

        //显示本轮配字
        List<int> rightarray = new List<int>();
        // Same ID-to-int pass as in ShowUI; rightarray ends up in the shuffled candidate order,
        // aligned with randompeichenword.
        for (int i = 0; i < RandompeichenziIdArray.Length; i++)
        {
            int ID = int.Parse(RandompeichenziIdArray[i]);//遍历的汉字ID
            for (int ii = 0; ii < peichenziIdArray.Length; ii++)
            {
                if (ID == int.Parse(peichenziIdArray[ii]))
                    rightarray.Add(ID);//配字答案ID
            }
        }

        // With more than six candidates, six are kept: the answer plus the first five others in
        // shuffled order. They are then reshuffled so the answer is not always first.
        if (rightarray.Count > 6)
        {
            List<int> newrightarray = new List<int>();//6选正确的几个汉字ID
            string newrightwords = randompeichenword;//打乱之后的配成字
            // Pulls the answer ID to the front of newrightarray and removes it from rightarray, so
            // the five that follow are all wrong options.
            for (int i = 0; i < rightarray.Count; i++)
            {
                if (RightArrayNum[currentZiNum] == rightarray[i])
                {
                    newrightarray.Add(rightarray[i]);
                    rightarray.RemoveAt(i);
                    break;
                }

            }
            for (int i = 0; i < 5; i++)
            {
                newrightarray.Add(rightarray[i]);
            }

            string peichenzi1 = "";//汉字
            int oldwordpos = -1;
            // Finds where the current character sits among the shuffled candidates. If it is not
            // found, oldwordpos ends at the last index and peichenzi1 stays empty.
            for (int i = 0; i < newrightwords.Split('|').Length; i++)
            {
                oldwordpos++;
                if(newrightwords.Split('|')[i] == randomword.Split('|')[currentZiNum])
                {
                    peichenzi1 = peichenzi1 + randomword.Split('|')[currentZiNum]+"|";
                    break;
                }
            }
            // Rebuilds the candidate string with the answer first, to match newrightarray. For
            // "A|B|C|D|E|F|G" with answer C, it gives "C|A|B|D|E|F|G"; the bar is left off once
            // the piece count reaches the total.
            for (int i = 0; i < newrightwords.Split('|').Length; i++)
            {
                if(i != oldwordpos)
                {
                    if (peichenzi1.Split('|').Length < newrightwords.Split('|').Length)
                        peichenzi1 = peichenzi1 + newrightwords.Split('|')[i] + "|";
                    else
                        peichenzi1 = peichenzi1 + newrightwords.Split('|')[i];
                }
            }

            // Only positions 0–5 are used, so the seventh and later entries of peichenzi1 are
            // dropped, matching newrightarray.
            List<int> newrand = GlobalData.RandonList(6);
            string shuffledrightwords = "";
            List<int> shuffledrightarray = new List<int>();
            for (int i = 0; i < newrand.Count; i++)
            {
                shuffledrightarray.Add(newrightarray[newrand[i]]);
                // An empty string splits into one piece, so the first five entries get a trailing
                // '|' and the sixth does not, giving exactly six entries.
                if (shuffledrightwords.Split('|').Length <= 5)
                    shuffledrightwords = shuffledrightwords + peichenzi1.Split('|')[newrand[i]] + "|";
                else
                    shuffledrightwords = shuffledrightwords + peichenzi1.Split('|')[newrand[i]];
            }

            rightarray = shuffledrightarray;
            randompeichenword = shuffledrightwords;
        }

        // rightNum is the card whose ID equals the current answer ID; card i shows entry i of
        // randompeichenword.
        for (int i = 0; i < 6; i++)
        {
            if (RightArrayNum[currentZiNum] == rightarray[i])
            {
                rightNum = i;
            }
            contentPane.GetChild("Com_Zi" + (i + 1)).asCom.GetChild("n0").visible = true;
            contentPane.GetChild("Com_Zi" + (i + 1)).visible = true;

            contentPane.GetChild("Com_Zi" + (i + 1)).asCom.GetChildAt(1).asTextField.text = randompeichenword.Split('|')[i];

            contentPane.GetChild("Com_Zi" + (i + 1)).asCom.onClick.Add(OnClick);
        }

        Text_Zi.text = randomword.Split('|')[currentZiNum];
        Text_Ci.text = randomci.Split('|')[currentZiNum];
        // The card texture key "<id>.png" matches the image names queued in Awake.
        contentPane.GetChild("Com_Zi").asCom.GetChild("Loader_ZiCard").asLoader.texture = new NTexture(loader.GetTextureData(RightArrayNum[currentZiNum] + ".png"));
        AddMp3();
        StartCoroutine(AddTVFarme());
    }
    /// <summary>
    /// Waits until the end of the current frame before adding focus frames to the six cards and
    /// three buttons. Focus then starts on the first card.
    /// </summary>
    IEnumerator AddTVFarme()
    {
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < 6; i++)
        {
            AddFarme(contentPane.GetChild("Com_Zi" + (i + 1)),false,0,0);//添加聚焦框
        }
        AddFarme(contentPane.GetChild("Btn_Return"), false, 0, 0);
        AddFarme(contentPane.GetChild("Btn_Last"), false, 0, 0);
        AddFarme(contentPane.GetChild("Btn_Next"), false, 0, 0);

        ShowFarme(contentPane.GetChild("Com_Zi1"));
    }

    /// <summary>
    /// Plays the answer character's sound and, once it ends, schedules itself again five seconds
    /// later. This repeats until CancelInvoke is called.
    /// </summary>
    private void AddMp3()
    {
        AudioManager.AudioManagerDispose();
        Debug.Log("mp3:" + RightArrayNum[currentZiNum]);
        AudioManager.AddAudioEffectBAudio(loader.GetAudio("zi" + RightArrayNum[currentZiNum]), 0.5f);
        AudioManager.Play_AudioEffectBDic(() =>
        {
            Invoke("AddMp3", 5);
        });
    }


    void OnClick(EventContext e) {

        string name = (e.sender as GObject).name;

        // Card names end in a single digit (Com_Zi1–Com_Zi6), which gives the clicked position.
        if(name.Substring(0,name.Length-1) == "Com_Zi")
        {
            RemoveAllFarme();
            for (int i = 0; i < 6; i++)
            {
                // Every card is made unclickable until SetZi resets them, so no second pick can be
                // made during the feedback.
                contentPane.GetChild("Com_Zi" + (i + 1)).touchable = false;
            }
            int pos = int.Parse(name.Substring(name.Length - 1, 1));
            // Stops the repeating prompt from AddMp3 so it does not overlap the feedback sound.
            CancelInvoke();
            if (pos-1 == rightNum)//选择正确
            {
                Debug.Log("点到了正确的字");
                GImage rightImg = (e.sender as GComponent).GetChild("Com_Movie").asCom.GetChild("Img_Right").asImage;
                rightImg.visible = true;
                (e.sender as GComponent).GetChild("Com_Movie").asCom.GetTransition("t0").Play();
                AudioManager.AudioManagerDispose();
                // Random.Range with int bounds excludes the upper bound, so any of the three clips
                // can be picked.
                AudioManager.AddAudioEffectBAudio(loader.GetAudio(m_RightMP3[UnityEngine.Random.Range(0,m_RightMP3.Count)]),0.5f);
                AudioManager.Play_AudioEffectBDic(()=> {
                    rightImg.visible = false;
                    // The round advances only after the feedback sound finishes.
                    currentZiNum = currentZiNum + 1;
                    // The game ends after GlobalData.LearnZiCount correct answers, once the
                    // learner confirms the popup.
                    if (currentZiNum >= GlobalData.LearnZiCount)
                    {
                        GlobalData.popTip.Show("游戏通关", PopType.POPTYPE_CONFIRM, () => {
                             GameEnd();
                        });
                        return;
                    }
                    SetZi();
                });
            }
            else//选择错误
            {
                // On a wrong pick the correct card is marked too, using transition t0 on it and t1
                // on the clicked card.
                GImage rightImg = contentPane.GetChild("Com_Zi" + (rightNum + 1)).asCom.GetChild("Com_Movie").asCom.GetChild("Img_Right").asImage;
                rightImg.visible = true;
                GImage wrongImg = (e.sender as GComponent).GetChild("Com_Movie").asCom.GetChild("Img_Wrong").asImage;
                wrongImg.visible = true;


                Transition rightMovie = contentPane.GetChild("Com_Zi" + (rightNum + 1)).asCom.GetChild("Com_Movie").asCom.GetTransition("t0");
                Transition wrongMovie = (e.sender as GComponent).GetChild("Com_Movie").asCom.GetTransition("t1");
                rightMovie.Play();
                wrongMovie.Play();
                AudioManager.AudioManagerDispose();
                AudioManager.AddAudioEffectBAudio(loader.GetAudio(m_WrongMP3[UnityEngine.Random.Range(0, m_WrongMP3.Count)]), 0.5f);
                AudioManager.Play_AudioEffectBDic(() => {
                     wrongImg.visible = false;
                     rightImg.visible = false;
                     Debug.Log("点到了错误的字");
                     // currentZiNum is not changed, so the same character is asked again with a
                     // fresh shuffle.
                     SetZi();
                });
            }
        }

        // Card names never match these cases, so after a card click this switch does nothing.
        switch (name)
        {
            case "Btn_Return":
                CancelInvoke();
                // Each exit button only sets its flag and disposes; OnDestroy decides where to go
                // based on the flag.
                isReturnClick = true;
                Dispose();
                AudioManager.AudioManagerDispose();
                break;

            case "Btn_Last":
                CancelInvoke();
                isLastClick = true;
                Dispose();
                AudioManager.AudioManagerDispose();
                break;

            case "Btn_Next":
                GameEnd();
                break;
        }
    }

    bool isReturnClick;
    bool isLastClick;
    bool isNextClick;
    /// <summary>
    /// Shared by the popup confirm and Btn_Next; it stops the prompt loop and marks the exit as
    /// forward.
    /// </summary>
    void GameEnd()
    {
        CancelInvoke();
        isNextClick = true;
        Dispose();
        AudioManager.AudioManagerDispose();
    }
    public override void Update()
    {
        base.Update();
        LearnTime = LearnTime + Time.deltaTime;
    }

    public override void OnDisable()
    {
        
    }

    /// <summary>
    /// Flags are checked in the order return, next, last, and the first one set decides the
    /// destination.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        if (isReturnClick)
		{
            // Return goes back to the first screen found on GlobalData.Instance among
            // ReserveWrongUI, DayTaskLearnDoneUI and ZiLearnDoneUI. If none is found, it goes to
            // MainUI, which also restarts its background.
            if (GlobalData.Instance.GetComponent<ReserveWrongUI>() != null)
            {
                GlobalData.Instance.GetComponent<ReserveWrongUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<ReserveWrongUI>().contentPane.visible = true;
                return;
            }
            if (GlobalData.Instance.GetComponent<DayTaskLearnDoneUI>() != null)
            {
                GlobalData.Instance.GetComponent<DayTaskLearnDoneUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<DayTaskLearnDoneUI>().contentPane.visible = true;
                return;
            }
            if (GlobalData.Instance.GetComponent<ZiLearnDoneUI>() != null)
            {
                GlobalData.Instance.GetComponent<ZiLearnDoneUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<ZiLearnDoneUI>().contentPane.visible = true;
                return;
            }
            GlobalData.Instance.GetComponent<MainUI>().ShowAllFarme();
            GlobalData.Instance.GetComponent<MainUI>().PlayBackGround();
            GlobalData.Instance.GetComponent<MainUI>().contentPane.visible = true;
            return;
		}
        
		// Same loading pattern as LearnSetup1's exit. On TV the new step's Awake loads its own
		// resources; otherwise it waits for a running loader or shows at once.
		if (isNextClick)
		{
            if (IsTv)
            {
                GlobalData.Instance.gameObject.AddComponent<LearnSetup3>();
                return;
            }
            GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().LearnSetup3Load();
            if (SZPublicLoader.learnSetup3Loader.GetIsRuning())
            {
                SZPublicLoader.learnSetup3Loader.ShowProgress();
                GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().LearnSetup3LoadAdd();
                
            }
            else
            {
                GlobalData.Instance.gameObject.AddComponent<LearnSetup3>().ShowUI();
            }
            return;
        }
		if (isLastClick)
		{
            if (IsTv)
            {
                GlobalData.Instance.gameObject.AddComponent<LearnSetup1>();
                return;
            }
            GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().LearnSetup1Load();
            if (SZPublicLoader.learnSetup1Loader.GetIsRuning())
            {
                SZPublicLoader.learnSetup1Loader.ShowProgress();
                GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().LearnSetup1LoadAdd();

            }
            else
            {
                GlobalData.Instance.gameObject.AddComponent<LearnSetup1>().ShowUI();
            }
        }
    }

}
