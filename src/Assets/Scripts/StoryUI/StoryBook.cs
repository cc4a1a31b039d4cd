/*
 * Plays a five-page picture story on a shared uGUI canvas, with narration and automatic page
 * turns. Start, with tempstr already set, downloads page 1 and the opening and closing clips.
 * ShowUI then hides the active FairyGUI root children, sets up the page turner, plays the opening
 * clip and prefetches the next page. Each narration end schedules a turn, and each turn moves step
 * and calls PlayMp3. The last page leads to a closing clip and a popup. OnDestroy shows the hidden
 * objects again and removes the canvas hooks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StoryBookUI : FGUI
{
    private PageTurningTouch pageTurningTouch;
    private Button Btn_Listen, Btn_Return;
    /// <summary>
    /// Story key set by the caller before Start; it forms every download URL and the loader keys
    /// storyMp3{tempstr}_{n} and storyImg{tempstr}_{n}.
    /// </summary>
    public string tempstr;
    GameObject StoryCanvas;
    /// <summary>
    /// Current page, from 1; page n's sprite lives at m_PageSprites[n - 1].
    /// </summary>
    private int step = 1;
    /// <summary>
    /// FairyGUI root objects hidden by ShowUI, kept so they can be shown again when the story ends
    /// or this component is destroyed.
    /// </summary>
    List<GameObject> gameObjects = new List<GameObject>();
    /// <summary>
    /// False until page 1's narration has played once; PlayMp3 passes 2 instead of 0 on that first
    /// play.
    /// </summary>
    private bool isFirstPlay;

    /// <summary>
    /// Set only to Btn_Return, in AddTVFarme; the submit key in Update clicks it.
    /// </summary>
    Button CurrentChoiceBtn;//当前选择的按钮

    Image Kuang;
    // Start is called before the first frame update
    public override void Start()
    {
        FairyGUI.GRoot.inst.touchable = false;
        // Page audio and images are stored under named keys, while the opening and closing clips
        // are fetched later by their URLs.
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "gushi/mp3/" + tempstr + "_" + step + ".mp3", "storyMp3" + tempstr + "_" + step);
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "gushi/mp3/" + tempstr + "begin.mp3", "");
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "gushi/mp3/" + tempstr + "end.mp3", "");
        loader.AddList(LoadFileType.Images, GlobalData.LibRemote + "gushi/pic/" + tempstr + "_" + step + ".png", "storyImg" + tempstr + "_" + step);
        loader.StartDownAssetBundle(ShowUI, true);
    }

    void AddTVFarme()
    {
        Kuang.gameObject.SetActive(true);
        CurrentChoiceBtn = Btn_Return;
    }

    void ShowUI()
    {
        // Only objects active now are recorded, so ones already hidden stay hidden when the list
        // is restored.
        for(int i = 0; i < FairyGUI.GRoot.inst.numChildren; i++)
        {
            if(FairyGUI.GRoot.inst.GetChildAt(i).displayObject.gameObject.activeSelf == true)
            {
                gameObjects.Add(FairyGUI.GRoot.inst.GetChildAt(i).displayObject.gameObject);
                FairyGUI.GRoot.inst.GetChildAt(i).displayObject.gameObject.SetActive(false);
            }
        }
        


        StoryCanvas = GlobalData.Instance.StoryCanvas.gameObject;
        StoryCanvas.SetActive(true);
        StoryCanvas.GetComponent<Canvas>().sortingOrder = 1;
        Kuang = StoryCanvas.transform.Find("Book_Ver_T").Find("Kuang").GetComponent<Image>();
        pageTurningTouch = GlobalData.Instance.StoryCanvas.transform.Find("Book_Ver_T").GetComponent<PageTurningTouch>();
        pageTurningTouch.isAutoplay = true;
        pageTurningTouch.Init();
        // One slot per page; only the current page is filled here, and later pages arrive by
        // prefetch.
        pageTurningTouch.m_PageSprites = new Sprite[5];
        pageTurningTouch.m_PageSprites[step - 1] = TextureToSprite(loader.GetTextureData("storyImg" + tempstr + "_" + step));
        pageTurningTouch.m_NextPage.sprite = pageTurningTouch.m_PageSprites[0];
        pageTurningTouch.m_RFront.sprite = pageTurningTouch.m_PageSprites[0];


        Btn_Listen = StoryCanvas.transform.GetChild(0).Find("Btn_Listen").GetComponent<Button>();
        Btn_Return = StoryCanvas.transform.GetChild(0).Find("Btn_Return").GetComponent<Button>();
        Btn_Listen.onClick.AddListener(OnListenClick);
        Btn_Return.onClick.AddListener(OnReturnClick);
        pageTurningTouch.TsDrogRightEvents += OnNextSet;
        pageTurningTouch.TsDrogLeftEvents += OnLastSet;
        AudioManager.AudioManagerDispose();
        AudioManager.AddAudioEffectBAudio(loader.GetAudio(GlobalData.LibRemote + "gushi/mp3/" + tempstr + "begin.mp3"), 0f, null);
        // PlayMp3 runs when the opening clip ends, which starts page 1's narration.
        AudioManager.Play_AudioEffectBDic(PlayMp3);
        // Turning off raycasts on the page image blocks page turning until the next page's image
        // has loaded, so the user cannot flip to an empty slot.
        pageTurningTouch.gameObject.GetComponent<Image>().raycastTarget = false;
        // Captures the page index now, so the callback fills the right slot even if step changes
        // before the download ends. With step 1, it loads page 2 into slot 1.
        int next = step;
        loader.Init();
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "gushi/mp3/" + tempstr + "_" + (step + 1) + ".mp3", "storyMp3" + tempstr + "_" + (step + 1));
        loader.AddList(LoadFileType.Images, GlobalData.LibRemote + "gushi/pic/" + tempstr + "_" + (step + 1) + ".png", "storyImg" + tempstr + "_" + (step + 1));
        loader.StartDownAssetBundle(() =>
        {
            pageTurningTouch.gameObject.GetComponent<Image>().raycastTarget = true;
            pageTurningTouch.m_PageSprites[next] = TextureToSprite(loader.GetTextureData("storyImg" + tempstr + "_" + (next + 1)));
        });
        if(IsTv)
        {
            AddTVFarme();
        }
    }

    public override void Update()
    {
        if(Kuang==null)
        {
            return;
        }
        if (!Kuang.gameObject.activeSelf)
            return;
        // Works only while the TV frame is shown. Any of these keys sends a submit event to the
        // current button unless a PopTip panel is open.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown((KeyCode)10) || Input.GetKeyDown(KeyCode.None) || Input.GetKeyDown(KeyCode.JoystickButton0))
        {
            if (PopTip.popTipPanel != null)
                return;
            PointerEventData pointer = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(CurrentChoiceBtn.gameObject, pointer, ExecuteEvents.submitHandler);
        }

    }

    #region 图片转换
    /// <summary>
    /// Copies any Texture into a new RGBA32 Texture2D by blitting it into a temporary RenderTexture
    /// and reading the pixels back. It then restores the previously active RenderTexture and
    /// releases the temporary one. The sprite's pivot is its bottom-left corner.
    /// </summary>
    private Sprite TextureToSprite(Texture texture)
    {
        Texture2D t2d = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, false);
        var currentRT = RenderTexture.active;
        RenderTexture renderTexture = RenderTexture.GetTemporary(texture.width, texture.height, 32);
        Graphics.Blit(texture, renderTexture);
        RenderTexture.active = renderTexture;
        t2d.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
        t2d.Apply();
        RenderTexture.active = currentRT;
        RenderTexture.ReleaseTemporary(renderTexture);
        return Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), Vector2.zero);
    }
    #endregion

    private void OnListenClick()
    {
        PlayMp3();
    }

    private void OnNextSet()
    {
        step++;
        // Cancels a pending AutoTurnPage, so a manual turn is not followed by a second, scheduled
        // one.
        CancelInvoke();
        if (step < 5)
        {
            PlayMp3();
            // Prefetches the page after the new one only if its slot is empty. For example, moving
            // to step 2 checks slot 2 and downloads page 3.
            if (pageTurningTouch.m_PageSprites[step] == null)
            {
                pageTurningTouch.gameObject.GetComponent<Image>().raycastTarget = false;
                int next = step;
                loader.Init();
                loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "gushi/mp3/" + tempstr + "_" + (step + 1) + ".mp3", "storyMp3" + tempstr + "_" + (step + 1));
                loader.AddList(LoadFileType.Images, GlobalData.LibRemote + "gushi/pic/" + tempstr + "_" + (step + 1) + ".png", "storyImg" + tempstr + "_" + (step + 1));
                loader.StartDownAssetBundle(() =>
                {
                    pageTurningTouch.gameObject.GetComponent<Image>().raycastTarget = true;
                    pageTurningTouch.m_PageSprites[next] = TextureToSprite(loader.GetTextureData("storyImg" + tempstr + "_" + (next + 1)));
                });
            }
        }
        else if (step == 5)
        {
            PlayMp3();
        }
    }

    private void OnLastSet()
    {
        step--;
        CancelInvoke();
        PlayMp3();
    }

    private void PlayMp3()
    {
        // Stops the current clip, so the previous page's narration does not overlap the new one.
        AudioManager.AudioManagerDispose();
        if (step == 1)
        {
            if (!isFirstPlay)
            {
                isFirstPlay = true;
                AudioManager.AddAudioEffectBAudio(loader.GetAudio("storyMp3" + tempstr + "_" + step), 2, null);
            }
            else
            {
                AudioManager.AddAudioEffectBAudio(loader.GetAudio("storyMp3" + tempstr + "_" + step), 0, null);
            }
        }
        else
        {
            AudioManager.AddAudioEffectBAudio(loader.GetAudio("storyMp3" + tempstr + "_" + step), 0, null);
        }

        AudioManager.Play_AudioEffectBDic(
            () =>
            {
                // At step 5 the story ends; otherwise AutoTurnPage runs two seconds after the
                // narration ends.
                if (step == 5)
                {
                    FairyGUI.GRoot.inst.touchable = true;
                    OnStroyDone();
                }
                else
                {
                    Invoke("AutoTurnPage", 2);
                }

            }
            );
    }

    private void AutoTurnPage()
    {
        // Does nothing once autoplay has been turned off, so the reader turns pages by hand.
        if (pageTurningTouch.isAutoplay)
        {
            pageTurningTouch.OnTurnRightAuto();
        }
    }


    private void OnStroyDone()
    {
        AudioManager.AudioManagerDispose();
        AudioManager.AddAudioEffectBAudio(loader.GetAudio(GlobalData.LibRemote + "gushi/mp3/" + tempstr + "end.mp3"), 1, null);
        AudioManager.Play_AudioEffectBDic( () => { 

            // The popup's callback shows the hidden FairyGUI objects again, disposes this UI and
            // restores StoryUI's frames if that component exists.
            GlobalData.popTip.Show("故事播放完了！", PopType.POPTYPE_RIGTH_CLOSE, null, () => 
        {
            for (int i = 0; i < gameObjects.Count; i++)
            {
                gameObjects[i].SetActive(true);
            }
            Dispose(false);
            if(GlobalData.Instance.GetComponent<StoryUI>()!= null)
            {
                GlobalData.Instance.GetComponent<StoryUI>().ShowAllFarme();
            }
        });
        
        });
    }


    private void OnReturnClick()
    {
        Dispose(false);
        if (GlobalData.Instance.GetComponent<StoryUI>() != null)
        {
            GlobalData.Instance.GetComponent<StoryUI>().ShowAllFarme();
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        FairyGUI.GRoot.inst.touchable = true;
        AudioManager.AudioManagerDispose();
        for (int i = 0; i < gameObjects.Count; i++)
        {
            // Hidden objects may have been destroyed in the meantime, hence the null check.
            if(gameObjects[i]!=null)
            {
                gameObjects[i].SetActive(true);
            }
        }
        // The canvas, its page turner and its buttons are shared through GlobalData, so the
        // handlers are removed here to keep later uses of that canvas from calling into this
        // component.
        pageTurningTouch.TsDrogRightEvents -= OnNextSet;
        pageTurningTouch.TsDrogLeftEvents -= OnLastSet;
        Btn_Listen.onClick.RemoveListener(OnListenClick);
        Btn_Return.onClick.RemoveListener(OnReturnClick);
        StoryCanvas.gameObject.SetActive(false);
    }

}
