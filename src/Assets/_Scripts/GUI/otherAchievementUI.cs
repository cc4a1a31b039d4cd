/*
 * Shows another user's achievements as a list and opens a detail popup for the entry that is
 * clicked. Start queues a sound and the achievement request on loader, then loads the UI package
 * from the web or from local resources and calls ShowUI when that download finishes. ShowUI builds
 * one item per Data entry and names each "JZ" plus its Id, so OnClick can recover the Id and index
 * jd with it. The popup then downloads that achievement's audio, plus an image if the achievement
 * is earned. When IsTv is set, AddTVFarme maps the direction actions onto num, the index of the
 * focused list item.
 */
using LitJson;
using System.Text.RegularExpressions;
using FairyGUI;
using UnityEngine;

public class OtherAchievementUI : FGUI
{
   
    private GList List_Achieve;
    /// <summary>
    /// Parsed achievement reply, filled by ShowUI; OnClick later reads its Data array at position
    /// Id - 1.
    /// </summary>
    private JsonData jd;
    /// <summary>
    /// Read in Start, so it must be set right after AddComponent, before Unity calls Start.
    /// </summary>
    public string userid;
    /// <summary>
    /// Index of the focused list item: Left and Up clamp it at 0, Down clamps it at 27, and Right
    /// raises it with no cap.
    /// </summary>
    private int num=0;
    public override void Awake()
    {
    }


