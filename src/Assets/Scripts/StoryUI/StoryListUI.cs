/*
 * Shows the story list screen. The story list and a background track are queued on the loader, the
 * UI package is added from the web server or from local resources, and ShowUI then fills three
 * list entries from the JSON read back under the key GetStoryList. Entries unlock according to
 * GlobalData.LearnZuId. Clicking an unlocked entry hides this pane, adds a StoryUI component and
 * passes it the chosen story's JSON and index through StoryUI's static fields. The return button
 * disposes this screen and brings MainUI back with its background audio.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using FairyGUI;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class StoryListUI : FGUI
{
	private GList List_Story;

	private JsonData jd;

	public override void Awake()
	{
		// Queued before the download starts so that ShowUI can read the result back with
		// loader.GetString("GetStoryList").
		XmlCommand.GetStoryList(loader);
		loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "mp3/map1_etgs.mp3", "");
		if (IsWeb)
		{
			loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "storylistui.unity3d", "");
			loader.StartDownAssetBundle(delegate
			{
				UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "storylistui.unity3d"));
				ShowUI();
			});
		}
		else
		{
			AddGuiResByLocal("storylistui");
			loader.StartDownAssetBundle(ShowUI);
		}
	}

	public override void Start()
	{
	}

	private void ShowUI()
	{
		AddGuiToScreen("StoryListUI", "StoryListUI");
		AudioManager.PlayAudioEffectA(loader.GetAudio(GlobalData.LibRemote + "mp3/map1_etgs.mp3"));
		contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
		// The loop below reads Data[0] to Data[2], so the response must hold at least three
		// stories.
		jd = JsonMapper.ToObject(loader.GetString("GetStoryList"));
		List_Story = contentPane.GetChild("List_Story").asList;
		List_Story.RemoveChildrenToPool();
		Debug.Log(GlobalData.LearnZuId);
		for (int i = 0; i < 3; i++)
		{
			GComponent gCom = List_Story.AddItemFromPool().asCom;
			gCom.GetChild("Text_StoryName").asTextField.text = i + 1 + "、" + jd["Data"].ValueAsArray()[i]["StoryName"];
			// The tip names the first learning group of each story: 1, 6 and 11 for entries 0, 1
			// and 2.
			gCom.GetChild("Text_Tip").asTextField.text = "识字第" + (i * 5 + 1) + "组进度时候打开";
			Debug.Log(gCom.GetChild("Loader_Com").asCom);
			(gCom.GetChild("Loader_Com").asCom.GetChild("Loader_Story").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "gushi/pic/" + (i + 1) * GlobalData.Session + ".png");
			// Each story covers five groups, so Ceil(LearnZuId / 5) counts the stories reached.
			// For example, LearnZuId 6 gives Ceil(1.2) = 2, which unlocks entries 0 and 1.
			// LearnZuId 0 unlocks none, and locked entries keep their masks and get no click
			// handler.
			if (Mathf.Ceil(GlobalData.LearnZuId / 5f) > i)
			{
				gCom.GetChild("Text_Mask").visible = false;
				gCom.GetChild("Mask").visible = false;
				gCom.onClick.Add(OnClick);
			}
			// OnClick relies on this "Story" + index name to tell list entries from the return
			// button and to recover the index.
			gCom.name = "Story" + i;
		}
		StartCoroutine(AddTVFarme());
	}

	/// <summary>
	/// Waits until the end of the frame in which ShowUI filled the list, then registers frames for
	/// the three entries and the return button.
	/// </summary>
	private IEnumerator AddTVFarme()
	{
		yield return new WaitForEndOfFrame();
		AddFarme(List_Story.GetChildAt(0), isCanScrool: true, 0f, 0f);
		AddFarme(List_Story.GetChildAt(1), isCanScrool: true, 0f, 0f);
		AddFarme(List_Story.GetChildAt(2), isCanScrool: true, 0f, 0f);
		AddFarme(contentPane.GetChild("Btn_Return"), isCanScrool: false, 0f, 0f);
	}

	private void OnClick(EventContext e)
	{
		string text = (e.sender as GObject).name;
		Debug.Log(text);
		// Both sender names that reach this handler, "StoryN" and "Btn_Return", are at least five
		// characters long, so Substring(0, 5) does not throw.
		if (text.Substring(0, 5) == "Story")
		{
			PlayClickSound();
			// Strips every character except digits and dots, so "Story2" becomes 2.
			int itemIndex = int.Parse(Regex.Replace(text, "[^0-9.]+", ""));
			if (IsTv)
			{
				HideAllFarme();
			}
			contentPane.visible = false;
			// Unity runs StoryUI.Start only after AddComponent returns, so the static jd and
			// StoryIndex set on the next lines are in place before StoryUI reads them.
			GlobalData.Instance.gameObject.AddComponent<StoryUI>();
			StoryUI.jd = jd["Data"][itemIndex];
			// Uses the same (index + 1) * Session rule as the picture URL in ShowUI, so the story
			// screen's assets match the cover that was shown.
			StoryUI.StoryIndex = (itemIndex + 1) * GlobalData.Session;
		}
		else if (text == "Btn_Return")
		{
			// After disposing, the return path shows MainUI's pane again, restarts its background
			// audio and, on TV, its focus frames.
			Dispose();
			if (IsTv)
			{
				GlobalData.Instance.GetComponent<MainUI>().ShowAllFarme();
			}
			GlobalData.Instance.GetComponent<MainUI>().PlayBackGround();
			GlobalData.Instance.GetComponent<MainUI>().contentPane.visible = true;
		}
	}

	public override void Update()
	{
		base.Update();
	}

	public override void OnDisable()
	{
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}
}
