/*
 * Base MonoBehaviour for FairyGUI screens. It loads a package's asset bundle, places a full-screen
 * component on GRoot, and later tears that component down together with audio and cached textures.
 * On TV builds it also adds remote-control focus navigation. Subclasses register focusable objects
 * with AddFarme, which gives each one a trigger BoxCollider and a highlight box inside
 * contentPane, recorded in TVGcom. Each Update turns an arrow key into three physics rays cast
 * from the focused object's edge, and moves focus (raycom and its box, frame) to the nearest
 * registered hit, or else to the nearest registered object on that side. AddGuiToScreen must run
 * before AddFarme, because the boxes are added to contentPane.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using FairyGUI;
using System;

public class FGUI : MonoBehaviour
{
    #region TV坐标系
    /// <summary>
    /// Maps each highlight box (key) to the focusable object it outlines (value); every lookup from
    /// a ray hit back to a box walks this map.
    /// </summary>
    private Dictionary<GComponent, GObject> TVGcom = new Dictionary<GComponent, GObject>();  //储存所有FGUI对象坐标系  
    /// <summary>
    /// Set by AddGuiToScreen; Dispose uses it on TV builds to remove the package from UIPackage.
    /// </summary>
    private string PackageName = "";   //FuiPackage名字
    #endregion
    /// <summary>
    /// Bundle loaded by AddGuiResByLocal or AddGuiResByStream, unloaded with all its objects in
    /// Dispose.
    /// </summary>
    protected AssetBundle assestBundle;
    /// <summary>
    /// Full-screen root created by AddGuiToScreen; Update does nothing on TV while it is null, and
    /// focus boxes are added to it as children.
    /// </summary>
    public GComponent contentPane;
    /// <summary>
    /// Highlight box of the currently focused object; it is kept at alpha 1 while the other boxes
    /// use alpahNum.
    /// </summary>
    protected GComponent frame;
    protected bool IsPop;
    /// <summary>
    /// Both flags are copied from GlobalData when the component is constructed, so later changes to
    /// GlobalData do not reach an existing screen.
    /// </summary>
    protected bool IsTv = GlobalData.ISTV;
    protected bool IsWeb = GlobalData.ISWEB;
    /// <summary>
    /// Optional per-direction hooks; when the one for the pressed arrow is set, Update calls it
    /// instead of moving focus.
    /// </summary>
    protected Action LeftDownAction;
    protected Action RightDownAction;
    protected Action UpDownAction;
    protected Action DownDownAction;
    /// <summary>
    /// Holds the hook chosen for the current key only while the ray step runs; it is cleared after
    /// it is invoked.
    /// </summary>
    private Action TVKeyDownAction;
    /// <summary>
    /// Invoked after every completed focus-move attempt, whether or not focus changed; it is not
    /// invoked when a direction hook handled the key.
    /// </summary>
    protected Action RayDoneAction;        //射线触发结束后的回调方法 TVKeyDownAction：射线触发前的回调方法
    /// <summary>
    /// Currently focused object. Its BoxCollider is kept disabled so the rays cast from its own
    /// edges do not hit it.
    /// </summary>
    protected GObject raycom;
    /// <summary>
    /// Ray results filled by Physics.Raycast: 1 is the middle of the leading edge, 2 the first
    /// corner and 3 the second corner.
    /// </summary>
    private RaycastHit hit1;
    private RaycastHit hit2;
    private RaycastHit hit3;
    /// <summary>
    /// Set by RayStart and cleared at the end of the ray step, all within the same Update call.
    /// </summary>
    private bool isRayStart = false;
    private KeyCode keyCode;
    /// <summary>
    /// Alpha given to unfocused boxes and restored on a box when focus leaves it.
    /// </summary>
    private float alpahNum;
    /// <summary>
    /// 下载资源
    /// </summary>
    protected WebRequestDownloadItem loader = new WebRequestDownloadItem();

    public virtual void Awake()
    {

    }

    public virtual void Start()
    {
    }

    /// <summary>
    /// Subclasses that override Update must call base.Update, or TV navigation stops for that
    /// screen.
    /// </summary>
    public virtual void Update()
    {
        if (IsTv)
        {
            if (contentPane == null)
            {
                return;
            }
            // While a popup panel exists, only screens whose package item name starts with "Popup"
            // keep reading keys, so the screen underneath does not react.
            if (PopTip.popTipPanel != null && !contentPane.packageItem.name.StartsWith("Popup", StringComparison.Ordinal))
            {
                return;
            }
            if (!GRoot.inst.touchable)
            {
                return;
            }
            if (loader.GetIsRuning() && GlobalData.Instance.GetComponent<StoryPlayUI>() == null)
            {
                return;
            }
            if (raycom == null)
            {
                return;
            }
            // The guard is checked before keys are read. RayStart sets the flag later in this same
            // call, so the ray block below runs in the same frame as the key press.
            if (isRayStart)
            {
                return;
            }

            // Only one key is handled per frame; the else-if chain gives the arrows priority over
            // confirm and Escape.
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                //发射射线
                RayStart(KeyCode.UpArrow);
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                //发射射线
                RayStart(KeyCode.DownArrow);
            }
            else if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                RayStart(KeyCode.LeftArrow);
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                RayStart(KeyCode.RightArrow);
            }
            else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown((KeyCode)10)
                || Input.GetKeyDown(KeyCode.None) || Input.GetKeyDown(KeyCode.JoystickButton0))
            {
                if (raycom != null)
                {

                    // A focused text input is not clicked. A TVKey component takes over text
                    // entry, and HideAllFarme disables this script until ShowAllFarme runs again.
                    if (raycom.asTextInput != null)
                    {
                        TVKey tvkey = GlobalData.Instance.gameObject.AddComponent<TVKey>();
                        tvkey.fGUI = this;
                        HideAllFarme();
                        tvkey.AddInputText(raycom.asTextInput);
                        return;
                    }
                    // Fires the object's click listeners directly, the same as a pointer click.
                    raycom.onClick.Call();
                }
            }
            else if (Input.GetKeyDown(KeyCode.Escape))//esc
            {
                // Ignores Escape while any popup is already shown, so quit dialogs do not stack.
                if (PopTip.popTipPanel != null)
                {
                    return;
                }
                // Frames and this script are paused while the dialog is up; confirming quits the
                // app, and cancelling restores them through ShowAllFarme.
                HideAllFarme();
                GlobalData.popTip.Show("是否要退出", PopType.POPTYPE_CONFIRM_CANCEL, () =>
                {
                    Application.Quit();
                }, () =>
                {
                    ShowAllFarme();
                });
            }

            #region 射线
            if (isRayStart)
            {
                bool isHit1 = false;
                bool isHit2 = false;
                bool isHit3 = false;
                if (raycom == null)
                {
                    return;
                }
                // pos is not read later; the distances below use the transforms directly.
                Vector3 pos = raycom.displayObject.gameObject.transform.position;
                // Placeholder that TryGetValue overwrites during the hit lookups; on the no-hit
                // path it is disposed unused.
                GObject tempRaycom = new GObject();
                // Turns off the focused object's own collider so none of the three rays starts
                // inside it and hits it.
                raycom.displayObject.gameObject.GetComponent<BoxCollider>().enabled = false;
                Debug.Log("射线开始发射");
                switch (keyCode)
                {
                    case KeyCode.UpArrow:
                        // The direction hook is recorded here but checked only after the rays are
                        // cast.
                        TVKeyDownAction = UpDownAction;
                        Vector2 pos1;
                        Vector3 pos2;
                        Vector2 pos3;
                        Vector3 pos4;
                        Vector2 pos5;
                        Vector3 pos6;
                        // Items inside a list have positions relative to the list, so the list's x
                        // and y are added to reach contentPane coordinates.
                        if (raycom.parent.asList != null)
                        {
                            // The three ray origins on the top edge are its midpoint, its left
                            // corner and its right corner. Example: a 200×100 object at (300,400)
                            // gives local origins (400,400), (300,400) and (500,400).
                            pos1 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width / 2 + raycom.parent.x, raycom.position.y + raycom.parent.y, raycom.position.z));
                            pos2 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width / 2 + raycom.parent.x, 0, raycom.position.z));
                            pos3 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.parent.x, raycom.position.y + raycom.parent.y, raycom.position.z));
                            pos4 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x - raycom.width * 0.15f + raycom.parent.x, 0, raycom.position.z));
                            pos5 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width + raycom.parent.x, raycom.position.y + raycom.parent.y, raycom.position.z));
                            pos6 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width + raycom.width * 0.15f + raycom.parent.x, 0, raycom.position.z));
                        }
                        else
                        {
                            pos1 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width / 2, raycom.position.y, raycom.position.z));
                            pos2 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width / 2, 0, raycom.position.z));
                            pos3 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x, raycom.position.y, raycom.position.z));
                            pos4 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x - raycom.width * 0.15f, 0, raycom.position.z));
                            pos5 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width, raycom.position.y, raycom.position.z));
                            pos6 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width + raycom.width * 0.15f, 0, raycom.position.z));
                        }

                        // FairyGUI screen positions grow downward and Unity screen y grows upward,
                        // so y is mirrored before ScreenToWorldPoint. Example: with Screen.height
                        // 1080, a y of 400 becomes 680.
                        pos1.y = Screen.height - pos1.y;
                        pos2.y = Screen.height - pos2.y;
                        pos3.y = Screen.height - pos3.y;
                        pos4.y = Screen.height - pos4.y;
                        pos5.y = Screen.height - pos5.y;
                        pos6.y = Screen.height - pos6.y;
                        // The Vector2 converts to a Vector3 with z 0, so each point is unprojected
                        // at depth 0 from the stage camera.
                        Vector3 pos01 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos1);
                        Vector3 pos02 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos2);
                        Vector3 pos03 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos3);
                        Vector3 pos04 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos4);
                        Vector3 pos05 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos5);
                        Vector3 pos06 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos6);
                        // Rays go straight up in world space for at most 10 units; only colliders
                        // such as those added by AddFarme can be hit.
                        isHit1 = Physics.Raycast(pos01, Vector3.up, out hit1, 10);
                        isHit2 = Physics.Raycast(pos03, Vector3.up, out hit2, 10);
                        isHit3 = Physics.Raycast(pos05, Vector3.up, out hit3, 10);
                        break;
                    case KeyCode.DownArrow:
                        TVKeyDownAction = DownDownAction;
                        Vector2 pos11;
                        Vector3 pos12;
                        Vector2 pos13;
                        Vector2 pos14;
                        Vector2 pos15;
                        Vector2 pos16;
                        // Down uses the bottom edge (y + height) with the same midpoint, left
                        // corner and right corner layout as Up.
                        if (raycom.parent.asList != null)
                        {
                            pos11 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width / 2 + raycom.parent.x, raycom.position.y + raycom.height + raycom.parent.y, raycom.position.z));
                            pos12 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width / 2 + raycom.parent.x, GRoot.inst.height, raycom.position.z));
                            pos13 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.parent.x, raycom.position.y + raycom.height + raycom.parent.y, raycom.position.z));
                            pos14 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x - raycom.width * 0.15f + raycom.parent.x, GRoot.inst.height, raycom.position.z));
                            pos15 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width + raycom.parent.x, raycom.position.y + raycom.height + raycom.parent.y, raycom.position.z));
                            pos16 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width + raycom.width * 0.15f + raycom.parent.x, GRoot.inst.height, raycom.position.z));
                        }
                        else
                        {
                            pos11 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width / 2, raycom.position.y + raycom.height, raycom.position.z));
                            pos12 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width / 2, GRoot.inst.height, raycom.position.z));
                            pos13 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x, raycom.position.y + raycom.height, raycom.position.z));
                            pos14 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x - raycom.width * 0.15f, GRoot.inst.height, raycom.position.z));
                            pos15 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width, raycom.position.y + raycom.height, raycom.position.z));
                            pos16 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width + raycom.width * 0.15f, GRoot.inst.height, raycom.position.z));
                        }

                        pos11.y = Screen.height - pos11.y;
                        pos12.y = Screen.height - pos12.y;
                        pos13.y = Screen.height - pos13.y;
                        pos14.y = Screen.height - pos14.y;
                        pos15.y = Screen.height - pos15.y;
                        pos16.y = Screen.height - pos16.y;
                        Vector3 pos001 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos11);
                        Vector3 pos002 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos12);
                        Vector3 pos003 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos13);
                        Vector3 pos004 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos14);
                        Vector3 pos005 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos15);
                        Vector3 pos006 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos16);
                        // Rays point down in world space, which matches moving toward larger
                        // FairyGUI y after the mirroring above.
                        isHit1 = Physics.Raycast(pos001, Vector3.down, out hit1, 10);
                        isHit2 = Physics.Raycast(pos003, Vector3.down, out hit2, 10);
                        isHit3 = Physics.Raycast(pos005, Vector3.down, out hit3, 10);
                        break;
                    case KeyCode.LeftArrow:
                        TVKeyDownAction = LeftDownAction;
                        Vector2 pos21;
                        Vector3 pos22;
                        Vector2 pos23;
                        Vector2 pos24;
                        Vector2 pos25;
                        Vector2 pos26;
                        // Left uses the left edge at x: its vertical midpoint, its top corner and
                        // its bottom corner.
                        if (raycom.parent.asList != null)
                        {
                            pos21 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.parent.position.x, raycom.position.y + raycom.height / 2 + raycom.parent.position.y, raycom.position.z));
                            pos22 = GRoot.inst.LocalToGlobal(new Vector3(0, raycom.position.y + raycom.height / 2 + raycom.parent.position.y, raycom.position.z));
                            pos23 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.parent.position.x, raycom.position.y + raycom.parent.position.y, raycom.position.z));
                            pos24 = GRoot.inst.LocalToGlobal(new Vector3(0, raycom.position.y - raycom.height * 0.15f + raycom.parent.position.y, raycom.position.z));
                            pos25 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.parent.position.x, raycom.position.y + raycom.height + raycom.parent.position.y, raycom.position.z));
                            pos26 = GRoot.inst.LocalToGlobal(new Vector3(0, raycom.position.y + raycom.height + raycom.height * 0.15f + raycom.parent.position.y, raycom.position.z));
                        }
                        else
                        {
                            pos21 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x, raycom.position.y + raycom.height / 2, raycom.position.z));
                            pos22 = GRoot.inst.LocalToGlobal(new Vector3(0, raycom.position.y + raycom.height / 2, raycom.position.z));
                            pos23 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x, raycom.position.y, raycom.position.z));
                            pos24 = GRoot.inst.LocalToGlobal(new Vector3(0, raycom.position.y - raycom.height * 0.15f, raycom.position.z));
                            pos25 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x, raycom.position.y + raycom.height, raycom.position.z));
                            pos26 = GRoot.inst.LocalToGlobal(new Vector3(0, raycom.position.y + raycom.height + raycom.height * 0.15f, raycom.position.z));
                        }

                        pos21.y = Screen.height - pos21.y;
                        pos22.y = Screen.height - pos22.y;
                        pos23.y = Screen.height - pos23.y;
                        pos24.y = Screen.height - pos24.y;
                        pos25.y = Screen.height - pos25.y;
                        pos26.y = Screen.height - pos26.y;
                        Vector3 pos021 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos21);
                        Vector3 pos022 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos22);
                        Vector3 pos023 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos23);
                        Vector3 pos024 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos24);
                        Vector3 pos025 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos25);
                        Vector3 pos026 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos26);
                        // Rays go left in world space for at most 10 units.
                        isHit1 = Physics.Raycast(pos021, Vector3.left, out hit1, 10);
                        isHit2 = Physics.Raycast(pos023, Vector3.left, out hit2, 10);
                        isHit3 = Physics.Raycast(pos025, Vector3.left, out hit3, 10);
                        break;
                    case KeyCode.RightArrow:
                        TVKeyDownAction = RightDownAction;
                        Vector2 pos31;
                        Vector3 pos32;
                        Vector2 pos33;
                        Vector2 pos34;
                        Vector2 pos35;
                        Vector2 pos36;
                        // Right uses the right edge at x + width with the same three vertical
                        // sample points as Left.
                        if (raycom.parent.asList != null)
                        {
                            pos31 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width + raycom.parent.position.x, raycom.position.y + raycom.height / 2 + raycom.parent.position.y, raycom.position.z));
                            pos32 = GRoot.inst.LocalToGlobal(new Vector3(GRoot.inst.width, raycom.position.y + raycom.height / 2 + raycom.parent.position.y, raycom.position.z));
                            pos33 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width + raycom.parent.position.x, raycom.position.y + raycom.parent.position.y, raycom.position.z));
                            pos34 = GRoot.inst.LocalToGlobal(new Vector3(GRoot.inst.width, raycom.position.y - raycom.height * 0.15f + raycom.parent.position.y, raycom.position.z));
                            pos35 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width + raycom.parent.position.x, raycom.position.y + raycom.height + raycom.parent.position.y, raycom.position.z));
                            pos36 = GRoot.inst.LocalToGlobal(new Vector3(GRoot.inst.width, raycom.position.y + raycom.height + raycom.height * 0.15f + raycom.parent.position.y, raycom.position.z));
                        }
                        else
                        {
                            pos31 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width, raycom.position.y + raycom.height / 2, raycom.position.z));
                            pos32 = GRoot.inst.LocalToGlobal(new Vector3(GRoot.inst.width, raycom.position.y + raycom.height / 2, raycom.position.z));
                            pos33 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width, raycom.position.y, raycom.position.z));
                            pos34 = GRoot.inst.LocalToGlobal(new Vector3(GRoot.inst.width, raycom.position.y - raycom.height * 0.15f, raycom.position.z));
                            pos35 = GRoot.inst.LocalToGlobal(new Vector3(raycom.position.x + raycom.width, raycom.position.y + raycom.height, raycom.position.z));
                            pos36 = GRoot.inst.LocalToGlobal(new Vector3(GRoot.inst.width, raycom.position.y + raycom.height + raycom.height * 0.15f, raycom.position.z));
                        }

                        pos31.y = Screen.height - pos31.y;
                        pos32.y = Screen.height - pos32.y;
                        pos33.y = Screen.height - pos33.y;
                        pos34.y = Screen.height - pos34.y;
                        pos35.y = Screen.height - pos35.y;
                        pos36.y = Screen.height - pos36.y;
                        Vector3 pos031 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos31);
                        Vector3 pos032 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos32);
                        Vector3 pos033 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos33);
                        Vector3 pos034 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos34);
                        Vector3 pos035 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos35);
                        Vector3 pos036 = GlobalData.Instance.StageCamera.ScreenToWorldPoint(pos36);
                        // Rays go right in world space for at most 10 units.
                        isHit1 = Physics.Raycast(pos031, Vector3.right, out hit1, 10);
                        isHit2 = Physics.Raycast(pos033, Vector3.right, out hit2, 10);
                        isHit3 = Physics.Raycast(pos035, Vector3.right, out hit3, 10);
                        break;

                }
                // A direction hook replaces focus movement entirely: it runs, the ray flag is
                // reset, and the hit results and RayDoneAction are skipped.
                if (TVKeyDownAction != null)
                {
                    TVKeyDownAction();
                    isRayStart = false;
                    TVKeyDownAction = null;
                    return;
                }

                // 100 marks a ray whose hit is not a registered focus target; it loses every
                // comparison below.
                float lenth1 = 100;
                float lenth2 = 100;
                float lenth3 = 100;
                GObject TVcom1 = null;
                GObject TVcom2 = null;
                GObject TVcom3 = null;
                GComponent com1 = null;
                GComponent com2 = null;
                GComponent com3 = null;
                // Finds which registered object owns the hit collider and measures its world
                // distance from the current focus. A collider that belongs to no registered object
                // leaves lenth1 at 100.
                if (isHit1)
                {
                    List<GComponent> frames1 = new List<GComponent>();
                    foreach (var item in TVGcom.Keys)
                    {
                        frames1.Add(item);
                    }
                    Debug.Log(hit1.collider.gameObject.name);
                    for (int i = 0; i < frames1.Count; i++)
                    {
                        // The keys are copied to a list first and each value is fetched with
                        // TryGetValue.
                        TVGcom.TryGetValue(frames1[i], out tempRaycom);
                        if (tempRaycom.displayObject.gameObject == hit1.collider.gameObject)
                        {
                            com1 = frames1[i];
                            TVcom1 = tempRaycom;
                            Debug.Log("射线1" + TVcom1.name);
                            lenth1 = Vector3.Distance(TVcom1.displayObject.gameObject.transform.position, raycom.displayObject.gameObject.transform.position);
                            break;
                        }
                    }
                }
                // Same lookup as for ray 1, using the first corner ray.
                if (isHit2)
                {
                    List<GComponent> frames2 = new List<GComponent>();
                    foreach (var item in TVGcom.Keys)
                    {
                        frames2.Add(item);
                    }
                    for (int i = 0; i < frames2.Count; i++)
                    {
                        TVGcom.TryGetValue(frames2[i], out tempRaycom);
                        if (tempRaycom.displayObject.gameObject == hit2.collider.gameObject)
                        {
                            com2 = frames2[i];
                            TVcom2 = tempRaycom;
                            Debug.Log("射线2" + TVcom2.name);
                            lenth2 = Vector3.Distance(TVcom2.displayObject.gameObject.transform.position, raycom.displayObject.gameObject.transform.position);
                            break;
                        }
                    }
                }
                // Same lookup as for ray 1, using the second corner ray.
                if (isHit3)
                {
                    List<GComponent> frames3 = new List<GComponent>();
                    foreach (var item in TVGcom.Keys)
                    {
                        frames3.Add(item);
                    }
                    for (int i = 0; i < frames3.Count; i++)
                    {
                        TVGcom.TryGetValue(frames3[i], out tempRaycom);
                        if (tempRaycom.displayObject.gameObject == hit3.collider.gameObject)
                        {
                            com3 = frames3[i];
                            TVcom3 = tempRaycom;
                            Debug.Log("射线3" + TVcom3.name);
                            lenth3 = Vector3.Distance(TVcom3.displayObject.gameObject.transform.position, raycom.displayObject.gameObject.transform.position);
                            break;
                        }
                    }
                }
                // Any physics hit takes this branch, even if the hit object is not registered; in
                // that case no branch below matches and focus stays where it was.
                if (isHit1 || isHit2 || isHit3)
                {
                    // Re-enables the old focus's collider so that later rays from other objects
                    // can reach it.
                    raycom.displayObject.gameObject.GetComponent<BoxCollider>().enabled = true;
                    // Picks the shortest valid distance; ties favour ray 1, then 2, then 3.
                    // Example: lenth1 100, lenth2 3, lenth3 5 fails the first test on the 100
                    // check and selects ray 2.
                    if (lenth1 != 100 && lenth1 <= lenth2 && lenth1 <= lenth3)
                    {
                        raycom = TVcom1;
                        // Dims the old box, switches to the new one and highlights it.
                        frame.alpha = alpahNum;
                        frame = com1;
                        frame.alpha = 1f;
                    }
                    else if (lenth2 != 100 && lenth2 <= lenth1 && lenth2 <= lenth3)
                    {
                        raycom = TVcom2;
                        frame.alpha = alpahNum;
                        frame = com2;
                        frame.alpha = 1f;
                    }
                    else if (lenth3 != 100 && lenth3 <= lenth1 && lenth3 <= lenth2)
                    {
                        raycom = TVcom3;
                        frame.alpha = alpahNum;
                        frame = com3;
                        frame.alpha = 1f;
                    }
                    // Disables the collider of whichever object is now focused, ready for the next
                    // key.
                    raycom.displayObject.gameObject.GetComponent<BoxCollider>().enabled = false;
                }
                else
                {
                    Debug.Log("3条射线都没有碰撞到物体");
                    // Fallback when no ray hit anything: choose the nearest registered object
                    // lying anywhere on the pressed side.
                    List<GObject> collectionItem = new List<GObject>();  //目标集合
                    List<GObject> neededItem = new List<GObject>();  //符合条件的集合
                    // On this path no hit lookup ran, so tempRaycom still holds the placeholder
                    // from above.
                    tempRaycom.Dispose();
                    foreach (var item in TVGcom.Keys)
                    {
                        TVGcom.TryGetValue(item, out tempRaycom);
                        collectionItem.Add(tempRaycom);
                    }

                    switch (keyCode)
                    {
                        // The comparisons use Unity world axes, where y grows upward, so Up keeps
                        // objects with a greater y. The focused object has an equal y or x, so the
                        // strict comparisons always leave it out.
                        case KeyCode.UpArrow:
                            for (int i = 0; i < collectionItem.Count; i++)
                            {
                                if (collectionItem[i].displayObject.gameObject.transform.position.y > raycom.displayObject.gameObject.transform.position.y)
                                {
                                    neededItem.Add(collectionItem[i]);
                                }
                            }
                            break;
                        case KeyCode.DownArrow:
                            for (int i = 0; i < collectionItem.Count; i++)
                            {
                                if (collectionItem[i].displayObject.gameObject.transform.position.y < raycom.displayObject.gameObject.transform.position.y)
                                {
                                    neededItem.Add(collectionItem[i]);
                                }
                            }
                            break;
                        case KeyCode.LeftArrow:
                            for (int i = 0; i < collectionItem.Count; i++)
                            {
                                if (collectionItem[i].displayObject.gameObject.transform.position.x < raycom.displayObject.gameObject.transform.position.x)
                                {
                                    neededItem.Add(collectionItem[i]);
                                    Debug.Log(collectionItem[i].name);
                                }
                            }
                            break;
                        case KeyCode.RightArrow:
                            for (int i = 0; i < collectionItem.Count; i++)
                            {
                                if (collectionItem[i].displayObject.gameObject.transform.position.x > raycom.displayObject.gameObject.transform.position.x)
                                {
                                    neededItem.Add(collectionItem[i]);
                                }
                            }
                            break;
                    }

                    // min of 0 means no candidate yet; otherwise the smallest distance seen so far
                    // is kept. Example: distances 4, 2, 3 give tempi 1.
                    float min = 0;
                    int tempi = -1;
                    for (int i = 0; i < neededItem.Count; i++)
                    {
                        if (min == 0)
                        {
                            min = Vector3.Distance(neededItem[i].displayObject.gameObject.transform.position, raycom.displayObject.gameObject.transform.position);
                            tempi = i;
                        }
                        else if (min > Vector3.Distance(neededItem[i].displayObject.gameObject.transform.position, raycom.displayObject.gameObject.transform.position))
                        {
                            min = Vector3.Distance(neededItem[i].displayObject.gameObject.transform.position, raycom.displayObject.gameObject.transform.position);
                            tempi = i;
                        }
                    }
                    // tempi stays -1 only when nothing lies on that side; focus then stays put
                    // with its collider enabled again.
                    if (tempi != -1)
                    {
                        raycom.displayObject.gameObject.GetComponent<BoxCollider>().enabled = true;
                        raycom = neededItem[tempi];
                        frame.alpha = alpahNum;
                        // Finds the box whose value is the new focus so that box can be
                        // highlighted.
                        foreach (var item in TVGcom.Keys)
                        {
                            TVGcom.TryGetValue(item, out tempRaycom);
                            if (tempRaycom == raycom)
                            {
                                frame = item;
                                break;
                            }
                        }
                        frame.alpha = 1f;
                    }
                    else
                    {
                        raycom.displayObject.gameObject.GetComponent<BoxCollider>().enabled = true;
                        Debug.Log("还是没找到碰撞物体");
                    }

                }
                //在上面代码前发射射线
                isRayStart = false;
                Debug.Log("当前的对焦物体" + raycom.name);
                // Lets subclasses react after each navigation step, for example to scroll or
                // update their state.
                if (RayDoneAction != null)
                {
                    RayDoneAction();
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// Records the direction and arms the ray step; Update performs the actual casting later in the
    /// same call.
    /// </summary>
    private void RayStart(KeyCode keyCode)
    {
        this.keyCode = keyCode;
        isRayStart = true;
    }

    /// <summary>
    /// 添加焦点框
    /// </summary>
    /// <param name="gc">FGUI对象</param>
    /// <param name="isList">是否是循环组件，如果检测的对象是循环组件中物体，但是id又不需要，那么就设成false，相反就是true</param>
    protected void AddFarme(GObject gc, bool isCanScrool = false, float offestX = 0, float offestY = 0)
    {
        if (!IsTv)
        {
            return;
        }

        if (!gc.visible)
        {
            return;
        }
        BoxCollider boxCollider = gc.displayObject.gameObject.AddComponent<BoxCollider>();
        boxCollider.isTrigger = true;  //设置触发器（2d下 Collider2D也有触发器）  
        // Depth 10 gives the flat UI element enough thickness for the rays to hit it.
        boxCollider.size = new Vector3(gc.width, gc.height, 10);
        // The display object's origin is its top-left corner with local y running downward, so the
        // centre is shifted by half the width and by minus half the height.
        boxCollider.center = new Vector3(gc.width / 2, -(gc.height / 2), 0);
        // Rigidbody is set without gravity so the element never moves on its own.
        Rigidbody rigidbody = gc.displayObject.gameObject.AddComponent<Rigidbody>();
        if (rigidbody == null)
        {
            return;
        }
        rigidbody.useGravity = false;  //不受重力影响(如果要实现跟随走，那么会受到重力影响，那么就需要设置为false)  
        rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;//连续动态  
        // Creates the highlight box from the "TVKaung" component in the "Public" package, so that
        // package must already be loaded. touchable is false so the box does not block clicks on
        // gc.
        GComponent box = UIPackage.CreateObject("Public", "TVKaung").asCom; //创建焦点框FGUI对象（白框）
        box.width = gc.width;
        box.height = gc.height;
        box.alpha = alpahNum;
        box.touchable = false;
        if (raycom == null)
        {
            raycom = gc;
            frame = box;
            box.alpha = 1f;
        }
        // Boxes live in contentPane, not in gc's parent. With isCanScrool the parent's offset is
        // added to place the box over gc; for example, gc at (10,20) in a list at (100,200) puts
        // the box at (110,220) plus the offsets.
        if (isCanScrool)
        {
            box.x = gc.x + gc.parent.x + offestX;
            box.y = gc.y + gc.parent.y + offestY;
        }
        else
        {
            box.x = gc.x + offestX;
            box.y = gc.y + offestY;
        }

        contentPane.AddChild(box);
        // Dictionary.Add throws if this box is already a key; each box is new, so this does not
        // happen on a normal call.
        TVGcom.Add(box, gc);
    }

    /// <summary>
    /// Moves focus to gc if it is registered and does nothing otherwise. Its collider stays
    /// enabled, unlike focus moved by a key press.
    /// </summary>
    protected void ShowFarme(GObject gc)
    {
        GObject tempRaycom;
        foreach (var item in TVGcom.Keys)
        {
            TVGcom.TryGetValue(item, out tempRaycom);
            if (tempRaycom == gc)
            {
                raycom = tempRaycom;
                frame.alpha = alpahNum;
                frame = item;
                frame.alpha = 1f;
                break;
            }
        }
    }

    /// <summary>
    /// 移除焦点框
    /// </summary>
    protected void RemoveFarme(GObject gc)
    {
        GObject tempRaycom;
        GComponent tempCom = null;
        foreach (var item in TVGcom.Keys)
        {
            TVGcom.TryGetValue(item, out tempRaycom);
            if (tempRaycom == gc)
            {
                GameObject.DestroyImmediate(tempRaycom.displayObject.gameObject.GetComponent<BoxCollider>());
                GameObject.DestroyImmediate(tempRaycom.displayObject.gameObject.GetComponent<Rigidbody>());
                tempCom = item;
                break;
            }
        }
        if (tempCom != null)
        {
            TVGcom.Remove(tempCom);
            tempCom.Dispose();
        }
        // Clearing a removed focus makes Update skip key handling until a new object is registered
        // or focused.
        if (raycom == gc)
        {
            raycom = null;
        }
    }

    /// <summary>
    /// Unregisters every target. Keys are collected first so the map is not changed during
    /// enumeration. The focus is cleared and any pending ray step is cancelled.
    /// </summary>
    protected void RemoveAllFarme()
    {
        if (!IsTv)
        {
            return;
        }
        GObject tempRaycom;
        List<GComponent> item1 = new List<GComponent>();
        foreach (var item in TVGcom.Keys)
        {
            TVGcom.TryGetValue(item, out tempRaycom);
            GameObject.DestroyImmediate(tempRaycom.displayObject.gameObject.GetComponent<BoxCollider>());
            GameObject.DestroyImmediate(tempRaycom.displayObject.gameObject.GetComponent<Rigidbody>());
            item1.Add(item);
        }
        for (int i = 0; i < item1.Count; i++)
        {
            TVGcom.Remove(item1[i]);
            item1[i].Dispose();
            item1[i] = null;
        }
        isRayStart = false;
        raycom = null;
    }

    /// <summary>
    /// 隐藏焦点框
    /// </summary>
    public void HideAllFarme()
    {
        if (!IsTv)
        {
            return;
        }
        GObject tempRaycom;
        foreach (var item in TVGcom.Keys)
        {
            TVGcom.TryGetValue(item, out tempRaycom);
            tempRaycom.displayObject.gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        enabled = false;
    }

    /// <summary>
    /// 恢复焦点框
    /// </summary>
    public void ShowAllFarme()
    {
        if (!IsTv)
        {
            return;
        }
        GObject tempRaycom;
        foreach (var item in TVGcom.Keys)
        {
            TVGcom.TryGetValue(item, out tempRaycom);
            tempRaycom.displayObject.gameObject.GetComponent<BoxCollider>().enabled = true;
        }
        enabled = true;
    }

    /// <summary>
    /// 添加本地资源
    /// </summary>
    /// <param name="packageName"></param>
    protected void AddGuiResByLocal(string packageName)
    {
        foreach (AssetBundle a in AssetBundle.GetAllLoadedAssetBundles())
        {
            if (a.name == "fgui/" + packageName + ".unity3d")
            {
                a.Unload(true);
                break;
            }
        }

        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            assestBundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath + "/Android/fgui/", packageName + ".unity3d"));
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            assestBundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath + "/Android/fgui/", packageName + ".unity3d"));
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
        {
            assestBundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath + "/Ios/fgui/", packageName + ".unity3d"));
        }
        // On a platform not listed above, assestBundle keeps whatever value it had before and that
        // value is passed to AddPackage.
        UIPackage.AddPackage(assestBundle);

    }

    /// <summary>
    /// 加载Fgui包资源 
    /// </summary>
    /// <param name="packageName"></param>
    protected void AddGuiResByStream(string packageName)
    {
        string streamPath = Application.streamingAssetsPath;
        foreach (AssetBundle a in AssetBundle.GetAllLoadedAssetBundles())
        {
            if (a.name == "fgui/" + packageName + ".unity3d")
            {
                a.Unload(true);
                break;
            }
        }

        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            assestBundle = AssetBundle.LoadFromFile(Path.Combine(streamPath + "/Windows/fgui/", packageName + ".unity3d"));
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            assestBundle = AssetBundle.LoadFromFile(Path.Combine(streamPath + "/Android/fgui/", packageName + ".unity3d"));
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            assestBundle = AssetBundle.LoadFromFile(Path.Combine(streamPath + "/Ios/fgui/", packageName + ".unity3d"));
        }
        UIPackage.AddPackage(assestBundle);
    }

    /// <summary>
    /// 添加包到屏幕
    /// </summary>
    /// <param name="packageName"></param>
    /// <param name="compentName"></param>
    /// <returns></returns>
    protected GComponent AddGuiToScreen(string packageName, string compentName)
    {
        // Stored for Dispose, which removes this package on TV builds.
        PackageName = packageName;
        contentPane = UIPackage.CreateObject(packageName, compentName).asCom;
        contentPane.SetSize(GRoot.inst.width, GRoot.inst.height);
        contentPane.AddRelation(GRoot.inst, RelationType.Size);
        GRoot.inst.AddChild(contentPane);
        return contentPane;
    }

    /// <summary>
    /// 获取下载器
    /// </summary>
    public WebRequestDownloadItem GetLoader
    {
        get { return loader; }
    }

    /// <summary>
    /// 设置下载器
    /// </summary>
    /// <param name="temploader"></param>
    public void SetLoader(WebRequestDownloadItem temploader)
    {
        loader = temploader;
    }

    /// <summary>
    /// 移除GObject 
    /// </summary>
    /// <param name="gc"></param>
    protected void RemoveGcom(GComponent gc)
    {
        gc.Dispose();
    }


    /// <summary>
    /// 打开页面音效
    /// </summary>
    protected void PlayClickSound()
    {
        // The clip is loaded from Resources by name on every call.
        AudioManager.PlayAudioEffectA(Resources.Load<AudioClip>("Click"));
    }

    /// <summary>
    /// 关闭页面音效
    /// </summary>
    protected void PlayExitSound()
    {
        AudioManager.PlayAudioEffectA(Resources.Load<AudioClip>("Exit"));
    }


    public virtual void OnDisable()
    {

    }


    /// <summary>
    /// 当脚本被销毁前要执行的操作
    /// </summary>
    public virtual void OnDestroy()
    {
        if (this == GlobalData.Instance.GetComponent<LoginView>())
        {
            return;
        }
        // Clears the effect audio state and then plays the exit sound, so the exit sound starts
        // after the reset.
        AudioManager.Clear_AudioEffectBDic();
        AudioManager._AudioSource_AudioEffectB.clip = null;
        AudioManager.Instance.CancelInvoke();
        AudioManager.AudioEffectVolumns = 1;
        AudioManager.AudioManagerDispose();
        PlayExitSound();
        // TV builds always drop cached downloaded textures and force unloading and garbage
        // collection. Other builds do this only when MyGLoader.DownLoadFileSize is above 20.
        if (IsTv)
        {
            MyGLoader.DownLoadTex.Clear();
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
        else
        {
            if (MyGLoader.DownLoadFileSize > 20)
            {
                MyGLoader.DownLoadTex.Clear();

                Resources.UnloadUnusedAssets();

                GC.Collect();
            }
        }

    }

    /// <summary>
    /// Tears down the screen and removes this component. On TV builds isRemove is forced to true,
    /// so the loader is always cleared there.
    /// </summary>
    public void Dispose(bool isRemove = false)
    {

        if (IsTv)
        {
            // Runs before contentPane is disposed, while the boxes and target objects it touches
            // still exist.
            RemoveAllFarme();
            isRemove = true;
            // Removes the package only if it is still registered, so a second Dispose or a package
            // removed elsewhere causes no error.
            if (!string.IsNullOrEmpty(PackageName))
            {
                if (UIPackage.GetByName(PackageName) != null)
                {
                    UIPackage.RemovePackage(PackageName);
                }
            }
        }
        if (contentPane != null)
        {
            contentPane.Dispose();
        }

        contentPane = null;
        if (assestBundle != null)
            assestBundle.Unload(true);
        AudioManager.StopAllSound();
        if (isRemove)
        {
            loader.Clear();
        }
        // Unity destroys the component at the end of the frame, and OnDestroy then runs its own
        // audio and memory cleanup.
        Destroy(this);
    }
}
