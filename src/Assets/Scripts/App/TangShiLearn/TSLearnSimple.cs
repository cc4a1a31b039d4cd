/*
 * Runs a step-by-step reading screen for one poem on a Unity UI canvas, driven by the JSON record
 * in jd. Start queues the poem's audio clips, background picture and one clip per highlighted
 * word, and ShowUI runs once the download finishes: it hides the active FairyGUI views, wires the
 * canvas buttons and shows step 1. The field step then walks from the title (1) through the author
 * (2) to each '$'-separated line of ju1 (3 onward), and OnNextSet and OnLastSet rebuild the text,
 * the word buttons and the audio for each new step. In TV mode Update moves a highlight frame
 * between buttons with the arrow keys and submits the selected one. Going past the last line adds
 * TSLearnStep4, and OnDestroy restores the hidden views and hands control back to the TangShi
 * component.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class TSLearnSimple : FGUI
{
    /// <summary>
    /// Current page: 1 is the title, 2 the author, and k &gt;= 3 is line k-3 of the '$'-split ju1
    /// text; both PlayMp3 and the rebuild code branch on it.
    /// </summary>
    private int step = 1;
    private Text Text_Shi;
    private Text Text_Zi1;
    private Text Text_Zi2;
    private Text Text_Zi3;
    private Text Text_Zi4;
    private Text Text_Zi5;
    private Text Text_Zi6;
    private Button Btn_Listen;
    private Button Btn_Return;
    private Button Btn_Last;
    private Button Btn_Next;
    /// <summary>
    /// Button under the TV highlight frame; Update moves it between buttons and the confirm keys
    /// send a submit event to it.
    /// </summary>
    private Button CurrentChoiceBtn;
    /// <summary>
    /// Highlight frame, shown only by AddTVFarme; Update returns early unless it is assigned and
    /// active, so keyboard navigation works only in TV mode.
    /// </summary>
    private Image Kuang;
    /// <summary>
    /// Public so a caller can supply the record before Start runs, as OnNextSet does for
    /// TSLearnStep4; if it is left null, Start copies it from the TangShi component.
    /// </summary>
    public JsonData jd;
    private GameObject TSCanvas;
    private Image bg;
    private CanvasScaler canvasScaler;
    /// <summary>
    /// FairyGUI root objects that ShowUI found active and hid; SetObjectActive flips them back when
    /// this screen is destroyed.
    /// </summary>
    private List<GameObject> gameObjects = new List<GameObject>();
    /// <summary>
    /// Parallel lists rebuilt for each step: each distinct highlighted character shown on the page,
    /// and the numeric WordId taken from the same '|' index of Peichenzi.
    /// </summary>
    private List<string> pointZi;
    private List<int> pointId;
    /// <summary>
    /// Queues every download the screen needs and defers all UI work to ShowUI, which the loader
    /// calls when the queue completes.
    /// </summary>
    public override void Start()
    {
        if (jd == null) jd = GlobalData.Instance.GetComponent<TangShi>().jd;
        // Blocks FairyGUI input while this screen is up; OnDestroy and the hand-off in OnNextSet
        // set it back to true.
        GRoot.inst.touchable = false;
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "tangshi/mp3/" + jd["Data"]["ZuId"] + "_bt.mp3", jd["Data"]["ZuId"] + "_bt.mp3");
        // The picture is downloaded from ZuId.png but stored under the key ZuId_bt.png, and ShowUI
        // reads it back under that same key.
        loader.AddList(LoadFileType.Images, GlobalData.LibRemote + "tangshi/pic/" + jd["Data"]["ZuId"] + ".png", jd["Data"]["ZuId"] + "_bt.png");
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "tangshi/mp3/" + jd["Data"]["ZuId"] + "_zz.mp3", jd["Data"]["ZuId"] + "_zz.mp3");
        // One clip per '$'-separated line, numbered from 1, so 4 lines queue ZuId_1.mp3 to
        // ZuId_4.mp3; PlayMp3 asks for step-2 at steps 3 and later, which maps step 3 to _1.
        for (int i = 0; i < jd["Data"]["ju1"].ValueAsString().Split('$').Length; i++)
        {
            loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "tangshi/mp3/" + jd["Data"]["ZuId"] + "_" + (i + 1) + ".mp3", jd["Data"]["ZuId"] + "_" + (i + 1) + ".mp3");
        }
        // Each '|' entry of WordId gets a clip keyed "Zi" plus the id, the key OnZiClick rebuilds
        // from the parsed int id.
        for (int i = 0; i < jd["Data"]["WordId"].ValueAsString().Split('|').Length; i++)
        {
            loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "ziciju/zi/mp3/" + jd["Data"]["WordId"].ValueAsString().Split('|')[i] + ".mp3", "Zi" + jd["Data"]["WordId"].ValueAsString().Split('|')[i]);
        }
        loader.StartDownAssetBundle(ShowUI, true);
        canvasScaler = GlobalData.Instance.TSLeranCanvasSimple.GetComponent<CanvasScaler>();
        // Matching the reference resolution to the screen leaves the canvas unscaled, so the next
        // line's manual Panel scale is the only scaling applied.
        canvasScaler.referenceResolution = new Vector2(Screen.width, Screen.height);
        // Stretches a panel laid out for 1280x720 to fill the screen; at 1920x1080 this gives a
        // scale of (1.5, 1.5, 1), and the two axes are scaled separately.
        GlobalData.Instance.TSLeranCanvasSimple.gameObject.transform.Find("Panel").GetComponent<Transform>().localScale = new Vector3((float)Screen.width / 1280, (float)Screen.height / 720, 1);
    }

    /// <summary>
    /// Resets to the title page with plain text and no red highlighting or word buttons rebuilt;
    /// Text_Shi and Btn_Last are assigned only in ShowUI, so it needs that to have run first.
    /// </summary>
    public void Init()
    {
        step = 1;
        Text_Shi.text = jd["Data"]["biaoti"].ValueAsString();
        PlayMp3();
        Btn_Last.gameObject.SetActive(false);
    }
    /// <summary>
    /// Shows the frame and starts the selection on Btn_Next; the frame is not moved here, so it
    /// stays at its layout position until the first arrow key.
    /// </summary>
    private void AddTVFarme()
    {
        Kuang.gameObject.SetActive(true);
        CurrentChoiceBtn = Btn_Next;
    }
    /// <summary>
    /// Download callback: hides the FairyGUI views, binds the canvas controls by child name under
    /// "Panel", then lays out step 1 as the title with its highlighted characters.
    /// </summary>
    void ShowUI()
    {
        int i;
        // Only views active at this moment are recorded, so the later toggle in SetObjectActive
        // turns back on exactly the ones hidden here.
        for (i = 0; i < GRoot.inst.numChildren; i++)
        {
            if (GRoot.inst.GetChildAt(i).displayObject.gameObject.activeSelf)
            {
                gameObjects.Add(GRoot.inst.GetChildAt(i).displayObject.gameObject);
                GRoot.inst.GetChildAt(i).displayObject.gameObject.SetActive(false);
            }
        }
        TSCanvas = GlobalData.Instance.TSLeranCanvasSimple.gameObject;
        TSCanvas.SetActive(true);
        Text_Shi = TSCanvas.transform.Find("Panel").Find("Text_ShiName").GetComponent<Text>();
        Text_Zi1 = TSCanvas.transform.Find("Panel").Find("Btn_Zi1").transform.Find("Text").GetComponent<Text>();
        Text_Zi2 = TSCanvas.transform.Find("Panel").Find("Btn_Zi2").transform.Find("Text").GetComponent<Text>();
        Text_Zi3 = TSCanvas.transform.Find("Panel").Find("Btn_Zi3").transform.Find("Text").GetComponent<Text>();
        Text_Zi4 = TSCanvas.transform.Find("Panel").Find("Btn_Zi4").transform.Find("Text").GetComponent<Text>();
        Text_Zi5 = TSCanvas.transform.Find("Panel").Find("Btn_Zi5").transform.Find("Text").GetComponent<Text>();
        Text_Zi6 = TSCanvas.transform.Find("Panel").Find("Btn_Zi6").transform.Find("Text").GetComponent<Text>();
        Btn_Listen = TSCanvas.transform.Find("Panel").Find("Btn_Listen").GetComponent<Button>();
        Btn_Return = TSCanvas.transform.Find("Panel").Find("Btn_Return").GetComponent<Button>();
        Btn_Last = TSCanvas.transform.Find("Panel").Find("Btn_Last").GetComponent<Button>();
        Btn_Next = TSCanvas.transform.Find("Panel").Find("Btn_Next").GetComponent<Button>();
        bg = TSCanvas.transform.Find("Panel").Find("Bg").GetComponent<Image>();
        Kuang = TSCanvas.transform.Find("Panel").Find("Kuang").GetComponent<Image>();
        // TextureToSprite makes a readable copy of the downloaded texture before it becomes the
        // background sprite.
        bg.sprite = TextureToSprite(loader.GetTextureData(jd["Data"]["ZuId"] + "_bt.png",false));
        // AddListener adds to existing handlers, so each run of ShowUI adds one more handler per
        // button.
        Btn_Listen.onClick.AddListener(OnListenClick);
        Btn_Return.onClick.AddListener(OnReturnClick);
        Btn_Last.onClick.AddListener(OnLastClick);
        Btn_Next.onClick.AddListener(OnNextClick);
        if (step == 1)
        {
            Btn_Last.gameObject.SetActive(false);
        }
        // All six word slots start hidden; the loop further down turns on only as many as there
        // are distinct highlighted characters.
        for (i = 0; i < 6; i++)
        {
            TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (i + 1)).gameObject.SetActive(false);
        }
        Text_Shi.text = "";
        pointZi = new List<string>();
        pointId = new List<int>();
        // Builds the title one character at a time, wrapping any character equal to a '|' entry of
        // Peichenzi in a red rich-text color tag and copying the rest unchanged.
        for (i = 0; i < jd["Data"]["biaoti"].ValueAsString().Length; i++)
        {
            bool isSame = false;
            bool isPointZi = false;
            for (int j = 0; j < jd["Data"]["Peichenzi"].ValueAsString().Split('|').Length; j++)
            {
                // Each entry is compared as a whole string with one character, so only
                // single-character entries can ever match.
                if (jd["Data"]["biaoti"].ValueAsString().ToCharArray()[i].ToString() == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                {
                    Text_Shi.text += "<color=red>" + jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j] + "</color>";
                    isSame = true;
                    // Skips characters already collected, so a character repeated in the title
                    // still gets only one button.
                    for (int z = 0; z < pointZi.Count; z++)
                    {
                        if (pointZi[z] == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                        {
                            isPointZi = true;
                            break;
                        }
                    }
                    if (!isPointZi)
                    {
                        pointZi.Add(jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j]);
                        // The id comes from the same index j in WordId, so the two '|' lists must
                        // line up entry for entry; Int32.Parse throws FormatException on an entry
                        // that is not an integer.
                        pointId.Add(Int32.Parse(jd["Data"]["WordId"].ValueAsString().Split('|')[j]));
                    }
                }
            }
            if (!isSame)
            {
                Text_Shi.text += jd["Data"]["biaoti"].ValueAsString().ToCharArray()[i].ToString();
            }
        }
        int count = 0;
        for (i = 0; i < pointZi.Count; i++)
        {
            count++;
            int id = pointId[i];
            // Slots are filled right-aligned: with 2 distinct characters, count runs 1 and 2,
            // giving Btn_Zi5 and Btn_Zi6; old listeners are removed first so a slot only plays the
            // word now shown on it.
            TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).GetComponent<Button>().onClick.RemoveAllListeners();
            // id is a fresh local for each pass, so each delegate captures its own value rather
            // than the last one.
            TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).GetComponent<Button>().onClick.AddListener(delegate { OnZiClick(id); });
            TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).gameObject.SetActive(true);
            TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).transform.Find("Text").GetComponent<Text>().text = pointZi[i];
        }
        PlayMp3();
        if (IsTv)
        {
            AddTVFarme();
        }
    }
    /// <summary>
    /// Keyboard and remote navigation for TV mode over a fixed map of the buttons; each branch
    /// updates CurrentChoiceBtn and copies its local position onto the frame.
    /// </summary>
    public override void Update()
    {
        if (Kuang == null)
        {
            return;
        }
        if (!Kuang.gameObject.activeSelf)
        {
            return;
        }
        // Up: from Btn_Next to the rightmost word slot when it is shown (otherwise it stays on
        // Next), and from Btn_Last or Btn_Listen to Btn_Return.
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            if (CurrentChoiceBtn.name == "Btn_Next")
            {
                if (TSCanvas.transform.Find("Panel").Find("Btn_Zi6").gameObject.activeSelf)
                {
                    CurrentChoiceBtn = TSCanvas.transform.Find("Panel").Find("Btn_Zi6").GetComponent<Button>();
                }
                Kuang.GetComponent<RectTransform>().localPosition = CurrentChoiceBtn.GetComponent<RectTransform>().localPosition;
                return;
            }
            if (CurrentChoiceBtn.name == "Btn_Last")
            {
                CurrentChoiceBtn = TSCanvas.transform.Find("Panel").Find("Btn_Return").GetComponent<Button>();
                Kuang.GetComponent<RectTransform>().localPosition = CurrentChoiceBtn.GetComponent<RectTransform>().localPosition;
                return;
            }
            if (CurrentChoiceBtn.name == "Btn_Listen")
            {
                CurrentChoiceBtn = TSCanvas.transform.Find("Panel").Find("Btn_Return").GetComponent<Button>();
                Kuang.GetComponent<RectTransform>().localPosition = CurrentChoiceBtn.GetComponent<RectTransform>().localPosition;
                return;
            }
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            // Down: any word slot goes to Btn_Next; the "Btn_Zi" prefix test works because the
            // other button names are at least six characters long.
            if (CurrentChoiceBtn.name.Substring(0, 6) == "Btn_Zi")
            {
                CurrentChoiceBtn = TSCanvas.transform.Find("Panel").Find("Btn_Next").GetComponent<Button>();
                Kuang.GetComponent<RectTransform>().localPosition = CurrentChoiceBtn.GetComponent<RectTransform>().localPosition;
                return;
            }
            // From Return, Down goes to Btn_Last when it is visible (step 2 onward) and to
            // Btn_Listen on step 1, where Last is hidden.
            if (CurrentChoiceBtn.name == "Btn_Return")
            {
                if (TSCanvas.transform.Find("Panel").Find("Btn_Last").gameObject.activeSelf)
                {
                    CurrentChoiceBtn = TSCanvas.transform.Find("Panel").Find("Btn_Last").GetComponent<Button>();
                    Kuang.GetComponent<RectTransform>().localPosition = CurrentChoiceBtn.GetComponent<RectTransform>().localPosition;
                    return;
                }
                CurrentChoiceBtn = TSCanvas.transform.Find("Panel").Find("Btn_Listen").GetComponent<Button>();
                Kuang.GetComponent<RectTransform>().localPosition = CurrentChoiceBtn.GetComponent<RectTransform>().localPosition;
                return;
            }
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            // Left: Next goes to Listen, Listen to Last only when Last is visible, and a word slot
            // to its left neighbour or else to Return.
            if (CurrentChoiceBtn.name == "Btn_Next")
            {
                CurrentChoiceBtn = TSCanvas.transform.Find("Panel").Find("Btn_Listen").GetComponent<Button>();
                Kuang.GetComponent<RectTransform>().localPosition = CurrentChoiceBtn.GetComponent<RectTransform>().localPosition;
                return;
            }
            if (CurrentChoiceBtn.name == "Btn_Listen")
            {
                if (TSCanvas.transform.Find("Panel").Find("Btn_Last").gameObject.activeSelf)
                {
                    CurrentChoiceBtn = TSCanvas.transform.Find("Panel").Find("Btn_Last").GetComponent<Button>();
                    Kuang.GetComponent<RectTransform>().localPosition = CurrentChoiceBtn.GetComponent<RectTransform>().localPosition;
                }
                return;
            }
            if (CurrentChoiceBtn.name.Substring(0, 6) == "Btn_Zi")
            {
                // The slot number is the single digit after "Btn_Zi", for example 4 for Btn_Zi4.
                int i = int.Parse(CurrentChoiceBtn.name.Substring(6, 1));
                if (i >= 1)
                {
                    // Because filled slots are right-aligned, reaching an inactive left neighbour
                    // means this is the leftmost word, so the frame leaves the row for Btn_Return.
                    if (i > 1 && TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (i - 1)).gameObject.activeSelf)
                    {
                        CurrentChoiceBtn = TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (i - 1)).GetComponent<Button>();
                        Kuang.GetComponent<RectTransform>().localPosition = CurrentChoiceBtn.GetComponent<RectTransform>().localPosition;
                    }
                    else
                    {
                        CurrentChoiceBtn = TSCanvas.transform.Find("Panel").Find("Btn_Return").GetComponent<Button>();
                        Kuang.GetComponent<RectTransform>().localPosition = CurrentChoiceBtn.GetComponent<RectTransform>().localPosition;
                    }
                    return;
                }
            }
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            // Right: Last goes to Listen, Listen to Next, Return to the leftmost word slot, and a
            // word slot to the next one on its right.
            if (CurrentChoiceBtn.name == "Btn_Last")
            {
                CurrentChoiceBtn = TSCanvas.transform.Find("Panel").Find("Btn_Listen").GetComponent<Button>();
                Kuang.GetComponent<RectTransform>().localPosition = CurrentChoiceBtn.GetComponent<RectTransform>().localPosition;
                return;
            }
            if (CurrentChoiceBtn.name == "Btn_Listen")
            {
                CurrentChoiceBtn = TSCanvas.transform.Find("Panel").Find("Btn_Next").GetComponent<Button>();
                Kuang.GetComponent<RectTransform>().localPosition = CurrentChoiceBtn.GetComponent<RectTransform>().localPosition;
                return;
            }
            if (CurrentChoiceBtn.name == "Btn_Return")
            {
                // Scans slots 1 to 6 and takes the first active one, which is the leftmost word
                // given the right-aligned fill; with no words shown the selection stays on Return.
                for (int i = 0; i < 6; i++)
                {
                    if (TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (i + 1)).gameObject.activeSelf)
                    {
                        CurrentChoiceBtn = TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (i + 1)).GetComponent<Button>();
                        Kuang.GetComponent<RectTransform>().localPosition = CurrentChoiceBtn.GetComponent<RectTransform>().localPosition;
                        return;
                    }
                }
            }
            if (CurrentChoiceBtn.name.Substring(0, 6) == "Btn_Zi")
            {
                int i = int.Parse(CurrentChoiceBtn.name.Substring(6, 1));
                // Slot 6 has no right neighbour, and an inactive neighbour also leaves the
                // selection where it is.
                if (i <= 5)
                {
                    if (TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (i + 1)).gameObject.activeSelf)
                    {
                        CurrentChoiceBtn = TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (i + 1)).GetComponent<Button>();
                        Kuang.GetComponent<RectTransform>().localPosition = CurrentChoiceBtn.GetComponent<RectTransform>().localPosition;
                    }
                    return;
                }
            }
        }
        else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown((KeyCode)10) || Input.GetKeyDown(KeyCode.None) || Input.GetKeyDown(KeyCode.JoystickButton0))
        {
            // Any of the listed confirm keys fires a submit event on the selected button, which a
            // UI Button answers by invoking its onClick, the same handler a pointer click runs.
            var data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            UnityEngine.EventSystems.ExecuteEvents.Execute(CurrentChoiceBtn.gameObject, data, UnityEngine.EventSystems.ExecuteEvents.submitHandler);
        }
    }
    /// <summary>
    /// Plays the clip for one highlighted word, identified by its WordId.
    /// </summary>
    private void OnZiClick(int id)
    {
        Debug.Log(id);
        // Clicks are ignored while the effect source is still playing, so a word clip or page clip
        // is never cut off partway.
        if (AudioManager._AudioSource_AudioEffectB.isPlaying)
        {
            return;
        }
        // The queue is cleared first so the word clip plays on its own instead of after anything
        // still queued.
        AudioManager.AudioManagerDispose();
        AudioManager.AddAudioEffectBAudio(loader.GetAudio("Zi" + id), 0f);
        AudioManager.Play_AudioEffectBDic();
    }
    private void OnListenClick()
    {
        PlayMp3();
    }
    /// <summary>
    /// Leaves the screen through the base class's Dispose with false.
    /// </summary>
    private void OnReturnClick()
    {
        Dispose(false);
    }
    private void OnLastClick()
    {
        OnLastSet();
    }
    /// <summary>
    /// Flips each recorded view's active state rather than setting it, so the views hidden in
    /// ShowUI come back on once; a second call would hide them again.
    /// </summary>
    public void SetObjectActive()
    {
        for (int i = 0; i < gameObjects.Count; i++)
        {
            if (gameObjects[i].activeSelf)
            {
                gameObjects[i].SetActive(false);
            }
            else
            {
                gameObjects[i].SetActive(true);
            }
        }
    }
    /// <summary>
    /// Steps back one page and rebuilds it with the same highlighting and word-slot logic as ShowUI
    /// and OnNextSet, then plays that page's audio.
    /// </summary>
    private void OnLastSet()
    {
        PlayClickSound();
        // Btn_Last is hidden on step 1, so through the on-screen controls this starts from step 2
        // or later and ends at 1 or more.
        step--;
        if (step == 1)
        {
            Text_Shi.text = "";
            Btn_Last.gameObject.SetActive(false);
            // Btn_Last is hidden on step 1, so the TV frame is moved to Btn_Listen instead of
            // staying on a hidden button.
            CurrentChoiceBtn = TSCanvas.transform.Find("Panel").Find("Btn_Listen").GetComponent<Button>();
            Kuang.GetComponent<RectTransform>().localPosition = CurrentChoiceBtn.GetComponent<RectTransform>().localPosition;
            // Hides slots 6, 5, 4 … one per Peichenzi entry; the shown slots are right-aligned and
            // never outnumber the entries, so this covers every slot the previous page turned on.
            for (int j = 0; j < jd["Data"]["Peichenzi"].ValueAsString().Split('|').Length; j++)
            {
                TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - j)).gameObject.SetActive(false);
            }
            pointZi = new List<string>();
            pointId = new List<int>();
            for (int i = 0; i < jd["Data"]["biaoti"].ValueAsString().Length; i++)
            {
                bool isSame = false;
                bool isPointZi = false;
                for (int j = 0; j < jd["Data"]["Peichenzi"].ValueAsString().Split('|').Length; j++)
                {
                    if (jd["Data"]["biaoti"].ValueAsString().ToCharArray()[i].ToString() == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                    {
                        Text_Shi.text += "<color=red>" + jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j] + "</color>";
                        isSame = true;
                        for (int z = 0; z < pointZi.Count; z++)
                        {
                            if (pointZi[z] == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                            {
                                isPointZi = true;
                                break;
                            }
                        }
                        if (!isPointZi)
                        {
                            pointZi.Add(jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j]);
                            pointId.Add(Int32.Parse(jd["Data"]["WordId"].ValueAsString().Split('|')[j]));
                        }
                    }
                }
                if (!isSame)
                {
                    Text_Shi.text += jd["Data"]["biaoti"].ValueAsString().ToCharArray()[i].ToString();
                }
            }
            int count = 0;
            for (int i = 0; i < pointZi.Count; i++)
            {
                count++;
                int id = pointId[i];
                TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).GetComponent<Button>().onClick.RemoveAllListeners();
                TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).GetComponent<Button>().onClick.AddListener(delegate { OnZiClick(id); });
                TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).gameObject.SetActive(true);
                TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).transform.Find("Text").GetComponent<Text>().text = pointZi[i];
            }
        }
        else if (step == 2)
        {
            // Step 2 rebuilds the author line from zuozhe with the same matching rules as the
            // title.
            Text_Shi.text = "";
            for (int j = 0; j < jd["Data"]["Peichenzi"].ValueAsString().Split('|').Length; j++)
            {
                TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - j)).gameObject.SetActive(false);
            }
            pointZi = new List<string>();
            pointId = new List<int>();
            for (int i = 0; i < jd["Data"]["zuozhe"].ValueAsString().Length; i++)
            {
                bool isSame = false;
                bool isPointZi = false;
                for (int j = 0; j < jd["Data"]["Peichenzi"].ValueAsString().Split('|').Length; j++)
                {
                    if (jd["Data"]["zuozhe"].ValueAsString().ToCharArray()[i].ToString() == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                    {
                        Text_Shi.text += "<color=red>" + jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j] + "</color>";
                        isSame = true;
                        for (int z = 0; z < pointZi.Count; z++)
                        {
                            if (pointZi[z] == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                            {
                                isPointZi = true;
                                break;
                            }
                        }
                        if (!isPointZi)
                        {
                            pointZi.Add(jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j]);
                            pointId.Add(Int32.Parse(jd["Data"]["WordId"].ValueAsString().Split('|')[j]));
                        }
                    }
                }
                if (!isSame)
                {
                    Text_Shi.text += jd["Data"]["zuozhe"].ValueAsString().ToCharArray()[i].ToString();
                }
            }
            int count = 0;
            for (int i = 0; i < pointZi.Count; i++)
            {
                count++;
                int id = pointId[i];
                TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).GetComponent<Button>().onClick.RemoveAllListeners();
                TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).GetComponent<Button>().onClick.AddListener(delegate { OnZiClick(id); });
                TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).gameObject.SetActive(true);
                TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).transform.Find("Text").GetComponent<Text>().text = pointZi[i];
            }
        }
        else if (step >= 3)
        {
            Text_Shi.text = "";
            for (int j = 0; j < jd["Data"]["Peichenzi"].ValueAsString().Split('|').Length; j++)
            {
                TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - j)).gameObject.SetActive(false);
            }
            pointZi = new List<string>();
            pointId = new List<int>();
            // Page k shows line k-3 of ju1, so step 3 is the first line and step 5 the third.
            for (int i = 0; i < jd["Data"]["ju1"].ValueAsString().Split('$')[step - 3].Length; i++)
            {
                bool isSame = false;
                bool isPointZi = false;
                for (int j = 0; j < jd["Data"]["Peichenzi"].ValueAsString().Split('|').Length; j++)
                {
                    if (jd["Data"]["ju1"].ValueAsString().Split('$')[step - 3].ToCharArray()[i].ToString() == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                    {
                        Text_Shi.text += "<color=red>" + jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j] + "</color>";
                        isSame = true;
                        for (int z = 0; z < pointZi.Count; z++)
                        {
                            if (pointZi[z] == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                            {
                                isPointZi = true;
                                break;
                            }
                        }
                        if (!isPointZi)
                        {
                            pointZi.Add(jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j]);
                            pointId.Add(Int32.Parse(jd["Data"]["WordId"].ValueAsString().Split('|')[j]));
                        }
                    }
                }
                if (!isSame)
                {
                    Text_Shi.text += jd["Data"]["ju1"].ValueAsString().Split('$')[step - 3].ToCharArray()[i].ToString();
                }
            }
            int count = 0;
            for (int i = 0; i < pointZi.Count; i++)
            {
                count++;
                int id = pointId[i];
                TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).GetComponent<Button>().onClick.RemoveAllListeners();
                TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).GetComponent<Button>().onClick.AddListener(delegate { OnZiClick(id); });
                TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).gameObject.SetActive(true);
                TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).transform.Find("Text").GetComponent<Text>().text = pointZi[i];
            }
        }
        // Plays the clip for the page just built, after the rebuild so the audio matches the text
        // on screen.
        PlayMp3();
    }
    private void OnNextClick()
    {
        OnNextSet();
    }
    /// <summary>
    /// Advances one page, or finishes the poem when the step passes the last line.
    /// </summary>
    private void OnNextSet()
    {
        PlayClickSound();
        step++;
        // With n lines the pages run 1 to n+2; reaching n+3 (for example 7 with 4 lines) leaves
        // this screen.
        if (step > jd["Data"]["ju1"].ValueAsString().Split('$').Length + 2)
        {

            GRoot.inst.touchable = true;
            AudioManager.AudioManagerDispose();
            // Hands the same record to TSLearnStep4 on the shared GlobalData object; this
            // component stays attached with its canvas hidden.
            GlobalData.Instance.gameObject.AddComponent<TSLearnStep4>().jd = jd;
            TSCanvas.gameObject.SetActive(false);
            AudioManager.AudioManagerDispose();
            GRoot.inst.touchable = true;
        }
        else
        {
            if (step == 2)
            {
                // Step 2 is the first page with a way back, so Btn_Last appears here and is hidden
                // again when OnLastSet returns to step 1.
                Btn_Last.gameObject.SetActive(true);
                Text_Shi.text = "";
                // Clears the previous page's word slots with the same right-to-left hiding used in
                // OnLastSet before filling the new ones.
                for (int j = 0; j < jd["Data"]["Peichenzi"].ValueAsString().Split('|').Length; j++)
                {
                    TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - j)).gameObject.SetActive(false);
                }
                pointZi = new List<string>();
                pointId = new List<int>();
                for (int i = 0; i < jd["Data"]["zuozhe"].ValueAsString().Length; i++)
                {
                    bool isSame = false;
                    bool isPointZi = false;
                    for (int j = 0; j < jd["Data"]["Peichenzi"].ValueAsString().Split('|').Length; j++)
                    {
                        if (jd["Data"]["zuozhe"].ValueAsString().ToCharArray()[i].ToString() == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                        {
                            Text_Shi.text += "<color=red>" + jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j] + "</color>";
                            isSame = true;
                            for (int z = 0; z < pointZi.Count; z++)
                            {
                                if (pointZi[z] == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                                {
                                    isPointZi = true;
                                    break;
                                }
                            }
                            if (!isPointZi)
                            {
                                pointZi.Add(jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j]);
                                pointId.Add(Int32.Parse(jd["Data"]["WordId"].ValueAsString().Split('|')[j]));
                            }
                        }
                    }
                    if (!isSame)
                    {
                        Text_Shi.text += jd["Data"]["zuozhe"].ValueAsString().ToCharArray()[i].ToString();
                    }
                }
                int count = 0;
                for (int i = 0; i < pointZi.Count; i++)
                {
                    count++;
                    int id = pointId[i];
                    TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).GetComponent<Button>().onClick.RemoveAllListeners();
                    TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).GetComponent<Button>().onClick.AddListener(delegate { OnZiClick(id); });
                    TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).gameObject.SetActive(true);
                    TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).transform.Find("Text").GetComponent<Text>().text = pointZi[i];
                }
            }
            else if (step >= 3)
            {
                Text_Shi.text = "";
                for (int j = 0; j < jd["Data"]["Peichenzi"].ValueAsString().Split('|').Length; j++)
                {
                    TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - j)).gameObject.SetActive(false);
                }
                pointZi = new List<string>();
                pointId = new List<int>();
                // Uses the line index step-3; the bound check above keeps it within the '$'-split
                // ju1 entries.
                for (int i = 0; i < jd["Data"]["ju1"].ValueAsString().Split('$')[step - 3].Length; i++)
                {
                    bool isSame = false;
                    bool isPointZi = false;
                    for (int j = 0; j < jd["Data"]["Peichenzi"].ValueAsString().Split('|').Length; j++)
                    {
                        if (jd["Data"]["ju1"].ValueAsString().Split('$')[step - 3].ToCharArray()[i].ToString() == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                        {
                            Text_Shi.text += "<color=red>" + jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j] + "</color>";
                            isSame = true;
                            for (int z = 0; z < pointZi.Count; z++)
                            {
                                if (pointZi[z] == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                                {
                                    isPointZi = true;
                                    break;
                                }
                            }
                            if (!isPointZi)
                            {
                                pointZi.Add(jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j]);
                                pointId.Add(Int32.Parse(jd["Data"]["WordId"].ValueAsString().Split('|')[j]));
                            }
                        }
                    }
                    if (!isSame)
                    {
                        Text_Shi.text += jd["Data"]["ju1"].ValueAsString().Split('$')[step - 3].ToCharArray()[i].ToString();
                    }
                }
                int count = 0;
                for (int i = 0; i < pointZi.Count; i++)
                {
                    count++;
                    int id = pointId[i];
                    TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).GetComponent<Button>().onClick.RemoveAllListeners();
                    TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).GetComponent<Button>().onClick.AddListener(delegate { OnZiClick(id); });
                    TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).gameObject.SetActive(true);
                    TSCanvas.transform.Find("Panel").Find("Btn_Zi" + (6 - pointZi.Count + count)).transform.Find("Text").GetComponent<Text>().text = pointZi[i];
                }
            }
            // Runs only when a page was rebuilt; the finishing branch clears audio instead of
            // playing.
            PlayMp3();
        }

    }
    /// <summary>
    /// Clears the audio queue, then queues the clip that matches the current page: the _bt clip for
    /// the title, _zz for the author, and the numbered line clip from step 3.
    /// </summary>
    private void PlayMp3()
    {
        AudioManager.AudioManagerDispose();
        if (step == 1)
        {
            AudioManager.AddAudioEffectBAudio(loader.GetAudio(jd["Data"]["ZuId"] + "_bt.mp3"), 0f);

        }
        else if (step == 2)
        {
            AudioManager.AddAudioEffectBAudio(loader.GetAudio(jd["Data"]["ZuId"] + "_zz.mp3"), 0f);

        }
        else if (step >= 3)
        {
            // Line clips are numbered from 1, so step 3 plays ZuId_1.mp3 and step 5 plays
            // ZuId_3.mp3, matching the names queued in Start.
            AudioManager.AddAudioEffectBAudio(loader.GetAudio(jd["Data"]["ZuId"] + "_" + (step - 2) + ".mp3"), 0f);
        }
        AudioManager.Play_AudioEffectBDic();
    }
    /// <summary>
    /// Copies any texture into a new ARGB32 Texture2D through the GPU and wraps the copy in a
    /// full-size sprite.
    /// </summary>
    private Sprite TextureToSprite(Texture texture)
    {
        Texture2D tex = new Texture2D(texture.width, texture.height, TextureFormat.ARGB32, false);
        RenderTexture previous = RenderTexture.active;
        // The blit draws the source into a temporary render texture so its pixels can be read back
        // whatever the source's own format or readability.
        RenderTexture renderTex = RenderTexture.GetTemporary(texture.width, texture.height, 32);
        Graphics.Blit(texture, renderTex);
        // ReadPixels reads from the active render texture, so it has to be set before the read.
        RenderTexture.active = renderTex;
        tex.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
        tex.Apply();
        // The pivot Vector2.zero puts the sprite's origin at its bottom-left corner.
        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
    }

    /// <summary>
    /// An empty override with no base call, so the base class's OnDisable does not run for this
    /// screen.
    /// </summary>
    public override void OnDisable()
    {
    }
    /// <summary>
    /// Tears the screen down and gives control back to the TangShi component; TSCanvas is assigned
    /// only in ShowUI, so this depends on the download callback having run.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        GRoot.inst.touchable = true;
        TSCanvas.gameObject.SetActive(false);
        // Turns the FairyGUI views hidden in ShowUI back on after the canvas is hidden.
        SetObjectActive();
        TangShi tangShi = GlobalData.Instance.GetComponent<TangShi>();
        // The coroutine runs on the TangShi component, so it keeps going after this component is
        // destroyed.
        tangShi.StartCoroutine(tangShi.TangShiLingDu());
        tangShi.ShowAllFarme();
    }
}
