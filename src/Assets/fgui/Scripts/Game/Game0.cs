/*
 * A listen-and-pick character quiz. For each character in the current lesson it plays that
 * character's audio and shows its pinyin. It then offers four buttons: one holds the correct
 * character and three hold distractors taken from the paired-character list. On TV builds, Awake
 * queues the group's UI bundle and the audio, then calls ShowUI once loading ends. ShowUI reads
 * the lesson from GlobalData.LearnJson, shuffles it, builds the screen and starts the first round
 * through SetZi. Each click plays a success or fail transition whose callback, SetMovieNormal,
 * sets up the next round or the completion popup; OnDestroy then routes back or forward depending
 * on which flag was set.
 */
using UnityEngine;
using FairyGUI;
using System.Collections;
using System.Collections.Generic;

public class Game0 : FGUI
{
    /// <summary>
    /// Feedback clip file names; Awake appends each to gameSound and queues it as audio keyed by
    /// the bare file name.
    /// </summary>
    private List<string> m_RightMP3=new List<string>(){"right11.mp3","right12.mp3","right13.mp3"};

    private List<string> m_WrongMP3=new List<string>(){"wrong10.mp3","wrong11.mp3","wrong12.mp3"};

    private GList List_Com;               //词组列表
    private string word;                  //游戏的字
    private string peichenword;           //配对的字
    private string peichenwordId;
    private string randomword;
    private string randompeichenword;
    private string randompeichenwordId;
    /// <summary>
    /// Character ids split from "WordId" on '|'; Awake queues one audio clip per id under the key
    /// "zi"+id, which AddMp3 later fetches.
    /// </summary>
    private string[] ziIdArray;
    private string[] PeiChenziIdArray;
    /// <summary>
    /// Filled in ShowUI with PeiChenziIdArray in the shuffled order given by nums2.
    /// </summary>
    private string[] RandomziIdArray;
    private int currentZiNum;                //当前学习第几个字
    private bool isSelf;                  //是否自交
    public int num;                       //行动力  
    private GObject MovieNormal;             //正常
    private GMovieClip Movie_Fail;
    private GMovieClip Movie_Success;
    private Transition Trans_Success;
    private Transition Trans_Fail;
    private GComponent Com_Success;
    private GComponent Com_Fail;
    private GTextField Text_PinYin;   //拼音
    private GTextField Text_Num;      //个数

    private string currentwordId;         //游戏字的Id
    private string pinyin;

    /// <summary>
    /// The three lists are parallel and in shuffled order: index i in each refers to the same
    /// character, and currentZiNum selects the current one.
    /// </summary>
    private List<string> RightZiArrayNum=new List<string>();  //正确是的字数组
    private List<string> RightIdArrayNum=new List<string>();  //正确的字的ID 
    private List<string> RightPYArrayNum=new List<string>();  //正确的字的拼音

    private List<string> tempZiArray;       //临时字数组(总数)
    private List<string> tempIdArray;       //临时id数组(总数)

    /// <summary>
    /// Zero-based button position (Btn_Zi1 is 0) that holds the correct character in the current
    /// round.
    /// </summary>
    private int rightNum;                 //正确的答案

    /// <summary>
    /// totalCount grows on every character-button click, right or wrong; rightCount grows only on
    /// correct ones. They are floats so OnDestroy divides without truncation, e.g. 4 right of 5
    /// clicks gives 0.8*100 = 80.
    /// </summary>
    private float totalCount;
    private float rightCount;
    /// <summary>
    /// Reset to zero in ShowUI and increased by the frame time in every Update, so it measures time
    /// since the screen was shown.
    /// </summary>
    public static float LearnTime;  //学习使用时间
    public static int game0Rate;    //整块游戏正确率

    private int learnDay;          //一起学了几天
    private int group;             //组 
    private bool isClick;          //可以点击的
    private bool isReturnClick;    //返回上个页面的点击
    private bool isNextClick;      //进入下一个页面的点击

