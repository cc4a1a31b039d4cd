/*
 * Plays sound through four AudioSources on one object: a looping background channel, effect
 * channels A and B, and a channel C that no play method here uses. Start builds a name-to-clip
 * lookup from AudioClipArray and binds the sources, so every static Play method needs Start to
 * have run first. Channel B can also play a queued sequence: clips are registered with
 * AddAudioEffectBAudio, played one after another by Play_AudioEffectBDic with per-clip delays and
 * actions, and cleared with Clear_AudioEffectBDic. All state is static and shared, and the
 * singleton only hosts coroutines and Invoke timers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class AudioManager : MonoBehaviour
{

    public AudioClip[] AudioClipArray;
    public static float AudioBackgroundVolumns = 1f;
    public static float AudioEffectVolumns = 1f;
    private static AudioManager _instance;
    public static Dictionary<string, AudioClip> _DicAudioClipLib;
    private static AudioSource[] _AudioSourceArray;
    public static AudioSource _AudioSource_BackgroundAudio;
    public static AudioSource _AudioSource_AudioEffectA;
    public static AudioSource _AudioSource_AudioEffectB;
    public static AudioSource _AudioSource_AudioEffectC;
    public static Dictionary<AudioClip, float> _AudioEffectBDic = new Dictionary<AudioClip, float>();//存储audioeffectb和延迟时间
    public static Dictionary<AudioClip, Action> _AudioEffectBActionDic = new Dictionary<AudioClip, Action>();//audioeffectb附带的动作
    private static bool isDestory = false;//停止播放
    public static float EffectBPlayTime = 0;//当前音效播放时间

    void Start()
    {
        _DicAudioClipLib = new Dictionary<string, AudioClip>();
        // Null slots are skipped; two clips with the same name make Add throw, which aborts Start
        // before the AudioSources below are bound.
        foreach (AudioClip key in AudioClipArray)
        {
            if (key != null)
                _DicAudioClipLib.Add(key.name, key);
        }
        // Channels follow the order of the components on this object, so fewer than four
        // AudioSources make the indexing below throw.
        _AudioSourceArray = GetComponents<AudioSource>();
        _AudioSource_BackgroundAudio = _AudioSourceArray[0];
        _AudioSource_AudioEffectA = _AudioSourceArray[1];
        _AudioSource_AudioEffectB = _AudioSourceArray[2];
        _AudioSource_AudioEffectC = _AudioSourceArray[3];
    }

    public static AudioManager Instance
    {
        get
        {
            // _instance is not set anywhere in this class, so the first access takes GlobalData's
            // audioManager reference and caches it.
            if (_instance == null)
            {
                _instance = GlobalData.Instance.audioManager;
            }

            return _instance;
        }
    }

    /// <summary>
    /// 设置要播放的音效
    /// </summary>
    public static void AddAudioEffectBAudio(AudioClip audioClip,float dealyTime=0,Action action=null)
    {
        // Dictionary.Add throws for a clip that is already queued, so clear before building a new
        // sequence. Adding while the sequence runs changes the collection it enumerates, and its
        // next step throws.
        _AudioEffectBDic.Add(audioClip, dealyTime);
        if(action!=null)
        {
            _AudioEffectBActionDic.Add(audioClip, action);
        }
    }

    /// <summary>
    /// 开始播放数组中的音效
    /// </summary>
    public static void Play_AudioEffectBDic(Action action=null)
    {
        Instance.StartCoroutine(Play_AudioEffectBDicIE(action));
    }

    /// <summary>
    /// 清空字典
    /// </summary>
    public static void Clear_AudioEffectBDic()
    {
        if(_AudioEffectBDic!=null)
        {
            _AudioEffectBDic.Clear();
        }
        if(_AudioEffectBActionDic!=null)
        {
            _AudioEffectBActionDic.Clear();
        }
    }

    /// <summary>
    /// Example: clip a (delay 0) and clip b (delay 1.5, with an action) are queued. a starts at
    /// once. After a stops playing, the coroutine waits 1.5 s, runs b's action, resets
    /// EffectBPlayTime and starts b. Once b stops, Endaction runs.
    /// </summary>
    static IEnumerator Play_AudioEffectBDicIE(Action Endaction=null)
    {
        isDestory = false;
        foreach (AudioClip s in _AudioEffectBDic.Keys)
        {

            float time;
            _AudioEffectBDic.TryGetValue(s, out time);
            yield return new WaitUntil(() => !_AudioSource_AudioEffectB.isPlaying);
            yield return new WaitForSeconds(time);
            if (_AudioEffectBActionDic.ContainsKey(s))
            {
                Action action;
                _AudioEffectBActionDic.TryGetValue(s, out action);
                action();
            }
            EffectBPlayTime = 0;
            PlayAudioEffectB(s);
        }

        if(_AudioSource_AudioEffectB.clip!=null)
        {
            yield return new WaitUntil(() => !_AudioSource_AudioEffectB.isPlaying);
        }

        Debug.Log("全部播放完了");
        if (Endaction!=null)
        {
            Endaction();
        }
        // Only the action map is cleared here. The clip-delay map keeps its entries until
        // Clear_AudioEffectBDic, so calling Play_AudioEffectBDic again replays the same clips
        // without their actions.
        _AudioEffectBActionDic.Clear();
        EffectBPlayTime = 0;
    }

    /// <summary>
    /// 暂停播放
    /// </summary>
    public static void PlayOprStopAudioEffectB()
    {
        if(_AudioSource_AudioEffectB.isPlaying)
        {
            _AudioSource_AudioEffectB.Pause();
        }
        else
        {
            _AudioSource_AudioEffectB.Play();
        }
    }

    void Update()
    {
        // Counts only frames in which B is playing, so paused time is not added. The sequence
        // resets it to 0 before each clip; direct PlayAudioEffectB calls do not.
        if(_AudioSource_AudioEffectB.isPlaying)
        {
            EffectBPlayTime += Time.deltaTime;
        }
    }

    public static void PlayBackground(AudioClip audioClip)
    {
        _AudioSource_BackgroundAudio.volume = AudioBackgroundVolumns;
        if (audioClip)
        {
            _AudioSource_BackgroundAudio.loop = true;
            _AudioSource_BackgroundAudio.clip = audioClip;
            _AudioSource_BackgroundAudio.Play();
        }
        else
        {
            Debug.Log("[AudioManager.cs/PlayBackground()] audioClip==null !");
        }
    }

    public static void PlayBackground(string strAudioName)
    {
        if (!string.IsNullOrEmpty(strAudioName))
        {
            // Unknown names throw KeyNotFoundException; null or empty names only log.
            PlayBackground (_DicAudioClipLib[strAudioName]);
        }
        else
        {
            Debug.LogWarning("[AudioManager.cs/PlayBackground()] strAudioName==null !");
        }
    }

    public static void PlayAudioEffectA(AudioClip audioClip)
    {
        _AudioSource_AudioEffectA.volume = AudioEffectVolumns;
        if (audioClip)
        {
            _AudioSource_AudioEffectA.clip = audioClip;
            _AudioSource_AudioEffectA.Play();
        }
        else
        {
            Debug.LogWarning("[AudioManager.cs/PlayAudioEffectA()] audioClip==null ! Please Check! ");
        }
        
    }

    public static void PlayAudioEffectB(AudioClip audioClip,Action action=null,float time=0)
    {
        if (audioClip)
        {
            _AudioSource_AudioEffectB.clip = audioClip;
            _AudioSource_AudioEffectB.volume = AudioEffectVolumns;
            _AudioSource_AudioEffectB.Play();
            // Only one completion action is tracked. A second call with an action overwrites
            // EffectBDoneAction and DealyTime, and the earlier Invoke still fires and runs the
            // newer action. Example: a 2.5 s clip with time 1 runs the action after 3.5 s. Without
            // an action no timer is set and time is ignored.
            if(action!=null)
            {
                EffectBDoneAction = action;
                DealyTime = time;
                Instance.EffectBPlayDoneAction1();
            }
        }
        else
        {
            Debug.LogWarning("[AudioManager.cs/PlayAudioEffectB()] audioClip==null ! Please Check! ");
        }
        
    }

    static Action EffectBDoneAction;
    static float DealyTime;
    public void EffectBPlayDoneAction1()
    {
        if(_AudioSource_AudioEffectB.clip!=null)
        {
             Invoke("EffectBPlayDoneAction2", _AudioSource_AudioEffectB.clip.length + DealyTime);
        }
    }

    public void EffectBPlayDoneAction2()
    {
        DealyTime = 0;
        if(EffectBDoneAction!=null)
        {
            EffectBDoneAction();
        }
    }

    public static void PlayAudioEffectA(string strAudioEffctName)
    {
        if (!string.IsNullOrEmpty(strAudioEffctName))
        {
            PlayAudioEffectA (_DicAudioClipLib[strAudioEffctName]);
        }
        else
        {
            Debug.LogWarning("[AudioManager.cs/PlayAudioEffectA()] strAudioEffctName==null ! Please Check! ");
        }
    }

    public static void PlayAudioEffectB (string strAudioEffctName)
    {
        if (!string.IsNullOrEmpty (strAudioEffctName)) {
            PlayAudioEffectB (_DicAudioClipLib [strAudioEffctName]);
        } else
        {
            Debug.LogWarning ("[AudioManager.cs/PlayAudioEffectB()] strAudioEffctName==null ! Please Check! ");
        }
    }

    /// <summary>
    /// J禁止声音
    /// </summary>
    public static void StopAllSound()
    {
        // Returns early if any of the first three sources is unbound, so before Start nothing is
        // stopped. Only sources that hold a clip are stopped.
        if (_AudioSource_BackgroundAudio == null)
            return;
        if (_AudioSource_AudioEffectA == null)
            return;
        if (_AudioSource_AudioEffectB == null)
            return;

        if (_AudioSource_BackgroundAudio.clip != null)
        {
            _AudioSource_BackgroundAudio.Stop();
        }

        if (_AudioSource_AudioEffectA.clip != null)
        {
            _AudioSource_AudioEffectA.Stop();
        }

        if (_AudioSource_AudioEffectB.clip != null)
        {
            _AudioSource_AudioEffectB.Stop();
        }

        if (_AudioSource_AudioEffectC.clip != null)
        {
            _AudioSource_AudioEffectC.Stop();
        }
    }

    public static void AudioManagerDispose()
    {
        StopAllSound();
        // Cancels the sequence coroutine and any other coroutine on the instance; timers scheduled
        // with Invoke by PlayAudioEffectB are not cancelled here.
        Instance.StopAllCoroutines();
        Clear_AudioEffectBDic();
    }
}
