/*
 * Shows a paged list of the entries returned by XmlCommand.GetUserAllFlowers for userid. Start
 * queues the first page request on the shared loader, then loads the UI package, downloaded when
 * IsWeb and local otherwise. ShowUI wires the buttons and calls Init, which fills the list from
 * the response stored under "GetUserAllFlowers". The Last and Next handlers change currentPage,
 * cover the pane with a loading overlay held in gcom, and request that page; when the data arrives
 * Init runs again and disposes the overlay.
 */
using FairyGUI;
using LitJson;
using UnityEngine;

public class AllZanUI : FGUI
{
	private GButton Btn_Last;
	private GButton Btn_Next;
	/// <summary>
	/// 1-based page number; it is sent with each request and shown as "current/total".
	/// </summary>
	private int currentPage = 1;
	private int totalPage;
	private GList List_Com;
	private JsonData jd;
	private GTextField Text_AllZanCount;
	private GTextField Text_Page;
	public string userid;
	private GComponent gcom;

	public override void Awake()
	{
	}

	public override void Start()
	{
		// Queued before the download starts because Init later reads the result from loader under
		// the key "GetUserAllFlowers".
		XmlCommand.GetUserAllFlowers(currentPage, userid, loader);
		if (IsWeb)
		{
			loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "allzanui.unity3d", "");
			loader.StartDownAssetBundle(delegate
			{
				UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "allzanui.unity3d"));
				ShowUI();
			});
		}
		else
		{
			AddGuiResByLocal("allzanui");
			loader.StartDownAssetBundle(ShowUI);
		}
	}

	private void ShowUI()
	{
		AddGuiToScreen("AllZanUI", "AllZanUI");
		Btn_Last = contentPane.GetChild("Btn_Last").asButton;
		Btn_Next = contentPane.GetChild("Btn_Next").asButton;
		Text_AllZanCount = contentPane.GetChild("Text_AllZanCount").asTextField;
		Text_Page = contentPane.GetChild("Text_Page").asTextField;
		List_Com = contentPane.GetChild("List_Com").asList;
		contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
		Btn_Last.onClick.Add(OnClick);
		// The view opens on page 1, so there is no earlier page to go back to.
		Btn_Last.visible = false;
		Btn_Next.onClick.Add(OnClick);
		Init();
	}

	private void Init()
	{
		// gcom is the loading overlay added by a page change, and disposing it here removes it
		// once the new data is in. On the first load it is still null.
		if (gcom != null)
		{
			gcom.Dispose();
		}
		jd = JsonMapper.ToObject(loader.GetString("GetUserAllFlowers"));
		// Pages hold 16 items and the count rounds up. A total of 35 gives 35/16 = 2.1875, which
		// becomes 3 pages; a total of 0 gives 0 pages.
		totalPage = (int)Mathf.Ceil((float)jd["Data"]["total"].ValueAsInt() / 16f);
		Debug.Log("总页数:" + totalPage);
		Text_AllZanCount.text = jd["Data"]["total"].ValueAsInt().ToString();
		// On the last page Next is hidden and currentPage is clamped. With a total of 0,
		// currentPage becomes 0 and the label reads "0/0".
		if (currentPage >= totalPage)
		{
			Btn_Next.visible = false;
			currentPage = totalPage;
		}
		Text_Page.text = currentPage + "/" + totalPage;
		// Rows go back to the pool and are reused, so each refresh shows only the current
		// response.
		List_Com.RemoveChildrenToPool();
		for (int i = 0; i < jd["Data"]["item"].Count; i++)
		{
			GComponent gComponent = List_Com.AddItemFromPool().asCom;
			gComponent.GetChild("Text_Name").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["NickName"].ValueAsString();
			// Keeps only the text before the first 'T', which is the date part of the timestamp.
			gComponent.GetChild("Text_Time").asTextField.text = jd["Data"]["item"].ValueAsArray()[i]["AddTime"].ValueAsString().Split('T')[0];
			// The item's own Face URL is used when IsFace is 1 or 2, or when the item's UserId
			// equals GlobalData.Uid. Otherwise the default image from LibRemote is loaded.
			if (jd["Data"]["item"].ValueAsArray()[i]["IsFace"].ValueAsInt() == 2 || jd["Data"]["item"].ValueAsArray()[i]["IsFace"].ValueAsInt() == 1 || GlobalData.Uid == jd["Data"]["item"].ValueAsArray()[i]["UserId"].ValueAsString())
			{
				(gComponent.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"]["item"].ValueAsArray()[i]["Face"].ValueAsString());
			}
			else
			{
				(gComponent.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "default.png");
			}
			// Both icons are reset to visible first because pooled rows keep their state from
			// earlier pages. Stars 1 hides both icons, Stars 2 hides the third, and any other
			// value shows all of them.
			gComponent.GetChild("Img_Zan2").visible = true;
			gComponent.GetChild("Img_Zan3").visible = true;
			switch (jd["Data"]["item"].ValueAsArray()[i]["Stars"].ValueAsInt())
			{
			case 1:
				gComponent.GetChild("Img_Zan2").visible = false;
				gComponent.GetChild("Img_Zan3").visible = false;
				break;
			case 2:
				gComponent.GetChild("Img_Zan3").visible = false;
				break;
			}
		}
	}

	private void OnClick(EventContext e)
	{
		// All three buttons share this handler and are told apart by object name.
		string name = (e.sender as GObject).name;
		Debug.Log(name);
		if (name == "Btn_Return")
		{
			Dispose(false);
			return;
		}
		if (name == "Btn_Last")
		{
			PlayClickSound();
			// The label and button visibility change at once, before the data arrives; the Next
			// branch mirrors this.
			currentPage--;
			Text_Page.text = currentPage + "/" + totalPage;
			Btn_Next.visible = true;
			if (currentPage <= 1)
			{
				Btn_Last.visible = false;
			}
			// A full-size loading overlay covers the pane until Init disposes it.
			gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
			contentPane.AddChild(gcom);
			gcom.width = contentPane.width;
			gcom.height = contentPane.height;
			XmlCommand.GetUserAllFlowers(currentPage, userid, loader);
			// Runs the request queued just above and then calls Init, without the loader's own
			// progress display.
			loader.StartDownAssetBundle(Init, isShowPro: false);
		}
		else if (name == "Btn_Next")
		{
			PlayClickSound();
			currentPage++;
			Text_Page.text = currentPage + "/" + totalPage;
			Btn_Last.visible = true;
			if (currentPage >= totalPage)
			{
				Btn_Next.visible = false;
			}
			gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
			contentPane.AddChild(gcom);
			gcom.width = contentPane.width;
			gcom.height = contentPane.height;
			XmlCommand.GetUserAllFlowers(currentPage, userid, loader);
			loader.StartDownAssetBundle(Init, isShowPro: false);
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