    string gameSound=GlobalData.LibRemote+"ziciju/zi/game/";
    public override void Awake()
    {
        // Only TV builds preload assets here; on other builds Awake queues nothing.
        if (IsTv)
        {
            ziIdArray=GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|');
            int zu=1;
            if(GlobalData.IsReview)
            {
                zu=GlobalData.LearnZuId;
            }
            else
            {
                zu=GlobalData.LearnJson["Data"]["ZuId"].ValueAsInt();
            }
            if(GlobalData.TestLearnay!=0)
            {
                zu=GlobalData.TestLearnay;
            }
            // Lessons come in groups of five: zu 1-5 gives n=1, 6-10 gives n=2. For zu=7,
            // n=ceil(1.4)=2 and zu-5*(n-1)=2, so the bundle is "learngame2_2_1.unity3d" under key
            // "2_2_1.unity3d", the same key ShowUI passes to loader.GetAssetBundle.
            int n=(int)Mathf.Ceil(zu/5.0f);
            // The platform picks the bundle folder: Windows editor/player and non-web Android use
            // Android, web Android and WebGL use Web, iOS and the macOS editor use Ios; any other
            // platform queues no bundle.
            if(Application.platform==RuntimePlatform.WindowsEditor)
            {
                loader.AddList(LoadFileType.AssetBundles,gameSound+"Android/learngame"+n+"_"+(zu-5*(n-1))+"_1.unity3d",n+"_"+(zu-5*(n-1))+"_1.unity3d");
            }
            else if(Application.platform==RuntimePlatform.WindowsPlayer)
            {
                loader.AddList(LoadFileType.AssetBundles,gameSound+"Android/learngame"+n+"_"+(zu-5*(n-1))+"_1.unity3d",n+"_"+(zu-5*(n-1))+"_1.unity3d");
            }
			else if(Application.platform==RuntimePlatform.Android)
            {
                if(IsWeb)
                {
                    loader.AddList(LoadFileType.AssetBundles,gameSound+"Web/learngame"+n+"_"+(zu-5*(n-1))+"_1.unity3d",n+"_"+(zu-5*(n-1))+"_1.unity3d");
                }
                else
                {
                    loader.AddList(LoadFileType.AssetBundles,gameSound+"Android/learngame"+n+"_"+(zu-5*(n-1))+"_1.unity3d",n+"_"+(zu-5*(n-1))+"_1.unity3d");
                }
            }
			else if(Application.platform==RuntimePlatform.IPhonePlayer||Application.platform==RuntimePlatform.OSXEditor)
            {
                loader.AddList(LoadFileType.AssetBundles,gameSound+"Ios/learngame"+n+"_"+(zu-5*(n-1))+"_1.unity3d",n+"_"+(zu-5*(n-1))+"_1.unity3d");
            }
            else if(Application.platform==RuntimePlatform.WebGLPlayer)
            {
                loader.AddList(LoadFileType.AssetBundles,gameSound+"Web/learngame"+n+"_"+(zu-5*(n-1))+"_1.unity3d",n+"_"+(zu-5*(n-1))+"_1.unity3d");
            }
            for(int i=0;i<ziIdArray.Length;i++)
            {
                // Each character's clip comes from the path GlobalData.Zi returns for its id;
                // int.Parse throws if an id is not numeric.
                loader.AddList(LoadFileType.Audio,GlobalData.Zi(int.Parse(ziIdArray[i]),1), "zi"+ziIdArray[i]);
            }
            foreach(var mp3 in m_RightMP3)
            {
                loader.AddList(LoadFileType.Audio,gameSound+mp3,mp3);
            }
            foreach(var mp3 in m_WrongMP3)
            {
                loader.AddList(LoadFileType.Audio,gameSound+mp3,mp3);
            }
            // ShowUI is passed as the completion callback, so it runs only after everything queued
            // above has loaded.
            loader.StartDownAssetBundle(ShowUI,true);
        }

    }
    public override void Start()
    {
    }

