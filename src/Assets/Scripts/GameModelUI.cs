/*
 * Loads a movie clip prefab from an asset bundle and fits it to the stage camera's view. Awake
 * measures the camera from frustum corners and stores cameraWidth and cameraHeight. Start
 * downloads the bundle and then calls ShowUI, which adds the main view, instantiates the clip at
 * the origin and schedules ChangeScale. ChangeScale scales the clip by the ratio of the measured
 * size to devWidth by devHeight, then moves it so its bounds line up with the camera area. Awake
 * must finish before ChangeScale runs, or the -1 defaults are used.
 */
using UnityEngine;
using UnityEngine.UI;
using FairyGUI;

public class GameModelUI : FGUI
{

    float devHeight = 7.2f;
    float devWidth = 12.8f;
    float cameraWidth = -1;
    float cameraHeight = -1;

    GameObject swf;
    Bounds swfbounds;

    #region 摄像机四角获取距离以及修参数

    Camera theCamera;
    Transform tx;
    /// <summary>
    /// These are public, so a value set in the Inspector replaces these defaults. Only
    /// lowerDistance feeds cameraWidth and cameraHeight; upperDistance is only drawn.
    /// </summary>
    public float upperDistance = 8.5f;//上级平面边长
    public float lowerDistance = 12;  //下级平面边长
    public Vector3 vector1;
    public Vector3 vector2;
    public Vector3 vector3;
    public Vector3 vector4;

    public override void Awake()
    {
        AddGuiResByLocal("mainui");

        theCamera = GlobalData.Instance.StageCamera;
        tx = theCamera.transform;

        FindUpperCorners();
        FindLowerCorners();
    }

    #endregion

    public override void Start()
    {
        loader.AddList(LoadFileType.AssetBundles, GlobalData.LibRemote + "1_1_1.unity3d");
        loader.StartDownAssetBundle(ShowUI, true);
    }

    public void ShowUI()
    {
        AddGuiToScreen("MainUI", "MainUI");
        Instantiate(loader.GetAssetBundle(GlobalData.LibRemote + "1_1_1.unity3d").LoadAsset<GameObject>("1_1_1.fla.movie"), Vector3.zero, Quaternion.identity);
        swf = GameObject.Find("1_1_1.fla.movie(Clone)");
        // Invoke looks the method up by its name, so renaming ChangeScale breaks this call without
        // a compile error. ChangeScale runs 0.1 seconds after the clip is created.
        Invoke("ChangeScale", 0.1f);
    }

