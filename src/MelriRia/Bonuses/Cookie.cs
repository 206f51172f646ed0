/*
 * A tappable fortune cookie. Taps are forwarded to the owner through onCookieTouch. CrackOpen
 * reveals the result text and ribbon and then immediately calls back. Reset returns the cookie to
 * its unrevealed state. ResetToVIP also plays a shrink, sprite-swap and grow animation, and keeps
 * the button disabled until that animation finishes. Enable and Disable only toggle the button
 * component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses {
public class Cookie : MonoBehaviour {
    // Cookie specific
    public Action onAnimationEnd;
    private EventHandler m_onCookieTouch;
    private EventHandler m_onCookieAnimationEnd;

    public tk2dUIItem cookieButton;
    public tk2dTextMesh cookieText;
    public GameObject ribbonSprite;

    public GameObject cookieButtonImage;
    public SpriteRenderer spriteRenderer;

    private List<Sprite> m_sprites;

    private bool m_wasRevealed;

    public EventHandler onCookieTouch {
        get { return m_onCookieTouch; }
        set { m_onCookieTouch = value; }
    }

    public EventHandler onCookieAnimationEnd {
        get { return m_onCookieAnimationEnd; }
        set { m_onCookieAnimationEnd = value; }
    }

    public List<Sprite> sprites {
        get { return m_sprites; }
        set { m_sprites = value; }
    }

    public bool wasRevealed {
        get { return m_wasRevealed; }
        protected set { m_wasRevealed = value; }
    }

    public CookieData cookieData;
    public bool isLeft;

    private void Start() {
        cookieText.gameObject.SetActive(false);
        cookieButton.OnClick += OnCookieClick;

        // The ribbon stays invisible until CrackOpen enables its renderer.
        ribbonSprite.GetComponent<tk2dSprite>().renderer.enabled = false;
    }

    public void OnCookieClick() {
        // The cookie passes itself as sender, and the owner casts it back to Cookie. A handler
        // must be attached before the first click.
        onCookieTouch(this, null);
    }

    public void Disable() {
        cookieButton.enabled = false;
    }

    public void Enable() {
        cookieButton.enabled = true;
    }

    /*
     * This is to reset the cookies in VIP mode
     */
    public void ResetToVIP() {
        Reset();
        // The button is disabled here and re-enabled only in the completion callback, so taps are
        // blocked while the VIP swap animates.
        Disable();
        switchToVipCookie(() => {
            Enable();
        });

    }

    /*
     * Used to completely reset the cookie state
     * for when we put the other cookies back into
     * their original unrevealed state
     */
    public void Reset() {
        // Only visibility and the revealed flag are reset. The text and the ribbon sprite keep
        // their last values until the next reveal overwrites them.
        wasRevealed = false;
        cookieButton.enabled = true;

        cookieText.gameObject.SetActive(false);
        ribbonSprite.GetComponent<tk2dSprite>().renderer.enabled = false;
    }

    private void switchToVipCookie(Action onCompletion) {
        // The scale is captured before any tween starts, so the grow-back step returns to the real
        // size rather than zero.
        var originalScale = cookieButtonImage.transform.localScale;

        var vipConfig = new GoTweenConfig()
            .setEaseType(GoEaseType.BackOut);

        vipConfig.addTweenProperty(new ScaleTweenProperty(new Vector3(0, 0, 0)));

        var scaleTweenVipLeaving = new GoTween(this.cookieButtonImage.transform, 1, vipConfig,
            tween => {
                // The sprite is swapped at the end of the shrink, while the image has zero scale.
                // Left cookies use "cookie" and right cookies use "cookie-2".
                var newVipCookie = cookieButtonImage.GetComponent<tk2dSprite>();
                if (isLeft) {
                    newVipCookie.SetSprite("cookie");
                }
                else {
                    newVipCookie.SetSprite("cookie-2");
                }
            });

        var reveal = new GoTweenConfig()
            .setEaseType(GoEaseType.BounceOut);

        reveal.addTweenProperty(new ScaleTweenProperty(originalScale));

        var scaleTweenShowCompleted = new GoTween(this.cookieButtonImage.transform, 0.5f, reveal,
            tween => {
                if (onCompletion != null) {
                    onCompletion();
                }

            });

        var tweenChain = new GoTweenChain();
        // The chain runs the 1-second shrink and then the 0.5-second grow, so onCompletion fires
        // about 1.5 seconds after the call.
        tweenChain.append(scaleTweenVipLeaving)
                  .append(scaleTweenShowCompleted)
                  .play();

    }


    /*
     * Used to reveal the cookie result
     */
    public void CrackOpen(CookieData cookieData, Action onAnimationEnd) {
        this.onAnimationEnd = onAnimationEnd;
        wasRevealed = true;

        cookieText.gameObject.SetActive(true);
        cookieButton.enabled = false;

        string score = string.Empty;

        // A zero or negative amount, as in VIP and END entries, leaves the text blank.
        if (0 < cookieData.winAmount) {
            score = cookieData.winAmount.ToString();

        }

        // VIP entries map to VIP, END to NoWin, and every other type to Win.
        WinSound winSound = WinSound.NoWin;

        if (cookieData.type == CookieType.VIP) {
            winSound = WinSound.VIP;
        }
        else if (cookieData.type != CookieType.END) {
            winSound = WinSound.Win;
        }


        ribbonSprite.GetComponent<tk2dSprite>().renderer.enabled = true;

        cookieText.text = score;

        // The callback runs synchronously, before CrackOpen returns. Any animation of the reveal
        // is not awaited.
        onAnimationEnd();

    }

    enum WinSound {
        NoWin,
        VIP,
        Win
    }

    // Update is called once per frame
    void Update() {
    }
}

}