    /// <summary>
    /// Outside TV builds it first starts a background load of the step OnDestroy will open next:
    /// Game1 when a ReserveWrongUI exists, otherwise the story step unless that load is already
    /// running.
    /// </summary>
    public void ShowUI()
    {
        LoaderProgress.HidePro();
        if(GlobalData.Instance.GetComponent<ReserveWrongUI>()!=null)
        {
            if(!IsTv)
            {
                GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().Game1Load();
            }
        }
        else
        {
            //故事结合1
            if(!SZPublicLoader.storyLearn2Load.GetIsRuning()&&!IsTv)
            {
                GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().StoryLearn2Load(null);
            }
        }
        LearnTime=0;
        if(!GlobalData.IsReview)
        {
            // Progress step 4 is saved only for normal learning, not for review.
            PlayerPrefs.SetInt("LearnSetup",4);
        }
        ziIdArray=GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|');
        PeiChenziIdArray=GlobalData.LearnJson["Data"]["PeichenziId"].ValueAsString().Split('|');
        // Same lesson resolution as Awake: review uses LearnZuId, normal play uses ZuId, and a
        // nonzero TestLearnay overrides both.
        int zu=1;
        if(GlobalData.IsReview)
        {
            zu=GlobalData.LearnZuId;
        }
        else
        {
            zu=GlobalData.LearnJson["Data"]["ZuId"].ValueAsInt();
        }
        if(GlobalData.TestLearnay!=0)
        {
            zu=GlobalData.TestLearnay;
        }
        group=(int)Mathf.Ceil(zu/5.0f);
        
        Debug.Log(zu);
        Debug.Log(group+"_"+(zu-5*(group-1)));
        // The package key and the screen name "LearnGame{group}_{index}_1" must match the bundle
        // queued in Awake.
        UIPackage.AddPackage(loader.GetAssetBundle(group+"_"+(zu-5*(group-1))+"_1.unity3d",false));
        AddGuiToScreen("LearnGame"+group+"_"+(zu-5*(group-1))+"_1","LearnGame");
        //获取组件
        MovieNormal=contentPane.GetChild("Movie_Normal");
        Com_Success=contentPane.GetChild("Movie_Success1").asCom;
        Com_Fail=contentPane.GetChild("Movie_Fail1").asCom;
        Trans_Fail=contentPane.GetChild("Movie_Fail1").asCom.GetTransition("t0");
        Trans_Success=contentPane.GetChild("Movie_Success1").asCom.GetTransition("t0");
        Text_Num=contentPane.GetChild("Text_Num").asTextField;
        Text_PinYin=contentPane.GetChild("Text_py").asTextField;

        contentPane.GetChild("Btn_Close").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Laba").onClick.Add(OnClick);
        // Holds the whole '|'-separated id string, not a single id; it is split wherever one entry
        // is needed.
        currentwordId=GlobalData.LearnJson["Data"]["WordId"].ValueAsString();
        word=GlobalData.LearnJson["Data"]["Word"].ValueAsString();
        peichenword=GlobalData.LearnJson["Data"]["Peichenzi"].ValueAsString();
        peichenwordId=GlobalData.LearnJson["Data"]["PeichenziId"].ValueAsString();
        pinyin=GlobalData.LearnJson["Data"]["Zipingyin"].ValueAsString();
        //把字的顺序随机化
        List<int> nums=GlobalData.RandonList(GlobalData.LearnZiCount);
        //把配字的顺序随机化
        List<int> nums2=GlobalData.RandonList(peichenword.Split('|').Length);

        // Rebuilds the paired characters and their ids as '|'-joined strings in nums2 order, with
        // no trailing separator. The strings start null, which string concatenation treats as
        // empty.
        RandomziIdArray=new string[PeiChenziIdArray.Length];
        for(int i=0;i<PeiChenziIdArray.Length;i++)
        {
            RandomziIdArray[i]=PeiChenziIdArray[nums2[i]];
            if(i<PeiChenziIdArray.Length-1)
            {
                randompeichenword=randompeichenword+peichenword.Split('|')[nums2[i]]+"|";
                randompeichenwordId=randompeichenwordId+peichenwordId.Split('|')[nums2[i]]+"|";
            }
            else
            {
                randompeichenword+=peichenword.Split('|')[nums2[i]];
                randompeichenwordId+=peichenwordId.Split('|')[nums2[i]];
            }
        }
        // Requires Word, WordId and Zipingyin to each have at least LearnZiCount entries, or the
        // Split indexing throws.
        for(int i=0;i<GlobalData.LearnZiCount;i++)
        {
            RightZiArrayNum.Add(word.Split('|')[nums[i]]);
            RightIdArrayNum.Add(currentwordId.Split('|')[nums[i]]);
            RightPYArrayNum.Add(pinyin.Split('|')[nums[i]]);
        }
        for(int i=1;i<5;i++)
        {
            contentPane.GetChild("Btn_Zi"+i).asButton.onClick.Add(OnClick);
        }
        // The tip image is hidden for any lesson group after the first, and only if the screen
        // contains it.
        if( GlobalData.LearnZuId>1&&contentPane.GetChild("Img_Tip")!=null)
        {
            contentPane.GetChild("Img_Tip").visible=false;
        }
        SetZi();
    }
    //设置正确的字与错误的字
    private void SetZi()
    {
        // Shows the one-based round count, e.g. "2/5" for the second of five characters.
        Text_Num.text=(currentZiNum+1)+"/"+GlobalData.LearnZiCount;
        // Copies the distractors each round so the removals below leave the stored strings intact.
        List<string> tempRandomZiArray=new List<string>();
        List<string> tempIdRandomArray=new List<string>();
        for(int i=0;i<randompeichenword.Split('|').Length;i++)
        {
            tempRandomZiArray.Add(randompeichenword.Split('|')[i]);
            tempIdRandomArray.Add(randompeichenwordId.Split('|')[i]);
        }

        tempZiArray=new List<string>();
        tempIdArray=new List<string>();
        int RightId=UnityEngine.Random.Range(0,4);
        tempZiArray.Add(RightZiArrayNum[currentZiNum].ToString());
        tempIdArray.Add(RightIdArrayNum[currentZiNum].ToString());
        // Picks random distractors, skipping any whose id equals the correct one, and removes each
        // pick so none repeats. It needs at least three paired entries with other ids, or the loop
        // cannot finish.
        while(tempIdArray.Count<4)
        {
            int index=UnityEngine.Random.Range(0,tempIdRandomArray.Count);
            if(RightIdArrayNum[currentZiNum]!=tempIdRandomArray[index])
            {
                tempZiArray.Add(tempRandomZiArray[index]);
                tempIdArray.Add(tempIdRandomArray[index]);
                tempRandomZiArray.RemoveAt(index);
                tempIdRandomArray.RemoveAt(index);
            }
        }
        // tempZiArray[0] is always the correct character, so the position i where nums[i]==0
        // receives it. For example, nums=[2,0,3,1] puts it in Text_Zi2, sets rightNum=1, and
        // Btn_Zi2 (clickid 2) is then the right answer.
        List<int> nums=GlobalData.RandonList(4);
        Text_PinYin.text="";
        for(int i=0;i<4;i++)
        {
           if(nums[i]==0)
           {
               rightNum=i;
               Text_PinYin.text=RightPYArrayNum[currentZiNum];   //当前的拼音赋值
           }
           contentPane.GetChild("Text_Zi"+(i+1)).asTextField.text=tempZiArray[nums[i]]; 
           contentPane.GetChild("Btn_Zi"+(i+1)).onClick.Add(OnClick);
           
        }
        AddMp3();
        // The focus frames are added after the end of the frame, and focus then starts on Btn_Zi1.
        StartCoroutine(AddTVFarme());
    }

