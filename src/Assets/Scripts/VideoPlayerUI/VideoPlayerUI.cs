/*
 * Plays a remote video full-screen with a play/pause toggle, a time label and a seek slider. Start
 * loads the UI package from a web asset bundle or locally, and ShowUI then stops all sound, hides
 * the other root GUI objects, finds four bar images under the Canvas object and starts the Video
 * player on the 1080.mp4 URL. Update waits until frames and a texture exist, sizes the bars once
 * to letterbox the picture, and on every frame recomputes the clip length and writes the time text
 * and slider position. The slider's change handler turns its value, read as a percentage, into a
 * seek time.
 */
using FairyGUI;
using UnityEngine;
using UnityEngine.Video;

public class VideoPlayerUI : FGUI
{
    VideoPlayer videoPlayer;

    GTextField Text_Time;
    GSlider Slider;
    GButton Btn_Play;

    /// <summary>
    /// Clip length in seconds, recomputed in Update as frameCount / frameRate.
    /// </summary>
    float movieLength;
    /// <summary>
    /// Set by SetDown once the bars are sized, so that setup runs only once.
    /// </summary>
    bool isSet;
    RectTransform leftImage, rightImage, upImage, downImage;
    GImage bg;
    private int currentHour;
    private int currentMinute;
    private int currentSecond;
    private int clipHour;
    private int clipMinute;
    private int clipSecond;

    public override void Awake()
    {
    }

