/*
 * Runs a pick-a-card bonus round whose total is fixed before play starts. StartBonus turns the
 * target score into a queue of prize, AGAIN and END results. Each card touch dequeues the next
 * result and reveals it on the touched card; when the reveal ends, the prize is added to the
 * animated score. AGAIN waits, closes every card, resets them and re-enables play. END plays the
 * cash-out sound, fades the music, closes the screen and calls OnBonusEnd. Cards stay disabled
 * while a reveal or reset runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MelriRia;
using MelriRia.Bonuses;
using MelriRia.UI;
using UnityEngine;

namespace MelriRia.Bonuses
{
	[RequireComponent(typeof(Screen))]
	public class TreasureHunt : AbstractPresetScoreBonus
	{
		public Action OnBonusEnd;

		public AudioClip backgroundMusic;

		public AudioClip cashOut;

		public tk2dTextMesh scoreText;

		/// <summary>
		/// Running total of awarded prizes; displayedScore lags behind it while the count-up tween
		/// runs.
		/// </summary>
		private int scoreAmount;

		private int displayedScore;

		public GameObject background;

		private Screen screen;

		/// <summary>
		/// Set by StartBonus through StartGameWithResult, and it must be set before the first card
		/// touch reaches getNextResult.
		/// </summary>
		private Queue<TreasureData> resultsQueue;

		/// <summary>
		/// Refilled with one entry per result kind in Start and after each redo. getNextResult
		/// removes the entry matching each result it hands out.
		/// </summary>
		private List<TreasureData> possibleResults;

		private List<AbstractCard> cards;

		public List<Sprite> cardSprites;

		private readonly int valueOne = 25;

		private readonly int valueTwo = 50;

		private readonly int valueThree = 75;

		private readonly int valueFour = 125;

		private readonly int valueFive = 5;

		/// <summary>
		/// addToScore tweens this property by its name string, so renaming it breaks the score
		/// animation. Each set also rewrites scoreText.
		/// </summary>
		public int displayedScoreProp {
			get {
				return displayedScore;
			}
			set {
				displayedScore = value;
				scoreText.text = Tools.getNumericFormatString (value);
			}
		}

		private void Start ()
		{
			if (Tools.IS_IPad ()) {
				if (GameConfig.data.APP_ID == "casinoslots") {
					background.transform.localScale = new Vector3 (background.transform.localScale.x, 1.34f, 0);
				}
			}
			screen = GetComponent<Screen> ();
			setPossibleResults ();
			SoundManager.sharedManager ().crossInBackgroundMusic (backgroundMusic);
			cards = new List<AbstractCard> ();
			// Every AbstractCard under this object joins the board, shares the sprite list and
			// reports touches to onCardTouch.
			AbstractCard[] componentsInChildren = base.gameObject.GetComponentsInChildren<AbstractCard> ();
			cards.AddRange (componentsInChildren);
			foreach (AbstractCard abstractCard in componentsInChildren) {
				abstractCard.sprites = cardSprites;
				abstractCard.onCardTouch += onCardTouch;
			}
		}

		private void Redo ()
		{
			Disable ();
			StartCoroutine (RedoRoutine ());
		}

		/// <summary>
		/// cardSprites must hold at least six sprites. AGAIN uses 0, END uses 1, 25 uses 2, 50 uses
		/// 3 and 75 uses 4; any other amount, such as 125, uses 5.
		/// </summary>
		private Sprite getSpriteForResult (TreasureData treasureData)
		{
			if (treasureData.type == TreasureType.AGAIN) {
				return cardSprites [0];
			}
			if (treasureData.type == TreasureType.END) {
				return cardSprites [1];
			}
			if (treasureData.winAmount == valueOne) {
				return cardSprites [2];
			}
			if (treasureData.winAmount == valueTwo) {
				return cardSprites [3];
			}
			if (treasureData.winAmount == valueThree) {
				return cardSprites [4];
			}
			return cardSprites [5];
		}

		/// <summary>
		/// Lowers every card and calls onRevealEnd when the last displayReset callback fires; with
		/// three cards, the counter reaches 0 on the third completion. With no cards the callback
		/// is never invoked.
		/// </summary>
		private void redoAll (Action onRevealEnd)
		{
			int revealedCount = cards.Count;
			foreach (ICard card in cards) {
				card.displayReset (delegate {
					revealedCount--;
					if (revealedCount <= 0) {
						onRevealEnd ();
					}
				});
			}
		}

		private IEnumerator RedoRoutine ()
		{
			// The one-second pause keeps the AGAIN reveal visible before the cards close.
			yield return new WaitForSeconds (1f);
			redoAll (delegate {
				StartCoroutine (OnRedoEnd ());
			});
		}

		/// <summary>
		/// Cards are reset only after all of them have closed, then re-enabled so play continues
		/// with the rest of the queue.
		/// </summary>
		private IEnumerator OnRedoEnd ()
		{
			foreach (ICard card in cards) {
				card.Reset ();
			}
			setPossibleResults ();
			Enable ();
			yield return null;
		}

		private void Enable ()
		{
			foreach (ICard card in cards) {
				card.Enable ();
			}
		}

		private void Disable ()
		{
			foreach (ICard card in cards) {
				card.Disable ();
			}
		}

		private void addToScore (int score)
		{
			scoreAmount += score;
			Go.killAllTweensWithTarget (this);
			// Earlier tweens on this object are killed first, so a new count-up runs toward the
			// new total scoreAmount over 1 s. On completion displayedScore is set to that total.
			GoTweenConfig config = new GoTweenConfig ().setEaseType (GoEaseType.ExpoOut).addTweenProperty (new IntTweenProperty ("displayedScoreProp", scoreAmount, false));
			GoTween tween = new GoTween (this, 1f, config, delegate {
				displayedScore = scoreAmount;
			});
			Go.addTween (tween);
		}

		/// <summary>
		/// The result comes from the queue, not from which card was touched. Disable runs right
		/// after Display starts, so every card is locked during the reveal. The completion
		/// re-enables only unrevealed cards, adds the prize, then handles AGAIN or END.
		/// </summary>
		private void onCardTouch (object sender, EventArgs args)
		{
			ICard card = (ICard)sender;
			TreasureData treasureData = getNextResult (true);
			Sprite sprite = getSpriteForResult (treasureData);
			card.Display (treasureData, sprite, delegate {
				Enable ();
				addToScore (treasureData.winAmount);
				if (treasureData.type == TreasureType.AGAIN) {
					Redo ();
				} else if (treasureData.type == TreasureType.END) {
					End ();
				}
			});
			Disable ();
		}

		private void setPossibleResults ()
		{
			possibleResults = new List<TreasureData> ();
			possibleResults.Add (new TreasureData (valueOne, TreasureType.SCORE));
			possibleResults.Add (new TreasureData (valueTwo, TreasureType.SCORE));
			possibleResults.Add (new TreasureData (valueThree, TreasureType.SCORE));
			possibleResults.Add (new TreasureData (valueFour, TreasureType.SCORE));
			possibleResults.Add (new TreasureData (0, TreasureType.AGAIN));
			possibleResults.Add (new TreasureData (0, TreasureType.END));
		}

		/// <summary>
		/// When takeFromRealResult is true the queue is dequeued, and an empty queue yields END.
		/// When it is false, the first possible result is used. In both cases the matching entry is
		/// removed from possibleResults.
		/// </summary>
		private TreasureData getNextResult (bool takeFromRealResult)
		{
			TreasureData treasureData;
			if (takeFromRealResult) {
				if (0 < resultsQueue.Count) {
					treasureData = resultsQueue.Dequeue ();
				} else {
					treasureData = new TreasureData (0, TreasureType.END);
				}
			} else {
				treasureData = possibleResults [0];
			}
			TreasureData match = possibleResults.Find ((TreasureData a) => a.type == treasureData.type && a.winAmount == treasureData.winAmount);
			possibleResults.Remove (match);
			return treasureData;
		}

		private void End ()
		{
			Disable ();
			StartCoroutine (EndRoutine ());
		}

		/// <summary>
		/// The three-second wait lets the cash-out sound play before the music fades and the screen
		/// closes. OnBonusEnd is called from the close callback.
		/// </summary>
		private IEnumerator EndRoutine ()
		{
			SoundManager.sharedManager ().playEffect (cashOut);
			yield return new WaitForSeconds (3f);
			SoundManager.sharedManager ().crossOutBackgroundMusic ();
			screen.Close (delegate {
				OnBonusEnd ();
			});
			yield break;
		}

		private void Destroy ()
		{
			foreach (ICard card in cards) {
				card.onCardTouch -= onCardTouch;
			}
		}

		/// <summary>
		/// Passes scoreAmount and the allowed prizes 25, 50, 75 and 125 to the generator. Decimal
		/// entries become SCORE results and enum entries of value 0 become AGAIN, while other enum
		/// values are dropped. A final END always closes the queue.
		/// </summary>
		public override void StartBonus (int scoreAmount, Action onBonusEnd)
		{
			OnBonusEnd = onBonusEnd;
			Debug.Log ("Display bonus score:" + scoreAmount);

			var resultsGenerator = BonusResultsGeneratorFactory.GetResultsGenerator (BonusResultsGeneratorFactory.BonusResultsGeneratorType.UnlimitedLengthWithInventory) as UnlimitedLengthWithInventoryBonusResultsGenerator;
			List<int> validValuesList = new List<int>{ valueOne, valueTwo, valueThree, valueFour };
			var gameResult = resultsGenerator.GenerateBonusResult (scoreAmount, validValuesList);
			var bonusGameResult = new Queue<TreasureData> ();
			for (int i = 0; i < gameResult.Count; i++) {
				BonusResultEntry bonusResultEntry = gameResult [i];
				if (bonusResultEntry.EntryType == BonusEntryType.DecimalValue) {
					bonusGameResult.Enqueue (new TreasureData ((int)bonusResultEntry.EntryValue, TreasureType.SCORE));
				} else if (bonusResultEntry.EntryType == BonusEntryType.EnumValue) {
					if ((int)bonusResultEntry.EntryValue == 0) {
						bonusGameResult.Enqueue (new TreasureData (0, TreasureType.AGAIN));
					}
				}
			}
			bonusGameResult.Enqueue (new TreasureData (0, TreasureType.END));
			StartGameWithResult (bonusGameResult);
		}

		/// <summary>
		/// The queue is replaced, so calling this mid-round discards the remaining results.
		/// </summary>
		public void StartGameWithResult (Queue<TreasureData> bonusGameResult)
		{
			resultsQueue = bonusGameResult;
		}
	}
}