    IEnumerator AddTVFarme()
    {
        yield return new WaitForEndOfFrame();
        for(int i=0;i<4;i++)
        {    
            AddFarme(contentPane.GetChild("Btn_Zi"+(i+1)),false,-30,-20);
        }
        AddFarme(contentPane.GetChild("Btn_Close"),false,0,0);
        AddFarme(contentPane.GetChild("Btn_Laba"),false,0,-(contentPane.GetChild("Btn_Laba").height/4));
        ShowFarme(contentPane.GetChild("Btn_Zi1"));
    }

    //添加Mp3
    private void AddMp3()
    {
        // Existing audio is disposed first, so repeated taps on the speaker button replay the
        // current character's clip instead of stacking it.
        AudioManager.AudioManagerDispose();
        AudioManager.AddAudioEffectBAudio(loader.GetAudio("zi"+RightIdArrayNum[currentZiNum]),0.5f);
        AudioManager.Play_AudioEffectBDic();
    }

    /// <summary>
    /// Flips each button's touchable state instead of setting it. A click turns the buttons off,
    /// and SetMovieNormal turns them back on before the next round, so the two calls must stay
    /// paired. After the last correct answer the popup is shown without the second toggle.
    /// </summary>
    private void SetBtnEnable()
    {

        for(int i=0;i<4;i++)
        {
            if(contentPane.GetChild("Btn_Zi"+(i+1)).touchable==false)
            {
                contentPane.GetChild("Btn_Zi"+(i+1)).touchable=true;
            }
            else
            {
                contentPane.GetChild("Btn_Zi"+(i+1)).touchable=false;
            }
        }
    }
    private void OnClick(EventContext e)
    {
        string s=(e.sender as GObject).name;
        Debug.Log(s);
        // Character buttons are matched by dropping the last character of the name; that single
        // trailing digit (1-4) is the button number.
        if(s.Substring(0,s.Length-1)=="Btn_Zi")
        {
            int clickid=int.Parse(s.Substring(s.Length-1,1)); //点击的对象
            RemoveAllFarme();
            totalCount++;

            // On a correct answer currentZiNum advances before the transition, so SetMovieNormal
            // sees the next character. A wrong answer keeps the index, and SetZi redraws the same
            // character with new distractors and positions.
            if(clickid-1==rightNum)                //点击的字等于目标字
            {
                SetBtnEnable();
                Debug.Log("选择正确");
                rightCount++;
                currentZiNum++;
                MovieNormal.visible=false;
                Com_Success.visible=true;
               
                Trans_Success.Play(SetMovieNormal);
            }
            else
            {
                SetBtnEnable();
                MovieNormal.visible=false;
                Com_Fail.visible=true;
                Trans_Fail.Play(SetMovieNormal);
            }
        }
        else if(s=="Btn_Close")
        {
            // OnDestroy reads this flag to reopen the screen the quiz was started from.
            isReturnClick=true;
            CancelInvoke();
            AudioManager.AudioManagerDispose();
            Dispose();
        }
        else if(s=="Btn_Laba"&&currentZiNum<GlobalData.LearnZiCount)      //喇叭按钮
        {
           AddMp3();
        }
    }

