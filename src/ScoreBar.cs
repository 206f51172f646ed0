/*
 * Shows the pinata score as text and, on game over, slides the bar to local y zero.
 */
using UnityEngine;

public class ScoreBar : MonoBehaviour {
	public tk2dTextMesh _scoreTextMesh;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetScore(int score) {
		this._scoreTextMesh.text = score.ToString();
	}

	public void RunGameOverAnimation(float delay) {
		GoTweenConfig tweenConfig = new GoTweenConfig()
			.setEaseType(GoEaseType.SineInOut);
		tweenConfig.delay = delay;
		Vector3 newPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
		PositionTweenProperty positionProperty = new PositionTweenProperty(newPosition, false, true);
		// This later setEaseType call replaces SineInOut, so the one second move after the delay
		// runs linearly to the absolute local position.
		tweenConfig.addTweenProperty(positionProperty)
			.setEaseType (GoEaseType.Linear);
		var tween = new GoTween(gameObject.transform, 1.0f, tweenConfig, (AbstractGoTween t) => {});
		Go.addTween(tween);
	}
}
