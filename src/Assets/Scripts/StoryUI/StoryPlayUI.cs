/*
 * Plays one story chapter as a five-page horizontal picture book. tempstr, which StoryUI sets just
 * after adding this component, prefixes every audio and picture URL. Start queues page 1, the
 * intro audio and the ending audio. ShowUI plays the intro and then page 1's narration, while
 * LoadImg keeps fetching pages until the list holds five. After each page's narration, TurnPage
 * scrolls forward when autoplay is on, and onScrollEnd updates step and plays that page's audio,
 * so narration and scrolling drive each other until page 5 finishes and OnStroyDone plays the
 * ending and offers to close. Update cancels drags that would move past the first or last page.
 */
using FairyGUI;
using UnityEngine;

public class StoryPlayUI : FGUI
{
	/// <summary>
	/// Chapter key such as "2_1", set by StoryUI after AddComponent and read in Start, which Unity
	/// runs later.
	/// </summary>
	public string tempstr;

	private GList List_Story;

	private bool isClick;

	/// <summary>
	/// Page currently narrated, 1-based, matching the "_" + step suffix of the audio and picture
	/// keys.
	/// </summary>
	private int step = 1;

	/// <summary>
	/// Number of the last page requested; LoadImg raises it before each request.
	/// </summary>
	private int num = 1;

	/// <summary>
	/// Only the very first narration of page 1 gets the extra 2f argument in PlayMp3.
	/// </summary>
	private bool isFirstPlay;

	private Vector3 startpos = Vector3.zero;

	/// <summary>
	/// Cleared when the user scrolls back to an earlier page, so TurnPage stops advancing on its
	/// own; set again when the scroll lands on the same page or a later one.
	/// </summary>
	private bool isAutoPlay = true;

	public override void Awake()
	{
	}

