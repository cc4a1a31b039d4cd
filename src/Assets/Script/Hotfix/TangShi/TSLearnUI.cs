/*
 * Walks through one JSON record in numbered steps and, for each step, shows its text with some
 * characters picked out and plays its audio. Step 1 is the biaoti field, step 2 is zuozhe, and
 * each later step is one '$'-separated segment of ju1. Start queues every audio clip, the picture
 * and the UI package on the shared loader. ShowUI binds the widgets once those are ready and
 * renders the current step. After that, OnClick moves the shared step counter and rebuilds
 * Text_ShiName and List_Zi, and PlayMp3 picks the clip that matches step. Going past the last
 * segment hands jd to TSLearnStep4, and OnDestroy gives control back to the TangShi component.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using FairyGUI;

public class TSLearnUI:FGUI
{
	/// <summary>
	/// Must be set before Start runs, because Start builds every download key from
	/// jd["Data"]["ZuId"]. The fields read are ZuId, biaoti, zuozhe, ju1 (split on '$'), and
	/// Peichenzi and WordId (both split on '|' and read as parallel lists).
	/// </summary>
	public JsonData jd;
    #region 属性
    GTextField Text_ShiName;
    GButton Btn_Last;
    GList List_Zi;
    GList List_Story;
    #endregion
    /// <summary>
    /// Step 1 shows biaoti, step 2 shows zuozhe, and step n of 3 or more shows ju1 segment n-3. For
    /// example, a ju1 with 4 segments uses steps 1 to 6. ShowUI, OnClick and PlayMp3 all read this
    /// counter.
    /// </summary>
    int step = 1;

    public override void Awake()
    {
    }
    /// <summary>
    /// Uses Text_ShiName and Btn_Last, which are assigned only in ShowUI, so call this only after
    /// ShowUI has run. It sets the title as plain text with no red markup and does not rebuild
    /// List_Zi.
    /// </summary>
    public void Init()
    {
        step = 1;
        Text_ShiName.text = jd["Data"]["biaoti"].ValueAsString();
        PlayMp3();
        Btn_Last.visible = false;
    }
    public override void Start()
    {
        // The first argument is the URL and the last is the key that GetAudio or GetTextureData
        // looks the file up by later.
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "tangshi/mp3/" + jd["Data"]["ZuId"] + "_bt.mp3", jd["Data"]["ZuId"] + "_bt.mp3");
        // The picture is stored under the key ZuId_bt.png, not ZuId.png, and ShowUI reads it back
        // under that key.
        loader.AddList(LoadFileType.Images, GlobalData.LibRemote + "tangshi/pic/" + jd["Data"]["ZuId"] + ".png", jd["Data"]["ZuId"] + "_bt.png");
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "tangshi/mp3/" + jd["Data"]["ZuId"] + "_zz.mp3", jd["Data"]["ZuId"] + "_zz.mp3");
        // Queues one clip per ju1 segment, numbered from 1, which matches the step-2 numbering in
        // PlayMp3. For example, 3 segments queue ZuId_1 to ZuId_3.
        for (int i = 0; i < jd["Data"]["ju1"].ValueAsString().Split('$').Length; i++)
        {
            loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "tangshi/mp3/" + jd["Data"]["ZuId"] + "_" + (i+1) + ".mp3", jd["Data"]["ZuId"] + "_" + (i + 1) + ".mp3");
        }
        // Each WordId entry gets a clip stored under "Zi" plus the entry's text, and OnZiClick
        // looks that key up.
        for (int i = 0; i < jd["Data"]["WordId"].ValueAsString().Split('|').Length; i++)
        {
            loader.AddList(LoadFileType.Audio,GlobalData.LibRemote + "ziciju/zi/mp3/" + jd["Data"]["WordId"].ValueAsString().Split('|')[i] + ".mp3", "Zi"+jd["Data"]["WordId"].ValueAsString().Split('|')[i]);
        }
        // On web the UI package arrives in the same loader batch and must be added to UIPackage
        // before ShowUI creates the screen. Otherwise the package is added from local resources,
        // and ShowUI runs once the queued files finish.
        if(IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "tslearnui.unity3d", "");
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "tslearnui.unity3d"));
                ShowUI();
            });
        }
        else
        {
            AddGuiResByLocal("tslearnui");
            loader.StartDownAssetBundle(ShowUI);
        }
    }
    /// <summary>
    /// Runs once, after every queued file is available. It creates the screen, wires all four
    /// buttons to OnClick, fills the picture list, renders step 1 and starts that step's audio.
    /// </summary>
    void ShowUI()
    {
        AddGuiToScreen("TSLearnUI", "TSLearnUI");
        Text_ShiName = contentPane.GetChild("Text_ShiName").asTextField;

        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Listen").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Next").onClick.Add(OnClick);
        Btn_Last = contentPane.GetChild("Btn_Last").asButton;
        Btn_Last.onClick.Add(OnClick);
        List_Zi = contentPane.GetChild("List_Zi").asList;
        List_Story = contentPane.GetChild("List_Story").asList;
        // List_Story always ends up with exactly one full-screen item, and OnDestroy later
        // disposes that item's loader as child 0.
        List_Story.RemoveChildrenToPool();
        GComponent item = List_Story.AddItemFromPool().asCom;
        item.width = contentPane.width;
        item.height = contentPane.height;
        item.GetChild("Loader_Story").asLoader.texture = new NTexture((Texture2D)loader.GetTextureData(jd["Data"]["ZuId"] + "_bt.png"));

        pointZi = new List<string>();
        pointId = new List<int>();
        if (step == 1)
        {
            Text_ShiName.text = "";
            Btn_Last.visible = false;
            List_Zi.RemoveChildrenToPool();
            pointZi = new List<string>();
            pointId = new List<int>();
            // For each character of biaoti, the loop compares it with every Peichenzi entry. A
            // match is written wrapped in red color markup and any other character is written as
            // is. Only the first occurrence of each entry goes into pointZi, paired with the
            // WordId at the same index j. For example, biaoti "ABCB" with Peichenzi "B|C" and
            // WordId "5|9" gives pointZi [B, C] and pointId [5, 9]. An entry longer than one
            // character never matches.
            for(int i= 0;i< jd["Data"]["biaoti"].ValueAsString().Length;i++)
            {
                bool isAdd = false;
                bool isHave = false;
                for (int j = 0; j < jd["Data"]["Peichenzi"].ValueAsString().Split('|').Length; j++)
                {
                    if (jd["Data"]["biaoti"].ValueAsString().ToCharArray()[i].ToString()== jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                    {
                        Text_ShiName.text += "[color=#FF0000]" + jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j] + "[/color]";
                        isAdd = true;
                        for (int k = 0; k < pointZi.Count; k++)
                        {
                            if(pointZi[k]== jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                            {
                                isHave = true;
                                break;
                            }
                        }
                        if(!isHave)
                        {
                            pointZi.Add(jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j]);
                            // WordId needs at least as many entries as Peichenzi, and each one
                            // must parse as an int, or this throws.
                            pointId.Add(int.Parse(jd["Data"]["WordId"].ValueAsString().Split('|')[j]));
                        }
                    }
                }
                if (!isAdd)
                {
                    Text_ShiName.text += jd["Data"]["biaoti"].ValueAsString().ToCharArray()[i].ToString();
                   
                }
            }
        }
       
        int addCount = 0;
        // Items are added in reverse order, so pointZi [B, C] is shown as C then B. The id is
        // copied into a local inside the loop so that each click handler captures its own value.
        List_Zi.RemoveChildrenToPool();
        for (int i = 0; i < pointZi.Count; i++)
        {
            addCount++;
            GComponent item2 = List_Zi.AddItemFromPool().asCom;
            int id = pointId[pointZi.Count - 1 - i];
            item2.onClick.Set(()=> {
                OnZiClick(id);
            });
            item2.GetChild("Text_Zi").asTextField.text = pointZi[pointZi.Count - 1 - i];
        }
        // Invoke finds the method by name, so this string has to match AddTVFarme exactly. The
        // frames are added 0.1 s later rather than straight away.
        Invoke("AddTVFarme", 0.1F);
        PlayMp3();
    }
    /// <summary>
    /// Clears every registered frame, then registers the four buttons again with AddFarme. OnClick
    /// calls this after each step change.
    /// </summary>
    void AddTVFarme()
    {
        RemoveAllFarme();
        AddFarme(contentPane.GetChild("Btn_Next"), false, 0, 0);
        AddFarme(contentPane.GetChild("Btn_Return"), false, 0, 0);
        AddFarme(contentPane.GetChild("Btn_Listen"), false, 0, 0);
        AddFarme(contentPane.GetChild("Btn_Last"), false, 0, 0);
    }
    /// <summary>
    /// A tap is ignored while AudioEffectB is playing. Otherwise the character's clip is queued and
    /// played. The key is rebuilt from the parsed int, so it matches the key from Start only if the
    /// WordId text is in plain int form, for example "12" but not "012".
    /// </summary>
    void OnZiClick(int id)
    {
        Debug.Log(id);
        if (AudioManager._AudioSource_AudioEffectB.isPlaying)
        {
            return;
        }
        AudioManager.AudioManagerDispose();
        AudioManager.AddAudioEffectBAudio(loader.GetAudio("Zi" + id), 0, null);
        AudioManager.Play_AudioEffectBDic(null);
    }



    /// <summary>
    /// Dispatches on the name of the clicked object. Last and Next repeat the rendering loop from
    /// ShowUI for whichever field the new step shows, then refresh the frames and play the audio.
    /// </summary>
    void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        switch (name)
        {
            case "Btn_Return":
                Dispose(false);
                break;
            case "Btn_Listen":
                PlayMp3();
                break;
            // Btn_Last is hidden at step 1, which is what keeps step at 1 or above.
            case "Btn_Last":
                step--;
                if (step == 1)
                {
                    // Back at step 1 the title is rendered again and Btn_Last is hidden.
                    Text_ShiName.text = "";
                    Btn_Last.visible = false;
                    List_Zi.RemoveChildrenToPool();
                    pointZi = new List<string>();
                    pointId = new List<int>();
                    for (int i = 0; i < jd["Data"]["biaoti"].ValueAsString().Length; i++)
                    {
                        bool isAdd = false;
                        bool isHave = false;

                        for (int j = 0; j < jd["Data"]["Peichenzi"].ValueAsString().Split('|').Length; j++)
                        {
                            if (jd["Data"]["biaoti"].ValueAsString().ToCharArray()[i].ToString() == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                            {
                                Text_ShiName.text += "[color=#FF0000]" + jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j] + "[/color]";
                                isAdd = true;
                                for (int k = 0; k < pointZi.Count; k++)
                                {
                                    if (pointZi[k] == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                                    {
                                        isHave = true;
                                        break;
                                    }
                                }
                                if(!isHave)
                                {
                                    pointZi.Add(jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j]);
                                    pointId.Add(int.Parse(jd["Data"]["WordId"].ValueAsString().Split('|')[j]));
                                }
                            }
                        }
                        if (!isAdd)
                        {
                            Text_ShiName.text += jd["Data"]["biaoti"].ValueAsString().ToCharArray()[i].ToString();
                        }
                    }
                    int addCount = 0;
                    for (int i = 0; i < pointZi.Count; i++)
                    {
                        addCount++;
                        GComponent item2 = List_Zi.AddItemFromPool().asCom;
                        int id = pointId[pointZi.Count - 1 - i];
                        item2.onClick.Set(() => {
                            OnZiClick(id);
                        });
                        item2.GetChild("Text_Zi").asTextField.text = pointZi[pointZi.Count - 1 - i];
                    }
                }
                else if (step == 2)
                {
                    // At step 2 the same highlighting runs over zuozhe, and Btn_Last stays
                    // visible.
                    Text_ShiName.text = "";
                    List_Zi.RemoveChildrenToPool();
                    pointZi = new List<string>();
                    pointId = new List<int>();
                    for (int i = 0; i < jd["Data"]["zuozhe"].ValueAsString().Length; i++)
                    {
                        bool isAdd = false;
                        bool isHave = false;

                        for (int j = 0; j < jd["Data"]["Peichenzi"].ValueAsString().Split('|').Length; j++)
                        {
                            if (jd["Data"]["zuozhe"].ValueAsString().ToCharArray()[i].ToString() == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                            {
                                Text_ShiName.text += "[color=#FF0000]" + jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j] + "[/color]";
                                isAdd = true;
                                for (int k = 0; k < pointZi.Count; k++)
                                {
                                    if (pointZi[k] == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                                    {
                                        isHave = true;
                                        break;
                                    }
                                }
                                if (!isHave)
                                {
                                    pointZi.Add(jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j]);
                                    pointId.Add( int.Parse( jd["Data"]["WordId"].ValueAsString().Split('|')[j]));
                                }
                            }
                        }
                        if (!isAdd)
                        {
                            Text_ShiName.text += jd["Data"]["zuozhe"].ValueAsString().ToCharArray()[i].ToString();
                        }
                    }
                    int addCount = 0;
                    for (int i = 0; i < pointZi.Count; i++)
                    {
                        addCount++;
                        GComponent item2 = List_Zi.AddItemFromPool().asCom;
                        int id = pointId[pointZi.Count - 1 - i];
                        item2.onClick.Set(() => {
                            OnZiClick(id);
                        });
                        item2.GetChild("Text_Zi").asTextField.text = pointZi[pointZi.Count - 1 - i];
                    }
                }
                else if (step >= 3)
                {
                    // Stepping back from 4 to 3 shows ju1 segment 0, that is the first segment.
                    Text_ShiName.text = "";
                    List_Zi.RemoveChildrenToPool();
                    pointZi = new List<string>();
                    pointId = new List<int>();
                    for (int i = 0; i < jd["Data"]["ju1"].ValueAsString().Split('$')[step - 3].Length; i++)
                    {
                        bool isAdd = false;
                        bool isHave = false;
                        for (int j = 0; j < jd["Data"]["Peichenzi"].ValueAsString().Split('|').Length; j++)
                        {
                            if (jd["Data"]["ju1"].ValueAsString().Split('$')[step-3].ToCharArray()[i].ToString() == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                            {
                                Text_ShiName.text += "[color=#FF0000]" + jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j] + "[/color]";
                                isAdd = true;
                                for (int k = 0; k < pointZi.Count; k++)
                                {

                                    if (pointZi[k] == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                                    {
                                        isHave = true;
                                        break;
                                    }
                                }
                                if (!isHave)
                                {
                                    pointZi.Add(jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j]);
                                    pointId.Add( int.Parse(jd["Data"]["WordId"].ValueAsString().Split('|')[j]));
                                }
                            }
                        }
                        if (!isAdd)
                        {
                            Text_ShiName.text += jd["Data"]["ju1"].ValueAsString().Split('$')[step - 3].ToCharArray()[i].ToString();
                        }
                    }
                    int addCount = 0;
                    for (int i = 0; i < pointZi.Count; i++)
                    {
                        addCount++;
                        GComponent item2 = List_Zi.AddItemFromPool().asCom;
                        int id = pointId[pointZi.Count - 1 - i];
                        item2.onClick.Set(() => {
                            OnZiClick(id);
                        });
                        item2.GetChild("Text_Zi").asTextField.text = pointZi[pointZi.Count - 1 - i];
                    }
                }
                // AddTVFarme drops every frame, so Btn_Last is shown again through ShowFarme
                // whenever it is still visible.
                AddTVFarme();

                if (Btn_Last.visible)
                {
                    ShowFarme(Btn_Last);
                }
                PlayMp3();
                break;
            case "Btn_Next":
                step++;
                // With 4 segments, pressing Next at step 6 makes step 7, and 7 is greater than 6,
                // so the screen is hidden rather than disposed and jd passes to a new
                // TSLearnStep4. The return skips AddTVFarme and PlayMp3, and step is left at 7.
                if (step > jd["Data"]["ju1"].ValueAsString().Split('$').Length +2)
                {
                    HideAllFarme();
                    contentPane.visible = false;
                    AudioManager.AudioManagerDispose();
                    GlobalData.Instance.gameObject.AddComponent<TSLearnStep4>().jd = jd;
                    return;
                }
                else if (step == 2)
                {
                    // Step 2 is where Btn_Last first becomes visible. Step 1 can never be reached
                    // here, because step has just been incremented from at least 1.
                    Btn_Last.visible = true;
                    Text_ShiName.text = "";
                    List_Zi.RemoveChildrenToPool();
                    pointZi = new List<string>();
                    pointId = new List<int>();
                    for (int i = 0; i < jd["Data"]["zuozhe"].ValueAsString().Length; i++)
                    {
                        bool isAdd = false;
                        bool isHave = false;
                        for (int j = 0; j < jd["Data"]["Peichenzi"].ValueAsString().Split('|').Length; j++)
                        {
                            if (jd["Data"]["zuozhe"].ValueAsString().ToCharArray()[i].ToString() == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                            {
                                Text_ShiName.text += "[color=#FF0000]" + jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j] + "[/color]";
                                isAdd = true;
                                for (int k = 0; k < pointZi.Count; k++)
                                {
                                    if (pointZi[k] == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                                    {
                                        isHave = true;
                                        break;
                                    }
                                }
                                if (!isHave)
                                {
                                    pointZi.Add(jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j]);
                                    pointId.Add( int.Parse(jd["Data"]["WordId"].ValueAsString().Split('|')[j]));
                                }
                            }
                        }
                        if (!isAdd)
                        {
                            Text_ShiName.text += jd["Data"]["zuozhe"].ValueAsString().ToCharArray()[i].ToString();
                        }
                    }
                    int addCount = 0;
                    for (int i = 0; i < pointZi.Count; i++)
                    {
                        addCount++;
                        GComponent item2 = List_Zi.AddItemFromPool().asCom;
                        int id = pointId[pointZi.Count - 1 - i];
                        item2.onClick.Set(() => {
                            OnZiClick(id);
                        });
                        item2.GetChild("Text_Zi").asTextField.text = pointZi[pointZi.Count - 1 - i];
                    }
                }
                else if (step >= 3)
                {
                    // For example, step 3 renders ju1 segment 0.
                    Text_ShiName.text = "";
                    List_Zi.RemoveChildrenToPool();
                    pointZi = new List<string>();
                    pointId = new List<int>();
                    for (int i = 0; i < jd["Data"]["ju1"].ValueAsString().Split('$')[step - 3].Length; i++)
                    {
                        bool isAdd = false;
                        bool isHave = false;

                        for (int j = 0; j < jd["Data"]["Peichenzi"].ValueAsString().Split('|').Length; j++)
                        {
                            if (jd["Data"]["ju1"].ValueAsString().Split('$')[step - 3].ToCharArray()[i].ToString() == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                            {
                                Text_ShiName.text += "[color=#FF0000]" + jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j] + "[/color]";
                                isAdd = true;
                                for (int k = 0; k < pointZi.Count; k++)
                                {
                                    if (pointZi[k] == jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j])
                                    {
                                        isHave = true;
                                        break;
                                    }
                                }
                                if (!isHave)
                                {
                                    pointZi.Add(jd["Data"]["Peichenzi"].ValueAsString().Split('|')[j]);
                                    pointId.Add( int.Parse(jd["Data"]["WordId"].ValueAsString().Split('|')[j]));
                                }
                            }
                        }
                        if (!isAdd)
                        {
                            Text_ShiName.text += jd["Data"]["ju1"].ValueAsString().Split('$')[step - 3].ToCharArray()[i].ToString();
                        }
                    }
                    int addCount = 0;
                    for (int i = 0; i < pointZi.Count; i++)
                    {
                        addCount++;
                        GComponent item2 = List_Zi.AddItemFromPool().asCom;
                        int id = pointId[pointZi.Count - 1 - i];
                        item2.onClick.Set(() => {
                            OnZiClick(id);
                        });
                        item2.GetChild("Text_Zi").asTextField.text = pointZi[pointZi.Count - 1 - i];
                    }
                }
                AddTVFarme();
                PlayMp3();
               
                break;
        }
    }
  
    /// <summary>
    /// Parallel lists in which pointId[k] is the WordId for the character pointZi[k]. Each render
    /// replaces them, and List_Zi reads both in reverse.
    /// </summary>
    List<string> pointZi = new List<string>();
    List<int> pointId = new List<int>();
    /// <summary>
    /// Maps step to the clip key that Start stored. Step 1 plays ZuId_bt.mp3, step 2 plays
    /// ZuId_zz.mp3, and step 3 plays ZuId_1.mp3 because step-2 is 1. It follows the same order as
    /// OnZiClick: dispose, queue, then play.
    /// </summary>
    public void PlayMp3()
    {
        AudioManager.AudioManagerDispose();
        if (step == 1)
        {
            AudioManager.AddAudioEffectBAudio(loader.GetAudio(jd["Data"]["ZuId"] + "_bt.mp3"), 0, null);
        }
        else if (step == 2)
        {
            AudioManager.AddAudioEffectBAudio(loader.GetAudio(jd["Data"]["ZuId"] + "_zz.mp3"), 0, null);
        }
        else if (step >= 3)
        {
            AudioManager.AddAudioEffectBAudio(loader.GetAudio(jd["Data"]["ZuId"] + "_" + (step-2) + ".mp3"), 0, null);
        }
        AudioManager.Play_AudioEffectBDic(null);
    }
    public override void Update()
    {
        base.Update();
    }
    public override void OnDisable()
    {
    }
    /// <summary>
    /// Depends on ShowUI having created List_Story and its single item.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        List_Story.GetChildAt(0).asCom.GetChild("Loader_Story").asLoader.Dispose();
        // On TV a new TangShi component is added. Otherwise an existing TangShi, if there is one,
        // restarts its TangShiLingDu coroutine, shows its frames and shows its screen again.
        if (IsTv)
        {
            GlobalData.Instance.gameObject.AddComponent<TangShi>();
        }
        else
        {
            if(GlobalData.Instance.GetComponent<TangShi>()!=null)
            {
                TangShi ts = GlobalData.Instance.GetComponent<TangShi>();
                ts.StartCoroutine(ts.TangShiLingDu());
                ts.ShowAllFarme();
               ts.contentPane.visible = true;
            }
        }
    }
}
