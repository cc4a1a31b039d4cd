/*
 * Shows the text panel for one entry held in jd. It reads the title and three bodies from
 * jd["Data"] under the keys biaoti, zhushi, yiwen and jianshang. ShowUI must run after jd is
 * assigned and before ShowShangXi or ShowZhuShi, because it looks up every widget those methods
 * use. selectedBtn is the state the tab handlers share: the active tab is made untouchable and the
 * previous one is re-enabled. When the panel is destroyed, control passes back to a TangShi
 * component on GlobalData.Instance.
 */
using FairyGUI;
using LitJson;
using UnityEngine;

/*
 * 唐诗介绍
 */
public class TSIntroduce : FGUI
{
    /// <summary>
    /// Must be set by the caller before ShowUI; every text lookup indexes jd["Data"], so a missing
    /// key fails there.
    /// </summary>
    public JsonData jd;
    private GTextField Text_ShiName;
    private GTextField Text_Introduce;
    private GButton Btn_ZhuShi;
    private GButton Btn_YiWen;
    private GButton Btn_ShangXi;
    private GButton Btn_ZuoZhe;
    private GButton Btn_Return;
    /// <summary>
    /// Null until a tab is chosen; holds the one tab button that is currently non-touchable.
    /// </summary>
    private GButton selectedBtn;
    public override void Awake()
    {
        // The "tsintroduce" package is registered locally here only when not IsWeb.
        if (!IsWeb)
        {
            AddGuiResByLocal("tsintroduce");
        }
    }
    public override void Start()
    {

    }

    /// <summary>
    /// Btn_ZuoZhe is left out, matching ShowUI hiding it.
    /// </summary>
    private void AddTVFarme()
    {
        AddFarme(Btn_ShangXi);
        AddFarme(Btn_ZhuShi);
        AddFarme(Btn_YiWen);
        AddFarme(Btn_Return);
    }

    public void ShowUI()
    {
        AddGuiToScreen("TSIntroduce", "TSIntroduce");
        Text_ShiName = contentPane.GetChild("Text_ShiName").asTextField;
        // The body text field lives inside the first item of List_Introduce; SetIntroduceHeight
        // resizes that item to fit the text.
        Text_Introduce = contentPane.GetChild("List_Introduce").asList.GetChildAt(0).asCom.GetChild("Text_Introduce").asTextField;
        Btn_ZhuShi = contentPane.GetChild("Btn_ZhuShi").asButton;
        Btn_YiWen = contentPane.GetChild("Btn_YiWen").asButton;
        Btn_ShangXi = contentPane.GetChild("Btn_ShangXi").asButton;
        Btn_ZuoZhe = contentPane.GetChild("Btn_ZuoZhe").asButton;
        Btn_ZuoZhe.visible = false;
        Btn_Return = contentPane.GetChild("Btn_Return").asButton;

        Btn_ZhuShi.onClick.Add(OnClick);
        Btn_YiWen.onClick.Add(OnClick);
        Btn_ShangXi.onClick.Add(OnClick);
        Btn_ZuoZhe.onClick.Add(OnClick);
        Btn_Return.onClick.Add(OnClick);
        Text_ShiName.text = jd["Data"]["biaoti"].ValueAsString();
        // Both delayed calls name their methods as strings, so renaming SetIntroduceHeight or
        // AddTVFarme breaks them without a compile error.
        Invoke("SetIntroduceHeight", 0.2f);

        Invoke("AddTVFarme", 0.1f);
    }
    private void SetIntroduceHeight()
    {
        // Copies the text field's height onto the list item so the list can scroll over the whole
        // body; each tab change calls it again because new text changes the height.
        contentPane.GetChild("List_Introduce").asList.GetChildAt(0).asCom.height = Text_Introduce.height;
    }
    /// <summary>
    /// Needs ShowUI first, since Btn_ShangXi and Text_Introduce are assigned there; it clears no
    /// earlier selectedBtn, so it fits only as the first selection.
    /// </summary>
    public void ShowShangXi()
    {
        //自动打开详解
        Btn_ShangXi.selected = true;
        selectedBtn = Btn_ShangXi;
        selectedBtn.touchable = false;
        Text_Introduce.text = jd["Data"]["jianshang"].ValueAsString();
        ShowFarme(Btn_ShangXi);
    }
    public void ShowZhuShi()
    {
        //自动打开详解
        Btn_ZhuShi.selected = true;
        selectedBtn = Btn_ZhuShi;
        selectedBtn.touchable = false;
        Text_Introduce.text = jd["Data"]["zhushi"].ValueAsString();
        ShowFarme(Btn_ZhuShi);
    }
    public override void Update()
    {
        base.Update();
    }
    private void OnClick(EventContext e)
    {
        // Buttons are told apart by their names in the UI package, so the case labels must match
        // those names.
        string goname = (e.sender as GObject).name;
        Debug.Log(goname);
        switch (goname)
        {
            case "Btn_Return":
                {
                    Dispose(false);
                    break;
                }
            case "Btn_ZhuShi":
                {

                    PlayClickSound();
                    // Re-enables the previous tab so that only the new one stays untouchable; a
                    // second click on the active tab therefore never reaches this handler.
                    if (selectedBtn != null)
                    {
                        selectedBtn.selected = false;
                        selectedBtn.touchable = true;
                    }
                    selectedBtn = Btn_ZhuShi;
                    ShowFarme(Btn_ZhuShi);
                    selectedBtn.touchable = false;
                    Text_Introduce.text = jd["Data"]["zhushi"].ValueAsString();
                    SetIntroduceHeight();
                    break;
                }

            case "Btn_YiWen":
                {
                    PlayClickSound();
                    if (selectedBtn != null)
                    {
                        selectedBtn.selected = false;
                        selectedBtn.touchable = true;
                    }
                    selectedBtn = Btn_YiWen;
                    ShowFarme(Btn_YiWen);
                    selectedBtn.touchable = false;
                    Text_Introduce.text = jd["Data"]["yiwen"].ValueAsString();
                    SetIntroduceHeight();
                    break;
                }

            case "Btn_ShangXi":
                {
                    PlayClickSound();
                    if (selectedBtn != null)
                    {
                        selectedBtn.selected = false;
                        selectedBtn.touchable = true;
                    }
                    ShowFarme(Btn_ShangXi);
                    selectedBtn = Btn_ShangXi;
                    selectedBtn.touchable = false;
                    Text_Introduce.text = jd["Data"]["jianshang"].ValueAsString();
                    SetIntroduceHeight();
                    break;
                }

            case "Btn_ZuoZhe":
                {
                    PlayClickSound();
                    if (selectedBtn != null)
                    {
                        selectedBtn.selected = false;
                        selectedBtn.touchable = true;
                    }
                    selectedBtn = Btn_ZuoZhe;
                    selectedBtn.touchable = false;
                    break;
                }


        }
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
        // On TV a fresh TangShi component is added; elsewhere an existing TangShi, if found,
        // restarts its TangShiLingDu coroutine and shows its panel again.
        if (IsTv)
        {
            GlobalData.Instance.gameObject.AddComponent<TangShi>();
        }
        else
        {
            if (GlobalData.Instance.GetComponent<TangShi>() != null)
            {
                TangShi Tangshi = GlobalData.Instance.GetComponent<TangShi>();
                Tangshi.StartCoroutine(Tangshi.TangShiLingDu());
                Tangshi.ShowAllFarme();
                Tangshi.contentPane.visible = true;
            }
        }


    }
}
