/*
 * Runs a camera screen on a Unity UI canvas, GlobalData.Instance.CameraCanvas, rather than on
 * FairyGUI. Awake scales and shows that canvas and blocks FairyGUI touches, and Btn_Close reverses
 * both. Start finds the canvas buttons and, on Android or on an iPhone that has a camera, starts
 * the preview through CallCameraBehind; Btn_Change moves index through the devices and restarts
 * the preview. Btn_Camera saves the current picture as a JPEG named after GlobalData.Uid under
 * persistentDataPath/Head, then stops the preview and adds PhotoUp. Btn_Photo adds UploadHead
 * instead, on the platforms it supports.
 */
using System.Collections;
using System.IO;
using FairyGUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CameraUI : FGUI
{
	/// <summary>
	/// The live preview, kept so it can be stopped on device switch, capture, exit or destroy.
	/// </summary>
	private WebCamTexture currentWebCam;

	/// <summary>
	/// Position in WebCamTexture.devices. 0 selects the back-camera coroutine and 1 the
	/// front-camera one.
	/// </summary>
	private int index;

	private RawImage rawImage;

	/// <summary>
	/// Shader of the material used to blit the preview into a render texture before saving.
	/// </summary>
	public Shader outShader;

	private CanvasScaler canvasScaler;

	private Button Btn_Photo;

	private Button Btn_Change;

	private Button Btn_Camera;

	private Button Btn_Close;

	public override void Awake()
	{
		outShader = Shader.Find("Unlit/Texture");
		canvasScaler = GlobalData.Instance.CameraCanvas.GetComponent<CanvasScaler>();
		// A reference resolution equal to the screen size leaves the scaler at a ratio of 1.
		canvasScaler.referenceResolution = new Vector2(Screen.width, Screen.height);
		// The panel is scaled from 1280x720 by its limiting side: screens narrower than 16:9 scale
		// by width, wider ones by height. A 1024x768 screen (ratio 1.33) gives 1024/1280 = 0.8,
		// and a 2400x1080 screen (ratio 2.22) gives 1080/720 = 1.5.
		if ((float)Screen.width / (float)Screen.height < 1.7777778f)
		{
			GlobalData.Instance.CameraCanvas.gameObject.transform.Find("Panel").GetComponent<Transform>().localScale = new Vector3((float)Screen.width / 1280f, (float)Screen.width / 1280f, 1f);
		}
		else
		{
			GlobalData.Instance.CameraCanvas.gameObject.transform.Find("Panel").GetComponent<Transform>().localScale = new Vector3((float)Screen.height / 720f, (float)Screen.height / 720f, 1f);
		}
		GlobalData.Instance.CameraCanvas.SetActive(value: true);
		// FairyGUI input stays off while the camera canvas is shown; Btn_Close turns it back on.
		GRoot.inst.touchable = false;
	}

	public override void Start()
	{
		rawImage = GlobalData.Instance.CameraCanvas.transform.GetChild(0).transform.Find("RawImage").GetComponent<RawImage>();
		// On iPhone the preview starts only if a device is listed. On Android, CallCameraBehind
		// makes that check itself after asking for permission.
		if (Application.platform == RuntimePlatform.Android || (Application.platform == RuntimePlatform.IPhonePlayer && WebCamTexture.devices.Length != 0))
		{
			StartCoroutine(CallCameraBehind());
		}
		Btn_Photo = GlobalData.Instance.CameraCanvas.transform.GetChild(0).transform.Find("Btn_Photo").GetComponent<Button>();
		Btn_Change = GlobalData.Instance.CameraCanvas.transform.GetChild(0).transform.Find("Btn_Change").GetComponent<Button>();
		Btn_Camera = GlobalData.Instance.CameraCanvas.transform.GetChild(0).transform.Find("Btn_Camera").GetComponent<Button>();
		Btn_Close = GlobalData.Instance.CameraCanvas.transform.GetChild(0).transform.Find("Btn_Close").GetComponent<Button>();
		Btn_Change.onClick.AddListener(delegate
		{
			PlayClickSound();
			if (!(WebCamTexture.devices.Length < 0))
			{
				// index counts 0, 1 and so on up to Length-1, then wraps to 0. Only 0 and 1
				// restart a preview, so with two devices the button alternates between back and
				// front.
				if (index < WebCamTexture.devices.Length - 1)
				{
					index++;
				}
				else
				{
					index = 0;
				}
				if (index == 0)
				{
					StartCoroutine(CallCameraBehind());
				}
				if (index == 1)
				{
					StartCoroutine(CallCameraFront());
				}
			}
		});
		Btn_Camera.onClick.AddListener(delegate
		{
			// Nothing is saved until a preview texture has been assigned to rawImage.
			if (!(rawImage.texture == null))
			{
				if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
				{
					Vector3 position = rawImage.transform.position;
					Debug.Log(position);
					// Captures a 380x380 square centred on the RawImage position, scaled by its
					// parent's scale. At scale 1 and position (640,360) it covers x 450 to 830 and
					// y 170 to 550.
					StartCoroutine(CaptureScreenshot2(new Rect((int)(position.x - 190f * rawImage.transform.parent.localScale.x), (int)(position.y - 190f * rawImage.transform.parent.localScale.y), 380f * rawImage.transform.parent.localScale.x, 380f * rawImage.transform.parent.localScale.y)));
				}
				else if (!(rawImage.texture == null))
				{
					// On other platforms the preview texture is read directly and saved at
					// 400x400.
					SaveRenderTextureToPNG(rawImage.texture, outShader, Application.persistentDataPath + "/Head/", GlobalData.Uid);
					StartOrCloseCamera();
					GlobalData.Instance.gameObject.AddComponent<PhotoUp>();
				}
			}
		});
		Btn_Photo.onClick.AddListener(delegate
		{
			PlayClickSound();
			// The button does nothing on TV.
			if (!IsTv)
			{
				if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
				{
					GlobalData.Instance.gameObject.AddComponent<UploadHead>();
				}
				else if (Application.platform == RuntimePlatform.Android)
				{
					if (GlobalData.isOpenWritePermission)
					{
						if (IsTv)
						{
							HideAllFarme();
						}
						GlobalData.Instance.gameObject.AddComponent<UploadHead>();
					}
					else
					{
						// Without write permission, a request is sent to the Android activity and
						// this press ends there, with no UploadHead added.
						new AndroidJavaClass("com.ixmenix.sz.MainActivity").CallStatic<AndroidJavaObject>("GetInstance").Call("SendWritePremissionsRequest");
					}
				}
				else if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
					AudioManager.AudioManagerDispose();
					GlobalData.Instance.gameObject.AddComponent<UploadHead>();
				}
				else
				{
					GlobalData.popTip.Show("请在移动设备上进行！", PopType.POPTYPE_RIGTH_CLOSE, null, null);
				}
			}
		});
		Btn_Close.onClick.AddListener(delegate
		{
			GlobalData.Instance.CameraCanvas.SetActive(value: false);
			GRoot.inst.touchable = true;
			Dispose(isRemove: false);
		});
	}

	/// <summary>
	/// Stops and releases the preview, hides the canvas and disposes this UI. The main UI
	/// background and frames are restored only when GlobalData.Instance has no SettingView.
	/// </summary>
	public void ExitCamera()
	{
		if (currentWebCam != null)
		{
			currentWebCam.Stop();
			currentWebCam = null;
		}
		GlobalData.Instance.CameraCanvas.SetActive(value: false);
		Dispose(isRemove: false);
		if (GlobalData.Instance.GetComponent<SettingView>() == null)
		{
			GlobalData.Instance.GetComponent<MainUI>().PlayBackGround();
			GlobalData.Instance.GetComponent<MainUI>().ShowAllFarme();
		}
	}

	/// <summary>
	/// Does nothing before a preview exists. A playing preview is stopped, which is how a capture
	/// ends it; a stopped one restarts on the device chosen by index.
	/// </summary>
	public void StartOrCloseCamera()
	{
		if (!(currentWebCam != null))
		{
			return;
		}
		if (currentWebCam.isPlaying)
		{
			currentWebCam.Stop();
			return;
		}
		if (index == 0)
		{
			StartCoroutine(CallCameraBehind());
		}
		if (index == 1)
		{
			StartCoroutine(CallCameraFront());
		}
	}

	public IEnumerator CaptureScreenshot2(Rect rect)
	{
		// ReadPixels copies from the current frame, so it waits until rendering for the frame is
		// complete.
		yield return new WaitForEndOfFrame();
		Texture2D texture2D = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.ARGB32, mipChain: false);
		texture2D.ReadPixels(rect, 0, 0);
		texture2D.Apply();
		Debug.Log(Application.persistentDataPath);
		Debug.Log("截屏了一张图片");
		byte[] bytes = texture2D.EncodeToJPG();
		if (!Directory.Exists(Application.persistentDataPath + "/Head/"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/Head/");
		}
		Stream stream = File.Open(Application.persistentDataPath + "/Head//" + GlobalData.Uid + ".jpg", FileMode.Create);
		new BinaryWriter(stream).Write(bytes);
		stream.Close();
		Object.DestroyImmediate(texture2D);
		StartOrCloseCamera();
		GlobalData.Instance.gameObject.AddComponent<PhotoUp>();
	}

	/// <summary>
	/// Blits the texture through a material made from outputShader into a temporary ARGB32 render
	/// texture. It then saves that texture with the overload below and releases it, returning the
	/// overload's result.
	/// </summary>
	public bool SaveRenderTextureToPNG(Texture inputTex, Shader outputShader, string contents, string pngName)
	{
		RenderTexture temporary = RenderTexture.GetTemporary(inputTex.width, inputTex.height, 0, RenderTextureFormat.ARGB32);
		Debug.Log(outputShader);
		Material material = new Material(outputShader);
		Graphics.Blit(inputTex, temporary, material);
		bool result = SaveRenderTextureToPNG(temporary, contents, pngName);
		RenderTexture.ReleaseTemporary(temporary);
		return result;
	}

	public bool SaveRenderTextureToPNG(RenderTexture rt, string contents, string pngName)
	{
		// ReadPixels reads from RenderTexture.active, so the previous active target is saved here
		// and restored at the end.
		RenderTexture active = RenderTexture.active;
		RenderTexture.active = rt;
		Texture2D texture2D = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, mipChain: false);
		texture2D.ReadPixels(new Rect(0f, 0f, rt.width, rt.height), 0, 0);
		// Resampled to 400x400 whatever the source aspect, then encoded as JPEG and written as
		// pngName plus ".jpg".
		texture2D = ScaleTexture(texture2D, 400, 400);
		byte[] bytes = texture2D.EncodeToJPG();
		if (!Directory.Exists(contents))
		{
			Directory.CreateDirectory(contents);
		}
		Stream stream = File.Open(contents + "/" + pngName + ".jpg", FileMode.Create);
		new BinaryWriter(stream).Write(bytes);
		stream.Close();
		Object.DestroyImmediate(texture2D);
		texture2D = null;
		RenderTexture.active = active;
		return true;
	}

	/// <summary>
	/// Bilinear resample: target pixel (j,i) samples the source at normalized (j/width, i/height).
	/// For a width of 400, j=200 samples u=0.5, the horizontal middle of the source.
	/// </summary>
	private Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
	{
		Texture2D texture2D = new Texture2D(targetWidth, targetHeight, source.format, mipChain: false);
		for (int i = 0; i < texture2D.height; i++)
		{
			for (int j = 0; j < texture2D.width; j++)
			{
				Color pixelBilinear = source.GetPixelBilinear((float)j / (float)texture2D.width, (float)i / (float)texture2D.height);
				texture2D.SetPixel(j, i, pixelBilinear);
			}
		}
		texture2D.Apply();
		return texture2D;
	}

	public IEnumerator CallCameraBehind()
	{
		// Waits for the user's answer to the camera permission request before checking it.
		yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
		if (Application.HasUserAuthorization(UserAuthorization.WebCam) && WebCamTexture.devices.Length == 0)
		{
			//设备没有摄像头：不开预览，界面留给相册和关闭
			yield break;
		}
		else if (Application.HasUserAuthorization(UserAuthorization.WebCam) && WebCamTexture.devices.Length != 0)
		{
			// Any running preview is stopped before it is replaced.
			if (currentWebCam != null)
			{
				currentWebCam.Stop();
			}
			// Asks the first listed device for 800x800 at 60 fps; the device may deliver another
			// size.
			currentWebCam = new WebCamTexture(WebCamTexture.devices[0].name, 800, 800, 60);
			rawImage.texture = currentWebCam;
			currentWebCam.Play();
			if (Application.platform == RuntimePlatform.Android)
			{
				// On Android the image is counter-rotated by the reported videoRotationAngle.
				// Elsewhere a fixed flip is used, (0,180,180) here and (180,0,180) for the front
				// camera.
				rawImage.rectTransform.localEulerAngles = new Vector3(0f, 0f, -currentWebCam.videoRotationAngle);
			}
			else
			{
				rawImage.rectTransform.localEulerAngles = new Vector3(0f, 180f, 180f);
			}
		}
	}

	public IEnumerator CallCameraFront()
	{
		yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
		if (Application.HasUserAuthorization(UserAuthorization.WebCam) && WebCamTexture.devices.Length != 0)
		{
			if (currentWebCam != null)
			{
				currentWebCam.Stop();
			}
			// Uses devices[1], so it needs at least two listed devices.
			currentWebCam = new WebCamTexture(WebCamTexture.devices[1].name, 800, 800, 60);
			rawImage.texture = currentWebCam;
			currentWebCam.Play();
			if (Application.platform == RuntimePlatform.Android)
			{
				rawImage.rectTransform.localEulerAngles = new Vector3(0f, 0f, -currentWebCam.videoRotationAngle);
			}
			else
			{
				rawImage.rectTransform.localEulerAngles = new Vector3(180f, 0f, 180f);
			}
		}
	}

	public override void Update()
	{
	}

	public override void OnDisable()
	{
	}

	/// <summary>
	/// Stops the preview so the camera is released when this component is destroyed.
	/// </summary>
	public override void OnDestroy()
	{
		if (currentWebCam != null)
		{
			currentWebCam.Stop();
		}
	}
}
