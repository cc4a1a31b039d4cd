/*
 * Plays a five-page illustrated story for the current learning group, one page at a time with
 * narration, and hands off to one of three mini-games at fixed points. The static step field is
 * the shared cursor. ShowUI, the Last and Next buttons and the audio-completion chain all move it:
 * PlayMp3 is followed by OnMp3PlayDone after a 1.5 s Invoke. After each move, LoadImg redraws the
 * single list item. Reaching page 4, page 5 or the end closes the UI with Dispose, and OnDestroy
 * reads step to decide which game to start or which screen to show again. Because step is static
 * it survives between instances, so the UI can be reopened at a later page after a game.
 */
using UnityEngine;
using FairyGUI;
using UnityEngine.UI;
using LitJson;
using UnityEngine.EventSystems;

public class StoryLearnUI : FGUI
{
    private int num = 1;
    /// <summary>
    /// Shared across instances. Values 1 to 3 are the opening pages; values 4, 5 and 6 or more make
    /// OnDestroy start Game0, Game1 or Game2. Only some return paths reset it to 1.
    /// </summary>
    public static int step = 1;
    GList List_Story;
    Vector3 startpos = Vector3.zero;
    /// <summary>
    /// When true, Update stops the story list from being dragged past its first or last item.
    /// </summary>
    bool isClick = false;
    bool isAutoPlay = true;
    /// <summary>
    /// Set by the first PlayMp3 call for page 1, so only that one call passes the extra 2f
    /// argument.
    /// </summary>
    bool isFirstPlay = false;
    GButton Btn_Last;
    GButton Btn_Next;
    public override void Awake()
    {
        // Resources are fetched here only on TV, where ShowUI runs as the download callback.
        if (!IsWeb)
        {
            AddGuiResByLocal("storylearnui");
            if (IsTv)
            {              
                // Assets are named group_position, where group = ceil(LearnZuId/5) and position =
                // LearnZuId - (group-1)*5. So LearnZuId 7 gives 2_2 and LearnZuId 5 gives 1_5. The
                // begin and end clips get an empty name, so they are later fetched by their full
                // URL.
                loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "gushi/mp3/" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "begin.mp3", "");
                loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "gushi/mp3/" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "end.mp3", "");
                // Pages 1 to 5 each get a narration clip named storyMp3<group>_<position>_<i> and
                // a picture named storyImg<group>_<position>_<i>. PlayMp3 and LoadImg look these
                // up by step.
                for (int i = 1; i < 6; i++)
                {
                    loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "gushi/mp3/" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "_" + i + ".mp3", "storyMp3" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "_" + i);
                loader.AddList(LoadFileType.Images, GlobalData.LibRemote + "gushi/pic/" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "_" + i + ".png", "storyImg" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "_" + i);
                }
                loader.StartDownAssetBundle(ShowUI, true);
            }
        }
    }
    public override void Start()
    {
    }
    public void ShowUI()
    {
        LoaderProgress.HidePro();
        AddGuiToScreen("StoryLearnUI", "StoryLearnUI");
        AddTVFarme();
        // Both arrows sit at 5/6 of the panel height.
        contentPane.GetChild("Btn_Last").y = 0.8333333f * contentPane.height;
        contentPane.GetChild("Btn_Next").y = 0.8333333f * contentPane.height;
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        Btn_Last = contentPane.GetChild("Btn_Last").asButton;
        Btn_Next = contentPane.GetChild("Btn_Next").asButton;
        // Page 1 has no previous page, so the back arrow starts hidden.
        Btn_Last.visible = false;
        Btn_Last.onClick.Add(OnClick);
        Btn_Next.onClick.Add(OnClick);
        List_Story = contentPane.GetChild("List_Story").asList;
        // A step of 1 to 3 means the story starts from the top: the intro clip plays first, with
        // PlayMp3 as its completion callback. Each branch records the next stage in LearnSetup
        // unless in review mode. Off TV, each branch also starts the background download of the
        // game that comes next.
        if (step <= 3)
        {
            if (!GlobalData.IsReview)
                PlayerPrefs.SetInt("LearnSetup", 4);
            if (!SZPublicLoader.Game0Loader.GetIsRuning() && !IsTv)
            {
                GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().Game0Load();
            }
            AudioManager.AudioManagerDispose();
            AudioManager.AddAudioEffectBAudio(loader.GetAudio(GlobalData.LibRemote + "gushi/mp3/" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "begin.mp3", false));
            AudioManager.Play_AudioEffectBDic(PlayMp3);
        }
        else if (step == 4)
        {
            if (!GlobalData.IsReview)
                PlayerPrefs.SetInt("LearnSetup", 5);
            if (!SZPublicLoader.Game1Loader.GetIsRuning() && !IsTv)
            {
                GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().Game1Load();
            }
            PlayMp3();
        }
        else if (step == 5)
        {
            if (!GlobalData.IsReview)
                PlayerPrefs.SetInt("LearnSetup", 6);
            if (!SZPublicLoader.Game2Loader.GetIsRuning() && !IsTv)
            {
                GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().Game2Load();
            }
            PlayMp3();
        }
        else
        {
            PlayMp3();
        }
        LoadImg();
    }
    /// <summary>
    /// Keeps exactly one item in List_Story. The pool is emptied and a single item is taken; its
    /// loader gets the picture for the current step and it is sized to the full panel. Update
    /// relies on this single child to block dragging.
    /// </summary>
    void LoadImg()
    {
        List_Story.RemoveChildrenToPool();
        GComponent item = List_Story.AddItemFromPool().asCom;
        item.GetChild("Loader_Story").asLoader.texture = new NTexture(loader.GetTextureData("storyImg" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "_" + step, false));
        item.width = contentPane.width;
        item.height = contentPane.height;
    }
    void AddTVFarme()
    {
        AddFarme(contentPane.GetChild("Btn_Return"), false);
        AddFarme(contentPane.GetChild("Btn_Last"), false);
        AddFarme(contentPane.GetChild("Btn_Next"), false);
    }
    void TouchEnable()
    {
        List_Story.touchable = true;
    }
    void OnClick(EventContext e)
    {
        string str = (e.sender as GObject).name;
        Debug.Log(str);
        if (str == "Btn_Return")
        {
            // The pending auto-advance is cancelled first, so a queued OnMp3PlayDone cannot fire
            // after the UI is gone.
            CancelInvoke("OnMp3PlayDone");
            GlobalData.Instance.StopAllCoroutines();
            // Picture loaders are disposed explicitly before the panel itself.
            for (int i = 0; i < List_Story.numChildren; i++)
            {
                List_Story.GetChildAt(i).asCom.GetChild("Loader_Story").asLoader.Dispose();
            }
            // The first screen found among ReserveWrongUI, DayTaskLearnDoneUI and ZiLearnDoneUI is
            // shown again. In the ReserveWrongUI case step keeps its value, so OnDestroy acts on
            // it. The other cases reset step to 1, which sends OnDestroy to its final branch
            // without starting a game.
            if (GlobalData.Instance.GetComponent<ReserveWrongUI>() != null)
            {
                GlobalData.Instance.GetComponent<ReserveWrongUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<ReserveWrongUI>().contentPane.visible = true;
                Dispose(false);
            }
            else if (GlobalData.Instance.GetComponent<DayTaskLearnDoneUI>() != null)
            {
                step = 1;
                GlobalData.Instance.GetComponent<DayTaskLearnDoneUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<DayTaskLearnDoneUI>().contentPane.visible = true;
                Dispose(false);
            }
            else if (GlobalData.Instance.GetComponent<ZiLearnDoneUI>() != null)
            {
                step = 1;
                GlobalData.Instance.GetComponent<ZiLearnDoneUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<ZiLearnDoneUI>().contentPane.visible = true;
                Dispose(false);
            }
            else
            {
                // With none of those screens present, OnDestroy restores MainUI because step is 1,
                // and ReturnClick is invoked by name after one second.
                step = 1;
                Dispose(false);
                Invoke("ReturnClick", 1f);
            }
        }
        else if (str == "Btn_Last")
        {
            // Going back cancels the scheduled auto-advance, then replays narration and picture
            // for the earlier page.
            step--;
            CancelInvoke("OnMp3PlayDone");
            PlayMp3();
            LoadImg();
            if (step <= 1)
            {
                Btn_Last.visible = false;
            }
        }
        else if (str == "Btn_Next")
        {
            // Going past page 3 closes the UI; with step now 4, OnDestroy starts Game0. Up to page
            // 3, the new page plays in place and the back arrow is shown.
            step++;
            CancelInvoke("OnMp3PlayDone");
            if (step > 3)
            {
                Dispose(false);
            }
            else if (step > 4)
            {
                Dispose(false);
            }
            else if (step > 5)
            {
                Dispose(false);
            }
            else
            {
                Btn_Last.visible = true;
                PlayMp3();
                LoadImg();
            }
        }
    }
    /// <summary>
    /// Replaces whatever is playing with the narration for the current step. When it finishes,
    /// OnMp3PlayDone is scheduled 1.5 s later. Manual navigation cancels that Invoke, so only the
    /// latest page advances.
    /// </summary>
    void PlayMp3()
    {
        AudioManager.AudioManagerDispose();
        Debug.Log(step);
        if (step == 1)
        {
            if (!isFirstPlay)
            {
                isFirstPlay = true;
                AudioManager.AddAudioEffectBAudio(loader.GetAudio("storyMp3" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "_" + step, false), 2f);
            }
            else {
                AudioManager.AddAudioEffectBAudio(loader.GetAudio("storyMp3" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "_" + step, false));
            }
        }
        else
        {
            AudioManager.AddAudioEffectBAudio(loader.GetAudio("storyMp3" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "_" + step, false));
        }
        AudioManager.Play_AudioEffectBDic(() => {
            Invoke("OnMp3PlayDone", 1.5f);
        });
    }
    /// <summary>
    /// Pages 1 and 2 move to the next page in place. Pages 3 and 4 increment step and close, so
    /// OnDestroy starts Game0 (step 4) or Game1 (step 5). Page 5 increments to 6 and plays the
    /// ending clip first.
    /// </summary>
    void OnMp3PlayDone()
    {
        if (step == 3)
        {
            step++;
            Dispose(false);
        }
        else if (step == 4)
        {
            step++;
            Dispose(false);
        }
        else if (step == 5)
        {
            step++;
            OnStroyDone();
        }
        else
        {
            StoryNext();
        }
    }
    void StoryNext()
    {
        step++;
        PlayMp3();
        LoadImg();
    }
    /// <summary>
    /// Plays the group's end clip with the extra 1f argument and closes when it finishes. Step
    /// becomes 7 here, which still falls in OnDestroy's step &gt;= 6 branch and starts Game2.
    /// </summary>
    void OnStroyDone()
    {
        AudioManager.AudioManagerDispose();
        AudioManager.AddAudioEffectBAudio(loader.GetAudio(GlobalData.LibRemote + "gushi/mp3/" + Mathf.Ceil(GlobalData.LearnZuId / 5f) + "_" + (GlobalData.LearnZuId - (Mathf.Ceil(GlobalData.LearnZuId / 5f) - 1) * 5) + "end.mp3", false), 1f);
        AudioManager.Play_AudioEffectBDic(()=> {
            step++;
            Dispose(false);
        });
    }
    public override void Update()
    {
        base.Update();
        // contentPane is null until ShowUI has run, so nothing is checked before that.
        if (contentPane == null)
        {
            return;
        }
        // With one page in the list there is nothing to scroll to, so any drag is cancelled every
        // frame.
        if (List_Story.numChildren == 1)
        {
            List_Story.scrollPane.CancelDragging();
        }
        if (isClick)
        {
            // At the first item, a rightward drag from startpos is cancelled once the list sits at
            // x 0. At the last item, any leftward drag is cancelled.
            if (List_Story.GetFirstChildInView() == 0)
            {
                if (startpos.x < Input.mousePosition.x && List_Story.scrollPane.posX == 0)
                {
                    List_Story.scrollPane.CancelDragging();
                }
            }
            else if (List_Story.GetFirstChildInView() == List_Story.numChildren - 1)
            {
                if (startpos.x > Input.mousePosition.x)
                {
                    List_Story.scrollPane.CancelDragging();
                }
            }
        }
    }
    public override void OnDisable()
    {
    }
    /// <summary>
    /// Hands control on according to step: 4, 5 and 6 or more start Game0, Game1 and Game2. On TV
    /// the game component is simply added. Elsewhere, if that game's download is still running, its
    /// progress is shown and the matching LoadAdd method is called. Otherwise the game is added,
    /// given the finished loader and its num, and shown.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        if (step == 4)
        {
            if (IsTv)
            {
                GlobalData.Instance.gameObject.AddComponent<Game0>();
            }
            else
            {
                if (SZPublicLoader.Game0Loader.GetIsRuning())
                {
                    SZPublicLoader.Game0Loader.ShowProgress();
                    GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().Game0LoadAdd();
                }
                else
                {
                    Game0 game0 = GlobalData.Instance.gameObject.AddComponent<Game0>();
                    game0.SetLoader(SZPublicLoader.Game0Loader);
                    game0.num = SZPublicLoader.game0Num;
                    game0.ShowUI();
                }
            }
        }
        else if (step == 5)
        {
            if (IsTv)
            {
                GlobalData.Instance.gameObject.AddComponent<Game1>();
            }
            else
            {
                if (SZPublicLoader.Game1Loader.GetIsRuning())
                {
                    SZPublicLoader.Game1Loader.ShowProgress();
                    GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().Game1LoadAdd();
                }
                else
                {
                    Game1 game1 = GlobalData.Instance.gameObject.AddComponent<Game1>();
                    game1.SetLoader(SZPublicLoader.Game1Loader);
                    game1.num = SZPublicLoader.game1Num;
                    game1.ShowUI();
                }
            }
        }
        else if (step >= 6)
        {
            if (IsTv)
            {
                GlobalData.Instance.gameObject.AddComponent<Game2>();
            }
            else
            {
                if (SZPublicLoader.Game2Loader.GetIsRuning())
                {
                    SZPublicLoader.Game2Loader.ShowProgress();
                    GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>().Game2LoadAdd();
                }
                else
                {
                    Game2 game2 = GlobalData.Instance.gameObject.AddComponent<Game2>();
                    game2.SetLoader(SZPublicLoader.Game2Loader);
                    game2.num = SZPublicLoader.game2Num;
                    game2.ShowUI();
                }
            }
        }
        else
        {
            // Any step below 4 means the user left before a game. If one of the three return
            // screens exists, OnClick already showed it. Otherwise MainUI gets its frames back,
            // PlayBackGround is called and it is made visible.
            if (GlobalData.Instance.GetComponent<ReserveWrongUI>() != null
             || GlobalData.Instance.GetComponent<DayTaskLearnDoneUI>() != null
             || GlobalData.Instance.GetComponent<ZiLearnDoneUI>() != null)
            {
            }
            else
            {
                GlobalData.Instance.GetComponent<MainUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<MainUI>().PlayBackGround();
                GlobalData.Instance.GetComponent<MainUI>().contentPane.visible = true;
            }
        }
    }
}
