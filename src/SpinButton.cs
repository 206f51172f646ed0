/*
 * Spin button that fires onSpin on click and onAutoSpin after the press is held for f_holdInterval
 * (1 s). Press-down starts a coroutine that waits out the hold, and release stops it, so a short
 * tap only spins. The head text's top and center positions are captured once, lazily, before the
 * text is first moved. SetButtonText then switches the text between those two positions.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MelriRia;

public class SpinButton : MonoBehaviour
{
    public LocalisedText headText;
    public LocalisedText autoSpinText;
    public tk2dUIItem UIButton;

    public ParticleSystem AutoSpinParticles;

    public Action onAutoSpin;
    public Action onSpin;

    private float f_holdInterval = 1.0f;

    /// <summary>
    /// Holds the running hold timer so onSpinUp can stop exactly that coroutine.
    /// </summary>
    private IEnumerator f_autoSpinCoroutine;

    private bool f_isAutoSpinActive = false;

    private Vector3 f_topPosition;
    private Vector3 f_centerPosition;

    /// <summary>
    /// Guards the one-time capture of text positions. It is set after the first capture, so later
    /// moves of headText cannot overwrite the stored top position.
    /// </summary>
    private bool f_filledPositions = false;

    protected virtual void Start()
    {
        UIButton.OnDown += onSpinDown;
        UIButton.OnClick += spinPressed;
        UIButton.OnUp += onSpinUp;
    }

    private void Update()
    {}

    protected virtual void spinPressed()
    {
        if (!f_filledPositions)
        {
            updateTextualPositions();
        }
        onSpin();
    }

    public virtual void ShowAutoSpin()
    {
        if (!f_filledPositions)
        {
            updateTextualPositions();
        }
        f_isAutoSpinActive = true;
        headText.transform.position = f_topPosition;
        autoSpinText.SetText("Stop Auto");
        AutoSpinParticles.Play();
    }

    public virtual void StopAutoSpin()
    {
        f_isAutoSpinActive = false;
        AutoSpinParticles.Stop();
        autoSpinText.SetText("Hold For Auto");
    }

    /// <summary>
    /// After the hold interval, calls Exit on the UI item and then raises onAutoSpin.
    /// </summary>
    IEnumerator AutoSpinCoroutine()
    {
        yield return new WaitForSeconds(f_holdInterval);
        UIButton.Exit();
        onAutoSpin();
    }

    private void onSpinUp()
    {
        StopCoroutine(f_autoSpinCoroutine);
    }

    /// <summary>
    /// Starts the hold timer only when auto-spin is not already active, so holding during auto-spin
    /// does not raise onAutoSpin again.
    /// </summary>
    private void onSpinDown()
    {
        if (!f_isAutoSpinActive)
        {
            f_autoSpinCoroutine = AutoSpinCoroutine();
            StartCoroutine(f_autoSpinCoroutine);
        }
        
    }

    public void updateTextualPositions()
    {
        if (!f_filledPositions)
        {
            setDefaultTextPositions();
            f_filledPositions = true;
        }
    }

    /// <summary>
    /// "STOP" moves the head text to the button's center and shows "Stop Auto" only while auto-spin
    /// is active. "SPIN" moves it back to the top and restores the hold hint. Any other text
    /// changes only the label.
    /// </summary>
    public virtual void SetButtonText(string text)
    {
        updateTextualPositions();
        headText.SetText(text);
        switch (text)
        {
            case "STOP":
                if (!f_isAutoSpinActive)
                {
                    autoSpinText.SetText(string.Empty);
                }
                else
                {
                    autoSpinText.SetText("Stop Auto");
                }                
                headText.transform.position = f_centerPosition;
                break;
            case "SPIN":
                autoSpinText.SetText("Hold For Auto");               
                headText.transform.position = f_topPosition;
                break;  
        }
    }

    /// <summary>
    /// Top is headText's current position. Center keeps its x and z but takes the button's y.
    /// </summary>
    private void setDefaultTextPositions()
    {
        f_topPosition = new Vector3(headText.gameObject.transform.position.x, headText.gameObject.transform.position.y, headText.gameObject.transform.position.z);
        f_centerPosition = new Vector3(headText.gameObject.transform.position.x, UIButton.gameObject.transform.position.y, headText.gameObject.transform.position.z);
    }
}