    public override void Start()
    {
        //加载全局声效
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "mp3/cj.mp3", "");
        // Both the sound and the request are queued before either StartDownAssetBundle call, so
        // ShowUI, which reads both back from loader, runs only after that download completes.
        XmlCommand.GetUserJiangZhang(userid, loader);

        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "otherachievementui.unity3d", "");
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "otherachievementui.unity3d"));
                ShowUI();
            });
        }
        else
        {
            AddGuiResByLocal("otherachievementui");
            loader.StartDownAssetBundle(ShowUI);
        }
    }

    private void ShowUI()
    {
        AddGuiToScreen("OtherAchievementUI", "OtherAchievementUI");

        //播放出现音效
        AudioManager.PlayAudioEffectA(loader.GetAudio(GlobalData.LibRemote + "mp3/cj.mp3"));

        //添加事件监听
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        // The reply is read back under the key "GetUserJiangZhang"; Data must be an array, and one
        // list item is made per entry in array order.
        jd = JsonMapper.ToObject(loader.GetString("GetUserJiangZhang"));
        List_Achieve = contentPane.GetChild("List_Achieve").asList;
        List_Achieve.RemoveChildrenToPool();

        for (int i = 0; i < jd["Data"].ValueAsArray().Count; i++)
        {
            GComponent com = List_Achieve.AddItemFromPool().asCom;
            // Unearned entries select index 1 of c1 and show the Name; earned ones select index 0,
            // show GetTime and load the image "<Id>_2.png".
            if (jd["Data"].ValueAsArray()[i]["IsGet"].ValueAsBoolean() == false)
            {
                com.GetController("c1").SetSelectedIndex(1);
                com.GetChild("Text_Name").asTextField.text = jd["Data"].ValueAsArray()[i]["Name"].ValueAsString();
            }
            else
            {
                com.GetController("c1").SetSelectedIndex(0);
                com.GetChild("Text_AddTime").asTextField.text = jd["Data"].ValueAsArray()[i]["GetTime"].ValueAsString();
                (com.GetChild("Loader_Img").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "chengjiu/pic/" + jd["Data"].ValueAsArray()[i]["Id"] + "_2.png");
            }
            // OnClick strips the "JZ" prefix to get the Id back, e.g. "JZ7" gives 7.
            com.name = "JZ" + jd["Data"].ValueAsArray()[i]["Id"];

            com.onClick.Add(OnClick);
        }
        //TV
        if(IsTv)
        {
            // Invoke finds the method by its string name after 0.1 seconds, so renaming AddTVFarme
            // would silently stop this call.
            Invoke("AddTVFarme",0.1f);
        }
    }

    /// <summary>
    /// Besides framing the list and Btn_Return, this method registers the four direction actions;
    /// the popup's close handler calls it again, and num keeps its value across that call.
    /// </summary>
    private void AddTVFarme()
    {
        for (int i = 0; i < List_Achieve.numChildren; i++)
        {
            AddFarme(List_Achieve.GetChildAt(i), true, 35);
        }

        // Left and right move num by one, but only while raycom's parent is the achievement list.
        RightDownAction = ()=>
        {
            if(raycom.parent == List_Achieve)
            {
                num++;
            }
        };

        LeftDownAction = ()=>
        {
            if(raycom.parent == List_Achieve)
            {
                num--;
                if(num <= 0)
                {
                    num = 0;
                }
            }
        };

        // Up and down move num by 5 and clamp it, e.g. 3 - 5 = -2 becomes 0 and 25 + 5 = 30
        // becomes 27. They then scroll to the item and rebuild every frame offset by
        // -scrollPane.posY, so the frames follow the scrolled list.
        UpDownAction = ()=>
        {
            num -= 5;
            if(num <= 0)
            {
                num = 0;
            }
            Debug.Log("num:"+num);
            List_Achieve.ScrollToView(num,true);
            RemoveAllFarme();
            for (int i = 0; i < List_Achieve.numChildren; i++)
            {
                AddFarme(List_Achieve.GetChildAt(i),true,35,-List_Achieve.scrollPane.posY);
            }
            AddFarme(contentPane.GetChild("Btn_Return"));
            ShowFarme(List_Achieve.GetChildAt(num));
        };

        DownDownAction = ()=>
        {
            num += 5;
            if(num >= 27)
            {
                num = 27;
            }
           List_Achieve.ScrollToView(num,true);
            RemoveAllFarme();
            for (int i = 0; i < List_Achieve.numChildren; i++)         
            {
                AddFarme(List_Achieve.GetChildAt(i),true,35,-List_Achieve.scrollPane.posY);
            }
            AddFarme(contentPane.GetChild("Btn_Return"));
            ShowFarme(List_Achieve.GetChildAt(num));
        };

        AddFarme(contentPane.GetChild("Btn_Return"));
    }
    public override void Update()
    {
        base.Update();
    }
    private void OnClick(EventContext e)
    {
        // A single handler serves Btn_Return and every list item, so it routes on the sender's
        // name; the first two characters must be "JZ" to count as an achievement.
        string result = (e.sender as GObject).name;
        Debug.Log(result);
        if (result.Substring(0, 2) == "JZ")
        {
            PlayClickSound();
            // Everything except digits and dots is removed, so "JZ12" parses to 12.
            int id = int.Parse(Regex.Replace(result, "[^0-9.]+", ""));
            GComponent AchieveOpen = UIPackage.CreateObject("Public", "AchieveOpen").asCom;
            AchieveOpen.width = contentPane.width;
            AchieveOpen.height = contentPane.height;
            contentPane.AddChild(AchieveOpen);
            // The text is cleared and Img_Suo hidden first, so the popup stays empty until the
            // download callback fills it.
            AchieveOpen.GetChild("Text_GetCondition").asTextField.text = "";
            AchieveOpen.GetChild("Text_Introduce").asTextField.text = "";
            AchieveOpen.GetChild("Img_Suo").visible = false;
            // The entry is looked up at position id - 1, so this relies on the Ids running from 1
            // in the same order as Data.
            if (jd["Data"].ValueAsArray()[id - 1]["IsGet"].ValueAsBoolean() == false)
            {
                GComponent ProgressTwo = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
                ProgressTwo.width = contentPane.width;
                ProgressTwo.height = contentPane.height;
                contentPane.AddChild(ProgressTwo);
                loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "chengjiu/mp3/" + id + "_1.mp3");
                loader.StartDownAssetBundle(() =>
                {
                    ProgressTwo.Dispose();
                    AudioManager.AudioManagerDispose();
                    AudioManager.AddAudioEffectBAudio(loader.GetAudio(GlobalData.LibRemote + "chengjiu/mp3/" + id + "_1.mp3"));
                    AudioManager.Play_AudioEffectBDic();
                    AchieveOpen.GetChild("Text_GetCondition").asTextField.text = jd["Data"].ValueAsArray()[id - 1]["BeiZhu"].ValueAsString();
                }, false);
                // Index 1 of c1 is selected at once, while the audio is still downloading; the
                // earned branch selects index 0 only inside its callback.
                AchieveOpen.GetController("c1").SetSelectedIndex(1);
            }
            else
            {
                PlayClickSound();
                GComponent ProgressTwo = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
                ProgressTwo.width = contentPane.width;
                ProgressTwo.height = contentPane.height;
                contentPane.AddChild(ProgressTwo);
                // Earned entries fetch the larger image "<Id>_1.png" and the "_2" audio together.
                // The callback resets AudioManager before it adds and plays the new clip.
                loader.AddList(LoadFileType.Images, GlobalData.LibRemote + "chengjiu/pic/" + jd["Data"].ValueAsArray()[id - 1]["Id"] + "_1.png");
                loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "chengjiu/mp3/" + id + "_2.mp3");
                loader.StartDownAssetBundle(() =>
                {
                    ProgressTwo.Dispose();
                    AudioManager.AudioManagerDispose();
                    AudioManager.AddAudioEffectBAudio(loader.GetAudio(GlobalData.LibRemote + "chengjiu/mp3/" + id + "_2.mp3"));
                    AudioManager.Play_AudioEffectBDic();
                    AchieveOpen.GetController("c1").SetSelectedIndex(0);
                    AchieveOpen.GetChild("Text_Introduce").asTextField.text = jd["Data"].ValueAsArray()[id - 1]["Message"].ValueAsString();
                    (AchieveOpen.GetChild("Loader_Img").asLoader as MyGLoader).texture = new NTexture(loader.GetTextureData(GlobalData.LibRemote + "chengjiu/pic/" + jd["Data"].ValueAsArray()[id - 1]["Id"] + "_1.png"));
                }, false);
            }
            // Closing disposes the image loader and the popup, resets AudioManager, and then
            // rebuilds the frames and direction actions through AddTVFarme.
            AchieveOpen.GetChild("Btn_Close").onClick.Add(() =>
            {
                    PlayExitSound();

                    RemoveAllFarme();
                    (AchieveOpen.GetChild("Loader_Img").asLoader as MyGLoader).Dispose();
                    AchieveOpen.Dispose();
                    AudioManager.AudioManagerDispose();    
                    AddTVFarme();             
            });
            // While the popup is open, only Btn_Close has a frame.
            if(IsTv)
            {
                RemoveAllFarme();
                AddFarme(AchieveOpen.GetChild("Btn_Close"),false);
            }
        }
        else if (result == "Btn_Return")
        {

            Dispose(true);
        }
    }
    public override void OnDisable()
    {
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
    }

}
