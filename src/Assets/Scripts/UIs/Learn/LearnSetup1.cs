/*
 * Runs the first teaching step, which walks the learner through the day's characters one at a
 * time. For each one it shows the pinyin, a word and an example sentence, loads the character card
 * image, and plays the character, word and sentence sounds in a chain. When that audio ends it
 * moves to the next character on its own. The six Btn_DouZi buttons jump straight to a character.
 * Btn_NextPage and Btn_LastPage step forward or back. Every move goes through NextZi, which always
 * advances CurrentZiLen by one, so callers first set it one below the target. Leaving with
 * Btn_Next, or finishing the last character, sets isNextClick, and OnDestroy then opens
 * LearnSetup2.
 */
using System;
using FairyGUI;
using FTRuntime;
using UnityEngine;
using System.Xml;
using LitJson;
using System.Text.RegularExpressions;


/// <summary>
/// 游戏教学部分的界面
/// </summary>
public class LearnSetup1 : FGUI
{
    private int type;

    /// <summary>
    /// Read once when the component is created. It sets how many character slots get filled and
    /// where automatic advancing stops.
    /// </summary>
    private int ZiLeranNum = GlobalData.LearnZiCount;
    GButton Btn_Next;//下一步按钮
    GTextField Text_PY;//拼音

    GTextField Text_Ci;//词语
    GTextField Text_Ju;//例句
    GTextField Text_Zi;

    /// <summary>
    /// Matches any character above code 255, so joining the matches drops ASCII and Latin-1 text
    /// such as digits, letters and punctuation. For example, "ab你好1" becomes "你好".
    /// </summary>
    Regex reg = new Regex(@"[^\x00-\xff]"); //正则表达式，用于匹配汉字

    GButton Btn_NextPage;//下一页按钮
    GButton Btn_LastPage;//上一页按钮

    GLoader Loader_ZiAnim;//汉字笔画动画占位

    /// <summary>
    /// Zero-based index of the character on screen. It is used as the index into every '|' or '$'
    /// separated list in GlobalData.LearnJson["Data"].
    /// </summary>
    int CurrentZiLen = 0;//当前了解汉字的数量

    bool isNextClick;//进入下一步

    /// <summary>
    /// Clip objects that Update centres on screen once; NextZi destroys them before showing the
    /// next character.
    /// </summary>
    GameObject bihua, swf;

    int id;

    string str;

    public XmlNodeList xmlNodeList;

	public override void Awake()
	{
		AddGuiResByLocal("learnsetup1");
		if (IsTv)
			GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().LearnSetup1Load(ShowUI);
	}

	public override void Start()
	{
	}

	/// <summary>
	/// Types 3 and 4 take today's or tomorrow's XML node list from GlobalData; types 1, 2 and any
	/// other value leave xmlNodeList unchanged.
	/// </summary>
	public void Init(int type)
	{
		this.type= type;
		switch (type)
		{
			case 1:
			case 2:
				break;
			case 3:
				xmlNodeList = GlobalData.TodayXmlNode;
				break;
			case 4:
				xmlNodeList = GlobalData.TomorrowXmlNode;
				break;
			default:
				break;
		}
	}

    /// <summary>
    /// Bounds are read every frame, but each isXxxSet flag limits placement to one move per
    /// character; NextZi clears the flags.
    /// </summary>
    Bounds bihuabounds;
    Bounds swfbounds;
    bool isBiHuaSet;
    bool isSwfSet;
    public override void Update()
    {
        base.Update();
        if (bihua != null)
        {
            bihuabounds = bihua.GetComponent<SwfClip>().currentWorldBounds;
            // A zero centre or zero extents means the clip has no bounds yet, so placement waits
            // for a later frame.
            if (bihuabounds.center != Vector3.zero && bihuabounds.extents != Vector3.zero && !isBiHuaSet)
            {
                Vector2 zi = GRoot.inst.LocalToGlobal(new Vector2(Text_Zi.x + Text_Zi.width / 2, Text_Zi.y + Text_Zi.height / 2));
                // FairyGUI's global y grows downward while Unity screen y grows upward, so the
                // value is flipped before ScreenToWorldPoint.
                zi.y = Screen.height - zi.y;
                Vector3 ziWorldPos = GlobalData.Instance.StageCamera.ScreenToWorldPoint(zi);
                // Subtracting the clip's own bounds centre moves its visual centre, not its pivot,
                // onto the centre of Text_Zi.
                bihua.transform.localPosition = new Vector3(ziWorldPos.x - bihuabounds.center.x, ziWorldPos.y - bihuabounds.center.y, 0);
                isBiHuaSet = true;
            }
        }
        if (swf != null)
        {
            swfbounds = swf.GetComponent<SwfClip>().currentWorldBounds;
            if (swfbounds.center != Vector3.zero && swfbounds.extents != Vector3.zero && !isSwfSet)
            {
                swfbounds = swf.GetComponent<SwfClip>().currentWorldBounds;
                Vector3 Loader_ZiAnimpos = GRoot.inst.LocalToGlobal(new Vector2(Loader_ZiAnim.x + Loader_ZiAnim.width / 2, Loader_ZiAnim.y + Loader_ZiAnim.height / 2));
                Loader_ZiAnimpos.y = Screen.height - Loader_ZiAnimpos.y;
                Vector3 animWorldPos = GlobalData.Instance.StageCamera.ScreenToWorldPoint(Loader_ZiAnimpos);
                swf.transform.localPosition = new Vector3(animWorldPos.x - swfbounds.center.x, animWorldPos.y - swfbounds.center.y, 0);
                isSwfSet = true;
            }
        }
    }

