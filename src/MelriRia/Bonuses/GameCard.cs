using System;
using UnityEngine;

namespace MelriRia.Bonuses {
	/// <summary>
	/// The flip card of the six-card bonus: a press raises onCardTouch, startFlip turns it over to
	/// its face and prize, displayReset turns a revealed card back.
	/// </summary>
	public class GameCard : AbstractGameCard {
		public tk2dUIItem cardButton;
		public SpriteRenderer spriteRenderer;
		public Sprite backSprite;
		public tk2dTextMesh cardText;
		public float flipDuration = 0.25f;

		private void Start() {
			cardButton.OnClick += OnCardClick;
			Reset();
		}

		public override void OnCardClick() {
			if (onCardTouch != null) {
				onCardTouch(this, null);
			}
		}

		/// <summary>
		/// data may be null (a face shown at the end of the round) and then no prize is written.
		/// </summary>
		public void startFlip(CardData data, Sprite face, Action onFlipEnd) {
			wasRevealed = true;
			cardButton.enabled = false;
			flip(delegate {
				spriteRenderer.sprite = face;
				cardText.text = (data != null && 0 < data.winAmount) ? data.winAmount.ToString() : string.Empty;
			}, onFlipEnd);
		}

		/// <summary>
		/// Only a revealed card turns back and calls onAnimationEnd, one call per flip started.
		/// </summary>
		public override void displayReset(Action onAnimationEnd) {
			if (!wasRevealed) {
				return;
			}
			cardButton.enabled = false;
			flip(delegate {
				spriteRenderer.sprite = backSprite;
				cardText.text = string.Empty;
			}, onAnimationEnd);
		}

		/// <summary>
		/// Shrinks the card to no width, changes what it shows, and grows it back.
		/// </summary>
		private void flip(Action onTurned, Action onEnd) {
			Vector3 scale = transform.localScale;
			GoTweenConfig shrink = new GoTweenConfig().addTweenProperty(new ScaleTweenProperty(new Vector3(0f, scale.y, scale.z), false));
			Go.addTween(new GoTween(transform, flipDuration, shrink, delegate(AbstractGoTween shrunk) {
				onTurned();
				GoTweenConfig grow = new GoTweenConfig().addTweenProperty(new ScaleTweenProperty(scale, false));
				Go.addTween(new GoTween(transform, flipDuration, grow, delegate(AbstractGoTween grown) {
					if (onEnd != null) {
						onEnd();
					}
				}));
			}));
		}

		public override void Disable() {
			cardButton.enabled = false;
		}

		public override void Enable() {
			if (!wasRevealed) {
				cardButton.enabled = true;
			}
		}

		public override void Reset() {
			spriteRenderer.sprite = backSprite;
			cardText.text = string.Empty;
			wasRevealed = false;
			cardButton.enabled = true;
		}
	}
}
