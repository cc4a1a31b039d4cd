/*
 * Drives a tongue-twister recital screen: it loads a full recording, a title clip and one clip per
 * line, builds the title and line lists from the static JsonData, then highlights and scrolls
 * lines in step with playback. Start queues every download and calls ShowUI only from the loader's
 * completion callback, so widgets and clips exist before any playback method runs. Listen mode
 * plays the full clip through audioSource, with LingDu timing highlights from playtime, which
 * Update advances. Follow mode instead queues the separate clips on AudioManager, whose callbacks
 * move the highlight. ShiScrollNum is the shared cursor both modes use.
 */
using UnityEngine;
using FairyGUI;
using UnityEngine.Networking;
using UnityEngine.Events;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;

public class RaoKouLingUI : FGUI {
	/// <summary>
	/// Static id set before this component is added; it forms every audio file name and loader key,
	/// e.g. zuid 7 gives "7.mp3", "7_bt.mp3" and "7_1.mp3".
	/// </summary>
	public static int zuid;
	string biaoti;
	/// <summary>
	/// Static content record read under "Data": "biaoti" (title), "ju1" (lines split by '$') and
	/// "interval" (seconds split by '|').
	/// </summary>
	public static JsonData jd;
	GList List_Title;
	GList List_Shi;
	private GButton Btn_Play;
	private GLoader Sliderbg, Slider;
	private GImage ScrollBall;
	private AudioSource audioSource;
	GTextField Text_Time;
	/// <summary>
	/// '|'-separated durations: the first is the title's highlight time, and entry 1+i is line i's.
	/// </summary>
	string interval;
	/// <summary>
	/// Seconds of actual playback since the last highlight change; Update adds to it only while
	/// audioSource is playing, so pausing also pauses LingDu's waits.
	/// </summary>
	float playtime;
	/// <summary>
	/// Index of the highlighted line in List_Shi; -1 means the title (or nothing) is highlighted.
	/// </summary>
	int ShiScrollNum = -1;
	public bool isFollow;
	private bool isFollowStop = false;
	/// <summary>
	/// Static so that a later visit to this screen can refocus the button last used to leave it;
	/// Btn_Return clears it.
	/// </summary>
	public static string TVChoiceBtnName;
	/// <summary>
	/// Loading overlay created by AddProgressTwo and disposed when the rename request answers.
	/// </summary>
	GComponent gcom;
	public override void Awake()
	{
	}
	public override void Start () {
		// Takes the fourth AudioSource on the "AudioMananger" object; clearing its clip keeps
		// Update idle until LingDu assigns one.
		audioSource = GameObject.Find("AudioMananger").GetComponents<AudioSource>()[3];
		audioSource.clip = null;
		if (IsWeb)
		{
			loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "tangshi/mp3/"+zuid + ".mp3", "TSAll" + zuid);
			loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "tangshi/mp3/" + zuid + "_bt.mp3", "TSBT"+ zuid+"_bt");
		}
		else
		{
			if (Application.platform == RuntimePlatform.Android|| Application.platform == RuntimePlatform.WindowsPlayer)
			{
				loader.AddList(LoadFileType.Audio, "file://" + Application.streamingAssetsPath + "/tangshi/mp3/" + zuid + ".mp3", "TSAll" + zuid);
				loader.AddList(LoadFileType.Audio, "file://" + Application.streamingAssetsPath + "/tangshi/mp3/" + zuid + "_bt.mp3", "TSBT" + zuid + "_bt");
            }
            else
            {
				loader.AddList(LoadFileType.Audio, Application.streamingAssetsPath + "/tangshi/mp3/" + zuid + ".mp3", "TSAll"+zuid);
				loader.AddList(LoadFileType.Audio, Application.streamingAssetsPath + "/tangshi/mp3/" + zuid + "_bt.mp3", "TSBT"+zuid+"_bt");
			}
		}
		// Queues one line clip per '$' segment of ju1, numbered from 1, so a three-line text loads
		// "_1" to "_3". List_Shi and both playback modes rely on this same count.
		for (int i = 0; i <  jd["Data"]["ju1"].ValueAsString().Split('$').Length; i++)
		{
            if (IsWeb)
            {
				loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "tangshi/mp3/" + zuid + "_" + (i + 1) + ".mp3", "TSJu" + zuid + "_" + (i + 1));
			}
			else
			{
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsPlayer)
                {
					loader.AddList(LoadFileType.Audio, "file://" + Application.streamingAssetsPath + "/tangshi/mp3/" + zuid + "_" + (i + 1) + ".mp3", "TSJu" + zuid + "_" + (i + 1));
				}
                else
                {
					loader.AddList(LoadFileType.Audio, Application.streamingAssetsPath + "/tangshi/mp3/" + zuid + "_" + (i + 1) + ".mp3", "TSJu" + zuid + "_" + (i + 1));
				}
            }
        }
        if (IsWeb)
        {
			loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "raokoulingui.unity3d", "");
			// ShowUI runs only in this callback, after the queued audio and UI package have been
			// handled by the loader.
			loader.StartDownAssetBundle(delegate
			{
				UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "raokoulingui.unity3d",false));
				ShowUI();
			},true);
		}
        else
        {
			AddGuiResByLocal("raokoulingui");
			loader.StartDownAssetBundle(ShowUI,true);
		}
		
		
	}
    void ShowUI()
    {
		AddGuiToScreen("RaoKouLingUI", "RaoKouLingUI");
		contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
		contentPane.GetChild("Btn_MyWork").onClick.Add(OnClick);
		contentPane.GetChild("Btn_OtherWork").onClick.Add(OnClick);
		contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
		contentPane.GetChild("Btn_Try").onClick.Add(OnClick);
		contentPane.GetChild("Btn_Listen").onClick.Add(OnClick);
		contentPane.GetChild("Btn_Play").onClick.Add(OnClick);
		contentPane.GetChild("Btn_Follow").onClick.Add(OnClick);
		List_Title = contentPane.GetChild("List_Title").asList;
		// Clears pooled items so that the items added below are the only ones in the list.
		List_Title.RemoveChildrenToPool();
		List_Shi = contentPane.GetChild("List_Shi").asList;
		List_Shi.RemoveChildrenToPool();
		Btn_Play = contentPane.GetChild("Btn_Play").asButton;
		Text_Time = contentPane.GetChild("Text_Time").asTextField;
		Text_Time.text ="00:00/00:00";
		Sliderbg = contentPane.GetChild("Mp3Progress").asCom.GetChild("bg").asLoader;
		ScrollBall = contentPane.GetChild("Mp3Progress").asCom.GetChild("ScrollBall").asImage;
		Slider = contentPane.GetChild("Mp3Progress").asCom.GetChild("Silder").asLoader;
		biaoti = jd["Data"]["biaoti"].ValueAsString();
		interval = jd["Data"]["interval"].ValueAsString();
		for (int i = 0; i < biaoti.Length; i++)
		{
			// One title item per character, e.g. a four-character title yields four items.
			List_Title.AddItemFromPool().asCom.GetChild("Text_Zi").asTextField.text =biaoti.ToCharArray()[i].ToString();
		}

		string ju1 = jd["Data"]["ju1"].ValueAsString();
		string ju1_PY = jd["Data"]["ju1_py"].ValueAsString();
		int index = -1;
		int count = 0;
		for (int i = 0; i < ju1.Split('$').Length; i++)
		{
			Debug.Log(ju1.Split('$')[i]);
			GComponent com = List_Shi.AddItemFromPool().asCom;
			com.GetChild("List_Line").asList.RemoveChildrenToPool();
			string text = ju1.Split('$')[i];
			// Spaces are removed, so each List_Line item holds exactly one visible character.
			text = text.Replace(" ", "");
			for (int j = 0; j < text.ToCharArray().Length; j++)
			{
				if (j < text.ToCharArray().Length)
				{
					index++;
				}
				// Negative gap draws the character items closer together.
				com.GetChild("List_Line").asList.columnGap = -15;
				GComponent comline = com.GetChild("List_Line").asList.AddItemFromPool().asCom;
				comline.GetChild("Text_Zi").asTextField.text = text.ToCharArray()[j].ToString();
                if (GlobalData.PinYinSwitch)
                {
					if (j < text.ToCharArray().Length)
					{
						string stripped = System.Text.RegularExpressions.Regex.Replace(comline.GetChild("Text_Zi").asTextField.text,
									"[\\[ \\] \\^ \\-_*×――(^)（^）$%~!@#$…&%￥—+=<>《》!！??？:：•`·、。，；,.;\"‘’“”-]", "");
						count++;
					}
				}
			}
		}
		// Listen mode starts automatically when the screen opens.
		StartCoroutine(LingDu());
		// The delay runs the focus-frame setup one frame-ish later than ShowUI; a CancelInvoke
		// from Listen or Follow within that time also cancels it.
		Invoke("AddTVFarme", 0.1f);
	}
	/// <summary>
	/// Adds TV focus frames to the seven buttons and focuses the one remembered in TVChoiceBtnName,
	/// else Btn_OtherWork.
	/// </summary>
	void AddTVFarme()
    {
		AddFarme(contentPane.GetChild("Btn_OtherWork"));
		AddFarme(contentPane.GetChild("Btn_Return"));
		AddFarme(contentPane.GetChild("Btn_MyWork"));
		AddFarme(contentPane.GetChild("Btn_Play"));
		AddFarme(contentPane.GetChild("Btn_Try"));
		AddFarme(contentPane.GetChild("Btn_Listen"));
		AddFarme(contentPane.GetChild("Btn_Follow"));
		if (!string.IsNullOrEmpty(TVChoiceBtnName))
		{
			ShowFarme(contentPane.GetChild(TVChoiceBtnName));
		}
        else
        {
			ShowFarme(contentPane.GetChild("Btn_OtherWork"));
		}
	}
	public IEnumerator LingDu()
	{
		Btn_Play.grayed = false;
		Btn_Play.touchable = true;
		playtime = 0;
		ShiScrollNum = -1;
		// Assigns the full recording before PlayZuoPin; AudioManager clips are disposed so they do
		// not overlap it.
		audioSource.clip = loader.GetAudio("TSAll" + zuid);
		AudioManager.AudioManagerDispose();
		PlayZuoPin();
		Btn_Play.selected = true;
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
		// Waits on playtime rather than wall time, so highlights stay aligned with the audio
		// across pauses.
		yield return new WaitUntil(() => playtime >= float.Parse(interval.Split('|')[0]));
		for (int i = 0; i < jd["Data"]["ju1"].ValueAsString().Split('$').Length; i++)
		{
			playtime = 0;
			ShiScrollNum++;
            if (ShiScrollNum == 0)
            {//从零开始在此之前的没有。
				for (int t = 0; t < List_Title.numChildren; t++)
				{
					List_Title.GetChildAt(t).asCom.GetChild("Panel_Zi").visible = false;
				}
			}
            else if(ShiScrollNum>0)
            {
				List_Shi.GetChildAt(ShiScrollNum-1).asCom.GetChild("Panel_Line").visible = false;
			}
            // Scrolls up to two lines ahead so that upcoming lines are visible. With 5 lines and
            // ShiScrollNum 3, 5 > 5 fails and 5 > 4 holds, so it scrolls to index 4.
            if (List_Shi.numChildren > (ShiScrollNum + 2))
            {
				List_Shi.ScrollToView(ShiScrollNum + 2);
			}
            else if (List_Shi.numChildren > (ShiScrollNum + 1))
            {
				List_Shi.ScrollToView(ShiScrollNum + 1);
			}
            else
            {
				List_Shi.ScrollToView(ShiScrollNum);
			}
			List_Shi.GetChildAt(ShiScrollNum).asCom.GetChild("Panel_Line").visible = true;
			// playtime was reset at the top of this iteration, so each wait measures only this
			// line's duration.
			yield return new WaitUntil(() => playtime >= float.Parse(interval.Split('|')[1 + i]));
		}
	}
	/// <summary>
	/// Follow mode: disables Btn_Play, then plays the title clip and each line clip through
	/// AudioManager. The callbacks advance ShiScrollNum and move the highlight, so audioSource
	/// stays idle and Update does not reset the view.
	/// </summary>
	public void FollowDu()
	{
		Slider.scaleX = 0;
		ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;
		Btn_Play.selected = false;
		Btn_Play.grayed = true;
		Btn_Play.touchable = false;
		Text_Time.text = "00:00";
		ShiScrollNum = -1;

		AudioManager.AudioManagerDispose();
		Btn_Play.selected = true;
		for (int i = 0; i < List_Title.numChildren; i++)
		{
			List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = false;
		}
		for (int i = 0; i < List_Shi.numChildren; i++)
		{
			List_Shi.GetChildAt(i).asCom.GetChild("Panel_Line").visible = false;
		}

		// Title clip with no delay; its callback highlights the title characters.
		AudioManager.AddAudioEffectBAudio(loader.GetAudio("TSBT" + zuid + "_bt"),0, delegate {
			for (int i = 0; i < List_Title.numChildren; i++)
			{
				List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = true;
			}
		});
		// Delay for the first line clip, equal to the title clip's length in seconds.
		float dealyTime = loader.GetAudio("TSBT" + zuid + "_bt").length;
		for (int i = 0; i < jd["Data"]["ju1"].ValueAsString().Split('$').Length; i++)
		{
			AudioManager.AddAudioEffectBAudio(loader.GetAudio("TSJu" + zuid + "_" + (i + 1)), dealyTime, delegate { ShiScrollNum++;dealyTime = loader.GetAudio("TSJu" + zuid + "_" + (ShiScrollNum + 1)).length+2; if (ShiScrollNum == 0)
			{//从零开始在此之前的没有。
				for (int t = 0; t < List_Title.numChildren; t++)
				{
					List_Title.GetChildAt(t).asCom.GetChild("Panel_Zi").visible = false;
				}
			}else if (ShiScrollNum > 0)
			{
				List_Shi.GetChildAt(ShiScrollNum - 1).asCom.GetChild("Panel_Line").visible = false;
			}

			List_Shi.GetChildAt(ShiScrollNum).asCom.GetChild("Panel_Line").visible = true;
				if (List_Shi.numChildren > (ShiScrollNum + 2))
				{
					List_Shi.ScrollToView(ShiScrollNum + 2);
				}
				else if (List_Shi.numChildren > (ShiScrollNum + 1))
				{
					List_Shi.ScrollToView(ShiScrollNum + 1);
				}
				else
				{
					List_Shi.ScrollToView(ShiScrollNum);
				}
			});
		}
		// Starts the queued clips; the final callback hides the highlight of the line ShiScrollNum
		// last reached.
		AudioManager.Play_AudioEffectBDic(delegate { List_Shi.GetChildAt(ShiScrollNum).asCom.GetChild("Panel_Line").visible = false; });
	}
	/// <summary>
	/// Toggles audioSource: it plays if idle and pauses if already playing.
	/// </summary>
	private void PlayZuoPin()
	{
		if (!audioSource.isPlaying)
		{
			audioSource.Play();
		}
		else
		{
			audioSource.Pause();
		}
	}
	/// <summary>
	/// Returns shared playback state to "nothing highlighted" before switching modes.
	/// </summary>
	private void ShiScrollInit()
    {
		AudioManager.AudioManagerDispose();
		AudioManager.AudioEffectVolumns = 1;
		Btn_Play.selected = false;
		ShiScrollNum = -1;
	}

    /// <summary>
    /// Full-screen overlay sized to the panel, shown while the rename request is pending.
    /// </summary>
    void AddProgressTwo() {
        gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        contentPane.AddChild(gcom);
        gcom.width = contentPane.width;
        gcom.height = contentPane.height;
    }
    /// <summary>
    /// Dispatches on the clicked object's name; every branch first restores AudioManager volume to
    /// 1.
    /// </summary>
    private void OnClick(EventContext e)
	{
		string btnName = (e.sender as GObject).name;
		Debug.Log(btnName);
		AudioManager.AudioEffectVolumns = 1;
		
		switch (btnName)
		{
			// Clears the remembered focus, tears this screen down and re-shows the HappySquareUI
			// panel.
			case "Btn_Return":
				TVChoiceBtnName = "";
				AudioManager.AudioManagerDispose();
				base.StopAllCoroutines();
				PlayExitSound();
				Dispose(false);
				GlobalData.Instance.GetComponent<HappySquareUI>().ShowAllFarme();
				GlobalData.Instance.GetComponent<HappySquareUI>().contentPane.visible = true;
				break;
			case "Btn_MyWork":
				TVChoiceBtnName = "Btn_MyWork";
				AudioManager.AudioManagerDispose();
				PlayClickSound();
				base.StopAllCoroutines();
				// On TV the screen is disposed; elsewhere it is only hidden, so it still exists
				// behind the opened work screen.
				if (IsTv)
				{
					Dispose(false);
				}
				else
				{
					HideAllFarme();
					contentPane.visible = false;
				}
				GlobalData.Instance.gameObject.AddComponent<MyRaoKouLingWork>();
				break;
			case "Btn_OtherWork":
				TVChoiceBtnName = "Btn_OtherWork";
				base.StopAllCoroutines();
				AudioManager.AudioManagerDispose();
				PlayClickSound();
				if (IsTv)
				{
					Dispose(false);
				}
				else
				{
					HideAllFarme();
					contentPane.visible = false;
				}
				// The other-works screen receives this poem's id and title.
				OtherWrokRaoKouLing other = GlobalData.Instance.gameObject.AddComponent<OtherWrokRaoKouLing>();
				other.zuid = zuid;
				other.BTName = biaoti;
				break;
			case "Btn_Try":
				// On web or TV, recording is refused with a popup; frames are hidden while it is
				// open and restored on close.
				if (IsWeb || IsTv)
				{
					HideAllFarme();
					GlobalData.popTip.Show("请到移动设备上进行！", PopType.POPTYPE_RIGTH_CLOSE, null, delegate
					{
						ShowAllFarme();
					});
				}
                else
                {
					// A user whose name still equals the account or the guest name must set a name
					// before recording.
					if (GlobalData.UserBbName == GlobalData.UserAccount || GlobalData.UserBbName == "游客")
					{
						GComponent Com_ChangeName = UIPackage.CreateObject("Public", "Com_ChangeName").asCom;
						Com_ChangeName.width = contentPane.width;
						Com_ChangeName.height = contentPane.height;
						GTextField Text_Name = Com_ChangeName.GetChild("Text_Name").asTextField;
						Text_Name.text = "";
						contentPane.AddChild(Com_ChangeName);
						Com_ChangeName.GetChild("Btn_Close").onClick.Add(delegate
						{
							Com_ChangeName.Dispose();
						});
						Com_ChangeName.GetChild("Btn_Confirm").onClick.Add(delegate
						{
							if (string.IsNullOrEmpty(Text_Name.text))
							{
								GlobalData.popTip.Show("名字不能为空", PopType.POPTYPE_RIGTH_CLOSE);
							}
							else
							{
								// Names whose GetStringLength exceeds 10 are rejected before any
								// request is sent.
								if (GlobalData.Instance.GetStringLength(Text_Name.text) > 10)
								{
									GlobalData.popTip.Show("名字大于限制长度，中文最多取5个，英文最多取10个！", PopType.POPTYPE_RIGTH_CLOSE);
								}
								else
								{
									AddProgressTwo();
									XmlCommand.UpdateUserName(Text_Name.text, loader);
									loader.StartDownAssetBundle(delegate
									{
                                        if (gcom != null)
                                        {
											gcom.Dispose();
                                        }
                                        // Code 0 means success: the name is stored, the main UI
                                        // refreshes and the recording screen opens with the same
                                        // jd. Any other code shows the server's Msg.
                                        JsonData data = JsonMapper.ToObject(loader.GetString("UpdateUserName", true));
										if (data["Code"].ValueAsInt() == 0)
										{
											Com_ChangeName.Dispose();
											GlobalData.UserBbName = Text_Name.text;
											GlobalData.Instance.GetComponent<MainUI>().ChangeUesrInfo();
											StopAllCoroutines();
											AudioManager.AudioManagerDispose();
											GlobalData.Instance.gameObject.AddComponent<LeYuanLuYin>().jd = jd;
										}
										else
										{
											GlobalData.popTip.Show(data["Msg"].ValueAsString(), PopType.POPTYPE_RIGTH_CLOSE, null, null, "", 3);
										}
									}, false);
								}
							}
						});
					}
					else
					{
						AudioManager.AudioManagerDispose();
						StopAllCoroutines();
						GlobalData.Instance.gameObject.AddComponent<LeYuanLuYin>().jd = jd;
					}
                }

				break;
			// Restarts listen mode from the start; isFollow false lets Update reset the view when
			// the audio stops.
			case "Btn_Listen":
				AudioManager.AudioManagerDispose();
				// Stops the pending AddTVFarme call if it has not run yet.
				CancelInvoke();
				ShiScrollInit();
				isFollow = false;
				StopAllCoroutines();
				StartCoroutine(LingDu());
				break;
			case "Btn_Follow":
                AudioManager.AudioManagerDispose();
				CancelInvoke();
				ShiScrollInit();
				isFollow = true;
				StopAllCoroutines();
				FollowDu();
				break;
			// Pauses if playing. When stopped at time 0, LingDu restarts, as its highlights must
			// start at the beginning. Otherwise playback resumes from the paused point.
			case "Btn_Play":
				if (audioSource.isPlaying)
				{
					audioSource.Pause();
				}
				else
				{
					if (audioSource.time == 0)
					{
						StopAllCoroutines();
						StartCoroutine(LingDu());
					}
					else if(isFollowStop==false)
                    {
						audioSource.Play();
					}
				}
				break;
		}
	}
	/// <summary>
	/// Formats seconds as "mm:ss", with minutes taken within the hour: 3725 gives hour 1, minute
	/// 125/60 = 2... minute (3725-3600)/60 = 2 and second 125%60 = 5, returning "02:05".
	/// </summary>
	private string ChangeTime(float time)
	{
		string m;
		string s;
		int hour = (int)time / 3600;
		int minute = (int)(time - hour * 3600) / 60;
		int second = (int)(time - hour * 3600) % 60;
		string h = hour < 10 ? "0" + hour : hour + "";
		if (minute < 10)
		{
			m = "0" + minute;
		}
		else
		{
			m = minute + "";
		}
		if (second < 10)
		{
			s = "0" + second;
		}
		else
		{
			s = second + "";
		}
		return m + ":" + s;
	}
	/// <summary>
	/// Each frame this advances playtime and the progress bar while audio plays, and resets the
	/// listen view when playback sits at zero.
	/// </summary>
	public override void Update()
	{
		base.Update();
		if (audioSource.clip == null)
		{
			return;
		}
		if (audioSource.isPlaying)
		{
			playtime += Time.deltaTime;
			Slider.scaleX = audioSource.time / audioSource.clip.length;
			// Centres the ball on the filled end of the bar, e.g. width 400 and scale 0.5 put its
			// centre at x 200.
			ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;
			Text_Time.text = ChangeTime(audioSource.time);
		}
		else
		{
            // Follow mode leaves audioSource idle, so the reset is skipped to keep AudioManager's
            // highlights.
            if (!isFollow)
            {
                // A time of zero separates a stopped clip from a paused one; this reset repeats
                // every frame while that holds.
                if (audioSource.time == 0)
                {
					// Guards frames that arrive when the panel no longer exists.
					if (contentPane == null)
                    {
						return;
                    }
					List_Shi.ScrollToView(0);
					audioSource.time = 0;
					Slider.scaleX = 0;
					ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;
					Btn_Play.selected = false;
					Text_Time.text = "00:00";
					for (int i = 0; i < List_Shi.numChildren; i++)
					{
						List_Shi.GetChildAt(i).asCom.GetChild("Panel_Line").visible = false;
					}
				}
            }
			
		}
	}
	public override void OnDisable()
	{

	}

    public override void OnDestroy()
    {
		base.OnDestroy();

	}
}
