/*
 * Runs the fortune cookie bonus. StartBonus turns generator results into a queue of cookie
 * outcomes: score entries, VIP entries, and a final END. Each cookie tap dequeues the next
 * outcome, sets the ribbon sprite, plays a crunch and cracks the cookie open. A VIP outcome resets
 * the other cookies and fades to the VIP background. END disables everything, plays the cash-out
 * sound and closes the screen. Score outcomes add to the animated total. The result queue and
 * m_Score are the state shared across taps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MelriRia.Bonuses;

using UnityEngine;

namespace MelriRia.Bonuses {

[RequireComponent(typeof(Screen))]
public class FortuneCookies : AbstractPresetScoreBonus {
    public Action onBonusEnd;
    public AudioClip backgroundMusic;
    public AudioClip cashOut;
    public AudioClip vipUpgrade;
    public AudioClip[] cookieCrunchSound;

    public tk2dTextMesh scoreText;

    private int m_Score;
    private int m_DisplayedScore;

    public int displayedScoreProp {
        get { return m_DisplayedScore; }
        set {
            m_DisplayedScore = value;
            scoreText.text = Tools.getNumericFormatString(value);
        }
    }

    public GameObject background;
    public GameObject vipBackground;

    private readonly int BAD_LUCK_MAX = 75;
    private readonly int GOOD_LUCK_MAX = 150;

    private Screen screen;

    // These are the results that the cookie bonus will return
    private Queue<CookieData> bonusGameResultAmounts;

    private List<Cookie> cookies;

    // Use this for initialization
    void Start() {
        screen = GetComponent<Screen>();
        SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);

        cookies = new List<Cookie>();

        Cookie[] componentsInChildren = this.gameObject.GetComponentsInChildren<Cookie>();
        cookies.AddRange(componentsInChildren);

        foreach(Cookie cookie in componentsInChildren) {
            cookie.onCookieTouch += onCookieTouch;
        }


    }

    private string getSpriteForResult(CookieData cookieData, bool isLeft) {
        string sprite = string.Empty;

        // VIP and END are checked before the amount thresholds, so they win regardless of value.
        // Example: 150 gives "youre-about-to-get-rich", 100 gives "this-is-your-lucky-day" and 50
        // gives "how-fortunate".
        if (cookieData.type == CookieType.VIP) {
            sprite = "ribbon-the-best-is-yet-to-come";
        }
        else if (cookieData.type == CookieType.END) {
            sprite = "ribbon-better-luck-next-time";
        }
        else if (cookieData.winAmount >= GOOD_LUCK_MAX) {
            sprite = "ribbon-youre-about-to-get-rich";
        }
        else if (cookieData.winAmount >= BAD_LUCK_MAX) {
            sprite = "ribbon-this-is-your-lucky-day";
        }
        else {
            sprite = "ribbon-how-fortunate";
        }

        // Right-side cookies use the "-1" variant of the same ribbon.
        if (!isLeft) {
            sprite += "-1";
        }

        return sprite;
    }

    private void addToScore(int score) {
        // Increase score
        m_Score += score;

        // Add to score with tween
        Go.killAllTweensWithTarget(this);

        GoTweenConfig config = new GoTweenConfig()
            .setEaseType(GoEaseType.ExpoOut);

        // The tween drives the displayedScoreProp setter, which reformats scoreText on every step.
        config.addTweenProperty(new IntTweenProperty("displayedScoreProp", m_Score));

        GoTween scoreTween = new GoTween(this, 1, config, (tween) => {
            m_DisplayedScore = m_Score;
        });


        // Start the Tween
        Go.addTween(scoreTween);
    }

    /*
     * Used to reveal the background in VIP mode
     */
    private void fadeBackgroundToVip(Action onCompletion) {
        var imageToFade = background.GetComponent<SpriteRenderer>();

        var config = new GoTweenConfig()
            .setEaseType(GoEaseType.ExpoOut);

        config.addTweenProperty(new ColorTweenProperty("color", new Color(1, 1, 1, 0)));

        // The background's SpriteRenderer fades to transparent white over 2 seconds before the
        // callback runs.
        var fadeTween = new GoTween(imageToFade, 2, config, (tween) => {
            onCompletion();
        });

        Go.addTween(fadeTween);
    }

    private void onCookieTouch(object sender, EventArgs args) {
        var cookie = (sender as Cookie);

        // The outcome is drawn at tap time, so results follow tap order, not which cookie is
        // tapped.
        var cookieData = getNextResult();

        var spriteForResult = getSpriteForResult(cookieData, cookie.isLeft);

        // The ribbon sprite is set before CrackOpen makes the ribbon renderer visible, so the
        // right ribbon appears on reveal.
        cookie.ribbonSprite.GetComponent<tk2dSprite>().SetSprite(spriteForResult);

        // disable pressing until not revealed
        cookie.cookieButton.enabled = false;

        // Sound effect for crumbling
        SoundManager.sharedManager().playEffect(cookieCrunchSound[UnityEngine.Random.Range(0, cookieCrunchSound.Length)]);
        
        // CrackOpen calls this lambda synchronously, so the VIP, END or score handling happens
        // within the same tap.
        cookie.CrackOpen(cookieData, () => {

            if (cookieData.type == CookieType.VIP) {
                this.ResetToVip(cookie);
            }
            else if (cookieData.type == CookieType.END) {
                this.End();
            }
            else {
                this.addToScore(cookieData.winAmount);
            }

        });
    }

    /*
     * Reset the cookies to VIP mode
     */
    private void ResetToVip(Cookie vipCookie) {
        // The VIP cookie keeps its revealed ribbon for now. All cookies, including it, are then
        // disabled during the 2-second wait and the fade.
        foreach(Cookie cookieToReset in cookies) {
            if (cookieToReset != vipCookie) {
                cookieToReset.Reset();
            }
        }

        Disable();

        StartCoroutine(VipRoutine());
    }

    IEnumerator VipRoutine() {
        yield return (new WaitForSeconds(2));
        SoundManager.sharedManager().playEffect(vipUpgrade);
        // Once the fade completes, the old background is deactivated and every cookie runs its VIP
        // swap, which re-enables each cookie when its own animation ends.
        fadeBackgroundToVip(() => {
            background.SetActive(false);

            foreach(Cookie cookie in cookies) {
                cookie.ResetToVIP();
            }
        });



    }

    /*
     * Handle ending the bonus
     */
    private void End() {
        Disable();
        StartCoroutine(EndRoutine());
    }

    IEnumerator EndRoutine() {
        SoundManager.sharedManager().playEffect(cashOut);
        // The 4-second pause lets the cash-out sound play before the music fades and the screen
        // closes. onBonusEnd runs only in the close callback.
        yield return (new WaitForSeconds(4));
        SoundManager.sharedManager().crossOutBackgroundMusic();
        screen.Close(
            () => {                
                onBonusEnd();               
            }
        );
       
       
    }

    private void Destroy() {
        foreach(Cookie cookie in cookies) {
            cookie.onCookieTouch -= onCookieTouch;
        }
    }

    private void Enable() {
        foreach(Cookie cookie in cookies) {
            cookie.Enable();
        }
    }

    private void Disable() {
        foreach(Cookie cookie in cookies) {
            cookie.Disable();
        }
    }

    private CookieData getNextResult() {
        if (0 < bonusGameResultAmounts.Count) {
            // This expects the queue set by StartGameWithResult.
            return bonusGameResultAmounts.Dequeue();
        }

        // If the queue is empty, the tap yields a plain 100-point score.
        return new CookieData(100, CookieType.SCORE);
    }

    public void StartGameWithResult(Queue<CookieData> bonusGameResult) {
        bonusGameResultAmounts = bonusGameResult;
    }

    public override void StartBonus(int scoreAmount, Action onBonusEnd) {

        LimitedLengthWithLevelsBonusResultsGenerator resultsGenerator =
            BonusResultsGeneratorFactory.GetResultsGenerator(
            BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithLevels) as LimitedLengthWithLevelsBonusResultsGenerator;

        resultsGenerator.m_MaxLevels = 1;
        resultsGenerator.m_LevelItemsAmount = 6; // Might be better to pass how many wins in total and max wins. For now its a hack ;)
        // The generator receives the bonus total, 11, and a step of 25.
        List<BonusResultEntry> results = resultsGenerator.GenerateBonusResults(scoreAmount, 10 + 1, 25);

        Queue<CookieData> resultQueue = new Queue<CookieData>();

        for(int i = 0; i < results.Count; i++) {
            // Decimal entries become score cookies with the value truncated to int. Any other
            // entry type becomes a VIP cookie worth 0. Example: [50, non-decimal, 100] gives SCORE
            // 50, VIP, SCORE 100, then END.
            if (results[i].EntryType == BonusEntryType.DecimalValue) {
                resultQueue.Enqueue(new CookieData((int)results[i].EntryValue, CookieType.SCORE));
            }
            else {
                resultQueue.Enqueue(new CookieData(0, CookieType.VIP));
            }



        }

        // The END entry is always last, so the game ends on the tap after all generated results
        // are used.
        resultQueue.Enqueue(new CookieData(0, CookieType.END));

        // The handler is added with +=, so each StartBonus call adds another callback to run on
        // close.
        this.onBonusEnd += onBonusEnd;
        this.StartGameWithResult(resultQueue);
    }



}

}
