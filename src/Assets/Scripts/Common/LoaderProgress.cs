/*
 * Drives a FairyGUI download overlay that Init builds and leaves hidden. Update fills the bar from
 * the file-count ratio when ShowProgressTwo has set a positive total. Otherwise it uses m_item's
 * own progress once that item has started. With m_item null nothing updates. Hide resets both
 * counts to -1, which returns the overlay to single-item mode.
 */
using System;
using FairyGUI;
using UnityEngine;

public class LoaderProgress : FGUI
{

    public GProgressBar bar;
    float fileNum = -1;
    public float allFileNum = -1;
    GTextField Xinxi;
    public float times;
    public static bool IsHide=true;
    public static GComponent gc;

    public WebRequestDownloadItem m_item;
    public void Init()
    {
        IsTv = false;
        AddGuiToScreen("Public", "ProgressPage");

        // Sorting order 2 draws it above PopTip's popups, which use 1.
        contentPane.sortingOrder = 2;

        bar = contentPane.GetChild("Progress").asProgress;
        Xinxi = contentPane.GetChild("Xinxi").asTextField;
        gc = contentPane;
        Hide();
    }
    public override void Update()
    {
        if (m_item == null)
        {
            return;
        }
        if (allFileNum > 0)
        {
            // Example: file 2 of 5 sets the bar to 40, while the percent in the text is the
            // current item's GetProcess, not the overall progress.
            bar.value = (fileNum / allFileNum) * 100;
            if (Xinxi != null)
            {
                if (!IsWeb)
                {
                    Xinxi.text = "正在下载" + fileNum + "/" + allFileNum + "文件"+ (m_item.GetProcess() * 100).ToString("F2") + "%";
                }
                else
                {
                   
                    Xinxi.text = "Loading " + (m_item.GetProcess() * 100).ToString("F2") + "%";
                }
            }
        }
        else 
        {
            if (m_item.isStartDownload)
            {
                // times only grows in single-item mode and is reset by ShowProgress.
                times += Time.deltaTime;
                bar.value = m_item.GetProcess() * 100;
                if (!IsWeb)
                {
                    Xinxi.text = ("正在下载文件") + bar.value.ToString("F2") + "%";
                }
                else
                {
                    Xinxi.text = "Loading " + bar.value.ToString("F2") + "%";
                }
            }
        }
       
    }

    public void ShowProgress(string str = "正在下载文件...")
    {
        times = 0;
        if (bar != null)
        {
            bar.value = 0;
        }
        if (Xinxi != null)
        {
            Xinxi.text = str;
        }
        if (contentPane != null)
        {
            contentPane.visible = true;
        }
        IsHide = false;
    }
    public void ShowProgressTwo(int filenum,int allfilenum)
    {
        this.fileNum =filenum;
        allFileNum = allfilenum;
        if (contentPane != null)
        {
            contentPane.visible = true;
        }
        IsHide = false;
    }
    public void Hide()
    {
        Debug.Log("Hide");
        fileNum = -1;
        allFileNum = -1;
        if (contentPane != null)
        {
            contentPane.visible = false;
        }
        IsHide = true;
    }

    public static void HidePro()
    {
        // Unlike Hide, this leaves IsHide and the counts unchanged; gc is null until Init runs.
        gc.visible = false;
    }
    public void XinxiAddPosy()
    {
        // Each call moves the text 30 further down, so calls add up.
        Xinxi.y = Xinxi.y + 30;
    }
}
