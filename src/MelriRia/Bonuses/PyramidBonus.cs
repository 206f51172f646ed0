/*
 * Runs a pyramid bonus over a preset list of wins that StartBonus fills from a generated result
 * list. Start flashes each brick layer in turn, turns them all off and enables the first layer.
 * Each pick takes the next win, shows it, animates the running score, then sinks the pyramid and
 * enables the next layer. A pick with no wins left cashes out, and a win taken on the last layer
 * also ends the game; EndRoutine then closes the screen and calls the stored callback.
 */
using UnityEngine;
using System.Collections;
using MelriRia;
using System.Collections.Generic;
using System;

namespace MelriRia.Bonuses
{
[RequireComponent (typeof (Screen))]
public class PyramidBonus : AbstractPresetScoreBonus
{
    private Screen bonusScreen;
    private BrickLayer[] brickLayers;
    private int brickLayerIndex = 0;
    private Action bonusEndCallback;

    public AudioClip backgroundMusic;
    public AudioClip cashOut;
    public AudioClip brickCrack;
    public AudioClip pyramidSink;
    public AudioClip[] brickWin;

    public GameObject pyramid;

    private List<int> wins = new List<int>();
    private int currentScore = 0;

    
    public tk2dTextMesh scoreText;
    /// <summary>
    /// The setter is the target of the score tween in addToScore, so each tween step rewrites the
    /// label with the formatted value.
    /// </summary>
    public int displayedScoreProp
    {
        set
        {
            displayedScore = value;
            scoreText.text = Tools.getNumericFormatString(value);
        }
        get
        {
            return displayedScore;
        }
    }

    private int displayedScore;

	// Use this for initialization
	void Start ()
    {
        bonusScreen = GetComponent<Screen>();
        SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);

        brickLayers = GetComponentsInChildren<BrickLayer>();
        foreach (BrickLayer brickLayer in brickLayers)
        {
            brickLayer.onBrickSelect += onBrickLayerSelect;
        }

        StartCoroutine(showLights());
	}

    void MovePyramidDown(Action OnEnd)
    {
        // The 2 second wait lets the revealed win show before the 1 second sink tween, and OnEnd
        // runs only when that tween completes.
        StartCoroutine(MovePyramidDownAfterDelay(OnEnd, 2.0f));
    }

    IEnumerator MovePyramidDownAfterDelay(Action OnEnd, float delay)
    {
        yield return new WaitForSeconds(delay);
        
        
        SoundManager.sharedManager().playEffect(pyramidSink);

        GoTweenConfig movePyramidConfig = new GoTweenConfig();
        movePyramidConfig.setEaseType(GoEaseType.SineInOut);

        movePyramidConfig.addTweenProperty(new PositionTweenProperty(new Vector3(0, -93, 0), true, true));

        GoTween movePyramidTween = new GoTween(pyramid.transform, 1.0f, movePyramidConfig, (AbstractGoTween tween) =>
        {
            OnEnd();
        });
        Go.addTween(movePyramidTween);
    }

    void StartGame()
    {
        BrickLayer bottomBrickLayer = brickLayers[brickLayerIndex];
        bottomBrickLayer.ShowEnabled(true);
        bottomBrickLayer.Enable();
    }

    void MoveToNextBrickLayer()
    {
        foreach (BrickLayer bl in brickLayers)
        {
            bl.Disable();
        }

        // Entering the last layer enables it without the active highlight, unlike lower layers;
        // with four layers, going from index 2 to 3 takes this branch. Once on the last layer
        // neither branch runs, so nothing is enabled again.
        if (brickLayerIndex == brickLayers.Length - 2)
        {
            brickLayerIndex++;
            brickLayers[brickLayerIndex].ShowEnabled(false);
            brickLayers[brickLayerIndex].Enable();
        }
        else if (brickLayerIndex < brickLayers.Length - 1)
        {
            brickLayerIndex++;
            BrickLayer currentBrickLayer = brickLayers[brickLayerIndex];
            currentBrickLayer.ShowEnabled(true);
            currentBrickLayer.Enable();
        }

    }

