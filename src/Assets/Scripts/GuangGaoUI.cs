/*
 * Shows an advertisement image in a popup and then closes it. Start queues the image and the view
 * package, which comes from a downloaded bundle on the web build or from a local resource
 * otherwise, and then calls ShowUI. The web build closes once a font bundle finishes loading.
 * Other builds close after two seconds or when the exit button is clicked.
 */
using UnityEngine;
using FairyGUI;

public class GuangGaoUI : FGUI
{

    GLoader Loader_Img;

    public override void Awake()
    {
    }

    public override void Start()
    {
        loader.AddList(LoadFileType.Images, GlobalData.LibRemote + "ad/ad1.png");
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "guanggaoui.unity3d");
            loader.
                StartDownAssetBundle
                (
                    delegate
                    {
                        UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "guanggaoui.unity3d"));
                        this.ShowUI();
                    },
                    false
                );

        }
        else
        {
            AddGuiResByLocal("guanggaoui");
            loader.StartDownAssetBundle(ShowUI);
        }
    }

    void ShowUI()
    {
        AddGuiToScreen("GuangGaoUI", "GuangGaoUI");

        Loader_Img = contentPane.GetChild("Loader_Img").asLoader;
        Loader_Img.texture = new NTexture(loader.GetTextureData(GlobalData.LibRemote + "ad/ad1.png"));
        contentPane.GetChild("Btn_Exit").onClick.Add(OnClick);

        if (IsWeb)
        {
            // With the exit button hidden, the web build only leaves through Exit once the font
            // download below completes.
            contentPane.GetChild("Btn_Exit").visible = false;

            loader.AddList(LoadFileType.AssetBundles, "https://freelib.example//Unity/SZ/alibaba puhuiti.unity3d", "font");
            loader.StartDownAssetBundle(Exit);
        }
        else
        {
            Invoke("Exit", 2);
        }
    }

    void Exit()
    {
        Dispose(false);
    }

    void OnClick(EventContext e)
    {
        string strName = (e.sender as GObject).name;
        Debug.Log(strName);
        if (strName == "Btn_Exit")
        {
            // This cancels the timed Exit so it does not run again after this manual close. Only
            // this path goes on to StartLogoUI and LoginInit.
            CancelInvoke("Exit");
            Loader_Img.Dispose();
            Dispose(false);
            GlobalData.Instance.gameObject.AddComponent<StartLogoUI>();
            GlobalData.Instance.GetComponent<CheckUpdateVersion>().LoginInit();
        }
    }

    public override void Update()
    {
        base.Update();
    }

    public override void OnDisable()
    {
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

}
