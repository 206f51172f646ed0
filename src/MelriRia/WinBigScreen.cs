/*
 * Shows the big-win popup. Create instantiates the prefab and stores the resource tag that Start
 * uses to load the looping background sound. Show rolls the displayed amount upward over four
 * seconds by tweening displayedWinProp. For a big win the roll ends at the full amount. For a mega
 * win it stops at half and starts the mega transition animation; the animation callbacks recolour
 * the text and then roll the rest over five seconds. The close button first skips a running roll,
 * and closes only after the final roll has finished.
 */
using UnityEngine;

using System;

namespace MelriRia {
	[RequireComponent(typeof(Screen))]
	public class WinBigScreen : MonoBehaviour {
	
		// Editor.

		public tk2dUIItem m_CloseButton;
		public tk2dTextMesh m_WinAmountLayer;

		public GameObject fallingCoinsEffect;
		public GameObject rayParticleEffect;
		public GameObject rubyRain;
		public GameObject leftTopFirework;
		public GameObject rightTopFirework;
		
		public delegate void closePressed();
		public event closePressed onClosePressed;

		float fullWin;
		
		Screen screen;
		bool tweenFinished = false;
		bool transitionToMegaEffectIsOn = false;
		
		float displayWin;

		GoTween displayWinTween = null;
		GoTween displayWinTweenMega = null;

		// sounds: 
		public AudioClip changeToMegaSound;
		public AudioClip fireworkSound;

		AudioSource bgSound;

		public Animator bigWinAnimator;

		string resourceRequestTag;

		public static WinBigScreen Create(string resourceRequestTag, GameObject parent) {
			var bigWinPrefab = ResourceManager.sharedManager.LoadPrefab ("WinBigScreen", resourceRequestTag);
			
			GameObject bigWinObject = (GameObject) GameObject.Instantiate (bigWinPrefab);
			
			WinBigScreen component = bigWinObject.GetComponent<WinBigScreen> ();
			// Construct runs synchronously here, before Unity calls Start, so the tag is set in
			// time for the sound load.
			component.Construct (resourceRequestTag);
			bigWinObject.transform.parent = parent.transform;

			return component;
		}

		void Construct(string resourceRequestTag) {
			this.resourceRequestTag = resourceRequestTag;
		}
		
		// Use this for initialization
		void Start () {
			screen = GetComponent<Screen> ();
			m_CloseButton.OnClick += new System.Action( onClose );
			
			// sets first amount
			m_WinAmountLayer.text = "0";

			// stop spin sound - if we have win 
			SoundManager.sharedManager ().stopSpinSound ();
			
			bgSound = SoundManager.sharedManager().playEffectFromClip(ResourceManager.sharedManager.LoadSound("bigwin_sound", resourceRequestTag));
			// Looping keeps the sound going until the final roll completes or the screen closes.
			bgSound.loop = true;
		}

		/// <summary>
		/// The tweens address this property by its name string, so renaming it breaks the roll.
		/// Each step updates both the stored number and the formatted text.
		/// </summary>
		public float displayedWinProp { get { return displayWin; } set { displayWin = value; m_WinAmountLayer.text = Tools.getNumericFormatString(value); } }

		public void Show(float winAmount, BIG_WIN_TYPE bigWinType) {
			// Set value for future use
			fullWin = winAmount;
			
			float rollDuration = 4f;
			
			float finalWin = winAmount;
			// For a mega win the first roll reaches only half: 10000 rolls to 5000, and
			// OnMegaWinAnimationComplete rolls the rest.
			if(bigWinType == BIG_WIN_TYPE.MEGA_WIN) {
				finalWin /= 2;
			}
			
			var config = new GoTweenConfig()
				.setEaseType(GoEaseType.Linear)
					.addTweenProperty( new FloatTweenProperty( "displayedWinProp", finalWin ) );
			displayWinTween = new GoTween( this, rollDuration, config, ( tween ) => {
				if(bigWinType == BIG_WIN_TYPE.BIG_WIN) {
					tweenFinished = true;
					// Sets the text to the exact full amount when the roll ends.
					displayedWinProp = fullWin;
					if(null != bgSound)
						bgSound.Stop();

					StopRainSystems();
				}
				else {
					changeToMega();
				}
			} );
			Go.addTween( displayWinTween );
		}

