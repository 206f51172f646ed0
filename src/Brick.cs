/*
 * Represents one selectable brick. A tk2dUIItem click is forwarded through onBrickSelect only
 * while isEnabled is true, and the owner then calls Display or Disappear to reveal the result.
 * ShowEnabled swaps between the original sprite and its "-active" variant. Display either hides
 * the sprite or fades it out, then shows the win as text that can float upward.
 */
using UnityEngine;
using System;

public class Brick : MonoBehaviour
{
    public System.Action<Brick> onBrickSelect;
    public bool isEnabled;

    public GameObject brickSprite;
    public bool removeSpriteOnSelection;
    public bool scoreShouldFloatUp;

    private String originalSpriteName;
    private tk2dUIItem uiItem;
    private tk2dTextMesh scoreText;

	void Awake()
    {
        tk2dSprite sprite = brickSprite.GetComponent<tk2dSprite>();
        // Stored before any swap because ShowEnabled builds both sprite names from it, so the
        // collection needs a sprite named this plus "-active".
        originalSpriteName = sprite.CurrentSprite.name;
        uiItem = GetComponent<tk2dUIItem>();
        uiItem.OnClick += HandleOnClick;
        scoreText = GetComponentInChildren<tk2dTextMesh>();
    }

	// Use this for initialization
	void Start()
    {
        scoreText.gameObject.SetActive(false);
	}

    public void Enable()
    {
        isEnabled = true;
    }

    public void Disable()
    {
        isEnabled = false;
    }

    void HandleOnClick()
    {
        if (isEnabled)
        {
            // Invoked without a null check, so an owner must subscribe before a click can reach an
            // enabled brick.
            onBrickSelect(this);
        }
    }

    public void Display(int win, bool end)
    {

        if (removeSpriteOnSelection)
        {
            brickSprite.SetActive(false);
        }
        else
        {
            tk2dSprite sprite = brickSprite.GetComponent<tk2dSprite>();
            
            GoTweenConfig colorChangedConfig = new GoTweenConfig();
            // Relative tween that adds minus the current alpha, so alpha always ends at zero; from
            // 0.8 it goes to 0 over 3 seconds.
            ColorTweenProperty colorProperty = new ColorTweenProperty("color", new Color(0.0f, 0.0f, 0.0f, -sprite.color.a), true);
            colorChangedConfig.addTweenProperty(colorProperty);

            GoTween colorTween = new GoTween(sprite, 3f, colorChangedConfig);
            Go.addTween(colorTween);
        }

        scoreText.text = win.ToString();
        scoreText.gameObject.SetActive(true);

        if (scoreShouldFloatUp)
        {
            GoTweenConfig scoreLocationConfig = new GoTweenConfig();
            // Moves the text 250 units up from where it is, relative and in local space, over the
            // same 3 seconds as the fade.
            PositionTweenProperty changeScorePos = new PositionTweenProperty(new Vector3(0, 250, 0), true, true);
            scoreLocationConfig.addTweenProperty(changeScorePos);

            GoTween scoreLocationTween = new GoTween(scoreText.transform, 3f, scoreLocationConfig);
            Go.addTween(scoreLocationTween);

            GoTweenConfig colorChangeConfig = new GoTweenConfig();
            ColorTweenProperty scoreColor = new ColorTweenProperty("color", new Color(0.0f, 0.0f, 0.0f, -scoreText.color.a), true);
            colorChangeConfig.addTweenProperty(scoreColor);

            GoTween colorChangeTween = new GoTween(scoreText, 3f, colorChangeConfig);
            Go.addTween(colorChangeTween);
        }
    }

    public void Disappear()
    {
        brickSprite.SetActive(false);
    }

    public void ShowEnabled(bool isEnabled)
    {
        tk2dSprite sprite = brickSprite.GetComponent<tk2dSprite>();

        if (isEnabled)
        {
            sprite.SetSprite(originalSpriteName + "-active");
        }
        else
        {
            sprite.SetSprite(originalSpriteName);
        }
    }

	void Update()
    {
	}
}
