/*
 * Shows a text's title and lines, lets the user record themselves reading it while each line is
 * highlighted in time, plays back either that recording or an MP3 already on the server, and
 * uploads the recording. Start chains three loader requests: word info, the reference audio stored
 * as "TSAll"+zuid, and the user's work info. The chain ends in ShowUI, which builds the lists and
 * calls ChangeUserInfo to fill in the profile and set button states. On Android, StartRecord and
 * StopRecord record through Unity's Microphone, trim the clip and save it as WAV and then MP3; on
 * iOS they call native functions and LuYinMessage receives the converted file. Update drives the
 * record timer, the automatic stop and the playback progress bar. mp3url and recordedClip together
 * decide whether Play and Post are enabled, and uploading needs GlobalData.isBuildWeiXin, which
 * GetWXToken can set before it uploads.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using FairyGUI;
using System.Text;
using System.Security.Cryptography;
using LitJson;
using UnityEngine.Networking;
using System.Runtime.InteropServices;
using NAudio.Wave;
using NAudio.Lame;
using System.Text.RegularExpressions;

public class LeYuanLuYin : FGUI
{


    /// <summary>
    /// List_Title gets one item per title character; List_Shi gets one row per '$'-separated line,
    /// and each row has its own List_Line with one item per character.
    /// </summary>
    GList List_Title;
    GList List_Shi;
    GList List_Zi;
    GButton Btn_Play;
    GButton Btn_PostLuYin;


    /// <summary>
    /// Sliderbg and Slider take seek touches. Slider.scaleX, from 0 to 1, shows the played
    /// fraction, and ScrollBall is centred on the right edge of that fraction.
    /// </summary>
    GLoader Sliderbg;
    GLoader Slider;
    GTextField Text_Time;


    public GButton Btn_LuYin;


    /// <summary>
    /// Index of the line LingDu is highlighting; -1 while the title is highlighted.
    /// </summary>
    private int ShiScrollNum = -1;

    public int zuid;

    /// <summary>
    /// Length in seconds of the non-looping buffer given to Microphone.Start; at 44100 Hz that is
    /// room for 13,230,000 samples per channel.
    /// </summary>
    private int maxClipLength = 300;

    /// <summary>
    /// Number of most recent microphone samples that GetLevelMax examines.
    /// </summary>
    private int _sampleWindow = 128;


    /// <summary>
    /// Set by the caller before Start runs; must contain Data.ZuId, biaoti, interval, ju1 and
    /// ju1_py.
    /// </summary>
    public JsonData jd;
    /// <summary>
    /// Empty means there is no MP3 to play. Otherwise it holds the server URL from user info or
    /// from the upload response, or a local file URL after conversion. The Play button branches on
    /// it.
    /// </summary>
    string mp3url = "";
    JsonData InfoJd;

    Vector2 MouseLocalPos;

    /// <summary>
    /// True once this zuid already has an uploaded work, so a re-upload does not raise
    /// GlobalData.ZPCount again.
    /// </summary>
    bool isUpload = false;

    private bool isRecording = false;


    /// <summary>
    /// The fourth AudioSource on the "AudioMananger" object; it plays both the local recording and
    /// downloaded MP3s, and Update reads its time for the progress bar.
    /// </summary>
    private AudioSource audioSource;
    private AudioClip recordedClip;



    /// <summary>
    /// Seconds since recording started, added up in Update. It is checked against the 10 s minimum
    /// and sent as the upload's length field.
    /// </summary>
    private float recordTimer;
    GImage ScrollBall;

    /// <summary>
    /// Native iOS entry points. StartRecode and StopRecode record natively, and the resulting file
    /// path is handed to LuYinMessage.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void IOS_WaveMp3(string wavpath);
    [DllImport("__Internal")]
    private static extern void StartRecode();
    [DllImport("__Internal")]
    private static extern void StopRecode();

    [DllImport("__Internal")]
    private static extern void WeiXinLogin();

    /// <summary>
    /// Set from user info; while true, the Post button only shows a message.
    /// </summary>
    bool IsLingDu;

    /// <summary>
    /// '|'-separated seconds. Entry 0 is how long the title stays highlighted, and each line i uses
    /// entry FirstLine + i.
    /// </summary>
    string interval;

    /// <summary>
    /// Bind prompt overlay, created by the Post button when no binding exists and disposed by its
    /// close button or by GetWXToken.
    /// </summary>
    GComponent BuildWeiXin;

    /// <summary>
    /// Both paths are built in Start from Uid under persistentDataPath/recordings; WavUtility must
    /// write the WAV under the same name for WaveToMP3 to find it.
    /// </summary>
    string wavPath;
    string saveMp3Path;

    /// <summary>
    /// Progress overlay created by StopRecord on iOS and disposed in LuYinMessage; PlayPostAudioIE
    /// and UploadAudio use their own local overlays of the same name.
    /// </summary>
    GComponent gcom;
    public override void Awake()
    {
        AddGuiResByLocal("leyuanluyin");
        // Clearing the clip here makes recordedClip start as null, so Play stays disabled until a
        // recording or a server URL exists.
        AudioManager.AudioManagerDispose();
        audioSource = GameObject.Find("AudioMananger").GetComponents<AudioSource>()[3];
        audioSource.clip = null;
        recordedClip = audioSource.clip;
    }
    public override void Start()
    {
        // The work info, the reference MP3 and the user info must all be loaded before ShowUI, so
        // each request starts inside the previous one's completion callback.
        zuid = jd["Data"]["ZuId"].ValueAsInt();
        XmlCommand.GetZuWordInfo(zuid, loader);
        loader.StartDownAssetBundle(delegate
        {

            JsonMapper.ToObject(loader.GetString("GetZuWordInfo", true));

            loader.Init();

            if (IsWeb)
            {
                loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "tangshi/mp3/" + zuid + ".mp3", "TSAll" + zuid);
            }
            else
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
                {
                    loader.AddList(LoadFileType.Audio, "file://" + Application.streamingAssetsPath + "/tangshi/mp3/" + zuid + ".mp3", "TSAll" + zuid);

                }
                else
                {
                    loader.AddList(LoadFileType.Audio, Application.streamingAssetsPath + "/tangshi/mp3/" + zuid + ".mp3", "TSAll" + zuid);
                }
            }
            loader.StartDownAssetBundle(delegate
            {
                // The third request fetches this user's work for zuid; ChangeUserInfo later reads
                // its answer as "GetWorkUserInfo".
                XmlCommand.GetWorkUserInfo(GlobalData.Uid, loader, 0, zuid);
                loader.StartDownAssetBundle(ShowUI);
            });
        });


        // Deleting leftover files means the File.Exists check in UploadAudio on Android only
        // passes for a recording made on this screen.
        wavPath = Application.persistentDataPath + "/recordings/SI" + GlobalData.Uid + ".wav";
        Debug.Log(wavPath);
        saveMp3Path = Application.persistentDataPath + "/recordings/SI" + GlobalData.Uid + ".mp3";
        if (File.Exists(wavPath))
        {
            File.Delete(wavPath);
        }
        if (File.Exists(saveMp3Path))
        {
            File.Delete(saveMp3Path);
        }
    }

    void ShowUI()
    {
        // Builds the screen from the loaded package, wires the buttons and the slider, and fills
        // the title and line lists from jd.
        AddGuiToScreen("LeYuanLuYin", "LeYuanLuYin");

        List_Title = contentPane.GetChild("List_Title").asList;
        List_Shi = contentPane.GetChild("List_Shi").asList;

        // Returning old items to the pool keeps a reopened screen from showing items twice.
        List_Title.RemoveChildrenToPool();
        List_Shi.RemoveChildrenToPool();


        Sliderbg = contentPane.GetChild("Mp3Progress").asCom.GetChild("bg").asLoader;
        Slider = contentPane.GetChild("Mp3Progress").asCom.GetChild("Silder").asLoader;


        Text_Time = contentPane.GetChild("Text_Time").asTextField;
        Text_Time.text = "00:00";
        Btn_Play = contentPane.GetChild("Btn_Play").asButton;
        Btn_LuYin = contentPane.GetChild("Btn_LuYin").asButton;
        Btn_PostLuYin = contentPane.GetChild("Btn_PostLuYin").asButton;
        ScrollBall = contentPane.GetChild("Mp3Progress").asCom.GetChild("ScrollBall").asImage;

        Btn_Play.onClick.Add(OnClick);
        Btn_LuYin.onClick.Add(OnClick);
        Btn_PostLuYin.onClick.Add(OnClick);

        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);

        Slider.onTouchBegin.Add(onSilderClick);
        Sliderbg.onTouchBegin.Add(onSilderClick);

        string tiname = jd["Data"]["biaoti"].ValueAsString();


        interval = jd["Data"]["interval"].ValueAsString();


        // One title item per character, so a three-character biaoti gives three items whose
        // Panel_Zi LingDu later toggles.
        for (int i = 0; i < tiname.Length; i++)
        {
            List_Title.AddItemFromPool().asCom.GetChild("Text_Zi").asTextField.text = tiname.ToCharArray()[i].ToString();
        }

        string ju = jd["Data"]["ju1"].ValueAsString();

        string jupy = jd["Data"]["ju1_py"].ValueAsString();



        int Index = -1;
        int intextIndex = 0;

        // Each '$' segment becomes one row. Spaces are removed before the row is split into
        // characters, so "ab cd" gives four character items. Index counts characters across all
        // rows.
        for (int i = 0; i < ju.Split(new char[] { '$' }).Length; i++)
        {
            Debug.Log(ju.Split(new char[] { '$' })[i]);
            GComponent item = List_Shi.AddItemFromPool().asCom;
            item.GetChild("List_Line").asList.RemoveChildrenToPool();

            string line = ju.Split(new char[] { '$' })[i];

            line = line.Replace(" ", "");
            for (int k = 0; k < line.ToCharArray().Length; k++)
            {
                if (k < line.ToCharArray().Length)
                {
                    Index++;
                }

                GComponent item1 = item.GetChild("List_Line").asList.AddItemFromPool().asCom;
                item1.GetChild("Text_Zi").asTextField.text = line.ToCharArray()[k].ToString();

                if (GlobalData.PinYinSwitch)
                {
                    if (k < line.ToCharArray().Length)
                    {
                        Regex r = new Regex(@"[\[ \] \^ \-_*×――(^)（^）$%~!@#$…&%￥—+=<>《》!！??？:：•`·、。，；,.;\""‘’“”-]");
                        string stripped = r.Replace(item1.GetChild("Text_Zi").asTextField.text, "");

                        intextIndex++;
                    }
                }

            }

        }





        // The user-info answer is already loaded at this point because ShowUI runs from the last
        // callback in Start's chain.
        ChangeUserInfo();

        loader.StartDownAssetBundle(null);
    }

    /// <summary>
    /// Loads the avatar, or the default image when GlobalData.Face is empty, and fills likes,
    /// rating, age, sex, city and upload time from InfoJd. It also sets isUpload, mp3url and the
    /// enabled state of Play and Post.
    /// </summary>
    void ChangeUserInfo()
    {
        if (!String.IsNullOrEmpty(GlobalData.Face))
        {
            (contentPane.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.Face);
        }
        else
        {
            (contentPane.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "default.png", false);
        }

        InfoJd = JsonMapper.ToObject(loader.GetString("GetWorkUserInfo", true));

        IsLingDu = InfoJd["Data"]["IsLingDu"].ValueAsBoolean();

        // With no uploaded work, likes and rating show 0 and mp3url stays empty.
        if (InfoJd["Data"]["IsUpload"].ValueAsBoolean())
        {
            contentPane.GetChild("Text_Zan").asTextField.text = InfoJd["Data"]["Flower"].ValueAsInt().ToString();
            contentPane.GetChild("Text_HaoPing").asTextField.text = InfoJd["Data"]["GoodRate"] + "";

            mp3url = InfoJd["Data"]["FileUrl"].ValueAsString();

        }
        else
        {
            contentPane.GetChild("Text_Zan").asTextField.text = 0.ToString();
            contentPane.GetChild("Text_HaoPing").asTextField.text = 0.ToString();
        }
        // Age counts inclusively: the current year minus the first four characters of Birthday,
        // plus 1. A birth year Y in year Y+8 shows 9, and a missing or too-short Birthday shows 1.
        int age = 1;
        if (InfoJd["Data"]["Birthday"] != null && InfoJd["Data"]["Birthday"].ValueAsString().Length >= 4)
        {
            age = DateTime.Now.Year - int.Parse(InfoJd["Data"]["Birthday"].ValueAsString().Substring(0, 4)) + 1;
        }

        if (InfoJd["Data"]["Sex"] != null)
        {
            // Only the exact value "男" selects Btn_XB, any other value deselects it, and a missing
            // Sex leaves the button unchanged.
            if (InfoJd["Data"]["Sex"].ValueAsString() == "男")
            {
                contentPane.GetChild("Btn_XB").asButton.selected = true;
            }
            else
            {
                contentPane.GetChild("Btn_XB").asButton.selected = false;
            }
        }


        contentPane.GetChild("Text_AgeAndName").asTextField.text = age + "岁  " + InfoJd["Data"]["NickName"];
        if (!String.IsNullOrEmpty(InfoJd["Data"]["City"].ValueAsString()))
        {
            contentPane.GetChild("Text_Address").asTextField.text = InfoJd["Data"]["City"].ValueAsString();
        }
        else
        {
            contentPane.GetChild("Text_Address").asTextField.text = "未填写城市";
        }
        if (InfoJd["Data"]["IsUpload"].ValueAsBoolean())
        {
            isUpload = true;
            if (InfoJd["Data"]["AddTime"] != null)
            {
                contentPane.GetChild("Text_AddTime").asTextField.text = InfoJd["Data"]["AddTime"].ValueAsString();
            }



        }
        else
        {
            contentPane.GetChild("Text_AddTime").asTextField.text = "还未上传作品";
        }


        Debug.Log(mp3url);
        Debug.Log(recordedClip);



        // Play and Post are usable only when there is a server MP3 or a recorded clip.
        // LuYinMessage and StopRecord apply the same rule.
        if (mp3url != "" || recordedClip != null)
        {
            Btn_Play.touchable = true;
            Btn_Play.grayed = false;

            Btn_PostLuYin.touchable = true;
            Btn_PostLuYin.grayed = false;
        }
        else
        {
            Btn_Play.touchable = false;
            Btn_Play.grayed = true;

            Btn_PostLuYin.touchable = false;
            Btn_PostLuYin.grayed = true;
        }
    }
    //句子的时间从interval[FirstLine]开始：乐园是[1]，唐诗的[1]是作者，从[2]开始
    protected virtual int FirstLine { get { return 1; } }
    public IEnumerator LingDu()
    {
        ShiScrollNum = -1;
        // All highlights are cleared first, because a previous run may have been stopped halfway
        // by StopRecord.
        for (int i = 0; i < List_Title.numChildren; i++)
        {
            List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = false;
        }
        for (int i = 0; i < List_Shi.numChildren; i++)
        {
            List_Shi.GetChildAt(i).asCom.GetChild("Panel_Line").visible = false;
        }
        for (int i = 0; i < List_Title.numChildren; i++)
        {
            List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = true;
        }
        yield return new WaitForSeconds(float.Parse(interval.Split(new char[] { '|' })[0]));
        // Intervals between entry 0 and FirstLine are waited out with nothing highlighted; with
        // FirstLine 1 this loop does not run.
        for (int i = 1; i < FirstLine; i++)
            yield return new WaitForSeconds(float.Parse(interval.Split(new char[] { '|' })[i]));

        for (int i = 0; i < jd["Data"]["ju1"].ValueAsString().Split(new char[] { '$' }).Length; i++)
        {
            ShiScrollNum++;
            // The first line hides the title highlight; each later line hides the previous line's
            // highlight.
            if (ShiScrollNum == 0)
            {
                for (int j = 0; j < List_Title.numChildren; j++)
                {
                    List_Title.GetChildAt(j).asCom.GetChild("Panel_Zi").visible = false;
                }
            }
            else if (ShiScrollNum > 0)
            {
                List_Shi.GetChildAt(ShiScrollNum - 1).asCom.GetChild("Panel_Line").visible = false;
            }

            //滚动
            if (List_Shi.numChildren > ShiScrollNum + 2)
                List_Shi.ScrollToView(ShiScrollNum + 2);
            else if (List_Shi.numChildren > ShiScrollNum + 1)
                List_Shi.ScrollToView(ShiScrollNum + 1);
            else
                List_Shi.ScrollToView(ShiScrollNum);

            List_Shi.GetChildAt(ShiScrollNum).asCom.GetChild("Panel_Line").visible = true;


            yield return new WaitForSeconds(float.Parse(interval.Split(new char[] { '|' })[FirstLine + i]));


        }
        // Clears the last line's highlight once its interval has passed.
        List_Shi.GetChildAt(ShiScrollNum).asCom.GetChild("Panel_Line").visible = false;
    }

    /// <summary>
    /// Seeking works only while audio plays. The touch is converted to the slider parent's local x
    /// and divided by Slider.width; a touch at x 150 on a 300-wide slider gives 0.5, so playback
    /// jumps to half the clip length.
    /// </summary>
    void onSilderClick(EventContext e)
    {
        if (!audioSource.isPlaying)
        {
            return;
        }
        //点击坐标
        Debug.Log("inputX:" + e.inputEvent.x);
        Debug.Log("inputY:" + e.inputEvent.y);


        MouseLocalPos = Sliderbg.parent.GlobalToLocal(new Vector2(e.inputEvent.x, e.inputEvent.y));
        Slider.scaleX = MouseLocalPos.x / Slider.width;
        audioSource.time = Slider.scaleX * audioSource.clip.length;
        ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;
    }

    /// <summary>
    /// Routes clicks by the sender's name: Btn_Return, Btn_Play, Btn_LuYin or Btn_PostLuYin.
    /// </summary>
    void OnClick(EventContext e)
    {
        string n = (e.sender as GObject).name;
        Debug.Log(n);
        switch (n)
        {
            case "Btn_Return":

                Dispose(false);
                break;


            case "Btn_Play":
                // With an MP3 URL, the first press downloads and plays it through PlayPostAudioIE
                // because the clip is still null; later presses toggle pause and play. UploadAudio
                // and StopRecord clear the clip, which forces a fresh download.
                if (mp3url != "")
                {
                    if (!audioSource.isPlaying)
                    {
                        if (audioSource.clip == null)
                        {

                            GlobalData.Instance.StartCoroutine(PlayPostAudioIE());
                            return;
                        }
                        audioSource.Play();

                    }
                    else
                    {
                        audioSource.Pause();
                    }
                }
                else
                {
                    // Without a URL the local recordedClip is played; if there is none, a tip is
                    // shown instead.
                    if (recordedClip == null)
                    {
                        GlobalData.popTip.Show("录音文件不存在，请先录音", PopType.POPTYPE_RIGTH_CLOSE);
                        Btn_LuYin.selected = false;

                        return;
                    }
                    if (!audioSource.isPlaying)
                    {
                        if (audioSource.clip == null)
                        {
                            PlayAudio();
                            return;
                        }
                        audioSource.Play();
                    }
                    else
                    {
                        audioSource.Pause();
                    }
                }


                break;
            case "Btn_LuYin":

                // Pressing record during playback stops it and discards recordedClip before
                // recording starts or stops.
                if (audioSource.isPlaying)
                {

                    recordedClip = null;
                    audioSource.Stop();

                    recordTimer = 0;
                    Slider.scaleX = 0;


                    Text_Time.text = "00:00";
                }


                if (isRecording == false)
                {
                    StartRecord();

                }

                else
                {

                    StopRecord();
                }


                break;


            // Uploading is blocked when IsLingDu is set, and it stops playback first. Without a
            // binding it needs the app installed and opens the bind overlay; the upload then
            // continues from GetWXToken.
            case "Btn_PostLuYin":

                PlayClickSound();

                if (IsLingDu)
                {
                    GlobalData.popTip.Show("您的作品已经被评为领读作品,如果有更好的作品需要上传，请先联系客服", PopType.POPTYPE_RIGTH_CLOSE);
                    return;
                }

                if (audioSource.isPlaying)
                {
                    audioSource.Stop();
                    Slider.scaleX = 0;
                }



                if (!GlobalData.isBuildWeiXin)
                {
                    if (!GlobalData.IsWeiXinInstall)
                    {
                        GlobalData.popTip.Show("您的设备没有安装微信,不能使用此功能！", PopType.POPTYPE_RIGTH_CLOSE);
                        return;
                    }
                    BuildWeiXin = UIPackage.CreateObject("Public", "BuildWeiXin").asCom;
                    BuildWeiXin.width = contentPane.width;
                    BuildWeiXin.height = contentPane.height;
                    contentPane.AddChild(BuildWeiXin);

                    // Both overlay buttons capture the field BuildWeiXin, so they act on the
                    // latest overlay created.
                    BuildWeiXin.GetChild("Btn_Close").onClick.Add(delegate
                    {
                        BuildWeiXin.Dispose();
                    });

                    BuildWeiXin.GetChild("Btn_BuildWeiXin").onClick.Add(delegate
                    {
                        OnWeinXinLogin();

                    });
                    return;
                }
                StartCoroutine(UploadAudio());


                break;
        }
    }

    /// <summary>
    /// Starts the login through the Android main activity's singleton or the native iOS function;
    /// on other platforms it does nothing.
    /// </summary>
    void OnWeinXinLogin()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.ixmenix.sz.MainActivity");
            AndroidJavaObject jo =  jc.CallStatic<AndroidJavaObject>("GetInstance");
            jo.Call("OnWeiXinLoginClick");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            WeiXinLogin();
        }
    }

    /// <summary>
    /// Receives the login code and sends it to Bind. On Code 0 it marks the account as bound,
    /// closes the overlay and uploads; otherwise it closes the overlay and shows the server's Msg.
    /// </summary>
    public  void GetWXToken(string code)
    {
        XmlCommand.Bind(code, "syrevex", loader);
        loader.StartDownAssetBundle(delegate
        {
            
            JsonData jd = JsonMapper.ToObject(loader.GetString("Bind", true));
            if (jd["Code"].ValueAsInt() == 0)
            {

                
                GlobalData.isBuildWeiXin = true;
                if (BuildWeiXin != null)
                {
                    BuildWeiXin.Dispose();
                }
                StartCoroutine(UploadAudio());

            }
            else
            {
                if (BuildWeiXin != null)
                {
                    BuildWeiXin.Dispose();
                }
                GlobalData.popTip.Show(jd["Msg"].ValueAsString(), PopType.POPTYPE_RIGTH_CLOSE);
            }
        });
    }



    /// <summary>
    /// Runs each frame: while recording it keeps Play and Post disabled and advances the timer.
    /// While audio plays it moves the slider, the ball and the time text.
    /// </summary>
    public override void Update()
    {
        base.Update();


        if (isRecording)
        {
            Btn_Play.touchable = false;
            Btn_Play.grayed = true;

            Btn_PostLuYin.touchable = false;
            Btn_PostLuYin.grayed = true;

            recordTimer += Time.deltaTime;

            Text_Time.text = ChangeTime(recordTimer);
            // The recording stops automatically 20 s after the reference audio's length; for a 60
            // s reference that is once recordTimer passes 80. The loader must still hold
            // "TSAll"+zuid.
            if (recordTimer > loader.GetAudio("TSAll" + zuid).length + 20)
            {
                //强制停止录音
                GlobalData.popTip.Show("录音超过允许时长已自动停止录音，快点击播放按钮听听自己的声音吧！", PopType.POPTYPE_RIGTH_CLOSE);
                StopRecord();
            }


        }

        // The progress code below needs a clip, because it divides by the clip length.
        if (audioSource.clip == null)
        {
            return;
        }

        if (audioSource.isPlaying)
        {
            isRecording = false;
            Slider.scaleX = audioSource.time / audioSource.clip.length;

            Text_Time.text = ChangeTime(audioSource.time);
            ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;

        }

        // A time of 0 counts as stopped or finished, so the view resets to the start. This also
        // runs every frame while a clip sits unplayed at 0. The contentPane check covers the
        // frames after the screen is disposed.
        if (audioSource.time == 0)
        {
            if(contentPane == null)
            {
                return;
            }
            List_Shi.ScrollToView(0);
            audioSource.time = 0;

            Slider.scaleX = 0;
            ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;
            Btn_Play.selected = false;
            Text_Time.text = "00:00";
        }


    }
    /// <summary>
    /// On Android it needs GlobalData.isOpenRecodePermission, and otherwise asks the Java side for
    /// permission. With permission it deletes old files, clears mp3url so playback falls back to
    /// recordedClip, and starts a 44.1 kHz non-looping recording and LingDu. On iOS it deletes
    /// Temp.mp3 and records natively. Other platforms do nothing.
    /// </summary>
    public  void StartRecord()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (GlobalData.isOpenRecodePermission)
            {
                Debug.Log("删除文件");
                if (File.Exists(wavPath))
                {
                    File.Delete(wavPath);
                }
                if (File.Exists(saveMp3Path))
                {
                    File.Delete(saveMp3Path);
                }

                Debug.Log("开始录音");
                mp3url = "";
                recordTimer = 0;
                recordedClip = Microphone.Start(null, false, maxClipLength, 44100);


                Slider.scaleX = 0;
                Text_Time.text = "00:00";
                isRecording = true;
                Debug.Log("start record-------------\n");
                StartCoroutine(LingDu());
            }
            else
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.ixmenix.sz.MainActivity");
                AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance");
                jo.Call("SendRecodePremissisonsRequset");
            }

        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (File.Exists(Application.persistentDataPath + "/Temp.mp3"))
            {
                File.Delete(Application.persistentDataPath + "/Temp.mp3");
            }

            mp3url = "";
            recordTimer = 0;

            Slider.scaleX = 0;
            Text_Time.text = "00:00";
            isRecording = true;
            Debug.Log("start record-------------\n");

            StartRecode();

            StartCoroutine(LingDu());
        }

    }

    //播放刚录完的声音
    public void PlayAudio()
    {
        // Assigning the clip lets Update track its progress, and later presses only toggle play
        // and pause.
        audioSource.clip = recordedClip;
        audioSource.Play();
    }

    public void PlayPostAudio()
    {

        StartCoroutine(PlayPostAudioIE());
    }

    /// <summary>
    /// Downloads mp3url as an MPEG clip with a 30 s timeout, under a progress overlay. On a network
    /// error it removes the overlay, shows a tip and stops; otherwise it plays the clip from the
    /// start.
    /// </summary>
    public IEnumerator PlayPostAudioIE()
    {
        Debug.Log("mp3url:" + mp3url);
        UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(mp3url, AudioType.MPEG);
        www.timeout = 30;

        GComponent gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        gcom.width = contentPane.width;
        gcom.height = contentPane.height;
        contentPane.AddChild(gcom);

        yield return www.SendWebRequest();
        if (www.isNetworkError)
        {
            gcom.Dispose();

            GlobalData.popTip.Show("连接服务器失败\n", PopType.POPTYPE_RIGTH_CLOSE);
            www.Dispose();
            yield break;
        }

        gcom.Dispose();
        Debug.Log("连接服务器成功开始播放录音\n");
        audioSource.clip = DownloadHandlerAudioClip.GetContent(www);
        audioSource.time = 0;
        Debug.Log(audioSource.time);
        Debug.Log(audioSource.clip.length);
        audioSource.Play();
        www.Dispose();
    }

    //返回样品数据的最高值，为了查看它的视线
    public float GetLevelMax()
    {
        float levelMax = 0;
        float[] waveData = new float[_sampleWindow];
        // Reads the last 129 samples before the current write position, and returns 0 while fewer
        // samples have been recorded than that.
        int micPosition = Microphone.GetPosition(null) - (_sampleWindow + 1); // null means the first microphone
        if (micPosition < 0) return 0;
        recordedClip.GetData(waveData, micPosition);
        // Getting a peak on the last 128 samples
        for (int i = 0; i < _sampleWindow; i++)
        {
            // Squaring gives power, so a sample of -0.5 counts as 0.25, and the result is the
            // highest power in the window.
            float wavePeak = waveData[i] * waveData[i];
            if (levelMax < wavePeak)
            {
                levelMax = wavePeak;
            }
        }
        return levelMax;
    }
    void LuYinMessage(string path)
    {

        if(gcom != null)
        {
            gcom.Dispose();
        }
        if (recordTimer < 10)
        {
            Btn_Play.touchable = false;
            Btn_Play.grayed = true;

            Btn_PostLuYin.touchable = false;
            Btn_PostLuYin.grayed = true;

            return;
        }

        // 转档后需要更新保存Mp3文件的路径
        saveMp3Path = "file://" + Application.persistentDataPath + "/" + path;
        GlobalData.popTip.Show("录音结束，快点击播放按钮听听自己的声音吧！", PopType.POPTYPE_RIGTH_CLOSE);
        mp3url = saveMp3Path;



        if (mp3url != "" || recordedClip != null)
        {
            Btn_Play.touchable = true;
            Btn_Play.grayed = false;

            Btn_PostLuYin.touchable = true;
            Btn_PostLuYin.grayed = false;
        }
        else
        {
            Btn_Play.touchable = false;
            Btn_Play.grayed = true;

            Btn_PostLuYin.touchable = false;
            Btn_PostLuYin.grayed = true;
        }
    }
    /// <summary>
    /// Stops LingDu and any other coroutine, clears all highlights, and ends the recording. Under
    /// 10 s the recording is discarded. On Android it trims, saves and converts the recording; on
    /// iOS it leaves that to the native side.
    /// </summary>
    public  void StopRecord()
    {
        Debug.Log("stop record-------------\n");

        AudioManager.AudioManagerDispose();
        StopAllCoroutines();
        for (int i = 0; i < List_Title.numChildren; i++)
        {
            List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = false;
        }
        for (int i = 0; i < List_Shi.numChildren; i++)
        {
            List_Shi.GetChildAt(i).asCom.GetChild("Panel_Line").visible = false;
        }
        isRecording = false;

        int lastTime = 0;
        // Recordings under 10 s are dropped on every platform before any file is written.
        if (recordTimer < 10)
        {
            recordedClip = null;
            //结束录音
            Microphone.End(null);
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                StopRecode();
            }
            GlobalData.popTip.Show("录音时间太短了,请重新录制", PopType.POPTYPE_RIGTH_CLOSE);
            Btn_Play.touchable = false;
            Btn_Play.grayed = true;

            Btn_PostLuYin.touchable = false;
            Btn_PostLuYin.grayed = true;

            return;
        }

        //iOS用原生录音，结束和转档在下面的iOS分支
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            //修改数据长度
            lastTime = Microphone.GetPosition(null);
            // The microphone buffer always holds the full 300 s, so only the first lastTime
            // samples per channel are kept. For 12 s at 44100 Hz, lastTime is 529200 and the new
            // clip lasts 12 s. The position must be read before Microphone.End.
            float[] data = new float[recordedClip.samples * recordedClip.channels];
            recordedClip.GetData(data, 0);

            float[] data2 = new float[lastTime * recordedClip.channels];


            for (int i = 0; i < data2.Length; i++)
            {
                data2[i] = data[i];
            }

            recordedClip = AudioClip.Create("SI" + GlobalData.Uid, lastTime, recordedClip.channels,
                                           recordedClip.frequency, false);
            recordedClip.SetData(data2, 0);

            Debug.Log("recordedClip:" + recordedClip + "\n");

            //finish recording
            Microphone.End(null);

            //保存为wav文件
            string path = Application.persistentDataPath;


            // Writes the WAV as "SI"+Uid in the recordings folder, which matches wavPath; the
            // returned path is not used after this.
            WavUtility.FromAudioClip("SI" + GlobalData.Uid, recordedClip, out path, true, "recordings");

            // Conversion runs synchronously, so the MP3 exists before mp3url points to it and
            // before any upload.
            WaveToMP3(wavPath, saveMp3Path, LAMEPreset.ABR_128);


            mp3url = "File://" + saveMp3Path;
        }


        // Clearing the clip makes the next Play press load mp3url instead of resuming an old clip.
        audioSource.clip = null;


        GlobalData.popTip.Show("录音结束，快点击播放按钮听听自己的声音吧！", PopType.POPTYPE_RIGTH_CLOSE);
    

        if (mp3url != "" || recordedClip != null)
        {
            Btn_Play.selected = false;

            Btn_Play.touchable = true;
            Btn_Play.grayed = false;

            Btn_PostLuYin.touchable = true;
            Btn_PostLuYin.grayed = false;
        }
        else
        {
            Btn_Play.touchable = false;
            Btn_Play.grayed = true;

            Btn_PostLuYin.touchable = false;
            Btn_PostLuYin.grayed = true;
        }

        // On iOS an overlay stays up until LuYinMessage receives the converted file after the
        // native recording ends.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            isRecording = false;
            if (recordTimer < 10)
            {
                GlobalData.popTip.Show("录音时间太短了,请重新录制", PopType.POPTYPE_RIGTH_CLOSE);
                StopRecode();
            }


            gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
            contentPane.AddChild(gcom);


            StopRecode();
        }

    }

    //MD5加密
    static string BuildMd5(string str)
    {
        // Returns the MD5 of the UTF-8 bytes as 32 lowercase hex characters, with BitConverter's
        // dashes removed.
        string pwd = string.Empty;
        MD5 md5 = MD5.Create(); //实例化一个md5对像 
                                // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　
        byte[] s = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
        return BitConverter.ToString(s).Replace("-", "").ToLower();
    }

    public static void WaveToMP3(string waveFileName, string mp3FileName, LAMEPreset bitRate = LAMEPreset.ABR_128)
    {
        // Streams the whole WAV through the LAME encoder using the WAV's own format; ABR_128 is
        // the default preset.
        using (WaveFileReader reader = new WaveFileReader(waveFileName))
        {
            using (LameMP3FileWriter writer = new LameMP3FileWriter(
                mp3FileName, reader.WaveFormat, bitRate))
            {
                reader.CopyTo(writer);
            }
        }
    }

    /// <summary>
    /// Formats seconds as "mm:ss", so 75.6 becomes "01:15"; fractions of a second are truncated.
    /// </summary>
    string ChangeTime(float time)
    {
        int hours = (int)time / 3600;

        int minutes = (int)(time - hours * 3600) / 60;

        int seconds = (int)(time - hours * 3600) % 60;

        string hoursText;
        if(hours < 10)
        {
            hoursText = "0" + hours;
        }
        else
        {
            hoursText = hours + "";
        }
           

        string minutesText;
        if (minutes < 10)
        {
            minutesText = "0" + minutes;
        }
        else
        {
            minutesText = minutes + "";
        }
            

        string secondsText;
        if (seconds < 10)
        {
            secondsText = "0" + seconds;
        }
        else
        {
            secondsText = seconds + "";
        }
        return minutesText + ":" + secondsText;
    }



    /// <summary>
    /// Checks that the platform's MP3 exists, resets the playback view, and posts the file with
    /// Uid, length and id as a multipart form. The Signature header is the MD5 of Uid, timestamp,
    /// token and form joined together. On success, mp3url becomes the server URL.
    /// </summary>
    IEnumerator UploadAudio()
    {
        Debug.Log("saveMp3Path:" + saveMp3Path);
        if (Application.platform == RuntimePlatform.Android)
        {
            if (!File.Exists(saveMp3Path))
            {
                GlobalData.popTip.Show("没有录音文件，请重新录音！", PopType.POPTYPE_RIGTH_CLOSE);
                yield break;
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // The native iOS recorder's file is Temp.mp3 in persistentDataPath, so it replaces
            // saveMp3Path before the file is read.
            if (!File.Exists(Application.persistentDataPath + "/Temp.mp3"))
            {
                GlobalData.popTip.Show("没有录音文件，请重新录音！", PopType.POPTYPE_RIGTH_CLOSE);
                yield break;
            }
            saveMp3Path = Application.persistentDataPath + "/Temp.mp3";
        }

        audioSource.time = 0;
        Slider.scaleX = 0;
        ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;
        Btn_Play.selected = false;
        Btn_Play.touchable = true;

        byte[] bytes = File.ReadAllBytes(saveMp3Path);
        var form = new WWWForm();
        form.AddBinaryData("txtfile", bytes, "SI" + GlobalData.Uid + ".mp3");
        form.AddField("Uid", GlobalData.Uid);
        form.AddField("length", ((int)recordTimer).ToString());
        form.AddField("id", zuid.ToString());


        using (UnityWebRequest UWR = UnityWebRequest.Post("https://mp3.upload.example/api/Upload/Sound", form))
        {
            string timestamp = DateTime.Now.ToString();
            string str = GlobalData.Uid + timestamp + GlobalData.Token + form;

            UWR.SetRequestHeader("Uid", GlobalData.Uid.ToString());
            UWR.SetRequestHeader("Timestamp", timestamp);
            UWR.SetRequestHeader("Signature", BuildMd5(str));

            Debug.Log("Uid:" + GlobalData.Uid);
            Debug.Log("Timestamp:" + timestamp);


            Debug.Log("form:" + form.data.Length);
       
            GComponent gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
            gcom.width = contentPane.width;
            gcom.height = contentPane.height;
            contentPane.AddChild(gcom);

            yield return UWR.SendWebRequest();

            gcom.Dispose();

            // Network and HTTP errors both get the same tip, and the buttons are left as they
            // were.
            if (UWR.isNetworkError || UWR.isHttpError)
            {
                GlobalData.popTip.Show("网络错误！", PopType.POPTYPE_RIGTH_CLOSE);
            }
            else
            {
                Debug.Log(UWR.downloadHandler.text);
                JsonData jd = JsonMapper.ToObject(UWR.downloadHandler.text);
                // Code 0 means success. The first upload for this zuid increases ZPCount, and
                // counts of 1, 5, 10, 20 and 50 open achievements 6 to 10.
                if (jd["Code"].ValueAsInt() == 0)
                {
                    Btn_Play.touchable = true;
                    Btn_Play.grayed = false;

                    Btn_PostLuYin.touchable = true;
                    Btn_PostLuYin.grayed = false;
                    GlobalData.popTip.Show("音频上传完成！", PopType.POPTYPE_RIGTH_CLOSE);

                    //已经上传的就不加了
                    if (!isUpload)
                    {
                        isUpload = true;
                        GlobalData.ZPCount++;
                        switch (GlobalData.ZPCount)
                        {
                            case 1:
                                AddAchieveUI(6);
                                break;
                            //上传了第5个朗读作品
                            case 5:
                                AddAchieveUI(7);
                                break;
                            //上传了第10个朗读作品
                            case 10:
                                AddAchieveUI(8);
                                break;
                            //上传了第20个朗读作品
                            case 20:
                                AddAchieveUI(9);
                                break;

                            //上传了第50个朗读作品
                            case 50:
                                AddAchieveUI(10);
                                break;
                        }
                    }

                    // Clearing the clip and storing the returned URL makes the next Play press
                    // stream the uploaded file.
                    audioSource.clip = null;
                    mp3url = jd["Data"]["Url"].ValueAsString();

                    Debug.Log(mp3url);

                }
                else
                {
                    Btn_Play.touchable = false;
                    Btn_Play.grayed = true;

                    Btn_PostLuYin.touchable = false;
                    Btn_PostLuYin.grayed = true;
                    GlobalData.popTip.Show("音频上传失败,请检查网络！", PopType.POPTYPE_RIGTH_CLOSE);
                }
            }
        }
    }

    /// <summary>
    /// Shows the achievement popup for num, which is 6 to 10. It loads that achievement's image and
    /// sound for the platform, then plays the sound, sets the matching text and shows the image.
    /// Non-web platforms other than Android, the Windows editor, iOS and the macOS editor queue
    /// nothing.
    /// </summary>
    void AddAchieveUI(int num)
    {
        GComponent AchieveOpen = UIPackage.CreateObject("Public", "AchieveOpen").asCom;
        AchieveOpen.width = contentPane.width;
        AchieveOpen.height = contentPane.height;
        contentPane.AddChild(AchieveOpen);
        AchieveOpen.GetChild("Text_GetCondition").asTextField.text = "";

        AchieveOpen.GetChild("Text_Introduce").asTextField.text = "";

        GComponent gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;

        contentPane.AddChild(gcom);

        if (IsWeb)
        {
            loader.AddList(LoadFileType.Images, GlobalData.LibRemote + "chengjiu/pic/" + num + "_1.png", "chengjiu/pic/" + num + "_1.png");
            loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "chengjiu/mp3/" + num + "_2.mp3", "chengjiu/mp3/" + num + "_2.mp3");
        }
        else
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
            {
                loader.AddList(LoadFileType.Images, Application.streamingAssetsPath + "/" + "chengjiu/pic/" + num + "_1.png", "chengjiu/pic/" + num + "_1.png");
                loader.AddList(LoadFileType.Audio, Application.streamingAssetsPath + "/" + "chengjiu/mp3/" + num + "_2.mp3", "chengjiu/mp3/" + num + "_2.mp3");

            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
            {
                loader.AddList(LoadFileType.Images, "file://" + Application.streamingAssetsPath + "/" + "chengjiu/pic/" + num + "_1.png", "chengjiu/pic/" + num + "_1.png");
                loader.AddList(LoadFileType.Audio, "file://" + Application.streamingAssetsPath + "/" + "chengjiu/mp3/" + num + "_2.mp3", "chengjiu/mp3/" + num + "_2.mp3");

            }
        }
        AchieveOpen.GetChild("Img_Suo").visible = false;
        loader.StartDownAssetBundle(delegate
        {

            gcom.Dispose();

            AudioManager.AudioManagerDispose();
            AudioManager.AddAudioEffectBAudio(loader.GetAudio("chengjiu/mp3/" + num + "_2.mp3"));
            AudioManager.Play_AudioEffectBDic();

            AchieveOpen.GetController("c1").SetSelectedIndex(0);
            switch (num)
            {
                case 6:
                    AchieveOpen.GetChild("Text_Introduce").asTextField.text = "恭喜你，上传了第1个作品，获得了“初音未来”的勋章！";

                    break;
                case 7:
                    AchieveOpen.GetChild("Text_Introduce").asTextField.text = "恭喜你，上传了第5个作品，获得了“多才多艺”的勋章！";

                    break;
                case 8:
                    AchieveOpen.GetChild("Text_Introduce").asTextField.text = "恭喜你，上传了第10个作品，获得了“余音缭绕”的勋章！";

                    break;
                case 9:
                    AchieveOpen.GetChild("Text_Introduce").asTextField.text = "恭喜你，上传了第20个作品，获得了“才高八斗”的勋章！";

                    break;
                case 10:
                    AchieveOpen.GetChild("Text_Introduce").asTextField.text = "恭喜你，上传了第50个作品，获得了“学富五车”的勋章！";

                    break;

            }
            (AchieveOpen.GetChild("Loader_Img").asLoader as MyGLoader).texture = new NTexture(loader.GetTextureData("chengjiu/pic/" + num + "_1.png"));
        },false);
        // Closing disposes the image loader and the popup and stops AudioManager's sound.
        AchieveOpen.GetChild("Btn_Close").onClick.Add(delegate
        {
            (AchieveOpen.GetChild("Loader_Img").asLoader as MyGLoader).Dispose();
            AchieveOpen.Dispose();
            AudioManager.AudioManagerDispose();

        });
    }
    public override void OnDisable()
    {
    }
    /// <summary>
    /// When the screen is destroyed, it restarts LingDu with isFollow off on the first of ErGeUI,
    /// RaoKouLingUI or TongYaoUI found on GlobalData.Instance.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        StopAllCoroutines();

        if (GlobalData.Instance.GetComponent<ErGeUI>() != null)
        {
            ErGeUI _ErGeUI = GlobalData.Instance.GetComponent<ErGeUI>();
            _ErGeUI.StopAllCoroutines();
            _ErGeUI.isFollow = false;
            _ErGeUI.StartCoroutine(_ErGeUI.LingDu());
        }
        else if (GlobalData.Instance.GetComponent<RaoKouLingUI>() != null)
        {
            RaoKouLingUI RaoKouLing = GlobalData.Instance.GetComponent<RaoKouLingUI>();
            RaoKouLing.isFollow = false;
            RaoKouLing.StopAllCoroutines();
            RaoKouLing.StartCoroutine(RaoKouLing.LingDu());
        }
        else if (GlobalData.Instance.GetComponent<TongYaoUI>() != null)
        {
            TongYaoUI TongYao = GlobalData.Instance.GetComponent<TongYaoUI>();
            TongYao.StopAllCoroutines();
            TongYao.isFollow = false;
            TongYao.StartCoroutine(TongYao.LingDu());
        }


    }
}
