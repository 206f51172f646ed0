/*
 * A treasure-hunt card drawn as a door that slides up to show a prize sprite and amount, and
 * slides back down to hide it. A click is only forwarded to listeners through onCardTouch. The
 * listener then calls Display, which lifts the door while a coroutine shakes it sideways, and on
 * completion plays a result sound and calls the stored callback. displayReset lowers a lifted door
 * and snaps it back to its starting position, and Reset re-arms the card. The wasRevealed flag
 * makes Display do nothing until Reset runs.
 */
using System;
using System.Collections;
using MelriRia;
using MelriRia.Bonuses;
using MelriRia.UI;
using UnityEngine;

namespace MelriRia.Bonuses
{
	public class EgyptCard : AbstractCard
	{
		public Action onAnimationEnd;

		public tk2dTextMesh cardText;

		public tk2dUIItem cardButton;

		public GameObject doorSprite;

		public SpriteRenderer spriteRenderer;

		public ParticleSystem hitParticles;

		public AudioClip coffinOpenSound;

		public AudioClip coffinCloseSound;

		public AudioClip againSound;

		public AudioClip winSound;

		public ParticleSystem againParticles;

		/// <summary>
		/// Captured in Start; displayReset restores it exactly, which also removes the sideways
		/// offset the shake leaves behind.
		/// </summary>
		private Vector3 originPosition;

		private void Start ()
		{
			cardButton.OnClick += OnCardClick;
			originPosition = doorSprite.transform.localPosition;
			Reset ();
		}

		/// <summary>
		/// The card does not reveal itself here; it passes itself as sender, and the listener picks
		/// the result and calls Display.
		/// </summary>
		public override void OnCardClick ()
		{
			if (onCardTouch != null) {
				onCardTouch (this, null);
			}
		}

		/// <summary>
		/// Marks the card revealed so Display ignores it until Reset, and lowers the door only if
		/// it has moved. An untouched door calls the callback at once; a lowered door is set back
		/// to originPosition before the callback.
		/// </summary>
		public override void displayReset (Action onAnimationEnd)
		{
			this.onAnimationEnd = onAnimationEnd;
			cardButton.enabled = false;
			wasRevealed = true;
			if (doorSprite.transform.localPosition != originPosition) {
				lowerDoor (delegate {
					doorSprite.transform.localPosition = originPosition;
					onAnimationEnd ();
				});
			} else {
				onAnimationEnd ();
			}
		}

		/// <summary>
		/// After 0.5 s the door moves 300 units down from where it is, over 1 s. On completion it
		/// hides the again particles, stops the opening sound, plays the closing sound and hit
		/// particles, then calls the callback.
		/// </summary>
		private void lowerDoor (Action animationEnd)
		{
			SoundManager soundManager = SoundManager.sharedManager ();
			AudioSource source = soundManager.playEffectFromClip (coffinOpenSound);
			GoTweenConfig config = new GoTweenConfig ().setEaseType (GoEaseType.ExpoOut);
			config.delay = 0.5f;
			config.addTweenProperty (new PositionTweenProperty (new Vector3 (0f, -300f, 0f), true, true));
			config.setEaseType (GoEaseType.SineIn);
			GoTween tween = new GoTween (doorSprite.transform, 1f, config, delegate {
				againParticles.gameObject.SetActive (false);
				soundManager.StopEffect (source);
				soundManager.playEffect (coffinCloseSound);
				hitParticles.Play ();
				animationEnd ();
			});
			Go.addTween (tween);
		}

		/// <summary>
		/// Shakes the door along x for 2.5 s at 50 units per second and flips direction whenever
		/// singleShake reaches 0.1 s. singleShake starts at 0.05, so the first swing lasts half as
		/// long: +2.5, then -5, then +5, which keeps the door oscillating around its start. On the
		/// frame of each flip the door does not move.
		/// </summary>
		private IEnumerator shakeDoorRoutine ()
		{
			float effectTime = 2.5f;
			float singleEffectTime = 0.1f;
			float singleShake = singleEffectTime / 2f;
			float currentTime = 0f;
			float speed = 50f;
			while (currentTime < effectTime) {
				currentTime += Time.deltaTime;
				singleShake += Time.deltaTime;
				if (singleShake < singleEffectTime) {
					doorSprite.transform.localPosition += new Vector3 (speed * Time.deltaTime, 0f, 0f);
				} else {
					singleShake = 0f;
					speed *= -1f;
				}
				yield return null;
			}
		}

		/// <summary>
		/// After 0.2 s the door rises 300 units over 3 s while shakeDoorRoutine runs alongside it.
		/// The opening sound is stopped when the rise completes.
		/// </summary>
		private void liftDoor (Action animationEnd)
		{
			SoundManager soundManager = SoundManager.sharedManager ();
			AudioSource source = soundManager.playEffectFromClip (coffinOpenSound);
			GoTweenConfig config = new GoTweenConfig ().setEaseType (GoEaseType.ExpoOut);
			config.delay = 0.2f;
			config.addTweenProperty (new PositionTweenProperty (new Vector3 (0f, 300f, 0f), true, true));
			config.setEaseType (GoEaseType.Linear);
			GoTween tween = new GoTween (doorSprite.transform, 3f, config, delegate {
				soundManager.StopEffect (source);
				animationEnd ();
			});
			Go.addTween (tween);
			StartCoroutine (shakeDoorRoutine ());
		}

		/// <summary>
		/// A positive winAmount shows the amount as text and selects the coin sound. An AGAIN
		/// result shows no text but turns on the again particles. Any other result shows nothing
		/// and plays no sound.
		/// </summary>
		public override void Display (TreasureData treasureData, Sprite sprite, Action onAnimationEnd)
		{
			if (wasRevealed) {
				return;
			}
			this.onAnimationEnd = onAnimationEnd;
			wasRevealed = true;
			cardButton.enabled = false;
			string winText = string.Empty;
			DisplaySound displaySound = DisplaySound.None;
			againParticles.gameObject.SetActive (false);
			if (0 < treasureData.winAmount) {
				winText = treasureData.winAmount.ToString ();
				displaySound = DisplaySound.Coins;
			} else if (treasureData.type == TreasureType.AGAIN) {
				displaySound = DisplaySound.Again;
				againParticles.gameObject.SetActive (true);
			}
			StartCoroutine (DisplayRoutine (winText, sprite, displaySound));
		}

		/// <summary>
		/// At completion the callback reads the onAnimationEnd field, so it calls whatever is
		/// stored there once the door has finished rising.
		/// </summary>
		private IEnumerator DisplayRoutine (string text, Sprite sprite, DisplaySound sound)
		{
			spriteRenderer.gameObject.SetActive (true);
			spriteRenderer.sprite = sprite;
			this.cardText.text = text;
			liftDoor (delegate {
				switch (sound) {
				case DisplaySound.Coins:
					SoundManager.sharedManager ().playEffect (winSound);
					break;
				case DisplaySound.Again:
					SoundManager.sharedManager ().playEffect (againSound);
					break;
				}
				onAnimationEnd ();
			});
			yield return null;
		}

		public override void Disable ()
		{
			cardButton.enabled = false;
		}

		public override void Enable ()
		{
			// A revealed card stays unclickable until Reset, even when the board re-enables all
			// cards.
			if (!wasRevealed) {
				cardButton.enabled = true;
			}
		}

		public override void Reset ()
		{
			onAnimationEnd = null;
			wasRevealed = false;
			cardButton.enabled = true;
		}

		private void Update ()
		{
		}

		private enum DisplaySound
		{
			Coins,
			Again,
			None
		}
	}
}
