/*
 * Runs one lever-style bonus card: on start it sits 1000 units above its placed position and drops
 * into place after flyDelay, and a click is passed on to onCardTouch. Display reveals a result by
 * flicking through the shared sprites list before settling on the given face, amount text and
 * sound. displayReset sends the card up, clears its face at the top and drops it back. Every drop
 * that ends a reveal or reset calls the one stored onAnimationEnd callback, which Reset clears
 * along with the card's face and click state.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;
using MelriRia.Bonuses;

namespace MelriRia.Bonuses
{
	public class Card : AbstractCard
	{
		private enum WinSound
		{
			NONE,
			SPARK,
			SPIN_WIN
		}

		public Action onAnimationEnd;

		public tk2dUIItem cardButton;

		public tk2dTextMesh cardText;

		public SpriteRenderer spriteRenderer;

		public string leverDownSpriteName;

		public string leverUpSpriteName;

		public Sprite startSprite;

		public float flyDelay;

		public GameObject ElectricParticleSystem;

		public AudioClip metal_impact;

		public AudioClip spin_sound;

		public AudioClip spin_win_sound;

		public AudioClip spark_sound;

		/// <summary>
		/// Reset has already cleared onAnimationEnd, so this first landing calls no callback; the
		/// +1000 shift is undone by FlyDown's relative -1000 offset.
		/// </summary>
		private void Start()
		{
			cardText.gameObject.SetActive(false);
			cardButton.OnClick += OnCardClick;
			Reset();
			Transform transform = base.gameObject.transform;
			transform.position = transform.position + new Vector3(0f, 1000f, 0f);
			FlyDown(flyDelay);
		}

		public override void OnCardClick()
		{
			if (onCardTouch != null)
			{
				onCardTouch(this, null);
			}
		}

		/// <summary>
		/// Setting wasRevealed keeps Enable from turning the button back on while the card is away;
		/// after rising, the card waits 1 s before dropping, and the stored callback runs only when
		/// it lands.
		/// </summary>
		public override void displayReset(Action onAnimationEnd)
		{
			this.onAnimationEnd = onAnimationEnd;
			wasRevealed = true;
			cardButton.enabled = false;
			FlyUp(flyDelay, delegate
			{
				FlyDown(1f);
			});
		}

		private void FlyUp(Action onEnd)
		{
			FlyUp(0f, onEnd);
		}

		/// <summary>
		/// The position property is a relative offset, so the card moves 1000 units up from
		/// wherever it is, mirroring the -1000 in FlyDown; the face, lever and text are cleared
		/// only once it is out of view.
		/// </summary>
		private void FlyUp(float delay, Action onEnd)
		{
			GoTweenConfig goTweenConfig = new GoTweenConfig();
			goTweenConfig.setEaseType(GoEaseType.ExpoInOut);
			goTweenConfig.delay = delay;
			goTweenConfig.addTweenProperty(new PositionTweenProperty(new Vector3(0f, 1000f, 0f), true, true));
			goTweenConfig.setEaseType(GoEaseType.SineIn);
			GoTween goTween = new GoTween(base.gameObject.transform, 0.5f, goTweenConfig, delegate(AbstractGoTween a)
			{
				spriteRenderer.sprite = startSprite;
				Tools.replaceSprite(cardButton, leverUpSpriteName);
				cardText.text = string.Empty;
				onEnd();
			});
			Go.addTween(goTween);
		}

		private void FlyDown()
		{
			FlyDown(0f);
		}

		/// <summary>
		/// On completion the impact sound plays and then whatever onAnimationEnd is stored at that
		/// moment, which is how Display's and displayReset's callers learn the card has landed.
		/// </summary>
		private void FlyDown(float flyDelay)
		{
			GoTweenConfig goTweenConfig = new GoTweenConfig();
			goTweenConfig.setEaseType(GoEaseType.ExpoInOut);
			goTweenConfig.delay = flyDelay;
			goTweenConfig.addTweenProperty(new PositionTweenProperty(new Vector3(0f, -1000f, 0f), true, true));
			goTweenConfig.setEaseType(GoEaseType.SineIn);
			GoTween goTween = new GoTween(base.gameObject.transform, 0.5f, goTweenConfig, delegate
			{
				SoundManager.sharedManager().playEffect(metal_impact);
				if (onAnimationEnd != null)
				{
					onAnimationEnd();
				}
			});
			Go.addTween(goTween);
		}

		public override void Display(TreasureData treasureData, Sprite sprite, Action onAnimationEnd)
		{
			// A card shows one result per round; repeated calls are ignored until Reset clears
			// wasRevealed.
			if (wasRevealed)
			{
				return;
			}
			this.onAnimationEnd = onAnimationEnd;
			wasRevealed = true;
			cardText.gameObject.SetActive(true);
			cardButton.enabled = false;
			string winString = string.Empty;
			// Zero or negative amounts leave the text empty.
			if (0 < treasureData.winAmount)
			{
				winString = treasureData.winAmount.ToString();
			}
			// AGAIN gets the spark sound, END gets none, and every other type gets the spin-win
			// sound.
			WinSound winSound = WinSound.NONE;
			if (treasureData.type == TreasureType.AGAIN)
			{
				winSound = WinSound.SPARK;
			}
			else if (treasureData.type != TreasureType.END)
			{
				winSound = WinSound.SPIN_WIN;
			}
			StartCoroutine(DisplayRoutine(winString, sprite, winSound));
		}

		private IEnumerator DisplayRoutine(string text, Sprite sprite, WinSound winSound)
		{
			cardText.text = string.Empty;
			SoundManager.sharedManager().playEffect(spin_sound);
			Tools.replaceSprite(cardButton, leverDownSpriteName);
			spriteRenderer.gameObject.SetActive(true);
			// num is advanced before use, so with six sprites the ten frames show indices
			// 1,2,3,4,5,0,1,2,3,4 over about 2 s; sprites must hold at least one entry.
			int num = 0;
			for (int i = 0; i < 10; i++)
			{
				num++;
				if (sprites.Count <= num)
				{
					num = 0;
				}
				spriteRenderer.sprite = sprites[num];
				yield return new WaitForSeconds(0.2f);
			}
			spriteRenderer.sprite = sprite;
			cardText.text = text;
			if (winSound == WinSound.SPARK)
			{
				SoundManager.sharedManager().playEffect(spark_sound);
				ElectricParticleSystem.SetActive(true);
			}
			else if (winSound == WinSound.SPIN_WIN)
			{
				SoundManager.sharedManager().playEffect(spin_win_sound);
			}
			// Called only after the final face, text and sound are set, so the caller continues
			// with the card already revealed.
			if (onAnimationEnd != null)
			{
				onAnimationEnd();
			}
		}

		public override void Disable()
		{
			cardButton.enabled = false;
		}

		public override void Enable()
		{
			// Revealed cards stay unclickable until Reset.
			if (!wasRevealed)
			{
				cardButton.enabled = true;
			}
		}

		/// <summary>
		/// Returns the card to its face-down, clickable state and drops the pending callback, so a
		/// tween finishing later calls nothing.
		/// </summary>
		public override void Reset()
		{
			ElectricParticleSystem.SetActive(false);
			spriteRenderer.sprite = startSprite;
			Tools.replaceSprite(cardButton, leverUpSpriteName);
			cardText.text = string.Empty;
			onAnimationEnd = null;
			wasRevealed = false;
			cardText.gameObject.SetActive(false);
			cardButton.enabled = true;
		}

		private void Update()
		{
		}
	}
}
