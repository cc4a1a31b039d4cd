/*
 * An on-screen keyboard that edits a copy of a target text field and writes it back on confirm.
 * Awake loads the local UI package, places it on screen and hooks every button child of the pane
 * to one OnClick handler, registering each through AddFarme as well. AddInputText has to run
 * before the first key press, because it sets Choice_Key and seeds Input_Key from it. OnClick
 * dispatches on the sender's name: five-character names insert a digit or a letter, and the
 * confirm, delete and caps buttons are matched by exact name.
 */
using System;
using System.Text.RegularExpressions;
using FairyGUI;
using UnityEngine;

public class TVKey : FGUI
{
    /// <summary>
    /// Runs on confirm before the edited text is copied back into Choice_Key.
    /// </summary>
    public Action ConfirmAction;
    public Action CanelAction;
    /// <summary>
    /// Target chosen by AddInputText; it receives Input_Key's text only when confirm is pressed.
    /// </summary>
    public GTextField Choice_Key;
    private GTextField Input_Key;
    private GButton Btn_Caps;

    /// <summary>
    /// ShowAllFarme is called on this after confirm, so it must be assigned before the board can be
    /// confirmed.
    /// </summary>
    public FGUI fGUI;

    public override void Awake()
    {
        AddGuiResByLocal("tvkey");
        AddGuiToScreen("TVKey", "TVKey");

        Input_Key = contentPane.GetChild("Input_Key").asTextField;
        Btn_Caps = contentPane.GetChild("Btn_Caps").asButton;

        // The control buttons are registered too, so every click goes through OnClick.
        for (int i = 0; i < contentPane.numChildren; i++)
        {
            if (contentPane.GetChildAt(i).asButton != null)
            {
                contentPane.GetChildAt(i).onClick.Add(OnClick);
                AddFarme(contentPane.GetChildAt(i), false, 0f, 0f);
            }
        }
    }

    public override void Start()
    {
        
    }

    public void AddInputText(GTextField gText)
    {
        // Editing starts from the target's current text, so confirming without pressing any key
        // writes the same text back.
        Choice_Key = gText;
        Input_Key.text = Choice_Key.text;
    }



    private void OnClick(EventContext e)
    {
        string click_name = (e.sender as GObject).name;
        Debug.Log(click_name);
        // Key buttons have names of exactly five characters, a four-character prefix plus one
        // character such as "Num_7" or "Btn_q"; longer names like "Btn_Caps" fail this test.
        if (click_name.Length == 5)
        {
            if (click_name.Substring(0, 4) == "Num_")
            {
                // Everything but digits and dots is stripped, so "Num_7" yields 7 and "7" is
                // appended.
                int number = int.Parse(Regex.Replace(click_name, @"[^0-9.]+", ""));
                Input_Key.text += number.ToString();
            }
            else
            {
                // Any other five-character name contributes its last character, cased by the caps
                // toggle; "Btn_Q" appends "q" while caps is off.
                string name = click_name.Substring(4, 1);
                if (Btn_Caps.selected)
                {
                    name = name.ToUpper();
                }
                else
                {
                    name = name.ToLower();
                }
                Input_Key.text += name;
            }
        }
        // The board is disposed and the exit sound played before the callback runs and the text is
        // copied back.
        if (click_name == "Btn_Confirm")
        {
            Dispose(false);
            PlayExitSound();
            if (ConfirmAction != null)
            {
                ConfirmAction();
            }
            Choice_Key.text = Input_Key.text;
            fGUI.ShowAllFarme();
        }


        if (click_name == "Btn_Delete")
        {
            // The empty case is guarded so Substring never gets a negative length.
            if (Input_Key.text.Length > 0)
            {
                Input_Key.text = Input_Key.text.Substring(0, Input_Key.text.Length - 1);
            }
        }


        if (click_name == "Btn_Caps")
        {
            // The toggle state is set explicitly, and every five-character Btn_ key is selected or
            // deselected along with it.
            if (!Btn_Caps.selected)
            {
                for (int i = 0; i < contentPane.numChildren; i++)
                {
                    if (contentPane.GetChildAt(i).asButton != null && contentPane.GetChildAt(i).name.Length == 5 && contentPane.GetChildAt(i).name.Substring(0, 4) == "Btn_")
                    {
                        contentPane.GetChildAt(i).asButton.selected = true;
                    }
                }
                Btn_Caps.selected = true;
            }
            else
            {
                for (int i = 0; i < contentPane.numChildren; i++)
                {
                    if (contentPane.GetChildAt(i).asButton != null && contentPane.GetChildAt(i).name.Length == 5 && contentPane.GetChildAt(i).name.Substring(0, 4) == "Btn_")
                    {
                        contentPane.GetChildAt(i).asButton.selected = false;
                    }
                }
                Btn_Caps.selected = false;
            }
        }

    }

    public override void Update()
    {
        base.Update();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
