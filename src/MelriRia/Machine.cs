/*
 * Runs one slot-machine stage. Start builds a spin service (cascading or plain, with a debug
 * variant in debug builds) and a MachineView, then wires the view's events and the GUI's button
 * events back into this class. A spin starts in spin(), goes through performSpin(), which gets a
 * whole result from the spin service and hands it to the view. The view then calls back with
 * line-win displays, special wins, follow-up spin requests and the end of the spin. Special wins
 * pause the view and open a screen whose close handler adds to m_RoundWinnings and calls Continue.
 * Overlay screens from ads, promos and rating prompts are queued and launched one at a time at
 * pause spots, and the bet is an index into the level-dependent bet list that is saved on the
 * player after each change.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Awake reads MachineSettings with GetComponent, so these attributes make Unity add both
	/// settings components whenever this one is added.
	/// </summary>
	[RequireComponent(typeof(MachineSettings))]
	[RequireComponent(typeof(MachineStageSettings))]
	public class Machine : AbstractStage 
	{
		/// <summary>
		/// Created in Start; produces spin results and tracks free spins and follow-up spins. The
		/// sticky-wild code casts it to SpinService and runs only for NORMAL machines.
		/// </summary>
		private ISpinService m_SpinService;
		/// <summary>
		/// Reel view whose events drive most of this class; Pause and Continue on it bracket every
		/// win screen and queued overlay.
		/// </summary>
		private MachineView m_MachineDirector;
		private MachineSettings m_MachineSettings;
		/// <summary>
		/// Per-machine data built from MACHINE_TAG in Start; holds the jackpot value that Update
		/// raises and a jackpot win resets.
		/// </summary>
		private MachineData m_MachineData;
		private LineSystem m_LineSystem;
		private Player m_Player;
		private DebugMenu m_DebugMenu;
		/// <summary>
		/// Index into MachineSettings.GetPossibleBets for the player's current level; getBet
		/// returns 1 whenever it falls outside that list.
		/// </summary>
		private int m_CurrentBetIndex;
		/// <summary>
		/// True from a successful performSpin until spinEnded; while set, new overlay screens wait
		/// in the queue and the spin button acts on the running spin.
		/// </summary>
		private bool m_IsRequestingSpin;
		/// <summary>
		/// Marks that the current spin has already been stopped so a second press does not stop it
		/// again; performSpin and the view's stop-available event clear it.
		/// </summary>
		private bool m_IsStopSpinPerformed;
		/// <summary>
		/// Copied from ENABLE_STOP_SPIN in Start; when true the spin button doubles as a stop
		/// button while reels move.
		/// </summary>
		private bool m_IsStopSpinAvailableForClicking;
		/// <summary>
		/// Reset to 0 by each performSpin and then added to by line wins, jackpot, bonus and
		/// flying-sack wins, so the win label shows the running total of one round.
		/// </summary>
		private long m_RoundWinnings;
		/// <summary>
		/// Holds the sack amount between showing the sack and catching it, because the catch
		/// callback takes no argument.
		/// </summary>
		private long m_FlyingSackWinnings;
		/// <summary>
		/// closeBonusScreen acts only while this is true; DisplayBonus sets it and onBonusEnded
		/// clears it.
		/// </summary>
		private bool m_IsBonusInProgress;
		/// <summary>
		/// Saved in onWin so DisplayBonus can read the score and onBonusEnded can read the win
		/// after the bonus screen finishes.
		/// </summary>
		private BonusWin m_BonusWin;
		private Screen m_BonusScreen;
		/// <summary>
		/// Auto-spin flag: while set, spinEnded starts the next spin and the view uses the
		/// auto-spin display behaviour.
		/// </summary>
		private bool m_ShouldSpinAgain;
		/// <summary>
		/// Both timers accumulate Time.deltaTime in Update and are lowered by one interval when
		/// they pass it, so leftover time carries into the next tick.
		/// </summary>
		private float m_JackpotRiseTimer;
		private float m_JackpotPopTimer;
		/// <summary>
		/// Read from SHOULD_AUTO_RAISE_BET in Start; processLevel uses it to choose between jumping
		/// to the new max bet and only announcing it.
		/// </summary>
		private bool m_ShouldAutoRaiseBet;
		/// <summary>
		/// First-in-first-out queue of overlay screens; the head stays queued while its screen is
		/// open and is removed only when that screen closes.
		/// </summary>
		private Queue<ScreenLauncher> m_PauseLaunchers = new Queue<ScreenLauncher>();
		public MachineGUI machineGUI;
		/// <summary>
		/// Overlay wild objects keyed by (column, row) stored in a Vector2; setStickyWildEffects
		/// fills and clears it.
		/// </summary>
		public Dictionary<Vector2, GameObject> StickyWildSymbols;
		private MachineTableDimensions m_TableDimensions;
		/// <summary>
		/// Static so the rate-prompt action is built once and shared by every Machine instance.
		/// </summary>
		static System.Action<Screen> onRateWasPromptedLauncher;
		/// <summary>
		/// openCoinStore uses an empty delegate whenever this is null.
		/// </summary>
		static private CoinStoreScreen.OnCoinStoreClosed onSalePromoClosedAction;
		/// <summary>
		/// enterMachineRequest uses its own inline handler whenever this is null.
		/// </summary>
		static private ServerRequest.OnCompletion onEnterMachineRequestComplete;
		
		public Machine() {}
		/// <summary>
		/// Start reads m_Player right away, so this must be called before Start runs.
		/// </summary>
		public override void setPlayer(Player player)
		{
			m_Player = player;
		}

		/// <summary>
		/// m_MachineSettings is set in Awake, so this is valid from Awake onward.
		/// </summary>
		public override string getStageName()
		{
			return m_MachineSettings.MACHINE_TAG;
		}

		/// <summary>
		/// Each listed win type pauses the view, starts a coroutine that shows its screen after a
		/// delay, and logs the win to analytics; the screen's close path later resumes the view.
		/// Any other win type is ignored and the view keeps running.
		/// </summary>
		private void onWin(IWin win)
		{
			if(win.getWinType() == WIN_TYPE.SCATTER)
			{
				m_MachineDirector.Pause();
				StartCoroutine(DisplayScatter(win.getWinAmount()));
				var analyticsData = new Dictionary<string, string>() {
					{"free_spins", win.getWinAmount().ToString()}
				};
				AnalyticsManager.sharedManager().logEvent("Got Scatter", analyticsData);
				Dictionary<string, string> reportData = Reporter.makeStandardReportWithParameters(m_Player, analyticsData);
				AnalyticsManager.sharedManager().reportEvent("SCATTER", reportData);
			}
			else if(win.getWinType() == WIN_TYPE.BONUS)
			{
				m_MachineDirector.Pause();
				// The cast assumes BONUS wins are always BonusWin objects; the result is kept in a
				// field because the bonus flow reads it later.
				m_BonusWin = (BonusWin)win;
				StartCoroutine(DisplayBonus());
				var analyticsData = new Dictionary<string, string>() {
					{"score", m_BonusWin.getBonusScore().ToString()}
				};
				AnalyticsManager.sharedManager().logEvent("Got Bonus", analyticsData);
				Dictionary<string, string> reportData = Reporter.makeStandardReportWithParameters(m_Player, analyticsData);
				AnalyticsManager.sharedManager().reportEvent("BONUS", reportData);
			}
			else if(win.getWinType() == WIN_TYPE.JACKPOT)
			{
				m_MachineDirector.Pause();
				var jackpotWin = (JackpotWin)win;
				StartCoroutine(DisplayJackpotWin(jackpotWin));
				var analyticsData = new Dictionary<string, string>() {
					{"win", jackpotWin.getWinAmount().ToString()}
				};
				AnalyticsManager.sharedManager().logEvent("Got Jackpot", analyticsData);
				Dictionary<string, string> reportData = Reporter.makeStandardReportWithParameters(m_Player, analyticsData);
				AnalyticsManager.sharedManager().reportEvent("JACKPOT", reportData);
			}
			else if(win.getWinType() == WIN_TYPE.BIG_WIN)
			{
				m_MachineDirector.Pause();
				var bigWin = (BigWin)win;
				StartCoroutine(DisplayBigWin(bigWin));
				var analyticsData = new Dictionary<string, string>() {
					{"win", bigWin.getWinAmount().ToString()}
				};
				AnalyticsManager.sharedManager().logEvent("Got Big Win", analyticsData);
				Dictionary<string, string> reportData = Reporter.makeStandardReportWithParameters(m_Player, analyticsData);
				AnalyticsManager.sharedManager().reportEvent("BIG_WIN", reportData);
			}
			else if(win.getWinType() == WIN_TYPE.LEVEL_UP)
			{
				m_MachineDirector.Pause();
				StartCoroutine(DisplayLevelUp(win.getWinAmount()));
				var analyticsData = new Dictionary<string, string>() {
					{"level", m_Player.getLevel().ToString()}
				};
				AnalyticsManager.sharedManager().logEvent("Level Up", analyticsData);
				Dictionary<string, string> reportData = Reporter.makeStandardReport(m_Player);
				AnalyticsManager.sharedManager().reportEvent("LEVEL_UP", reportData);
			}
			else if(win.getWinType() == WIN_TYPE.FLYING_SACK)
			{
				m_MachineDirector.Pause();
				StartCoroutine(DisplayFlyingSack(win.getWinAmount()));
				var analyticsData = new Dictionary<string, string>()
				{
					{"win", win.getWinAmount().ToString()}
				};
				AnalyticsManager.sharedManager().logEvent("Got flying sack", analyticsData);
				var reportData = Reporter.makeStandardReportWithParameters(m_Player, analyticsData);
				AnalyticsManager.sharedManager().reportEvent("FLYING_SACK", reportData);
			}
		}

		/// <summary>
		/// Waits 2 seconds, opens the jackpot screen, credits the win to the round total and resets
		/// this machine's jackpot to initialJackpot; the view resumes only when the screen's close
		/// handler runs.
		/// </summary>
		private IEnumerator DisplayJackpotWin(JackpotWin jackpot)
		{
			yield return new WaitForSeconds(2);
			var jackpotWinScreen = JackpotWinScreen.Create(m_MachineSettings.MACHINE_TAG ,gameObject);
			jackpotWinScreen.onClosePressed += onJackpotWinScreenClose;
			jackpotWinScreen.WinAmount = jackpot.getWinAmount();
			m_RoundWinnings += jackpot.getWinAmount();
			machineGUI.setWinAmount(m_RoundWinnings);
			m_MachineData.Jackpot = m_MachineSettings.JACKPOT_CONFIGURATION.initialJackpot;
		}

		/// <summary>
		/// The screen shows the next level because processLevel has not run yet; its close callback
		/// levels the player up, credits the reward to both the player and the displayed balance,
		/// and resumes the view.
		/// </summary>
		private IEnumerator DisplayLevelUp(long winAmount)
		{
			SoundManager.sharedManager().playLevelUpSound(m_MachineSettings.MACHINE_TAG);
			// For example a player at level 4 sees level 5 here, and processLevel then raises the
			// stored level to 5.
			LevelUpScreen.Create(m_Player.getLevel() + 1, winAmount, m_MachineSettings.MACHINE_TAG, delegate() {
				AdManager.instance.ShowInterstitial("Level Up", true);
				processLevel();
				m_Player.addBalance(winAmount);
				machineGUI.addToDisplayedBalance(winAmount);
				m_MachineDirector.Continue();
				SoundManager.sharedManager().playSpinSound();
			});
			yield return null;
		}

		private IEnumerator DisplayBigWin(BigWin bigWin)
		{
			// The zero-second wait only means showBigWin runs when the coroutine resumes instead
			// of inside the onWin call.
			yield return new WaitForSeconds(0);
			showBigWin(bigWin.getWinAmount(), bigWin.getBigWinType());
		}

		/// <summary>
		/// Passed to DebugMenu as its skip-bonus action; it does nothing unless a bonus is running,
		/// and otherwise ends the bonus the same way normal completion does.
		/// </summary>
		void closeBonusScreen()
		{
			if(m_IsBonusInProgress == true)
			{
				m_BonusScreen.Close();
				onBonusEnded();
			}
		}
		
		/// <summary>
		/// Sliding offers are paused for the whole bonus and resumed in onBonusEnded. The bonus
		/// prefab is loaded by machine tag after a 2-second wait and must carry both an
		/// AbstractPresetScoreBonus and a Screen component.
		/// </summary>
		private IEnumerator DisplayBonus()
		{
			AdManager.instance.PauseShowingSlidingOffers();
			yield return new WaitForSeconds(2);
			
			GameObject bonusPrefab = ResourceManager.sharedManager.LoadPrefab("bonus", m_MachineSettings.MACHINE_TAG);
			
			GameObject bonusScreenGameObject = (GameObject)Instantiate(bonusPrefab);
			
			IPresetScoreBonus bonusScreenScript = bonusScreenGameObject.GetComponent<AbstractPresetScoreBonus>();
			
			m_BonusScreen = bonusScreenGameObject.GetComponent<Screen>();
			bonusScreenScript.ShouldShowInstructions = false;
			// Instructions appear only on the first bonus this player ever gets, and the flag is
			// saved on the player so later bonuses skip them.
			if (m_Player.hasSeenBonus() == false)
			{
				bonusScreenScript.ShouldShowInstructions = true;
				m_Player.setHasSeenBonus(true);
			}
			m_IsBonusInProgress = true;
			if(m_DebugMenu != null)
			{
				m_DebugMenu.SkipBonusButtonState(true);
			}
			bonusScreenScript.SetResourceRequestTag(this.m_MachineSettings.MACHINE_TAG);
			bonusScreenScript.SetBonusDenominator(m_MachineSettings.LOWEST_BONUS_DENOMINATION);
			// The bonus script calls onBonusEnded when it finishes, so the bonus controls when the
			// win screen appears.
			bonusScreenScript.StartBonus(m_BonusWin.getBonusScore(), onBonusEnded);
		}

		/// <summary>
		/// Reached from bonus completion or from the debug skip; it clears the in-progress state
		/// and shows the win screen, whose close handler credits the win and resumes the view.
		/// </summary>
		private void onBonusEnded()        
		{
			AdManager.instance.ContinueShowingSlidingOffers();
			m_IsBonusInProgress = false;
			if(m_DebugMenu != null)
			{
				m_DebugMenu.SkipBonusButtonState(false);
			}
			showBonusWin(m_BonusWin.getWinAmount());
		}

		/// <summary>
		/// Waits 1 second, keeps the amount for onFlyingSackCaught and shows the sack.
		/// </summary>
		private IEnumerator DisplayFlyingSack(long winAmount)
		{
			yield return new WaitForSeconds(1);
			
			m_FlyingSackWinnings = winAmount;
			showFlyingSack(winAmount);
		}

		/// <summary>
		/// freeSpins is the number just awarded, while getCurrentFreeSpins already includes them;
		/// after 2 seconds it turns on the scatter effect, updates the free-spin label and shows
		/// the scatter screen.
		/// </summary>
		private IEnumerator DisplayScatter(long freeSpins)	
		{
			yield return new WaitForSeconds(2);
			m_MachineDirector.setScatterEffect(true);
			machineGUI.setFreeSpins(m_SpinService.getCurrentFreeSpins());

			if (m_MachineSettings.HAS_SCATTER_SOUND)
			{
				// check if this is the first winning scatter spin (i.e. before this we had no free spins)
				if (m_SpinService.getCurrentFreeSpins() - freeSpins == 0)
				{
					// With 10 spins awarded and 10 now current the difference is 0, so the scatter
					// music replaces the spin loop; if 5 were left before, 15 − 10 = 5 and the
					// music stays as it is.
					SoundManager.sharedManager().stopSpinSound();
					SoundManager.sharedManager().changeBackgroundMusic(ResourceManager.sharedManager.LoadSound("scatter_spin_sound", m_MachineSettings.MACHINE_TAG));
				}
			}

			showWinScatter(freeSpins);
		}

		/// <summary>
		/// Adds to m_RoundWinnings instead of replacing it, so every display between two
		/// performSpin resets adds up. The sound is chosen by the win-to-bet ratio: with a bet of
		/// 10 and a win of 50 the ratio is 5, which gives win_sound_1 if 5 is at or under
		/// lowPayoutThreshold, win_sound_2 if it is at or under highPayoutThreshold, and
		/// win_sound_3 otherwise.
		/// </summary>
		private void onSpinResultDisplay(ISpinResult spinResult)
		{
			m_RoundWinnings += spinResult.lineWinAmount;
			machineGUI.setWinAmount(m_RoundWinnings);
			if(spinResult.lineWinAmount > 0)
			{
				if(spinResult.lineWinAmount / getBet() <= spinResult.lowPayoutThreshold)
				{
					SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("win_sound_1", m_MachineSettings.MACHINE_TAG));
				}
				else if(spinResult.lineWinAmount / getBet() <= spinResult.highPayoutThreshold)
				{
					SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("win_sound_2", m_MachineSettings.MACHINE_TAG));
				}
				else
				{
					SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("win_sound_3", m_MachineSettings.MACHINE_TAG));
				}
			}
		}

		/// <summary>
		/// Runs only from the level-up screen's close callback. When LevelComponent says the player
		/// should level up, it raises the level, refreshes the score and level labels, may change
		/// the bet, and always ends auto-spin.
		/// </summary>
		private void processLevel()
		{
			if(LevelComponent.shouldLevelUp(m_Player))
			{
				m_Player.levelUp();
				machineGUI.setScore(m_Player.getScore(), m_Player.getLevel());
				machineGUI.setLevel(m_Player.getLevel());
				// Bet changes happen only when no free spins remain.
				if(m_SpinService.getCurrentFreeSpins() <= 0)
				{
					if(LevelComponent.hasBetUnlock(m_Player.getLevel()))
					{
						if(m_ShouldAutoRaiseBet)
						{
							// Jumps straight to the highest bet the new level allows and saves it
							// as the player's last bet.
							m_CurrentBetIndex = LevelComponent.getMaxBetIndexForLevel(m_Player.getLevel());
							m_Player.setLastBetIndex(m_CurrentBetIndex);
							refreshGUIBetInfo();
							updateBetButtonsState();
						}
						else
						{
							machineGUI.showNewMaxBet();
							updateBetButtonsState();
						}
					}
				}
				StopAutoSpin();
			}
		}
		
		


		/// <summary>
		/// In stop-spin mode the button goes back to SPIN once the reels stop: on NORMAL machines
		/// only when auto-spin is off, and on CLASSIC machines always. Sticky-wild overlays are
		/// refreshed in every case.
		/// </summary>
		private void spinAnimationEnded()
		{
			if(m_IsStopSpinAvailableForClicking)
			{
				if((! m_ShouldSpinAgain && m_MachineSettings.MACHINE_TYPE == MachineType.NORMAL) || m_MachineSettings.MACHINE_TYPE == MachineType.CLASSIC)
				{
					machineGUI.EnableSpinButton();
					machineGUI.spinButton.SetButtonText("SPIN");
				}
			}
			setStickyWildEffects();
		}
		
		/// <summary>
		/// Clears the in-spin state, re-reads the player's real balance (performSpin had only shown
		/// a pre-deducted value), starts the next auto-spin if one is due, and returns to the
		/// normal music once free spins reach 0.
		/// </summary>
		private void spinEnded()
		{
			Resources.UnloadUnusedAssets();
			machineGUI.setFreeSpins(m_SpinService.getCurrentFreeSpins());
			machineGUI.setBalance(m_Player.getBalance());
			machineGUI.setButtonsToInSpinState(false, m_MachineSettings.MACHINE_TYPE, m_MachineSettings.ENABLE_STOP_SPIN);
			m_IsRequestingSpin = false;
			updateBetButtonsState();
			SoundManager.sharedManager().stopSpinSound();
			if (m_ShouldSpinAgain)
			{
				// m_IsRequestingSpin was cleared just above, so spin() takes its idle branch and
				// calls performSpin.
				spin();
			}
			if (m_SpinService.getCurrentFreeSpins() == 0)
			{
				m_MachineDirector.setScatterEffect(false);
				SoundManager.sharedManager().changeBackgroundMusic(ResourceManager.sharedManager.LoadSound("spin_sound", m_MachineSettings.MACHINE_TAG));
			}
			setStickyWildSymbols();
		}

		/// <summary>
		/// For NORMAL machines with sticky wilds, once free spins are over every reel cell that
		/// held a wild in the last result set is redrawn as a wild. actualSymbols is indexed
		/// [column][row], the same order as reelsList and symbolList.
		/// </summary>
		private void setStickyWildSymbols()
		{
			if(m_MachineSettings.MACHINE_TYPE == MachineType.NORMAL)
			{
				if(m_MachineSettings.ENABLE_STICKY_WILDS)
				{
					if(m_SpinService.getCurrentFreeSpins() == 0)
					{
						SpinService spinService = m_SpinService as SpinService;
						
						var reelList = m_MachineDirector.getReelSystem().reelsList;
						for(int i = 0; i < reelList.Count; i++)
						{
							for(int j = 0; j < reelList[i].symbolList.Count; j++)
							{
								if(spinService.getLastResultSet().actualSymbols[i][j] == (int)OddsData.SYMBOLS.WILD)
								{
									List<string> spriteNames = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);
									reelList[i].symbolList[j].setSymbol((int)OddsData.SYMBOLS.WILD, spriteNames, m_MachineSettings.HEIGHT_CONFIGURATION);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// View event that re-arms stopping by clearing the stop-done flag.
		/// </summary>
		private void onStopSpinAvailableToPerform()
		{
			m_IsStopSpinPerformed = false;
		}
		
		private void spinStarted()
		{
			setStickyWildEffects();
			machineGUI.setScore(m_Player.getScore(), m_Player.getLevel());
		}

		/// <summary>
		/// Fetches settings before any Start runs, so getStageName and Start can rely on them.
		/// </summary>
		private void Awake()
		{
			m_MachineSettings = GetComponent<MachineSettings>();
		}
		
		/// <summary>
		/// The order matters: settings are deserialized before anything reads them, MachineData
		/// exists before the spin service that takes it, and the view is created before the debug
		/// menu, event wiring and first symbol display that use it.
		/// </summary>
		private void Start ()
		{
			Debug.Log("Machine Start");
			m_MachineSettings.Deserialize();
			SoundManager.sharedManager().LoadSpinSound(m_MachineSettings.MACHINE_TAG);
			m_MachineData = new MachineData(m_MachineSettings.MACHINE_TAG);
			// The jackpot is seeded only when this machine's data has none yet: it takes the
			// player's jackpot if that is above initialJackpot, otherwise initialJackpot. With
			// initialJackpot 1,000,000 and a player jackpot of 1,500,000 the machine starts at
			// 1,500,000.
			if (m_MachineData.hasJackpotBeenSet() == false)
			{
				if(m_MachineSettings.JACKPOT_CONFIGURATION.hasJackpot == true)
				{
					if (m_Player.hasJackpotSet() == true && m_MachineSettings.JACKPOT_CONFIGURATION.initialJackpot < m_Player.Jackpot)
					{
						m_MachineData.Jackpot = m_Player.Jackpot;
					}
					else
					{
						m_MachineData.Jackpot = m_MachineSettings.JACKPOT_CONFIGURATION.initialJackpot;
					}
				}
			}
			if(m_MachineSettings.MACHINE_TYPE == MachineType.CASCADE)
			{
				// In debug builds the debug spin services are used, and the DebugMenu created
				// below casts m_SpinService to IDebugSpinService.
				m_SpinService = Debug.isDebugBuild ? new DebugCascadingSpinService(m_MachineSettings, m_MachineData) : new CascadingSpinService(m_MachineSettings, m_MachineData);
			}
			else
			{
				m_SpinService = Debug.isDebugBuild ? new DebugSpinService(m_MachineSettings, m_MachineData) : new SpinService(m_MachineSettings, m_MachineData);
			}
			m_TableDimensions = m_MachineSettings.MACHINE_TABLE_DIMENSIONS;
			m_MachineDirector = MachineView.Create(m_MachineSettings);
			m_MachineDirector.transform.parent = transform;
			if (Debug.isDebugBuild)
			{
				m_DebugMenu = DebugMenu.Create((IDebugSpinService)m_SpinService, m_Player, closeBonusScreen, m_MachineSettings.MACHINE_TAG);
				m_DebugMenu.transform.parent = transform;
			}

			if (m_MachineSettings.MACHINE_TYPE == MachineType.CLASSIC)
			{
				m_SpinService.lineNumberScoreFactor = 25;
			}
			m_LineSystem = new LineSystem();
			m_SpinService.setPlayer(m_Player);
			// Restores the bet index the player last used.
			m_CurrentBetIndex = m_Player.getLastBetIndex();
			m_IsStopSpinAvailableForClicking = m_MachineSettings.ENABLE_STOP_SPIN;
			m_MachineDirector.onDisplayResult += new MachineView.OnDisplayResult(onSpinResultDisplay);
			m_MachineDirector.onWin += new MachineView.winCallback(onWin);
			m_MachineDirector.onSpinEnd += new MachineView.spinEndCallback(spinEnded);
			m_MachineDirector.onSpinStart += new MachineView.spinEndCallback(spinStarted);
			m_MachineDirector.onNextSpinRequest += new MachineView.OnNextSpinRequest(onNextSpinRequest);
			m_MachineDirector.onStopSpinAvailable += new MachineView.OnStopSpinAvailable(onStopSpinAvailableToPerform);
			m_MachineDirector.onSpinAnimationEnd += new MachineView.OnSpinAnimationEnd(spinAnimationEnded);
			m_MachineDirector.onPauseSpot += new System.Action(onPauseSpot);
			machineGUI.onBetDownPressed += new MachineGUI.betDownPressed(betDownPressed);
			machineGUI.onBetUpPressed += new MachineGUI.betUpPressed(betUpPressed);
			machineGUI.onMaxBetPressed += new MachineGUI.maxBetPressed(maxBetPressed);
			machineGUI.onSpinPressed += new MachineGUI.spinPressed(spinPressed);
			machineGUI.onCollectPressed += new MachineGUI.spinPressed(collectPressed);
			machineGUI.onMoreGamesPressed += new MachineGUI.moreGamesPressed(moreGamesPressed);
			machineGUI.onOpenStorePressed += new MachineGUI.moreGamesPressed(pressCoinStore);
			machineGUI.onSettingsPressed += new MachineGUI.settingsPressed(openSettings);
			machineGUI.onAutoSpin += new System.Action(onAutoSpin);
			machineGUI.onAutoSpinStopped += new System.Action(StopAutoSpin);
			machineGUI.setBalanceImmediate(m_Player.getBalance());
			machineGUI.setScore(m_Player.getScore(), m_Player.getLevel());
			machineGUI.setLevel(m_Player.getLevel());
			refreshGUIBetInfo();
			updateBetButtonsState();

			if(GameConfig.data.HAS_LOBBY)
			{
				machineGUI.setMoreGamesButtonText("BACK");
			}

			MachineTableDimensions tableDimensions = m_MachineSettings.MACHINE_TABLE_DIMENSIONS;
			// Fills the reels with an initial result set so the machine is not blank before the
			// first spin, then has every column apply setTallOnStart.
			ResultSet resultSet = m_SpinService.getResultSet(tableDimensions.numOfColumns, tableDimensions.numOfRows);
			m_MachineDirector.showSymbols(resultSet.actualSymbolsArray);
			for (int i = 0; i < tableDimensions.numOfColumns; i++)
			{
				m_MachineDirector.getReelSystem().reelsList[i].setTallOnStart();
			}
			// Created here; setStickyWildEffects skips its work while this is still null.
			StickyWildSymbols = new Dictionary<Vector2, GameObject>();
			m_ShouldAutoRaiseBet = m_MachineSettings.SHOULD_AUTO_RAISE_BET;
			ResourceManager.sharedManager.onLanguageChange += onLanguageChange;
			// The collect button is fed by AppEnvironment only when there is no lobby; OnDisable
			// removes the handler either way, which does nothing in C# when it was never added.
			if(!GameConfig.data.HAS_LOBBY)
			{
				AppEnvironment.instance.onCollectChange += collectChange;
			}
			// CLASSIC machines never queue network interstitials.
			if (m_MachineSettings.MACHINE_TYPE != MachineType.CLASSIC)
			{
				AdManager.instance.onShowNetworkInterstital += onShowInterstital;
			}
			AdManager.instance.onSalePromoDisplay += onSalePromoDisplay;
			AdManager.instance.preFetchMoreGames(m_Player);
			AppEnvironment.instance.onSpecialGift += onSpecialGift;
			SetupUnirate();
		}

		/// <summary>
		/// The interstitial is queued as an overlay; the action runs after its screen is created,
		/// loads the ad image and reports the impression.
		/// </summary>
		private void onShowInterstital(Texture2D texture, InterstitialData ad)
		{
			addPauseLauncher("InterstitialScreen", (Screen screen) => {
				InterstitialScreen interstitialScreen = screen.GetComponentInParent<InterstitialScreen>();
				interstitialScreen.loadInterstitial(texture, ad);
				InterstitialManager.sharedManager().reportInterstitialShown(m_Player, ad.placement, InterstitialManager.InterstitialSource.MELRIRIA);
			});
		}

		/// <summary>
		/// The promo is queued only when no coin store is open. Its buy action opens a coin store
		/// unless one is already open, and closing that store also closes the promo.
		/// </summary>
		private void onSalePromoDisplay(Texture2D texture)
		{
			Debug.Log("on Sale Promo Display Machine");
			
			var coinStore = (CoinStoreScreen)FindObjectOfType(typeof(CoinStoreScreen));
			if (coinStore == null)
			{
				addPauseLauncher("SalePromoScreen", (screen) => {					
					AnalyticsManager.sharedManager().logEvent("Opened Sale Promo");
					SalePromoScreen promo = screen.GetComponentInParent<SalePromoScreen>();
					promo.loadImage(texture);
					promo.onSalePromoBuy = (SalePromoScreen salePromo) => {
						coinStore = (CoinStoreScreen)FindObjectOfType(typeof(CoinStoreScreen));
						if (coinStore)
						{
							Debug.Log("Trying to open coin store from promo: coin store already open");
						}
						else
						{
							AnalyticsManager.sharedManager().logEvent("Opened Coin Store from Sale Promo");
							coinStore = openCoinStore();
							// Adds to the close delegate that openCoinStore has just assigned, so
							// both handlers run.
							coinStore.onCoinStoreClosed += () => {
								promo.onClose();
							};
						}
					};
					promo.onSalePromoClosed = delegate(){};
				});
			}
		}

		private void onSpecialGift(int coins, int levels)
		{
			machineGUI.setLevel(m_Player.getLevel());
			machineGUI.setBalance(m_Player.getBalance());
		}

		/// <summary>
		/// Queues an overlay screen. It launches at once only when no spin is running and the queue
		/// was empty before this call; otherwise it waits for the view's pause spot or for the
		/// screens ahead of it to close.
		/// </summary>
		void addPauseLauncher (string prefabName, System.Action<Screen> launchAction)
		{
			ScreenLauncher launcher = new ScreenLauncher(prefabName, m_MachineSettings.MACHINE_TAG, launchAction);

			m_PauseLaunchers.Enqueue (launcher);

			// Count == 1 means nothing was waiting before, so nothing is on screen yet. Two
			// launchers added while idle: the first opens now and the second opens when the first
			// closes.
			if (!m_IsRequestingSpin && m_PauseLaunchers.Count == 1)
			{
				onPauseSpot ();
			}
		}

		/// <summary>
		/// Launches the head of the queue once, using wasLaunched so another pause spot while it is
		/// open does not open it twice. Its close callback dequeues it and calls this again, so
		/// queued screens follow one after another; once the queue is empty a paused view is
		/// resumed.
		/// </summary>
		void onPauseSpot ()
		{
			if (m_PauseLaunchers.Count > 0) {
				ScreenLauncher launcher = m_PauseLaunchers.Peek ();
				if (!launcher.wasLaunched) {
					m_MachineDirector.Pause ();

					launcher.Launch (() => {
						m_PauseLaunchers.Dequeue ();
						onPauseSpot();
					});
				}
			} else if (m_MachineDirector.isPaused ()) {
				m_MachineDirector.Continue ();
			}
		}

		/// <summary>
		/// When idle this turns auto-spin on and starts the first spin; while a spin is running the
		/// same button stops all reels.
		/// </summary>
		private void onAutoSpin()
		{
			if(! m_IsRequestingSpin)
			{
				m_ShouldSpinAgain = true;
				m_MachineDirector.setIsAutoSpinOn(true);
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("auto_spin_sound", m_MachineSettings.MACHINE_TAG));
				machineGUI.showAutoSpin();
				spin();
			}
			else
			{
				StopSpin(eReel.All);
			}
			
		}

		private void onLanguageChange (object sender, System.EventArgs e)
		{
			setupUnirateMessages();
		}

		/// <summary>
		/// Sets UniRate's labels from the current language, filling in APP_NAME; onLanguageChange
		/// runs it again after each language switch.
		/// </summary>
		private void setupUnirateMessages()
		{
			UniRate.Instance.cancelButtonLabel = SmartLocalization.LanguageManager.Instance.GetTextValue("No, Thanks");
			UniRate.Instance.remindButtonLabel = SmartLocalization.LanguageManager.Instance.GetTextValue("Remind me later");
			UniRate.Instance.rateButtonLabel = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("Rate {0}"), GameConfig.data.APP_NAME);
			UniRate.Instance.messageTitle = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("Rate {0}"), GameConfig.data.APP_NAME);
			UniRate.Instance.message = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("Rate Message"), GameConfig.data.APP_NAME);
		}

		private void SetupUnirate ()
		{
			UniRate.Instance.OnPromptedForRating += ShowRateWindow;
			setupUnirateMessages ();
		}

		/// <summary>
		/// Builds the shared analytics action once and queues the rate window like any other
		/// overlay.
		/// </summary>
		private void ShowRateWindow()
		{
			if (onRateWasPromptedLauncher == null) {
				onRateWasPromptedLauncher = delegate (Screen screen) {
					AnalyticsManager.instance.logEvent("rate was prompted");
				};
			}
			addPauseLauncher ("RateWindow", onRateWasPromptedLauncher);
		}

		void collectChange (string newCollectString, bool canCollect)
		{
			machineGUI.setCollectState (canCollect, newCollectString);
		}

		/// <summary>
		/// Works only when AppEnvironment allows a collect; the balance label counts up over 2
		/// seconds while 20 coins fly from the collect button to the balance label.
		/// </summary>
		void collectPressed ()
		{
			if (AppEnvironment.instance.canCollect ()) {
				AppEnvironment.instance.Collect ();
				SoundManager.sharedManager ().playEffect (ResourceManager.sharedManager.LoadSound ("collect_sound", m_MachineSettings.MACHINE_TAG));
				machineGUI.setBalance (m_Player.getBalance (), 2.0f);
				Tools.ShootCoinsAt(machineGUI.collectButton.transform.position, machineGUI.balanceLabel.transform.position, 2.0f, 20, this);
			}
		}

		/// <summary>
		/// Only acts when auto-spin is on, so calling it repeatedly is harmless.
		/// </summary>
		private void StopAutoSpin()
		{
			if (m_ShouldSpinAgain == true)
			{
				m_ShouldSpinAgain = false;
				m_MachineDirector.setIsAutoSpinOn(false);
				machineGUI.disableAutoSpin();
			}
		}

		/// <summary>
		/// With 5 possible bets (max index 4): at index 4 up and max are off and down is on; at
		/// index 0 down is off; in between all three are on.
		/// </summary>
		private void updateBetButtonsState()
		{
			int maximalBetIndex = getMaximalBetIndex();
			bool betCanBeIncreased = m_CurrentBetIndex < maximalBetIndex;
			bool betCanBeDecreased = m_CurrentBetIndex > 0;
			bool betCanBeMaximized = m_CurrentBetIndex != maximalBetIndex;
			setBetUpState(betCanBeIncreased);
			setBetDownState(betCanBeDecreased);
			setMaxBetState(betCanBeMaximized);
		}
		
		/// <summary>
		/// The last valid index for the player's level; with an empty bet list this returns -1.
		/// </summary>
		private int getMaximalBetIndex()
		{
			return m_MachineSettings.GetPossibleBets(m_Player.getLevel()).Count - 1;
		}

		private void setBetUpState(bool state)
		{
			machineGUI.setBetUpButtonState(state);
		}
		
		private void setBetDownState(bool state)
		{
			machineGUI.setBetDownButtonState(state);
		}
		
		private void setMaxBetState(bool state)
		{
			machineGUI.setMaxBetButtonState(state);
		}

		/// <summary>
		/// Moves the index down, refreshes the labels and buttons, then saves the new index on the
		/// player before logging the new bet.
		/// </summary>
		private void betDownPressed()
		{
			lowerBet();
			refreshGUIBetInfo();
			updateBetButtonsState();
			m_Player.setLastBetIndex(m_CurrentBetIndex);
			
			var analyticsData = new Dictionary<string, string>() {
				{"bet", getBet().ToString()}
			};
			AnalyticsManager.sharedManager().logEvent("Lowered Bet", analyticsData);
		}
		
		/// <summary>
		/// The total shown is bet × lines, for example 50 × 20 = 1000, the same amount performSpin
		/// checks and charges.
		/// </summary>
		private void refreshGUIBetInfo()
		{
			machineGUI.setBet(getBet());
			machineGUI.setTotalBet(getBet() * getLines());
		}

		private void betUpPressed()
		{
			raiseBet();
			handleBetChange();
		}

		private void maxBetPressed()
		{
			raiseBetToMaximum();
			handleBetChange();
		}

		/// <summary>
		/// Shared by bet-up and max-bet; it refreshes the labels and buttons, saves the index and
		/// logs the bet under one event name for both buttons.
		/// </summary>
		private void handleBetChange()
		{
			refreshGUIBetInfo();
			updateBetButtonsState();
			m_Player.setLastBetIndex(m_CurrentBetIndex);

			var analyticsData = new Dictionary<string, string>() {
				{"bet", getBet().ToString()}
			};
			AnalyticsManager.sharedManager().logEvent("Raised Bet", analyticsData);
		}

		private void infoPressed()
		{
			GameObject infoScreenPrefab = ResourceManager.sharedManager.LoadPrefab("InfoScreen", m_MachineSettings.MACHINE_TAG);
			Instantiate(infoScreenPrefab);
			AnalyticsManager.sharedManager().logEvent("Info Pressed");
		}

		/// <summary>
		/// With a lobby this replaces the stage with FIRST_STAGE; otherwise it asks AdManager for
		/// the more-games background and queues that screen as an overlay.
		/// </summary>
		private void moreGamesPressed()
		{
			if(GameConfig.data.HAS_LOBBY)
			{
				AppEnvironment.instance.ReplaceStage(GameConfig.data.FIRST_STAGE,  StageOpenTriggerType.OpenedFromAnotherStage);
			}
			else
			{
				AdManager.instance.showMoreGames(delegate(Texture2D background) {
					addPauseLauncher("MoreGamesScreen", (Screen screen) => {
						MoreGamesScreen moreGamesScreen = screen.GetComponentInParent<MoreGamesScreen>();
						moreGamesScreen.loadMoreGames(AdManager.instance.getMoreGamesTilesList(), background);
					});
				});
			}
		}

		/// <summary>
		/// Purchases credit the player and refresh the balance before being reported. The close
		/// handler is always set, to onSalePromoClosedAction or an empty delegate, so callers can
		/// add to it with +=.
		/// </summary>
		private CoinStoreScreen openCoinStore()
		{
			var coinStore = CoinStoreScreen.Create(m_MachineSettings.MACHINE_TAG, gameObject);
			coinStore.onStorePurchase = delegate(CoinPackData pack, string reciept) {
				m_Player.addBalance(pack.totalCoins);
				machineGUI.setBalance(m_Player.getBalance());
				
				CoinStoreScreen.ReportPurchase(m_Player, pack, reciept);
			};
			
			coinStore.onCoinStoreClosed = onSalePromoClosedAction ?? delegate(){};
			
			return coinStore;
		}

		private void pressCoinStore()
		{
			openCoinStore();
		}


		/// <summary>
		/// Opens the no-more-coins screen, whose buy button leads to the coin store, and asks for a
		/// "NoMoreCoins" interstitial.
		/// </summary>
		private void openNoMoreCoins()
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("NoMoreCoinsScreen", m_MachineSettings.MACHINE_TAG);
			GameObject go = (GameObject)Instantiate(prefab);
			NoMoreCoinsScreen script = go.GetComponent<NoMoreCoinsScreen>();
			script.onBuyPressed += pressCoinStore;
			
			AdManager.instance.ShowInterstitial("NoMoreCoins", true);
		}
		
		/// <summary>
		/// The view stays paused until this scatter screen is closed.
		/// </summary>
		private void showWinScatter(long i_FreeSpins)
		{
			WinScatterScreen script = WinScatterScreen.Create(m_MachineSettings.MACHINE_TAG, gameObject, m_MachineSettings.HAS_SCATTER_SOUND);
			script.FreeSpins = (int)i_FreeSpins;
			script.onClosePressed += m_MachineDirector.Continue;
		}

		/// <summary>
		/// For NORMAL machines with sticky wilds: while the spin service reports stickWilds, every
		/// wild cell without an overlay gets a new wild object recorded by (column, row), and all
		/// overlays replay the spin effect; when it does not, every overlay is destroyed and the
		/// map cleared. It runs at spin start, at animation end and in performSpin, so overlays
		/// follow the reels across spins.
		/// </summary>
		private void setStickyWildEffects()
		{
			if(m_MachineSettings.MACHINE_TYPE == MachineType.NORMAL)
			{
				if(m_MachineSettings.ENABLE_STICKY_WILDS && StickyWildSymbols != null)
				{
					SpinService spinService = m_SpinService as SpinService;
					
					List<Reel> reelList = m_MachineDirector.getReelSystem().reelsList;
					
					List<string> spriteNames = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);
					if(spinService.stickWilds)
					{
						for(int i = 0; i < reelList.Count; i++)
						{
							for(int j = 0; j < reelList[i].symbolList.Count; j++)
							{
								if(StickyWildSymbols.ContainsKey(new Vector2(i,j)))
								{
									continue;
								}
								else if(reelList[i].symbolList[j].symbolIndex == (int)OddsData.SYMBOLS.WILD)
								{
									Symbol newSymbol = m_MachineDirector.getReelSystem().InstantiateSymbol(m_MachineSettings.MACHINE_TAG);
									GameObject newObject = newSymbol.gameObject;
									// The overlay sits at the reel symbol's position, one unit
									// lower on z.
									newObject.transform.position = reelList[i].symbolList[j].gameObject.transform.position + new Vector3(0, 0, -1);
									newSymbol.setSymbol((int)OddsData.SYMBOLS.WILD, spriteNames, m_MachineSettings.HEIGHT_CONFIGURATION);
									SymbolAnimator.StickyWildSpinEffect(newObject);
									SymbolAnimator.AddStickyWildLightEffect(newObject, m_MachineSettings.MACHINE_TAG);
									StickyWildSymbols.Add(new Vector2(i,j), newObject);
								}
							}
						}
						foreach(GameObject stickyWild in StickyWildSymbols.Values)
						{
							SymbolAnimator.StickyWildSpinEffect(stickyWild);
						}
					}
					else
					{
						foreach(GameObject stickyWild in StickyWildSymbols.Values)
						{
							m_MachineDirector.getReelSystem().DestroySymbol(stickyWild);
						}
						StickyWildSymbols.Clear();
					}
				}
			}
		}

		/// <summary>
		/// If the sack prefab is missing the view is resumed at once so the spin goes on; otherwise
		/// the sack is told where the balance label is and starts moving, and catching it calls
		/// onFlyingSackCaught.
		/// </summary>
		private void showFlyingSack(long winAmount)
		{
			GameObject sackScreenPrefab = ResourceManager.sharedManager.LoadPrefab("flyingSackScreen", m_MachineSettings.MACHINE_TAG);
			if(sackScreenPrefab == null)
			{
				Debug.Log("Could not show flying sack");
				m_MachineDirector.Continue();
				return;
			}
			GameObject sackScreenGameObject = (GameObject)Instantiate(sackScreenPrefab);
			FlyingSackScreen sackScreenScript = sackScreenGameObject.GetComponent<FlyingSackScreen>();
			sackScreenScript.setOnClosedAction(onFlyingSackCaught);
			sackScreenScript.setInitialCoinAmount(winAmount);
			sackScreenScript.informAboutBalanceCurrentPosition(machineGUI.balanceLabel.gameObject.transform.position);
			sackScreenScript.StartMoving();
		}

		/// <summary>
		/// Credits the stored sack amount to the round and resumes the view.
		/// </summary>
		private void onFlyingSackCaught()
		{
			m_RoundWinnings += m_FlyingSackWinnings;
			machineGUI.setWinAmount(m_RoundWinnings);
			m_MachineDirector.Continue();
		}

		/// <summary>
		/// The bonus win reaches the round total only when the win screen is closed, at the same
		/// time the view resumes.
		/// </summary>
		private void showBonusWin(long i_BonusWin)
		{
			var script = WinBonusScreen.Create(m_MachineSettings.MACHINE_TAG, gameObject);
			script.BonusWin = i_BonusWin;
			script.onClosePressed += delegate() {
				m_RoundWinnings += i_BonusWin;
				machineGUI.setWinAmount(m_RoundWinnings);
				m_MachineDirector.Continue();
			};
		}

		/// <summary>
		/// Closing the big-win screen resumes the view and counts a UniRate event, which is how
		/// rating prompts come about.
		/// </summary>
		private void showBigWin(long i_WinAmount, BIG_WIN_TYPE bigWinType)
		{
			var script = WinBigScreen.Create(m_MachineSettings.MACHINE_TAG, gameObject);
			script.Show(i_WinAmount, bigWinType);
			script.onClosePressed += delegate() {
				m_MachineDirector.Continue();
				UniRate.Instance.LogEvent(true);
			};
		}

		/// <summary>
		/// Subscribed to the jackpot screen's close event; resumes the view that onWin paused.
		/// </summary>
		public void onJackpotWinScreenClose()
		{
			m_MachineDirector.Continue();
		}
		
		private void openSettings()
		{
			SettingsScreen.Create(m_MachineSettings.MACHINE_TAG, m_Player.getDeviceId(), gameObject);
			AnalyticsManager.sharedManager().logEvent("Opened Settings");
		}

		private void spinPressed()
		{
			spin();
		}

		/// <summary>
		/// Sends the enter-machine request; the completion handler is onEnterMachineRequestComplete
		/// when set, otherwise an inline handler that reads the possibleBets array from the JSON
		/// reply into a list of ints.
		/// </summary>
		private void enterMachineRequest()
		{
			var req = ServerRequest.createRequest();
			req.addField("machineName", "egypt");
			
			req.sendRequest("machine/entermachine.php", onEnterMachineRequestComplete ?? (delegate(WWW completedRequest) {
				JSONObject jsonResult = new JSONObject(completedRequest.text);
				
				var possibleBets = jsonResult.GetField ("possibleBets");
				
				List<int> list = new List<int> ();
				
				for (int i=0; i<possibleBets.list.Count; i++) {
					list.Add ((int)possibleBets [i].n);
				}
			}));			
		}

		/// <summary>
		/// Sets the index to the last bet the player's level allows.
		/// </summary>
		private void raiseBetToMaximum()
		{
			m_CurrentBetIndex = m_MachineSettings.GetPossibleBets(m_Player.getLevel()).Count - 1;
		}
		public void raiseBet()
		{
			// Raising stops at the top index; lowering stops at 0.
			if(m_CurrentBetIndex < m_MachineSettings.GetPossibleBets(m_Player.getLevel()).Count - 1)
			{
				m_CurrentBetIndex++;
			}
		}
		public void lowerBet()
		{
			if(m_CurrentBetIndex > 0)
			{
				m_CurrentBetIndex--;
			}
		}
		
		/// <summary>
		/// With possible bets [10, 20, 50], index 2 gives 50, while index 3 or -1 gives 1.
		/// </summary>
		public int getBet()
		{
			if(m_CurrentBetIndex >= 0 && m_CurrentBetIndex < m_MachineSettings.GetPossibleBets(m_Player.getLevel()).Count)
			{
				return m_MachineSettings.GetPossibleBets(m_Player.getLevel())[m_CurrentBetIndex];
			}
			return 1;
		}

		public int getLines()
		{
			return (int)m_MachineSettings.NUMBER_OF_LINES;
		}

		/// <summary>
		/// True while the view is animating the reels.
		/// </summary>
		private bool isReelsStartedMoving()
		{
			return m_MachineDirector.IsSpinAnimationInProgress();
		}


		/// <summary>
		/// Ignored unless the reels are moving. Otherwise it disables the button, marks the stop as
		/// done and stops every column, or just the column whose number the eReel value casts to.
		/// </summary>
		private void StopSpin(eReel reel)
		{
			if(!isReelsStartedMoving())
			{
				return;
			}
			Debug.Log("Spin stopped");
			machineGUI.DisableSpinButton();
			m_IsStopSpinPerformed = true;
			if(reel == eReel.All)
			{
				for(int i=0;i<m_TableDimensions.numOfColumns;i++)
				{
					m_MachineDirector.StopReelMovement(i);
				}
			}
			else
			{
				m_MachineDirector.StopReelMovement((int)reel);
			}
		}
		/// <summary>
		/// After a stop, a new press is allowed only while the view is displaying line results.
		/// </summary>
		private bool IsOKToSpin()
		{
			return m_MachineDirector.IsDisplayingLineResults();
		}
		/// <summary>
		/// In stop-spin mode: during a spin that was already stopped, a press is ignored until line
		/// results show and then starts a new spin; during an auto-spin not yet stopped, it ends
		/// auto-spin and greys the button while reels move; during a manual spin not yet stopped,
		/// it stops all reels; when idle, it spins. Without stop-spin mode, a press during a manual
		/// spin is ignored, a press during auto-spin ends auto-spin, and otherwise it spins.
		/// </summary>
		private void spin()
		{
			if(m_IsStopSpinAvailableForClicking)
			{
				if (m_IsRequestingSpin && m_IsStopSpinPerformed)
				{
					if(!IsOKToSpin())
					{
						return;
					}
				}
				if (m_IsRequestingSpin && !m_IsStopSpinPerformed && m_ShouldSpinAgain)
				{
					m_IsStopSpinPerformed = true;
					StopAutoSpin();
					if(m_IsStopSpinAvailableForClicking)
					{
						if(m_MachineDirector.IsSpinAnimationInProgress())
						{
							machineGUI.DisableSpinButton();
						}
					}
					
				}
				else if(m_IsStopSpinAvailableForClicking && m_IsRequestingSpin && !m_IsStopSpinPerformed && !m_ShouldSpinAgain)
				{
					StopSpin(eReel.All);
				}
				else
				{
					performSpin();
				}
			}
			else
			{
				if (m_IsRequestingSpin && !m_ShouldSpinAgain)
				{
					return;
				}
				if (m_IsRequestingSpin && m_ShouldSpinAgain)
				{
					m_IsStopSpinPerformed = true;
					StopAutoSpin();
				}
				else
				{
					performSpin();
				}
			}
		}

		/// <summary>
		/// Charges bet × lines only if the player can afford it: bet 20 × 25 lines = 500, so a
		/// balance of 10,000 shows 9,500 at once while spinEnded later reads the real balance. If
		/// the player cannot pay, auto-spin stops and the coin store opens.
		/// </summary>
		private void performSpin()
		{
			setStickyWildEffects();
			if (m_MachineSettings.HAS_SPIN_START_SOUND)
			{
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("spin_start_sound", m_MachineSettings.MACHINE_TAG));
			}
			
			int totalBetToPay = getBet() * getLines();
			if (m_Player.canBet(totalBetToPay) == true)
			{
				m_IsStopSpinPerformed = false;
				if(m_IsStopSpinAvailableForClicking && !m_ShouldSpinAgain)
				{
					if(m_MachineSettings.MACHINE_TYPE == MachineType.NORMAL || m_MachineSettings.MACHINE_TYPE == MachineType.CLASSIC)
					{
						machineGUI.spinButton.SetButtonText("STOP");
					}
				}
				machineGUI.setBalance(m_Player.getBalance() - totalBetToPay);
				
				// The full result is computed here, before any animation, and handed to the view,
				// which only plays it back.
				ISpinResult spinResult = m_SpinService.spin(getBet(), getLines());
				
				// The round total is reset only after a paid spin starts, so a refused spin leaves
				// the last win shown.
				m_RoundWinnings = 0;
				machineGUI.setWinAmount(m_RoundWinnings);
				machineGUI.setButtonsToInSpinState(true, m_MachineSettings.MACHINE_TYPE, m_MachineSettings.ENABLE_STOP_SPIN);
				m_IsRequestingSpin = true;
				if (m_ShouldSpinAgain == true)
				{
					m_MachineDirector.show(spinResult, DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY);
				}
				else
				{
					m_MachineDirector.show(spinResult);
				}
				SoundManager.sharedManager().playSpinSound();
				AnalyticsManager.sharedManager().logEvent("Spin Pressed");
				
				AnalyticsManager.sharedManager().reportEvent("SPIN", Reporter.makeSpinReport(m_Player, spinResult, getLines(), getBet() * getLines(), spinResult.odds_id));
			}
			else
			{
				if (m_ShouldSpinAgain)
				{
					StopAutoSpin();
				}
				Debug.Log("player cannot bet this amount");
				openCoinStore();
				AnalyticsManager.sharedManager().reportEvent("NO_MORE_COINS", Reporter.makeStandardReport(m_Player));
				AnalyticsManager.sharedManager().logEvent("No More Coins");
			}
		}
		
		/// <summary>
		/// The view calls this for follow-up spins; it returns null when the service has none, and
		/// refreshes the free-spin label first when the follow-up is a scatter spin.
		/// </summary>
		private ISpinResult onNextSpinRequest()
		{
			ISpinResult spinResult = null;
			int lines = getLines();
			int bet = getBet();
			if (m_SpinService.hasFollowUpSpin() == true)
			{
				if (m_SpinService.isFollowUpSpinScatter() == true)
				{
					machineGUI.setFreeSpins(m_SpinService.getCurrentFreeSpins());
				}
				spinResult = m_SpinService.spin(bet, lines);
			}
			return spinResult;
		}

		private void Update()
		{
			if(GameConfig.data != null)
			{
				if(m_MachineSettings.JACKPOT_CONFIGURATION.hasJackpot)
				{
					// With a 2-second interval and 2.05 seconds collected, one rise is added and
					// 0.05 carries over; at most one rise happens per frame however long the frame
					// was.
					m_JackpotRiseTimer += Time.deltaTime;
					
					if (m_JackpotRiseTimer > m_MachineSettings.JACKPOT_CONFIGURATION.jackpotRiseIntervalSeconds)
					{
						m_JackpotRiseTimer -= m_MachineSettings.JACKPOT_CONFIGURATION.jackpotRiseIntervalSeconds;
						m_MachineData.Jackpot += m_MachineSettings.JACKPOT_CONFIGURATION.jackpotRisePerTick;
						machineGUI.setJackpot(m_MachineData.Jackpot);
					}
					
					m_JackpotPopTimer += Time.deltaTime;
					
					if ( m_JackpotPopTimer > m_MachineSettings.JACKPOT_CONFIGURATION.jackpotPeekIntervalSeconds)
					{
						m_JackpotPopTimer -= m_MachineSettings.JACKPOT_CONFIGURATION.jackpotPeekIntervalSeconds;
						machineGUI.popOutJackpotBar(10.0f);
					}
				}
			}
			// During a manual spin in stop-spin mode, or on cascade machines, the button is kept
			// disabled while the reels are not animating and enabled while they are; once a stop
			// is done it is left as it is.
			if(m_IsStopSpinAvailableForClicking || m_MachineSettings.MACHINE_TYPE == MachineType.CASCADE)
			{
				if(m_IsRequestingSpin && !m_ShouldSpinAgain)
				{
					if(!m_IsStopSpinPerformed && !m_MachineDirector.IsSpinAnimationInProgress())
					{
						machineGUI.DisableSpinButton();
					}
					else if(!m_IsStopSpinPerformed)
					{
						if(m_MachineDirector.IsSpinAnimationInProgress())
						{
							machineGUI.EnableSpinButton();
						}
					}
				}
			}
		}

		/// <summary>
		/// Unsubscribes from the shared singletons; the AdManager and UniRate handlers are removed
		/// only when their wasDestroyed flag is not set.
		/// </summary>
		private void OnDisable()
		{
			AppEnvironment.instance.onCollectChange -= collectChange;
			AppEnvironment.instance.onSpecialGift -= onSpecialGift;

			if(! AdManager.wasDestroyed) {
				AdManager.instance.onShowNetworkInterstital -= onShowInterstital;
				AdManager.instance.onSalePromoDisplay -= onSalePromoDisplay;
			}
			
			if(! UniRate.wasDestroyed) {
				UniRate.Instance.OnPromptedForRating -= ShowRateWindow;
			}
			ResourceManager.sharedManager.onLanguageChange -= onLanguageChange;
		}
	}
}
