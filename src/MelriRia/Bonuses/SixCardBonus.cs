/*
 * Runs a six-card pick bonus whose outcomes are decided before play. StartBonus turns the
 * generator's entries into a queue of CardData that always ends with END, and each card touch
 * dequeues the next outcome, flips that card, adds its amount to an animated score and reacts to
 * AGAIN or END. AGAIN flies every card up and back, refills the pool of six possible faces and
 * waits for the shuffle animation before cards are enabled again. END fills the unrevealed cards
 * with faces left in that pool, moves the score bar into view and closes the screen. StartBonus
 * must run before the first touch.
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
	public class SixCardBonus : AbstractPresetScoreBonus
	{
		/// <summary>
		/// These amounts are also the keys getSpriteForResult maps to face sprites and the values
		/// handed to the result generator.
		/// </summary>
		private readonly int SMALL_WIN = 25;

		private readonly int WIN = 50;

		private readonly int BIG_WIN = 75;

		private readonly int JACKPOT = 125;

		private readonly int MAX_MIXES_COUNT = 6;

		/// <summary>
		/// Raised once per touched card and lowered once per card in redoAll's callbacks.
		/// </summary>
		private int _animationsInProgressCount;

		private int totalScore;

		private int _displayedScore;

		/// <summary>
		/// Scripted outcomes, consumed one per card touch.
		/// </summary>
		private Queue<CardData> results;

		/// <summary>
		/// One entry per face kind; entries shown this round are removed, so revealAll displays
		/// only faces not yet seen.
		/// </summary>
		private List<CardData> possibleResults;

		public List<Sprite> cardSprites;

		private List<AbstractGameCard> cards;

		public AudioClip bgMusic;

		private Screen screen;

		public tk2dTextMesh scoreText;

		public Action OnBonusEnd;

		public Animator animator;

		public GameObject scoreBar;

		/// <summary>
		/// Tweened by name in addToScore; each step rewrites the score text with the numeric
		/// format.
		/// </summary>
		public int displayedScoreProp
		{
			get
			{
				return _displayedScore;
			}
			set
			{
				_displayedScore = value;
				scoreText.text = Tools.getNumericFormatString(value);
			}
		}

		private void Start()
		{
			screen = GetComponent<Screen>();
			setPossibleResults();
			SoundManager.sharedManager().crossInBackgroundMusic(bgMusic);
			cards = new List<AbstractGameCard>();
			// Every child card shares cardSprites and reports touches to this bonus.
			AbstractGameCard[] componentsInChildren = gameObject.GetComponentsInChildren<AbstractGameCard>();
			cards.AddRange(componentsInChildren);
			foreach (AbstractGameCard abstractGameCard in componentsInChildren)
			{
				abstractGameCard.sprites = cardSprites;
				abstractGameCard.onCardTouch += onCardTouch;
			}
		}

		private void setPossibleResults()
		{
			possibleResults = new List<CardData>();
			possibleResults.Add(new CardData(SMALL_WIN, CardType.SCORE));
			possibleResults.Add(new CardData(WIN, CardType.SCORE));
			possibleResults.Add(new CardData(BIG_WIN, CardType.SCORE));
			possibleResults.Add(new CardData(JACKPOT, CardType.SCORE));
			possibleResults.Add(new CardData(0, CardType.AGAIN));
			possibleResults.Add(new CardData(0, CardType.END));
		}

		private void onCardTouch(object sender, EventArgs args)
		{
			GameCard gameCard = (GameCard)sender;
			CardData firstResult = getNextResult(true);
			_animationsInProgressCount++;
			Sprite spriteForResult = getSpriteForResult(firstResult);
			gameCard.wasRevealed = true;
			// Marked revealed before the flip so revealAll skips it even if the game ends
			// mid-animation.
			gameCard.startFlip(firstResult, spriteForResult, delegate
			{
				Enable();
				addToScore(firstResult.winAmount);
				if (firstResult.type == CardType.AGAIN)
				{
					Redo();
				}
				else if (firstResult.type == CardType.END)
				{
					End();
				}
			});
			// All cards are locked while the flip plays; the flip callback enables them again
			// before reacting to the outcome.
			Disable();
		}

		private void Enable()
		{
			foreach (AbstractGameCard card in cards)
			{
				card.Enable();
			}
		}

		private void Disable()
		{
			foreach (AbstractGameCard card in cards)
			{
				card.Disable();
			}
		}

		private void End()
		{
			Disable();
			revealAll();
			displayScoreBar();
			StartCoroutine(EndRoutine());
		}

		private IEnumerator EndRoutine()
		{
			// Waits 4.5 s, longer than the 3 s score-bar tween, before fading the music and
			// closing the screen.
			yield return new WaitForSeconds(4.5f);
			SoundManager.sharedManager().crossOutBackgroundMusic();
			screen.Close(delegate
			{
				OnBonusEnd();
			});
		}

		private void Redo()
		{
			Disable();
			StartCoroutine(RedoRoutine());
		}

		private IEnumerator RedoRoutine()
		{
			// Gives the revealed AGAIN face 1 s on screen before the cards fly away.
			yield return new WaitForSeconds(1f);
			redoAll(delegate
			{
				StartCoroutine(OnRedoEnd());
			});
		}

		private IEnumerator OnRedoEnd()
		{
			foreach (AbstractGameCard card in cards)
			{
				card.Reset();
			}
			setPossibleResults();
			// Cards stay disabled after Reset re-enabled them; only endShuffleAnimation, not
			// called from this class, turns input back on.
			Disable();
			animator.SetTrigger("startShuffleAnimation");
			yield return null;
		}

		public void endShuffleAnimation()
		{
			Enable();
		}

		public void displayScoreBar()
		{
			GoTweenConfig goTweenConfig = new GoTweenConfig();
			goTweenConfig.setEaseType(GoEaseType.ExpoInOut);
			// Absolute local position and scale, unlike the cards' relative offsets.
			goTweenConfig.addTweenProperty(new PositionTweenProperty(new Vector3(0f, -175f, -1f), false, true));
			goTweenConfig.addTweenProperty(new ScaleTweenProperty(new Vector3(1.2f, 1.2f, 1f), false));
			Go.addTween(new GoTween(scoreBar.transform, 3f, goTweenConfig));
		}

		private void redoAll(Action onRevealEnd)
		{
			foreach (AbstractGameCard card in cards)
			{
				card.displayReset(delegate
				{
					_animationsInProgressCount--;
					// onRevealEnd runs from any callback after which the count is zero or below.
					if (_animationsInProgressCount <= 0)
					{
						onRevealEnd();
					}
				});
			}
		}

		private void addToScore(int score)
		{
			totalScore += score;
			// Stops a running count-up so two tweens do not write the score text at once; even a 0
			// amount from AGAIN or END restarts the tween.
			Go.killAllTweensWithTarget(this);
			GoTweenConfig goTweenConfig = new GoTweenConfig();
			goTweenConfig.setEaseType(GoEaseType.ExpoInOut);
			goTweenConfig.addTweenProperty(new IntTweenProperty("displayedScoreProp", totalScore, false));
			GoTween goTween = new GoTween(this, 1f, goTweenConfig, delegate(AbstractGoTween tween)
			{
				// Sets the backing field directly so the final value needs no extra text update.
				_displayedScore = totalScore;
			});
			Go.addTween(goTween);
		}

		private CardData getNextResult(bool takeFromRealResult)
		{
			// Real picks come from the queue, falling back to END when it is empty; fake picks
			// take the first remaining pool entry.
			CardData searchItem = ((!takeFromRealResult) ? possibleResults[0] : ((0 >= results.Count) ? new CardData(0, CardType.END) : results.Dequeue()));
			// Removing the matching face keeps it from reappearing in revealAll: after 50 and END
			// are picked, revealAll shows 25, 75, 125 and AGAIN in that order.
			CardData cardData = possibleResults.Find((CardData a) => a.type == searchItem.type && a.winAmount == searchItem.winAmount);
			possibleResults.Remove(cardData);
			return searchItem;
		}

		private Sprite getSpriteForResult(CardData cardData)
		{
			// cardSprites must hold six faces ordered AGAIN, END, 25, 50, 75, then the jackpot,
			// which also covers any other amount.
			if (cardData.type == CardType.AGAIN)
			{
				return cardSprites[0];
			}
			if (cardData.type == CardType.END)
			{
				return cardSprites[1];
			}
			if (cardData.winAmount == SMALL_WIN)
			{
				return cardSprites[2];
			}
			if (cardData.winAmount == WIN)
			{
				return cardSprites[3];
			}
			if (cardData.winAmount == BIG_WIN)
			{
				return cardSprites[4];
			}
			return cardSprites[5];
		}

		public void revealAll()
		{
			// The foreach cast requires every card to be a GameCard.
			foreach (GameCard card in cards)
			{
				if (!card.wasRevealed)
				{
					card.startFlip(null, getSpriteForResult(getNextResult(false)), null);
				}
			}
		}

		public override void StartBonus(int scoreAmount, Action onBonusEnd)
		{
			OnBonusEnd = onBonusEnd;
			_animationsInProgressCount = 0;
			Debug.Log("Display bonus score:" + scoreAmount);
			List<int> winValues = new List<int>();
			winValues.Add(SMALL_WIN);
			winValues.Add(WIN);
			winValues.Add(BIG_WIN);
			winValues.Add(JACKPOT);
			// The cast throws if the factory returns another generator type.
			List<BonusResultEntry> resultEntries = ((UnlimitedLengthWithInventoryBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.UnlimitedLengthWithInventory)).GenerateBonusResult(scoreAmount, winValues);
			Queue<CardData> queue = new Queue<CardData>();
			for (int i = 0; i < resultEntries.Count; i++)
			{
				BonusResultEntry bonusResultEntry = resultEntries[i];
				// Decimal entries become score cards, enum value 0 becomes AGAIN, and other
				// entries are dropped: entries 50, enum 0, 25 give the queue 50, AGAIN, 25, END.
				if (BonusEntryType.DecimalValue == bonusResultEntry.EntryType)
				{
					queue.Enqueue(new CardData((int)bonusResultEntry.EntryValue, CardType.SCORE));
				}
				else if (BonusEntryType.EnumValue == bonusResultEntry.EntryType && 0 == (int)bonusResultEntry.EntryValue)
				{
					queue.Enqueue(new CardData(0, CardType.AGAIN));
				}
			}
			// The closing END makes the final pick stop the bonus.
			queue.Enqueue(new CardData(0, CardType.END));
			StartGameWithResult(queue);
		}

		public void StartGameWithResult(Queue<CardData> bonusGameResult)
		{
			results = bonusGameResult;
		}
	}
}
