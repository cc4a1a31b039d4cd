/*
 * Runs the third learning-step screen. It lists the lesson's characters with their pinyin and
 * plays each character's audio, then its pinyin pieces, then the character again. It moves to
 * another screen when a navigation button is pressed. On TV builds Awake queues every pinyin and
 * character clip for download and calls ShowUI when done; ShowUI builds the list, wires the
 * buttons to OnClick and starts the automatic read-through. Playback is a chain of completion
 * callbacks between AddMp3Auto and PinYinPlay (or AddMp3 and PinYinToucjPlay for one chosen
 * character), sharing the currentZiNum and num fields. Button handlers set a flag and dispose the
 * screen, and OnDestroy reads the flags to pick the next screen.
 */
using System.Collections;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

public class LearnSetup3 : FGUI
{
    /// <summary>
    /// Holds one pooled item per character, built by SetZi; the item at currentZiNum has its
    /// "Image" child shown as the playback highlight.
    /// </summary>
    private GList List_Com;


    /// <summary>
    /// Lesson characters separated by '|'; list item i shows the i-th piece.
    /// </summary>
    private string word;

    /// <summary>
    /// Character ids from WordId split on '|'; the audio key for character i is "zi" plus
    /// ziIdArray[i], the same key Awake uses when queuing downloads.
    /// </summary>
    private string[] ziIdArray;

    /// <summary>
    /// Index of the character being played or highlighted; the automatic chain advances it and
    /// resets it to 0 after the last character.
    /// </summary>
    private int currentZiNum;

    /// <summary>
    /// Set by Btn_ReadSelf; AddMp3Auto then plays at volume 0, so the highlight still steps through
    /// the characters at the clips' pace with no audible sound.
    /// </summary>
    private bool isSelf;

    /// <summary>
    /// Seconds spent on this screen, reset in ShowUI and increased each frame in Update.
    /// </summary>
    public static float LearnTime;
    
    
    /// <summary>
    /// Each navigation button sets one of these before Dispose; OnDestroy checks Last, then Next,
    /// then Return, and opens nothing if none is set.
    /// </summary>
    private bool isReturnClick;
    private bool isLastClick;
    private bool isNextClick;


    /// <summary>
    /// Index of the next pinyin clip within the current character's '|' list; reset to 0 before
    /// each chain and shared by both playback chains.
    /// </summary>
    private int num;
    public override void Awake()
    {
        if (!IsWeb)
        {
            AddGuiResByLocal("learnsetup");
            // Only TV builds download clips here and show the screen from the download callback;
            // on other builds nothing in this class calls ShowUI.
            if (IsTv)
            {
                
                ziIdArray = GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|');


                // Zipingyinc holds one '$' segment per character, each a '|' list of pinyin
                // pieces; every piece is queued with the piece itself as its key, which is what
                // the playback methods later pass to GetAudio. For example "a|b$c" queues a, b and
                // c.
                for (int i = 0; i < GlobalData.LearnJson["Data"]["Zipingyinc"].ValueAsString().Split('$').Length; i++)
                {
                    string str = GlobalData.LearnJson["Data"]["Zipingyinc"].ValueAsString().Split('$')[i];
                        for (int j = 0; j < str.Split('|').Length; j++)
                        {
                            loader.AddList(LoadFileType.Audio, GlobalData.PinYin(str.Split('|')[j]),str.Split('|')[j]);
                        }
                }

                for (int i = 0; i < ziIdArray.Length; i++)
                {
                    // int.Parse throws if an id is not numeric.
                    loader.AddList(LoadFileType.Audio, GlobalData.Zi(int.Parse(ziIdArray[i]),1), "zi" + ziIdArray[i]);
                }


                // ShowUI runs as the callback once the queued clips are downloaded.
                loader.StartDownAssetBundle(ShowUI, true);
            }
        }
    }

    public override void Start()
    {
    }

    public void ShowUI()
    {
        LoaderProgress.HidePro();
        LearnTime = 0;
        if (!GlobalData.IsReview)
        {
            // Records 3 as the reached step, except in review mode.
            PlayerPrefs.SetInt("LearnSetup",3);
        }
        ziIdArray = GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|');
        AddGuiToScreen("LearnSetup", "LearnSetup3");

        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Last").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Next").onClick.Add(OnClick);
        contentPane.GetChild("Btn_ReadAgain").onClick.Add(OnClick);
        contentPane.GetChild("Btn_ReadSelf").onClick.Add(OnClick);
        
        List_Com = contentPane.GetChild("List_Com").asList;
        // Returns any earlier items to the pool so SetZi starts from an empty list.
        List_Com.RemoveChildrenToPool();
        word = GlobalData.LearnJson["Data"]["Word"].ValueAsString();
        ziIdArray = GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|');
        SetZi();

