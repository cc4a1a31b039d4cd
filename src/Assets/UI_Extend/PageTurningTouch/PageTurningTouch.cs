/*
 * Animates a two-sided book page turn on UI, started by drags, click methods or auto methods. A
 * drag runs through OnBeginDrag, OnDrag and OnEndDrag: the first drag event picks a side and moves
 * m_CurrentPageIndex through OnDragRightPage or OnDragLeftPage, later events pose the page with
 * MoveLeft or MoveRight, and the release either completes or reverts the turn in a 0.25 s settle
 * coroutine. The click methods run coroutines lasting m_TurnTime and guarded by m_isTurning, while
 * the auto methods reuse the settle coroutines. All paths share m_State, m_CurrentPageIndex and
 * the page transforms, and Init must run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Video;

public class PageTurningTouch : FGUI, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    //左右翻动事件
    public delegate void TouchDele();
    /// <summary>
    /// Raised for turns that raise m_CurrentPageIndex: at the start of a click turn, and when a
    /// drag or auto turn completes but not when it reverts.
    /// </summary>
    public event TouchDele TsDrogRightEvents;
    /// <summary>
    /// Raised for turns that lower m_CurrentPageIndex, with the same timing as TsDrogRightEvents.
    /// </summary>
    public event TouchDele TsDrogLeftEvents;

    /// <summary>
    /// Rotations of -90 and +90 degrees about z; the drag and settle code lerps the page pieces
    /// between these and identity.
    /// </summary>
    private Quaternion m_DownRot = Quaternion.Euler(0, 0, -90);
    private Quaternion m_UpRot = Quaternion.Euler(0, 0, 90);
    /// <summary>
    /// Drag state: -1 after Init or OnReturn, 0 while a drag is live, 1 after a settle ends or a
    /// turn is refused. OnBeginDrag starts only from -1 or 1, and OnDrag and OnEndDrag act only at
    /// 0.
    /// </summary>
    private int m_State;
    /// <summary>
    /// Signed drag progress, twice the dragged share of the screen width: leftward motion raises it
    /// and rightward motion lowers it. On a 1280 px wide screen, a 192 px leftward drag gives 0.3.
    /// </summary>
    private float m_DragingX;
    /// <summary>
    /// Index into m_PageSprites; each method that moves it steps back if it would leave 0..Length -
    /// 1.
    /// </summary>
    private int m_CurrentPageIndex;
    /// <summary>
    /// True until the first drag event of a drag picks a side; OnDragRightPage and OnDragLeftPage
    /// clear it, which fixes the side for the rest of that drag.
    /// </summary>
    private bool m_DragState;
    /// <summary>
    /// Set for the length of a click coroutine; OnDrag and the click methods return while it is
    /// true.
    /// </summary>
    public bool m_isTurning;
    /// <summary>
    /// Length in seconds of click turns only; drag and auto turns settle in a fixed 0.25 s.
    /// </summary>
    public float m_TurnTime;
    /// <summary>
    /// Side picked for the current drag: true for the right-side turn, false for the left;
    /// OnDropPage reads it to choose the settle coroutine.
    /// </summary>
    private bool m_DragDirection;

    public CanvasScaler canvasScaler;
    public string tempstr;
    //---------------------------------Right----------------------------------
    public GameObject m_PageRoot_R;
    public RectTransform m_TurningPage_R;       //翻动的Page页面
    public RectTransform m_TurningMask_R;       //翻动Page的Mask
    public RectTransform m_PageShadow_R;        //翻动Page的影子Mask
    public RectTransform m_FrontMask_R;         //Page页面下一个页面的Mask
    public RectTransform m_FrontPage_R;         //Page页面下一个页面
    //---------------------------------Left----------------------------------
    [Space]
    public GameObject m_PageRoot_L;
    public RectTransform m_TurningPage_L;       //翻动的Page页面
    public RectTransform m_TurningMask_L;       //翻动Page的Mask
    public RectTransform m_PageShadow_L;        //翻动Page的影子Mask
    public RectTransform m_FrontMask_L;         //Page页面下一个页面的Mask
    public RectTransform m_FrontPage_L;         //Page页面下一个页面
    //---------------------------------Other----------------------------------
    [Space]
    public Image m_NextPage;                    //Page页面下的底页
    public Image m_RFront;                      //Right Front背景

    //设置流程动画效果，注意必须保证开始的值必须为0，结束值必须为1，这样才可以正常的动画播放
    public AnimationCurve m_AnimCurve;          
    public Sprite[] m_PageSprites;
    /// <summary>
    /// Loaded from Resources on first use and reused after that.
    /// </summary>
    private AudioClip audioClip;
    public bool isAutoplay = true;


    /// <summary>
    /// Sets m_State to -1 so the first OnBeginDrag is accepted; the default value 0 would be
    /// refused.
    /// </summary>
    public void Init()
    {
        //初始化页面索引
        m_State = -1;
        m_DragingX = 0.0f;
        m_CurrentPageIndex = 0;

        

        //用来调整宽高
        canvasScaler = this.gameObject.transform.parent.GetComponent<CanvasScaler>();
        //分辨率
        canvasScaler.referenceResolution = new Vector2(Screen.width, Screen.height);

        //用来调整部分UI的宽高
        this.gameObject.GetComponent<RectTransform>().localScale = new Vector3(Screen.width / 1280f, Screen.height / 720f, 1);
    }


    public void OnBeginDrag(PointerEventData eventData)
    {
        //在非翻动页面的状态下才可以拖拽
        if (m_State == -1 || m_State == 1)
        {
            // A new drag resets its progress and lets the first OnDrag event pick the side again.
            m_State = 0;
            m_DragingX = 0.0f;
            m_DragState = true;
        }
    }

    /// <summary>
    /// 拖拽页面方法
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag(PointerEventData eventData)
    {
        // Drag events are ignored while a click coroutine runs, because both write the same
        // transforms.
        if (m_isTurning)
            return;
        if (m_State == 0)
        {
            //判断是否拖拽的右页
            if (eventData.delta.x > 0)
            {
                // Rightward motion lowers m_DragingX by twice its share of the screen width; the
                // else branch raises it by the same amount for leftward motion.
                m_DragingX -= (eventData.delta.x / Screen.width) * 2;
            }
            else
            {
                m_DragingX += Mathf.Abs(eventData.delta.x / Screen.width) * 2;
            }
            //右翻动
            if (m_DragState ? m_DragingX >= 0 : m_DragDirection)
            {
                // On the first event the sign of m_DragingX picks the side, with zero counting as
                // right; after that m_DragDirection decides. A false return means there is no page
                // to turn to, and because m_State is now 1 the rest of this drag is ignored.
                if (OnDragRightPage() == false)
                    return;

                // Quaternion.Lerp clamps its factor to 0..1, so progress beyond 1 holds the page
                // fully turned and negative progress holds it at the start.
                MoveLeft(m_DragingX);
                isAutoplay = true;
                if (audioClip == null)
                {
                    audioClip = Resources.Load<AudioClip>("book1");
                }
                AudioManager.PlayAudioEffectA(audioClip);
            }
            //左翻动
            else
            {
                if (OnDragLeftPage() == false)
                    return;
                // MoveRight uses the size of m_DragingX, so a rightward drag worth -0.3 poses the
                // left page with factor 0.3.
                MoveRight(m_DragingX);
                isAutoplay = false;
                if (audioClip == null)
                {
                    audioClip = Resources.Load<AudioClip>("book1");
                }
                AudioManager.PlayAudioEffectA(audioClip);
            }
        }
    }

    //右翻动
    public void OnTurnRightAuto()
    {
        // Sets the right-side masks and front page to the pose MoveLeft gives at 0, so the settle
        // coroutine animates the whole turn.
        m_TurningMask_R.localRotation = Quaternion.Euler(0, 0, -90);
        m_FrontMask_R.localRotation = Quaternion.Euler(0, 0, 0);
        m_FrontPage_R.localRotation = Quaternion.Euler(0, 0, 0);
        // Sets the same state as OnBeginDrag so OnDragRightPage advances the page; at the last
        // page it returns false and nothing animates.
        m_State = 0;
        m_DragingX = 0.0f;
        m_DragState = true;
        SetPageRootVisible(true);
        if (OnDragRightPage() == false)
            return;

        // true means complete: the page turns over 0.25 s, then TsDrogRightEvents is raised and
        // m_State is left at 1.
        StartCoroutine(UpdateRightPageTurning(true));
        if (audioClip == null)
        {
            audioClip = Resources.Load<AudioClip>("book1");
        }
        AudioManager.PlayAudioEffectA(audioClip);
    }

    //左翻动
    public void OnTurnLeftAuto()
    {
        // Sets the left-side masks and front page to their starting pose before the turn starts.
        m_TurningMask_L.localRotation = Quaternion.Euler(0, 0, 90);
        m_FrontMask_L.localRotation = Quaternion.Euler(0, 0, 90);
        m_FrontPage_L.localRotation = Quaternion.Euler(0, 0, -90);
        m_State = 0;
        m_DragingX = 0.0f;
        m_DragState = true;
        // Shows the right root first; OnDragLeftPage switches to the left root once there is a
        // page to turn to.
        SetPageRootVisible(true);
        if (OnDragLeftPage() == false)
            return;

        // For the left side, false means complete: the page turns, then TsDrogLeftEvents is raised
        // and m_State is left at 1.
        StartCoroutine(UpdateLeftPageTurning(false));
        if (audioClip == null)
        {
            audioClip = Resources.Load<AudioClip>("book1");
        }
        AudioManager.PlayAudioEffectA(audioClip);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Only a live drag settles; a drag refused at the first or last page has already set
        // m_State to 1.
        if (m_State == 0)
        {
            OnDropPage(m_DragingX);
        }
    }

    /// <summary>
    /// Afterwards exactly one page root is active: the right one for true, the left one for false.
    /// </summary>
    private void SetPageRootVisible(bool isRight)
    {
        if (isRight)
        {
            if (m_PageRoot_R.activeSelf == false)
                m_PageRoot_R.SetActive(true);

            if (m_PageRoot_L.activeSelf == true)
                m_PageRoot_L.SetActive(false);
        }
        else
        {
            if (m_PageRoot_L.activeSelf == false)
                m_PageRoot_L.SetActive(true);

            if (m_PageRoot_R.activeSelf == true)
                m_PageRoot_R.SetActive(false);
        }
    }

    /// <summary>
    /// Settles a released drag from its current pose. A right-side drag completes at 0.3 or more
    /// and reverts below that; a left-side drag completes at -0.3 or less. For example, 0.25 on the
    /// right side reverts, which also puts the index back.
    /// </summary>
    public void OnDropPage(float delta)
    {       
        if (m_DragDirection == true)
        {
            if (delta >= 0.3f)
            {
                StartCoroutine(UpdateRightPageTurning(true));
            }  
            else
            {
                StartCoroutine(UpdateRightPageTurning(false));
            }
        }
        else
        {           
            if (delta <= -0.3f)
            {
                // The left settle coroutine reads false as complete and true as revert, the
                // reverse of the right-side one.
                StartCoroutine(UpdateLeftPageTurning(false));
            }        
            else
            {
                StartCoroutine(UpdateLeftPageTurning(true));
            }      
        }
    }

    /// <summary>
    /// Resets to the first page and hides the story canvas; m_PageSprites needs at least one
    /// sprite.
    /// </summary>
    public void OnReturn()
    {
        //音频
        AudioManager.AudioManagerDispose();

        m_State = -1;
        m_DragingX = 0.0f;
        m_CurrentPageIndex = 0;
        m_NextPage.sprite = m_PageSprites[m_CurrentPageIndex];

        GlobalData.Instance.StoryCanvas.gameObject.SetActive(false);
    }

    

    //拖向右边
    private bool OnDragRightPage()
    {
        // Picks the right side for this drag. Only on the first event does it advance the index
        // and load sprites: going from page 0 to 1 shows sprite 1 as the bottom page and sprite 0
        // on the front page. Past the last sprite it steps back, sets m_State to 1 and returns
        // false.
        m_DragDirection = true;
        if (m_DragState == true)
        {
            m_CurrentPageIndex++;
            if (m_CurrentPageIndex >= m_PageSprites.Length)
            {
                m_CurrentPageIndex--;
                m_DragingX = 0.0f;
                m_State = 1;
                return false;
            }
            SetPageRootVisible(true);
            int pageIndex = m_CurrentPageIndex;
            m_NextPage.sprite = m_PageSprites[pageIndex];
            m_FrontPage_R.GetComponent<Image>().sprite = m_PageSprites[--pageIndex];
            m_TurningMask_R.gameObject.SetActive(true);
            m_PageShadow_R.gameObject.SetActive(true);


            m_DragState = false;
        }
        return true;
    }

    /// <summary>
    /// Poses the right-side turn for progress 0..1: the turning mask, page and shadow rotate from
    /// -90 degrees to upright, while the front mask goes to +90 and the front page goes to -90.
    /// </summary>
    private void MoveLeft(float delta)
    {
        m_TurningMask_R.localRotation = Quaternion.Lerp(m_DownRot, Quaternion.identity, delta);
        m_TurningPage_R.localRotation = Quaternion.Lerp(m_DownRot, Quaternion.identity, delta);
        // The shadow uses world rotation, while the other pieces use local rotation.
        m_PageShadow_R.rotation = Quaternion.Lerp(m_DownRot, Quaternion.identity, delta);

        m_FrontMask_R.localRotation = Quaternion.Lerp(Quaternion.identity, m_UpRot, delta);
        m_FrontPage_R.localRotation = Quaternion.Lerp(Quaternion.identity, m_DownRot, delta);
    }

    /// <summary>
    /// 按下右翻页按钮的方法
    /// </summary>
    public void OnTurnRightClick()
    {
        // A click is refused while another click turn runs; m_State is neither checked nor
        // changed.
        if (m_isTurning == true)
        {
            return;
        }


        // Advances first and steps back if that passes the last sprite.
        m_CurrentPageIndex++;
        if (m_CurrentPageIndex >= m_PageSprites.Length)
        {
            m_CurrentPageIndex--;
            return;
        }
        SetPageRootVisible(true);
        // Plays the right-side turn animation for the new index.
        StartCoroutine(TurnLeftCoroutine());
    }

    /// <summary>
    /// 按下左翻页按钮的方法
    /// </summary>
    public void OnTurnLeftClick()
    {
        if (m_isTurning == true)
        {
            return;
        }

        // Steps back and undoes the step if the index would go below 0.
        m_CurrentPageIndex--;
        if (m_CurrentPageIndex < 0)
        {
            m_CurrentPageIndex++;
            return;
        }
        SetPageRootVisible(false);
        // Plays the left-side turn animation for the new index.
        StartCoroutine(TurnRightCoroutine());
    }
    /// <summary>
    /// 右翻页协同程序
    /// </summary>
    /// <returns></returns>
    IEnumerator TurnLeftCoroutine()
    {
        // The event is raised before the animation starts.
        TsDrogRightEvents();
        m_isTurning = true;
        // With index 1 of 3 sprites, sprite 1 becomes the bottom page and sprite 2 the front page;
        // on the last sprite the front page keeps its sprite.
        int pageIndex = m_CurrentPageIndex;
        m_NextPage.sprite = m_PageSprites[pageIndex];
        if (pageIndex < m_PageSprites.Length - 1)
        {
            m_FrontPage_R.GetComponent<Image>().sprite = m_PageSprites[++pageIndex];
        }
        m_TurningMask_R.gameObject.SetActive(true);
        m_PageShadow_R.gameObject.SetActive(true);

        Quaternion rot1 = Quaternion.Euler(0, 0, -90);
        Quaternion rot2 = Quaternion.Euler(0, 0, 90);

        float stime = Time.time;        //开始时间
        float time = 0;                 //过程时间
        float value = 0;                //根据AnimationCurve获取到的值
        // time goes from 0 to 1 over m_TurnTime seconds; with 0.5 it reaches 1 after half a
        // second.
        float rate = 1.0f / m_TurnTime; //速度，这里是通过总的时间算出来的

        while (time < 1.0f)
        {
            m_TurningMask_R.localRotation = Quaternion.Lerp(rot1, Quaternion.identity, value);
            m_TurningPage_R.localRotation = Quaternion.Lerp(rot1, Quaternion.identity, value);
            m_PageShadow_R.rotation = Quaternion.Lerp(rot1, Quaternion.identity, value);

            m_FrontMask_R.localRotation = Quaternion.Lerp(Quaternion.identity, rot2, value);
            m_FrontPage_R.localRotation = Quaternion.Lerp(Quaternion.identity, rot1, value);

            // Waits one frame; because time comes from elapsed game time, the turn length does not
            // depend on frame rate.
            yield return null;
            time = (Time.time - stime) * rate;
            value = m_AnimCurve.Evaluate(time);
        }
        // The loop ends before the last curve value is applied, so the end pose is set here and
        // the turning mask and shadow are hidden.
        m_TurningMask_R.localRotation = Quaternion.identity;
        m_TurningMask_R.gameObject.SetActive(false);
        m_TurningPage_R.localRotation = Quaternion.identity;
        m_PageShadow_R.rotation = Quaternion.identity;
        m_PageShadow_R.gameObject.SetActive(false);
        m_FrontMask_R.localRotation = rot2;
        m_FrontPage_R.localRotation = rot1;
        // Clearing the flag allows drags and clicks again.
        m_isTurning = false;
    }
    /// <summary>
    /// 左翻页协同程序
    /// </summary>
    /// <returns></returns>
    IEnumerator TurnRightCoroutine()
    {
        // The event is raised before the animation starts.
        TsDrogLeftEvents();
        m_isTurning = true;
        int pageIndex = m_CurrentPageIndex;
        m_FrontPage_L.GetComponent<Image>().sprite = m_PageSprites[pageIndex];
        // The bottom page moves to the preceding sprite only when the index is 2 or more; at 0 or
        // 1 it keeps its sprite.
        if (pageIndex > 1)
        {
            m_NextPage.sprite = m_PageSprites[--pageIndex];
        }
        m_TurningMask_L.gameObject.SetActive(true);
        m_PageShadow_L.gameObject.SetActive(true);

        Quaternion rot1 = Quaternion.Euler(0, 0, -90);
        Quaternion rot2 = Quaternion.Euler(0, 0, 90);

        float stime = Time.time;        //开始时间
        float time = 0;                 //过程时间
        float value = 0;                //根据AnimationCurve获取到的值
        float rate = 1.0f / m_TurnTime; //速度，这里是通过总的时间算出来的

        while (time < 1.0f)
        {
            // Rotates the left turning pieces from upright to -90 degrees, while the front mask
            // returns from +90 and the front page from -90 to upright.
            m_TurningMask_L.localRotation = Quaternion.Lerp(Quaternion.identity, rot1, value);
            m_TurningPage_L.localRotation = Quaternion.Lerp(Quaternion.identity, rot1, value);
            m_PageShadow_L.rotation = Quaternion.Lerp(Quaternion.identity, rot1, value);

            m_FrontMask_L.localRotation = Quaternion.Lerp(rot2, Quaternion.identity, value);
            m_FrontPage_L.localRotation = Quaternion.Lerp(rot1, Quaternion.identity, value);

            yield return null;
            time = (Time.time - stime) * rate;
            value = m_AnimCurve.Evaluate(time);
        }
        // Leaves the turning pieces at -90 degrees and the front pieces upright, then hides the
        // mask and shadow.
        m_TurningMask_L.localRotation = rot1;
        m_TurningMask_L.gameObject.SetActive(false);
        m_TurningPage_L.localRotation = rot1;
        m_PageShadow_L.rotation = rot1;
        m_PageShadow_L.gameObject.SetActive(false);
        m_FrontMask_L.localRotation = Quaternion.identity;
        m_FrontPage_L.localRotation = Quaternion.identity;
        m_isTurning = false;
    }

    /// <summary>
    /// 设置右边翻页协同程序
    /// </summary>
    /// <param name="direction">翻页方向，是否成功</param>
    /// <returns></returns>
    IEnumerator UpdateRightPageTurning(bool direction)
    {
        // Starts from wherever the drag left each piece, so the settle continues from the current
        // pose.
        Quaternion beginRot1 = m_TurningMask_R.localRotation;
        Quaternion beginRot2 = m_TurningPage_R.localRotation;
        Quaternion beginRot3 = m_PageShadow_R.rotation;
        Quaternion beginRot4 = m_FrontMask_R.localRotation;
        Quaternion beginRot5 = m_FrontPage_R.localRotation;

        float stime = Time.time;        //开始时间
        float time = 0;                 //过程时间
        float value = 0;                //根据AnimationCurve获取到的值
        // Fixed speed: time reaches 1 after 0.25 s, whatever m_TurnTime is.
        float rate = 4.0f;              //速度，这里是通过总的时间算出来的

        while (time < 1.0f)
        {
            // true drives toward the turned pose with the mask and page upright; false drives back
            // to the -90 degree starting pose.
            m_TurningMask_R.localRotation = Quaternion.Lerp(beginRot1, direction ? Quaternion.identity : m_DownRot, value);
            m_TurningPage_R.localRotation = Quaternion.Lerp(beginRot2, direction ? Quaternion.identity : m_DownRot, value);
            m_PageShadow_R.rotation = Quaternion.Lerp(beginRot3, direction ? Quaternion.identity : m_DownRot, value);

            m_FrontMask_R.localRotation = Quaternion.Lerp(beginRot4, direction ? m_UpRot : Quaternion.identity, value);
            m_FrontPage_R.localRotation = Quaternion.Lerp(beginRot5, direction ? m_DownRot : Quaternion.identity, value);

            yield return null;
            time = (Time.time - stime) * rate;
            value = m_AnimCurve.Evaluate(time);
        }

        m_TurningMask_R.gameObject.SetActive(false);
        m_PageShadow_R.gameObject.SetActive(false);
        // A reverted turn undoes the index step made by OnDragRightPage; a completed turn raises
        // TsDrogRightEvents.
        if (direction == false)
        {
            m_CurrentPageIndex--;
        }
        else
        {
            TsDrogRightEvents();
        }

        // With m_State at 1, the next OnBeginDrag can start a new drag.
        m_DragingX = 0.0f;
        m_State = 1;
    }

    /// <summary>
    /// Left-side version of OnDragRightPage: on the first event it steps the index back and refuses
    /// to go below 0. Going from page 2 to 1 puts sprite 1 on the left front page and sprite 2 on
    /// the bottom page.
    /// </summary>
    private bool OnDragLeftPage()
    {
        m_DragDirection = false;
        if (m_DragState == true)
        {
            m_CurrentPageIndex--;
            if (m_CurrentPageIndex < 0)
            {
                m_CurrentPageIndex++;
                m_DragingX = 0.0f;
                m_State = 1;
                return false;
            }
            SetPageRootVisible(false);
            int pageIndex = m_CurrentPageIndex;
            m_FrontPage_L.GetComponent<Image>().sprite = m_PageSprites[pageIndex];
            m_NextPage.sprite = m_PageSprites[++pageIndex];
            m_TurningMask_L.gameObject.SetActive(true);
            m_PageShadow_L.gameObject.SetActive(true);


            m_DragState = false;
        }
        return true;
    }

    /// <summary>
    /// Poses the left-side turn from the size of the progress, so a negative m_DragingX from a
    /// rightward drag moves it forward; the turning pieces go from upright to -90 degrees.
    /// </summary>
    private void MoveRight(float delta)
    {
        delta = Mathf.Abs(delta);
        m_TurningMask_L.localRotation = Quaternion.Lerp(Quaternion.identity, m_DownRot, delta);
        m_TurningPage_L.localRotation = Quaternion.Lerp(Quaternion.identity, m_DownRot, delta);
        m_PageShadow_L.rotation = Quaternion.Lerp(Quaternion.identity, m_DownRot, delta);

        m_FrontMask_L.localRotation = Quaternion.Lerp(m_UpRot, Quaternion.identity, delta);
        m_FrontPage_L.localRotation = Quaternion.Lerp(m_DownRot, Quaternion.identity, delta);
    }


    /// <summary>
    /// 设置左边翻页协同程序
    /// </summary>
    /// <param name="direction">翻页方向，是否成功</param>
    /// <returns></returns>
    IEnumerator UpdateLeftPageTurning(bool direction)
    {
        // Same steps as UpdateRightPageTurning, applied to the left-side pieces.
        Quaternion beginRot1 = m_TurningMask_L.localRotation;
        Quaternion beginRot2 = m_TurningPage_L.localRotation;
        Quaternion beginRot3 = m_PageShadow_L.rotation;
        Quaternion beginRot4 = m_FrontMask_L.localRotation;
        Quaternion beginRot5 = m_FrontPage_L.localRotation;

        float stime = Time.time;        //开始时间
        float time = 0;                 //过程时间
        float value = 0;                //根据AnimationCurve获取到的值
        float rate = 4.0f;              //速度，这里是通过总的时间算出来的

        while (time < 1.0f)
        {
            Debug.Log("rotation1:" + beginRot1);
            Debug.Log(direction ? Quaternion.identity : m_DownRot);
            // true goes back to upright, which reverts the turn; false goes to -90 degrees, which
            // completes it.
            m_TurningMask_L.localRotation = Quaternion.Lerp(beginRot1, direction ? Quaternion.identity : m_DownRot, value);
            m_TurningPage_L.localRotation = Quaternion.Lerp(beginRot2, direction ? Quaternion.identity : m_DownRot, value);
            m_PageShadow_L.rotation = Quaternion.Lerp(beginRot3, direction ? Quaternion.identity : m_DownRot, value);

            m_FrontMask_L.localRotation = Quaternion.Lerp(beginRot4, direction ? m_UpRot : Quaternion.identity, value);
            m_FrontPage_L.localRotation = Quaternion.Lerp(beginRot5, direction ? m_DownRot : Quaternion.identity, value);

            yield return null;
            time = (Time.time - stime) * rate;
            value = m_AnimCurve.Evaluate(time);
        }

        m_TurningMask_L.gameObject.SetActive(false);
        m_PageShadow_L.gameObject.SetActive(false);
        // A reverted turn re-increments the index that OnDragLeftPage stepped back; a completed
        // turn raises TsDrogLeftEvents.
        if (direction == true)
        {
            m_CurrentPageIndex++;
        }
        else
        {
            TsDrogLeftEvents();
        }
        // With m_State at 1, the next OnBeginDrag can start a new drag.
        m_DragingX = 0.0f;
        m_State = 1;
    }
}