    public override void Start()
    {
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "videoplayer.unity3d");
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "videoplayer.unity3d"));
                ShowUI();
            });
        }
        else
        {
            AddGuiResByLocal("videoplayer");
            ShowUI();
        }
    }

    private void ShowUI()
    {
        AddGuiToScreen("VideoPlayer", "VideoPlayer");
        AudioManager.StopAllSound();
        // Hides every root child except the one whose game object is named VideoPlayer.
        for (int i = 0; i < GRoot.inst.numChildren; i++)
        {
            if (GRoot.inst.GetChildAt(i).displayObject.gameObject.name != "VideoPlayer")
            {
                GRoot.inst.GetChildAt(i).visible = false;
            }
        }

        leftImage = GameObject.Find("Canvas").transform.Find("Left_Image").GetComponent<RectTransform>();
        rightImage = GameObject.Find("Canvas").transform.Find("Right_Image").GetComponent<RectTransform>();
        upImage = GameObject.Find("Canvas").transform.Find("Up_Image").GetComponent<RectTransform>();
        downImage = GameObject.Find("Canvas").transform.Find("Down_Image").GetComponent<RectTransform>();

        Btn_Play = contentPane.GetChild("Btn_Play").asButton;
        Btn_Play.onClick.Add(BtnClick);
        contentPane.GetChild("bg").onClick.Add(BtnClick);


        videoPlayer = GameObject.Find("Video").GetComponent<VideoPlayer>();

        videoPlayer.url = GlobalData.LibRemote + "1080.mp4";
        videoPlayer.enabled = true;
        videoPlayer.Play();

        Text_Time = contentPane.GetChild("Text_Time").asTextField;
        Slider = contentPane.GetChild("Slider").asSlider;
        Slider.onChanged.Add(onChanged);
        Slider.value = 0;
        // The bg cover stays opaque with the loading text until Update's first setup pass makes it
        // transparent.
        contentPane.GetChild("bg").alpha = 1;

        Text_Time.text = "正在加载中";
    }

    void BtnClick(EventContext e)
    {
        string click_name = (e.sender as GObject).name;
        Debug.Log(click_name);
        if (click_name == "Btn_Play")
        {
            // Selected pauses playback; unselected resumes it.
            if (Btn_Play.selected)
            {
                videoPlayer.Pause();
            }
            else
            {
                videoPlayer.Play();
            }
        }
        else if (click_name == "bg")
        {
            // A tap on the background toggles the three controls together, using the slider's
            // visibility as the state.
            if (!Slider.visible)
            {
                Text_Time.visible = true;
                Btn_Play.visible = true;
                Slider.visible = true;
            }
            else
            {
                Text_Time.visible = false;
                Btn_Play.visible = false;
                Slider.visible = false;
            }
        }
    }

    private void onChanged(EventContext context)
    {
        // Ignored before any frames are known, since the clip length is not known yet.
        if (videoPlayer.frameCount == 0)
            return;

        // Seeking resumes playback and unselects the play button; slider 25 on a 200-second clip
        // seeks to 50 s.
        videoPlayer.Play();
        Btn_Play.selected = false;
        videoPlayer.time = (Slider.value * movieLength) / 100;
    }

    public override void Update()
    {
        base.Update();
        if (videoPlayer == null || videoPlayer.frameCount == 0)
            return;

        // First pass after a texture exists: hide the controls, clear the bg cover and size the
        // bars.
        if (!isSet)
        {
            if (videoPlayer.texture == null)
                return;
            Text_Time.visible = false;
            Btn_Play.visible = false;
            Slider.visible = false;
            contentPane.GetChild("bg").alpha = 0;
            // Screen-to-video ratios, the smaller being the fit scale; a 1920×1080 screen with
            // 1280×720 video gives 1.5 both ways, so the else branch runs and draws zero-width
            // side bars.
            float bili_W = (float)Screen.width / videoPlayer.texture.width;
            float bili_H = (float)Screen.height / videoPlayer.texture.height;
            if (bili_W < bili_H)
            {
                //视频横屏
                upImage.sizeDelta = new Vector2(Screen.width, (Screen.height - bili_W * videoPlayer.texture.height) / 2);
                // Top and bottom bars each get half the leftover height; a 1080×1920 screen with
                // 1920×1080 video gives bili_W 0.5625, a 607.5-high picture, and two bars about
                // 656 high centered at y ±632.
                upImage.anchoredPosition3D = new Vector3(Screen.width / 2, (Screen.height - (Screen.height - bili_W * videoPlayer.texture.height) / 2) / 2, 0);
                downImage.sizeDelta = new Vector2(Screen.width, (Screen.height - bili_W * videoPlayer.texture.height) / 2);
                downImage.anchoredPosition3D = new Vector3(Screen.width / 2, -(Screen.height - (Screen.height - bili_W * videoPlayer.texture.height) / 2) / 2, 0);
            }
            else
            {
                //视频竖屏
                leftImage.sizeDelta = new Vector2((Screen.width - bili_H * videoPlayer.texture.width) / 2, Screen.height);
                // Side bars each take half the leftover width and sit at plus or minus half their
                // own width on x, the left bar positive and the right negative.
                leftImage.anchoredPosition3D = new Vector3((Screen.width - bili_H * videoPlayer.texture.width) / 2 / 2, 0, 0);
                rightImage.anchoredPosition3D = new Vector3(-(Screen.width - bili_H * videoPlayer.texture.width) / 2 / 2, 0, 0);
                rightImage.sizeDelta = new Vector2((Screen.width - bili_H * videoPlayer.texture.width) / 2, Screen.height);
            }
            SetDown();
        }

        // Length and position are truncated to whole seconds, then split into hours, minutes and
        // seconds, so 3725.8 s shows as 01:02:05.
        movieLength = (float)videoPlayer.frameCount / videoPlayer.frameRate;

        clipHour = (int)movieLength / 3600;
        clipMinute = ((int)movieLength - clipHour * 3600) / 60;
        clipSecond = ((int)movieLength - clipHour * 3600 - clipMinute * 60);

        currentHour = (int)videoPlayer.time / 3600;
        currentMinute = ((int)videoPlayer.time - currentHour * 3600) / 60;
        currentSecond = ((int)videoPlayer.time - currentHour * 3600 - currentMinute * 60);

        Text_Time.text = string.Format("{0:D2}:{1:D2}:{2:D2} / {3:D2}:{4:D2}:{5:D2}", currentHour, currentMinute, currentSecond, clipHour, clipMinute, clipSecond);
        // The slider shows the position as a percentage of the clip, matching the division by 100
        // in onChanged.
        Slider.value = (float)(videoPlayer.time / movieLength * 100);
    }

    void SetDown()
    {
        isSet = true;
    }
}
