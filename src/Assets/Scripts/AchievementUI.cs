/*
 * Shows the user's achievement list and a detail popup for the entry they pick. Start queues a
 * sound, the achievement data request and the UI package on the shared loader. When the loader
 * finishes, ShowUI fills the list from the parsed JSON. The AddTVFarme coroutine then frames the
 * items and installs key handlers that move a focus index through them. OnClick recovers an
 * entry's Id from its component name and downloads that entry's audio and image. OnDestroy hands
 * control back to MainUI.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using FairyGUI;
using System.Text.RegularExpressions;

public class AchievementUI : FGUI {

    private GList List_Achieve;
    /// <summary>
    /// Index of the focused list item for key navigation, kept between 0 and the last item; it is
    /// not reset when the popup closes, so focus returns to the same item.
    /// </summary>
    private int num;

    /// <summary>
    /// Parsed achievement response; its Data array holds entries with IsGet, Name, GetTime, Id,
    /// BeiZhu and Message.
    /// </summary>
    JsonData jd;
    public override void Awake() {

    }

    public override void Start() {

        // Queued before the loader starts, so the clip comes down in the same run and ShowUI can
        // fetch it back by the same URL.
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "mp3/cj.mp3", "");
        // Queues the data request whose text ShowUI reads back under the key "MyJiangZhang".
        XmlCommand.MyJiangZhang(loader);

        // On the web the package bundle is downloaded and registered before ShowUI runs; otherwise
        // it is added from local resources and ShowUI runs when the loader finishes.
        if(IsWeb) {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "achievementui.unity3d", "");
            loader.StartDownAssetBundle(() => {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "achievementui.unity3d"));
                ShowUI();
            },true);
        }else {
            AddGuiResByLocal("achievementui");
            loader.StartDownAssetBundle(ShowUI,true);
        }

    }


    void ShowUI() {
        AddGuiToScreen("AchievementUI", "AchievementUI");

        AudioManager.PlayAudioEffectA(loader.GetAudio(GlobalData.LibRemote + "mp3/cj.mp3"));

        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        
        jd = JsonMapper.ToObject(loader.GetString("MyJiangZhang"));

        List_Achieve = contentPane.GetChild("List_Achieve").asList;
        List_Achieve.RemoveChildrenToPool();

        // Locked entries (IsGet false) select controller page 1 and show only the name. Unlocked
        // entries select page 0 and show the time and the "_2.png" thumbnail.
        for (int i = 0; i < jd["Data"].ValueAsArray().Count; i++) {
            GComponent gcom = List_Achieve.AddItemFromPool().asCom;
            if(!jd["Data"].ValueAsArray()[i]["IsGet"].ValueAsBoolean()) {
                gcom.GetController("c1").SetSelectedIndex(1);
                gcom.GetChild("Text_Name").asTextField.text = jd["Data"].ValueAsArray()[i]["Name"].ValueAsString();
            }else {
                gcom.GetController("c1").SetSelectedIndex(0);
                gcom.GetChild("Text_AddTime").asTextField.text = jd["Data"].ValueAsArray()[i]["GetTime"].ValueAsString();

                if(IsWeb) {
                    (gcom.GetChild("Loader_Img").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "chengjiu/pic/" + jd["Data"].ValueAsArray()[i]["Id"] + "_2.png");
                }else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) {
                    (gcom.GetChild("Loader_Img").asLoader as MyGLoader).AddUrl(Application.streamingAssetsPath + "/chengjiu/pic/" + jd["Data"].ValueAsArray()[i]["Id"] + "_2.png");
                }else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.IPhonePlayer) {
                    (gcom.GetChild("Loader_Img").asLoader as MyGLoader).AddUrl("file://" + Application.streamingAssetsPath + "/chengjiu/pic/" + jd["Data"].ValueAsArray()[i]["Id"] + "_2.png");
                }
            }
            // Puts the Id in the name so OnClick can recover it; Id 7 becomes "JZ7".
            gcom.name = "JZ" + jd["Data"].ValueAsArray()[i]["Id"];
            gcom.onClick.Add(OnClick);
        }
        // Frames are placed in a coroutine that first waits for the end of the frame.
        StartCoroutine(AddTVFarme());
    }

    IEnumerator AddTVFarme() {
        yield return new WaitForEndOfFrame();
        
        for (int i = 0; i < List_Achieve.numChildren; i++) {
            // Offsets -30 and -40 apply while the list is unscrolled; the key handlers below
            // subtract scrollPane.posY instead, so with posY 200 the y offset becomes -240.
            AddFarme(List_Achieve.GetChildAt(i), true, -30f, -40);
        }

        AddFarme(contentPane.GetChild("Btn_Return"), false, 0f, -90);
        ShowFarme(List_Achieve.GetChildAt(num));

        // Right moves focus one item and stays on the last one; with 10 items, num 9 stays 9. Each
        // key handler scrolls first and then rebuilds every frame, because scrolling changes posY.
        RightDownAction = () => {
            if (raycom.parent == List_Achieve) {
                num++;
                if (num >= List_Achieve.numChildren) {
                    num = List_Achieve.numChildren - 1;
                }
                List_Achieve.ScrollToView(num, true);
                RemoveAllFarme();
                for (int i = 0; i < List_Achieve.numChildren; i++) {
                    AddFarme(List_Achieve.GetChildAt(i), true, -30f, -List_Achieve.scrollPane.posY - 40);
                }

                AddFarme(contentPane.GetChild("Btn_Return"), false, 0f, -90);
                ShowFarme(List_Achieve.GetChildAt(num).asCom);
            }
        };
        // Left moves back one item with a floor of 0. When focus is outside the list, such as on
        // the return button, it resets num to 0 and rebuilds the frames without showing one.
        LeftDownAction = () => {
            if (raycom.parent == List_Achieve) {
                num--;
                if (num <= 0) {
                    num = 0;
                }
                List_Achieve.ScrollToView(num, true);
                RemoveAllFarme();
                for (int i = 0; i < List_Achieve.numChildren; i++) {
                    AddFarme(List_Achieve.GetChildAt(i), true, -30f, -List_Achieve.scrollPane.posY - 40);
                }

                AddFarme(contentPane.GetChild("Btn_Return"), false, 0f, -90);
                ShowFarme(List_Achieve.GetChildAt(num).asCom);
            }else {

                num = 0;
                RemoveAllFarme();
                for (int i = 0; i < List_Achieve.numChildren; i++) {
                    AddFarme(List_Achieve.GetChildAt(i), true, -30f, -40);
                }

                AddFarme(contentPane.GetChild("Btn_Return"), false, 0f, -90);
            }
        };
        // Down jumps 5 items and is clamped to the last; with 6 items, num 3 becomes 8 and is
        // clamped to 5.
        DownDownAction = () => {
            if (raycom.parent == List_Achieve) {
                num += 5;
                if (num >= List_Achieve.numChildren) {
                    num = List_Achieve.numChildren - 1;
                }
                List_Achieve.ScrollToView(num, true);
                RemoveAllFarme();
                for (int i = 0; i < List_Achieve.numChildren; i++) {
                    AddFarme(List_Achieve.GetChildAt(i), true, -30f, -List_Achieve.scrollPane.posY - 40);
                }

                AddFarme(contentPane.GetChild("Btn_Return"), false, 0f, -90);
                ShowFarme(List_Achieve.GetChildAt(num).asCom);
            }else {
                num = 0;
                RemoveAllFarme();
                for (int i = 0; i < List_Achieve.numChildren; i++) {
                    AddFarme(List_Achieve.GetChildAt(i), true, -30f, -40);
                }

                AddFarme(contentPane.GetChild("Btn_Return"), false, 0f, -90);
            }
        };
        // Up from any of the first 5 items moves focus to the return button and leaves num
        // unchanged. Otherwise it jumps back 5. The frame offsets here are 0 and -posY, without
        // the -30/-40 used by the other keys.
        UpDownAction = () => {
            if (raycom.parent == List_Achieve) {
                if (num < 5) {
                    ShowFarme(contentPane.GetChild("Btn_Return"));
                    return;
                }
                num -= 5;
                if (num <= 0) {
                    num = 0;
                }
                List_Achieve.ScrollToView(num, true);
                RemoveAllFarme();
                for (int i = 0; i < List_Achieve.numChildren; i++) {
                    AddFarme(List_Achieve.GetChildAt(i), true, 0f, -List_Achieve.scrollPane.posY);
                }

                AddFarme(contentPane.GetChild("Btn_Return"), false, 0f, -90);
                ShowFarme(List_Achieve.GetChildAt(num).asCom);

            }
        };
    }

    public override void Update() {
        base.Update();
    }
    void OnClick(EventContext e) {

        // The sender's name routes the click, so item names and button names must not collide.
        string tempname = (e.sender as GObject).name;
        Debug.Log(tempname);
        // Substring needs at least 2 characters; "Btn_Return" qualifies and falls through to the
        // name check below.
        if(tempname.Substring(0,2) == "JZ") {

            PlayClickSound();
            // Strips every character that is not a digit or a dot; "JZ12" gives 12.
            int Id = int.Parse(Regex.Replace(tempname, "[^0-9.]+", ""));

            // The popup is sized to the whole pane and starts with empty texts and the lock image
            // hidden; the download callbacks below fill it in.
            GComponent AchieveOpen = UIPackage.CreateObject("AchievementUI", "AchieveOpen").asCom;

            AchieveOpen.width = contentPane.width;
            AchieveOpen.height = contentPane.height;
            contentPane.AddChild(AchieveOpen);

            AchieveOpen.GetChild("Text_GetCondition").asTextField.text = "";
            AchieveOpen.GetChild("Text_Introduce").asTextField.text = "";

            AchieveOpen.GetChild("Img_Suo").visible = false;

            // Indexes Data by Id - 1, so the entry with Id n must sit at position n-1 of the
            // array.
            if (!jd["Data"].ValueAsArray()[Id - 1]["IsGet"].ValueAsBoolean()) {
                // A progress overlay covers the pane until the download callback disposes it.
                GComponent gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
                gcom.width = contentPane.width;
                gcom.height = contentPane.height;
                contentPane.AddChild(gcom);

                if (IsWeb) {
                    // Locked entry: only the "_1.mp3" clip is queued. The relative-path key lets
                    // GetAudio find it whichever platform path was used.
                    loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "chengjiu/mp3/" + Id + "_1.mp3", "chengjiu/mp3/" + Id + "_1.mp3");
                } else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) {
                    loader.AddList(LoadFileType.Audio, Application.streamingAssetsPath + "/chengjiu/mp3/" + Id + "_1.mp3", "chengjiu/mp3/" + Id + "_1.mp3");
                } else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.IPhonePlayer) {
                    loader.AddList(LoadFileType.Audio, "file://" + Application.streamingAssetsPath + "/chengjiu/mp3/" + Id +  "_1.mp3", "chengjiu/mp3/" + Id + "_1.mp3");
                }

                // The callback clears the current audio before playing the new clip, then shows
                // BeiZhu as the unlock condition. The popup page is switched to 1 right away,
                // before the download completes.
                loader.StartDownAssetBundle(() => {
                    gcom.Dispose();
                    AudioManager.AudioManagerDispose();
                    AudioManager.AddAudioEffectBAudio(loader.GetAudio("chengjiu/mp3/" + Id + "_1.mp3"));
                    AudioManager.Play_AudioEffectBDic();
                    AchieveOpen.GetChild("Text_GetCondition").asTextField.text = jd["Data"].ValueAsArray()[Id - 1]["BeiZhu"].ValueAsString();

                });
                AchieveOpen.GetController("c1").SetSelectedIndex(1);

            } else {
                PlayClickSound();

                GComponent gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
                gcom.width = contentPane.width;
                gcom.height = contentPane.height;
                contentPane.AddChild(gcom);

                if (IsWeb) {
                    // Unlocked entry: queues the "_1.png" picture and the "_2.mp3" clip, both
                    // keyed by relative path as in the locked branch.
                    loader.AddList(LoadFileType.Images, GlobalData.LibRemote + "chengjiu/pic/" + jd["Data"].ValueAsArray()[Id - 1]["Id"] + "_1.png", "chengjiu/pic/" + jd["Data"].ValueAsArray()[Id - 1]["Id"] + "_1.png");
                    loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "chengjiu/mp3/" + Id + "_2.mp3", "chengjiu/mp3/" + Id + "_2.mp3");

                } else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) {
                    loader.AddList(LoadFileType.Images, Application.streamingAssetsPath + "/chengjiu/pic/" + jd["Data"].ValueAsArray()[Id - 1]["Id"] + "_1.png", "chengjiu/pic/" + jd["Data"].ValueAsArray()[Id - 1]["Id"] + "_1.png");
                    loader.AddList(LoadFileType.Audio, Application.streamingAssetsPath + "/chengjiu/mp3/" + Id + "_2.mp3", "chengjiu/mp3/" + Id + "_2.mp3");

                } else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.IPhonePlayer) {
                    loader.AddList(LoadFileType.Images, "file://" +Application.streamingAssetsPath + "/chengjiu/pic/" + jd["Data"].ValueAsArray()[Id - 1]["Id"] + "_1.png", "chengjiu/pic/" + jd["Data"].ValueAsArray()[Id - 1]["Id"] + "_1.png");
                    loader.AddList(LoadFileType.Audio, "file://" + Application.streamingAssetsPath + "/chengjiu/mp3/" + Id + "_2.mp3", "chengjiu/mp3/" + Id + "_2.mp3");
                }
                        

                // Once both files arrive, the callback switches the popup to page 0, shows Message
                // and builds the texture from the downloaded image data.
                loader.StartDownAssetBundle(() => {

                    gcom.Dispose();
                    AudioManager.AudioManagerDispose();
                    AudioManager.AddAudioEffectBAudio(loader.GetAudio("chengjiu/mp3/" + Id + "_2.mp3"));
                    AudioManager.Play_AudioEffectBDic();

                    AchieveOpen.GetController("c1").SetSelectedIndex(0);
                    AchieveOpen.GetChild("Text_Introduce").asTextField.text = jd["Data"].ValueAsArray()[Id - 1]["Message"].ValueAsString();
                    (AchieveOpen.GetChild("Loader_Img").asLoader as MyGLoader).texture = new NTexture(loader.GetTextureData("chengjiu/pic/" + jd["Data"].ValueAsArray()[Id - 1]["Id"] + "_1.png"));

                });
            }

            // Closing disposes the loader and the popup and stops the audio. It then restarts
            // AddTVFarme, which rebuilds the list frames, reinstalls the key handlers and shows
            // focus at num.
            AchieveOpen.GetChild("Btn_Close").onClick.Add(() => {

                RemoveAllFarme();
                AchieveOpen.GetChild("Loader_Img").asLoader.Dispose();
                AchieveOpen.Dispose();
                AudioManager.AudioManagerDispose();
                PlayExitSound();
                StartCoroutine(AddTVFarme());

            });

            // On TV only the close button is framed while the popup is open.
            if(IsTv) {
                RemoveAllFarme();
                AddFarme(AchieveOpen.GetChild("Btn_Close"), false, 0f, 0f);
            }

        }else if(tempname == "Btn_Return") {
            Dispose(true);
        }
    }

    public override void OnDisable() {

    }
    /// <summary>
    /// Restores the main screen's background sound, frames and visibility after this screen goes
    /// away.
    /// </summary>
    public override void OnDestroy() {
        base.OnDestroy();
        GlobalData.Instance.GetComponent<MainUI>().PlayBackGround();
        GlobalData.Instance.GetComponent<MainUI>().ShowAllFarme();
        GlobalData.Instance.GetComponent<MainUI>().contentPane.visible = true;
    }
}
