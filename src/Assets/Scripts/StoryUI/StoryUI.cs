/*
 * Shows one story's chapter screen. StoryListUI supplies the static jd (that story's JSON) and
 * StoryIndex before Start runs. Start queues the story's intro and full-read audio and adds the UI
 * package. ShowUI then plays the intro, fills five chapter entries from jd and unlocks them by
 * learning progress. Clicking an unlocked chapter adds StoryPlayUI with a chapter key such as
 * "2_1". Btn_Play plays the whole-story audio, and Btn_Return disposes this screen and shows
 * StoryListUI again.
 */
using FairyGUI;
using LitJson;
using UnityEngine;

public class StoryUI : FGUI
{
	/// <summary>
	/// Static so StoryListUI can set it just after AddComponent; it also numbers every audio and
	/// picture URL here.
	/// </summary>
	public static int StoryIndex = 1;

	public static JsonData jd;

	private GList List_Story;

	public override void Awake()
	{
	}

	public override void Start()
	{
		// StoryIndex.mp3 plays when the screen opens, and StoryIndex + "all.mp3" plays from
		// Btn_Play.
		loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "gushi/mp3/" + StoryIndex + ".mp3", "");
		loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "gushi/mp3/" + StoryIndex + "all.mp3", "");
		if (IsWeb)
		{
			loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "storyui.unity3d", "");
			loader.StartDownAssetBundle(delegate
			{
				UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "storyui.unity3d"));
				ShowUI();
			});
		}
		else
		{
			loader.StartDownAssetBundle(delegate
			{
				AddGuiResByLocal("storyui");
				ShowUI();
			});
		}
	}

	private void ShowUI()
	{
		AddGuiToScreen("StoryUI", "StoryUI");
		AudioManager.PlayAudioEffectA(loader.GetAudio(GlobalData.LibRemote + "gushi/mp3/" + StoryIndex + ".mp3"));
		contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
		contentPane.GetChild("Btn_Play").onClick.Add(OnClick);
		contentPane.GetChild("Text_MyWork").asTextField.text = "" + jd["StoryName"];
		List_Story = contentPane.GetChild("List_Story").asList;
		List_Story.RemoveChildrenToPool();
		for (int i = 0; i < 5; i++)
		{
			GComponent gComponent = List_Story.AddItemFromPool().asCom;
			// Chapter titles come from the keys StoryChapters1 to StoryChapters5 of the story's
			// JSON.
			gComponent.GetChild("Text_StoryName").asTextField.text = i + 1 + "、" + jd["StoryChapters" + (i + 1)];
			Debug.Log(contentPane.GetChild("Text_Type").asTextField.text);
			// StoryDetail supplies two texts: the part before the first '$' becomes the type
			// label, and its second line becomes the tip. The text must contain a line break, or
			// Split('\n')[1] throws.
			contentPane.GetChild("Text_Type").asTextField.text = jd["StoryDetail"].ValueAsString().Split('$')[0];
			contentPane.GetChild("Text_Tip").asTextField.text = jd["StoryDetail"].ValueAsString().Split('\n')[1];
			(gComponent.GetChild("Loader_Com").asCom.GetChild("Loader_Story").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "gushi/pic/" + StoryIndex + "_" + (i + 1) + ".png");
			// Progress is measured from this story's first group. For example, StoryIndex 2 with
			// LearnZuId 7 gives 7 - 5 = 2, which unlocks chapters 1 and 2 and masks the rest.
			if (GlobalData.LearnZuId - (StoryIndex - 1) * 5 > i)
			{
				gComponent.GetChild("Group_Mask").visible = false;
				gComponent.onClick.Add(OnClick);
			}
			else
			{
				gComponent.GetChild("Group_Mask").visible = true;
			}
			// A name such as "Story2_3" lets OnClick match the "Story" prefix and pass "2_3" on as
			// the chapter key.
			gComponent.name = "Story" + StoryIndex + "_" + (i + 1);
		}
		if (IsTv)
		{
			// Frames are added a tenth of a second later, by name through Invoke, on TV builds
			// only.
			Invoke("AddFarmeInvoke", 0.1f);
		}
	}

	private void AddFarmeInvoke()
	{
		AddFarme(List_Story.GetChildAt(0), isCanScrool: true, 0f, 0f);
		AddFarme(List_Story.GetChildAt(1), isCanScrool: true, 0f, 0f);
		AddFarme(List_Story.GetChildAt(2), isCanScrool: true, 0f, 0f);
		AddFarme(List_Story.GetChildAt(3), isCanScrool: true, 0f, 0f);
		AddFarme(List_Story.GetChildAt(4), isCanScrool: true, 0f, 0f);
		AddFarme(contentPane.GetChild("Btn_Play"), isCanScrool: false, 0f, 0f);
		AddFarme(contentPane.GetChild("Btn_Return"), isCanScrool: false, 0f, 0f);
	}

	private void OnClick(EventContext e)
	{
		string text = (e.sender as GObject).name;
		Debug.Log(text);
		if (text.Substring(0, 5) == "Story")
		{
			// Drops the "Story" prefix, turning "Story2_3" into "2_3", the key StoryPlayUI puts
			// into its file names.
			string tempstr = text.Remove(0, 5);
			AudioManager._AudioSource_AudioEffectA.clip = loader.GetAudio(GlobalData.LibRemote + "gushi/mp3/" + StoryIndex + "all.mp3");
			AudioManager.AudioManagerDispose();
			PlayClickSound();
			if (IsTv)
			{
				HideAllFarme();
				// The pane is hidden only on TV builds; StoryPlayUI.OnDestroy later sets it
				// visible again.
				contentPane.visible = false;
			}
			// tempstr is assigned after AddComponent but before StoryPlayUI.Start runs, which is
			// where it is first used.
			GlobalData.Instance.gameObject.AddComponent<StoryPlayUI>().tempstr = tempstr;
		}
		else if (text == "Btn_Return")
		{
			// Disposes with isRemove: false, then shows the StoryListUI pane that was hidden when
			// this screen opened.
			Dispose(isRemove: false);
			GlobalData.Instance.GetComponent<StoryListUI>().contentPane.visible = true;
			if (IsTv)
			{
				GlobalData.Instance.GetComponent<StoryListUI>().ShowAllFarme();
			}
		}
		else if (text == "Btn_Play")
		{
			AudioManager.AudioManagerDispose();
			AudioManager.PlayAudioEffectA(loader.GetAudio(GlobalData.LibRemote + "gushi/mp3/" + StoryIndex + "all.mp3"));
		}
	}

	public override void Update()
	{
		base.Update();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}
}
