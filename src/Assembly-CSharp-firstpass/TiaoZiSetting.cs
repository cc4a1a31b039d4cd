using LitJson;
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class TiaoZiSetting : FGUI
{
	private FairyGUI.GList List_LineZi;

	private FairyGUI.GComponent gcom;

	private JsonData jd;

	private FairyGUI.GComponent zicom;

	public override void Awake()
	{
	}

	public override void Start()
	{
		if (this.IsWeb)
		{
			this.loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "tiaozisetting.unity3d", "");
			XmlCommand.WordList(this.loader);
			XmlCommand.GetSetting(this.loader);
			this.loader.StartDownAssetBundle(delegate
			{
				FairyGUI.UIPackage.AddPackage(this.loader.GetAssetBundle(GlobalData.WebServer + "tiaozisetting.unity3d", false));
				this.ShowUI();
			}, true);
			return;
		}
		base.AddGuiResByLocal("tiaozisetting");
		XmlCommand.WordList(this.loader);
		XmlCommand.GetSetting(this.loader);
		this.loader.StartDownAssetBundle(this.ShowUI, true);
	}

	private void ShowUI()
	{
		GlobalData.TiaoZi = JsonMapper.ToObject(this.loader.GetString("GetSetting", true))["Data"]["TiaoZi"].ValueAsString();
		this.jd = JsonMapper.ToObject(this.loader.GetString("WordList", true));
		base.AddGuiToScreen("TiaoZiSetting", "TiaoZiSetting");
		this.List_LineZi = base.contentPane.GetChild("List_LineZi").asList;
		base.contentPane.GetChild("Btn_Return").onClick.Add(this.OnClick);
		this.List_LineZi.SetVirtualAndLoop();
		this.List_LineZi.itemRenderer = this.renderListItem;
		this.List_LineZi.numItems = this.jd["Data"].Count;
		this.List_LineZi.scrollPane.ScrollLeft();
		base.contentPane.GetChild("Zi_WeiXue").asCom.GetChild("Text_Zi").asTextField.color = Color.black;
		base.contentPane.GetChild("Zi_YiXue").asCom.GetChild("Text_Zi").asTextField.color = Color.red;
		base.contentPane.GetChild("Zi_TiaoZi").asCom.GetChild("Text_Zi").asTextField.color = Color.blue;
	}

	private void renderListItem(int index, FairyGUI.GObject obj)
	{
		FairyGUI.GComponent item = obj.asCom;
		string ziGroup = this.jd["Data"].ValueAsArray()[index]["Word"].ValueAsString();
		string ziGroupBianHao = this.jd["Data"].ValueAsArray()[index]["WordId"].ValueAsString();
		string[] ziArray = ziGroup.Split(new char[]
		{
			'|'
		});
		string[] ziIdArray = ziGroupBianHao.Split(new char[]
		{
			'|'
		});
		for (int i = 0; i < ziArray.Length; i++)
		{
			FairyGUI.GComponent childItem = item.GetChild("List_Zi").asList.GetChildAt(i).asCom;
			childItem.GetChild("Text_Zi").asTextField.color = Color.black;
			childItem.onClick.Remove(this.OnClick);
			if (GlobalData.ZiAllLearnDone)
			{
				childItem.GetChild("Text_Zi").asTextField.text = ziArray[i];
				childItem.GetChild("Text_Zi").asTextField.color = Color.red;
			}
			else if (this.jd["Data"].ValueAsArray()[index]["ZuId"].ValueAsInt() < GlobalData.LearnZuId || (this.jd["Data"].ValueAsArray()[index]["ZuId"].ValueAsInt() == GlobalData.LearnZuId && GlobalData.IsTodayTaskDone))
			{
				childItem.GetChild("Text_Zi").asTextField.text = ziArray[i];
				childItem.GetChild("Text_Zi").asTextField.color = Color.red;
			}
			else
			{
				childItem.GetChild("Text_Zi").asTextField.text = ziArray[i];
				for (int j = 0; j < GlobalData.TiaoZi.Split(new char[]
				{
					'|'
				}).Length; j++)
				{
					if (GlobalData.TiaoZi.Split(new char[]
					{
						'|'
					})[j] == ziIdArray[i])
					{
						childItem.GetChild("Text_Zi").asTextField.color = Color.blue;
					}
				}
				childItem.onClick.Add(this.OnClick);
				childItem.name = "Id" + ziIdArray[i];
			}
		}
		item.GetChild("Text_Group").asTextField.text = "第" + this.jd["Data"].ValueAsArray()[index]["ZuId"] + "组";
	}

	private void SetTiaoZi()
	{
		JsonMapper.ToObject(this.loader.GetString("UpdateTiaoZi", true));
		XmlCommand.GetSetting(this.loader);
		this.loader.StartDownAssetBundle(delegate
		{
			if (this.gcom != null)
			{
				this.gcom.Dispose();
			}
			GlobalData.TiaoZi = JsonMapper.ToObject(this.loader.GetString("GetSetting", true))["Data"]["TiaoZi"].ValueAsString();
			Debug.Log("跳字:" + GlobalData.TiaoZi);
			if (this.zicom.GetChild("Text_Zi").asTextField.color != Color.blue)
			{
				Debug.Log("添加跳字成功");
				this.zicom.GetChild("Text_Zi").asTextField.color = Color.blue;
				return;
			}
			Debug.Log("取消跳字成功");
			this.zicom.GetChild("Text_Zi").asTextField.color = Color.black;
		}, false);
	}

	private void OnClick(FairyGUI.EventContext e)
	{
		string name = (e.sender as FairyGUI.GObject).name;
		Debug.Log(name);
		if (name.Substring(0, 2) == "Id")
		{
			XmlCommand.UpdateTiaoZi(int.Parse(Regex.Replace(name, "[^0-9.]+", "")), this.loader);
			this.zicom = (e.sender as FairyGUI.GComponent);
			this.loader.StartDownAssetBundle(delegate
			{
				this.SetTiaoZi();
			}, false);
			this.gcom = FairyGUI.UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
			base.contentPane.AddChild(this.gcom);
			this.gcom.width = base.contentPane.width;
			this.gcom.height = base.contentPane.height;
		}
		if (name == "Btn_Return")
		{
			this.Dispose(false);
			GlobalData.Instance.gameObject.GetComponent<ZiKu>().RefreshState();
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
