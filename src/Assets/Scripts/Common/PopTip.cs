/*
 * Shows one modal FairyGUI popup at a time in one of three layouts: close button only, confirm
 * plus cancel, or confirm only. Show does nothing while a popup is open, so a second message is
 * dropped rather than queued. The buttons lead to YesExe or NoExe, which run the matching callback
 * once, clear both callbacks and timers, and dispose the panel so the next Show can open. An
 * optional countdown confirms automatically when it reaches zero.
 */
using FairyGUI;
using UnityEngine;
using UnityEngine.UI;

public class PopTip : FGUI
{
    private float timer;//倒计时計時器
    private System.Action yeFun;           
    private System.Action noFun;

    public static GComponent popTipPanel;

    public override void Start()
    {
        IsPop = true;
    }

    public override void Update()
    {
        if (contentPane == null)
        {
            return;
        }
        base.Update();
    }
    public void Show(string content, PopType type = PopType.POPTYPE_RIGTH_CLOSE, System.Action ye = null, System.Action no = null, string title = "", float time = 0)
    {
        
        if (contentPane != null)
        {
            return;
        }
        switch (type)
        {
            case PopType.POPTYPE_RIGTH_CLOSE:
				print(UIPackage.GetByName("Public"));
                // Children are read from contentPane right after this, so AddGuiToScreen must set
                // it to the new panel.
                popTipPanel = AddGuiToScreen("Public", "Popup");
                popTipPanel.width = GRoot.inst.width;
                popTipPanel.height = GRoot.inst.height;
                contentPane.GetChild("Btn_No").asButton.onClick.Add(NoExe);
                noFun = no;
                AddFarme(contentPane.GetChild("Btn_No"));
                if (title != "")
                {
                    contentPane.GetChild("title").asTextField.text = title;
                }
                break;
            case PopType.POPTYPE_CONFIRM_CANCEL:
                popTipPanel = AddGuiToScreen("Public", "Popup1");
                popTipPanel.width = GRoot.inst.width;
                popTipPanel.height = GRoot.inst.height;
                contentPane.GetChild("Btn_Yes").asButton.onClick.Add(YesExe);
                yeFun = ye;
                contentPane.GetChild("Btn_No").asButton.onClick.Add(NoExe);
                noFun = no;
                if (title != "")
                {
                    contentPane.GetChild("title").asTextField.text = title;
                }
                AddFarme(contentPane.GetChild("Btn_Yes"));
                AddFarme(contentPane.GetChild("Btn_No"));
                break;
            case PopType.POPTYPE_CONFIRM:
                popTipPanel = AddGuiToScreen("Public", "Popup2");
                popTipPanel.width = GRoot.inst.width;
                popTipPanel.height = GRoot.inst.height;
                contentPane.GetChild("Btn_Yes").asButton.onClick.Add(YesExe);
                yeFun = ye;
                if (title != "")
                {
                    contentPane.GetChild("title").asTextField.text = title;
                }
                AddFarme(contentPane.GetChild("Btn_Yes"));
                break;
        }
        contentPane.GetChild("content").asTextField.text = content;
        contentPane.sortingOrder = 1;
        timer = time;
        // Any non-zero time starts the countdown. Example: 5 shows "5", then "4" after one second,
        // and after five seconds shows "0" and calls YesExe. In the close-only layout yeFun is
        // never set, so the countdown only closes the popup.
        if (time != 0)
        {
            contentPane.GetChild("timetext").asTextField.text = timer.ToString();
            InvokeRepeating("OnTimerStart", 1, 1);
        }
    }

    public void OnTimerStart()
    {
        if (contentPane == null)
        {
            return;
        }
        timer--;
        contentPane.GetChild("timetext").asTextField.text = timer.ToString();
        if (timer <= 0)
        {
            YesExe();
        }
    }

    public void YesExe()
    {
        PlayClickSound();
        if (yeFun != null)
        {
            // The callback runs before cleanup, so a Show called from inside it finds the old
            // panel still open and returns without showing anything.
            yeFun();
        }
        yeFun = null;
        noFun = null;
        // CancelInvoke without arguments stops every Invoke on this component, including the
        // countdown.
        CancelInvoke();
        RemoveAllFarme();
        contentPane.Dispose();
        contentPane = null;
        popTipPanel = null; 
    }

    public void NoExe()
    {
        PlayClickSound();
        if (noFun != null)
        {
            noFun();
        }
        yeFun = null;
        noFun = null;
        CancelInvoke();
        RemoveAllFarme();
        contentPane.Dispose();
        contentPane = null;
        popTipPanel = null;
    }
}
