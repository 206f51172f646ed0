/*
 * Runs a three- or four-round guessing bonus: a lion spits coins (gems in the mega round) into a
 * jar, the player picks one of three counts, and each round's outcome is set in advance rather
 * than by the pick. StartBonus generates the preset wins, wires jar and button events and starts
 * the executeLevel coroutine. Each round slides a jar in, spawns physics coins, shows the question
 * bar and waits for a click. A click runs onGuess, which on a win streams coins back to the lion
 * and raises the round score; onLevelComplete then slides the jar out, adds to the total, destroys
 * the coins and starts the next level or ends. Shared fields such as currentLevel, currentJar,
 * currentSpwaningObjects and the coin counts are rewritten each round and read by the tweens and
 * coroutines that follow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
	/// <summary>
	/// Makes Unity keep a Screen component on the same object, which startGame fetches and BonusEnd
	/// closes.
	/// </summary>
	[RequireComponent(typeof(Screen))]

	public class MoneyJar : AbstractPresetScoreBonus
	{
		/// <summary>
		/// One slot per eLevel round (three regular jars and the mega jar); winPositionInRound is
		/// sized by it, and a generator result of exactly this many entries unlocks the mega round.
		/// </summary>
		private const int NUMBER_OF_JARS = 4;
		private const int NUMBER_OF_GUESSES_FOR_BONUS = 3;

	
		#region Play Sounds

		#region Music And Sound Effects

		public AudioClip coinHitJarSound;
		public AudioClip coinHitCoinSound;
		public AudioClip coinWinSound;
		public AudioClip JarDraggingSound;

		public AudioClip correctAnswer;
		public AudioClip wrongAnswer;

		public AudioClip torchesBurn;
		public AudioClip backgroundTune;


		public AudioClip lionRoar;

		public AudioClip megaStagePassageTune;
		public AudioClip megaJarWin;

		#endregion

		private AudioSource backgroundMusic;
		private AudioSource spawningCoinSound;
		/// <summary>
		/// Looped payout sound started in onGuess after a win and stopped when the last coin
		/// reaches the lion.
		/// </summary>
		private AudioSource coinWidthdrawingSound;
		/// <summary>
		/// Holds the most recently started jar-drag loop; the slide callbacks stop their own
		/// captured copy instead.
		/// </summary>
		private AudioSource jarDragging;


		#endregion

		#region Play elements

		#region objects

		public GameObject o_jar1;
		public GameObject o_jar2;
		public GameObject o_jar3;
		public GameObject o_megaJar;

		public GameObject o_BackGround;
		public GameObject o_LionHead;

		public GameObject o_coinSpawningPoint;

		public GameObject o_questionBar;
		#endregion

		#region dynamic objects

		public GameObject o_BronzeCoinPref;
		public GameObject o_SilverCoinPref;
		public GameObject o_GoldCoinPref;

		public GameObject o_DiamondPref;
		public GameObject o_RubyPref;
		public GameObject o_EmeraldPref;
		public GameObject o_SaphirPref;
		public GameObject o_AmethystPref;

		public GameObject o_BG_1;
		public GameObject o_BG_2;
		public GameObject o_BG_3;
		public GameObject o_BG_MEGA;

		public GameObject o_LeftEyeParticle;
		public GameObject o_rightEyeParticle;

		#endregion

		#region animations

		public GameObject o_Vanim;
		public GameObject o_Xanim;

		#endregion

		#region score bar

		public tk2dTextMesh o_TotalScoreText;
		public tk2dTextMesh o_RoundScoreText;

		public tk2dTextMesh o_option_1_text;
		public tk2dTextMesh o_option_2_text;
		public tk2dTextMesh o_option_3_text;

		public tk2dButton o_option_1_btn;
		public tk2dButton o_option_2_btn;
		public tk2dButton o_option_3_btn;

		#endregion

		#endregion

		#region game properties

		/// <summary>
		/// Preset win values, consumed from the front by getCurrentLevelCoinAmount, one per winning
		/// round, in round order.
		/// </summary>
		private List<BonusResultEntry> bonusScoreEnties = new List<BonusResultEntry>();

		/// <summary>
		/// A losing round's pretend amount is the minimum plus a draw from min..max, and every
		/// spawned coin count starts at the minimum.
		/// </summary>
		private int minStackAmountOfCoins = 50;
		private int maxStackAmountOfCoins = 100;

		/// <summary>
		/// Jar for the current level, set by loadNextLevel and used as the target for tweens, guess
		/// animations and coin parenting.
		/// </summary>
		private GameObject currentJar;

		/// <summary>
		/// Every coin or gem spawned this round, in spawn order; payout takes them from the end,
		/// and onLevelComplete destroys and clears them.
		/// </summary>
		private List<GameObject> currentSpwaningObjects = new List<GameObject>();

		/// <summary>
		/// Question bar local positions: its original spot and the spot just above the jar centre,
		/// both computed in moveStaticElementsToProperPosition.
		/// </summary>
		private Vector3 barStartPosition;
		private Vector3 barInViewPosition;
		private Action onBonusEnd;

		private eLevel currentLevel;
		private System.Random random = new System.Random();

		private int roundAmount;

		private bool isLastRoundMega;

		/// <summary>
		/// World points: the screen centre the jars slide to, and the off-screen point finished
		/// jars slide to.
		/// </summary>
		private Vector3 jarCenterMarker;
		private Vector3 jarOutOfSiteMarker;

		private int totalScore;
		private int lastRoundScore;

		/// <summary>
		/// Total bonus amount passed to StartBonus, used to scale how many coins each round spawns.
		/// </summary>
		private int actualScoreAmount;


		/// <summary>
		/// Number of coin objects spawned this round, as opposed to currentLevelsCoinNumber, the
		/// score amount the round stands for; the two differ, and payout maps one onto the other.
		/// </summary>
		private int totalCoinNumber;
		private int currentLevelsCoinNumber;


		private int numberOfGuessesLions;


		/// <summary>
		/// Entry count from the generator, which decides the win pattern in
		/// decideWhichRoundWillBeWon.
		/// </summary>
		private int generatedEntryCount;


		/// <summary>
		/// Preset outcome per round, indexed by (int)eLevel; the player's button choice never
		/// changes it.
		/// </summary>
		private bool[] winPositionInRound = new bool[NUMBER_OF_JARS];


		private Screen screen;

		/// <summary>
		/// True only while the buttons are live; it guards OnButtonClick so a second press during
		/// the guess animation is ignored.
		/// </summary>
		private bool isAccessableToGuess;

		#endregion

		#region tornoff methods

		private void Start ()
		{
		}
		

		#endregion

		/// <summary>
		/// Keeps scoreAmount for coin scaling and builds the preset results; initGame must run
		/// before startGame because it fills winPositionInRound, the markers and the bar positions
		/// that the first level reads.
		/// </summary>
		public override void StartBonus (int scoreAmount, Action onBonusEnd)
		{
			actualScoreAmount = scoreAmount;
			// Generates the preset wins for up to three guesses, in steps of the machine's lowest
			// bonus denomination. Winning rounds use these values in order.
			bonusScoreEnties = new LimitedLengthBonusResultsGeneratorWithCompletionReward ().GenerateBonusResults (scoreAmount, NUMBER_OF_GUESSES_FOR_BONUS, LOWEST_BONUS_DENOMINATOR);
			this.onBonusEnd = onBonusEnd;

			initGame ();
			startGame ();
		}

		private void initGame ()
		{
			// Every jar reports coin contact to the same handler, which plays the hit sound and
			// freezes the coin.
			o_jar1.GetComponentInChildren<Jar> ().onCoinHit = coinCollisionWithJar;
			o_jar2.GetComponentInChildren<Jar> ().onCoinHit = coinCollisionWithJar;
			o_jar3.GetComponentInChildren<Jar> ().onCoinHit = coinCollisionWithJar;
			o_megaJar.GetComponentInChildren<Jar> ().onCoinHit = coinCollisionWithJar;

			generatedEntryCount = bonusScoreEnties.Count;

			decideWhichRoundWillBeWon ();

			o_option_1_btn.ButtonPressedEvent += OnButtonClick;
			o_option_2_btn.ButtonPressedEvent += OnButtonClick;
			o_option_3_btn.ButtonPressedEvent += OnButtonClick;

			// Buttons start disabled with the flag false; executeLevel enables them only once the
			// bar is in view.
			disableButtons ();

			// Viewport (0.5, 0.5) is the screen centre; jars slide to its x, and the question bar
			// is placed from its y.
			jarCenterMarker = Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 0.5f, 0));
			// Adds twice jar1's distance from the centre to its start x. Example: jar1 at x = -8
			// with centre 0 gives -8 + 8 * 2 = 8, the same distance on the other side.
			jarOutOfSiteMarker = new Vector3 (o_jar1.transform.position.x + Math.Abs (jarCenterMarker.x - o_jar1.transform.position.x) * 2, o_jar1.transform.position.y, o_jar1.transform.position.z);

			roundAmount = bonusScoreEnties.Count;

			// Four entries means every round wins, including a fourth mega round after Level3.
			isLastRoundMega = roundAmount == NUMBER_OF_JARS;

			// Must follow the jarCenterMarker assignment, since the bar's in-view height is
			// computed from it.
			moveStaticElementsToProperPosition ();
		}

		/// <summary>
		/// Setting the coin kinematic on first jar contact stops physics from moving it further, so
		/// coins stay where they land.
		/// </summary>
		private void coinCollisionWithJar (GameObject coin)
		{
			SoundManager.sharedManager ().playEffect (coinHitJarSound);
			coin.GetComponentInChildren<Rigidbody2D> ().isKinematic = true;
		}

		private void coinCollisionWithCoin (GameObject coin)
		{
			// In the mega round only about one hit in three plays the clink; other levels play it
			// on every hit.
			if (currentLevel == eLevel.Level4MEGA) {
				if (random.Next () % 3 == 0) {
					SoundManager.sharedManager ().playEffect (coinHitCoinSound);
				}
			} else {
				SoundManager.sharedManager ().playEffect (coinHitCoinSound);
			}
		}

		/// <summary>
		/// Four entries set all four rounds true. One entry sets a single random index in 0..2
		/// true. Any other count sets rounds 0..2 true except one random index and leaves the mega
		/// slot false; with randomRound 1 that gives [true, false, true, false].
		/// </summary>
		private void decideWhichRoundWillBeWon ()
		{
			if (generatedEntryCount == NUMBER_OF_JARS) {
				for (int i = 0; i < NUMBER_OF_JARS; ++i) {
					winPositionInRound [i] = true;
				}
			} else if (generatedEntryCount == 1) {
				// random.Next() is non-negative, so % 3 picks round 0, 1 or 2, and the mega slot
				// is never the lone win.
				int randomRound = random.Next () % 3;

				for (int i = 0; i < NUMBER_OF_JARS; ++i) {
					if (i == randomRound) {
						winPositionInRound [i] = true;
					} else {
						winPositionInRound [i] = false;
					}
				}
			} else {
				int randomRound = random.Next () % 3;

				for (int i = 0; i < 3; ++i) {
					if (i == randomRound) {
						winPositionInRound [i] = false;
					} else {
						winPositionInRound [i] = true;
					}
				}

				winPositionInRound [3] = false;
			}
		}

		private void startGame ()
		{
			SoundManager.sharedManager ().crossInBackgroundMusic (backgroundTune);
			// Cached for BonusEnd, which closes it after the last round.
			screen = GetComponent<Screen> ();
			StartCoroutine (executeLevel (eLevel.Level1));
		}

		/// <summary>
		/// One round's timeline: the 3 s wait matches the 3 s jar slide, spawning takes 3 s, and
		/// the 2.5 s wait lets most of the 3 s bar tween finish before the buttons go live. Coins
		/// are frozen a second later so they stop moving.
		/// </summary>
		private IEnumerator executeLevel (eLevel level)
		{
			loadNextLevel (level);

			moveJarToCenter (currentJar);

			yield return new WaitForSeconds (3);

			// Must come before spawning: on a winning round this consumes the next preset entry.
			currentLevelsCoinNumber = getCurrentLevelCoinAmount ();

			// Spit coins
			yield return StartCoroutine (spitCoinsFromLionMouth (currentLevelsCoinNumber));
			yield return new WaitForSeconds (1);

			// Uses totalCoinNumber, the count actually spawned, so the three options lie around
			// the number of coins shown, not the score amount.
			setButtonValues (totalCoinNumber);

			// Move score bar
			moveScoreBar (true);
			yield return new WaitForSeconds (2.5f);

			// Enable choices
			enableButtons ();

			yield return new WaitForSeconds (1);

			disableCoinsMovement ();
		}

		private void disableCoinsMovement ()
		{
			foreach (GameObject coin in currentSpwaningObjects) {
				coin.GetComponentInChildren<Rigidbody2D> ().isKinematic = true;
			}
		}

		private void enableCoinsMovement ()
		{
			foreach (GameObject coin in currentSpwaningObjects) {
				coin.GetComponentInChildren<Rigidbody2D> ().isKinematic = false;
			}
		}

		private void setButtonValues (int numberOfCoins)
		{
			List<int> buttonChoices = generateButtonResultsFromActualCoinAmount (numberOfCoins);

			o_option_1_text.text = buttonChoices [0].ToString ();
			o_option_2_text.text = buttonChoices [1].ToString ();
			o_option_3_text.text = buttonChoices [2].ToString ();
		}

		/// <summary>
		/// Draws three distinct integers from 0.75n to 1.25n inclusive, retrying duplicates; for n
		/// = 80 the range is 60..100. The true count n is not forced into the list.
		/// </summary>
		private List<int> generateButtonResultsFromActualCoinAmount (int numberOfCoins)
		{

			List<int> result = new List<int> (3);

			//Generate 3 choices
			int minbonusvalue = (int)(numberOfCoins * 0.75f);
			int maxBonusValue = (int)(numberOfCoins * 1.25f);

			for (int i = 0; i < 3; ++i) {

				bool found = false;

				while (!found) {

					// Random.Next's upper bound is exclusive, hence the + 1.
					int ranInt = random.Next (minbonusvalue, maxBonusValue + 1);

					if (!result.Contains (ranInt)) {
						result.Add (ranInt);
						found = true;
					}
				}

			}

			return result;
		}

		/// <summary>
		/// The pressed button is ignored; the result comes from the preset winPositionInRound entry
		/// for the current level.
		/// </summary>
		private void OnButtonClick (tk2dButton btn)
		{
			if (isAccessableToGuess) {
				// Disabling first clears isAccessableToGuess, so repeated presses cannot start a
				// second onGuess.
				disableButtons ();

				if (winPositionInRound [(int)currentLevel]) {
					StartCoroutine (onGuess (true));
				} else {
					StartCoroutine (onGuess (false));
				}
			}
		}

		/// <summary>
		/// Shows the tick or cross over the jar with a sound, retracts the bar, then either pays
		/// out on a win or goes straight to onLevelComplete on a loss. On a win, the last coin's
		/// tween callback triggers level completion, not this coroutine.
		/// </summary>
		private IEnumerator onGuess (bool isWinAnimation)
		{
			GameObject animationObject = isWinAnimation ? o_Vanim : o_Xanim;


			animationObject.SetActive (true);
			animateGuess (animationObject);

			AudioClip soundToPlay = isWinAnimation ? correctAnswer : wrongAnswer;


			// Every guess in the mega round plays megaJarWin; that round is reached only when four
			// entries exist, and then decideWhichRoundWillBeWon marks all rounds as wins.
			if (currentLevel == eLevel.Level4MEGA) {
				soundToPlay = megaJarWin;
			}

			SoundManager.sharedManager ().playEffect (soundToPlay);

			yield return new WaitForSeconds (0.5f);

			moveScoreBar (false);

			yield return new WaitForSeconds (1);

			animationObject.SetActive (false);

			if (isWinAnimation) {

				if (currentLevel == eLevel.Level4MEGA) {
					tornOffParticlesOnGems ();
				}

				StartCoroutine (putCoinsFromJarToBalance ());

				yield return new WaitForSeconds (0.3f);

				// Stored in the field so onLastCoinEnteredLionMouth can stop this loop when payout
				// ends.
				coinWidthdrawingSound = SoundManager.sharedManager ().PlayEffectLooped (coinWinSound);
			
			} else {
			
				// Parenting the losing coins to the jar makes them move with it when
				// moveJarOutFromView slides it off screen.
				foreach (GameObject coin in currentSpwaningObjects) {
					coin.transform.parent = currentJar.transform;
				}

				StartCoroutine (onLevelComplete (false));
			
			}
		}

		/// <summary>
		/// Stops each gem's child particle system before the gems are streamed back to the lion.
		/// </summary>
		private void tornOffParticlesOnGems ()
		{
			foreach (GameObject gem in currentSpwaningObjects) {
				gem.GetComponentInChildren<ParticleSystem> ().Stop ();
			}
		}

		/// <summary>
		/// Ends a round: slides the jar out, adds the round score to the total after 1.5 s if it
		/// was won, destroys this round's objects after another 1.5 s, then chains the next
		/// executeLevel. The last round skips the jar slide and ends the bonus instead.
		/// </summary>
		private IEnumerator onLevelComplete (bool isWinningRound)
		{
			eLevel level = getNextLevel ();

			if (level != eLevel.OVER) {
				moveJarOutFromView (currentJar);

				yield return new WaitForSeconds (1.5f);

				if (isWinningRound) {
					updateScoreBar ();
				}

				yield return new WaitForSeconds (1.5f);

				for (int i = 0; i < currentSpwaningObjects.Count; ++i) {
					Destroy (currentSpwaningObjects [i]);
				}

				currentSpwaningObjects.Clear ();

				StartCoroutine (executeLevel (level));

			} else {

				yield return new WaitForSeconds (1.5f);

				if (isWinningRound) {
					updateScoreBar ();
				}

				yield return new WaitForSeconds (1);

				for (int i = 0; i < currentSpwaningObjects.Count; ++i) {
					Destroy (currentSpwaningObjects [i]);
				}

				currentSpwaningObjects.Clear ();

				BonusEnd ();
			}
		}

		/// <summary>
		/// Adds the round figure to the total by parsing both labels, so both must hold plain
		/// integers, then resets the round label to 0.
		/// </summary>
		private void updateScoreBar ()
		{
			o_TotalScoreText.text = (int.Parse (o_TotalScoreText.text) + int.Parse (o_RoundScoreText.text)).ToString ();
			o_RoundScoreText.text = "0";
		}

		/// <summary>
		/// Level order is 1, 2, 3, then the mega round only if four results were generated;
		/// anything else ends the bonus.
		/// </summary>
		private eLevel getNextLevel ()
		{
		
			switch (currentLevel) {
			
			case eLevel.Level1:
				return eLevel.Level2;
					
			case eLevel.Level2:
				return eLevel.Level3;
			
			case eLevel.Level3:
			
				if (isLastRoundMega) {
					return eLevel.Level4MEGA;
				} else {
					return eLevel.OVER;
				}
					
			case eLevel.Level4MEGA:
				return eLevel.OVER;
					
			default:
				return eLevel.OVER;
			}
		}

		/// <summary>
		/// Streams every spawned object back to the lion over 2 s (3 s in the mega round), raising
		/// the round label in integer steps so it lands exactly on currentLevelsCoinNumber with the
		/// last object.
		/// </summary>
		private IEnumerator putCoinsFromJarToBalance ()
		{

			float TotalTime = currentLevel == eLevel.Level4MEGA ? 3 : 2;

			float timePerCoin = TotalTime / totalCoinNumber;

			// Integer share per object, spread over all but the last, whose step sets the exact
			// total. Example: 200 points over 80 coins gives 200 / 79 = 2, so the label climbs to
			// 158 and the last coin jumps it to 200.
			int scoreIncrementPerCoin = currentLevelsCoinNumber / (totalCoinNumber - 1);
			int coinTimes = 1;

			// When there are fewer points than objects, the label rises by 1 every coinTimes
			// objects instead. Example: 30 points over 60 coins gives 30 / 59 = 0, scorePerCoin
			// 0.5 and coinTimes 2, so +1 every second coin.
			if (scoreIncrementPerCoin == 0) {

				float scorePerCoin = (float)currentLevelsCoinNumber / totalCoinNumber;

				coinTimes = (int)Math.Ceiling (1 / scorePerCoin);

				scoreIncrementPerCoin = 1;
			}

			int coinsSinceStep = 0;


			for (int i = 0; i < totalCoinNumber; ++i) {
				
				// Takes objects from the end of the list, newest first, and flags the final one so
				// its tween ends the round.
				moveCoinFromJarToScoreBar (currentSpwaningObjects [currentSpwaningObjects.Count - 1 - i], i == totalCoinNumber - 1);

				yield return new WaitForSeconds (timePerCoin);

				coinsSinceStep++;

				if (i != totalCoinNumber - 1) {
					if (coinsSinceStep == coinTimes) {

						o_RoundScoreText.text = (int.Parse (o_RoundScoreText.text) + scoreIncrementPerCoin).ToString ();
						coinsSinceStep = 0;
					}
				} else {

					o_RoundScoreText.text = currentLevelsCoinNumber.ToString ();
				}
			}
		}

		/// <summary>
		/// Two-step tween chain: a quick 0.2 s drop to the jar's x at a random height between the
		/// coin and destroyHeight, then a 0.3 s rise into the spawn point. The coin stays there
		/// until onLevelComplete destroys it.
		/// </summary>
		private void moveCoinFromJarToScoreBar (GameObject coin, bool isLastCoin)
		{
			GoTweenChain chain = new GoTweenChain ();

			// destroyHeight is the spawn point's y minus the lion head sprite's full height (twice
			// its extents).
			float destroyHeight = o_coinSpawningPoint.transform.position.y - o_LionHead.GetComponentInChildren<SpriteRenderer> ().bounds.extents.y * 2;

			float currentObjectHeight = coin.transform.position.y;

			Vector3 targetTranslation = new Vector3 (currentJar.transform.position.x, random.Next ((int)currentObjectHeight, (int)destroyHeight), coin.transform.position.z);
			GoTweenConfig config = new GoTweenConfig ().setEaseType (GoEaseType.ExpoIn).addTweenProperty (new PositionTweenProperty (targetTranslation));
			GoTween tween = new GoTween (coin.transform, 0.2f, config);

			chain.append (tween);


			Vector3 targetTranslation2 = o_coinSpawningPoint.transform.position;
			GoTweenConfig config2 = new GoTweenConfig ().setEaseType (GoEaseType.ExpoOut).addTweenProperty (new PositionTweenProperty (targetTranslation2));
			GoTween tween2;

			if (isLastCoin) {
				// Only the last coin's completion moves the flow on: it stops the loop sound and
				// completes the round as a win.
				tween2 = new GoTween (coin.transform, 0.3f, config2, C => onLastCoinEnteredLionMouth ());
			} else {
				tween2 = new GoTween (coin.transform, 0.3f, config2);
			}

			chain.append (tween2);

			chain.play ();

		}

		private void onLastCoinEnteredLionMouth ()
		{
			SoundManager.sharedManager ().StopEffectLooped (coinWidthdrawingSound);
			StartCoroutine (onLevelComplete (true));
		}

		/// <summary>
		/// Centres the tick or cross on the current jar in x and y, offset along z, and replays its
		/// sprite animation.
		/// </summary>
		private void animateGuess (GameObject animationObject)
		{
			//Set position
			animationObject.transform.position = new Vector3 (currentJar.transform.position.x, currentJar.transform.position.y, currentJar.transform.position.z - 3.8f);

			//Animate
			animationObject.GetComponentInChildren<tk2dSpriteAnimator> ().Play ();
		}


		/// <summary>
		/// The buttons and the guess flag change together, so OnButtonClick acts only while the
		/// options are shown.
		/// </summary>
		private void enableButtons ()
		{
			isAccessableToGuess = true;
			o_option_1_btn.enabled = true;
			o_option_2_btn.enabled = true;
			o_option_3_btn.enabled = true;
		}

		private void disableButtons ()
		{
			isAccessableToGuess = false;
			o_option_1_btn.enabled = false;
			o_option_2_btn.enabled = false;
			o_option_3_btn.enabled = false;
		}

		/// <summary>
		/// Spawns totalCoinNumber objects, coins normally and gems in the mega round, spaced evenly
		/// over 3 s. The drawn types only pick prefabs; their face values are never summed.
		/// </summary>
		private IEnumerator spitCoinsFromLionMouth (int amountOfGoldToSpit)
		{
			List<eGem> availableGems = new List<eGem> ();
			List<eCoin> availableCoins = new List<eCoin> ();
		
			int totalCoinsToSpwan = 0;

			// Sets the shared totalCoinNumber that the button values and the payout use later in
			// the round.
			totalCoinNumber = getTheActualNumberOfCoinsToGenerate (amountOfGoldToSpit);

			SoundManager.sharedManager ().playEffect (lionRoar);

			if (currentLevel != eLevel.Level4MEGA) {

				availableCoins = createNumberOfCoins (totalCoinNumber);

				totalCoinsToSpwan = availableCoins.Count;
			} else {
			
				availableGems = createNumberOfGems (totalCoinNumber);

				totalCoinsToSpwan = availableGems.Count;
			
			}

			float totalTime = 3;
			float timeForCoinSpawn = totalTime / totalCoinsToSpwan;

			for (int i = 0; i < totalCoinsToSpwan; ++i) {
				if (currentLevel != eLevel.Level4MEGA) {
					createCoin (availableCoins [i]);
				} else {
					createGem (availableGems [i]);
				}

				yield return new WaitForSeconds (timeForCoinSpawn);
			}
		}

		/// <summary>
		/// Maps a round's amount to a spawn count: the minimum plus twice the stack spread times
		/// the round's share of the whole bonus, weighted by where actualScoreAmount sits between
		/// the generator's min and max multipliers. Example: a ratio of 0.5 and a round worth half
		/// the bonus give 0.25, so 50 + (int)(0.25 * 100) = 75 coins.
		/// </summary>
		private int getTheActualNumberOfCoinsToGenerate (int amountOfGoldToSpit)
		{
			// The cast makes this a float division.
			float multiplierRatio = (float)(actualScoreAmount - BonusScoreGenerator.MIN_SCORE_MULTIPLYIER) / (BonusScoreGenerator.MAX_SCORE_MULTIPLYIER - BonusScoreGenerator.MIN_SCORE_MULTIPLYIER);

			float weightedRoundShare = multiplierRatio * amountOfGoldToSpit / actualScoreAmount;

			return minStackAmountOfCoins + (int)(weightedRoundShare * (maxStackAmountOfCoins - minStackAmountOfCoins) * 2);
		}

		private void createCoin (eCoin coinType)
		{

			GameObject coinPref;

			switch (coinType) {
			
			case eCoin.Coin_1:
				coinPref = o_BronzeCoinPref;
				break;

			case eCoin.Coin_5:
				coinPref = o_SilverCoinPref;
				break;

			case eCoin.Coin_10:
				coinPref = o_GoldCoinPref;
				break;

			default:
				coinPref = o_BronzeCoinPref;
				break;
			
			}

			GameObject coin = (GameObject)Instantiate (coinPref);

			currentSpwaningObjects.Add (coin);

			coin.GetComponent<LionCoin> ().onCoinHit += coinCollisionWithCoin;

			coin.transform.position = o_coinSpawningPoint.transform.position;

			addForceToCoinGeneration (coin);

		}

		private void createGem (eGem gemType)
		{
			GameObject gemPref;

			switch (gemType) {
			
			case eGem.Amethist:
				gemPref = o_AmethystPref;
				break;

			case eGem.Diamond:
				gemPref = o_DiamondPref;
				break;

			case eGem.Emerald:
				gemPref = o_EmeraldPref;
				break;

			case eGem.Ruby:
				gemPref = o_RubyPref;
				break;

			case eGem.Saphire:
				gemPref = o_SaphirPref;
				break;

			default:
				gemPref = o_DiamondPref;
				break;
			
			}

			GameObject gem = (GameObject)Instantiate (gemPref);

			currentSpwaningObjects.Add (gem);

			gem.GetComponent<LionCoin> ().onCoinHit += coinCollisionWithCoin;

			gem.transform.position = o_coinSpawningPoint.transform.position;

		
			addForceToCoinGeneration (gem);

		}

		/// <summary>
		/// Gives the new object one of three pushes: right and down, left and slightly down, or
		/// none, so coins fan out from the spawn point.
		/// </summary>
		private void addForceToCoinGeneration (GameObject coin)
		{
			int xForce = 0;
			int yForce = 0;

			switch (random.Next () % 3) {
			case 0:
				xForce = 20;
				yForce = -20;
				break;
			
			case 1:
				xForce = -20;
				yForce = -10;
				break;
			
			case 2:
				xForce = 0;
				yForce = 0;
				break;
			}

			coin.GetComponentInChildren<Rigidbody2D> ().AddForce (new Vector2 (xForce, yForce));
		}

		/// <summary>
		/// Each coin draws from ten buckets: 5 in 10 bronze, 3 in 10 silver, 2 in 10 gold.
		/// </summary>
		private List<eCoin> createNumberOfCoins (int numberOfCoins)
		{
			List<eCoin> coinList = new List<eCoin> ();

			for (int i = 0; i < numberOfCoins; ++i) {

				eCoin coin;

				switch (random.Next () % 10) {

				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
					coin = eCoin.Coin_1;
					break;
				case 5:
				case 6:
				case 7:
					coin = eCoin.Coin_5;
					break;
				case 8:
				case 9:
					coin = eCoin.Coin_10;
					break;

				default:
					coin = eCoin.Coin_1;
					break;

				}

				coinList.Add (coin);
			}

			return coinList;
		}

		/// <summary>
		/// Each gem is one of the five kinds, drawn with one chance in five each.
		/// </summary>
		private List<eGem> createNumberOfGems (int numberOfGems)
		{
			List<eGem> gemList = new List<eGem> ();

			for (int i = 0; i < numberOfGems; ++i) {

				eGem gem;

				switch (random.Next () % 5) {

				case 0:
					gem = eGem.Ruby;
					break;
				case 1:
					gem = eGem.Saphire;
					break;
				case 2:
					gem = eGem.Emerald;
					break;
				case 3:
					gem = eGem.Amethist;
					break;
				case 4:
					gem = eGem.Diamond;
					break;

				default:
					gem = eGem.Diamond;
					break;

				}

				gemList.Add (gem);
			}

			return gemList;
		}


		/// <summary>
		/// Winning rounds take the next preset entry off the front of the list, so entries are used
		/// in round order. Losing rounds get a fake amount of 50 plus a draw in 50..100, so 100 to
		/// 150, which only sizes the pile.
		/// </summary>
		private int getCurrentLevelCoinAmount ()
		{

			int coinAmount = 0;

			if (winPositionInRound [(int)currentLevel]) {

				BonusResultEntry entry = bonusScoreEnties [0];

				bonusScoreEnties.RemoveAt (0);
				coinAmount = (int)entry.EntryValue;

			} else {

				coinAmount = minStackAmountOfCoins + (random.Next (minStackAmountOfCoins, maxStackAmountOfCoins + 1));

			}
		
			return coinAmount;
		}

		/// <summary>
		/// Records the bar's start and computes its in-view local y: the jar centre's height in the
		/// parent's space plus 0.8 of the bar's half-height, so the bar sits just above centre.
		/// </summary>
		private void moveStaticElementsToProperPosition ()
		{
			barStartPosition = o_questionBar.transform.localPosition;
			barInViewPosition = new Vector3 (barStartPosition.x, o_questionBar.transform.parent.InverseTransformPoint (new Vector3 (0, jarCenterMarker.y, 0)).y + o_questionBar.renderer.bounds.extents.y * 0.8f, barStartPosition.z);
		}

		/// <summary>
		/// Sets currentLevel and currentJar for the round. Every level after the first fades the
		/// previous background into the next, and the mega level also starts its sound and eye
		/// particles.
		/// </summary>
		private void loadNextLevel (eLevel level)
		{
			currentLevel = level;
		
			switch (level) {
			
			case eLevel.Level1:
				currentJar = o_jar1;

				break;

			case eLevel.Level2:
				
				currentJar = o_jar2;
				changeBGs (o_BG_1, o_BG_2);
				break;

			case eLevel.Level3:
				
				currentJar = o_jar3;
				changeBGs (o_BG_2, o_BG_3);
				break;

			case eLevel.Level4MEGA:

				currentJar = o_megaJar;
				changeBGs (o_BG_3, o_BG_MEGA);
				addSpecialEffectsOnMegaStage ();
				
				break;

			default:
				currentJar = o_jar1;
				break;
			
			}
		}

		private void addSpecialEffectsOnMegaStage ()
		{
			SoundManager.sharedManager ().playEffect (megaStagePassageTune);
			o_LeftEyeParticle.particleSystem.Play ();
			o_rightEyeParticle.particleSystem.Play ();
		}

		/// <summary>
		/// Cross-fades two backgrounds over 2 s. It places to over from, makes it fully
		/// transparent, then tweens alpha by +1 on to and by -1 on from; the true flag makes these
		/// colour changes relative. from is deactivated when its fade ends.
		/// </summary>
		private void changeBGs (GameObject from, GameObject to)
		{
			to.transform.position = from.transform.position;

			to.transform.renderer.material.color = new Color (to.transform.renderer.material.color.r, to.transform.renderer.material.color.g, to.transform.renderer.material.color.b, 0f);


			Color fadeInColor = new Color (0, 0, 0, 1);
			Color fadeOutColor = new Color (0, 0, 0, -1);


			GoTweenConfig config = new GoTweenConfig ().setEaseType (GoEaseType.Linear).addTweenProperty (new ColorTweenProperty ("color", fadeInColor, true));
			GoTween tween = new GoTween (to.transform.renderer.material, 2, config);

			Go.addTween (tween);

			GoTweenConfig config2 = new GoTweenConfig ().setEaseType (GoEaseType.Linear).addTweenProperty (new ColorTweenProperty ("color", fadeOutColor, true));
			GoTween tween2 = new GoTween (from.transform.renderer.material, 2, config2, C => {
				from.SetActive (false);
			});

			Go.addTween (tween2);
		}
		
		/// <summary>
		/// Last step of the bonus: fades the music, closes the screen and hands control back
		/// through the StartBonus callback.
		/// </summary>
		private void BonusEnd ()
		{
			SoundManager.sharedManager ().crossOutBackgroundMusic ();

			StopCoroutine (executeLevel (eLevel.OVER));
			screen.Close ();
			onBonusEnd ();
		}

		/// <summary>
		/// Slides only x, over 3 s, to the screen centre converted into the parent's local space,
		/// because the tween moves localPosition.
		/// </summary>
		private void moveJarToCenter (GameObject jar)
		{
			jarDragging = SoundManager.sharedManager ().PlayEffectLooped (JarDraggingSound);
			// The next jar's slide can start before this one ends; each slide stops its own sound.
			AudioSource dragging = jarDragging;
			Vector3 target = jar.transform.parent.InverseTransformPoint (new Vector3 (jarCenterMarker.x, 0, 0));
			Vector3 targetTranslation = new Vector3 (target.x, jar.transform.localPosition.y, jar.transform.localPosition.z);

			GoTweenConfig config = new GoTweenConfig ().setEaseType (GoEaseType.Linear).addTweenProperty (new PositionTweenProperty (targetTranslation, false, true));
			GoTween tween = new GoTween (jar.transform, 3, config, C => {
				SoundManager.sharedManager ().StopEffectLooped (dragging);
			});
			Go.addTween (tween);
		}
		
		private void moveJarOutFromView (GameObject jar)
		{
			jarDragging = SoundManager.sharedManager ().PlayEffectLooped (JarDraggingSound);
			// The next jar's slide can start before this one ends; each slide stops its own sound.
			AudioSource dragging = jarDragging;
			GoTweenConfig config = new GoTweenConfig ().setEaseType (GoEaseType.Linear);

			// Same slide as moveJarToCenter but to jarOutOfSiteMarker, which takes any parented
			// losing coins along.
			Vector3 target = jar.transform.parent.InverseTransformPoint (new Vector3 (jarOutOfSiteMarker.x, 0, 0));
			Vector3 targetTranslation = new Vector3 (target.x, jar.transform.localPosition.y, jar.transform.localPosition.z);

			config.addTweenProperty (new PositionTweenProperty (targetTranslation, false, true));

			GoTween tween = new GoTween (jar.transform, 3, config, C => {
				SoundManager.sharedManager ().StopEffectLooped (dragging);
			});

			Go.addTween (tween);
		}
		
		private void moveScoreBar (bool inView)
		{
			// inView true tweens to barInViewPosition, and false returns the bar to its starting
			// local position.
			Vector3 destination = !inView ? barStartPosition : barInViewPosition;
			GoTweenConfig config = new GoTweenConfig ().setEaseType (GoEaseType.ExpoOut).addTweenProperty (new PositionTweenProperty (destination, false, true));
			GoTween tween = new GoTween (o_questionBar.transform, 3, config);
			Go.addTween (tween);
		}
	

		#region Play settings enums
		private enum eCoin
		{
			Coin_1 = 1,
			Coin_5 = 5,
			Coin_10 = 10
		}

		private enum eGem
		{
			Ruby = 1,
			Saphire = 2,
			Emerald = 3,
			Amethist = 4,
			Diamond = 5,
		}

		/// <summary>
		/// Values 0..3 double as indexes into winPositionInRound; OVER is never loaded as a level
		/// and is only returned by getNextLevel.
		/// </summary>
		private enum eLevel
		{
			Level1 = 0,
			Level2 = 1,
			Level3 = 2,
			Level4MEGA = 3,
			OVER = 4
		}

		#endregion


	}
}
