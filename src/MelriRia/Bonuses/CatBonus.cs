/*
 * Runs the cat bonus. StartBonus sets the score step and splits the bonus total into a pool of win
 * values. Each cat press draws a random value from the pool, adds it to the animated score and
 * reveals the cat. The game ends when a press finds the pool used up, which shows an empty cat, or
 * when every cat has been pressed. It then plays the cash-out sound, closes the screen and calls
 * the stored end delegate.
 */
using MelriRia.Bonuses;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MelriRia.Bonuses {
[RequireComponent(typeof(Screen))]
public class CatBonus : AbstractPresetScoreBonus {
    // Prefab Properties
    private int m_DisplayedScore;
    private int m_Score;

    /// <summary>
    /// The score tween writes through this setter, so the formatted text updates on every tween
    /// step.
    /// </summary>
    public int displayedScoreProp {
        get { return m_DisplayedScore; }
        set {
            m_DisplayedScore = value;
            scoreText.text = Tools.getNumericFormatString(value);
        }
    }

    private int m_currentCount;
    private int m_LevelItemCount;
    private int m_Length;

    private int scoreStep = 25;

    public AudioClip backgroundMusic;
    public AudioClip cashOut;
    public AudioClip collectBall;

    private List<int> adjusted_results = new List<int>();

    Cat[] cats;

    private Screen screen;

    public tk2dTextMesh scoreText;

    private System.Action bonusDoneDelegate;

    private void Start() {
        screen = GetComponent<Screen>();
        cats = GetComponentsInChildren<Cat>();

        m_Length = cats.Length;

        foreach(Cat cat in cats) {
            cat.onCatPress += onCatPress;
        }

        SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);

    }


    /// <summary>
    /// Each value is removed after it is drawn, so each pooled win is paid once. Example: 3 pooled
    /// wins and 6 cats means presses 1 to 3 pay out and press 4 shows an empty cat and ends. If the
    /// pool equals the cat count, the final win ends the game through the count check below.
    /// </summary>
    void onCatPress(Cat cat) {
        if (m_currentCount < m_LevelItemCount) {
            int resultIndex = UnityEngine.Random.Range(0, adjusted_results.Count);
            int win = adjusted_results[resultIndex];
            adjusted_results.RemoveAt(resultIndex);
            addToScore(win);
            cat.Display(true, win);
            SoundManager.sharedManager().playEffect(collectBall);
        }
        else {
            cat.Display(false, 0);
            DisableAll();
            End();
            return;
        }

        m_currentCount++;

        // The count rises only on wins, so this catches the case where the last cat was a win.
        if (m_currentCount == m_Length) {
            DisableAll();
            End();

        }

    }

    void DisableAll() {
        foreach(Cat cat in cats) {
            cat.Disable();
        }
    }

    void End() {
        StartCoroutine(EndRoutine());
    }


    IEnumerator EndRoutine() {
        SoundManager.sharedManager().playEffect(cashOut);
        yield return (new WaitForSeconds(3));
        SoundManager.sharedManager().crossOutBackgroundMusic();
        screen.Close(() => bonusDoneDelegate());

    }

    /// <summary>
    /// Example with a step of 25: 150 passes and fills the pool. 160 logs and returns with the pool
    /// empty, so m_LevelItemCount stays 0 and the first press ends the game.
    /// </summary>
    public void Display(int winAmount) {
        // The total must split into steps of scoreStep, the machine's lowest bonus denomination;
        // any other total shows no results.
        if ((winAmount % scoreStep) != 0) {
            Debug.Log("cant display bonus");
            return;
        }

        LimitedLengthBonusResultsGenerator generator =
            BonusResultsGeneratorFactory.GetResultsGenerator(
            BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength
            ) as LimitedLengthBonusResultsGenerator;

        List<BonusResultEntry> results = generator.GenerateBonusResults(winAmount, 5, scoreStep);

        foreach(BonusResultEntry entry in results) {
            adjusted_results.Add((int)entry.EntryValue);
        }
        m_LevelItemCount = adjusted_results.Count;

    }

	private void addToScore (int score) { 
		// Increase score
		m_Score += score;

		// Add to score with tween
		Go.killAllTweensWithTarget (this);
        // Earlier score tweens on this object are killed first, so rapid wins restart the count-up
        // from the value currently shown toward the new total.
        GoTweenConfig config = new GoTweenConfig();
        config
            .setEaseType(GoEaseType.ExpoOut);

        config.addTweenProperty(new IntTweenProperty("displayedScoreProp", m_Score));

        GoTween scoreTween = new GoTween(this, 1, config, (tween) => {
            // Only the backing field is set here, and the text keeps whatever the last tween step
            // wrote.
            m_DisplayedScore = m_Score;
        });

		// Start the Tween
		Go.addTween(scoreTween);
	}


    public override void StartBonus(int scoreAmount, Action onBonusEnd) {
        this.bonusDoneDelegate = onBonusEnd;
        // The step must be set before Display, because Display's divisibility check and the
        // generator both use it.
        scoreStep = LOWEST_BONUS_DENOMINATOR;
        Display(scoreAmount);
    }
}

}
