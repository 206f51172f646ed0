/*
 * Controls the pinata bonus. Start generates a strip of result entries from the win amount, wires
 * the hit buttons, bats and start dialog, and leaves the game in State.Start. Closing the dialog
 * switches to Play. Each button press swings its bat, and each bat hit takes the next entry's
 * value, adds it to the score bar and raises the pinata's damage level. Taking the last entry ends
 * the game, and five seconds later the screen closes and the callback from StartBonus runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using MelriRia;

public class PinataGameController : AbstractPresetScoreBonus {
	/// <summary>
	/// The minimum strip length requested in Start.
	/// </summary>
	private const int BAT_TURNS_AMOUNT = 20;
	private const int MAX_BONUS_STRIP_LENGTH = 60;

	public HitButton _leftHitButton;
	public HitButton _rightHitButton;
	public BatScript _leftBat;
	public BatScript _rightBat;
	public PinataScript _pinata;
	public GameObject _coinsAndCandiesParticlesPrefab;
	public GameObject _smokeParticlesPrefab;
	public GameObject _gameOverParticlesPrefab;
	public StartDialog _startDialog;
	public GameObject _particlesLayer;
	public AudioClip _backgroundMusic;
	public AudioClip _punchSound;
	public AudioClip _winSound;
	public AudioClip _gameOverSound;
	public ScoreBar _scoreBar;

	private enum State {
		Start,
		Play,
		End
	}

	private static PinataGameController _instance;
	/// <summary>
	/// Start spreads this amount over the strip; StartBonus overwrites it, which only takes effect
	/// if StartBonus runs before Start.
	/// </summary>
	private int _winAmountToSpend = 500;
	private Action OnBonusEnd;

	private List<BonusResultEntry> bonusResults;

	private State _state;
	private int currentEarnedScore;
	private int currentResultsIndex;

	/// <summary>
	/// Returns the instance recorded in Awake, which is the last one awakened if there are several.
	/// </summary>
	public static PinataGameController Instance() {
		return _instance;
	}

	void Awake() {
		_instance = this;
	}

	// Use this for initialization
	void Start () {
		LimitedLengthBonusResultsGenerator resultsGenerator = (LimitedLengthBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(
			BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength);
		resultsGenerator.MinimumLengthStrip = BAT_TURNS_AMOUNT;
		resultsGenerator.isMinLengthStripRequest = true;
		// The list holds 20 to 60 entries.
		bonusResults = resultsGenerator.GenerateBonusResults(_winAmountToSpend, MAX_BONUS_STRIP_LENGTH, LOWEST_BONUS_DENOMINATOR);
		// Built only for the log line below; entries of other types are left out.
		string resultsString = string.Empty;
		foreach(BonusResultEntry resultEntry in bonusResults) {
			if(resultEntry.EntryType == BonusEntryType.DecimalValue) {
				resultsString += ((int)resultEntry.EntryValue) + ", ";
			}
		}
		Debug.Log(string.Format("Bonus Win={0}, Results: {1}", _winAmountToSpend, resultsString));
		_leftHitButton.OnClick += LeftHitButtonHit;
		_rightHitButton.OnClick += RightHitButtonHit;
		_leftBat.OnHit += OnBatHit;
		_rightBat.OnHit += OnBatHit;
		_leftBat.OnHitMissed += OnBatHitMissed;
		_rightBat.OnHitMissed += OnBatHitMissed;
		_startDialog.OnDialogClose += OnDialogClose;
		SetHitButtonsStatus(false);

		SoundManager.sharedManager().crossInBackgroundMusic(_backgroundMusic);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public override void StartBonus(int scoreAmount, Action onBonusEnd) {
		this._winAmountToSpend = scoreAmount;
		OnBonusEnd = onBonusEnd;
	}
	
	private void GameOver() {
		Debug.Log("Game over!");
		InstantiateParticles(_gameOverParticlesPrefab, _pinata.gameObject.transform.position);
		_scoreBar.RunGameOverAnimation(1.0f);
		SoundManager.sharedManager().playEffect(_gameOverSound);
		// Setting End before the coroutine makes every later bat hit ignored during the five
		// second wait.
		_state = State.End;
		SetHitButtonsStatus(false);
		StartCoroutine(GameOverCoroutine());
	}
	
	IEnumerator GameOverCoroutine() {
		yield return new WaitForSeconds(5f);
		MelriRia.Screen bonusScreen = GetComponent<MelriRia.Screen>();
		bonusScreen.Close(() => {
			SoundManager.sharedManager().crossOutBackgroundMusic();
			// Invoked without a null check, so StartBonus must have been called first.
			OnBonusEnd();
		});
	}
	
	private void LeftHitButtonHit(object sender, System.EventArgs args) {
		_leftBat.Hit();
	}
	
	private void RightHitButtonHit(object sender, System.EventArgs args) {
		_rightBat.Hit();
	}
	
	private void OnBatHit(object sender, System.EventArgs args) {
		// Hits before the dialog closes or after GameOver are ignored and use up no entry.
		if (_state != State.Play)
			return;
		SoundManager.sharedManager().playEffect(_punchSound);
		Vector2 position = ((BatHitEventArgs)args).HitPosition;
		BonusResultEntry resultEntry = bonusResults[currentResultsIndex];
		AddWinAmount((int)resultEntry.EntryValue);
		currentResultsIndex ++;
		// Taking the last entry ends the game, so the game-over effects replace the win sound and
		// particles.
		if(currentResultsIndex == bonusResults.Count) {
			_pinata.SetDamageLevel(3);
			GameOver();
		} else {
			SoundManager.sharedManager().playEffect(_winSound);
			// The damage level follows the number of entries taken: hits 1 to 4 give level 0, hits
			// 5 to 14 level 1, and hit 15 onward level 2. With a 20-entry strip, the 20th hit
			// skips these and gives level 3.
			if(currentResultsIndex < 5) {
				InstantiateParticles(_coinsAndCandiesParticlesPrefab, position);
				_pinata.SetDamageLevel(0);
			} else if(currentResultsIndex < 15) {
				InstantiateParticles(_coinsAndCandiesParticlesPrefab, position);
				_pinata.SetDamageLevel(1);
			} else {
				InstantiateParticles(_coinsAndCandiesParticlesPrefab, position);
				_pinata.SetDamageLevel(2);
			}
		}
	}
	
	private void OnBatHitMissed(object sender, System.EventArgs args) {
	}
	
	private void InstantiateParticles(GameObject particlesPrefab, Vector2 position) {
		GameObject particles = (GameObject)Instantiate(particlesPrefab);
		particles.transform.parent = _particlesLayer.transform;
		// Keeps the particle layer's depth and takes only x and y from the hit point.
		particles.transform.position = new Vector3(position.x, position.y, _particlesLayer.transform.position.z);
	}
	
	private void OnDialogClose(object sender, System.EventArgs args) {
		_state = State.Play;
		SetHitButtonsStatus(true);
	}
	
	private void AddWinAmount(int win) {
		currentEarnedScore += win;
		_scoreBar.SetScore(currentEarnedScore);
	}
	
	private void SetHitButtonsStatus(bool enabled) {
		_leftHitButton.enabled = enabled;
		_rightHitButton.enabled = enabled;
	}
}
