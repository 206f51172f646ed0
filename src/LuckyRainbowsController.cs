/*
 * Runs a coin-catching bonus round in which the player taps one of four rainbows to move the pot
 * under it, and each coin collected adds a preset value to a running score. StartBonus stores the
 * win amount and end callback. Start builds the list of coin values from that amount and
 * subscribes to every rainbow's events, and the first tap moves the state from ChoosingRainbow to
 * PlayingBonus. Each collected coin takes the next value in order. Once the list is used up, the
 * round switches to GameOver, shows the leprechaun, waits four seconds, closes the screen and
 * calls the end callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using MelriRia;

public class LuckyRainbowsController : AbstractPresetScoreBonus
{
		public List<GameObject> _potsPlaceholders;
		public List<GameObject> _rainbows;
		public GameObject _potObject;
		public GameObject _slidingCoinPrefab;
		public GameObject _coinScoreTextPrefab;
		public GameObject _leprechaunPrefab;
		public GameObject _scoreBarObject;
		public GameObject _instructionsObject;
		public AudioClip _backgroundMusic;
		public AudioClip _coinCollected;
		public AudioClip _leprechaunLaugh;
		public GameObject _scoreAmountTextObject;

		/// <summary>
		/// Index of the rainbow the pot starts under; valid indexes run from 0 to RAINBOWS_NUMBER -
		/// 1.
		/// </summary>
		private const int INITIAL_RANIBOW_INDEX = 2;
		private const int RAINBOWS_NUMBER = 4;
	
		private PotScript _potScript;
		private tk2dTextMesh _scoreText;
		private int _currentBonusScore = 0;
		private int _coinsCollected = 0;
		/// <summary>
		/// Counts values handed out by GetNextCoinValue, one per collected coin; it keeps growing
		/// past the end of the results list.
		/// </summary>
		private int _coinsGeneratedCounter = 0;
		private int _selectedRainbowIndex = INITIAL_RANIBOW_INDEX;
		
		/// <summary>
		/// Default win amount, replaced by StartBonus; the new amount only shapes the results if
		/// StartBonus runs before Start.
		/// </summary>
		private int _smallCoinsWinAmount = 500;
		private int _numberOfGoldCoins = 20;
		private List<BonusResultEntry> _bonusResults;
		
		private Vector3 _topOfScreen;
		private Vector3 _bottomOfScreen;
		private Action _onBonusEndedCallback;
		
		/// <summary>
		/// Starts as ChoosingRainbow, the enum's first value.
		/// </summary>
		private State _state;
		
		#region Singleton
		private static LuckyRainbowsController _instance;
	    public static LuckyRainbowsController Instance()
	    {
	        return _instance;
	    }
	   
	    #endregion Singleton
	    
	    #region Unity Callbacks
		void Awake()
		{
			// Set in Awake so each RainbowScript can fetch the controller in its Start.
			_instance = this;
		}

		// Use this for initialization
		void Start ()
		{
			_potScript = _potObject.GetComponent<PotScript>();
			_scoreText = _scoreAmountTextObject.GetComponent<tk2dTextMesh>();
			
			SetSelectedRainbow(INITIAL_RANIBOW_INDEX);
			
			_potScript.SetFillLevel(0);
			
			// Initialize all rainbows
			foreach (GameObject item in _rainbows)
			{
				RainbowScript rainbowScript = item.GetComponent<RainbowScript>();
				rainbowScript.CoinCollected += OnCoinCollected;
				rainbowScript.RainbowSelected += OnRainbowSelected;
				rainbowScript.CoinGenerated += OnCoinGenerated;
			}
			
			LimitedLengthBonusResultsGenerator resultsGenerator = (LimitedLengthBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength);
			_bonusResults = resultsGenerator.GenerateBonusResults(_smallCoinsWinAmount, _numberOfGoldCoins, LOWEST_BONUS_DENOMINATOR);
			string combination = string.Empty;
			foreach (BonusResultEntry entry in _bonusResults)
			{
				if (entry.EntryType == BonusEntryType.DecimalValue)
				{
					combination += (int)entry.EntryValue + ", ";	
				}
			}
			Debug.Log(string.Format("Bonus Win={0}, Results: {1}", _smallCoinsWinAmount, combination));
			
			// get the screen boundries
			_topOfScreen  = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1, 0));
			_bottomOfScreen = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0, 0));
			
			SoundManager.sharedManager().crossInBackgroundMusic(_backgroundMusic);
		}
	
		// Update is called once per frame
		void Update ()
		{
		}
		#endregion
		
		private void AlignUIElements()
		{
			Vector3 topOfScreen  = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1, 0));
			Vector3 bottomOfScreen = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0, 0));
			
			Bounds scoreBarBounds = GetGameObjectBounds(_scoreBarObject);
			Bounds instructionsBarBounds = GetGameObjectBounds(_instructionsObject);
			
			// Places the score bar one full height (twice its extents) above the bottom edge and
			// the instructions one full height below the top, each keeping its own z.
			_scoreBarObject.transform.position = new Vector3(bottomOfScreen.x,
			                                                 bottomOfScreen.y + scoreBarBounds.extents.y * 2,
			                                                 _scoreBarObject.transform.position.z);
			
			_instructionsObject.transform.position = new Vector3(topOfScreen.x,
			                                                     topOfScreen.y - instructionsBarBounds.extents.y * 2,
			                                                     _instructionsObject.transform.position.z);
		}
		
		private void OnRainbowSelected(object sender, EventArgs args)
		{
			// The cast throws if args is not a RainbowSelectedEventArgs.
			RainbowSelectedEventArgs eventArgs = (RainbowSelectedEventArgs)args;
			
			int newRainbowIndex = eventArgs.RainbowIndex;
			// The first tap moves the pot, fades the instructions and turns on coin generation on
			// every rainbow; later taps only move the pot, and taps after GameOver are ignored.
			if (_state == State.ChoosingRainbow)
			{
				SetSelectedRainbow(newRainbowIndex);
				FadeOutInstructions();
				
				foreach (GameObject item in _rainbows)
				{
					RainbowScript rainbowScript = item.GetComponent<RainbowScript>();
					rainbowScript.SetCoinsGeneration(true);
				}
				_state = State.PlayingBonus;
				
			}
			else if (_state == State.PlayingBonus)
			{
				SetSelectedRainbow(newRainbowIndex);
			}
		}
		
		private void OnCoinGenerated(object sender, EventArgs args)
		{
		}
		
		#region Event Handlers
		private void SetSelectedRainbow(int index)
		{
			// Indexes outside 0 to 3 are logged and ignored, leaving the pot where it was.
			if ((index < 0) || (index >= RAINBOWS_NUMBER))
			{
				Debug.Log(string.Format("Invalid rainbow index. index={0}", index));
				return;
			}
			
			_potObject.transform.position = _potsPlaceholders[index].transform.position;
			_selectedRainbowIndex = index;
		}
		
		private void UpdatePotFillLevel()
		{
			int fillLevel = 0;
			// Maps the count to a sprite level: 0 coins give 0, 1 to 7 give 1, 8 to 15 give 2, and
			// 16 or more give 3; for example, the 8th coin switches the pot to level 2.
			if ((_coinsCollected >= 1) && (_coinsCollected <= 7))
			{
				fillLevel = 1;
			}
			else if ((_coinsCollected >= 8) && (_coinsCollected <= 15))
			{
				fillLevel = 2;
			}
			else if (_coinsCollected >= 16)
			{
				fillLevel = 3;
			}
			
			_potScript.SetFillLevel(fillLevel);
		}
		
		private int GetNextCoinValue()
		{
			int nextCoinValue = -1;
			// With 20 results, calls 1 to 20 return entries 0 to 19, and the 21st and every later
			// call return -1.
			if (_coinsGeneratedCounter < _bonusResults.Count)
			{
				nextCoinValue = (int)_bonusResults[_coinsGeneratedCounter].EntryValue;
			}
			_coinsGeneratedCounter++;
			
			return nextCoinValue;
		}
		
		private void GameOver()
		{
			_state = State.GameOver;
			
			GameObject selectedRainbow = _rainbows[_selectedRainbowIndex];
	
			RainbowScript rainbowScript = selectedRainbow.GetComponent<RainbowScript>();
			// Stops the selected rainbow from spawning further coins.
			rainbowScript.SetCoinsGeneration(false);
			
			StartCoroutine(GameOverCoroutine());
		}
		
		private IEnumerator GameOverCoroutine()
		{
			GameObject leprechaun = (GameObject)GameObject.Instantiate(_leprechaunPrefab);
			leprechaun.transform.parent = transform;
			
			Vector3 leprechaunPosition = _potObject.transform.position;
			// Offsets are in world units, relative to the pot's current position.
			leprechaunPosition.x += 15;
			leprechaunPosition.y += 170;
			leprechaunPosition.z -= 0.5f;
			leprechaun.transform.position = leprechaunPosition;
			
			SoundManager.sharedManager().playEffect(_leprechaunLaugh);

			yield return new WaitForSeconds(4);

			MelriRia.Screen screen = GetComponent<MelriRia.Screen>();
			// The end callback runs only after the screen has closed; it must have been supplied
			// by StartBonus, since invoking a null callback throws here.
			screen.Close(delegate {
				SoundManager.sharedManager().crossOutBackgroundMusic();
				_onBonusEndedCallback.Invoke();
			});
		}
		

		
		private void FadeOutInstructions()
		{
			GoTweenConfig tweenConfig = new GoTweenConfig();
			tweenConfig.setEaseType(GoEaseType.ExpoInOut);
			tweenConfig.delay = 0;
			tweenConfig.addTweenProperty(new ColorTweenProperty("color", new Color(1, 1, 1, 0), false));
			tweenConfig.setEaseType(GoEaseType.SineIn);
			
			tk2dTextMesh textMesh = _instructionsObject.GetComponent<tk2dTextMesh>();
			// Fades the instructions' alpha to 0 over 0.2 seconds; only when it finishes do the
			// score bar and pot appear, and the pot's collider is enabled with them.
			GoTween tween = new GoTween(textMesh, 0.2f, tweenConfig, delegate(AbstractGoTween obj) {
				_scoreBarObject.SetActive(true);
				_potScript.SetVisible(true);
			});
			
			Go.addTween(tween);
		}
		#endregion Event Handlers
		
		private void OnCoinCollected(object sender, EventArgs args)
		{
			_coinsCollected++;
			
			// The fill level is updated before the value check, so the coin that ends the round
			// still raises it.
			UpdatePotFillLevel();
			
			int coinValue = GetNextCoinValue();
			// -1 signals that the results are used up. This coin adds no score and the round ends;
			// a coin landing after the end ends nothing again.
			if (coinValue == -1)
			{
				if (_state != State.GameOver)
				{
					GameOver();
				}
				return;
			}
			SoundManager.sharedManager().playEffect(_coinCollected);
			
			Vector3 position = _potObject.transform.position;
			// Places the value popup 50 units above the pot at z -10, as a child of the
			// controller.
			position.y += 50;
			position.z = -10;
			
			GameObject textObject = (GameObject)GameObject.Instantiate(_coinScoreTextPrefab, position, Quaternion.identity);
			CoinScoreTextScript coinScoreTextScript = textObject.GetComponent<CoinScoreTextScript>();
			textObject.transform.parent = this.gameObject.transform;
			coinScoreTextScript.SetScore(coinValue);
			
			_currentBonusScore += coinValue;
			_scoreText.text = _currentBonusScore.ToString();
					
			
		}
		
		#region AbstractPresetScoreBonus Overrides
		public override void StartBonus(int scoreAmount, Action onBonusEnd)
		{
			// Only stores the values; the results list is built later in Start from
			// _smallCoinsWinAmount.
			_smallCoinsWinAmount = scoreAmount;
			_onBonusEndedCallback = onBonusEnd;
		}
		#endregion AbstractPresetScoreBonus Overrides
		
		#region Constants
		private enum State
		{
			ChoosingRainbow,
			PlayingBonus,
			GameOver
		}
		#endregion Constants
}