	public override void Start()
	{
		// Audio and picture for page 1 are stored under "storyMp3"/"storyImg" + tempstr + "_" +
		// step keys, which ShowUI and PlayMp3 use to look them up.
		loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "gushi/mp3/" + tempstr + "_" + step + ".mp3", "storyMp3" + tempstr + "_" + step);
		loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "gushi/mp3/" + tempstr + "begin.mp3", "");
		loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "gushi/mp3/" + tempstr + "end.mp3", "");
		loader.AddList(LoadFileType.Images, GlobalData.LibRemote + "gushi/pic/" + tempstr + "_" + step + ".png", "storyImg" + tempstr + "_" + step);
		if (IsWeb)
		{
			loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "storyplayui.unity3d", "");
			loader.StartDownAssetBundle(delegate
			{
				UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "storyplayui.unity3d"));
				ShowUI();
			});
		}
		else
		{
			AddGuiResByLocal("storyplayui");
			loader.StartDownAssetBundle(ShowUI);
		}
	}

	private void ShowUI()
	{
		AddGuiToScreen("StoryPlayUI", "StoryPlayUI");
		AddTVFarme();
		// The listen button's y is kept at a fixed fraction of the pane height, so its position
		// scales with the screen.
		contentPane.GetChild("Btn_Listen").y = 0.86527777f * contentPane.height;
		contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
		contentPane.GetChild("Btn_Listen").onClick.Add(OnClick);
		List_Story = contentPane.GetChild("List_Story").asList;
		List_Story.RemoveChildrenToPool();
		List_Story.scrollPane.onScroll.Add(delegate
		{
			// Plays the page-turn clip while dragging only when the effect source is idle and
			// there is more than one page to turn to.
			if (!AudioManager._AudioSource_AudioEffectA.isPlaying && List_Story.numChildren > 1)
			{
				AudioManager.PlayAudioEffectA(Resources.Load<AudioClip>("book1"));
			}
		});
		List_Story.scrollPane.onScrollEnd.Add(delegate
		{
			// If the old step is past the page now in view, the user went backwards. For example,
			// with step 3 and page index 1 in view, 3 > 2 turns autoplay off.
			if (step > List_Story.GetFirstChildInView() + 1)
			{
				isAutoPlay = false;
			}
			else
			{
				isAutoPlay = true;
			}
			// The first visible index is 0-based, so adding 1 gives the page number used in the
			// audio keys.
			step = List_Story.GetFirstChildInView() + 1;
			PlayMp3();
		});
		GComponent gComponent = List_Story.AddItemFromPool().asCom;
		gComponent.GetChild("Loader_Story").asLoader.texture = new NTexture(loader.GetTextureData("storyImg" + tempstr + "_" + step.ToString()));
		gComponent.width = contentPane.width;
		gComponent.height = contentPane.height;
		gComponent.onTouchBegin.Add(delegate
		{
			startpos = Input.mousePosition;
			isClick = true;
		});
		gComponent.onTouchEnd.Add(delegate
		{
			isClick = false;
		});
		// Starts the page-2 fetch while the intro audio plays; num goes from 1 to 2 on entry.
		LoadImg();
		AudioManager.AudioManagerDispose();
		AudioManager.AddAudioEffectBAudio(loader.GetAudio(GlobalData.LibRemote + "gushi/mp3/" + tempstr + "begin.mp3"));
		// Page 1's narration starts only once the intro clip has finished.
		AudioManager.Play_AudioEffectBDic(PlayMp3);
	}

	private void AddTVFarme()
	{
		AddFarme(contentPane.GetChild("Btn_Return"), isCanScrool: false, 0f, 0f);
		AddFarme(contentPane.GetChild("Btn_Listen"), isCanScrool: false, 0f, 0f);
	}

	private void LoadImg()
	{
		num++;
		// Each finished download adds a page and calls LoadImg again, so the chain runs until the
		// list holds five pages, pages 1 to 5.
		if (List_Story.numChildren < 5)
		{
			loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "gushi/mp3/" + tempstr + "_" + num + ".mp3", "storyMp3" + tempstr + "_" + num);
			loader.AddList(LoadFileType.Images, GlobalData.LibRemote + "gushi/pic/" + tempstr + "_" + num + ".png", "storyImg" + tempstr + "_" + num);
			loader.StartDownAssetBundle(delegate
			{
				// The download can complete after the list was disposed by the return button; in
				// that case nothing is added and the chain ends.
				if (List_Story == null)
				{
					return;
				}
				GComponent gComponent = List_Story.AddItemFromPool().asCom;
				gComponent.GetChild("Loader_Story").asLoader.texture = new NTexture(loader.GetTextureData("storyImg" + tempstr + "_" + num));
				gComponent.width = contentPane.width;
				gComponent.height = contentPane.height;
				gComponent.onTouchBegin.Add(delegate
				{
					startpos = Input.mousePosition;
					isClick = true;
					List_Story.touchable = false;
					// Touching a later page blocks list touches for half a second; TouchEnable is
					// found by name through Invoke.
					Invoke("TouchEnable", 0.5f);
				});
				gComponent.onTouchEnd.Add(delegate
				{
					isClick = false;
				});
				LoadImg();
			}, isCanClearLastList: false);
		}
	}

	private void TouchEnable()
	{
		List_Story.touchable = true;
	}

	private void OnClick(EventContext e)
	{
		string text = (e.sender as GObject).name;
		Debug.Log(text);
		// Only the return and listen buttons are handled. Listen falls through to PlayMp3 to
		// replay the current page, and any other sender returns.
		if (text != "Btn_Return")
		{
			if (text != "Btn_Listen")
			{
				return;
			}
		}
		else
		{
			GlobalData.Instance.StopAllCoroutines();
			for (int i = 0; i < List_Story.numChildren; i++)
			{
				// The page loaders are disposed one by one before the screen itself, which is
				// disposed with isRemove: false.
				List_Story.GetChildAt(i).asCom.GetChild("Loader_Story").asLoader.Dispose();
			}
			Dispose(isRemove: false);
			return;
		}
		PlayMp3();
	}

	private void PlayMp3()
	{
		// Any audio still playing is cleared before the current page's clip is queued, so rapid
		// scrolling does not stack narrations.
		AudioManager.AudioManagerDispose();
		Debug.Log(step);
		if (step == 1)
		{
			if (!isFirstPlay)
			{
				isFirstPlay = true;
				AudioManager.AddAudioEffectBAudio(loader.GetAudio("storyMp3" + tempstr + "_" + step), 2f);
			}
			else
			{
				AudioManager.AddAudioEffectBAudio(loader.GetAudio("storyMp3" + tempstr + "_" + step));
			}
		}
		else
		{
			AudioManager.AddAudioEffectBAudio(loader.GetAudio("storyMp3" + tempstr + "_" + step));
		}
		AudioManager.Play_AudioEffectBDic(delegate
		{
			// Page 5 is the last page: it ends the story instead of scheduling a page turn.
			if (step == 5)
			{
				GRoot.inst.touchable = true;
				OnStroyDone();
			}
			else
			{
				// TurnPage runs 1.5 seconds after the narration ends and scrolls only if
				// isAutoPlay is still set. The resulting scroll end then calls PlayMp3 for the
				// next page.
				Invoke("TurnPage", 1.5f);
			}
		});
	}

	private void TurnPage()
	{
		if (isAutoPlay)
		{
			List_Story.ScrollToView(List_Story.GetFirstChildInView() + 1);
		}
	}

	private void OnStroyDone()
	{
		AudioManager.AudioManagerDispose();
		// Plays the ending clip, then shows a tip whose close callback disposes this screen.
		AudioManager.AddAudioEffectBAudio(loader.GetAudio(GlobalData.LibRemote + "gushi/mp3/" + tempstr + "end.mp3"), 1f);
		AudioManager.Play_AudioEffectBDic(delegate
		{
			GlobalData.popTip.Show("故事播放完了！", PopType.POPTYPE_RIGTH_CLOSE, null, delegate
			{
				Dispose(isRemove: false);
			});
		});
	}

	public override void Update()
	{
		base.Update();
		if (contentPane != null)
		{
			// With only one page loaded there is nowhere to scroll, so any drag is cancelled.
			if (List_Story.numChildren == 1)
			{
				List_Story.scrollPane.CancelDragging();
			}
			if (isClick)
			{
				if (List_Story.GetFirstChildInView() == 0)
				{
					// On the first page, a rightward finger move at scroll position 0 would pull
					// past the start, so it is cancelled.
					if (startpos.x < Input.mousePosition.x && List_Story.scrollPane.posX == 0f)
					{
						List_Story.scrollPane.CancelDragging();
					}
				}
				else if (List_Story.GetFirstChildInView() == List_Story.numChildren - 1 && startpos.x > Input.mousePosition.x)
				{
					// On the last loaded page, a leftward finger move would pull past the end, so
					// it is cancelled.
					List_Story.scrollPane.CancelDragging();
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
		if (IsTv)
		{
			// Closing the player always shows the StoryUI pane again, though on non-TV builds
			// StoryUI never hid it; on TV its frames come back as well.
			GlobalData.Instance.GetComponent<StoryUI>().ShowAllFarme();
		}
		GlobalData.Instance.GetComponent<StoryUI>().contentPane.visible = true;
	}
}