        // Starts the automatic read-through at currentZiNum, which is 0 on a fresh component.
        AddMp3Auto();
        StartCoroutine(AddTVFarme());

        // Starts loading the screen that Btn_Next will open (Game0 when a ReserveWrongUI is
        // present, otherwise the story step), unless that loader is already running or this is a
        // TV build; OnDestroy uses the same component test.
        if (GlobalData.Instance.GetComponent<ReserveWrongUI>() != null)
        {
            if (!SZPublicLoader.Game0Loader.GetIsRuning()&&!IsTv)
            {
                GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().Game0Load();
            }
        }
        else
        {
            
            if (!SZPublicLoader.storyLearn1Load.GetIsRuning()&&!IsTv)
            {
                GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().StoryLearn1Load();
            }
        }
    }

    IEnumerator AddTVFarme()
    {
        // Waits for the end of the frame before reading the list items and their width.
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < List_Com.numChildren; i++)
        {
            // The third argument uses integer division before multiplying by the item width:
            // LearnZiCount 4 gives (6-3)/2 = 1 width, 1 gives 6/2 = 3 widths, and 2 gives 5/2 = 2
            // widths.
            AddFarme(List_Com.GetChildAt(i), true, (6-(GlobalData.LearnZiCount-1))/2*List_Com.GetChildAt(i).width);

        }
        AddFarme(contentPane.GetChild("Btn_Return"), false);
        AddFarme(contentPane.GetChild("Btn_Last"), false);
        AddFarme(contentPane.GetChild("Btn_Next"), false);
        AddFarme(contentPane.GetChild("Btn_ReadAgain"), false);
        AddFarme(contentPane.GetChild("Btn_ReadSelf"), false);

    }

    void SetZi()
    {

        // Expects Word and Zipingyint to have at least LearnZiCount '|' and '$' pieces; fewer
        // throws an index error.
        for (int i = 0; i < GlobalData.LearnZiCount; i++)
        {
            GComponent gObject = List_Com.AddItemFromPool().asCom;
            gObject.GetChild("Text_Zi").asTextField.text = word.Split('|')[i];
            string pinyinStr = GlobalData.LearnJson["Data"]["Zipingyint"].ValueAsString().Split('$')[i];

            gObject.GetChild("Text_Py").asTextField.text = "";
            // Pieces are joined with no separator, so "a|b" shows as "ab".
            for (int j = 0; j < pinyinStr.Split('|').Length; j++)
            {
                gObject.GetChild("Text_Py").asTextField.text +=pinyinStr.Split('|')[j];
            }

            // Pinyin text is shown only when PinDuSwitch is on, the same switch that decides
            // whether pinyin audio is played.
            if (!GlobalData.PinDuSwitch)
            {
                gObject.GetChild("Text_Py").visible = false;
            }
            else
            {
                gObject.GetChild("Text_Py").visible = true;
            }
            
            // OnClick drops the last character of this name to recognise a character item, and
            // parses that last character as the index.
            gObject.name = "Btn_Zi" + i;
            gObject.onClick.Add(OnClick);
        }
    }

    /// <summary>
    /// Plays one chosen character without advancing: first its clip, then either the same clip
    /// again (pinyin off) or every pinyin piece followed by the character via PinYinToucjPlay.
    /// Unlike AddMp3Auto, it leaves currentZiNum and the highlight alone and forces full volume.
    /// </summary>
    void AddMp3()
    {
        AudioManager.AudioManagerDispose();
        AudioManager._AudioSource_AudioEffectB.clip = null;
        AudioManager.Instance.CancelInvoke();
        AudioManager.AudioEffectVolumns = 1;
            
            
            string str = GlobalData.LearnJson["Data"]["Zipingyinc"].ValueAsString().Split('$')[currentZiNum];

            // Resets the piece index that PinYinToucjPlay reads.
            num = 0;
            AudioManager.PlayAudioEffectB(
                loader.GetAudio("zi" + ziIdArray[currentZiNum],false),
                () =>

                {
                    
                    //播放拼音

                   
                    
                    if (!GlobalData.PinDuSwitch)
                    {
                        AudioManager.AudioManagerDispose();
                        AudioManager.PlayAudioEffectB(
                            loader.GetAudio("zi" + ziIdArray[currentZiNum],false),
                            null, 0.5f);
                    }
                    else
                    {
                        PinYinToucjPlay();
                    }

                }, 0.5f);
        
    }

    /// <summary>
    /// Plays the piece at num, then calls itself from the completion callback until all pieces are
    /// done. After the last piece it plays the character once more with no callback, which ends the
    /// chain. For "a|b": a at num 0, b at num 1, num becomes 2, then the character.
    /// </summary>
    void PinYinToucjPlay()
    {
        ziIdArray = GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|');
        string str = GlobalData.LearnJson["Data"]["Zipingyinc"].ValueAsString().Split('$')[currentZiNum];
        
        Debug.Log(loader.GetAudio(str.Split('|')[num],false).length);
        AudioManager.PlayAudioEffectB(
            loader.GetAudio(str.Split('|')[num],false),
            () =>
            {
                num++;
                if (num < str.Split('|').Length)
                {
                    PinYinToucjPlay();
                }
                else
                {
                    AudioManager.AudioManagerDispose();
                    AudioManager.PlayAudioEffectB(
                        loader.GetAudio("zi" + ziIdArray[currentZiNum],false),
                        null, 0.5f);
                }
                
            }, 0.5f);
    }

    /// <summary>
    /// Starts one character of the automatic read-through: it shows the character's highlight,
    /// plays its clip, then hands over to PinYinPlay, which advances and calls back here for the
    /// next character.
    /// </summary>
    void AddMp3Auto()
    {
        AudioManager.AudioManagerDispose();

            List_Com.GetChildAt(currentZiNum).asCom.GetChild("Image").visible = true;

            ziIdArray = GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|');
            string str = GlobalData.LearnJson["Data"]["Zipingyinc"].ValueAsString().Split('$')[currentZiNum];

            //播放汉字
            AudioManager.AudioEffectVolumns = isSelf ? 0 : 1;
            num = 0;

            AudioManager.PlayAudioEffectB(
                loader.GetAudio("zi" + ziIdArray[currentZiNum],false),
                () =>

                {
                    //播放拼音
                    PinYinPlay();


                }, 0.5f);
        
    }

    /// <summary>
    /// With pinyin off it replays the character; with pinyin on it plays each piece in turn by
    /// recursing on num, then the character. Either way the final callback hides the highlight and
    /// advances currentZiNum. It then calls AddMp3Auto for the next character, or after the last
    /// one resets to 0 and stops. With two characters: char0, pieces0, char0, char1, pieces1,
    /// char1, then 2 &gt;= 2 resets the index to 0.
    /// </summary>
    void PinYinPlay()
    {
        ziIdArray = GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|');
        string str = GlobalData.LearnJson["Data"]["Zipingyinc"].ValueAsString().Split('$')[currentZiNum];
        if (!GlobalData.PinDuSwitch)
        {
            AudioManager.AudioManagerDispose();
            AudioManager.PlayAudioEffectB(
                loader.GetAudio("zi" + ziIdArray[currentZiNum],false),
                () =>
                {
                    
                    List_Com.GetChildAt(currentZiNum).asCom.GetChild("Image").visible = false;
                    
                    currentZiNum++;

                    if (currentZiNum >= GlobalData.LearnZiCount)
                    {
                        AudioManager.AudioManagerDispose();
                        currentZiNum = 0;
                    }
                    else
                    {
                        AddMp3Auto();
                    }
                    
                },
                0.5f);
        }
        else
        {
            AudioManager.PlayAudioEffectB(
                loader.GetAudio(str.Split('|')[num],false),
                () =>
                {

                    num++;
                    if (num < str.Split('|').Length)
                    {
                        PinYinPlay();
                    }
                    else
                    {
                        AudioManager.PlayAudioEffectB(
                            loader.GetAudio("zi" + ziIdArray[currentZiNum],false),
                            () =>
                            {
                                AudioManager.AudioManagerDispose();
                                
                                List_Com.GetChildAt(currentZiNum).asCom.GetChild("Image").visible = false;

                                currentZiNum++;

                                if (currentZiNum >= GlobalData.LearnZiCount)
                                {
                                    AudioManager.AudioManagerDispose();
                                    currentZiNum = 0;
                                }
                                else
                                {
                                    AddMp3Auto();
                                }
                                
                                
                            },
                            0.5f);
                    }
                }, 0.5f);
        }
    }


    void OnClick(EventContext e)
    {
        string n = (e.sender as GObject).name;			//button name
        Debug.Log(n);

        // Item names are "Btn_Zi" plus a digit; dropping the last character of a name such as
        // "Btn_Next" gives "Btn_Nex", which does not match, so buttons fall through to the switch.
        if (n.Substring(0,n.Length-1) == "Btn_Zi")
        {
            int num = int.Parse(n.Substring(n.Length-1,1));
            
            // Moves the highlight from the old item to the clicked one before replaying it.
            List_Com.GetChildAt(currentZiNum).asCom.GetChild("Image").visible = false;
            currentZiNum = num;
            List_Com.GetChildAt(currentZiNum).asCom.GetChild("Image").visible = true;

            isSelf = false;

            // Stops the running chain before starting another, since both chains share num and
            // currentZiNum.
            AudioManager.AudioManagerDispose();
            AudioManager._AudioSource_AudioEffectB.clip = null;
            AudioManager.Instance.CancelInvoke();
            AddMp3();
        }
        
        
        switch (n)
        {
            case "Btn_Return":
                // The flag is read in OnDestroy to choose what to show next; the same holds for
                // the other two navigation cases.
                isReturnClick = true;
                AudioManager.AudioManagerDispose();
                AudioManager._AudioSource_AudioEffectB.clip = null;
                AudioManager.Instance.CancelInvoke();
                Dispose(false);
                break;
            case "Btn_Last":
                isLastClick = true;
                AudioManager.AudioManagerDispose();
                AudioManager._AudioSource_AudioEffectB.clip = null;
                AudioManager.Instance.CancelInvoke();
                Dispose(false);
                break;
            case "Btn_Next":
                isNextClick = true;
                AudioManager.AudioManagerDispose();
                AudioManager._AudioSource_AudioEffectB.clip = null;
                AudioManager.Instance.CancelInvoke();
                Dispose(false);
                break;
            case "Btn_ReadAgain":
                
                AudioManager.AudioManagerDispose();
                AudioManager._AudioSource_AudioEffectB.clip = null;
                AudioManager.Instance.CancelInvoke();
                
                List_Com.GetChildAt(currentZiNum).asCom.GetChild("Image").visible = false;
                // Restarts the read-through from the first character with sound.
                currentZiNum = 0;
                isSelf = false;
                AddMp3Auto();
                
                break;
            case "Btn_ReadSelf":
                
                AudioManager.AudioManagerDispose();
                AudioManager._AudioSource_AudioEffectB.clip = null;
                AudioManager.Instance.CancelInvoke();
                
                List_Com.GetChildAt(currentZiNum).asCom.GetChild("Image").visible = false;
                currentZiNum = 0;
                // Same restart, but AddMp3Auto will play at volume 0.
                isSelf = true;
                AddMp3Auto();
                
                break;
        }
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

        // Last reopens LearnSetup2: on TV by adding the component, elsewhere by starting its
        // loader and either showing progress while it runs or showing the screen at once.
        if (isLastClick)
        {
            if (IsTv)
            {
                GlobalData.Instance.gameObject.AddComponent<LearnSetup2>();
            }
            else
            {
                GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().LearnSetup2Load();
                if (SZPublicLoader.learnSetup2Loader.GetIsRuning())
                {
                    SZPublicLoader.learnSetup2Loader.ShowProgress();
                    GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().LearnSetup2LoadAdd();
                }
                else
                {
                    GlobalData.Instance.gameObject.AddComponent<LearnSetup2>().ShowUI();
                }
            }
        }else if (isNextClick)
        {
            // Next uses the same test as ShowUI's preloading: Game0 when a ReserveWrongUI
            // component exists, otherwise StoryLearnUI at step 1. If the preload is still running,
            // its progress is shown instead.
            if (GlobalData.Instance.GetComponent<ReserveWrongUI>() != null)
            {
                if (IsTv)
                {
                    GlobalData.Instance.gameObject.AddComponent<Game0>();
                }
                else
                {
                    if (SZPublicLoader.Game0Loader.GetIsRuning())
                    {
                        SZPublicLoader.Game0Loader.ShowProgress();
                        GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().Game0LoadAdd();
                    }
                    else
                    {
                        Game0 game0 = GlobalData.Instance.gameObject.AddComponent<Game0>();
                        game0.SetLoader(SZPublicLoader.Game0Loader);
                        game0.num = SZPublicLoader.game0Num;
                        game0.ShowUI();
                    }
                }
            }
            else
            {
                if (IsTv)
                {
                    GlobalData.Instance.gameObject.AddComponent<StoryLearnUI>();
                }
                else
                {
                    StoryLearnUI.step = 1;
                    if (SZPublicLoader.storyLearn1Load.GetIsRuning())
                    {
                        SZPublicLoader.storyLearn1Load.ShowProgress();
                        GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().StoryLearn1LoadAdd();
                    }
                    else
                    {
                        GlobalData.Instance.gameObject.AddComponent<StoryLearnUI>().ShowUI();
                    }
                }
                
            }
        }else if (isReturnClick)
        {
            // Return reveals the first screen found among ReserveWrongUI, DayTaskLearnDoneUI and
            // ZiLearnDoneUI, otherwise MainUI, which also restarts its background.
            if (GlobalData.Instance.GetComponent<ReserveWrongUI>() != null)
            {
                GlobalData.Instance.GetComponent<ReserveWrongUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<ReserveWrongUI>().contentPane.visible = true;
            }else if (GlobalData.Instance.GetComponent<DayTaskLearnDoneUI>() != null)
            {
                GlobalData.Instance.GetComponent<DayTaskLearnDoneUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<DayTaskLearnDoneUI>().contentPane.visible = true;
                
            }else if (GlobalData.Instance.GetComponent<ZiLearnDoneUI>() != null)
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
}
