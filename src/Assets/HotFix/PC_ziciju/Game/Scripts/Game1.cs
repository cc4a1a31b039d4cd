/*
 * Runs a four-choice character quiz: for each learned character it shows the character and four
 * pinyin-labelled buttons, one of them right and three drawn from the lesson's distractor list.
 * Awake queues the lesson's UI bundle and audio only when IsTv is set, and the loader's completion
 * callback is ShowUI. ShowUI builds the shuffled question order, and SetZi lays out one question.
 * OnClick then plays audio on the first tap and grades on a second tap of the same button. After
 * each animation SetMovieNormal either moves to the next question or ends the game, and OnDestroy
 * chooses the next screen from the isReturnClick and isNextClick flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;
using System;
public class Game1 : FGUI
{
    /// <summary>
    /// Feedback clip names, queued for download in Awake under their own names as keys.
    /// </summary>
    List<string> m_RightMP3 = new List<string> { "right11.mp3", "right12.mp3", "right13.mp3" };
    List<string> m_WrongMP3 = new List<string> { "wrong10.mp3", "wrong11.mp3", "wrong12.mp3" };
    /// <summary>
    /// Index into the Right*ArrayNum lists of the question on screen; it advances only on a correct
    /// answer.
    /// </summary>
    int currentZiNum;
    GTextField Text_Zi;
    GButton Btn_Exit;
    GButton Btn_PinYin;
    string word;
    string peichenword;
    string peichenwordId;
    string randomword;
    string randompeichenword;
    string randompeichenwordId;
    string randompeichenpy;
    string pinyin;
    string randompinyin;
    string peichenpinyin;

    List<string> tempZiArray;
    List<string> tempPYArray;
    List<string> tempIdArray;
    string currentwordId;
    /// <summary>
    /// PeichenziId split on '|', the ids whose pronunciation audio is queued as "zi" + id.
    /// </summary>
    string[] ziIdArray;
    string[] PeiChenziIdArray;
    string[] RandomziIdArray;
    /// <summary>
    /// Id of the correct entry for the current question, compared against the number parsed from a
    /// clicked button's name.
    /// </summary>
    int rightNum;
    /// <summary>
    /// Float counters so that rightCount / totalCount in OnDestroy is a fractional ratio, not an
    /// integer division.
    /// </summary>
    float totalCount = 0;
    float rightCount = 0;
    /// <summary>
    /// The lesson's words, ids and pinyin in shuffled order, kept index-aligned so that
    /// currentZiNum picks one matching triple.
    /// </summary>
    List<string> RightZiArrayNum = new List<string>();
    List<string> RightIdArrayNum = new List<string>();
    List<string> RightPYArrayNum = new List<string>();

    public int num = 0;
    int btnIndex;
    /// <summary>
    /// Seconds spent in this game, reset in ShowUI and accumulated every frame in Update.
    /// </summary>
    public static float LearnTime;
    /// <summary>
    /// Percentage of correct graded answers, set in OnDestroy when the game ends normally.
    /// </summary>
    public static int game1Rate;
    List<GButton> gButtons = new List<GButton>();
    int learnDay;
    int group;
    GObject MovieNormal;
    GMovieClip Movie_Fail;
    GMovieClip Movie_Success;
    Transition Trans_Success;
    Transition Trans_Fail;
    GComponent Com_Success;
    GComponent Com_Fail;
    GTextField Text_Num;
    /// <summary>
    /// Set only by Btn_Close, so that OnDestroy restores the previous screen.
    /// </summary>
    bool isReturnClick = false;
    /// <summary>
    /// Set only by GameEnd, so that OnDestroy computes game1Rate and opens the next stage.
    /// </summary>
    bool isNextClick = false;
    string gameSound = GlobalData.LibRemote + "ziciju/zi/game/";
    /// <summary>
    /// The choice button tapped once and awaiting a confirming second tap, or null when none is
    /// selected.
    /// </summary>
    private GButton currentBtn = null;
    public override void Awake()
    {
        if (IsTv)
        {
            // In TV mode the assets are fetched here, and ShowUI runs as the loader's completion
            // callback.
            ziIdArray = GlobalData.LearnJson["Data"]["PeichenziId"].ValueAsString().Split('|');

            int learnDay = 1;
            if (GlobalData.IsReview)
            {
                learnDay = GlobalData.LearnZuId;
            }
            else
            {
                learnDay = GlobalData.LearnJson["Data"]["ZuId"].ValueAsInt();
            }

            if (GlobalData.TestLearnay != 0)
            {
                learnDay = GlobalData.TestLearnay;
            }

            // Lessons are grouped five per group, with the index inside the group as learnDay - 5
            // * (group - 1). For learnDay 7, group = ceil(1.4) = 2 and the index is 2, giving
            // "learngame2_2_2.unity3d" under the key "2_2_2.unity3d". For learnDay 5, the result
            // is group 1, index 5.
            int group = (int)Mathf.Ceil(learnDay / 5f);
            // Only the folder (Android, Web or Ios) changes between platforms. The lookup key is
            // the same in every branch, so ShowUI can fetch the bundle without knowing the
            // platform.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                loader.AddList(LoadFileType.AssetBundles, gameSound + "Android/" + "learngame" + group + "_" + (learnDay - 5 * (group - 1)) + "_2.unity3d", "" + group + "_" + (learnDay - 5 * (group - 1)) + "_2.unity3d");
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (IsWeb)
                {
                    loader.AddList(LoadFileType.AssetBundles, gameSound + "Web/" + "learngame" + group + "_" + (learnDay - 5 * (group - 1)) + "_2.unity3d", "" + group + "_" + (learnDay - 5 * (group - 1)) + "_2.unity3d");
                }
                else 
                {
                    loader.AddList(LoadFileType.AssetBundles, gameSound + "Android/" + "learngame" + group + "_" + (learnDay - 5 * (group - 1)) + "_2.unity3d", "" + group + "_" + (learnDay - 5 * (group - 1)) + "_2.unity3d");
                }
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
            {
                loader.AddList(LoadFileType.AssetBundles, gameSound + "Ios/" + "learngame" + group + "_" + (learnDay - 5 * (group - 1)) + "_2.unity3d", "" + group + "_" + (learnDay - 5 * (group - 1)) + "_2.unity3d");

            }
            else if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                loader.AddList(LoadFileType.AssetBundles, gameSound + "Web/" + "learngame" + group + "_" + (learnDay - 5 * (group - 1)) + "_2.unity3d", "" + group + "_" + (learnDay - 5 * (group - 1)) + "_2.unity3d");
            }

            // Each id must parse as an int. The audio is stored under "zi" + id, which is the key
            // AddMp3 reads.
            for (int i = 0; i < ziIdArray.Length; i++)
            {
                loader.AddList(LoadFileType.Audio, GlobalData.Zi(int.Parse(ziIdArray[i]), 1), "zi" + ziIdArray[i]);
            }
            foreach (string mp3 in m_RightMP3)
                loader.AddList(LoadFileType.Audio, gameSound + mp3, mp3);
            foreach (string mp3 in m_WrongMP3)
                loader.AddList(LoadFileType.Audio, gameSound + mp3, mp3);
            loader.StartDownAssetBundle(ShowUI, true);
        }
    }

    public override void Start()
    {
    }

    public void ShowUI()
    {
        // Starts a background load of the following stage while this game is played. It loads
        // Game2 when a ReserveWrongUI component exists, and otherwise the story stage if that load
        // is not already running. TV mode skips this.
        LoaderProgress.HidePro();
        if (GlobalData.Instance.GetComponent<ReserveWrongUI>() != null)
        {
            if (!IsTv)
            {
                GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().Game2Load();
            }

        }
        else
        {
            if (!SZPublicLoader.storyLearn3Load.GetIsRuning() && !IsTv)
            {
                GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().StoryLearn3Load(null);
            }
        }
        LearnTime = 0;
        if (!GlobalData.IsReview)
        {
            PlayerPrefs.SetInt("LearnSetup", 5);
        }

        // Repeats Awake's lesson-number choice so that the bundle key matches the one used when
        // queuing: review uses LearnZuId, otherwise the lesson's ZuId, and a nonzero TestLearnay
        // overrides both.
        int learnDay = 1;
        if (GlobalData.IsReview)
        {
            learnDay = GlobalData.LearnZuId;
        }
        else
        {
            learnDay = GlobalData.LearnJson["Data"]["ZuId"].ValueAsInt();
        }
        if (GlobalData.TestLearnay != 0)
        {
            learnDay = GlobalData.TestLearnay;
        }
        group = (int)Mathf.Ceil(learnDay / 5f);
        // Registers the downloaded package before AddGuiToScreen, which builds the component named
        // from the same group and index.
        UIPackage.AddPackage(loader.GetAssetBundle("" + group + "_" + (learnDay - 5 * (group - 1)) + "_2.unity3d", false));
        AddGuiToScreen("LearnGame" + group + "_" + (learnDay - 5 * (group - 1)) + "_2", "LearnGame");
        MovieNormal = contentPane.GetChild("Movie_Normal");
        Com_Success = contentPane.GetChild("Movie_Success1").asCom;
        Com_Fail = contentPane.GetChild("Movie_Fail1").asCom;
        Trans_Fail = contentPane.GetChild("Movie_Fail1").asCom.GetTransition("t0");
        Trans_Success = contentPane.GetChild("Movie_Success1").asCom.GetTransition("t0");
        Text_Num = contentPane.GetChild("Text_Num").asTextField;
        Text_Zi = contentPane.GetChild("Text_py").asTextField;
        contentPane.GetChild("Btn_Close").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Laba").onClick.Add(OnClick);
        peichenword = GlobalData.LearnJson["Data"]["Peichenzi"].ValueAsString();
        pinyin = GlobalData.LearnJson["Data"]["Zipingyin"].ValueAsString();
        peichenpinyin = GlobalData.LearnJson["Data"]["PeichenZipy"].ValueAsString();
        word = GlobalData.LearnJson["Data"]["Word"].ValueAsString();
        ziIdArray = GlobalData.LearnJson["Data"]["PeichenziId"].ValueAsString().Split('|');
        currentwordId = GlobalData.LearnJson["Data"]["WordId"].ValueAsString();
        peichenwordId = GlobalData.LearnJson["Data"]["PeichenziId"].ValueAsString();
        PeiChenziIdArray = GlobalData.LearnJson["Data"]["PeichenziId"].ValueAsString().Split('|');
        //随机当前所学字的所有id
        List<int> randomTempId = GlobalData.RandonList(GlobalData.LearnZiCount);
        //随机配字的所有id
        List<int> randomPeiChenId = GlobalData.RandonList(peichenword.Split('|').Length);
        // Rebuilds the distractor ids, characters and pinyin in one shared random order, joined
        // with '|' and with no trailing separator. For entries a|b|c and order 2,0,1 the result is
        // "c|a|b". Peichenzi must have as many entries as PeichenziId for the indices to line up.
        RandomziIdArray = new string[PeiChenziIdArray.Length];
        for (int j = 0; j < PeiChenziIdArray.Length; j++)
        {
            RandomziIdArray[j] = PeiChenziIdArray[randomPeiChenId[j]];
            if (j < PeiChenziIdArray.Length - 1)
            {
                randompeichenword = randompeichenword + peichenword.Split('|')[randomPeiChenId[j]] + "|";
                randompeichenwordId = randompeichenwordId + peichenwordId.Split('|')[randomPeiChenId[j]] + "|";
                randompeichenpy = randompeichenpy + peichenpinyin.Split('|')[randomPeiChenId[j]] + "|";
            }
            else
            {
                randompeichenword = randompeichenword + peichenword.Split('|')[randomPeiChenId[j]];
                randompeichenwordId = randompeichenwordId + peichenwordId.Split('|')[randomPeiChenId[j]];
                randompeichenpy = randompeichenpy + peichenpinyin.Split('|')[randomPeiChenId[j]];
            }
        }

        // Takes LearnZiCount entries from the Word, WordId and Zipingyin lists in the order given
        // by randomTempId, so each of those strings needs at least LearnZiCount entries.
        for (int k = 0; k < GlobalData.LearnZiCount; k++)
        {
            RightZiArrayNum.Add(word.Split('|')[randomTempId[k]]);
            RightIdArrayNum.Add(currentwordId.Split('|')[randomTempId[k]]);
            RightPYArrayNum.Add(pinyin.Split('|')[randomTempId[k]]);
        }
        // The layout must contain children Btn_Zi1 to Btn_Zi4. Their names are overwritten in
        // SetZi, so these lookups have to happen first.
        for (int i = 0; i < 4; i++)
        {

            gButtons.Add(contentPane.GetChild("Btn_Zi" + (i + 1)).asButton);

        }
        if (GlobalData.LearnZuId > 1)
        {
            // The tip image is hidden for any group id above 1, if the layout has one.
            if (contentPane.GetChild("Img_Tip") != null)
            {
                contentPane.GetChild("Img_Tip").visible = false;
            }
        }
        SetZi();
    }

    void SetZi()
    {
        // The counter is one-based, so the first of 5 questions shows "1/5".
        Text_Num.text = (currentZiNum + 1) + "/" + GlobalData.LearnZiCount;
        //随机配字集合
        List<string> tempRandomPeiChenList = new List<string>();
        List<string> tempRandomPeiChenIdList = new List<string>();
        List<string> tempRandomPeiChenPY = new List<string>();
        // Fresh copies of the distractor lists are made for every question, because picking
        // removes entries from them.
        for (int i = 0; i < randompeichenword.Split('|').Length; i++)
        {
            tempRandomPeiChenList.Add(randompeichenword.Split('|')[i]);
            tempRandomPeiChenIdList.Add(randompeichenwordId.Split('|')[i]);
            tempRandomPeiChenPY.Add(randompeichenpy.Split('|')[i]);
        }
        tempZiArray = new List<string>();
        tempIdArray = new List<string>();
        tempPYArray = new List<string>();

        UnityEngine.Random.Range(0, 4);
        // Slot 0 of the temp lists always holds the correct answer, and the shuffle below places
        // it on the screen.
        tempZiArray.Add(RightZiArrayNum[currentZiNum].ToString());
        tempIdArray.Add(RightIdArrayNum[currentZiNum].ToString());
        tempPYArray.Add(RightPYArrayNum[currentZiNum].ToString());

        // Adds three random distractors whose id differs from the correct id, removing each one so
        // none repeats. The loop only ends once three such entries are found, so the pool must
        // hold at least three with a different id.
        while (tempIdArray.Count < 4)
        {
            //随机到的配字所在集合的位置
            int id = UnityEngine.Random.Range(0, tempRandomPeiChenIdList.Count);
            if (RightIdArrayNum[currentZiNum] != tempRandomPeiChenIdList[id])//当前正确的字id与随机的字id对比
            {
                tempZiArray.Add(tempRandomPeiChenList[id]);
                tempIdArray.Add(tempRandomPeiChenIdList[id]);
                tempPYArray.Add(tempRandomPeiChenPY[id]);
                tempRandomPeiChenList.RemoveAt(id);
                tempRandomPeiChenIdList.RemoveAt(id);
                tempRandomPeiChenPY.RemoveAt(id);
            }
        }

        // randomTemp[i] is the entry shown in button slot i, so the slot that gets 0 is the one
        // holding the correct answer.
        List<int> randomTemp = GlobalData.RandonList(4);

        Text_Zi.text = "";
        for (int i = 0; i < 4; i++)
        {
            if (randomTemp[i] == 0)
            {
                rightNum = int.Parse(tempIdArray[0]);
                Debug.Log("当前的正确id:" + rightNum);
                // The prompt shows the correct character, and the buttons show pinyin only.
                Text_Zi.text = tempZiArray[0];
            }

            contentPane.GetChild("Text_Zi" + (i + 1)).asTextField.text = tempPYArray[randomTemp[i]];
            gButtons[i].onClick.Add(OnClick);
            // The entry's id is encoded in the button name, for example "Btn_Zi123". OnClick
            // strips the non-digits to recover 123.
            gButtons[i].name = "Btn_Zi" + tempIdArray[randomTemp[i]];
        }
        StartCoroutine(AddTVFarme());
    }
    /// <summary>
    /// Waits until the end of the frame before adding focus frames to the buttons and putting focus
    /// on the first choice.
    /// </summary>
    IEnumerator AddTVFarme()
    {
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < 4; i++)
        {
            AddFarme(gButtons[i], false, -10f, -20f);
        }
        AddFarme(contentPane.GetChild("Btn_Close"), false, 0f, 0f);
        AddFarme(contentPane.GetChild("Btn_Laba"), false, 0, -contentPane.GetChild("Btn_Laba").height / 4);
        ShowFarme(gButtons[0]);
    }
    void AddMp3(int id)
    {
        // Disposes any clip still playing before queuing the clip for this id, so only one
        // pronunciation sounds at a time.
        AudioManager.AudioManagerDispose();
        AudioManager.AddAudioEffectBAudio(loader.GetAudio("zi" + id));
        AudioManager.Play_AudioEffectBDic();
    }

    void OnClick(EventContext e)
    {
        // The button's name, which carries the entry id, is the only link back to the data behind
        // a click.
        string name = (e.sender as GObject).name;
        GButton btn = e.sender as GButton;
        switch (name)
        {
            case "Btn_Close":
                isReturnClick = true;
                CancelInvoke();
                AudioManager.AudioManagerDispose();
                Dispose(false);
                break;
            case "Btn_Laba":
                break;

        }

        // The first tap on a choice selects it and plays its audio, and tapping a different choice
        // moves the selection. Tapping the selected choice again grades it. Any other button while
        // a selection exists only clears the focus frames.
        if (currentBtn != null)
        {
            if (currentBtn != btn && name.Substring(0, 6) == "Btn_Zi")
            {
                currentBtn.selected = false;
                currentBtn = btn;
                // The regex removes every character that is not a digit or '.', so "Btn_Zi45"
                // becomes "45".
                int ZiIdIndex = int.Parse(System.Text.RegularExpressions.Regex.Replace(name, @"[^0-9.]+", ""));
                Debug.Log("ZiIdIndex:" + ZiIdIndex);
                AddMp3(ZiIdIndex);
            }
            else
            {
                RemoveAllFarme();
                if (name.Substring(0, 6) == "Btn_Zi")
                {
                    btnIndex = int.Parse(System.Text.RegularExpressions.Regex.Replace(name, @"[^0-9.]+", ""));

                    Debug.Log("点到的字id:" + btnIndex);
                    // Every graded tap counts toward totalCount, and only correct ones also count
                    // toward rightCount.
                    totalCount++;
                    if (btnIndex == rightNum)
                    {
                        rightCount++;
                        Debug.Log("选择正确");
                        // Turns the choice buttons off while the feedback animation plays, and
                        // SetMovieNormal turns them back on.
                        SetBtnEnable();
                        // The index advances before the animation, so SetMovieNormal already sees
                        // the next question or the end.
                        currentZiNum++;
                        MovieNormal.visible = false;

                        Com_Success.visible = true;
                        Trans_Success.Play(SetMovieNormal);
                        currentBtn.selected = false;
                        currentBtn = null;
                    }
                    else
                    {
                        // On a wrong answer currentZiNum does not change, so SetMovieNormal shows
                        // the same character again with newly drawn distractors and a new layout.
                        SetBtnEnable();
                        MovieNormal.visible = false;
                        Com_Fail.visible = true;
                        Trans_Fail.Play(SetMovieNormal);
                        currentBtn.selected = false;
                        currentBtn = null;
                    }
                }
            }
        }
        else
        {
            if (name.Substring(0, 6) == "Btn_Zi")
            {
                currentBtn = btn;
                int ZiIdIndex = int.Parse(System.Text.RegularExpressions.Regex.Replace(name, @"[^0-9.]+", ""));
                Debug.Log("ZiId:" + ZiIdIndex);
                AddMp3(ZiIdIndex);
            }
        }
    }
    /// <summary>
    /// Flips each button's touchable state instead of setting a value, so calls must come in pairs:
    /// one when grading and one in SetMovieNormal. The final correct answer gets only the first
    /// call, because SetMovieNormal returns early.
    /// </summary>
    void SetBtnEnable()
    {
        for (int i = 0; i < 4; i++)
        {
            if (gButtons[i].touchable)
            {
                gButtons[i].touchable = false;
            }
            else
            {
                gButtons[i].touchable = true;
            }

        }
    }
    void SetMovieNormal()
    {
        // After the last character the end-of-game popup is shown. Its confirm action is GameEnd,
        // and the buttons are left disabled.
        if (currentZiNum >= GlobalData.LearnZiCount)
        {
            GlobalData.popTip.Show("游戏通关", PopType.POPTYPE_CONFIRM, GameEnd, null, "", 3f);
            return;
        }
        SetBtnEnable();
        SetZi();

        Com_Success.visible = false;
        Com_Fail.visible = false;
        MovieNormal.visible = true;
    }
    /// <summary>
    /// Marks a normal finish before Dispose, because OnDestroy reads isNextClick to decide what
    /// opens next.
    /// </summary>
    void GameEnd()
    {
        CancelInvoke();
        AudioManager.AudioManagerDispose();
        isNextClick = true;
        Dispose(false);
    }
    public override void Update()
    {
        base.Update();
        LearnTime += Time.deltaTime;
    }
    public override void OnDisable()
    {
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
        // Closing early returns to the first screen found in order: ReserveWrongUI, then
        // DayTaskLearnDoneUI, then ZiLearnDoneUI, and otherwise MainUI with its background
        // restarted.
        if (isReturnClick)
        {
            if (GlobalData.Instance.GetComponent<ReserveWrongUI>() != null)
            {
                GlobalData.Instance.GetComponent<ReserveWrongUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<ReserveWrongUI>().contentPane.visible = true;
            }
            else
            {
                if (GlobalData.Instance.GetComponent<DayTaskLearnDoneUI>() != null)
                {
                    GlobalData.Instance.GetComponent<DayTaskLearnDoneUI>().ShowAllFarme();
                    GlobalData.Instance.GetComponent<DayTaskLearnDoneUI>().contentPane.visible = true;
                }
                else if (GlobalData.Instance.GetComponent<ZiLearnDoneUI>() != null)
                {
                    GlobalData.Instance.GetComponent<ZiLearnDoneUI>().ShowAllFarme();
                    GlobalData.Instance.GetComponent<ZiLearnDoneUI>().contentPane.visible = true;
                }
                else
                {
                    GlobalData.Instance.GetComponent<MainUI>().ShowAllFarme();
                    GlobalData.Instance.GetComponent<MainUI>().PlayBackGround();
                    GlobalData.Instance.GetComponent<MainUI>().contentPane.visible = true;
                }
            }
        }
        if (isNextClick)
        {
            // The result is truncated to an int, so 2 right out of 3 graded taps gives 66.
            game1Rate = (int)((rightCount / totalCount) * 100);
            if (GlobalData.Instance.GetComponent<ReserveWrongUI>() != null)
            {
                // In TV mode the next component is simply added. Otherwise, a load that is still
                // running is shown with its progress and the stage is added when it finishes. If
                // no load is running, the component is built at once from the preloaded loader.
                if (IsTv)
                {
                    GlobalData.Instance.gameObject.AddComponent<Game2>();
                }
                else {
                    if (SZPublicLoader.Game2Loader.GetIsRuning())
                    {
                        SZPublicLoader.Game2Loader.ShowProgress();
                        GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().Game2LoadAdd();
                    }
                    else
                    {
                        Game2 game2 = GlobalData.Instance.gameObject.AddComponent<Game2>();
                        game2.SetLoader(SZPublicLoader.Game2Loader);
                        game2.num = SZPublicLoader.game2Num;
                        game2.ShowUI();
                    }
                }

            }
            else
            {
                if (IsTv)
                {
                    GlobalData.Instance.gameObject.AddComponent<StoryLearnUI>();
                }
                else {
                    // Set before the story stage is created, so StoryLearnUI starts at step 5.
                    StoryLearnUI.step = 5;
                    if (SZPublicLoader.storyLearn3Load.GetIsRuning())
                    {
                        SZPublicLoader.storyLearn3Load.ShowProgress();
                        GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().StoryLearn3LoadAdd();

                    }
                    else
                    {
                        GlobalData.Instance.gameObject.AddComponent<StoryLearnUI>().ShowUI();
                    }
                }
            }
        }
    }
}
