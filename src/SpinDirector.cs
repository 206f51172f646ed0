/*
 * Runs one slot-machine spin from the start of the reel animation to the end of its win
 * presentation. startSpin stops the previous presentation and resets per-spin state, then hands
 * the result to the spin animator. If the line animator is still busy, it first cuts that
 * animation short and waits. When the animator raises its end event, onSpinAnimationEnd picks a
 * presentation coroutine by machine type. That coroutine shows line wins and special wins, raises
 * win events and calls EndSpin at the point the display behaviour allows. Pause and Continue flip
 * a flag that PauseSpot and the special-win loops poll, so the presentation halts between steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpinDirector : MonoBehaviour
{
    private const float WIN_TIME = 0.5f;

    /// <summary>
    /// Raised only through EndSpin, whose guard limits it to one call per spin.
    /// </summary>
    public event spinEndCallback onSpinEnd;
    /// <summary>
    /// Raised from beginSpin with the new result just before the reels start animating.
    /// </summary>
    public event spinEndCallback onSpinStart;
    /// <summary>
    /// Raised each time the spin animation ends, before the win presentation coroutine starts.
    /// </summary>
    public event DisplaySpinResultCallBack displaySpinResultCallBack;
    /// <summary>
    /// Raised from beginSpin right after animateSpin starts, and only if something subscribed.
    /// </summary>
    public event StopSpinCanBePerformed onStopSpinCanBePerformedEvent;
    public event OnSpinAnimationEnd spinAnimationEnd;
    /// <summary>
    /// Receives every win shown: line, scatter, bonus and jackpot wins through onLineDisplayed,
    /// plus big wins, level-ups and flying-sack wins.
    /// </summary>
    public event winCallBack onWinCallBack;

    public delegate void spinEndCallback(ISpinResult spinResult);

    public delegate void spinStartCallback(ISpinResult spinResult);

    public delegate void DisplaySpinResultCallBack(ISpinResult spinResult);

    public delegate void StopSpinCanBePerformed();

    public delegate void OnSpinAnimationEnd();

    public delegate void winCallBack(IWin win);

    /// <summary>
    /// Invoked by PauseSpot at each presentation checkpoint reached while not paused.
    /// </summary>
    public Action onPauseSpotEnter;
    protected ISpinAnimator spinAnimator;
    protected LineAnimator m_lineAnimator;
    protected MelriRia.ReelSystem reelSystem;
    protected ISpinResult spinResult;
    /// <summary>
    /// Index into lineWinsList of the next line the looping display shows. startSpin resets it to
    /// 0, and the loop resets it after each full cycle. The classic path reads it while it is still
    /// 0, so it shows only the first line.
    /// </summary>
    private int m_countDisplayedLines;
    /// <summary>
    /// Reset to 0 by startSpin. While it stays 0, any non-empty specialWins list counts as a
    /// pending special result in hasSpecialResultToDisplay.
    /// </summary>
    private int m_symbolsWonIndex;
    private bool m_isPause;
    /// <summary>
    /// Once-per-spin guard for EndSpin, cleared by startSpin.
    /// </summary>
    private bool m_isSpinEndCalled;
    /// <summary>
    /// Set on every startSpin. It decides whether EndSpin may fire before the presentation finishes
    /// and whether losing spins get an extra delay.
    /// </summary>
    private DirectorDisplayBehaviour m_displayBehaviour;
    private bool m_isDisplayWinningSpecialSymbolsFinished;
    /// <summary>
    /// True from the start of the looping line display until the next startSpin.
    /// </summary>
    private bool m_isDisplayingLines;
    /// <summary>
    /// True while the first pass of line and special wins runs. It is cleared before the looping
    /// line display begins.
    /// </summary>
    private bool m_isDisplayingWins;
    protected bool isAutoSpinOn = false;
    /// <summary>
    /// Holds the running presentation so that startSpin can stop it. Otherwise an old coroutine
    /// would keep drawing lines over the next spin.
    /// </summary>
    System.Collections.IEnumerator winDisplayCoroutine;
    private MelriRia.MachineSettings MachineSettings;

    /// <summary>
    /// Must run before any spin. Each call adds another subscription to the line and animator
    /// events, so a second call would double every notification.
    /// </summary>
    public void Construct(ISpinAnimator spinAnimator,LineAnimator i_LineAnimator,MelriRia.ReelSystem reelSystem, MelriRia.MachineSettings machineSettings)
    {
        MachineSettings = machineSettings;    
        this.m_lineAnimator = i_LineAnimator;
        m_lineAnimator.onLineShown += onLineDisplayed;
        this.reelSystem = reelSystem;
        this.spinAnimator = spinAnimator;
        spinAnimator.onAnimationEnd += onSpinAnimationEnd;
    }

    public bool isPaused()
    {
        return m_isPause;
    }

    /// <summary>
    /// Machine types other than the four checked here start no presentation, so nothing on this
    /// path calls EndSpin for them.
    /// </summary>
    public void onSpinAnimationEnd()
    {
        if (spinAnimationEnd != null)
        {
            spinAnimationEnd();
        }
        displaySpinResultCallBack(spinResult);

        // The classic type runs its own presentation coroutine; the normal and cascade types share
        // displayWinCoroutine.
        if (this.MachineSettings.MACHINE_TYPE == MelriRia.MachineType.NORMAL || this.MachineSettings.MACHINE_TYPE == MelriRia.MachineType.CLASSIC_CASCADE ||  this.MachineSettings.MACHINE_TYPE == MelriRia.MachineType.CASCADE)
        {
            // The running coroutine is kept so that the next startSpin can stop it before its flags
            // and counters are reset.
            winDisplayCoroutine = displayWinCoroutine();
            StartCoroutine(winDisplayCoroutine);
        }
        else if(this.MachineSettings.MACHINE_TYPE == MelriRia.MachineType.CLASSIC)
        {
            winDisplayCoroutine = displayWinCoroutineClassic(spinResult);
            StartCoroutine(winDisplayCoroutine);
        }
    }

    /// <summary>
    /// Every presentation path may reach EndSpin more than once, for example early and again at its
    /// end. The flag keeps onSpinEnd to a single call per spin.
    /// </summary>
    protected void EndSpin()
    {

        if (!m_isSpinEndCalled)
        {

            m_isSpinEndCalled = true;
            onSpinEnd(spinResult);
        }

    }

    public bool IsDisplayingLines()
    {
        return m_isDisplayingLines;
    }

    /// <summary>
    /// True while the animator is still spinning, which is when a stop request can take effect.
    /// </summary>
    public virtual bool canStopAnimationInProgress()
    {
        return spinAnimator.IsAnimatingSpin();
    }

    /// <summary>
    /// If nothing has paused, the routine ends at once and callers continue. A listener of
    /// onPauseSpotEnter can call Pause, and the routine then holds the caller until Continue clears
    /// the flag.
    /// </summary>
    public Coroutine PauseSpot()
    {
        if (!m_isPause)
        {
            onPauseSpotEnter();
        }

        return StartCoroutine(PauseRoutine());
    }

    public System.Collections.IEnumerator PauseRoutine()
    {
        while (m_isPause)
        {
            // The flag is polled once per fixed-update step, so Continue takes effect on the next
            // step.
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Displays the winning of classic layout
    /// </summary>
    /// <param name="spinResult"></param>
    /// <returns></returns>
    private IEnumerator displayWinCoroutineClassic(ISpinResult spinResult)
    {
        Debug.Log("CLASSIC coroutine ======");
        // The result flags are copied into locals because each special-win loop below clears its
        // own local to exit.
        bool hasBigWin = spinResult.bigWinType != BIG_WIN_TYPE.NONE;
        bool hasLevelUp = spinResult.hasLevelUp;
        bool hasJackpot = spinResult.hasJackpot;
        bool bAutoSpinDisplay = m_displayBehaviour == DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
        // With these three behaviours, EndSpin waits for the end of the presentation. Any other
        // behaviour ends the spin at once unless a big win or level-up still has to be shown.
        bool holdsSpinEnd = (m_displayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY) ||
                            (m_displayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY_DELAY_LOSE) ||
                            (m_displayBehaviour == DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY);
        yield return PauseSpot();
        if (!holdsSpinEnd && !hasBigWin && !hasLevelUp)
        {
            EndSpin();
        }
        if (spinResult.lineWinsList.Count > 0)
        {
            var coinShowerDuration = 0f;
            // Integer ratio of line winnings to bet picks the coin-shower size: below 3 gives 0,
            // 3-4 gives 2, 5-8 gives 4, above 8 gives 6. For example, a win of 12 on a bet of 2
            // gives 6, so a duration of 4.
            var lineWinMultiplier = spinResult.lineWinAmount/spinResult.bet;
            if (lineWinMultiplier < 5 && lineWinMultiplier >= 3)
            {
                coinShowerDuration = 2;
            }
            else if (lineWinMultiplier >= 5 && lineWinMultiplier <= 8)
            {
                coinShowerDuration = 4;
            }
            else if (lineWinMultiplier > 8)
            {
                coinShowerDuration = 6;
            }

            var showingStepDelay = 0.5f;
            // For ratios below 3 the duration passed is 0.
            m_lineAnimator.BlinkPayTable(coinShowerDuration, this);
            // Only the first winning line is drawn, for half a second, before it is cleared.
            m_lineAnimator.showLineWithSquares(spinResult.lineWinsList[m_countDisplayedLines]);

            yield return new WaitForSeconds(showingStepDelay);
            m_lineAnimator.clearLine();

            if (MachineSettings.SpecialEffects.animateSymbolsOnWin)
            {
                // Runs the staggered shrink-and-restore tween over the winning symbols of that
                // first line.
                animateSymbolsInARow(m_countDisplayedLines);
            }
            if (coinShowerDuration > 0)
            {
                // The coin shower runs for `coinShowerDuration` seconds in auto-spin unless a big
                // win follows, which takes over the presentation instead.
                m_lineAnimator.ShootCoinsFromClassicMachine(coinShowerDuration, this, !hasBigWin);
                if (bAutoSpinDisplay && !hasBigWin) {
                    yield return new WaitForSeconds(coinShowerDuration);
                }
            }
            else if (bAutoSpinDisplay)
            {
                // Auto-spin without a coin shower still holds one second so the win stays visible.
                yield return new WaitForSeconds(1);
            }
        }

        // A losing spin with no big win gets a 0.5 second pause only for the delay-lose behaviour
        // or auto-spin.
        var lineWinsEmpty = spinResult.lineWinsList.Count == 0 && !hasBigWin;
        if (lineWinsEmpty)
        {
            if (m_displayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY_DELAY_LOSE ||
                bAutoSpinDisplay)
            {
                yield return new WaitForSeconds(.5f);
            }
        }

        yield return PauseSpot();

        #region Jackpot
        // Each special-win loop makes two passes. The first shows the win and waits one second,
        // and the second clears the line and exits. While paused, it re-checks every 0.1 seconds
        // without advancing.
        bool specialWinShown = false;
        while (hasJackpot)
        {
            if (m_isPause)
            {
                yield return new WaitForSeconds(0.1f);
                continue;
            }
            if (specialWinShown)
            {
                m_lineAnimator.clearLine();
                hasJackpot = false;
            }
            else
            {
                LineWinData specialWin = spinResult.specialWins.Find(a => a.symbolType == OddsData.SYMBOLS.JACKPOT);
                m_lineAnimator.showLineWithSquares(specialWin, false);

                specialWinShown = true;
                yield return new WaitForSeconds(1);
            }
        }
        yield return PauseSpot();

        #endregion
        #region BigWin
        specialWinShown = false;
        while (hasBigWin)
        {
            if (m_isPause)
            {
                yield return new WaitForSeconds(0.1f);
                continue;
            }
            if (specialWinShown)
            {
                m_lineAnimator.clearLine();
                hasBigWin = false;
            }
            else
            {
                // The big win carries the spin's total winAmount, not just the line winnings.
                onWinCallBack(new BigWin(spinResult.winAmount, spinResult.bigWinType));
                specialWinShown = true;
                yield return new WaitForSeconds(1);
            }
        }
        yield return PauseSpot();

        #endregion BigWin

        #region LevelUp
        specialWinShown = false;
        while (hasLevelUp)
        {
            if (m_isPause)
            {
                yield return new WaitForSeconds(0.1f);
                continue;
            }
            if (specialWinShown)
            {
                m_lineAnimator.clearLine();
                hasLevelUp = false;
            }
            else
            {
                onWinCallBack(new LevelUp(spinResult.levelUpAmount));
                specialWinShown = true;
                yield return new WaitForSeconds(1);
            }
        }
        yield return PauseSpot();

        #endregion LevelUp

        // Final end of the spin. If EndSpin already fired early, the guard makes this a no-op.
        EndSpin();
    }

    /// <summary>
    /// True when special wins remain, judged by m_symbolsWonIndex against the list size, or when
    /// the result has a level-up.
    /// </summary>
    protected bool hasSpecialResultToDisplay()
    {
        bool specialWinResult = m_symbolsWonIndex < spinResult.specialWins.Count;

        bool hasLevelUp = spinResult.hasLevelUp;

        return specialWinResult || hasLevelUp;
    }

    /// <summary>
    /// Displays the winning of normal and cascade machines
    /// </summary>
    /// <returns>The win coroutine.</returns>
    private IEnumerator displayWinCoroutine()
    {
        // Remembers an early EndSpin so the end of the first pass does not need to call it again.
        bool isSpinEnded = false;
        bool hasBigWin = spinResult.bigWinType != BIG_WIN_TYPE.NONE;
        bool hasBonus = spinResult.hasBonus;
        bool hasScatter = spinResult.hasScatter;
        bool hasLevelUp = spinResult.hasLevelUp;
        bool hasJackpot = spinResult.hasJackpot;

        bool isAutoSpin = (m_displayBehaviour == DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY);

        yield return PauseSpot();

        bool holdsSpinEnd = (m_displayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY) || (m_displayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY_DELAY_LOSE) || (m_displayBehaviour == DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY);

        // Ends the spin before any win is shown only when nothing special is pending, no big win
        // exists and the behaviour does not hold the end. An example is a plain line win under
        // NORMAL behaviour.
        if (!hasSpecialResultToDisplay() && !holdsSpinEnd && !hasBigWin)
        {
            EndSpin();
            isSpinEnded = true;
        }

        m_isDisplayingWins = true;

        var isWinningLine = (0 < spinResult.lineWinsList.Count);
        if (isWinningLine)
        {
            var step_time = 0f;
            var step_display = 0f;

            // Auto-spin uses the shorter animation constant and holds all lines for 0.75 seconds
            // instead of 1.5 seconds.
            if (isAutoSpin)
            {

                step_display = LineAnimator.AUTO_SPIN_LINE_ANIMATION_DURATION;
                step_time = 0.75f;
            }
            else 
            {
                step_display = LineAnimator.LINE_ANIMATION_DURATION;
                step_time = 1.5f;
            }

            //display all lines
            m_lineAnimator.showAllLines(spinResult.lineWinsList, step_display);
            yield return new WaitForSeconds(step_time);
            m_lineAnimator.clearLine();
        }

        // A plain loss gets the 0.5 second pause under the same two behaviours as the classic
        // path.
        var lineWinsEmpty = spinResult.lineWinsList.Count == 0 && !hasSpecialResultToDisplay() && !hasBigWin;
        if (lineWinsEmpty)
        {

            if (m_displayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY_DELAY_LOSE ||
                isAutoSpin)
            {

                yield return new WaitForSeconds(.5f);

            }

        }

        yield return PauseSpot();

        // Special wins are shown in a fixed order: bonus, jackpot, big win, level-up, then
        // scatter. Each uses the same two-pass loop.
        bool specialWinShown = false;
        while (hasBonus)
        {
            if (m_isPause)
            {
                yield return new WaitForSeconds(0.1f);
                continue;
            }
            if (specialWinShown)
            {
                m_lineAnimator.clearLine();
                hasBonus = false;
            }
            else
            {

                LineWinData specialWin = spinResult.specialWins.Find(a => a.symbolType == OddsData.SYMBOLS.BONUS);

                m_lineAnimator.showLineWithSquares(specialWin, false);

                specialWinShown = true;
                yield return new WaitForSeconds(1);
            }
        }

        yield return PauseSpot();

        specialWinShown = false;
        while (hasJackpot)
        {

            if (m_isPause)
            {
                yield return new WaitForSeconds(0.1f);
                continue;
            }
            if (specialWinShown)
            {
                m_lineAnimator.clearLine();
                hasJackpot = false;
            }
            else
            {
                LineWinData specialWin = spinResult.specialWins.Find(a => a.symbolType == OddsData.SYMBOLS.JACKPOT);

                m_lineAnimator.showLineWithSquares(specialWin, false);

                specialWinShown = true;
                yield return new WaitForSeconds(1);
            }
        }
        yield return PauseSpot();

        specialWinShown = false;
        while (hasBigWin)
        {

            if (m_isPause)
            {
                yield return new WaitForSeconds(0.1f);
                continue;
            }
            if (specialWinShown)
            {
                m_lineAnimator.clearLine();
                hasBigWin = false;
            }
            else
            {
                onWinCallBack(new BigWin(spinResult.winAmount, spinResult.bigWinType));
                specialWinShown = true;
                yield return new WaitForSeconds(1);
            }
        }
        yield return PauseSpot();

        specialWinShown = false;
        while (hasLevelUp)
        {
            if (m_isPause)
            {
                yield return new WaitForSeconds(0.1f);

                continue;
            }


            if (specialWinShown)
            {
                m_lineAnimator.clearLine();
                hasLevelUp = false;
            }
            else
            {
                onWinCallBack(new LevelUp(spinResult.levelUpAmount));
                specialWinShown = true;
                yield return new WaitForSeconds(1);
            }
        }
        yield return PauseSpot();

        specialWinShown = false;
        while (hasScatter)
        {

            if (m_isPause)
            {
                yield return new WaitForSeconds(0.1f);
                continue;
            }
            if (specialWinShown)
            {
                m_lineAnimator.clearLine();
                hasScatter = false;
            }
            else
            {
                LineWinData specialWin = spinResult.specialWins.Find(a => a.symbolType == OddsData.SYMBOLS.SCATTER);

                m_lineAnimator.showLineWithSquares(specialWin, false);

                specialWinShown = true;
                yield return new WaitForSeconds(1);
            }
        }
        yield return PauseSpot();

        // Non-auto spins end here, before the endless line loop. Auto-spin instead ends after its
        // single pass through the lines below.
        if (!isSpinEnded && !isAutoSpin)
        {
            EndSpin();
        }
        // Waits one frame before switching from the win display to the line loop.
        yield return null;

        m_isDisplayingWins = false;
        bool isDisplayWinningSpecialSymbolsFinished = false;
        bool areAllLinesShown = false;
        m_isDisplayingLines = true;

        #region loop lines
        // Auto-spin shows each line once, 0.7 seconds apiece, then ends the spin so the next spin
        // can follow.
        if (isAutoSpin)
        {
            var stepDelay = 0.7f;
            for (int i = 0; i < spinResult.lineWinsList.Count; i++)
            {
                yield return null;
                m_lineAnimator.showLineWithSquares(spinResult.lineWinsList[i]);
                if (MachineSettings.SpecialEffects.animateSymbolsOnWin)
                {
                    animateSymbolsInARow(i);
                }
                yield return new WaitForSeconds(stepDelay);
                m_lineAnimator.clearLine();
            }

            yield return PauseSpot();
            EndSpin();
        }
        else
        {
            while (true)
            {
                m_lineAnimator.clearLine();
                if (m_countDisplayedLines < spinResult.lineWinsList.Count)
                {
                    areAllLinesShown = false;

                    m_lineAnimator.showLineWithSquares(spinResult.lineWinsList[m_countDisplayedLines]);
                    if (MachineSettings.SpecialEffects.animateSymbolsOnWin)
                    {
                        animateSymbolsInARow(m_countDisplayedLines);
                    }
                    m_countDisplayedLines++;
                }
                else
                {

                    if (!isDisplayWinningSpecialSymbolsFinished)
                    {

                        isDisplayWinningSpecialSymbolsFinished = true;

                    }

                    if (0 < spinResult.lineWinsList.Count)
                    {

                        // Shows all lines after the last single line, then resets the index so the
                        // cycle starts again.
                        m_lineAnimator.showAllLines(spinResult.lineWinsList, LineAnimator.LINE_ANIMATION_DURATION);
                        areAllLinesShown = true;

                    }

                    m_countDisplayedLines = 0;
                }
                var stepTime = (!areAllLinesShown) ? 1f : 1.5f;
                yield return new WaitForSeconds(stepTime);
            }
        }
        #endregion
    }

    /// <summary>
    /// Each winning symbol shrinks to 0.8 over 0.25s, then returns to 1 over the next 0.25s.
    /// Symbols start 0.1s apart, so the third symbol (i = 2) shrinks at 0.2s and restores at 0.45s.
    /// </summary>
    private void animateSymbolsInARow(int lineWinIndex)
    {
        GoTweenFlow flow = new GoTweenFlow();
        List<Vector2> winningSymbols = spinResult.lineWinsList[lineWinIndex].winningSymbols;
        for (int i = 0; i < winningSymbols.Count; i++)
        {
            // The stored coordinates are truncated to int before the symbol is looked up.
            Symbol s = reelSystem.getSymbol((int)(winningSymbols[i].x), (int)(winningSymbols[i].y));
            flow.insert((i * 0.1f), tweenSymbolScale(s, 0.8f, 0.25f));
            flow.insert((i * 0.1f) + 0.25f, tweenSymbolScale(s, 1f, 0.25f));
        }
        flow.play();
    }

    /// <summary>
    /// Scales x and y by scaleFactor and keeps z at 1 so the sprite only changes in the plane. The
    /// completion callback does nothing.
    /// </summary>
    private GoTween tweenSymbolScale(Symbol symbol, float scaleFactor, float tweenTime)
    {
        GoTweenConfig config = new GoTweenConfig();
        config.setEaseType(GoEaseType.ExpoIn);
        ScaleTweenProperty scaleTweenProperty = new ScaleTweenProperty(new Vector3(scaleFactor, scaleFactor, 1), false);
        config.addTweenProperty(scaleTweenProperty);
        config.setEaseType(GoEaseType.SineIn);

        return new GoTween(symbol.sprite.gameObject.transform, tweenTime, config, (tween) =>
        {


        });
    }

    /// <summary>
    /// Invoked by the line animator each time it shows a line. Bonus and jackpot amounts come from
    /// the spin result, not from the line data, while scatter and ordinary lines use the line's own
    /// winAmount.
    /// </summary>
    public void onLineDisplayed(LineWinData lineWinData)
    {
        IWin win;
        if (lineWinData.symbolType == OddsData.SYMBOLS.SCATTER)
        {
            win = new ScatterWin(lineWinData.winAmount);
        }
        else
        {
            if (lineWinData.symbolType == OddsData.SYMBOLS.BONUS)
            {
                BonusResult bonusResult = spinResult.bonusResult;
                win = new BonusWin(bonusResult.bonusWin, bonusResult.bonusScore, bonusResult.bonusMultiplier);
            }
			else if(lineWinData.symbolType == OddsData.SYMBOLS.JACKPOT)
			{
				win = new JackpotWin(spinResult.jackpotWin);
			}
            else
            {
                win = new LineWin(lineWinData.winAmount);
            }
        }
        onWinCallBack(win);
    }

    public void Pause()
    {
        m_isPause = true;
    }

    public void Continue()
    {
        m_isPause = false;
    }

    /// <summary>
    /// Both machine-type branches stop the previous presentation. The reset below then starts the
    /// new spin with fresh counters and an unfired end guard.
    /// </summary>
    public virtual void startSpin(ISpinResult spinResult, DirectorDisplayBehaviour displayBehaviour)
    {
        if (this.MachineSettings.MACHINE_TYPE == MelriRia.MachineType.NORMAL || this.MachineSettings.MACHINE_TYPE == MelriRia.MachineType.CLASSIC_CASCADE ||
		    this.MachineSettings.MACHINE_TYPE == MelriRia.MachineType.CASCADE)
        {
            if (winDisplayCoroutine != null)
            {
                StopCoroutine(winDisplayCoroutine);
            }
        }
        else if(this.MachineSettings.MACHINE_TYPE == MelriRia.MachineType.CLASSIC)
        {
            if (winDisplayCoroutine != null)
            {
                StopCoroutine(winDisplayCoroutine);
            }
        }
           
        m_isDisplayingLines = false;
        m_isDisplayingWins = false;
        m_isSpinEndCalled = false;
        m_countDisplayedLines = 0;
        m_symbolsWonIndex = 0;
        m_displayBehaviour = displayBehaviour;
        // If a line is still animating, it is cut short, and beginSpin runs 0.3 seconds later
        // instead of now.
        if (m_lineAnimator.f_isDuringLineAnimation)
        {
            StartCoroutine(finishAnimatingLineNow(spinResult));

        }
        else
        {
            beginSpin(spinResult);
        }
    }

    public bool IsDisplayingWins()
    {
        return m_isDisplayingWins;
    }

    /// <summary>
    /// Delegates to the animator's check of whether that reel can still be stopped.
    /// </summary>
    public virtual bool IsCurrentReelMoving(int reelIndex)
    {
        return spinAnimator.CanStopReelAnimation(reelIndex);
    }

    public bool IsReelAnimationStarted()
    {
        return spinAnimator.IsAnimatingSpin();
    }

    /// <summary>
    /// Stores the result that the later presentation coroutine reads, so this must run before the
    /// animator's end event fires.
    /// </summary>
    protected void beginSpin(ISpinResult spinResult)
    {
        m_lineAnimator.clearLine();
        this.spinResult = spinResult;
        onSpinStart(spinResult);
        spinAnimator.animateSpin(spinResult);

        if (onStopSpinCanBePerformedEvent != null)
        {
            this.onStopSpinCanBePerformedEvent();
        }

        // A flying-sack win is raised at spin start only when the machine enables it and the
        // result asks for it.
        if(this.MachineSettings.ENABLE_FLYING_SACK)
            if (spinResult.shouldDisplayFlyingSack)
            {
                this.onWinCallBack(new FlyingSackWin(spinResult.flyingSackWinAmount));
            }
    }

    public virtual void StopReelMovement(int reelIndex, int currentFirstVisibleSymbolOnReel)
    {
        spinAnimator.StopReelAnimation(reelIndex,currentFirstVisibleSymbolOnReel);
    }

    /// <summary>
    /// The 0.3 second wait gives the cut-short line animation time to finish before the next spin
    /// clears lines and starts.
    /// </summary>
    protected virtual IEnumerator finishAnimatingLineNow(ISpinResult spinResult)
    {
        m_lineAnimator.finishLineAminationNow();

        yield return new WaitForSeconds(0.3f);
        beginSpin(spinResult);
    }

    public void setIsAutoSpinOn(bool isAutoSpinOn)
    {
        this.isAutoSpinOn = isAutoSpinOn;
    }

    /// <summary>
    /// NORMAL is not one of the holding behaviours, so spins started this way may end before their
    /// wins are shown.
    /// </summary>
    public void startSpin(ISpinResult spinResult)
    {
        startSpin(spinResult, DirectorDisplayBehaviour.NORMAL);
    }

    /// <summary>
    /// Removes any drawn line when the component is disabled.
    /// </summary>
    void OnDisable()
    {
        m_lineAnimator.clearLine();
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