    /// <summary>
    /// Builds the screen and shows the character at CurrentZiLen (0 on first entry). It is called
    /// by the loader callback in Awake on TV, or directly by whoever adds this component.
    /// </summary>
    public void ShowUI()
    {
        AddGuiToScreen("LearnSetup1", "LearnSetup1");
        for (int i = 1; i < 7; i++)
            contentPane.GetChild("Btn_DouZi" + i).onClick.Add(OnClick);
        // Only the first ZiLeranNum Text_Zi slots get a character; OnClick relies on the remaining
        // slots staying empty to ignore their buttons.
        for (int i = 0; i < ZiLeranNum; i++)
        {
            print(contentPane.GetChild("Text_Zi" + (i + 1)).asTextField);
            contentPane.GetChild("Text_Zi" + (i + 1)).asTextField.text = GlobalData.LearnJson["Data"]["Word"].ValueAsString().Split('|')[i];//显示汉字
            AddFarme(contentPane.GetChild("Btn_DouZi" + (i+1)));//添加聚焦
        }

        Text_PY = contentPane.GetChild("Text_PY").asTextField;
        Text_Ci = contentPane.GetChild("Text_Ci").asTextField;
        Text_Ju = contentPane.GetChild("Text_Ju").asTextField;
        Text_Zi = contentPane.GetChild("Text_Zi").asTextField;
        Loader_ZiAnim = contentPane.GetChild("Loader_ZiAnim").asLoader;

        str = "";
        // Sentences are separated by '$' and words by '|'. With a Juzi of "我是1。$你好" and index 0,
        // the regex keeps only "我是".
        MatchCollection maches = reg.Matches(GlobalData.LearnJson["Data"]["Juzi"].ValueAsString().Split('$')[CurrentZiLen]);//例句
        for (int i = 0; i < maches.Count; i++)
        {
            str += maches[i].Value;
        }
        Text_Ju.text = str;


        str = "";
        maches = reg.Matches(GlobalData.LearnJson["Data"]["Ciyu"].ValueAsString().Split('|')[CurrentZiLen]);//词语
        for (int i = 0; i < maches.Count; i++)
        {
            str += maches[i].Value;
        }
        Text_Ci.text = str;

        Text_PY.text = GlobalData.LearnJson["Data"]["Zipingyin"].ValueAsString().Split('|')[CurrentZiLen];//拼音
        Text_Zi.text = "";

        // WordId supplies the key for both the card texture (id + ".png") and the "zi", "ci" and
        // "ju" audio clips queued below.
        id = int.Parse(GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|')[CurrentZiLen]);
        Loader_ZiAnim.texture = new NTexture(loader.GetTextureData(id + ".png"));//汉字卡片

        Btn_Next = contentPane.GetChild("Btn_Next").asButton;
        Btn_NextPage = contentPane.GetChild("Btn_NextPage").asButton;
        Btn_LastPage = contentPane.GetChild("Btn_LastPage").asButton;
        Btn_Next.onClick.Add(OnClick);
        Btn_NextPage.onClick.Add(OnClick);
        Btn_LastPage.onClick.Add(OnClick);
        AddFarme(Btn_Next);
        AddFarme(Btn_NextPage);
        AddFarme(Btn_LastPage);
        // Queued in order: character at half volume, then the word and the sentence. The callback
        // passed to Play_AudioEffectBDic runs after the queue finishes.
        AudioManager.AddAudioEffectBAudio(loader.GetAudio("zi" + id),0.5f);
        AudioManager.AddAudioEffectBAudio(loader.GetAudio("ci" + id), 1);
        AudioManager.AddAudioEffectBAudio(loader.GetAudio("ju" + id),1);
        // Advances automatically unless this is already the last character. From ShowUI the last
        // character just stays on screen.
        AudioManager.Play_AudioEffectBDic(() => { 
            if(CurrentZiLen < ZiLeranNum - 1)
            {
                AudioManager.Clear_AudioEffectBDic();
                NextZi();
            }
        });
    }

    /// <summary>
    /// 加载下一个汉字
    /// </summary>
    private void NextZi()
    {
        // Clears the current character's clips, sounds and GlobalData coroutines before the index
        // moves, so nothing from the old character keeps playing or stays placed.
        UnityEngine.Object.DestroyImmediate(bihua, true);
        UnityEngine.Object.DestroyImmediate(swf, true);
        AudioManager.StopAllSound();
        AudioManager.Clear_AudioEffectBDic();
        GlobalData.Instance.StopAllCoroutines();
        // Always +1. Jumps work by setting CurrentZiLen to target − 1 first, so it must never be
        // left below -1.
        CurrentZiLen = CurrentZiLen + 1;
        isBiHuaSet = false;
        isSwfSet = false;

        str = "";
        MatchCollection maches = reg.Matches(GlobalData.LearnJson["Data"]["Juzi"].ValueAsString().Split('$')[CurrentZiLen]);
        for (int i = 0; i < maches.Count; i++)
        {
            str += maches[i].Value;
        }
        Text_Ju.text = str;


        str = "";
        maches = reg.Matches(GlobalData.LearnJson["Data"]["Ciyu"].ValueAsString().Split('|')[CurrentZiLen]);
        for (int i = 0; i < maches.Count; i++)
        {
            str += maches[i].Value;
        }
        Text_Ci.text = str;

        Text_PY.text = GlobalData.LearnJson["Data"]["Zipingyin"].ValueAsString().Split('|')[CurrentZiLen];
        Text_Zi.text = "";

        id = int.Parse(GlobalData.LearnJson["Data"]["WordId"].ValueAsString().Split('|')[CurrentZiLen]);
        Loader_ZiAnim.texture = new NTexture(loader.GetTextureData(id + ".png"));//汉字卡片

        AudioManager.AddAudioEffectBAudio(loader.GetAudio("zi" + id), 0.5f);
        AudioManager.AddAudioEffectBAudio(loader.GetAudio("ci" + id), 1);
        AudioManager.AddAudioEffectBAudio(loader.GetAudio("ju" + id), 1);
        AudioManager.Play_AudioEffectBDic(()=> {
            if (CurrentZiLen < ZiLeranNum - 1)
            {
                AudioManager.Clear_AudioEffectBDic();
                NextZi();
            }
            else
            {
                // After the last character's audio, the step ends the same way Btn_Next does.
                MonoBehaviour.Destroy(bihua);
                MonoBehaviour.Destroy(swf);
                AudioManager.Clear_AudioEffectBDic();
                isNextClick = true;
                Dispose();
            }
        });
    }

    private void OnClick(EventContext e)
    {
        var name = (e.sender as GObject).name;

        //点击了兜字按钮
        if (name.Substring(0,name.Length-1) == "Btn_DouZi")
        {
            int dou = int.Parse(name.Substring(name.Length-1, 1));
            if (!string.IsNullOrEmpty(contentPane.GetChild("Text_Zi"+dou).asTextField.text))//题目不为空
            {
                if (CurrentZiLen == dou-1) return;//如果正在显示，不执行
                // For Btn_DouZi4, dou is 4. CurrentZiLen becomes 2, and NextZi raises it to 3, the
                // fourth character.
                CurrentZiLen = dou - 2;
                NextZi();
                return;
            }
            else//题目空着的话，不做响应
            {
                return;
            }
        }

        switch (name)
        {
            // isNextClick is the flag OnDestroy checks before opening the next step.
            case "Btn_Next":
                GlobalData.Instance.StopAllCoroutines();
                MonoBehaviour.Destroy(bihua);
                MonoBehaviour.Destroy(swf);
                AudioManager.AudioManagerDispose();
                isNextClick = true;
                Dispose();
                break;
            case "Btn_NextPage":
                if (CurrentZiLen < ZiLeranNum - 1) NextZi();
                break;
            case "Btn_LastPage":
                if (CurrentZiLen > 0)
                {
                    // Going back from index 3 sets 1, and NextZi then shows index 2.
                    CurrentZiLen = CurrentZiLen - 2;
                    NextZi();
                }
                break;

        }
    }

    /// <summary>
    /// Moves on to LearnSetup2 only when this step was finished or skipped forward. On TV,
    /// LearnSetup2's Awake does its own loading.
    /// </summary>
    public override void OnDestroy()
    {
        if (isNextClick)
        {
            if (IsTv)
            {
                GlobalData.Instance.gameObject.AddComponent<LearnSetup2>();
                return;
            }
            GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().LearnSetup2Load();
            // While the step-2 loader is still running, progress is shown and the show is left to
            // the loader. Otherwise the UI is created right away.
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
    }
}
