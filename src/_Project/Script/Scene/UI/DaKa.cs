/*
 * Shows a check-in popup. Awake loads its UI package, downloaded when IsWeb, and ShowUI starts two
 * animations. Btn_DaKa sends PunchClock for GlobalData.LearnZuId; a Code of 0 opens a WeChat share
 * through the native Android or iOS bridge and sets isDaka, and any other code shows the server's
 * Msg. When the app returns to the foreground with isDaka set, a success tip appears and its
 * confirm disposes the popup. OnDestroy then calls PlayAchievement on the LearnResult component.
 */
using System.Runtime.InteropServices;
using FairyGUI;
using LitJson;
using UnityEngine;

public class DaKa : FGUI
{
	/// <summary>
	/// Set when the share is opened after a successful check-in; read and cleared when the app
	/// returns to the foreground.
	/// </summary>
	private bool isDaka;

	/// <summary>
	/// iOS plugin function, bound through "__Internal" to code linked into the app.
	/// </summary>
	[DllImport("__Internal")]
	private static extern void WeiXinShareWeChat(int type, string weburl, string title, string description, string picurl);

	public override void Awake()
	{
		if (IsWeb)
		{
			loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "daka.unity3d", "");
			loader.StartDownAssetBundle(delegate
			{
				UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "daka.unity3d"));
				ShowUI();
			});
		}
		else
		{
			AddGuiResByLocal("daka");
			ShowUI();
		}
	}

	public override void Start()
	{
	}

	private void ShowUI()
	{
		AddGuiToScreen("DaKa", "DaKa");
		contentPane.GetChild("Btn_DaKa").onClick.Add(OnClick);
		contentPane.GetChild("Btn_Close").onClick.Add(OnClick);
		contentPane.GetChild("Movie1").asCom.GetTransition("t0").Play();
		contentPane.GetChild("Movie2").asCom.GetTransition("t0").Play();
	}

	public override void Update()
	{
		base.Update();
	}

	private void OnClick(EventContext e)
	{
		string name = (e.sender as GObject).name;
		Debug.Log(name);
		// Only Btn_Close and Btn_DaKa are handled. Close disposes at once, and any other name
		// returns.
		if (name != "Btn_Close")
		{
			if (name != "Btn_DaKa")
			{
				return;
			}
		}
		else
		{
			Dispose(isRemove: false);
			return;
		}
		XmlCommand.PunchClock(GlobalData.LearnZuId, loader);
		loader.StartDownAssetBundle(delegate
		{
			JsonData jsonData = JsonMapper.ToObject(loader.GetString("PunchClock"));
			if (jsonData["Code"].ValueAsInt() == 0)
			{
				string url = "https://wx.ixmenix.com/PunchClock/" + GlobalData.Uid + "/" + GlobalData.LearnZuId + "/" + "&sign=" + WebRequestDownloadItem.BuildMd5("id=zpid");
				// Shares type 1 with a link built from Uid and LearnZuId plus an MD5 sign, and a
				// description that names the lesson number and the title taken from
				// GlobalData.LearnJson.
				WeiXinShare(1, url, "ICON2.png", "每日学习好成果，要分享！", "完成了“小笨猫识字”第" + GlobalData.LearnZuId + "课《" + GlobalData.LearnJson["Data"]["biaoti"] + "》 的学习，宝宝加油！", Application.streamingAssetsPath + "/ICON.png");
				isDaka = true;
			}
			else
			{
				// On a non-zero Code the server's Msg is shown with an empty confirm callback, and
				// the popup stays open.
				GlobalData.popTip.Show(jsonData["Msg"].ValueAsString(), PopType.POPTYPE_CONFIRM, delegate
				{
				}, null, "", 3f);
			}
		});
	}

	private void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			Debug.Log("进入了后台");
			return;
		}
		Debug.Log("进入了前台");
		if (isDaka)
		{
			GlobalData.popTip.Show("打卡成功！", PopType.POPTYPE_CONFIRM, delegate
			{
				Dispose(isRemove: false);
			}, null, "", 3f);
			isDaka = false;
		}
	}

	public void WeiXinShare(int type, string url, string iconname, string title, string description, string imgurl)
	{
		// Android receives the icon file name and iOS the image path; other platforms do nothing.
		if (Application.platform == RuntimePlatform.Android)
		{
			new AndroidJavaClass("com.ixmenix.sz.MainActivity").CallStatic<AndroidJavaObject>("GetInstance").Call("OnWeiXinShareClick", type, url, iconname, title, description);
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			WeiXinShareWeChat(type, url, title, description, imgurl);
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// Runs after base.OnDestroy and needs a LearnResult component on GlobalData.Instance.
		GlobalData.Instance.GetComponent<LearnResult>().PlayAchievement();
	}
}
