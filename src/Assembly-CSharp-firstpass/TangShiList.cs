using LitJson;
using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;

public class TangShiList : FGUI
{
	public FairyGUI.GList List_Shi;

	private JsonData jd;

	private FairyGUI.GComponent currerntCom;

	private bool isSetPos;

	public override void Awake()
	{
		XmlCommand.GetTangshiWordList(this.loader);
		this.loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "mp3/map1_tsls.mp3", "");
		if (this.IsWeb)
		{
			this.loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "tangshilist.unity3d", "");
			this.loader.StartDownAssetBundle(delegate
			{
				FairyGUI.UIPackage.AddPackage(this.loader.GetAssetBundle(GlobalData.WebServer + "tangshilist.unity3d", false));
				this.loader.StartDownAssetBundle(new Action(this.ShowUI), true);
			}, true);
			return;
		}
		base.AddGuiResByLocal("tangshilist");
		this.loader.StartDownAssetBundle(new Action(this.ShowUI), true);
	}

	public override void Start()
	{
	}

	public void ShowUI()
	{
		base.AddGuiToScreen("TangShiList", "TangShiList");
		AudioManager.PlayAudioEffectA(this.loader.GetAudio(GlobalData.LibRemote + "mp3/map1_tsls.mp3", false));
		this.List_Shi = base.contentPane.GetChild("List_Shi").asList;
		base.contentPane.GetChild("Btn_Return").onClick.Add(new FairyGUI.EventCallback1(this.OnClick));
		base.contentPane.GetChild("Btn_Show").onClick.Add(new FairyGUI.EventCallback1(this.OnClick));
		base.contentPane.GetChild("Btn_Show").visible = false;
		base.contentPane.GetChild("Btn_Work").onClick.Add(new FairyGUI.EventCallback1(this.OnClick));
		this.jd = JsonMapper.ToObject(this.loader.GetString("GetTangshiWordList", true));
		this.List_Shi.SetVirtualAndLoop();
		this.List_Shi.itemRenderer = new FairyGUI.ListItemRenderer(this.renderListItem);
		this.List_Shi.numItems = 30;
		this.List_Shi.scrollPane.onScroll.Add(new FairyGUI.EventCallback1(this.doSpecialEffect));
	}

	private void AddTVFarme()
	{
		if (!this.IsTv)
		{
			return;
		}
		this.AddFarme(this.List_Shi.GetChildAt(1), false, 0f, 0f);
		base.RightDownAction = delegate()
		{
			if (base.raycom.parent == this.List_Shi)
			{
				this.List_Shi.scrollPane.ScrollRight();
				this.RemoveAllFarme();
				this.AddFarme(this.List_Shi.GetChildAt(1), false, 1000f, 0f);
				this.List_Shi.GetChildAt(1).asCom.GetChild("Kuang").visible = false;
				this.List_Shi.GetChildAt(2).asCom.GetChild("Kuang").visible = true;
				return;
			}
			this.RemoveAllFarme();
			this.AddFarme(base.contentPane.GetChild("Btn_Work"), false, 0f, 0f);
		};
		base.LeftDownAction = delegate()
		{
			if (base.raycom.parent == this.List_Shi)
			{
				this.List_Shi.scrollPane.ScrollLeft();
				this.RemoveAllFarme();
				this.AddFarme(this.List_Shi.GetChildAt(1), false, 1000f, 0f);
				this.List_Shi.GetChildAt(0).asCom.GetChild("Kuang").visible = true;
				this.List_Shi.GetChildAt(1).asCom.GetChild("Kuang").visible = false;
				return;
			}
			this.RemoveAllFarme();
			this.AddFarme(base.contentPane.GetChild("Btn_Return"), false, 0f, 0f);
		};
		base.UpDownAction = delegate()
		{
			if (base.raycom.parent == this.List_Shi)
			{
				this.RemoveAllFarme();
				this.List_Shi.GetChildAt(1).asCom.GetChild("Kuang").visible = false;
				this.List_Shi.GetChildAt(2).asCom.GetChild("Kuang").visible = false;
				this.AddFarme(base.contentPane.GetChild("Btn_Work"), false, 0f, 0f);
				return;
			}
			if (base.raycom == base.contentPane.GetChild("Btn_Work"))
			{
				this.RemoveAllFarme();
				this.AddFarme(base.contentPane.GetChild("Btn_Return"), false, 0f, 0f);
			}
		};
		base.DownDownAction = delegate()
		{
			if (base.raycom.parent != this.List_Shi)
			{
				this.RemoveAllFarme();
				this.AddFarme(this.List_Shi.GetChildAt(1), false, 0f, 0f);
				this.List_Shi.GetChildAt(2).asCom.GetChild("Kuang").visible = false;
				this.List_Shi.GetChildAt(1).asCom.GetChild("Kuang").visible = true;
			}
		};
		this.frame.alpha = 0f;
		this.List_Shi.GetChildAt(1).asCom.GetChild("Kuang").visible = true;
		this.List_Shi.GetChildAt(0).asCom.GetChild("Kuang").visible = false;
		this.List_Shi.GetChildAt(2).asCom.GetChild("Kuang").visible = false;
	}

	public void ChangeState()
	{
		XmlCommand.GetTangshiWordList(this.loader);
		this.loader.StartDownAssetBundle(delegate
		{
			Debug.Log("更改状态");
			this.jd = JsonMapper.ToObject(this.loader.GetString("GetTangshiWordList", true));
			this.List_Shi.RefreshVirtualList();
		}, true);
	}

	private void ListShow()
	{
		this.List_Shi.scrollPane.ScrollLeft();
	}

	private void doSpecialEffect(FairyGUI.EventContext e)
	{
		float num = this.List_Shi.scrollPane.posX + this.List_Shi.viewWidth / 2f;
		for (int i = this.List_Shi.numChildren, j = 0; j < i; j++)
		{
			FairyGUI.GObject childAt = this.List_Shi.GetChildAt(j);
			float num2 = Math.Abs(num - childAt.x - childAt.width / 2f);
			if (num2 > childAt.width)
			{
				childAt.SetScale(1f, 1f);
			}
			else
			{
				float num3 = (float)(1.0 + (1f - num2 / childAt.width) * 0.15);
				childAt.SetScale(num3, num3);
			}
		}
	}

	private void renderListItem(int index, FairyGUI.GObject obj)
	{
		if (this.jd["Data"].Count > index)
		{
			obj.asCom.GetChild("Text_ShiName").asTextField.text = this.jd["Data"].ValueAsArray()[index]["ShiCiName"].ValueAsString();
			obj.asCom.GetChild("Text_ShiName").asTextField.text = Regex.Replace(obj.asCom.GetChild("Text_ShiName").asTextField.text, "[ \\[ \\] \\^ \\-_*×――(^)|'$%~!@#$…&%￥—+=<>《》!！??？:：•`·、。，；,.;\"‘’“”()（）-]", "");
			obj.asCom.GetChild("Text_ZuoZhe").asTextField.text = this.jd["Data"].ValueAsArray()[index]["Zuozhe"].ValueAsString();
			obj.asCom.GetChild("Text_Zi").asTextField.text = "";
			for (int i = 0; i < this.jd["Data"].ValueAsArray()[index]["Word"].ValueAsString().Split(new char[]
			{
				'|'
			}).Length; i++)
			{
				obj.asCom.GetChild("Text_Zi").asTextField.text += this.jd["Data"][index]["Word"].ValueAsString().Split(new char[]
				{
					'|'
				})[i];
			}
			if (this.jd["Data"].ValueAsArray()[index]["TangshiIsRead"].ValueAsBoolean())
			{
				obj.asCom.GetChild("Img_State").visible = true;
			}
			else
			{
				obj.asCom.GetChild("Img_State").visible = false;
			}
			obj.asCom.GetChild("Kuang").visible = false;
			if (this.isSetPos)
			{
				((MyGLoader)obj.asCom.GetChild("Loader_Com").asCom.GetChild("Loader_Shi").asLoader).AddUrl(string.Concat(new object[]
				{
					GlobalData.LibRemote,
					"tangshi/pic/",
					index + 1,
					"_1.png"
				}), false);
			}
			obj.asCom.GetChild("Text_Num").asTextField.text = (index + 1).ToString();
			obj.asCom.name = "TS" + (index + 1);
			obj.asCom.onClick.Remove(new FairyGUI.EventCallback1(this.OnClick));
			if (!GlobalData.IsVIP)
			{
				if (index + 1 >= GlobalData.SZGuanKa)
				{
					obj.asCom.GetChild("Img_Vip").visible = true;
				}
				else
				{
					obj.asCom.GetChild("Img_Vip").visible = false;
				}
			}
			else
			{
				obj.asCom.GetChild("Img_Vip").visible = false;
			}
			obj.asCom.onClick.Add(new FairyGUI.EventCallback1(this.OnClick));
		}
		else
		{
			obj.asCom.GetChild("TangShiCom").asCom.GetChild("Loader_ShiBg").asLoader.url = "";
			obj.asCom.GetChild("Text_ShiName").asTextField.text = "Null";
			obj.asCom.GetChild("Text_ZuoZhe").asTextField.text = "Null";
			obj.asCom.GetChild("Text_Zi").asTextField.text = "Null";
			obj.asCom.name = "TS" + (index + 1);
		}
		if (this.isSetPos && this.IsTv)
		{
			this.RemoveAllFarme();
			this.AddTVFarme();
		}
	}

	private void OnClick(FairyGUI.EventContext e)
	{
		string name = (e.sender as FairyGUI.GObject).name;
		Debug.Log(name);
		if (name.Substring(0, 2) == "TS")
		{
			int num = int.Parse(Regex.Replace(name, "[^0-9.]+", ""));
			Debug.Log("num:" + num);
			if (num >= GlobalData.SZGuanKa && !GlobalData.IsVIP)
			{
				base.HideAllFarme();
				base.contentPane.visible = false;
				GlobalData.Instance.gameObject.AddComponent<VIPUI>();
				return;
			}
			base.HideAllFarme();
			base.contentPane.visible = false;
			TangShi.zuid = num;
			GlobalData.Instance.gameObject.AddComponent<TangShi>();
			return;
		}
		else if (!(name == "Btn_Return"))
		{
			if (!(name == "Btn_Work"))
			{
				if (!(name == "Btn_Show"))
				{
					return;
				}
				this.PlayClickSound();
				base.HideAllFarme();
				base.contentPane.visible = false;
				GlobalData.Instance.gameObject.AddComponent<TSShow>();
			}
			else
			{
				this.PlayClickSound();
				base.HideAllFarme();
				base.contentPane.visible = false;
				GlobalData.Instance.gameObject.AddComponent<MyTSWork>();
			}
			return;
		}
		this.Dispose(true);
	}

	public override void Update()
	{
		base.Update();
		try
		{
			if (this.List_Shi.numChildren > 0 && !this.isSetPos)
			{
				this.List_Shi.ScrollToView(GlobalData.LearnZuId);
				this.List_Shi.scrollPane.ScrollLeft();
				this.List_Shi.scrollPane.ScrollLeft();
				this.List_Shi.scrollPane.ScrollLeft();
				this.isSetPos = true;
				this.List_Shi.RefreshVirtualList();
			}
		}
		catch
		{
		}
	}

	public override void OnDisable()
	{
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		GlobalData.Instance.GetComponent<MainUI>().PlayBackGround();
		GlobalData.Instance.GetComponent<MainUI>().contentPane.visible = true;
		if (this.IsTv)
		{
			GlobalData.Instance.GetComponent<MainUI>().ShowAllFarme();
		}
	}
}
