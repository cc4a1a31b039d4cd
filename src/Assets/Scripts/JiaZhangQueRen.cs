/*
 * Gates an action behind a small addition quiz. ShowUI plays a prompt, shows two random numbers
 * and wires the digit keys Num_0 to Num_9 along with close, confirm and delete. The digits build
 * an answer of at most two characters. Update checks the answer as soon as it has two digits, and
 * the confirm button checks it at any length. A correct sum closes the dialog and calls
 * ConfirmAction, while closing calls CanelAction.
 */
using UnityEngine;
using FairyGUI;

public class JiaZhangQueRen : FGUI
{

    GTextField Text_Num1, Text_Num2, Text_Answer, Text_Tip;

    /// <summary>
    /// Either action may be left null, since both are checked before being called.
    /// </summary>
    public System.Action ConfirmAction;
    public System.Action CanelAction;

    public override void Awake()
    {
    }

    public override void Start()
    {
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "mp3/Parent.mp3");

        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "jiazhangqueren.unity3d");
            loader.
                StartDownAssetBundle
                (
                    delegate
                    {
                        UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "jiazhangqueren.unity3d"));
                        this.ShowUI();
                    },
                    true
                );
        }
        else
        {
            AddGuiResByLocal("jiazhangqueren");
            loader.StartDownAssetBundle(ShowUI, true);
        }
    }


    void ShowUI()
    {
        AddGuiToScreen("JiaZhangQueRen", "JiaZhangQueRen");
		AudioManager.PlayAudioEffectA(loader.GetAudio(GlobalData.LibRemote + "mp3/Parent.mp3"));

        Text_Num1 = contentPane.GetChild("Text_Num1").asTextField;
        Text_Num2 = contentPane.GetChild("Text_Num2").asTextField;
        Text_Answer = contentPane.GetChild("Text_Answer").asTextField;
        Text_Answer.text = "";
        Text_Tip = contentPane.GetChild("Text_Tip").asTextField;
        Text_Tip.visible = false;

        // Random.Range with ints excludes the maximum, so each number is 10 to 49 and the sum is
        // 20 to 98. Every correct answer therefore has exactly two digits, which the length check
        // in Update relies on.
        Text_Num1.text = Random.Range(10, 50).ToString();
        Text_Num2.text = Random.Range(10, 50).ToString();

        for (int i = 0; i < 10; i++)
        {
            contentPane.GetChild("Num_" + i).onClick.Add(OnClick);
        }

        contentPane.GetChild("Btn_Close").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Comfirm").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Delete").onClick.Add(OnClick);

        Invoke("AddTVFarme", 0.1f);
    }

    void AddTVFarme()
    {
        for (int i = 0; i < 10; i++)
        {
            AddFarme(contentPane.GetChild("Num_" + i), false, 0, 0);
        }
        AddFarme(contentPane.GetChild("Btn_Close"), false, 0, 0);
        AddFarme(contentPane.GetChild("Btn_Delete"), false, 0, 0);
        AddFarme(contentPane.GetChild("Btn_Comfirm"), false, 0, 0);

        ShowFarme(contentPane.GetChild("Num_" + 1));
    }

    void OnClick(EventContext e)
    {
        string strName = (e.sender as GObject).name;
        Debug.Log(strName);

        if (strName.Substring(0, 4) == "Num_")
        {
            // Num_7 becomes 7 once the non-digit characters are stripped. Digits after the second
            // are ignored.
            int num = int.Parse(System.Text.RegularExpressions.Regex.Replace(strName, "[^0-9.]+", ""));
            if (Text_Answer.text.Length < 2)
            {
                Text_Answer.text += num;
            }
        }
        else if (strName == "Btn_Close")
        {
			AudioManager.AudioManagerDispose();
            Dispose(false);
            PlayExitSound();
            if (CanelAction != null)
            {
                CanelAction();
            }
        }
        else if (strName == "Btn_Comfirm")
        {
			AudioManager.AudioManagerDispose();
            // An empty answer returns before int.Parse, which would throw on an empty string. A
            // wrong answer leaves the dialog open, with only the audio stopped.
            if (Text_Answer.text.Length == 0)
            {
                return;
            }
            if (int.Parse(Text_Answer.text) == int.Parse(Text_Num1.text) + int.Parse(Text_Num2.text))
            {
                Dispose(false);
                PlayClickSound();
                if (ConfirmAction != null)
                {
                    ConfirmAction();
                }
            }
        }
        else if (strName == "Btn_Delete")
        {
            if (Text_Answer.text.Length > 0)
            {
                Text_Answer.text = Text_Answer.text.Substring(0, Text_Answer.text.Length - 1);
            }
        }

    }

    public override void Update()
    {
        base.Update();

        // Update already runs while the view is loading, before ShowUI has assigned the fields.
        if (Text_Answer == null)
        {
            return;
        }

        // For example, with 23 + 41, typing 6 then 4 makes 64 and the dialog confirms on this
        // frame. Typing 6 then 5 shows the wrong-answer tip until Delete shortens the answer,
        // which hides the tip again.
        if (Text_Answer.text.Length == 2)
        {
            if (int.Parse(Text_Answer.text) == int.Parse(Text_Num1.text) + int.Parse(Text_Num2.text))
            {
                Text_Tip.visible = true;
                Text_Tip.text = "答对了！";
				AudioManager.AudioManagerDispose();
                Dispose(false);
                if (ConfirmAction != null)
                {
                    ConfirmAction();
                }
            }
            else
            {
                Text_Tip.visible = true;
                Text_Tip.text = "答错了！";
            }
        }
        else
        {
            Text_Tip.visible = false;
        }

    }

    public override void OnDestroy()
    {
    }

}
