using UnityEngine;

/// <summary>
/// Floating score label that flies up and fades out, then destroys its own GameObject.
/// </summary>
public class CoinScoreTextScript : MonoBehaviour {

	private tk2dTextMesh scoreText;

	void Awake () {
		scoreText = GetComponent<tk2dTextMesh> ();
	}

	// Use this for initialization
	void Start () {
		FlyUpTween ();
		FadeOutTween ();
	}

	void FlyUpTween () {
		GoTweenConfig config = new GoTweenConfig ()
				.setEaseType (GoEaseType.ExpoOut);

		config.delay = 0;

		// Moves 150 units up relative to where it spawned, over 2 seconds.
		PositionTweenProperty move = new PositionTweenProperty (new Vector3 (0, 150, 0), true, true);
		config.addTweenProperty (move);
		
		// Destruction happens on the fly tween, which outlasts the 1.5-second fade, so the text is
		// fully transparent before removal.
		GoTween flyTween = new GoTween(gameObject.transform, 2, config, tween => {
			// destroy
			DestroyObject(gameObject);
		});
		// restore easetype back to default, once the tween has taken ExpoOut
		config.setEaseType (GoEaseType.Linear);
		
		// Start the Tween
		Go.addTween(flyTween);
	}

	void FadeOutTween () {	
		GoTweenConfig config = new GoTweenConfig()
				.setEaseType (GoEaseType.ExpoOut);
		
		config.delay = 0;
		
		ColorTweenProperty scoreOpacity = new ColorTweenProperty ("color", new Color (1f, 1f, 1f, 0f));
		config.addTweenProperty(scoreOpacity);

		GoTween fadeTween = new GoTween (scoreText, 1.5f, config, (tween) => {
		// Nothing
		});

		config.setEaseType (GoEaseType.Linear);
		
		// Start the Tween
		Go.addTween(fadeTween);
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// SetScore needs scoreText, which is only assigned in Awake.
	/// </summary>
	public void SetScore(int score) {
		scoreText.text = score.ToString ();
	}
}
