/*
 * Writes the video's elapsed and total time as HH:MM:SS / HH:MM:SS into a UI Text every frame,
 * using the VideoPlayer on the same object.
 */
using UnityEngine;

/// <summary>
/// 视频控制
/// </summary>
public class VideoController : MonoBehaviour {

    UnityEngine.Video.VideoPlayer videoPlayer;
    public UnityEngine.UI.Text videoTimeText;
    int currentHour;
    int currentMinute;
    int currentSecond;
    int clipHour;
    int clipMinute;
    int clipSecond;


    void Start () {
        videoPlayer = GetComponent<UnityEngine.Video.VideoPlayer>();
        Debug.Log("视频总帧数" + videoPlayer.frameCount);
        Debug.Log(videoPlayer.clip.length);
        // The total is split once in Start from clip.length, so a clip must be assigned. Example:
        // 3725.4 s gives 01:02:05.
        clipHour = (int)videoPlayer.clip.length / 3600;
        clipMinute = (int)(videoPlayer.clip.length - clipHour * 3600) / 60;
        clipSecond = (int)(videoPlayer.clip.length- clipHour * 3600 - clipMinute*60) ;
    }
	

	void Update () {
        ShowVideoTime();
	}

    /// <summary>
    /// 显示视频时间
    /// </summary>
    void ShowVideoTime()
    {
        // The cast binds before the division, so whole seconds are divided as integers.
        currentHour = (int)videoPlayer.time / 3600;
         currentMinute = (int)(videoPlayer.time - currentHour*3600) / 60;
        currentSecond = (int)(videoPlayer.time - currentHour * 3600 - currentMinute * 60);


        videoTimeText.text= string.Format("{0:D2}:{1:D2}:{2:D2} / {3:D2}:{4:D2}:{5:D2}", currentHour, currentMinute, currentSecond,clipHour,clipMinute,clipSecond);
        Debug.Log("视频时间" + videoPlayer.time);
    }
}
