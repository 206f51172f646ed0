/*
 * Simpler spin button that fires onSpin on release, with no hold-for-auto, and turns text
 * positioning and auto-spin visuals into no-ops.
 */
using UnityEngine;
using MelriRia;

public class SpinButtonVertical : SpinButton {

    protected override void Start()
    {
        UIButton.OnUp += spinPressed;
    }

    protected override void spinPressed()
    {
        onSpin();
    }

    public override void SetButtonText(string text)
    {
        headText.SetText(text);
    }

    public override void ShowAutoSpin()
    {}

    public override void StopAutoSpin()
    {}
}