		void changeToMega() {
			SoundManager.sharedManager().playEffect(changeToMegaSound);

			// While this flag is set, onClose ignores the button, so the transition cannot be
			// skipped.
			transitionToMegaEffectIsOn = true;
			bigWinAnimator.SetTrigger ("StartTransitionToMega");
			// Paused rather than stopped, so OnMegaWinAnimationComplete can resume it.
			bgSound.Pause ();

			rubyRain.gameObject.SetActive(true);
			rubyRain.particleSystem.Play ();
		}
	
		/// <summary>
		/// Clears the transition flag so closing works again. It then resumes the background sound
		/// a little higher in pitch and rolls from half to the full amount over five seconds.
		/// </summary>
		public void OnMegaWinAnimationComplete() {
			transitionToMegaEffectIsOn = false;

			leftTopFirework.particleSystem.Play ();
			rightTopFirework.particleSystem.Play ();
			SoundManager.sharedManager().playEffect(fireworkSound);
			bgSound.Play();
			bgSound.pitch += 0.1f;
			
			var config = new GoTweenConfig()
				.setEaseType(GoEaseType.Linear)
					.addTweenProperty( new FloatTweenProperty( "displayedWinProp", fullWin ) );
			displayWinTweenMega = new GoTween( this, 5.0f, config, ( tween ) => {
				tweenFinished = true;
				displayedWinProp = fullWin;
				if(null != bgSound)
					bgSound.Stop();

				StopRainSystems();
				leftTopFirework.particleSystem.Play ();
				rightTopFirework.particleSystem.Play ();
				SoundManager.sharedManager().playEffect(fireworkSound);

			} );
			Go.addTween( displayWinTweenMega );
		}

		//it's should be called from animation
		public void OnMiddleOfChangeFromBigWinToMegaWin() {			
			// Each channel is a byte value divided by 255 to get Unity's 0–1 colour range.
			m_WinAmountLayer.color = new Color((float)0xD2/(float)0xFF, (float)0x42/(float)0xFF, (float)0x42/(float)0xFF);
		}

		private void StopRainSystems()
		{
			if(rubyRain)
			{
				rubyRain.particleSystem.Stop ();
				// Unparented so the particle object is no longer part of this screen's hierarchy.
				rubyRain.transform.parent = null;
			}
			
			if (null != fallingCoinsEffect) {
				fallingCoinsEffect.particleSystem.Stop ();
				fallingCoinsEffect.transform.parent = null;
			}
		}

		void onClose() {
			if (transitionToMegaEffectIsOn)
				return;

			if(null != bgSound) {
				bgSound.Stop ();
			}
			// While a roll runs, a press only completes that roll. A later press after
			// tweenFinished does the actual close.
			if (tweenFinished)
			{
				if (rayParticleEffect) {
					rayParticleEffect.particleSystem.Stop ();
					rayParticleEffect.transform.parent = null;	
				}

				StopRainSystems();
				
				if (null != bgSound) {
					SoundManager.sharedManager().StopEffect(bgSound);
				}
				
				// start spin sound again
				SoundManager.sharedManager().playSpinSound();
				
				screen.Close( () => {
					// onClosePressed needs at least one subscriber by the time the close finishes.
					onClosePressed();
				} );
			} else {		
				// displayWinTween is created by Show, so Show must have run before the button is
				// pressed.
				if(displayWinTween.state == GoTweenState.Running)
				{
					displayWinTween.complete();
				}
				else if(displayWinTweenMega != null)
				{
					if(displayWinTweenMega.state == GoTweenState.Running)
					{
						displayWinTweenMega.complete();
					}
				}
			}
		}
		
		// Update is called once per frame
		void Update () {
		}
	}
}
