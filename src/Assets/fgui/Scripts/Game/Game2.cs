/*
 * Runs a four-choice character quiz for one lesson. On TV builds, Awake queues the lesson's UI
 * bundle and audio on the loader, and ShowUI runs once they are downloaded. ShowUI reads
 * GlobalData.LearnJson and builds parallel lists of the correct characters, ids and words. SetZi
 * lays out each round, and OnClick scores a choice and plays a transition whose callback,
 * SetMovieNormal, starts the next round or ends the game. OnDestroy reads the isReturnClick or
 * isNextClick flag to go back to the calling screen or open the result screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FairyGUI;
using LitJson;
using UnityEngine;


public class Game2 : FGUI
{
    /// <summary>
    /// Queued in Awake with each file name as its own loader key.
    /// </summary>
    List<string> m_RightMP3 = new List<string>()
    {
        "right11.mp3",
        "right12.mp3",
        "right13.mp3",
    };

    List<string> m_WrongMP3 = new List<string>()
    {
        "wrong10.mp3",
        "wrong11.mp3",
        "wrong12.mp3",
    };

    /// <summary>
    /// Declared here but never assigned in this class.
    /// </summary>
    GList List_Com;

    string word;
    /// <summary>
    /// Declared here but never assigned in this class.
    /// </summary>
    string randomword;

    /// <summary>
    /// Raw "|"-separated list of candidate characters for the answer buttons, read from the
    /// "Peichenzi" JSON field.
    /// </summary>
    string peichenword;
    string peichenwordId;

    /// <summary>
    /// The candidate characters joined again with "|" in the order from RandonList. It starts null
    /// and is built once in ShowUI with "+=", so a second ShowUI call would append to it.
    /// </summary>
    string randompeichenword;
    string randompeichenci;

    /// <summary>
    /// Ids matching randompeichenword position by position, so SetZi can compare a candidate's id
    /// with the correct id.
    /// </summary>
    string randompeichenwordId;

    /// <summary>
    /// Holds the "WordId" ids in Awake for loading audio, then ShowUI overwrites it with the
    /// "PeichenziId" ids.
    /// </summary>
    string[] ziIdArray;
    string[] PeiChenziIdArray;
    string[] RandomziIdArray;

    /// <summary>
    /// Index into the Right* lists of the word being asked. It only advances on a correct answer,
    /// so a wrong answer repeats the same word.
    /// </summary>
    int currentZiNum;

    bool isSelf;

    public int num;

    GObject MovieNormal;
    GMovieClip Movie_Fail;
    GMovieClip Movie_Success;

    Transition Trans_Success;
    Transition Trans_Fail;

    GComponent Com_Success;
    GComponent Com_Fail;

    GTextField Text_Num;

    string currentwordId;
    string ciyu;
    string randomciyu;

    /// <summary>
    /// RightZiArrayNum, RightIdArrayNum and RightCiArrayNum are parallel: entry n of each describes
    /// the nth word asked.
    /// </summary>
    List<string> RightZiArrayNum = new List<string>();
    List<string> RightIdArrayNum = new List<string>();
    List<string> RightCiArrayNum = new List<string>();

    /// <summary>
    /// Answer choices for the current round. Entry 0 is always the correct one before the buttons
    /// are shuffled.
    /// </summary>
    List<string> tempZiArray;
    List<string> tempIdArray;

    /// <summary>
    /// Button slot (0 to 3) that shows the correct answer this round, compared with the clicked
    /// Btn_Zi number minus one.
    /// </summary>
    int rightNum;

    /// <summary>
    /// Kept as float so that rightCount / totalCount gives a fraction in OnDestroy.
    /// </summary>
    float totalCount;
    float rightCount;

    /// <summary>
    /// Static so other screens can read it. ShowUI resets it to 0 and Update adds each frame's
    /// time.
    /// </summary>
    public static float LearnTime;
    public static int game2Rate;

    int learnDay;
    /// <summary>
    /// Set in ShowUI to the 1-based block of five lessons; the locals named learnDay shadow the
    /// field of that name.
    /// </summary>
    int group;

    GTextField Text_Tip1;
    GTextField Text_Tip2;

    GObject Image_1;
    GObject Image_2;

    GGroup Type1;//一字词
    GGroup Type2;//二字词
    GGroup Type3;//三字词

    /// <summary>
    /// Chosen in SetZi from the word's length (2, 3 or 4 characters gives 1, 2 or 3). OnClick uses
    /// it to know which tiles to uncover.
    /// </summary>
    int GroupType = 1;//1是一字词，2是二字词

    /// <summary>
    /// Exactly one of these is set just before Dispose, and OnDestroy branches on them; if neither
    /// is set, OnDestroy does nothing extra.
    /// </summary>
    bool isReturnClick;
    bool isNextClick;

    /// <summary>
    /// Base address for this game's bundles and sounds. The platform folder and the file name are
    /// appended to it.
    /// </summary>
    string gameSound = GlobalData.LibRemote + "ziciju/zi/game/";
    public override void Awake()
    {
        // All asset loading sits inside this check, so ShowUI is reached from this class only when
        // IsTv is true.
        if (IsTv)
        {
            // The lesson number comes from the review lesson or the JSON "ZuId", and a nonzero
            // TestLearnay overrides both.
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

            // Lessons are grouped in fives. For learnDay 7, group = ceil(7/5) = 2 and 7 - 5*(2-1)
            // = 2, so the bundle key is "2_2_3.unity3d". ShowUI repeats this calculation to fetch
            // the bundle by the same key.
            int group = (int)Mathf.Ceil(learnDay / (float)5);

            // Only the platform folder differs between branches (Android, Web or Ios), and all of
            // them use the same loader key. On any other platform no bundle is queued.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                loader.AddList(LoadFileType.AssetBundles, gameSound + "Android/learngame" + group + "_" + (learnDay - 5 * (group - 1)) + "_3.unity3d", group + "_" + (learnDay - 5 * (group - 1)) + "_3.unity3d");
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (IsWeb)
                {
                    loader.AddList(LoadFileType.AssetBundles, gameSound + "Web/learngame" + group + "_" + (learnDay - 5 * (group - 1)) + "_3.unity3d",
                   group + "_" + (learnDay - 5 * (group - 1)) + "_3.unity3d");
                }
                else
                {
                    loader.AddList(LoadFileType.AssetBundles, gameSound + "Android/learngame" + group + "_" + (learnDay - 5 * (group - 1)) + "_3.unity3d",
                    group + "_" + (learnDay - 5 * (group - 1)) + "_3.unity3d");
                }
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
            {
                loader.AddList(LoadFileType.AssetBundles, gameSound + "Ios/learngame" + group + "_" + (learnDay - 5 * (group - 1)) + "_3.unity3d", group + "_" + (learnDay - 5 * (group - 1)) + "_3.unity3d");
            }
            else if(Application.platform == RuntimePlatform.WebGLPlayer)
            {
                loader.AddList(LoadFileType.AssetBundles, gameSound + "Web/learngame" + group + "_" + (learnDay - 5 * (group - 1)) + "_3.unity3d", group + "_" + (learnDay - 5 * (group - 1)) + "_3.unity3d");
            }

            // One word audio per id, stored under "ci" + id; AddMp3 and Test look clips up with
            // that same key.
            ziIdArray = GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|');
            for (int i = 0; i < ziIdArray.Length; i++)
            {
                int id = int.Parse(ziIdArray[i]);
                loader.AddList(LoadFileType.Audio, GlobalData.Zi(id, 2), "ci" + id);
            }

            for (int i = 0; i < m_RightMP3.Count; i++)
            {
                loader.AddList(LoadFileType.Audio, gameSound + m_RightMP3[i], m_RightMP3[i]);
            }

            for (int i = 0; i < m_WrongMP3.Count; i++)
            {
                loader.AddList(LoadFileType.Audio, gameSound + m_WrongMP3[i], m_WrongMP3[i]);
            }

            // ShowUI runs as the completion callback, after every queued bundle and clip is
            // available.
            loader.StartDownAssetBundle(ShowUI, true);
        }
    }

    public override void Start()
    {
        
    }

    public void ShowUI()
    {
        LoaderProgress.HidePro();
        // The timer restarts each time the game screen is built.
        LearnTime = 0;
        if (!GlobalData.IsReview)
        {
            // Outside review mode this stores step 6 in PlayerPrefs under "LearnSetup".
            PlayerPrefs.SetInt("LearnSetup", 6);
        }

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

        group = (int)Mathf.Ceil(learnDay / (float)5);
        // The package must be added from the bundle before AddGuiToScreen can create the
        // "LearnGame" component from it.
        UIPackage.AddPackage(loader.GetAssetBundle(group + "_" + (learnDay - 5 * (group - 1)) + "_3.unity3d"));
        AddGuiToScreen("LearnGame" + group + "_" + (learnDay - 5 * (group - 1)) + "_3", "LearnGame");

        MovieNormal = contentPane.GetChild("Movie_Normal");
        Com_Success = contentPane.GetChild("Movie_Success1").asCom;
        Com_Fail = contentPane.GetChild("Movie_Fail1").asCom;

        // Transition "t0" on each movie component plays the success or fail animation; OnClick
        // passes SetMovieNormal as its completion callback.
        Trans_Fail = contentPane.GetChild("Movie_Fail1").asCom.GetTransition("t0");
        Trans_Success = contentPane.GetChild("Movie_Success1").asCom.GetTransition("t0");

        Text_Tip1 = contentPane.GetChild("Text_Tip1").asTextField;
        Text_Tip2 = contentPane.GetChild("Text_Tip2").asTextField;

        Image_1 = contentPane.GetChild("Image_1");
        Image_2 = contentPane.GetChild("Image_2");

        Text_Num = contentPane.GetChild("Text_Num").asTextField;

        Type1 = contentPane.GetChild("Type1").asGroup;
        Type2 = contentPane.GetChild("Type2").asGroup;
        Type3 = contentPane.GetChild("Type3").asGroup;

        contentPane.GetChild("Btn_Close").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Laba").onClick.Add(OnClick);

        peichenword = GlobalData.LearnJson["Data"]["Peichenzi"].ValueAsString();
        word = GlobalData.LearnJson["Data"]["Word"].ValueAsString();
        // Replaces the WordId ids stored in Awake.
        ziIdArray = GlobalData.LearnJson["Data"]["PeichenziId"].ValueAsString().Split('|');
        currentwordId = GlobalData.LearnJson["Data"]["WordId"].ValueAsString();

        peichenwordId = GlobalData.LearnJson["Data"]["PeichenziId"].ValueAsString();
        PeiChenziIdArray = GlobalData.LearnJson["Data"]["PeichenziId"].ValueAsString().Split('|');
        ciyu = GlobalData.LearnJson["Data"]["Ciyu"].ValueAsString();

        // indexArray orders which lesson words are asked; peichenvIndexArray orders the candidate
        // characters. Each is used only as positions into its own "|" list.
        List<int> indexArray = GlobalData.RandonList(GlobalData.LearnZiCount);
        List<int> peichenvIndexArray = GlobalData.RandonList(peichenword.Split('|').Length);

        // Each pass writes one candidate and adds a "|" after every entry but the last. For three
        // candidates in the order [2,0,1], this gives "c2|c0|c1".
        RandomziIdArray = new string[PeiChenziIdArray.Length];
        for (int i = 0; i < PeiChenziIdArray.Length; i++)
        {
            RandomziIdArray[i] = PeiChenziIdArray[peichenvIndexArray[i]];
            if (i < PeiChenziIdArray.Length - 1)
            {
                randompeichenword += peichenword.Split('|')[peichenvIndexArray[i]] + "|";
                randompeichenwordId += peichenwordId.Split('|')[peichenvIndexArray[i]] + "|";
            }
            else
            {
                randompeichenword += peichenword.Split('|')[peichenvIndexArray[i]];
                randompeichenwordId += peichenwordId.Split('|')[peichenvIndexArray[i]];
            }
        }

        // Takes the character, id and word at the same JSON position, so the three lists stay
        // aligned for each currentZiNum.
        for (int i = 0; i < GlobalData.LearnZiCount; i++)
        {
            RightZiArrayNum.Add(word.Split('|')[indexArray[i]]);
            RightIdArrayNum.Add(currentwordId.Split('|')[indexArray[i]]);
            RightCiArrayNum.Add(ciyu.Split('|')[indexArray[i]]);
        }

        for (int i = 1; i < 5; i++)
        {
            contentPane.GetChild("Btn_Zi" + i).asButton.onClick.Add(OnClick);
        }


        // Starts the first round once every list and widget is cached.
        SetZi();
    }


    void Test()
    {
        AudioManager.PlayAudioEffectA(loader.GetAudio("ci" + RightIdArrayNum[currentZiNum]));
    }
    void SetZi()
    {

        // Clears the two-character layout's hint state before the layout for this word is chosen
        // below.
        Image_1.visible = false;
        Image_2.visible = false;

        Text_Tip1.text = "";
        Text_Tip2.text = "";

        // The counter is 1-based for display, e.g. currentZiNum 0 of 5 shows "1/5".
        Text_Num.text = (currentZiNum + 1) + "/" + GlobalData.LearnZiCount;
        // Fresh copies of the candidates are made each round, because picks are removed from them
        // below.
        var tempArray = new List<string>();
        var tempIdList = new List<string>();
        for (int i = 0; i < randompeichenword.Split('|').Length; i++)
        {
            tempArray.Add(randompeichenword.Split('|')[i]);
            tempIdList.Add(randompeichenwordId.Split('|')[i]);
        }
        tempZiArray = new List<string>();
        tempIdArray = new List<string>();

        UnityEngine.Random.Range(0, 4);

        // The correct answer is put first, and the loop adds three different candidates by id.
        tempZiArray.Add(RightZiArrayNum[currentZiNum] + "");
        tempIdArray.Add(RightIdArrayNum[currentZiNum] + "");
        // Each pick is removed from the pool, so no candidate repeats. A pool entry whose id
        // equals the correct id is skipped but left in place. The pool therefore needs at least
        // three entries with other ids, or this loop never exits.
        while (tempIdArray.Count < 4)
        {
            int secondRandom = UnityEngine.Random.Range(0, tempIdList.Count);

            if (RightIdArrayNum[currentZiNum] != tempIdList[secondRandom])
            {
                tempZiArray.Add(tempArray[secondRandom]);
                tempIdArray.Add(tempIdList[secondRandom]);
                tempArray.RemoveAt(secondRandom);
                tempIdList.RemoveAt(secondRandom);
            }
        }

        //随机
        List<int> index = GlobalData.RandonList(4);

        // Slot i shows tempZiArray[index[i]], so the slot that gets index 0 holds the correct
        // answer. For index [2,0,3,1], rightNum is 1, and Btn_Zi2 is correct.
        for (int i = 0; i < 4; i++)
        {
            if (index[i] == 0)
            {
                rightNum = i;
            }
            contentPane.GetChild("Text_Zi" + (i + 1)).asTextField.text = tempZiArray[index[i]];
            contentPane.GetChild("Btn_Zi" + (i + 1)).onClick.Add(OnClick);
        }

        // Finds the current word's position in the full "Ciyu" list. "Word" at that same position
        // is the learned character, and it decides which tile is covered.
        for (int i = 0; i < GlobalData.LearnZiCount; i++)
        {
            Debug.Log("正确的词:" + RightCiArrayNum[currentZiNum]);
            if (RightCiArrayNum[currentZiNum] == GlobalData.LearnJson["Data"]["Ciyu"].ValueAsString().Split('|')[i])
            {
                // For two-character words, Image_1 covers the first character when it is the
                // learned one. Otherwise Image_2 covers the second character, without checking
                // that it matches.
                if (RightCiArrayNum[currentZiNum].Length == 2)
                {
                    //一字词
                    GroupType = 1;
                    Type1.visible = true;
                    Type2.visible = false;
                    Type3.visible = false;

                    // Showing the image and hiding its text covers the learned character; OnClick
                    // later reverses this to reveal the whole word.
                    if (GlobalData.LearnJson["Data"]["Word"].ValueAsString().Split('|')[i] == RightCiArrayNum[currentZiNum].ToCharArray()[0] + "")
                    {
                        Image_1.visible = true;
                        Text_Tip1.visible = false;
                    }
                    else
                    {
                        Image_2.visible = true;
                        Text_Tip2.visible = false;
                    }

                    // Both texts are filled even when one is hidden, so the word is complete when
                    // it is revealed.
                    Text_Tip1.text = RightCiArrayNum[currentZiNum].ToCharArray()[0] + "";
                    Text_Tip2.text = RightCiArrayNum[currentZiNum].ToCharArray()[1] + "";
                    break;
                }
                else if (RightCiArrayNum[currentZiNum].Length == 3)
                {
                    GroupType = 2;
                    Type1.visible = false;
                    Type2.visible = true;
                    Type3.visible = false;

                    if (GlobalData.LearnJson["Data"]["Word"].ValueAsString().Split('|')[i] == RightCiArrayNum[currentZiNum].ToCharArray()[0] + "")
                    {
                        contentPane.GetChild("Image2_1").visible = true;
                        contentPane.GetChild("Image2_2").visible = false;
                        contentPane.GetChild("Image2_3").visible = false;

                        contentPane.GetChild("Text2_Tip1").visible = false;
                        contentPane.GetChild("Text2_Tip2").visible = true;
                        contentPane.GetChild("Text2_Tip3").visible = true;

                    }
                    else if (GlobalData.LearnJson["Data"]["Word"].ValueAsString().Split('|')[i] == RightCiArrayNum[currentZiNum].ToCharArray()[1] + "")
                    {
                        contentPane.GetChild("Image2_1").visible = false;
                        contentPane.GetChild("Image2_2").visible = true;
                        contentPane.GetChild("Image2_3").visible = false;

                        contentPane.GetChild("Text2_Tip1").visible = true;
                        contentPane.GetChild("Text2_Tip2").visible = false;
                        contentPane.GetChild("Text2_Tip3").visible = true;

                    }
                    else if (GlobalData.LearnJson["Data"]["Word"].ValueAsString().Split('|')[i] == RightCiArrayNum[currentZiNum].ToCharArray()[2] + "")
                    {
                        contentPane.GetChild("Image2_1").visible = false;
                        contentPane.GetChild("Image2_2").visible = false;
                        contentPane.GetChild("Image2_3").visible = true;

                        contentPane.GetChild("Text2_Tip1").visible = true;
                        contentPane.GetChild("Text2_Tip2").visible = true;
                        contentPane.GetChild("Text2_Tip3").visible = false;
                    }

                    contentPane.GetChild("Text2_Tip1").asTextField.text = RightCiArrayNum[currentZiNum].ToCharArray()[0] + "";
                    contentPane.GetChild("Text2_Tip2").asTextField.text = RightCiArrayNum[currentZiNum].ToCharArray()[1] + "";
                    contentPane.GetChild("Text2_Tip3").asTextField.text = RightCiArrayNum[currentZiNum].ToCharArray()[2] + "";
                    break;
                }
                else if(RightCiArrayNum[currentZiNum].Length == 4)
                {
                    GroupType = 3;
                    Type1.visible = false;
                    Type2.visible = false;
                    Type3.visible = true;

                    if (GlobalData.LearnJson["Data"]["Word"].ValueAsString().Split('|')[i] == RightCiArrayNum[currentZiNum].ToCharArray()[0] + "")
                    {
                        contentPane.GetChild("Image3_1").visible = true;
                        contentPane.GetChild("Image3_2").visible = false;
                        contentPane.GetChild("Image3_3").visible = false;
                        contentPane.GetChild("Image3_4").visible = false;

                        contentPane.GetChild("Text3_Tip1").visible = false;
                        contentPane.GetChild("Text3_Tip2").visible = true;
                        contentPane.GetChild("Text3_Tip3").visible = true;
                        contentPane.GetChild("Text3_Tip4").visible = true;
                    }
                    else if (GlobalData.LearnJson["Data"]["Word"].ValueAsString().Split('|')[i] == RightCiArrayNum[currentZiNum].ToCharArray()[1] + "")
                    {
                        contentPane.GetChild("Image3_1").visible = false;
                        contentPane.GetChild("Image3_2").visible = true;
                        contentPane.GetChild("Image3_3").visible = false;
                        contentPane.GetChild("Image3_4").visible = false;

                        contentPane.GetChild("Text3_Tip1").visible = true;
                        contentPane.GetChild("Text3_Tip2").visible = false;
                        contentPane.GetChild("Text3_Tip3").visible = true;
                        contentPane.GetChild("Text3_Tip4").visible = true;
                    }
                    else if (GlobalData.LearnJson["Data"]["Word"].ValueAsString().Split('|')[i] == RightCiArrayNum[currentZiNum].ToCharArray()[2] + "")
                    {
                        contentPane.GetChild("Image3_1").visible = false;
                        contentPane.GetChild("Image3_2").visible = false;
                        contentPane.GetChild("Image3_3").visible = true;
                        contentPane.GetChild("Image3_4").visible = false;

                        contentPane.GetChild("Text3_Tip1").visible = true;
                        contentPane.GetChild("Text3_Tip2").visible = true;
                        contentPane.GetChild("Text3_Tip3").visible = false;
                        contentPane.GetChild("Text3_Tip4").visible = true;
                    }
                    else if (GlobalData.LearnJson["Data"]["Word"].ValueAsString().Split('|')[i] == RightCiArrayNum[currentZiNum].ToCharArray()[3] + "")
                    {
                        contentPane.GetChild("Image3_1").visible = false;
                        contentPane.GetChild("Image3_2").visible = false;
                        contentPane.GetChild("Image3_3").visible = false;
                        contentPane.GetChild("Image3_4").visible = true;

                        contentPane.GetChild("Text3_Tip1").visible = true;
                        contentPane.GetChild("Text3_Tip2").visible = true;
                        contentPane.GetChild("Text3_Tip3").visible = true;
                        contentPane.GetChild("Text3_Tip4").visible = false;
                    }

                    contentPane.GetChild("Text3_Tip1").asTextField.text = RightCiArrayNum[currentZiNum].ToCharArray()[0] + "";
                    contentPane.GetChild("Text3_Tip2").asTextField.text = RightCiArrayNum[currentZiNum].ToCharArray()[1] + "";
                    contentPane.GetChild("Text3_Tip3").asTextField.text = RightCiArrayNum[currentZiNum].ToCharArray()[2] + "";
                    contentPane.GetChild("Text3_Tip4").asTextField.text = RightCiArrayNum[currentZiNum].ToCharArray()[3] + "";
                    break;
                }
            }
        }
        
        // Plays the audio of the word just laid out.
        AddMp3();
        // The tip image is hidden for any lesson past the first, and only if the package has an
        // "Img_Tip" child.
        if (GlobalData.LearnZuId > 1 && contentPane.GetChild("Img_Tip") != null)
        {
            contentPane.GetChild("Img_Tip").visible = false;
        }
        // The focus frames are attached a frame later, inside the coroutine.
        StartCoroutine(AddTVFarme());
    }

    IEnumerator AddTVFarme()
    {
        // Waits until the end of the current frame before adding the frames.
        yield return new WaitForEndOfFrame();
        AddFarme(contentPane.GetChild("Btn_Close"));
        // The speaker button's frame is shifted up by a quarter of its height, and each answer
        // button's frame by -30, -20.
        AddFarme(contentPane.GetChild("Btn_Laba"), false, 0, -contentPane.GetChild("Btn_Laba").height / 4);
        for (int i = 1; i < 5; i++)
        {
            AddFarme(contentPane.GetChild("Btn_Zi" + i), false, -30, -20);
        }
        // Focus starts on the first answer button each round.
        ShowFarme(contentPane.GetChild("Btn_Zi1"));
    }

    void AddMp3()
    {
        // Clears earlier clips so the replay button and each new round play only the current word.
        AudioManager.AudioManagerDispose();
        AudioManager.AddAudioEffectBAudio(loader.GetAudio("ci" + RightIdArrayNum[currentZiNum]));
        AudioManager.Play_AudioEffectBDic();
    }
    /// <summary>
    /// Flips touchable on all four answer buttons rather than setting it. It must run in pairs:
    /// OnClick disables the buttons and SetMovieNormal enables them again. On the last word,
    /// SetMovieNormal returns before its call, so the buttons stay disabled.
    /// </summary>
    void SetBtnEnable()
    {
        for (int i = 0; i < 4; i++)
        {
            if (contentPane.GetChild("Btn_Zi" + (i + 1)).touchable == false)
            {
                contentPane.GetChild("Btn_Zi" + (i + 1)).touchable = true;
            }
            else
            {
                contentPane.GetChild("Btn_Zi" + (i + 1)).touchable = false;
            }
        }
    }
    /// <summary>
    /// Handles the answer buttons, close and replay. Answer buttons are recognised by the name
    /// prefix "Btn_Zi" plus one trailing digit.
    /// </summary>
    void OnClick(EventContext e)
    {

        string name = (e.sender as GObject).name;
        Debug.Log(name);
        if (name.Substring(0, name.Length - 1) == "Btn_Zi")
        {
            // The digit is 1 to 4, while rightNum is 0 to 3, hence the minus one in the
            // comparison.
            int optionnum = int.Parse(name.Substring(name.Length - 1, 1));
            RemoveAllFarme();
            // Every answer counts, but only correct ones advance currentZiNum. A wrong answer
            // reshuffles the same word in the next SetZi.
            totalCount++;
            if (optionnum-1 == rightNum )
            {
                // The buttons stay locked while the transition plays, so a second click cannot be
                // scored for this round.
                SetBtnEnable();
                Debug.Log("选择正确");
                rightCount++;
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

            // Uncovers the whole word for the layout in use, whether the answer was right or
            // wrong.
            if(GroupType == 1)
            {
                Image_1.visible = false;
                Image_2.visible = false;

                Text_Tip1.visible = true;
                Text_Tip2.visible = true;
            }
            else if(GroupType == 2)
            {
                contentPane.GetChild("Image2_1").visible = false;
                contentPane.GetChild("Image2_2").visible = false;
                contentPane.GetChild("Image2_3").visible = false;

                contentPane.GetChild("Text2_Tip1").visible = true;
                contentPane.GetChild("Text2_Tip2").visible = true;
                contentPane.GetChild("Text2_Tip3").visible = true;
            }
            else
            {
                contentPane.GetChild("Image3_1").visible = false;
                contentPane.GetChild("Image3_2").visible = false;
                contentPane.GetChild("Image3_3").visible = false;
                contentPane.GetChild("Image3_4").visible = false;

                contentPane.GetChild("Text3_Tip1").visible = true;
                contentPane.GetChild("Text3_Tip2").visible = true;
                contentPane.GetChild("Text3_Tip3").visible = true;
                contentPane.GetChild("Text3_Tip4").visible = true;
            }


        }
        else if(name == "Btn_Close")
        {
            // Setting isReturnClick before Dispose makes OnDestroy restore the screen that opened
            // the game.
            CancelInvoke();
            AudioManager.AudioManagerDispose();
            isReturnClick = true;
            Dispose(false);
        }
        else if (name == "Btn_Laba")
        {
            // Replays the current word's audio.
            AddMp3();
        }
    }

    /// <summary>
    /// Runs when the success or fail transition finishes.
    /// </summary>
    void SetMovieNormal()
    {
        // currentZiNum reaches LearnZiCount only after each word has been answered correctly once.
        if(currentZiNum >= GlobalData.LearnZiCount)
        {
            // GameEnd runs when the player confirms the completion message.
            GlobalData.popTip.Show("游戏通关", PopType.POPTYPE_CONFIRM, GameEnd, null, "", 3f);
            return;
        }

        // Re-enables the buttons that OnClick locked, then builds the next round.
        SetBtnEnable();
        SetZi();
        Com_Success.visible = false;
        Com_Fail.visible = false;
        MovieNormal.visible = true;
    }

    void GameEnd()
    {
        // In review mode the words are first passed to XmlCommand.RemoveCuoZi with the loader. A
        // progress overlay sized to the screen covers it until the loader's callback runs.
        if (GlobalData.IsReview)
        {
            GComponent loaderCom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
            loaderCom.width = contentPane.width;
            loaderCom.height = contentPane.height;
            contentPane.AddChild(loaderCom);
            XmlCommand.RemoveCuoZi(GlobalData.LearnJson["Data"]["WordId"].ValueAsString(), loader);
            loader.StartDownAssetBundle(() => {
                loaderCom.Dispose();
                RemoveAllFarme();
                // The screen is disposed only after the review message is confirmed, with
                // isNextClick set so that OnDestroy rebuilds the review screen.
                GlobalData.popTip.Show("小朋友，恭喜你完成了错字复习！", PopType.POPTYPE_CONFIRM, () => {
                    CancelInvoke();
                    AudioManager.AudioManagerDispose();
                    isNextClick = true;
                    this.Dispose(false);
                }, null, "", 3f);
            }, false);

        }
        else
        {
            // Outside review mode the game closes at once, and OnDestroy opens the result screen.
            CancelInvoke();
            AudioManager.AudioManagerDispose();
            isNextClick = true;
            this.Dispose(false);
        }
    }

    public override void Update()
    {
        base.Update();
        // Adds real frame time to the static timer each frame while the game is alive.
        LearnTime += Time.deltaTime;
    }

    public override void OnDisable()
    {

    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // The first of the existing screens, in this order, is made visible again with its focus
        // frames restored. MainUI is used when none of the others exists, and it also restarts its
        // background sound.
        if (isReturnClick)
        {
            if (GlobalData.Instance.GetComponent<ReserveWrongUI>() != null)
            {
                GlobalData.Instance.GetComponent<ReserveWrongUI>().ShowAllFarme();//恢复返回前的焦点
                GlobalData.Instance.GetComponent<ReserveWrongUI>().contentPane.visible = true;
            }
            else if (GlobalData.Instance.GetComponent<DayTaskLearnDoneUI>() != null)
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
        else if (isNextClick)
        {
            // Review mode disposes the current ReserveWrongUI and adds a new one.
            if (GlobalData.IsReview)
            {
                GlobalData.Instance.GetComponent<ReserveWrongUI>().Dispose(false);
                GlobalData.Instance.gameObject.AddComponent<ReserveWrongUI>();
            }
            else
            {
                // The percentage is truncated by the int cast, e.g. 5 right out of 8 tries gives
                // 62.5, stored as 62.
                game2Rate = (int)((rightCount / totalCount) * 100);
                GlobalData.Instance.gameObject.AddComponent<LearnResult>();
            }
        }
    }
}
