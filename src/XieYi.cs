/*
 * Drives a chain of agreement screens, each shown by a fresh XieYi component added to the global
 * object after the current one disposes itself. ShowXieYi1 is the main prompt. Agreeing there
 * saves isAgreeXieYi in PlayerPrefs, and its two links open ShowXieYi2 or ShowXieYi3. The static
 * isXieYiEnter flag records that the chain began at the main prompt, so Confirm on a detail screen
 * reopens that prompt. On destroy, each instance re-shows focus frames on LoginView and
 * SettingView when they are present.
 */
using FairyGUI;
using UnityEngine;

public class XieYi : FGUI
{
    /// <summary>
    /// Static so it carries across the separate instances. ShowXieYi1 sets it, and only Btn_Again
    /// clears it.
    /// </summary>
    public static bool isXieYiEnter;
    static XieYi()
    {
    }
    /// <summary>
    /// Optional callback kept by ShowXieYi3. The Confirm case runs it once and then clears it.
    /// </summary>
    private System.Action action = null;
    public override void Awake()
    {
        // Only local builds add the package here, and this class does no web loading.
        if (!IsWeb)
        {
            AddGuiResByLocal("xieyi");
        }
    }

    public void ShowXieYi1()
    {
        isXieYiEnter = true;
        AddGuiToScreen("XieYi", "XieYi1");
        contentPane.GetChild("Btn_Again").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Exit").onClick.Add(OnClick);
        contentPane.GetChild("Btn_XieYi2").onClick.Add(OnClick);
        contentPane.GetChild("Btn_XieYi3").onClick.Add(OnClick);
        if (IsTv)
        {
            AddFarme(contentPane.GetChild("Btn_Again"));
            AddFarme(contentPane.GetChild("Btn_Exit"));
            AddFarme(contentPane.GetChild("Btn_XieYi2"));
            AddFarme(contentPane.GetChild("Btn_XieYi3"));
        }
    }


    public void ShowXieYi2()
    {
        AddGuiToScreen("XieYi", "XieYi2");
        contentPane.GetChild("Btn_Confirm").onClick.Add(OnClick);
        if (IsTv)
        {
            AddFarme(contentPane.GetChild("Btn_Confirm"));
        }
    }

    public void ShowXieYi3(System.Action action = null)
    {
        AddGuiToScreen("XieYi", "XieYi3");
        contentPane.GetChild("Btn_Confirm").onClick.Add(OnClick);
        if (action != null)
        {
            this.action = action;
        }
        if (IsTv)
        {
            AddFarme(contentPane.GetChild("Btn_Confirm"));
        }
    }


    public void ShowXieYi4(System.Action action = null)
    {
        AddGuiToScreen("XieYi", "XieYi4");
        if (IsTv)
        {
            AddFarme(contentPane.GetChild("Btn_Confirm"));
            AddFarme(contentPane.GetChild("Btn_Agree"));
        }
        // The agree box starts ticked, so Confirm proceeds at once unless the user unticks it.
        contentPane.GetChild("Btn_Agree").asButton.selected = true;
        contentPane.GetChild("Btn_Confirm").onClick.Add(() =>
        {
            // With the box ticked, the screen closes, LoginView is re-enabled if present and the
            // passed action runs. The lambda captures that action directly rather than using the
            // field.
            if (contentPane.GetChild("Btn_Agree").asButton.selected)
            {
                RemoveAllFarme();
                Dispose(false);
                if (GlobalData.Instance.gameObject.GetComponent<LoginView>() != null)
                {
                    GlobalData.Instance.gameObject.GetComponent<LoginView>().enabled = true;
                }
                if (action != null)
                {
                    action();
                }
            }
            else
            {
                GlobalData.popTip.Show("请先确认协议，才能进行下一步！", PopType.POPTYPE_RIGTH_CLOSE);
            }
        });
    }
    private void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        switch (name)
        {
            case "Btn_Again":
                // Stored as 1 in PlayerPrefs so that agreement persists between runs.
                PlayerPrefs.SetInt("isAgreeXieYi", 1);
                isXieYiEnter = false;
                RemoveAllFarme();
                Dispose(false);
                if (GlobalData.Instance.GetComponent<LoginView>() != null)
                {
                    GlobalData.Instance.GetComponent<LoginView>().AddTVFarme();
                }
                break;
            case "Btn_Exit":
                GlobalData.popTip.Show("不确定协议，将无法进入识字课程！", PopType.POPTYPE_CONFIRM);
                break;
            case "Btn_Confirm":
                // Disposal comes before the new instance is added. If entry began at ShowXieYi1,
                // for example via Btn_XieYi2, Confirm rebuilds the main prompt.
                RemoveAllFarme();
                Dispose(false);
                if (isXieYiEnter)
                {
                    GlobalData.Instance.gameObject.AddComponent<XieYi>().ShowXieYi1();
                }
                if (action != null)
                {
                    action();
                    action = null;
                }
                break;
            case "Btn_XieYi2":
                RemoveAllFarme();
                Dispose(false);

                GlobalData.Instance.gameObject.AddComponent<XieYi>().ShowXieYi2();
                break;
            case "Btn_XieYi3":
                RemoveAllFarme();
                Dispose(false);
                GlobalData.Instance.gameObject.AddComponent<XieYi>().ShowXieYi3();
                break;
            default:
                break;
        }
    }


    public override void Update()
    {
        base.Update();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Either view underneath gets its focus frames back whenever any agreement screen is
        // destroyed, including mid-chain.
        if (GlobalData.Instance.gameObject.GetComponent<LoginView>() != null)
        {
            GlobalData.Instance.gameObject.GetComponent<LoginView>().ShowAllFarme();
        }
        if (GlobalData.Instance.gameObject.GetComponent<SettingView>() != null)
        {
            GlobalData.Instance.gameObject.GetComponent<SettingView>().ShowAllFarme();
        }
    }
}
