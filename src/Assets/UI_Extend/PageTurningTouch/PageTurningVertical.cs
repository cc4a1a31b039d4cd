/*
 * Turns the pages of a two-sided book only from click methods, with no dragging and no events.
 * Each click method moves m_CurrentPageIndex one step, refuses to leave 0..Length - 1, shows the
 * matching page root and starts a coroutine. That coroutine swaps the sprites and rotates the page
 * pieces over m_TurnTime seconds. m_isTurning blocks new clicks until the coroutine ends, and
 * Start fits the canvas reference resolution to the screen's aspect ratio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TurningPageVertical : MonoBehaviour
{
    public CanvasScaler canvasScaler;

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
    /// <summary>
    /// Length in seconds of each turn animation.
    /// </summary>
    public float m_TurnTime;
    //设置流程动画效果，注意必须保证开始的值必须为0，结束值必须为1，这样才可以正常的动画播放
    public AnimationCurve m_AnimCurve;
    public Sprite[] m_PageSprites;

    //当前页面
    private int m_CurrentPageIndex;
    /// <summary>
    /// True while a turn coroutine runs; both click methods return while it is set.
    /// </summary>
    private  bool m_isTurning;


    void Start()
    {
        m_CurrentPageIndex = 0;

        //用来调整宽高
        //分辨率
        
        canvasScaler.referenceResolution = new Vector2(1280, 1280 / ((float)Screen.width / (float)Screen.height));
    }

    /// <summary>
    /// 按下左翻页按钮的方法
    /// </summary>
    public void OnTurnLeftClick()
    {
        if (m_isTurning)
        {
            return;
        }

        // Advances first and steps back if that passes the last sprite, which keeps the index
        // within m_PageSprites.
        m_CurrentPageIndex++;
        if (m_CurrentPageIndex >= m_PageSprites.Length)
        {
            m_CurrentPageIndex--;
            return;
        }
        // Shows the right root and hides the left one before animating.
        SetPageRootVisible(true);
        StartCoroutine(TurnLeftCoroutine());
    }

    /// <summary>
    /// 按下右翻页按钮的方法
    /// </summary>
    public void OnTurnRightClick()
    {
        if (m_isTurning)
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
        StartCoroutine(TurnRightCoroutine());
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
    /// 右翻页协同程序
    /// </summary>
    /// <returns></returns>
    IEnumerator TurnLeftCoroutine()
    {      
        // The index is at least 1 here, because the click advanced it from 0 or more, so the
        // preceding sprite exists. Going from page 0 to 1 makes sprite 1 the bottom page and
        // sprite 0 the front page.
        m_isTurning = true;
        int pageIndex = m_CurrentPageIndex;
        m_NextPage.sprite = m_PageSprites[pageIndex];
        m_FrontPage_R.GetComponent<Image>().sprite = m_PageSprites[--pageIndex];
        m_TurningMask_R.gameObject.SetActive(true);
        m_PageShadow_R.gameObject.SetActive(true);

        Quaternion rot1 = Quaternion.Euler(0, 0, -90);
        Quaternion rot2 = Quaternion.Euler(0, 0, 90);

        float stime = Time.time;        //开始时间
        float time = 0;                 //过程时间
        float value = 0;                //根据AnimationCurve获取到的值
        // time goes from 0 to 1 over m_TurnTime seconds of game time; with 0.8 it reaches 1 after
        // 0.8 s.
        float rate = 1.0f / m_TurnTime; //速度，这里是通过总的时间算出来的

        while (time < 1.0f)
        {
            // The turning pieces rotate from -90 degrees to upright, while the front mask goes to
            // +90 and the front page to -90.
            m_TurningMask_R.localRotation = Quaternion.Lerp(rot1, Quaternion.identity, value);
            m_TurningPage_R.localRotation = Quaternion.Lerp(rot1, Quaternion.identity, value);
            m_PageShadow_R.rotation = Quaternion.Lerp(rot1, Quaternion.identity, value);

            m_FrontMask_R.localRotation = Quaternion.Lerp(Quaternion.identity, rot2, value);
            m_FrontPage_R.localRotation = Quaternion.Lerp(Quaternion.identity, rot1, value);

            yield return null;
            time = (Time.time - stime) * rate;
            value = m_AnimCurve.Evaluate(time);
        }
        // The loop stops before the last curve value is applied, so the end pose is set here and
        // the mask and shadow are hidden.
        m_TurningMask_R.localRotation = Quaternion.identity;
        m_TurningMask_R.gameObject.SetActive(false);
        m_TurningPage_R.localRotation = Quaternion.identity;
        m_PageShadow_R.rotation = Quaternion.identity;
        m_PageShadow_R.gameObject.SetActive(false);
        m_FrontMask_R.localRotation = rot2;
        m_FrontPage_R.localRotation = rot1;
        m_isTurning = false;
    }
    /// <summary>
    /// 左翻页协同程序
    /// </summary>
    /// <returns></returns>
    IEnumerator TurnRightCoroutine()
    {
        // The click stepped the index down from a valid page, so index + 1 is in range. Going from
        // page 2 to 1 puts sprite 1 on the left front page and makes sprite 2 the bottom page.
        m_isTurning = true;
        int pageIndex = m_CurrentPageIndex;
        m_FrontPage_L.GetComponent<Image>().sprite = m_PageSprites[pageIndex];
        m_NextPage.sprite = m_PageSprites[++pageIndex];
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
            // The turning pieces go from upright to -90 degrees, while the front pieces return to
            // upright.
            m_TurningMask_L.localRotation = Quaternion.Lerp(Quaternion.identity, rot1, value);
            m_TurningPage_L.localRotation = Quaternion.Lerp(Quaternion.identity, rot1, value);
            m_PageShadow_L.rotation = Quaternion.Lerp(Quaternion.identity, rot1, value);

            m_FrontMask_L.localRotation = Quaternion.Lerp(rot2, Quaternion.identity, value);
            m_FrontPage_L.localRotation = Quaternion.Lerp(rot1, Quaternion.identity, value);

            yield return null;
            time = (Time.time - stime) * rate;
            value = m_AnimCurve.Evaluate(time);
        }
        // The end pose is set here because the loop exits before the last curve value is applied;
        // clearing m_isTurning afterwards allows the next click.
        m_TurningMask_L.localRotation = rot1;
        m_TurningMask_L.gameObject.SetActive(false);
        m_TurningPage_L.localRotation = rot1;
        m_PageShadow_L.rotation = rot1;
        m_PageShadow_L.gameObject.SetActive(false);
        m_FrontMask_L.localRotation = Quaternion.identity;
        m_FrontPage_L.localRotation = Quaternion.identity;
        m_isTurning = false;
    }
}