    //将下一题呈现出来
    private void SetMovieNormal()
    {
        // Runs as the transition callback; when all characters are answered correctly it shows the
        // completion popup, whose confirm calls GameEnd.
        if(currentZiNum>=GlobalData.LearnZiCount)
        {
            GlobalData.popTip.Show("游戏通关",PopType.POPTYPE_CONFIRM,GameEnd);
        }
        else
        {
            SetBtnEnable();
            SetZi();  //设置字
            Com_Success.visible=false;
            Com_Fail.visible=false;
            MovieNormal.visible=true;
        }
    }

    //游戏通关
    private void GameEnd()
    {
        this.CancelInvoke();
        // OnDestroy reads this flag to compute game0Rate and open the next step.
        isNextClick=true;
        AudioManager.AudioManagerDispose();
        Dispose();
    }

    public override void Update()
    {
        base.Update();
        LearnTime+=Time.deltaTime;
    }

    public override void OnDisable()
    {
    }
    
    /// <summary>
    /// Which screen comes next depends on the flags: neither flag set does nothing, isReturnClick
    /// goes back, isNextClick goes forward.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        // Going back, the first existing component in the order ReserveWrongUI,
        // DayTaskLearnDoneUI, ZiLearnDoneUI is shown again, with MainUI (including its background)
        // as the fallback.
        if(isReturnClick)
        {
            if(GlobalData.Instance.GetComponent<ReserveWrongUI>()!=null)
            {
                GlobalData.Instance.GetComponent<ReserveWrongUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<ReserveWrongUI>().contentPane.visible=true;
            }
            else if(GlobalData.Instance.GetComponent<DayTaskLearnDoneUI>()!=null)
            {
                GlobalData.Instance.GetComponent<DayTaskLearnDoneUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<DayTaskLearnDoneUI>().contentPane.visible=true;
            }
            else if(GlobalData.Instance.GetComponent<ZiLearnDoneUI>()!=null)
            {
                GlobalData.Instance.GetComponent<ZiLearnDoneUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<ZiLearnDoneUI>().contentPane.visible=true;
            }
            else
            {
                GlobalData.Instance.GetComponent<MainUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<MainUI>().PlayBackGround();
                GlobalData.Instance.GetComponent<MainUI>().contentPane.visible=true;
            }
            
        }
        else if(isNextClick)
        {
            game0Rate=(int)(rightCount/totalCount*100);
            // With a ReserveWrongUI the next step is Game1, otherwise the story step. On non-TV
            // builds, if the background load from ShowUI is still running, its progress is shown
            // and the load is told to continue; otherwise the screen is created directly from the
            // already-loaded data.
            if(GlobalData.Instance.GetComponent<ReserveWrongUI>()!=null)
            {
                if(IsTv)
                {
                    GlobalData.Instance.gameObject.AddComponent<Game1>();
                }
                else
                {
                    if(SZPublicLoader.Game1Loader.GetIsRuning())
                    {
                        SZPublicLoader.Game1Loader.ShowProgress();
                        GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().Game1LoadAdd();
                    }
                    else
                    {
                        Game1 game1=GlobalData.Instance.gameObject.AddComponent<Game1>();
                        game1.SetLoader(SZPublicLoader.Game1Loader);
                        game1.num=SZPublicLoader.game1Num;
                        game1.ShowUI();
                    }
                    
                }
                
            }
            else  //谈趣阅读
            {
                if(IsTv)
                {
                    GlobalData.Instance.gameObject.AddComponent<StoryLearnUI>();
                }
                else
                {
                    // The story step number is set before either branch so the story screen opens
                    // at step four.
                    StoryLearnUI.step=4;                  //第四步
                    
                    if(SZPublicLoader.storyLearn2Load.GetIsRuning())
                    {
                        SZPublicLoader.storyLearn2Load.ShowProgress();
                        GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().StoryLearn2LoadAdd();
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
