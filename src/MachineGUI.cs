/*
 * Connects the slot machine's tk2d buttons and labels to the game logic in both directions. Awake
 * builds the level and balance helper components, and Start then subscribes a private handler to
 * each button. Each handler raises a public event or Action for a controller to handle. The
 * controller pushes state back through setters for bet, win, balance, jackpot, level and free
 * spins. It also calls setButtonsToInSpinState around each spin to lock or unlock the controls.
 * The spin-state and collect flags are shared between setCollectState and setButtonsToInSpinState,
 * so the collect button ends up right whichever of the two is called last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;
using MelriRia.GUI;

public class MachineGUI : MonoBehaviour
{
    public delegate void spinPressed();
    public delegate void moreGamesPressed();
    public delegate void openStorePressed();
    public delegate void settingsPressed();
    public delegate void infoPressed();
    public delegate void collectPressed();
    public delegate void betUpPressed();
    public delegate void betDownPressed();
    public delegate void maxBetPressed();

    /// <summary>
    /// Raised when the spin button reports a hold-for-auto. They are invoked without a null check,
    /// so a listener must be attached before the button can fire.
    /// </summary>
    public Action onAutoSpin;
    public Action onAutoSpinStopped;

    public SpinButton spinButton;
    public tk2dUIItem reelsSpinButton;
    public tk2dUIItem moreGamesButton;
    public tk2dUIItem openStoreButton;
    public tk2dUIItem settingsButton;
    public tk2dUIItem menuButton;

    public CollectButton collectButton;
    public tk2dTextMesh winLabel;
    public tk2dTextMesh balanceLabel;
    public GameObject freeSpinsContainer;
    public GameObject SparkelsOnFreeSpinsContainer;
    public tk2dTextMesh freeSpinsAmount;
    public tk2dTextMesh levelLabel;
    public tk2dTextMesh scoreLabel;

    public GameObject jackpotBar;
    public tk2dTextMesh jackpotLabel;
    public tk2dTextMesh betLabel;
    public tk2dTextMesh totalBetLabel;

    public tk2dUIItem betUpButton;
    public tk2dUIItem betDownButton;
    public tk2dUIItem maxBetButton;
    public tk2dUIItem FBButton;

    public GameObject SparkelsOnBetUpObject;
    public tk2dUIProgressBar scoreProgressBar;

    private LocalisedText f_MoreGamesText;


    /// <summary>
    /// Set only by showAutoSpin and disableAutoSpin. It keeps setButtonsToInSpinState from locking
    /// the spin button while auto-spin runs, so the button stays usable.
    /// </summary>
    private bool f_isAutoSpin;
    /// <summary>
    /// True between setButtonsToInSpinState(true) and setButtonsToInSpinState(false).
    /// setCollectState reads it to defer enabling the collect button.
    /// </summary>
    private bool f_isMachineInSpinState;
    /// <summary>
    /// Last value passed to setCollectState. It is reapplied to the collect button when a spin
    /// ends.
    /// </summary>
    private bool f_isCollectButtonActive;

    /// <summary>
    /// Last positive win shown. setWinAmount compares against it to decide whether to spawn the win
    /// sparkle effect.
    /// </summary>
    private long m_oldWinValue = 0;

    private MachineSettings machineSettings;
    private GUILevelComponent m_levelComponent;
    private GUIBalanceComponent m_GUIBalanceComponent;

    public event betUpPressed onBetUpPressed;
    public event betDownPressed onBetDownPressed;
    public event maxBetPressed onMaxBetPressed;
    public event spinPressed onSpinPressed;
    /// <summary>
    /// Several events reuse another button's delegate type. All of these delegates are
    /// parameterless and return void, so the type only fixes the signature.
    /// </summary>
    public event spinPressed onCollectPressed;
    public event spinPressed onInfoPressed;
    public event moreGamesPressed onMoreGamesPressed;
    public event moreGamesPressed onOpenStorePressed;
    public event settingsPressed onSettingsPressed;
    /// <summary>
    /// Cleared by the first SpinPressed, which makes the spin button capture its text positions
    /// before anything moves that text.
    /// </summary>
    private bool isFirstSpin = true;

    /// <summary>
    /// Runs before Start, so the helper components and the more-games text exist before any handler
    /// or setter can use them.
    /// </summary>
    private void Awake()
    {
        m_levelComponent = new GUILevelComponent(scoreProgressBar, levelLabel, scoreLabel);
        m_GUIBalanceComponent = GUIBalanceComponent.Create(balanceLabel, gameObject);
        f_MoreGamesText = moreGamesButton.GetComponentInChildren<LocalisedText>();
    }

    protected virtual void Start()
    {
        initSpinButton();
        reelsSpinButton.OnClick += SpinPressed;
        moreGamesButton.OnClick += MoreGamesPressed;
        openStoreButton.OnClick += OpenStorePressed;
        settingsButton.OnClick += SettingsPressed;
        menuButton.OnDown += MenuPressed;
        FBButton.OnDown += FBPressed;
        betUpButton.OnClick += betUpPress;
        betDownButton.OnClick += betDownPress;
        // The max-bet button is optional in the scene, so it is subscribed only when assigned.
        if (maxBetButton != null)
        {
            maxBetButton.OnClick += maxBetPress;
        }
        collectButton.OnCollectPress += onCollectPress;
        m_oldWinValue = 0;
    }

    /// <summary>
    /// Virtual so a subclass can wire only the plain spin callback and drop the hold-for-auto path.
    /// </summary>
    protected virtual void initSpinButton()
    {
        spinButton.onSpin += SpinPressed;
        spinButton.onAutoSpin += OnAutoSpin;
    }

    void OnAutoSpin()
    {
        onAutoSpin();
    }

    void stopAutoSpin()
    {
        onAutoSpinStopped();
    }

    public virtual void showAutoSpin()
    {
        f_isAutoSpin = true;
        spinButton.ShowAutoSpin();
    }

    public virtual void disableAutoSpin()
    {
        f_isAutoSpin = false;
        spinButton.StopAutoSpin();
    }

    /// <summary>
    /// Locks or unlocks the controls around a spin. Entering a spin disables store, settings, more
    /// games, bet and collect. The spin buttons are disabled only when auto-spin is off and the
    /// machine is a cascade type or stopping is not allowed. For example, a non-cascade spin with
    /// enableStopSpin true leaves spin enabled, presumably so it can stop the reels. Leaving a spin
    /// re-enables everything, but collect is re-enabled only if setCollectState last allowed it.
    /// Each button gets the 00-suffixed sprite name when disabled and the 01-suffixed one when
    /// enabled.
    /// </summary>
    public virtual void setButtonsToInSpinState(bool isInSpin, MachineType machineType, bool enableStopSpin)
    {
        f_isMachineInSpinState = isInSpin;

        if (isInSpin)
        {
            if (!f_isAutoSpin)
            {
                if (machineType == MachineType.CASCADE || !enableStopSpin)
                {
                    Tools.disableButton(spinButton.UIButton, "Bt_spin00");
                    Tools.disableButton(reelsSpinButton);
                }
            }
            Tools.disableButton(openStoreButton, "Bt_buy00");
            Tools.disableButton(settingsButton, "Bt_settings-00");
            Tools.disableButton(moreGamesButton, "Bt_more_games-00");

            Tools.disableButton(betDownButton, "Bt_minus-00");
            Tools.disableButton(betUpButton, "Bt_plus-00");
            Tools.disableButton(maxBetButton, "Bt_max_bet-00");

            collectButton.setEnabled(false);
        }
        else
        {
            Tools.enableButton(spinButton.UIButton, "Bt_spin01");
            Tools.enableButton(reelsSpinButton);
            Tools.enableButton(openStoreButton, "Bt_buy01");
            Tools.enableButton(settingsButton, "Bt_settings-01");
            Tools.enableButton(moreGamesButton, "Bt_more_games-01");

            Tools.enableButton(betDownButton, "Bt_minus-01");
            Tools.enableButton(betUpButton, "Bt_plus-01");
            Tools.enableButton(maxBetButton, "Bt_max_bet-01");

            if (f_isCollectButtonActive)
            {
                collectButton.setEnabled(true);
            }
        }
    }

    public void DisableSpinButton()
    {
        Tools.disableButton(spinButton.UIButton, "Bt_spin00");
        Tools.disableButton(reelsSpinButton);
    }
    
    public void EnableSpinButton()
    {
        Tools.enableButton(spinButton.UIButton, "Bt_spin01");
	    Tools.enableButton(reelsSpinButton);
    }

    /// <summary>
    /// Always updates the collect display. While a spin is running, enabling is deferred to
    /// setButtonsToInSpinState(false) through f_isCollectButtonActive.
    /// </summary>
    public void setCollectState(bool canCollect, string collectTimeString)
    {
        f_isCollectButtonActive = canCollect;
        collectButton.Display(canCollect, collectTimeString);
        if (!f_isMachineInSpinState)
        {
            collectButton.setEnabled(canCollect);
        }
    }

    public void setBetDownButtonState(bool enabled)
    {
        if (enabled)
        {
            Tools.enableButton(betDownButton, "Bt_minus-01");
        }
        else
        {
            Tools.disableButton(betDownButton, "Bt_minus-00");
        }
    }

    public void setBetUpButtonState(bool enabled)
    {
        if (enabled)
        {
            Tools.enableButton(betUpButton, "Bt_plus-01");
        }
        else
        {
            Tools.disableButton(betUpButton, "Bt_plus-00");
        }
    }

    public void setMaxBetButtonState(bool enabled)
    {
        if (enabled)
        {
            Tools.enableButton(maxBetButton, "Bt_max_bet-01");
        }
        else
        {
            Tools.disableButton(maxBetButton, "Bt_max_bet-00");
        }
    }

    /// <summary>
    /// On the first call, loads the sparkle prefab from Resources, places it at the bet-up button's
    /// sprite and parents it to this object. Later calls just reactivate the existing instance
    /// until destroySparklesOnBet clears it.
    /// </summary>
    public void showNewMaxBet()
    {
        if (SparkelsOnBetUpObject == null)
        {
            GameObject sparkelsOnBetUpExample = (GameObject)Resources.Load("Prefabs/Effect/SparkelsOnBetUp");
            SparkelsOnBetUpObject = (GameObject)Instantiate(sparkelsOnBetUpExample);
            SparkelsOnBetUpObject.gameObject.transform.position = betUpButton.GetComponentInChildren<tk2dSprite>().gameObject.transform.position;
            SparkelsOnBetUpObject.transform.parent = this.transform;
        }
        if (SparkelsOnBetUpObject != null)
        {
            SparkelsOnBetUpObject.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Called when bet-up or max-bet is pressed. Clearing the reference makes the next
    /// showNewMaxBet create a fresh instance.
    /// </summary>
    public void destroySparklesOnBet()
    {
        if (SparkelsOnBetUpObject != null)
        {
            Destroy(SparkelsOnBetUpObject);
            SparkelsOnBetUpObject = null;
        }
    }

    /// <summary>
    /// On the first call, creates the sparkle effect as a sibling of the free-spins container. It
    /// copies the container's scale and sits 0.1 lower in z. The parent is set before the world
    /// position, so the position holds under the new parent. A count above zero hides the spin
    /// button, shows the container and turns emission on. Zero or a negative count does the
    /// reverse. The count label is updated in both cases.
    /// </summary>
    public void setFreeSpins(int freeSpins)
    {
        if (SparkelsOnFreeSpinsContainer == null)
        {
            GameObject sparkelsOnContainerFreeSpinsExample = (GameObject)Resources.Load("Prefabs/Effect/SparkelsOnFreeSpinsContainer");
            SparkelsOnFreeSpinsContainer = (GameObject)Instantiate(sparkelsOnContainerFreeSpinsExample);
            GameObject freeSpinsObj = freeSpinsContainer;
            SparkelsOnFreeSpinsContainer.gameObject.transform.parent = freeSpinsObj.gameObject.transform.parent;
            SparkelsOnFreeSpinsContainer.gameObject.transform.position = new Vector3(freeSpinsObj.gameObject.transform.position.x, freeSpinsObj.gameObject.transform.position.y, freeSpinsObj.gameObject.transform.position.z - 0.1f);
            SparkelsOnFreeSpinsContainer.gameObject.transform.localScale = freeSpinsObj.gameObject.transform.localScale;
        }
        freeSpinsAmount.text = freeSpins.ToString();
        if (freeSpins > 0)
        {
            spinButton.gameObject.SetActive(false);
            freeSpinsContainer.SetActive(true);
            foreach (ParticleSystem particle in SparkelsOnFreeSpinsContainer.GetComponentsInChildren<ParticleSystem>())
            {
                particle.enableEmission = true;
            }
        }
        else
        {
            spinButton.gameObject.SetActive(true);
            freeSpinsContainer.SetActive(false);
            foreach (ParticleSystem particle in SparkelsOnFreeSpinsContainer.GetComponentsInChildren<ParticleSystem>())
            {
                particle.enableEmission = false;
            }
        }
    }

    public void setBet(int bet)
    {
        betLabel.text = Tools.getNumericFormatString(bet);
    }

    public void setTotalBet(int totalBet)
    {
        totalBetLabel.text = Tools.getNumericFormatString(totalBet);
    }

    /// <summary>
    /// A sparkle effect is spawned at the label's top edge (its y plus half its rendered height)
    /// only when the amount is positive and differs from m_oldWinValue. The stored value changes
    /// only on positive amounts. The label text is updated on every call.
    /// </summary>
    public void setWinAmount(long winAmount)
    {
        if (m_oldWinValue != winAmount)
        {
            if (winAmount > 0)
            {
                m_oldWinValue = winAmount;
                GameObject sparkelsOnWinExample = (GameObject)Resources.Load("Prefabs/Effect/SparkelsOnWin");
                GameObject sparkelsOnWin = (GameObject)Instantiate(sparkelsOnWinExample);
                sparkelsOnWin.transform.position = new Vector3(winLabel.gameObject.transform.position.x, winLabel.gameObject.transform.position.y + winLabel.gameObject.renderer.bounds.extents.y, winLabel.gameObject.transform.position.z);
            }
            
        }
        winLabel.text = Tools.getNumericFormatString(winAmount);
    }

    /// <summary>
    /// Uses a rise animation duration of 1. setBalanceImmediate skips the animation.
    /// </summary>
    public void setBalance(long balance)
    {
        setBalance(balance, 1);
    }

    public void setBalanceImmediate(long balance)
    {
        m_GUIBalanceComponent.setImmediate(balance);
    }

    public void setBalance(long balance, float riseAnimationDuration)
    {
        m_GUIBalanceComponent.setBalance(balance, riseAnimationDuration);
    }

    public void addToDisplayedBalance(long change)
    {
        m_GUIBalanceComponent.addToDisplayedBalance(change);
    }

    public void setScore(long score, int currentLevel)
    {
        m_levelComponent.setScore(score, currentLevel);
    }

    public void setLevel(int level)
    {
        m_levelComponent.setLevel(level);
    }

    /// <summary>
    /// Amounts above 10,000,000 shrink the label to 0.9 scale; for example, 12,000,000 does, while
    /// 10,000,000 itself does not. Smaller amounts leave the scale as it already is.
    /// </summary>
    public void setJackpot(long jackpot)
    {
        jackpotLabel.text = Tools.getNumericFormatString(jackpot);
        if (jackpot > 10000000)
        {
            jackpotLabel.scale = new Vector3 (0.9f, 0.9f, 1.0f);
        }
        
    }

    /// <summary>
    /// Tweens the bar by (0,-170,0) over 0.5 s with a BackOut ease, then schedules the opposite
    /// tween. The delay starts together with the pop-out, so duration 3 starts the retraction 3 s
    /// after the call.
    /// </summary>
    public void popOutJackpotBar(float duration)
    {
        var config = new GoTweenConfig()
             .addTweenProperty( new PositionTweenProperty(new Vector3( 0,-170,0), true, true))
             .setEaseType(GoEaseType.BackOut);

        var goTween = new GoTween(jackpotBar.transform, 0.5f, config);

        // apply the config and begin the animation
        Go.addTween(goTween);

        StartCoroutine(retractJackpotAfterDelay(duration));
    }

    IEnumerator retractJackpotAfterDelay(float delay) {
        yield return new WaitForSeconds(delay);
        retractJackpotBar();
    }

    public void retractJackpotBar()
    {
        var config = new GoTweenConfig()
             .addTweenProperty(new PositionTweenProperty (new Vector3(0,170,0), true, true))
             .setEaseType(GoEaseType.BackOut);

        var goTween = new GoTween(jackpotBar.transform, 0.5f, config);

        // apply the config and begin the animation
        Go.addTween(goTween);
    }

    void infoPress()
    {
        onInfoPressed();
    }

    /// <summary>
    /// Removes the max-bet sparkle before notifying listeners, so the hint disappears once the bet
    /// changes. maxBetPress does the same.
    /// </summary>
    void betUpPress()
    {
        destroySparklesOnBet();
        onBetUpPressed();
    }

    void betDownPress()
    {
        onBetDownPressed();
    }

    void onCollectPress()
    {
        onCollectPressed();
    }

    void maxBetPress()
    {
        destroySparklesOnBet();
        onMaxBetPressed();
    }

    /// <summary>
    /// Virtual so a subclass can block manual spins while its own auto-spin runs.
    /// </summary>
    public virtual void SpinPressed()
    {
        if(isFirstSpin)
        {
            isFirstSpin = false;
            spinButton.updateTextualPositions();
        }
        onSpinPressed();
    }

    void MoreGamesPressed()
    {
        onMoreGamesPressed();
    }

    void SettingsPressed()
    {
        onSettingsPressed();
    }

    void OpenStorePressed()
    {
        onOpenStorePressed();
    }

    /// <summary>
    /// Detaches handlers before loading MenuScene so this object's callbacks are not run during the
    /// scene change.
    /// </summary>
    void MenuPressed()
    {
        disableEvents();
        Application.LoadLevel("MenuScene");
    }

    void FBPressed()
    {}

    void disableEvents()
    {
        reelsSpinButton.OnDown -= SpinPressed;
        openStoreButton.OnDown -= OpenStorePressed;
        moreGamesButton.OnDown -= MoreGamesPressed;
        menuButton.OnDown -= MenuPressed;
    }

    private void Update()
    {} 

    public void setMoreGamesButtonText(string text)
    {
        f_MoreGamesText.SetText(text);
    }
}
