/*
 * Variant of the machine GUI that uses a separate toggle button for auto-spin in place of holding
 * the spin button. Its own flag, f_isAutoSpinInProgress, replaces the base auto-spin display. It
 * also blocks manual spin presses and keeps the auto-spin button usable while auto-spin runs.
 * Because the showAutoSpin and disableAutoSpin overrides do not call the base, the base's
 * f_isAutoSpin stays false here. base.setButtonsToInSpinState therefore handles every spin as a
 * manual one.
 */
using UnityEngine;
using MelriRia;

public class MachineGUIVertical : MachineGUI
{
    public AutoSpinButton AutoSpinBtn;

    protected bool f_isAutoSpinInProgress;

    public GameObject payTableForGroundGO;

    protected override void Start()
    {
        base.Start();
        AutoSpinBtn.onPress += onAutoSpinPressed;
    }

    /// <summary>
    /// Hooks only onSpin, so a hold on the spin button never reaches the auto-spin Action.
    /// </summary>
    protected override void initSpinButton()
    {
        spinButton.onSpin += SpinPressed;
    }

    public override void SpinPressed()
    {
        if (!f_isAutoSpinInProgress)
        {
            base.SpinPressed();    
        }
        
    }

    /// <summary>
    /// The auto-spin button changes with the other controls only while auto-spin is off. During
    /// auto-spin it stays enabled so it can be pressed again to stop.
    /// </summary>
    public override void setButtonsToInSpinState(bool isInSpin, MachineType machineType,bool enableStopSpin)
    {
        base.setButtonsToInSpinState(isInSpin, machineType, enableStopSpin);
        if (isInSpin)
        {
            if (!f_isAutoSpinInProgress)
            {
                Tools.disableButton(AutoSpinBtn.UIButton, "Bt_Auto_Spin_00");
            }

        }
        else
        {
            if (!f_isAutoSpinInProgress)
            {
                Tools.enableButton(AutoSpinBtn.UIButton, "Bt_Auto_Spin_01");               
            } 
        }
    }

    /// <summary>
    /// Toggles auto-spin. The first press marks it pressed, sets the flag and raises onAutoSpin;
    /// the next press reverses each step and raises onAutoSpinStopped.
    /// </summary>
    private void onAutoSpinPressed()
    {
        if (!f_isAutoSpinInProgress)
        {
            AutoSpinBtn.setButtonPressedState(true);
            showAutoSpin();
            onAutoSpin();
        }
        else
        {
            AutoSpinBtn.setButtonPressedState(false);
            disableAutoSpin();
            onAutoSpinStopped();
        }
    }

    public override void showAutoSpin()
    {
        f_isAutoSpinInProgress = true;
        AutoSpinBtn.SetParticleState(true);
    }

    public override void disableAutoSpin()
    {
        f_isAutoSpinInProgress = false;
        AutoSpinBtn.SetParticleState(false);
    }
}
