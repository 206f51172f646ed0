/*
 * A clickable cat for the cat bonus. Clicks reach onCatPress only while the cat is not disabled.
 * Display reveals the outcome: on a win it hides the yarn and floats a "+amount" label, otherwise
 * it switches to the "cat" sprite.
 */
using UnityEngine;

public class Cat : MonoBehaviour {
    public System.Action<Cat> onCatPress;
    public tk2dUIItem catItem;
    public tk2dSprite catSprite;
    public GameObject yarn;

    public tk2dTextMesh scoreText;

    private bool m_Disabled;

    private void Start() {
        scoreText.gameObject.SetActive(false);
        catItem.OnClick += HandleOnClick;
    }

    public void Disable() {
        m_Disabled = true;
    }

    public void Enable() {
        m_Disabled = false;
    }

    /// <summary>
    /// Display always sets the disabled flag, so a revealed cat ignores further clicks unless
    /// Enable is called.
    /// </summary>
    public void Display(bool win, int winAmount) {
        m_Disabled = true;

        if (win) {
            yarn.gameObject.SetActive(false);
            ShowWin(winAmount);
        }
        else {
            catSprite.SetSprite("cat");
        }
    }

    private void ShowWin(int amount) {
        scoreText.gameObject.SetActive(true);
        scoreText.text = "+" + amount;

        GoTweenConfig config = new GoTweenConfig()
                .setEaseType(GoEaseType.ExpoOut);

        PositionTweenProperty move = new PositionTweenProperty(new Vector3(0, 100, 0), true, true);
        config.addTweenProperty(move);

        // The label moves by (0, 100, 0) over 2 seconds with ExpoOut easing and is hidden again
        // when the tween completes.
        GoTween scoreTween = new GoTween(scoreText.transform, 2, config, tween => {
            scoreText.gameObject.SetActive(false);
        });

        // restore easetype back to default, once the tween has taken ExpoOut
        config.setEaseType(default(GoEaseType));

        // Start the Tween
        Go.addTween(scoreTween);
    }

    private void HandleOnClick() {
        if (!m_Disabled) {
            onCatPress(this);
        }
    }

    void Update() {
    }


}