    /// <summary>
    /// 修改背景比例至适宜参数
    /// </summary>
    void ChangeScale()
    {
        if (swf != null)
        {
            swfbounds = swf.GetComponent<FTRuntime.SwfClip>().currentWorldBounds;

            Debug.Log(swfbounds);

            // With devWidth 12.8 and devHeight 7.2, a measured width of 12.8 and height of -7.2
            // give a scale of (1, 1, 1). The Abs lets a negative height still give a positive
            // scale.
            float width = cameraWidth / devWidth;
            float height = Mathf.Abs(cameraHeight) / devHeight;

            swf.transform.localScale = new Vector3(width, height, 1);

            swfbounds = swf.GetComponent<FTRuntime.SwfClip>().currentWorldBounds;

            Debug.Log(swfbounds);

            // The bounds are read again after scaling so the placement below uses the scaled size.
            // Both centre and extents must be nonzero, so a clip centred exactly at the origin is
            // not moved.
            if (swfbounds.center != Vector3.zero && swfbounds.extents != Vector3.zero)
            {
                Vector2 contenterPos = GRoot.inst.LocalToGlobal(new Vector2(contentPane.x + contentPane.width / 2, contentPane.y + contentPane.height / 2));
                contenterPos = new Vector2(contenterPos.x, Screen.height - contenterPos.y);

                //在整体屏幕上面位置  右上角为零
                Vector3 globalPos = GlobalData.Instance.StageCamera.ScreenToWorldPoint(contenterPos);

                float x;
                // Both branches reduce to |cameraWidth|/2 minus the centre x. With width 12.8 and
                // centre x 2, extents.x 8 gives 8 - 2 - 1.6 = 4.4, and extents.x 5 gives 5 - 2 +
                // 1.4 = 4.4.
                if (swfbounds.extents.x > Mathf.Abs(cameraWidth) / 2)
                {
                    x = swfbounds.extents.x - swfbounds.center.x - Mathf.Abs(swfbounds.extents.x * 2 - Mathf.Abs(cameraWidth)) / 2;
                }
                else
                {
                    x = swfbounds.extents.x - swfbounds.center.x + Mathf.Abs(swfbounds.extents.x * 2 - Mathf.Abs(cameraWidth)) / 2;
                }

                float y;
                // Either branch equals |cameraHeight|/2 plus the centre y, because -|c| equals c
                // when c is negative.
                if (swfbounds.center.y < 0)  // gameStage 原点居上
                {
                    y = swfbounds.extents.y - Mathf.Abs(swfbounds.center.y) - (swfbounds.extents.y * 2 - Mathf.Abs(cameraHeight)) / 2;
                }
                else
                {
                    y = swfbounds.extents.y + swfbounds.center.y - (swfbounds.extents.y * 2 - Mathf.Abs(cameraHeight)) / 2;
                }

                swf.transform.position = new Vector3(x, -y, 0);
            }
            swfbounds = swf.GetComponent<FTRuntime.SwfClip>().currentWorldBounds;
            Debug.Log(swfbounds);
        }
    }

    public override void Update()
    {
    }

    void FindUpperCorners()
    {
        Vector3[] corners = GetCorners(upperDistance);
        Debug.DrawLine(corners[0], corners[1], Color.yellow); //上面边
        Debug.DrawLine(corners[1], corners[3], Color.yellow);
        Debug.DrawLine(corners[3], corners[2], Color.yellow);
        Debug.DrawLine(corners[2], corners[0], Color.yellow);
    }

    void FindLowerCorners()
    {
        Vector3[] corners = GetCorners(lowerDistance);
        Debug.DrawLine(corners[0], corners[1], Color.red);   //下面边
        Debug.DrawLine(corners[1], corners[3], Color.red);
        Debug.DrawLine(corners[3], corners[2], Color.red);
        Debug.DrawLine(corners[2], corners[0], Color.red);
        vector1 = corners[0]; //左上
        vector2 = corners[1]; //右上
        vector3 = corners[2]; //左下
        vector4 = corners[3]; //右下
        // Adding the two corners cancels the half-extents. For an unrotated camera at (px, py),
        // these values are 2·px and 2·py at any distance, so a camera at x 6.4, y -3.6 gives 12.8
        // and -7.2.
        cameraWidth = vector1.x + vector2.x;
        cameraHeight = vector1.y + vector3.y;
    }

    Vector3[] GetCorners(float distance)
    {
        Vector3[] corners = new Vector3[4];
        // height and width are half-extents. With a 60° field of view at distance 12, height =
        // 12·tan 30° ≈ 6.93 and width = 6.93·aspect.
        float halfFOV = (theCamera.fieldOfView * 0.5f) * Mathf.Deg2Rad;
        float aspect = theCamera.aspect;
        float height = distance * Mathf.Tan(halfFOV);
        float width = height * aspect;
        //left top
        corners[0] = tx.position - (tx.right * width);
        corners[0] += tx.up * height;
        corners[0] += tx.forward * distance;
        //right top
        corners[1] = tx.position + (tx.right * width);
        corners[1] += tx.up * height;
        corners[1] += tx.forward * distance;
        //left bottom
        corners[2] = tx.position - (tx.right * width);
        corners[2] -= tx.up * height;
        corners[2] += tx.forward * distance;
        //right bottom
        corners[3] = tx.position + (tx.right * width);
        corners[3] -= tx.up * height;
        corners[3] += tx.forward * distance;
        return corners;
    }
}
