/*
 * Shows the current user's works in a paged list, sized on the assumption of twelve works per
 * page. Start queues the first page request and loads the UI package, either from a web asset
 * bundle or from local resources, and then calls ShowUI. ShowUI parses the reply, fills the
 * counters and list items, and wires every button and item to OnClick. The paging buttons change
 * CurrentPage, request that page on the same loader and rebuild the list in RefreshUI. Clicking an
 * item hides this screen and hands that item's JSON to a new MyWork component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using FairyGUI;
using LitJson;
using UnityEngine;

public class MyTSWork : FGUI
{
	/// <summary>
	/// Only the first request uses pageindex; after that, CurrentPage tracks the page shown and is
	/// what the paging buttons change.
	/// </summary>
	private int pageindex = 1;

	private JsonData jd;

	private GList List_Work;

	private int totalPage;

	private int CurrentPage = 1;

	private GButton Btn_Last;

	private GButton Btn_Next;

	private GTextField Text_Page;

	private GTextField Text_ZPCount;

	private GTextField Text_ZanCount;

	public override void Awake()
	{
	}

	public override void Start()
	{
		// The works request is queued on the same loader before the download starts, so ShowUI can
		// read the "GetMyWorks" string when the callback runs.
		XmlCommand.GetMyWorks(pageindex, 0, loader);
		if (IsWeb)
		{
			loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "mytswork.unity3d", "");
			loader.StartDownAssetBundle(delegate
			{
				UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "mytswork.unity3d"));
				ShowUI();
			});
		}
		else
		{
			AddGuiResByLocal("mytswork");
			loader.StartDownAssetBundle(ShowUI);
		}
	}

	private void ShowUI()
	{
		AddGuiToScreen("MyTSWork", "MyTSWork");
		jd = JsonMapper.ToObject(loader.GetString("GetMyWorks"));
		// A total of 25 gives ceil(25 / 12) = 3 pages, while a total of 0 gives 0 and is raised to
		// 1 below, so the label reads "1/1".
		totalPage = (int)Mathf.Ceil((float)jd["Data"]["total"].ValueAsInt() / 12f);
		if (totalPage == 0)
		{
			totalPage = 1;
		}
		Btn_Last = contentPane.GetChild("Btn_Last").asButton;
		Btn_Next = contentPane.GetChild("Btn_Next").asButton;
		Text_Page = contentPane.GetChild("Text_Page").asTextField;
		Text_ZPCount = contentPane.GetChild("Text_ZPCount").asTextField;
		Text_ZPCount.text = jd["Data"]["total"].ValueAsInt().ToString();
		Text_ZanCount = contentPane.GetChild("Text_ZanCount").asTextField;
		Text_ZanCount.text = jd["Data"]["zan"].ValueAsInt().ToString();
		contentPane.GetChild("Text_WeiXinZanCount").asTextField.text = jd["Data"]["wxzan"].ValueAsInt().ToString();
		Btn_Last.onClick.Add(OnClick);
		Btn_Next.onClick.Add(OnClick);
		// The view opens on page 1, so Last stays hidden and Next is shown only when more than one
		// page exists.
		Btn_Last.visible = false;
		Btn_Next.visible = false;
		if (totalPage > 1)
		{
			Btn_Next.visible = true;
		}
		Text_Page.text = CurrentPage + "/" + totalPage;
		contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
		contentPane.GetChild("Btn_PingJia").onClick.Add(OnClick);
		contentPane.GetChild("Btn_LiuYan").onClick.Add(OnClick);
		contentPane.GetChild("Btn_PingJia").visible = false;
		contentPane.GetChild("Btn_LiuYan").visible = false;
		List_Work = contentPane.GetChild("List_Work").asList;
		List_Work.RemoveChildrenToPool();
		for (int i = 0; i < jd["Data"]["item"].Count; i++)
		{
			GComponent obj = List_Work.AddItemFromPool().asCom;
			// The "ZP" prefix plus the index within the current page lets OnClick find the clicked
			// work in the item array again.
			obj.name = "ZP" + i;
			obj.GetChild("Text_ShiName").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["biaoti"].ValueAsString();
			obj.GetChild("Text_Zan").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["Zan"].ValueAsInt().ToString();
			obj.GetChild("Text_HaoPing").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["GoodRate"].ValueAsInt().ToString();
			// IsLingDu may be missing from an item, so the marker image is only switched on when
			// the field exists and is true.
			if (jd["Data"]["item"].ValueAsArray()[i]["IsLingDu"] != null && jd["Data"]["item"].ValueAsArray()[i]["IsLingDu"].ValueAsBoolean())
			{
				obj.GetChild("Img_LingDu").visible = true;
			}
			(obj.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "tangshi/pic/" + jd["Data"]["item"].ValueAsArray()[i]["ZuId"] + "_2.png");
			obj.onClick.Add(OnClick);
		}
		if (IsTv)
		{
			// On TV, frames are cleared at once and then rebuilt by AddTVFarme.
			RemoveAllFarme();
			StartCoroutine(AddTVFarme());
		}
	}

	private IEnumerator AddTVFarme()
	{
		RemoveAllFarme();
		// Waiting for the end of the frame lets the new list items exist before frames are added
		// to each one and to the navigation buttons.
		yield return new WaitForEndOfFrame();
		for (int i = 0; i < List_Work.numChildren; i++)
		{
			AddFarme(List_Work.GetChildAt(i));
		}
		AddFarme(Btn_Last, false);
		AddFarme(Btn_Next, false);
		AddFarme(contentPane.GetChild("Btn_Return"), false);
	}

	private void RefreshUI()
	{
		jd = JsonMapper.ToObject(loader.GetString("GetMyWorks"));
		totalPage = (int)Mathf.Ceil((float)jd["Data"]["total"].ValueAsInt() / 12f);
		if (totalPage == 0)
		{
			totalPage = 1;
		}
		// This only hides Next on the last page; OnClick already set the other paging button
		// states before the request.
		if (CurrentPage >= totalPage)
		{
			Btn_Next.visible = false;
		}
		List_Work.RemoveChildrenToPool();
		for (int i = 0; i < jd["Data"]["item"].Count; i++)
		{
			GComponent obj = List_Work.AddItemFromPool().asCom;
			obj.name = "ZP" + i;
			obj.GetChild("Text_ShiName").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["biaoti"].ValueAsString();
			obj.GetChild("Text_Zan").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["Zan"].ValueAsInt().ToString();
			obj.GetChild("Text_HaoPing").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["GoodRate"].ValueAsInt().ToString();
			// Pooled items may still show Img_LingDu from a previous page, so here the image is
			// set both ways whenever the field is present.
			if (jd["Data"]["item"].ValueAsArray()[i]["IsLingDu"] != null)
			{
				if (jd["Data"]["item"].ValueAsArray()[i]["IsLingDu"].ValueAsBoolean())
				{
					obj.GetChild("Img_LingDu").visible = true;
				}
				else
				{
					obj.GetChild("Img_LingDu").visible = false;
				}
			}
			(obj.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "tangshi/pic/" + jd["Data"]["item"].ValueAsArray()[i]["ZuId"] + "_2.png");
			obj.onClick.Add(OnClick);
		}
		StartCoroutine(AddTVFarme());
	}

	private void OnClick(EventContext e)
	{
		string name = (e.sender as GObject).name;
		Debug.Log(name);
		// Every wired sender has a name of at least two characters, so Substring(0, 2) can read
		// the prefix.
		if (name.Substring(0, 2) == "ZP")
		{
			HideAllFarme();
			contentPane.visible = false;
			// Stripping everything except digits and dots turns "ZP7" into "7", which indexes the
			// current page's item array.
			int index = int.Parse(Regex.Replace(name, "[^0-9.]+", ""));
			GlobalData.Instance.gameObject.AddComponent<MyWork>().ZPObj = jd["Data"]["item"].ValueAsArray()[index];
			return;
		}
		switch (name)
		{
		case "Btn_Last":
			PlayClickSound();
			CurrentPage--;
			// The label changes right away, but the list changes only when the new page arrives
			// and RefreshUI runs.
			Text_Page.text = CurrentPage + "/" + totalPage;
			if (CurrentPage == 1)
			{
				Btn_Last.visible = false;
			}
			Btn_Next.visible = true;
			XmlCommand.GetMyWorks(CurrentPage, 0, loader);
			loader.StartDownAssetBundle(RefreshUI, false);
			break;
		case "Btn_Next":
			PlayClickSound();
			CurrentPage++;
			Text_Page.text = CurrentPage + "/" + totalPage;
			if (CurrentPage >= totalPage)
			{
				Btn_Next.visible = false;
			}
			Btn_Last.visible = true;
			XmlCommand.GetMyWorks(CurrentPage, 0, loader);
			loader.StartDownAssetBundle(RefreshUI, false);
			break;
		case "Btn_PingJia":
			PlayClickSound();
			GlobalData.Instance.gameObject.AddComponent<AllZanUI>().userid = GlobalData.Uid;
			break;
		case "Btn_LiuYan":
			PlayClickSound();
			GlobalData.Instance.gameObject.AddComponent<AllLiuYanUI>().userid = GlobalData.Uid;
			break;
		case "Btn_Return":
			Dispose();
			break;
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
		// On TV, when TangShi.zuid is not -1, a new TangShi component is added; otherwise an
		// existing TangShi screen, or failing that a TangShiList screen, is made visible again
		// with its frames.
		if (IsTv && TangShi.zuid != -1)
		{
			GlobalData.Instance.gameObject.AddComponent<TangShi>();
		}
		else if (GlobalData.Instance.GetComponent<TangShi>() != null)
		{
			GlobalData.Instance.GetComponent<TangShi>().ShowAllFarme();
			GlobalData.Instance.GetComponent<TangShi>().contentPane.visible = true;
		}
		else
		{
			if (GlobalData.Instance.GetComponent<TangShiList>() == null)
			{
				return;
			}
			TangShiList tangShiList = GlobalData.Instance.GetComponent<TangShiList>();
			tangShiList.ShowAllFarme();
			tangShiList.contentPane.visible = true;
		}
	}
}
