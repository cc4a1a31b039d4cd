/*
 * Plays a story as five consecutive animated clips named resName_1 to resName_5, each a prefab
 * from an asset bundle paired with a narration clip. Start queues the UI package (on TV and web),
 * the first clip and its audio. ShowUI then hides every other active root UI object and creates
 * the first clip. Update notices each new clip, fits it through ChangeScale, starts its narration
 * and prefetches the next part. The narration callback or the Next button then destroys the clip
 * and loads the next through AddAssetbundle; after part 5 the UI closes and the hidden objects are
 * reactivated.
 */
using UnityEngine;
using FairyGUI;
using UnityEngine.Video;
using System.Collections.Generic;
using FTRuntime;

public class StoryListenUI : FGUI
{
    GameObject swf;
    Bounds swfbounds;
    /// <summary>
    /// Reference world size of 12.8 x 7.2, against which ChangeScale scales each clip.
    /// </summary>
    float devHeight = 7.2f;
    float devWidth = 12.8f;
    /// <summary>
    /// Filled from frustum corners in FindLowerCorners; -1 until Awake runs.
    /// </summary>
    float cameraWidth = -1f;
    float cameraHeight = -1f;
    GButton Btn_Next;
    /// <summary>
    /// Current part, 1 to 5; a value above 5 ends the story.
    /// </summary>
    private int CurrentLen = 1; 
    public float upperDistance = 8.5f;
    public float lowerDistance = 12;
    private Transform tx;
    public Vector3 vector1;
    public Vector3 vector2;
    public Vector3 vector3;
    public Vector3 vector4;
    private Camera theCamera;
    /// <summary>
    /// Guards Update. False means a newly created clip still needs setting up. It is set true while
    /// a clip is handled and reset by IsChange 0.05 s after the next clip is created.
    /// </summary>
    bool isChange = false;
    public string resName;
    AssetBundle assetBundle;
    /// <summary>
    /// Root UI objects hidden by ShowUI and reactivated when the story ends.
    /// </summary>
    List<GameObject> gObjects = new List<GameObject>(); 
    public override void Awake()
    {
        // Corners are computed only here, so cameraWidth and cameraHeight reflect the camera as it
        // was at Awake.
        theCamera = GlobalData.Instance.StageCamera;
        tx = theCamera.transform;
        FindUpperCorners();
        FindLowerCorners();
    }
    public override void Start()
    {
        // On TV the UI package must be downloaded and registered before the parts are queued, so a
        // second download runs inside the first callback.
        if (IsTv)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.LibRemote + "StreamingAssets/Android/fgui/storylistenui.unity3d", "storylistenui");
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle("storylistenui",false));
                // Audio is keyed "stoty"+name+".mp3" and bundles "story"+name; ChangeScale,
                // AddAssetbundle and Update use these exact keys.
                loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "MP3/Story/" + resName + "_" + CurrentLen + ".mp3", "stoty" + resName + "_" + CurrentLen + ".mp3");
                // Movie bundles are built per platform; only Windows and Android have a path.
                if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
                {
                    loader.AddList(LoadFileType.AssetBundles, GlobalData.LibRemote + "StreamingAssets/Windows/Movie/Story/" + resName + "_" + CurrentLen + ".unity3d", "story" + resName + "_" + CurrentLen);
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    loader.AddList(LoadFileType.AssetBundles, GlobalData.LibRemote + "StreamingAssets/Android/Movie/Story/" + resName + "_" + CurrentLen + ".unity3d", "story" + resName + "_" + CurrentLen);
                }
                loader.StartDownAssetBundle(ShowUI, true);
            }, true);
        }
        else if (IsWeb)
        {
            // The package bundle is queued with an empty name, so it is later fetched by its full
            // URL.
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "storylistenui.unity3d", "");
            loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "MP3/Story/" + resName + "_" + CurrentLen + ".mp3", "stoty" + resName + "_" + CurrentLen + ".mp3");
                if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
                {
                    loader.AddList(LoadFileType.AssetBundles, GlobalData.LibRemote + "StreamingAssets/Windows/Movie/Story/" + resName + "_" + CurrentLen + ".unity3d", "story" + resName + "_" + CurrentLen);
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    loader.AddList(LoadFileType.AssetBundles, GlobalData.LibRemote + "StreamingAssets/Android/Movie/Story/" + resName + "_" + CurrentLen + ".unity3d", "story" + resName + "_" + CurrentLen);
                }
            loader.StartDownAssetBundle(()=> {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "storylistenui.unity3d", false));
                ShowUI();
            },true);
        }
        else
        {
            if (!IsTv)
            {
                AddGuiResByLocal("storylistenui");
            }
            loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "MP3/Story/" + resName + "_" + CurrentLen + ".mp3", "stoty" + resName + "_" + CurrentLen + ".mp3");
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
            {
                loader.AddList(LoadFileType.AssetBundles, GlobalData.LibRemote + "StreamingAssets/Windows/Movie/Story/" + resName + "_" + CurrentLen + ".unity3d", "story" + resName + "_" + CurrentLen);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                loader.AddList(LoadFileType.AssetBundles, GlobalData.LibRemote + "StreamingAssets/Android/Movie/Story/" + resName + "_" + CurrentLen + ".unity3d", "story" + resName + "_" + CurrentLen);
            }

            loader.StartDownAssetBundle(ShowUI, true);
        }
    }
    /// <summary>
    /// Every active GRoot child is deactivated and recorded, so only this story shows; that record
    /// is what gets reactivated at the end. The clip is created at the origin but not yet scaled:
    /// Update does that on its next frame, because isChange is still false.
    /// </summary>
    void ShowUI()
    {
        foreach (var obj in GRoot.inst.GetChildren())
        {
            if (obj.displayObject.gameObject.activeSelf)
            {
                gObjects.Add(obj.displayObject.gameObject);
                obj.displayObject.gameObject.SetActive(false);
            }
        }
        AddGuiToScreen("StoryListenUI", "StoryListenUI");
        Btn_Next = contentPane.GetChild("Btn_Next").asButton;
        Btn_Next.onClick.Add(OnClick);
        if (IsTv)
        {
            AddFarme(Btn_Next, false);
        }
        // Same bundle key that Start queued for the current part.
        assetBundle = loader.GetAssetBundle("story" + resName + "_" + CurrentLen, false);
        Debug.Log(resName + "_" + CurrentLen + ".fla.movie");
        swf = Instantiate(assetBundle.LoadAsset<GameObject>(resName + "_" + CurrentLen + ".fla.movie"), Vector3.zero, Quaternion.identity);
    }
    /// <summary>
    /// Fits the current clip to the view and sends it behind higher sorting orders with -1, then
    /// starts its narration. The narration's completion callback is what advances the story when
    /// Next is not pressed.
    /// </summary>
    void ChangeScale()
    {
        if (swf != null)
        {
            swf.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = -1;
            swfbounds = swf.GetComponent<SwfClip>().currentWorldBounds;
            Debug.Log(swfbounds);
            // Scale per axis is view size over reference size. For example, a view of 25.6 x 14.4
            // gives a scale of 2 on both axes.
            float xs = cameraWidth / devWidth;
            float ys = Mathf.Abs(cameraHeight) / devHeight;
            swf.transform.localScale = new Vector3(xs, ys, 1);
            swfbounds = swf.GetComponent<SwfClip>().currentWorldBounds;
            Debug.Log(swfbounds);
            // Bounds are zero until the clip has a visible frame, so the offset is applied only
            // when they exist. It is derived from the bounds centre and from how far the bounds
            // exceed the view; y is applied negated.
            if (swfbounds.center != Vector3.zero && swfbounds.extents != Vector3.zero)
            {
                Vector2 tarVector = GRoot.inst.LocalToGlobal(new Vector2(contentPane.x + contentPane.width / 2f, contentPane.y + contentPane.height / 2f));
                tarVector.y = Screen.height - tarVector.y;
                GlobalData.Instance.StageCamera.ScreenToWorldPoint(tarVector);
                float x, y;
                if (swfbounds.extents.x > Mathf.Abs(cameraWidth) / 2)
                {
                    x = swfbounds.extents.x - swfbounds.center.x - Mathf.Abs(swfbounds.extents.x * 2 - Mathf.Abs(cameraWidth)) / 2;
                }
                else
                {
                    x = swfbounds.extents.x - swfbounds.center.x + Mathf.Abs(swfbounds.extents.x * 2 - Mathf.Abs(cameraWidth)) / 2;
                }

                if (swfbounds.center.y < 0)
                {
                    y = swfbounds.extents.y - Mathf.Abs(swfbounds.center.y) - (swfbounds.extents.y * 2 - Mathf.Abs(cameraHeight)) / 2;
                }
                else
                {
                    y = swfbounds.extents.y + swfbounds.center.y - (swfbounds.extents.y * 2 - Mathf.Abs(cameraHeight)) / 2;
                }
                swf.transform.position = new Vector3(x, -y, 0);
            }
            swfbounds = swf.GetComponent<SwfClip>().currentWorldBounds;
            Debug.Log(swfbounds);
            // The clip is finally placed at the centre of the bounds, re-read after any offset.
            swf.transform.position = new Vector3(swfbounds.center.x, swfbounds.center.y, 0);
            AudioManager.AudioManagerDispose();
            AudioManager.AddAudioEffectBAudio(loader.GetAudio("stoty" + resName + "_" + CurrentLen + ".mp3", false), 0f, null);
            // After narration, the clip is destroyed and the part advances. Past part 5 the UI
            // closes and hidden objects return. Otherwise isChange stays true so Update waits: a
            // bundle already held by WebRequestDownloadItem is used at once, or else progress is
            // shown and AddAssetbundle is hooked to OnLoadDownEvent.
            AudioManager.Play_AudioEffectBDic(() => {
                Destroy(swf);
                swf = null;
                isChange = false;
                CurrentLen++;
                if (CurrentLen > 5)
                {
                    Dispose(false);
                    foreach (var item in gObjects)
                    {
                        item.SetActive(true);
                    }
                }
                else
                {
                    isChange = true;
                    if (WebRequestDownloadItem.DownLoadAss.TryGetValue("story" + resName + "_" + CurrentLen, out assetBundle) && assetBundle != null)
                    {
                        AddAssetbundle();
                    }
                    else
                    {
                        loader.ShowProgress();
                        loader.OnLoadDownEvent += AddAssetbundle;
                    }
                }
            });
        }

    }
    /// <summary>
    /// The handler is removed at once so repeated presses cannot skip several parts; Update adds it
    /// back once the next clip is set up. Narration is stopped and the clip destroyed, then
    /// advancing follows the same rules as the narration callback in ChangeScale.
    /// </summary>
    void OnClick(EventContext e)
    {
        string str = (e.sender as GObject).name;
        Debug.Log(str);
        if (str == "Btn_Next")
        {
            Btn_Next.onClick.Remove(OnClick);
            AudioManager.AudioManagerDispose();
            Destroy(swf);
            swf = null;
            CurrentLen++;
            if (CurrentLen > 5)
            {
                Dispose(false);
                foreach (var item in gObjects)
                {
                    item.SetActive(true);
                }
            }
            else
            {
                // A key holding a null bundle is treated like a missing one: wait for the loader's
                // completion event.
                if (WebRequestDownloadItem.DownLoadAss.ContainsKey("story" + resName + "_" + CurrentLen))
                {
                    WebRequestDownloadItem.DownLoadAss.TryGetValue("story" + resName + "_" + CurrentLen, out assetBundle);
                    if (assetBundle != null)
                    {
                        AddAssetbundle();
                    }
                    else
                    {
                        loader.ShowProgress();
                        loader.OnLoadDownEvent += AddAssetbundle;
                    }
                }
               else
                {
                    loader.ShowProgress();
                    loader.OnLoadDownEvent += AddAssetbundle;
                }
            }

        }
    }
    /// <summary>
    /// Reached both directly and through OnLoadDownEvent, so it returns if a clip already exists.
    /// It creates the clip for CurrentLen and lets Update process it 0.05 s later via IsChange. It
    /// then clears and reinitialises the loader for the next prefetch.
    /// </summary>
    void AddAssetbundle()
    {
        if (swf != null)
        {
            return;
        }
        assetBundle = loader.GetAssetBundle("story" + resName + "_" + CurrentLen, false);
        swf = Instantiate(assetBundle.LoadAsset<GameObject>(resName + "_" + CurrentLen + ".fla.movie"), Vector3.zero, Quaternion.identity);
        Invoke("IsChange", 0.05f);
        loader.Clear();
        loader.Init();

    }
    void IsChange()
    {
        isChange = false;
    }
    /// <summary>
    /// Draws a yellow outline of the view rectangle at upperDistance; Debug.DrawLine shows in the
    /// Scene view only, for one frame.
    /// </summary>
    void FindUpperCorners()
    {
        Vector3[] corners = GetCorners(upperDistance);
        Debug.DrawLine(corners[0], corners[1], Color.yellow);
        Debug.DrawLine(corners[1], corners[3], Color.yellow);
        Debug.DrawLine(corners[3], corners[2], Color.yellow);
        Debug.DrawLine(corners[2], corners[0], Color.yellow);
    }

    /// <summary>
    /// Draws the same outline in red at lowerDistance. These corners are kept, and their sums give
    /// cameraWidth and cameraHeight for scaling.
    /// </summary>
    void FindLowerCorners()
    {
        Vector3[] corners = GetCorners(lowerDistance);
        Debug.DrawLine(corners[0], corners[1], Color.red);
        Debug.DrawLine(corners[1], corners[3], Color.red);
        Debug.DrawLine(corners[3], corners[2], Color.red);
        Debug.DrawLine(corners[2], corners[0], Color.red);
        vector1 = corners[0];
        vector2 = corners[1];
        vector3 = corners[2];
        vector4 = corners[3];
        cameraWidth = vector1.x + vector2.x;
        cameraHeight = vector1.y + vector3.y;
    }

    /// <summary>
    /// Returns the camera's view-plane corners at the given distance: 0 top-left, 1 top-right, 2
    /// bottom-left, 3 bottom-right. Half-height is distance*tan(fov/2) and half-width is that times
    /// aspect. For example, fov 60, distance 12 and aspect 16:9 give about 6.93 and 12.3.
    /// </summary>
    Vector3[] GetCorners(float distance)
    {
        Vector3[] corners = new Vector3[4];
        float halfFOV = (theCamera.fieldOfView * 0.5f) * Mathf.Deg2Rad;
        float aspect = theCamera.aspect;
        float height = distance * Mathf.Tan(halfFOV);
        float width = height * aspect;
        corners[0] = tx.position - (tx.right * width);
        corners[0] += tx.up * height;
        corners[0] += tx.forward * distance;
        corners[1] = tx.position + (tx.right * width);
        corners[1] += tx.up * height;
        corners[1] += tx.forward * distance;
        corners[2] = tx.position - (tx.right * width);
        corners[2] -= tx.up * height;
        corners[2] += tx.forward * distance;
        corners[3] = tx.position + (tx.right * width);
        corners[3] -= tx.up * height;
        corners[3] += tx.forward * distance;
        return corners;
    }
    public override void Update()
    {
        base.Update();
        // Runs once per new clip; isChange is set before ChangeScale so the clip is not handled
        // twice. While parts remain, the next part's bundle and narration are downloaded in the
        // background with no callback, so they are usually ready when the current part ends.
        if (swf != null && isChange == false)
        {
            isChange = true;
            ChangeScale();
            if (CurrentLen < 5)
            {
                if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
                {
                    loader.AddList(LoadFileType.AssetBundles, GlobalData.LibRemote + "StreamingAssets/Windows/Movie/Story/" + resName + "_" + (CurrentLen + 1) + ".unity3d", "story" + resName + "_" + (CurrentLen + 1));
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    loader.AddList(LoadFileType.AssetBundles, GlobalData.LibRemote + "StreamingAssets/Android/Movie/Story/" + resName + "_" + (CurrentLen + 1) + ".unity3d", "story" + resName + "_" + (CurrentLen + 1));
                }
                loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "MP3/Story/" + resName + "_" + (CurrentLen + 1) + ".mp3", "stoty" + resName + "_" + (CurrentLen + 1) + ".mp3");
                loader.StartDownAssetBundle(null, false);
            }
            // Next becomes usable only after the current clip has been set up.
            Btn_Next.onClick.Add(OnClick);
        }
        
    }
    public override void OnDisable()
    {
        // On TV, StoryUI's focus frames are restored whenever this UI is disabled.
        if (IsTv)
        {
            GlobalData.Instance.GetComponent<StoryUI>().ShowAllFarme();
        }
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