    void onBrickLayerSelect(BrickLayer brickLayer)
    {

        // A single remaining win taken on the last layer ends the game at once without sinking; on
        // any lower layer this case falls through to the ordinary branch below.
        if (wins.Count == 1)
        {
            if(brickLayerIndex == brickLayers.Length - 1)
            {
                int win = wins[0];
                brickLayer.Display(win, false);
                addToScore(win);
                wins.RemoveAt(0);

                brickLayer.ShowEnabled(true);
                brickLayer.Disable();

                SoundManager.sharedManager().playEffect(brickWin[0]);

                EndGame();
                return;
            }
        }
        
        if (0 < wins.Count)
        {
            int win  = wins[0];
            brickLayer.Display(win, false);
            addToScore(win);
            wins.RemoveAt(0);
            brickLayer.Disable();
            MovePyramidDown(() =>
                {
                    MoveToNextBrickLayer();
                });

            SoundManager.sharedManager().playEffect(brickCrack);
            // Random.Range with ints excludes the upper bound, so any clip can be chosen here;
            // index 0 is also used for the top-layer win.
            SoundManager.sharedManager().playEffect(brickWin[UnityEngine.Random.Range(0, brickWin.Length)]);
        }
        else
        {
            // An empty wins list makes this pick the cash-out: the selected brick's sprite is
            // hidden and the game ends.
            brickLayer.Disappear();
            brickLayer.Disable();
            SoundManager.sharedManager().playEffect(cashOut);

            EndGame();
        }

    }

    void addToScore(int score)
    {
        currentScore += score;

        // Stops the previous score tween, so quick successive wins restart the count from the
        // value already on screen.
        Go.killAllTweensWithTarget(this);

        GoTweenConfig scoreConfig = new GoTweenConfig();
        scoreConfig.setEaseType(GoEaseType.SineInOut);

        // Absolute target: with 100 earned and a new win of 50, the label counts up to 150 over
        // one second.
        scoreConfig.addTweenProperty(new IntTweenProperty("displayedScoreProp", currentScore, false));

        GoTween scoreTween = new GoTween(this, 1.0f, scoreConfig, (AbstractGoTween tween) =>
        {
            // Sets the backing field directly, so the label keeps the text from the tween's final
            // step.
            displayedScore = currentScore;
        });
        Go.addTween(scoreTween);
    }

    IEnumerator showLights()
    {
        foreach (BrickLayer brickLayer in brickLayers)
        {
            // Layers light up one by one, 0.5 seconds apart, and stay lit until all are switched
            // off together.
            brickLayer.ShowEnabled(true);
            yield return new WaitForSeconds(0.5f);
        }

        foreach (BrickLayer brickLayer in brickLayers)
        {
            brickLayer.ShowEnabled(false);
        }

        StartGame();
    }

    void EndGame()
    {
        StartCoroutine(EndRoutine());
    }

    IEnumerator EndRoutine()
    {
        yield return new WaitForSeconds(3f);

        SoundManager.sharedManager().crossOutBackgroundMusic();
        bonusScreen.Close(() =>
            {
                // Invoked without a null check, so StartBonus must have stored a callback before
                // the game ends.
                bonusEndCallback();
            });
    }

    public override void StartBonus(int scoreAmount, Action onBonusEnd)
    {
        LimitedLengthBonusResultsGeneratorWithCompletionReward generator = (LimitedLengthBonusResultsGeneratorWithCompletionReward)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithCompletionReward);
        // Only DecimalValue entries below become wins, so there can be fewer picks than returned
        // entries.
        List<BonusResultEntry> resultEntries = generator.GenerateBonusResults(scoreAmount, 4, 25);

        for (int i = 0; i < resultEntries.Count; i++)
        {
            if (resultEntries[i].EntryType == BonusEntryType.DecimalValue)
            {
                wins.Add((int)resultEntries[i].EntryValue);
            }
        }

        // += adds to any callback already stored, so calling StartBonus twice makes EndRoutine
        // invoke both.
        bonusEndCallback += onBonusEnd;
    }
	
	// Update is called once per frame
	void Update ()
    {
	}

}
}
