/*
 * Shows a stage download state in the lobby. StartDownloadSequence reveals the download group,
 * empties the clipped progress bar, shrinks the stage button and starts a text colour pulse that
 * loops by restarting itself when each tween completes. SetProgress fills the bar as the download
 * advances. FinishDownloadSequence hides the group, restores the button to full scale and kills
 * the text tweens, which ends the pulse.
 */
using UnityEngine;
using MelriRia;

public class TurboSlotsLobbyStageDownloadProgress : MonoBehaviour {
	public GameObject _stageDownloadGroup;
	public tk2dSprite _downloadingTextSprite;
	public tk2dClippedSprite _downloadProgressSprite;
	public GameObject _stageButton;

	private enum FadeDirection {
		Out,
		In
	};

	private enum ScaleDirection {
		Up,
		Down
	};

	// Use this for initialization
	void Awake () {
		// The group starts hidden so nothing shows until a download sequence begins.
		SetVisibility(false);
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void RunTextFadeAnimation(FadeDirection direction){
		
		Color endColor;
		
		// Out tweens to white and In to mid-grey, one second each, so the text alternates
		// brightness.
		if(direction == FadeDirection.Out){
			endColor = new Color(1f,1f,1f,1f);
		}
		else{
			endColor = new Color(0.5f,0.5f,0.5f,1f);
		}
		
		GoTweenConfig tweenConfig = new GoTweenConfig();
		ColorTweenProperty colorT = new ColorTweenProperty(
			"color",
			endColor,
			false);
		tweenConfig.addTweenProperty(colorT);
		tweenConfig.setEaseType(GoEaseType.SineInOut);
		
		// Each completion starts the opposite direction, so the pulse continues until the sprite's
		// tweens are killed.
		GoTween tween = new GoTween(_downloadingTextSprite, 1f, tweenConfig, (t) => {
			FadeDirection newFadeDirection = (direction == FadeDirection.Out ? FadeDirection.In : FadeDirection.Out);
				RunTextFadeAnimation(newFadeDirection);
			
		});
		
		Go.addTween(tween);
	}

	private void RunButtonScaleAnimation(ScaleDirection direction){

		Vector3 endScale;
		// Down shrinks the button to 75% on x and y over half a second; Up returns it to full
		// size.
		if(direction == ScaleDirection.Down){
			endScale = new Vector3(0.75f,0.75f,1.0f);
		}
		else{
			endScale = new Vector3(1f,1f,1.0f);
		}
		
		GoTweenConfig tweenConfig = new GoTweenConfig();
		ScaleTweenProperty scaleT = new ScaleTweenProperty(
			endScale,
			false);
		tweenConfig.addTweenProperty(scaleT);
		tweenConfig.setEaseType(GoEaseType.SineInOut);
		
		GoTween tween = new GoTween(_stageButton.transform, 0.5f, tweenConfig, (t) => {
		});
		
		Go.addTween(tween);
	}

	private void SetVisibility(bool show){
		_stageDownloadGroup.SetActive(show);
	}

	public void StartDownloadSequence(){
		SetVisibility(true);

		SetProgress(0.0f);
		RunButtonScaleAnimation(ScaleDirection.Down);
		RunTextFadeAnimation(FadeDirection.In);
	}

	public void FinishDownloadSequence(){
		SetVisibility(false);
		RunButtonScaleAnimation(ScaleDirection.Up);
		Go.killAllTweensWithTarget(_downloadingTextSprite);
	}

	public void SetProgress(float progress){
		// The clamped value becomes the clip rect's height: 0.3 clips the bar to 30% of its
		// height, and 1.4 is treated as 1.
		float clampedProgress = Mathf.Clamp(progress, 0.0f, 1.0f);
		Rect newRect = _downloadProgressSprite.ClipRect;
		newRect.height = clampedProgress;
		_downloadProgressSprite.ClipRect = newRect;
	}


}
