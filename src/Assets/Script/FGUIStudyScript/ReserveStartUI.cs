/*
 * Runs a timed listen-and-pick round over the entries in jd. It draws LearnNum entries in random
 * order from the pipe-separated ZiId and ZiName strings, loads one audio clip per drawn id, shows
 * the entries as list items named Zi_<id>_<name>, and plays the clip of the current target. Before
 * the round starts, tapping an item only plays its clip; Btn_Test starts the timer, and RefreshZi
 * reshuffles the board. A correct pick advances currentZiNum, while a wrong one records the target
 * once in cuozi and cuoziId, waits, and reshuffles for the same target. OnGameEnd scores 100 minus
 * 3 per distinct miss, submits it through XmlCommand.CompleteReview and shows one of two result
 * panels, whose Btn_Again calls Resert for a new round.
 */
using UnityEngine;
using System.Collections;
using FairyGUI;
using LitJson;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class ReserveStartUI : FGUI
{
    /// <summary>
    /// Working lists of ids and names, kept index-aligned, whose contents change by stage: the draw
    /// in Start empties them, ShowUI refills them with every jd entry, and RefreshZi replaces them
    /// with the shuffled board order.
    /// </summary>
    List<string> ziIdArray = new List<string>();
    List<string> RandomziIdArray = new List<string>();
    List<string> ziArray = new List<string>();
    /// <summary>
    /// Target order for the round: RightArray holds the drawn ids and RightZiArray the matching
    /// names at the same index, and currentZiNum indexes both.
    /// </summary>
    List<string> RightArray = new List<string>();
    List<string> RightZiArray = new List<string>();

    /// <summary>
    /// Size of a round; Start and RefreshZi read this many entries from jd, so jd must hold at
    /// least 18 ids and names.
    /// </summary>
    int LearnNum = 18;

    GList List_Zi;

    /// <summary>
    /// ZiId and ZiName are parallel pipe-separated strings, and Id identifies the record passed to
    /// CompleteReview.
    /// </summary>
    public JsonData jd;

    /// <summary>
    /// Missed names and ids, each pipe-joined in the same order; an entry is added once per
    /// distinct missed target, and Resert clears both.
    /// </summary>
    string cuozi = "";
    string cuoziId = "";
    GTextField Text_Time;

    /// <summary>
    /// True while a round is timed; it switches item taps from previewing a clip to answering, and
    /// it blocks Btn_Test and Btn_PaiHang.
    /// </summary>
    bool isGameStart = false;

    int rightCount = 0;

    Transition trans1;
    Transition trans2;

    GComponent Com_Result1, Com_Result2;

    GTextField Text_Right, Text_AchieveTime;


    /// <summary>
    /// Index in RightArray of the entry whose clip is playing and which the player must pick.
    /// </summary>
    int currentZiNum = 0;
    /// <summary>
    /// Seconds since the round started, summed in Update and sent to CompleteReview rounded to two
    /// decimals.
    /// </summary>
    float time = 0;

    /// <summary>
    /// Passed on as Num + 1 to the PaiHangUI id.
    /// </summary>
    public int Num;

    public override void Awake()
    {

    }

    public override void Start()
    {
        // Reads the first LearnNum entries, splitting the whole string again on each pass.
        for (int a = 0; a < LearnNum; a++)
        {
            ziIdArray.Add(jd["ZiId"].ValueAsString().Split('|')[a]);
            ziArray.Add(jd["ZiName"].ValueAsString().Split('|')[a]);
        }
       
        // Draws without replacement: each pass takes a random remaining index and removes it, so
        // the working lists end empty. With ids 1,2,3, draws of 2, 0, 0 give RightArray 3,1,2.
        for (int a = 0; a < LearnNum; a++)
        {
            int id = UnityEngine.Random.Range(0, ziIdArray.Count);
            RightArray.Add(ziIdArray[id]);

            RightZiArray.Add(ziArray[id]);
            ziIdArray.RemoveAt(id);
            ziArray.RemoveAt(id);

        }

        // Both branches queue one clip per drawn id under the key zi<id>, which AddMp3 and OnClick
        // read; ShowUI runs only after the loader finishes, and on the web only after the
        // downloaded package is added.
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "reservestartui.unity3d");

            for (int a = 0; a < RightArray.Count; a++)
            {
                loader.AddList(LoadFileType.Audio, GlobalData.Zi(int.Parse(RightArray[a])), "zi" + RightArray[a]);
            }

            loader.StartDownAssetBundle(() => { UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "reservestartui.unity3d")); ShowUI(); });


        }
        else
        {
            AddGuiResByLocal("reservestartui");

            for (int a = 0; a < RightArray.Count; a++)
            {
                loader.AddList(LoadFileType.Audio, GlobalData.Zi(int.Parse(RightArray[a])), "zi" + RightArray[a]);
            }
            loader.StartDownAssetBundle(ShowUI);
        }


    }

    /// <summary>
    /// Prepares a new round after a result panel's Btn_Again: clears the misses, draws a fresh
    /// target order and, since OnGameEnd set isGameStart to false, restarts the timer and calls
    /// RefreshZi.
    /// </summary>
    void Resert()
    {
        cuozi = "";
        cuoziId = "";

        currentZiNum = 0;

        ziIdArray = new List<string>();
        ziArray = new List<string>();
        RightArray = new List<string>();
        RightZiArray = new List<string>();

        // Unlike Start, this draws from every jd entry rather than only the first LearnNum, and
        // the undrawn entries stay in the working lists.
        for (int a = 0; a < jd["ZiId"].ValueAsString().Split('|').Length; a++)
        {
            ziIdArray.Add(jd["ZiId"].ValueAsString().Split('|')[a]);
            ziArray.Add(jd["ZiName"].ValueAsString().Split('|')[a]);
        }
        for (int a = 0; a < LearnNum; a++)
        {
            int id = UnityEngine.Random.Range(0, ziIdArray.Count);
            RightArray.Add(ziIdArray[id]);

            RightZiArray.Add(ziArray[id]);
            ziIdArray.RemoveAt(id);
            ziArray.RemoveAt(id);

        }
        List_Zi.RemoveChildrenToPool();
        // Appends every entry to the working lists again; RefreshZi replaces these lists before
        // OnClick indexes them.
        for (int a = 0; a < jd["ZiId"].ValueAsString().Split('|').Length; a++)
        {
            ziIdArray.Add(jd["ZiId"].ValueAsString().Split('|')[a]);
            ziArray.Add(jd["ZiName"].ValueAsString().Split('|')[a]);

        }
        // Items are named Zi_<id>_<name>; OnClick routes on the Zi prefix and splits on
        // underscores to read the id back.
        for (int a = 0; a < RightArray.Count; a++)
        {
            GComponent com = List_Zi.AddItemFromPool().asCom;
            com.GetChild("Text_Zi").asTextField.text = RightZiArray[a];
            com.name = "Zi_" + RightArray[a] + "_" + RightZiArray[a];
            com.GetChild("Com_Right").visible = false;
            com.GetChild("Com_Wrong").visible = false;
            com.onClick.Add(OnClick);
        }

        // Returns without starting while a round is still marked as running, leaving only the
        // rebuilt list.
        if (isGameStart)
            return;

        time = 0;
        isGameStart = true;
        RefreshZi();
    }

    /// <summary>
    /// Runs once the assets are loaded: binds the named children, wires the three buttons to
    /// OnClick and lists the drawn entries in target order for preview, with the timer at 0.
    /// </summary>
    void ShowUI()
    {
        AddGuiToScreen("ReserveStartUI", "ReserveStartUI");

        Com_Result1 = contentPane.GetChild("Com_Result1").asCom;
        Com_Result2 = contentPane.GetChild("Com_Result2").asCom;


        Text_Right = contentPane.GetChild("Com_GameOver").asCom.GetChild("Text_Right").asTextField;
        Text_AchieveTime = contentPane.GetChild("Com_GameOver").asCom.GetChild("Text_AchieveTime").asTextField;

        List_Zi = contentPane.GetChild("List_Zi").asList;
        Text_Time = contentPane.GetChild("Text_Time").asTextField;
        Text_Time.text = (int)time + "秒";


        trans1 = contentPane.GetTransition("t1");
        trans2 = contentPane.GetTransition("t2");

        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_PaiHang").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Test").onClick.Add(OnClick);
        List_Zi.RemoveChildrenToPool();


        // Fills the working lists with every jd entry; RefreshZi rebuilds them when the round
        // starts.
        for (int a = 0; a < jd["ZiId"].ValueAsString().Split('|').Length; a++)
        {
            ziIdArray.Add(jd["ZiId"].ValueAsString().Split('|')[a]);
            ziArray.Add(jd["ZiName"].ValueAsString().Split('|')[a]);
        }


        for (int a = 0; a < RightArray.Count; a++)
        {
            GComponent com = List_Zi.AddItemFromPool().asCom;
            com.GetChild("Text_Zi").asTextField.text = RightZiArray[a];
            com.name = "Zi_" + RightArray[a] + "_" + RightZiArray[a];
            com.GetChild("Com_Right").visible = false;
            com.GetChild("Com_Wrong").visible = false;
            com.onClick.Add(OnClick);
        }

        // Defers AddFarme registration to the end of the current frame.
        StartCoroutine(AddTVFarme());

    }

    /// <summary>
    /// Waits for the end of the frame, then passes each list item to AddFarme with true and the
    /// three buttons without it; Btn_Again also runs this after Resert rebuilds the list.
    /// </summary>
    IEnumerator AddTVFarme()
    {
        yield return new WaitForEndOfFrame();
        for (int a = 0; a < List_Zi.numChildren; a++)
        {
            AddFarme(List_Zi.GetChildAt(a), true);
        }

        AddFarme(contentPane.GetChild("Btn_Return"));
        AddFarme(contentPane.GetChild("Btn_PaiHang"));
        AddFarme(contentPane.GetChild("Btn_Test"));
    }



    /// <summary>
    /// Plays the current target's clip: disposes the previous audio, queues the clip with 0.5 as
    /// its second argument, and gives OnMp3PlayEnd as the completion callback.
    /// </summary>
    void AddMp3()
    {
        AudioManager.AudioManagerDispose();

        AudioManager.AddAudioEffectBAudio(loader.GetAudio("zi" + RightArray[currentZiNum]), 0.5f);

        AudioManager.Play_AudioEffectBDic(OnMp3PlayEnd);

    }

    /// <summary>
    /// Queues the same target clip with 3 as its second argument and registers itself again as the
    /// callback, so the clip keeps repeating.
    /// </summary>
    void OnMp3PlayEnd()
    {
        AudioManager.AudioManagerDispose();
        AudioManager.AddAudioEffectBAudio(loader.GetAudio("zi" + RightArray[currentZiNum]), 3f);

        AudioManager.Play_AudioEffectBDic(OnMp3PlayEnd);
    }

    /// <summary>
    /// Routes every button and list item by object name.
    /// </summary>
    void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        if (name.Substring(0, 2) == "Zi")
        {
            // Before the round starts, a tap only previews the item's clip, using the id between
            // the underscores.
            if (!isGameStart)
            {
                AudioManager.AudioManagerDispose();


                AudioManager.AddAudioEffectBAudio(loader.GetAudio("zi" + name.Split('_')[1]), 0.5f);

                AudioManager.Play_AudioEffectBDic();
            }

            else
            {
                // For an item named Zi_12_<name>, number is 12 and _number is the name.
                int number = int.Parse(name.Split('_')[1]);
                string _number = name.Split('_')[2];



                int index = int.Parse(Regex.Replace(name, "[^0-9.]+", ""));




                Debug.Log(int.Parse(ziIdArray[currentZiNum]));
                // A match turns touch off, plays the right marker's transition and then the sound,
                // and only the sound callback restores touch and advances.
                if (number == int.Parse(RightArray[currentZiNum]))
                {
                    Debug.Log("正确的字 ");
                    GRoot.inst.touchable = false;
                    GComponent rightCom = (e.sender as GComponent).GetChild("Com_Right").asCom;
                    rightCom.visible = true;
                    ((e.sender as GComponent).GetChild("Com_Right") as GComponent).GetTransition("t0").Play(() =>
                    {
                        AudioManager.AudioManagerDispose();

                        AudioManager.PlayAudioEffectB(Resources.Load<AudioClip>("Right"), () =>
                        {

                            AudioManager.PlayAudioEffectA(Resources.Load<AudioClip>("Right"));

                            GRoot.inst.touchable = true;
                            rightCom.visible = false;
                            currentZiNum++;
                            rightCount++;



                            // After the 18th correct pick the round ends; otherwise the next
                            // target's clip starts on the unchanged board.
                            if (currentZiNum >= LearnNum)
                            {
                                OnGameEnd();
                            }
                            else
                            {
                                AddMp3();
                            }
                        });
                    });

                }
                else
                {
                    Debug.Log("错误的字" + RightZiArray[currentZiNum]);
                    // A wrong pick also reveals the answer: the loop finds the item whose id
                    // matches the target and keeps its marker in the rightCom field so
                    // WrongZiResert can hide it.
                    for (int a = 0; a < List_Zi.numChildren; a++)
                    {
                        if (int.Parse(RightArray[currentZiNum]) == int.Parse(List_Zi.GetChildAt(a).name.Split('_')[1]))
                        {
                            this.rightCom = List_Zi.GetChildAt(a).asCom.GetChild("Com_Right").asCom;
                            this.rightCom.visible = true;
                            break;
                        }
                    }



                    wrongCom = (e.sender as GComponent).GetChild("Com_Wrong").asCom;
                    wrongCom.visible = true;

                    // Touch stays off until WrongZiResert, started after the wrong marker's
                    // transition, has waited five seconds.
                    GRoot.inst.touchable = false;

                    this.rightCom.GetTransition("t0").Play();
                    ((e.sender as GComponent).GetChild("Com_Wrong") as GComponent).GetTransition("t0").Play(() =>
                    {
                        AudioManager.AudioManagerDispose();
                        AudioManager.PlayAudioEffectA(Resources.Load<AudioClip>("Wrong"));

                        StartCoroutine(WrongZiResert());
                    });
                }
            }

        }
        else if (name == "Btn_Return")
        {
            // With misses recorded, leaving mid-round still submits a score behind a loading
            // overlay and closes once the loader finishes; with none, it closes at once.
            if (cuozi != "")
            {
                int score = 100;

                // Three points per recorded miss: cuoziId 12|5|7 gives 100 - 9 = 91.
                score = 100 - cuoziId.Split('|').Length * 3;

                if (cuozi == "")
                {
                    score = 100;
                }
                else if (cuozi != "" && cuoziId.Split('|').Length == 0)
                {
                    score = 97;
                }

                GComponent gcom1 = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
                gcom1.width = contentPane.width;
                gcom1.height = contentPane.height;
                contentPane.AddChild(gcom1);

                AudioManager.AudioManagerDispose();

                // time is rounded through a two-decimal string, so 12.3456 is sent as 12.35.
                XmlCommand.CompleteReview(jd["Id"].ValueAsInt(), float.Parse(time.ToString("F2")), score, cuozi, cuoziId, loader);

                loader.StartDownAssetBundle(() =>
                {
                    if (gcom1 != null)
                        gcom1.Dispose();
                    Dispose(false);
                });
            }
            else
            {
                Dispose(false);
            }

        }
        else if (name == "Btn_Test")
        {
            PlayClickSound();
            // Starts the round only once; further presses while it is timed are ignored.
            if (isGameStart)
                return;

            time = 0;
            isGameStart = true;
            RefreshZi();
        }
        else if (name == "Btn_Comfirm")
        {
            Dispose(false);

            // Closes this screen and asks ReserveUI to refresh its state.
            GlobalData.Instance.gameObject.GetComponent<ReserveUI>().RefreshState();
        }
        else if (name == "Btn_PaiHang")
        {
            PlayClickSound();
            if (isGameStart)
                return;

            HideAllFarme();

            // Hides this pane and its frames, then opens PaiHangUI with id Num + 1.
            contentPane.visible = false;

            GlobalData.Instance.gameObject.AddComponent<PaiHangUI>().id = Num + 1;
        }


    }

    /// <summary>
    /// Markers shown for a wrong pick, kept as fields so WrongZiResert can hide them after the
    /// delay.
    /// </summary>
    GComponent wrongCom, rightCom;

    /// <summary>
    /// After a wrong pick, waits five seconds, restores touch, hides both markers, records the
    /// missed target once and calls RefreshZi. Because currentZiNum was not advanced, the
    /// reshuffled board replays the same target.
    /// </summary>
    IEnumerator WrongZiResert()
    {
        yield return new WaitForSeconds(5f);

        GRoot.inst.touchable = true;

        if (wrongCom != null)
            wrongCom.visible = false;
        if (rightCom != null)
            rightCom.visible = false;


        // The first miss starts both strings with the target's id and name.
        if (cuoziId == "")
        {
            if (cuoziId == "")
                cuoziId += RightArray[currentZiNum];
            else
                cuoziId = cuoziId + "|" + RightArray[currentZiNum];

            if (cuozi == "")
                cuozi += RightZiArray[currentZiNum];
            else
                cuozi = cuozi + "|" + RightZiArray[currentZiNum];
        }
        else
        {
            Debug.Log(cuoziId.Split('|').Length);
            if (cuoziId.Split('|').Length == 0)
            {
                if (cuoziId == RightArray[currentZiNum])
                {
                    Debug.Log("已经有相同的错字");
                }
                else
                {
                    //这个字没错的 才这样做
                    if (cuoziId == "")
                        cuoziId += RightArray[currentZiNum];
                    else
                        cuoziId = cuoziId + "|" + RightArray[currentZiNum];

                    if (cuozi == "")
                        cuozi += RightZiArray[currentZiNum];
                    else
                        cuozi = cuozi + "|" + RightZiArray[currentZiNum];
                }
            }
            else
            {
                // Later misses scan the recorded ids and append the target only if it is not
                // listed yet, so missing 12 twice leaves a single 12 in cuoziId.
                bool isSetID = true;
                for (int a = 0; a < cuoziId.Split('|').Length; a++)
                {
                    if (cuoziId.Split('|')[a] == RightArray[currentZiNum])
                    {
                        Debug.Log("已经有相同的错字");
                        isSetID = false;
                        break;
                    }
                }
                if (isSetID)
                {

                    //这个字没错的 才这样做
                    if (cuoziId == "")
                        cuoziId += RightArray[currentZiNum];
                    else
                        cuoziId = cuoziId + "|" + RightArray[currentZiNum];

                    if (cuozi == "")
                        cuozi += RightZiArray[currentZiNum];
                    else
                        cuozi = cuozi + "|" + RightZiArray[currentZiNum];
                }
            }
        }

        Debug.Log(cuozi);
        Debug.Log(cuoziId);

        RefreshZi();

    }

    /// <summary>
    /// Shuffles the board: builds a random order of the 18 target entries, rebuilds the list items
    /// in that order and starts the current target's clip.
    /// </summary>
    void RefreshZi()
    {
        ziIdArray = new List<string>();
        ziArray = new List<string>();

        // These two loops load 18 entries and then remove 18 at random, so the working lists are
        // empty before the shuffle appends to them.
        for (int a = 0; a < LearnNum; a++)
        {
            ziIdArray.Add(jd["ZiId"].ValueAsString().Split('|')[a]);
            ziArray.Add(jd["ZiName"].ValueAsString().Split('|')[a]);
        }


        for (int a = 0; a < LearnNum; a++)
        {
            int id = UnityEngine.Random.Range(0, ziIdArray.Count);
            ziIdArray.RemoveAt(id);
            ziArray.RemoveAt(id);
        }


        List_Zi.RemoveChildrenToPool();

        List<string> RandomId = new List<string>();
        List<string> RandomZi = new List<string>();

        // Copies the targets so that RightArray keeps the question order while the copy is drawn
        // from.
        for (int a = 0; a < LearnNum; a++)
        {
            RandomId.Add(RightArray[a]);
            RandomZi.Add(RightZiArray[a]);
        }

        // Same draw without replacement as in Start; afterwards the working lists hold the board
        // order, with ids and names index-aligned.
        for (int a = 0; a < LearnNum; a++)
        {
            int id = UnityEngine.Random.Range(0, RandomId.Count);
            ziIdArray.Add(RandomId[id]);
            ziArray.Add(RandomZi[id]);

            RandomId.RemoveAt(id);
            RandomZi.RemoveAt(id);
        }


        for (int a = 0; a < LearnNum; a++)
        {
            GComponent com = List_Zi.AddItemFromPool().asCom;
            com.GetChild("Text_Zi").asTextField.text = ziArray[a];
            com.name = "Zi_" + ziIdArray[a] + "_" + ziArray[a];
            com.GetChild("Com_Right").visible = false;
            com.GetChild("Com_Wrong").visible = false;
            com.onClick.Add(OnClick);
        }
        AddMp3();
    }

    /// <summary>
    /// Ends the round: scores it, stops the timer and submits through CompleteReview behind a
    /// loading overlay. When the loader finishes, it shows Com_Result1 if nothing was missed, or
    /// Com_Result2 with the missed names.
    /// </summary>
    void OnGameEnd()
    {
        int score = 100;

        score = 100 - cuoziId.Split('|').Length * 3;

        // With no misses, splitting the empty cuoziId still yields one element, so the formula
        // gives 97 and this resets the score to 100.
        if (cuozi == "")
        {
            score = 100;
        }
        else if (cuozi != "" && cuoziId.Split('|').Length == 0)
        {
            score = 97;
        }


        GComponent gcom1 = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        gcom1.width = contentPane.width;
        gcom1.height = contentPane.height;
        contentPane.AddChild(gcom1);

        AudioManager.AudioManagerDispose();

        XmlCommand.CompleteReview(jd["Id"].ValueAsInt(), float.Parse(time.ToString("F2")), score, cuozi, cuoziId, loader);
        // Clearing the flag stops Update's timer and lets Resert restart the round.
        isGameStart = false;
        loader.StartDownAssetBundle(() =>
        {
            if (gcom1 != null)
                gcom1.Dispose();

           

            if (cuoziId == "")
            {
                Com_Result1.visible = true;

                trans1.Play(() =>
                {
                    RemoveAllFarme();
                    AddFarme(Com_Result1.GetChild("Btn_Exit"));
                    AddFarme(Com_Result1.GetChild("Btn_PaiHang"));
                    AddFarme(Com_Result1.GetChild("Btn_Again"));
                });



                Com_Result1.GetChild("Text_Time").asTextField.text = ChangeTime(time);


                // onClick.Set replaces the previous handler, so replayed rounds do not stack
                // handlers on these buttons.
                Com_Result1.GetChild("Btn_PaiHang").onClick.Set(() =>
                {
                    HideAllFarme();
                    GlobalData.Instance.gameObject.AddComponent<PaiHangUI>().id = Num + 1;
                });


                Com_Result1.GetChild("Btn_Again").onClick.Set(() =>
                {
                    RemoveAllFarme();

                    trans1.PlayReverse(() =>
                    {
                        Com_Result1.visible = false;
                        Resert();
                        StartCoroutine(AddTVFarme());
                    });



                });

                Com_Result1.GetChild("Btn_Exit").onClick.Set(() =>
                {
                    Dispose(false);
                    GlobalData.Instance.gameObject.GetComponent<ReserveUI>().RefreshState();


                });


            }
            else
            {
                Com_Result2.visible = true;


                trans2.Play(() =>
                {
                    RemoveAllFarme();
                    AddFarme(Com_Result2.GetChild("Btn_Exit"));
                    AddFarme(Com_Result2.GetChild("Btn_PaiHang"));
                    AddFarme(Com_Result2.GetChild("Btn_Again"));
                });

                Com_Result2.GetChild("Text_Time").asTextField.text = ChangeTime(time);

                GList List_CuoZi = Com_Result2.GetChild("List_CuoZi").asList;
                List_CuoZi.RemoveChildrenToPool();
                // One list item per missed name, in the order the names were missed.
                for (int a = 0; a < cuozi.Split('|').Length; a++)
                {
                    GComponent com1 = List_CuoZi.AddItemFromPool().asCom;
                    com1.GetChild("Text_Zi").asTextField.text = cuozi.Split('|')[a];
                }



                Com_Result2.GetChild("Btn_PaiHang").onClick.Set(() =>
                {

                    HideAllFarme();
                    GlobalData.Instance.gameObject.AddComponent<PaiHangUI>().id = Num + 1;
                });


                Com_Result2.GetChild("Btn_Again").onClick.Set(() =>
                {
                    RemoveAllFarme();

                    trans2.PlayReverse(() =>
                    {
                        Com_Result2.visible = false;
                        Resert();
                        StartCoroutine(AddTVFarme());
                    });


                });

                Com_Result2.GetChild("Btn_Exit").onClick.Set(() =>
                {
                    Dispose(false);

                    GlobalData.Instance.gameObject.GetComponent<ReserveUI>().RefreshState();
                });

            }


            Debug.Log(cuozi);
            Debug.Log(cuoziId);

        }, false);

    }



    /// <summary>
    /// Formats seconds as zero-padded minutes and seconds: 125.7 gives mm 2 and ss 5, returned as
    /// 02分05秒.
    /// </summary>
    string ChangeTime(float time)
    {
        
        int hh = (int)time / 3600;

        int mm = ((int)(time - hh * 3600) / 60);

        int ss = ((int)(time - hh * 3600)) % 60;

        string H;
        if (hh < 10)
            H = "0" + hh;
        else
            H = hh + "";

        string M;
        if (mm < 10)
            M = "0" + mm;
        else
            M = mm + "";

        string S;

        if (ss < 10)
            S = "0" + ss;
        else
            S = ss + "";

        //返回拼凑好的时间格式
        return M + "分" + S + "秒";
    }

    /// <summary>
    /// Logs the CompleteReview response text held by the loader and wires Btn_Comfirm in
    /// Com_GameOver to OnClick.
    /// </summary>
    void UpLoadGrade()
    {
        Debug.Log(loader.GetString("CompleteReview"));

        contentPane.GetChild("Com_GameOver").asCom.GetChild("Btn_Comfirm").onClick.Add(OnClick);
    }

    /// <summary>
    /// While a round runs, adds the frame delta to time, shows whole seconds, and ends the round
    /// once currentZiNum reaches 30.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (isGameStart)
        {
            time += Time.deltaTime;
            Text_Time.text = (int)time + "秒";

            if (currentZiNum >= 30)
            {
                OnGameEnd();
            }
        }

    }

    public override void OnDisable()
    {
    }

    /// <summary>
    /// When this screen is destroyed, ReserveUI's frames and content pane are shown again.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

        GlobalData.Instance.gameObject.GetComponent<ReserveUI>().ShowAllFarme();
        GlobalData.Instance.gameObject.GetComponent<ReserveUI>().contentPane.visible = true;
    }


}
