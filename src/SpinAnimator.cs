/*
 * Animates a spin on the reels of a ReelSystem with Go tweens. animateSpin loads the result, has
 * the ReelSystem build every strip and starts one tween chain per reel: a short ease-in drop, then
 * a steady scroll through the added symbols. When a reel's scroll ends, a stop sequence chosen by
 * machine type plays. Each finished reel is flagged, and once all are, the reels are reset and
 * onAnimationEnd runs. StopReelAnimation stops one reel early by copying its visible symbols into
 * landing slots and then jumping its scroll to the end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

public class SpinAnimator : MonoBehaviour, ISpinAnimator {
	public bool f_isAnimatingSpin { get; private set; }
	/// <summary>
	/// Checked when a reel's scroll ends; if false then, no stop sequence starts and that reel is
	/// never flagged finished.
	/// </summary>
	public bool gotSpinResults = true;
	/// <summary>
	/// Invoked without a null check when the last reel finishes, so it must be assigned before a
	/// spin.
	/// </summary>
	public Action onAnimationEnd { get; set; }

	private MelriRia.ReelSystem reelsSystem;
	private const float TIME_MOVING_TO_EDGE = 0.15f; 
	private const float TIME_MOVING_UNLIMITED = 0.075f;
	/// <summary>
	/// Each reel's first resting symbol position, captured once at construction and used as the
	/// landing reference by moveSymbolsToProperPosition.
	/// </summary>
	private Vector3[] topReelSymbolPositions; 
	private GoTweenChain[] continuousTweenChains; 
	private GoTweenChain[] lastTweenChains; 
	/// <summary>
	/// One flag per reel, set by onReelFinishAnimation; the spin ends only when all are true.
	/// </summary>
	private bool[] isReelBackToOriginalPosition;
	private AudioSource reelSpinSoundEffect;
	
	private float timeToMoveAWholeSymbolInContinuousMovement; 
	private MachineTableDimensions machineTableDimension; 
	private string machineTag;
	private bool isSpinSoundPlayed;
	private MachineType machineType;
	private MachineSettings machineSettings;
	
	/// <summary>
	/// Needs a constructed ReelSystem with at least numOfColumns reels, since it reads each reel's
	/// first symbol position.
	/// </summary>
	public SpinAnimator(MelriRia.ReelSystem reelSystem, MachineSettings machineSettings) {
		this.machineTag = machineSettings.MACHINE_TAG;
		this.machineTableDimension = machineSettings.GetMachineTableDimensions();
		this.isSpinSoundPlayed = machineSettings.HAS_REEL_SPIN_SOUND;
		this.machineType = machineSettings.MACHINE_TYPE;
		this.machineSettings = machineSettings;
		int reelAmount = this.machineTableDimension.numOfColumns;
		this.topReelSymbolPositions = new Vector3[reelAmount]; 
		this.continuousTweenChains = new GoTweenChain[reelAmount];
		this.lastTweenChains = new GoTweenChain[reelAmount];
		this.isReelBackToOriginalPosition = new bool[reelAmount];
		this.reelsSystem = reelSystem;
		updateActualTopSymbolPosition();
		resetFalgsForStopSpin();
		this.f_isAnimatingSpin = false;
	}
	
	/// <summary>
	/// The result is loaded first because populateAllStrips, reached through startSpinAnimation,
	/// reads it.
	/// </summary>
	public void animateSpin (ISpinResult spinResult) {
		reelsSystem.loadSymbols(spinResult.resultSet.visualSymbolsArray); //SETA OS IDs no Reel
		this.f_isAnimatingSpin = true; 
		startSpinAnimation(); 
	}
	public bool CanStopReelAnimation (int reelIndex) {
		return f_isAnimatingSpin && currentReelCanBeStopped (reelIndex);
	}
	public bool IsAnimatingSpin() {
		return this.f_isAnimatingSpin;
	}
	private void updateActualTopSymbolPosition() {
		for (int i = 0; i < topReelSymbolPositions.Length; i++) {
			topReelSymbolPositions [i] = reelsSystem.reelsList [i].symbolList [0].gameObject.transform.position; 
		}
	}
	private void resetFalgsForStopSpin () {
		for (int i = 0; i < isReelBackToOriginalPosition.Length; i++) {
			isReelBackToOriginalPosition [i] = false; 
		}
	}
	private void animationEnd () {
		this.f_isAnimatingSpin = false;
		reelsSystem.ResetReelsPosition();
		onAnimationEnd();
	}
	private bool allReelsHaveFinishedAnimation () {
		bool answer = true;
		for (int i = 0; i < isReelBackToOriginalPosition.Length; i++) {
			if (!isReelBackToOriginalPosition[i]) {
				answer = false; 
			}
		}
		return answer;
	}
	void Start() {
	}
	private void startSpinAnimation () {
		// Strips are filled before any reel moves. The finish flags are cleared so that
		// allReelsHaveFinishedAnimation waits for this spin's reels.
		reelsSystem.populateAllStrips();
		resetFalgsForStopSpin();
		startRollingMotion();
	}
	private void startRollingMotion() {
		if(this.isSpinSoundPlayed) {
			this.reelSpinSoundEffect = SoundManager.sharedManager().PlayEffectLooped(ResourceManager.sharedManager.LoadSound("reel_spin_sound", this.machineTag)); 
		}
		
		setTimeTakenForASingleSymbolLengthToBeCoveredInContinuousMovement();
		for (int reelIndex = 0; reelIndex < continuousTweenChains.Length; reelIndex++) {
			continuousTweenChains[reelIndex] = new GoTweenChain();
			continuousTweenChains[reelIndex].append(setEaseInTweenForReel(reelIndex));
			continuousTweenChains[reelIndex].append(setContinuousMotionForReel(reelIndex));
			continuousTweenChains[reelIndex].play();
		}
	}
	
	private void setTimeTakenForASingleSymbolLengthToBeCoveredInContinuousMovement(){
		this.timeToMoveAWholeSymbolInContinuousMovement = TIME_MOVING_UNLIMITED;
	}
	private GoTween setEaseInTweenForReel(int reelIndex) {
		// Moves the reel down one symbol height over 0.15 s, speeding up (SineIn) into the steady
		// scroll.
		PositionTweenProperty tweenProperty = new PositionTweenProperty(new Vector3(0, -reelsSystem.symbolHeight, 0), true, true);
		GoTweenConfig tweenConfig = new GoTweenConfig()
			.addTweenProperty(tweenProperty);
		tweenConfig.setEaseType(GoEaseType.SineIn);
		return new GoTween(reelsSystem.reelsList[reelIndex].transform, TIME_MOVING_TO_EDGE, tweenConfig);
	}
	
	private GoTween setContinuousMotionForReel(int reelIndex) {

		// The distance leaves out the visible rows plus one symbol; 20 populated and 3 rows leave
		// 16 symbols, scrolled in 16 × 0.075 = 1.2 s.
		int numOfAdditionalPopulatedSymsInReel = reelsSystem.getPopulatedSymbolsForReel(reelIndex) - (machineTableDimension.numOfRows + 1);
		float distanceToCover = (reelsSystem.symbolHeight * numOfAdditionalPopulatedSymsInReel);
		PositionTweenProperty tweenProperty = new PositionTweenProperty(new Vector3(0, -distanceToCover, 0), true, true);
		GoTweenConfig tweenConfig = new GoTweenConfig();
		tweenConfig.addTweenProperty(tweenProperty);
		tweenConfig.id = reelIndex;
		float continuousAnimationTime = numOfAdditionalPopulatedSymsInReel * timeToMoveAWholeSymbolInContinuousMovement;
		// This completion callback is what starts the reel's stop sequence.
		return new GoTween (reelsSystem.reelsList[reelIndex].transform, continuousAnimationTime, tweenConfig, (AbstractGoTween c) => {
			onReelContinuousAnimationEnd(reelIndex);
		});
	}
	

	private void onReelContinuousAnimationEnd(int reelIndex) {
		startFinalReelMovement(reelIndex);
	}
	private void startFinalReelMovement(int reelIndex) {
		if(this.gotSpinResults) {
			// Other machine types start no stop sequence, so their reels never get flagged
			// finished.
			if(this.machineType == MachineType.NORMAL) {
				stopNormalSpinAnimation(reelIndex);
			} else if (this.machineType == MachineType.CLASSIC) {
				stopClassicalSpinAnimation(reelIndex);
			}
		}
	}
	/// <summary>
	/// The chain drops the visible rows' height at scroll speed and plays the stop sound. It then
	/// overshoots half a symbol in 0.1 s, rises half a symbol in 0.22 s and flags the reel
	/// finished. With 3 rows that is 0.225 + 0.1 + 0.22 = 0.545 s.
	/// </summary>
	private void stopNormalSpinAnimation (int reelIndex) {
		MachineTableDimensions machineDimension = this.machineTableDimension; 
		lastTweenChains[reelIndex] = new GoTweenChain();
		PositionTweenProperty tweenProperty = new PositionTweenProperty(new Vector3(0, -(reelsSystem.symbolHeight * (machineDimension.numOfRows)), 0), true, true);
		GoTweenConfig tweenConfig = new GoTweenConfig().addTweenProperty(tweenProperty);
		tweenConfig.id = reelIndex; 
		PositionTweenProperty secondProperty = new PositionTweenProperty(new Vector3(0, -(reelsSystem.symbolHeight/2), 0), true, true);
		GoTweenConfig secondConfig = new GoTweenConfig().addTweenProperty(secondProperty).setEaseType(GoEaseType.SineOut);
		secondConfig.id = reelIndex;
		PositionTweenProperty tweenPropertyTwo = new PositionTweenProperty(new Vector3(0, (reelsSystem.symbolHeight/2), 0), true, true);
		GoTweenConfig tweenConfigTwo = new GoTweenConfig().addTweenProperty(tweenPropertyTwo);
		tweenConfigTwo.id = reelIndex;
		
		GoTween tween = new GoTween(reelsSystem.reelsList[reelIndex].transform, (timeToMoveAWholeSymbolInContinuousMovement * machineDimension.numOfRows), tweenConfig, (AbstractGoTween c) => {
			playReelStopSound();
		});
		GoTween tweenEaseOut = new GoTween(reelsSystem.reelsList[reelIndex].transform, (0.1f), secondConfig);
		GoTween tweenBack = new GoTween(reelsSystem.reelsList[reelIndex].transform, (0.22f), tweenConfigTwo, (AbstractGoTween c) => {
			onReelFinishAnimation(c.id);
		});
		lastTweenChains[reelIndex].append(tween);
		lastTweenChains[reelIndex].append(tweenEaseOut);
		lastTweenChains[reelIndex].append(tweenBack);
		PositionTweenProperty tweenPropertyBack = new PositionTweenProperty(new Vector3(0, 0, 0), true, true);
		GoTweenConfig tweenConfigBack = new GoTweenConfig().addTweenProperty(tweenPropertyBack);
		tweenConfigBack.id = reelIndex; 
		// A zero-offset tween lasting as long as the chain works as a timer that resets the reel's
		// strip when the chain should be done.
		GoTween resetReel = new GoTween(reelsSystem.reelsList[reelIndex].transform, lastTweenChains[reelIndex].duration, tweenConfigBack, (AbstractGoTween c) => {
			reelsSystem.reelsList[c.id].resetStrip();
		});
		
		lastTweenChains[reelIndex].play();
		Go.addTween(resetReel);
	}
	/// <summary>
	/// The chain drops the visible rows' height, then shakes the reel 5 units for 0.2 s. Two
	/// zero-offset tweens act as timers: one plays the stop sound when the drop ends, and the
	/// other, 0.2 s later, flags the reel finished and resets its strip. With 3 rows these fire at
	/// 0.225 s and 0.425 s.
	/// </summary>
	private void stopClassicalSpinAnimation (int reelIndex) {
		float timeExtraForCoveringBecauseOfReelBoundary = 0.2f;
		MachineTableDimensions machineDimension = this.machineTableDimension; 
		lastTweenChains[reelIndex] = new GoTweenChain();
		float time = (timeToMoveAWholeSymbolInContinuousMovement * machineDimension.numOfRows) + timeExtraForCoveringBecauseOfReelBoundary;
		PositionTweenProperty tweenPropertyBack = new PositionTweenProperty(new Vector3(0, 0, 0), true, true);
		GoTweenConfig tweenConfigBack = new GoTweenConfig().addTweenProperty(tweenPropertyBack);
		tweenConfigBack.id = reelIndex;
		GoTween movementBackToBeingInPlace = new GoTween (reelsSystem.reelsList[reelIndex].transform, time, tweenConfigBack, (AbstractGoTween c) => {
			onReelFinishAnimation(c.id);
			reelsSystem.reelsList[c.id].resetStrip();
		});
		GoTween resetReel = new GoTween(reelsSystem.reelsList[reelIndex].transform, (timeToMoveAWholeSymbolInContinuousMovement * machineDimension.numOfRows), tweenConfigBack, (AbstractGoTween c) => {
			playReelStopSound();
		});
		
		PositionTweenProperty tweenProperty = new PositionTweenProperty(new Vector3(0, -(reelsSystem.symbolHeight * (machineDimension.numOfRows)), 0), true, true);
		GoTweenConfig tweenConfig = new GoTweenConfig().addTweenProperty(tweenProperty);
		tweenConfig.id = reelIndex; 
		GoTween gettingOutBlurTween = new GoTween(reelsSystem.reelsList[reelIndex].transform, (timeToMoveAWholeSymbolInContinuousMovement * machineDimension.numOfRows), tweenConfig, (AbstractGoTween c) => {
			
		});
		
		GoTweenConfig ease = new GoTweenConfig();
		ease.setEaseType (GoEaseType.Linear);
		ShakeTweenProperty shakeTween = new ShakeTweenProperty (new Vector3(0, 5, 0), GoShakeType.Position, 1, false);
		ease.addTweenProperty (shakeTween);
		GoTween delayTween = new GoTween(reelsSystem.reelsList[reelIndex].transform, timeExtraForCoveringBecauseOfReelBoundary, ease);
		lastTweenChains[reelIndex].append(gettingOutBlurTween);
		lastTweenChains[reelIndex].append(delayTween);
		lastTweenChains[reelIndex].play();
		Go.addTween(movementBackToBeingInPlace);
		Go.addTween(resetReel);
	}

	private void onReelFinishAnimation(int reelIndex) {
		// The looped spin sound stops when the second-to-last reel finishes, not the last.
		if (reelIndex == reelsSystem.reelsList.Count - 2) {
			if(isSpinSoundPlayed) {
				SoundManager.sharedManager().StopEffectLooped(reelSpinSoundEffect); 
			}
		}
		this.isReelBackToOriginalPosition[reelIndex] = true;
		if (allReelsHaveFinishedAnimation()) {
			// Classic reels may still be shaking, so their leftover tweens are killed before
			// positions are reset.
			if(this.machineType == MachineType.CLASSIC) {
				foreach(Reel reel in reelsSystem.reelsList) {
					Go.killAllTweensWithTarget(reel.gameObject.transform);
				}
			}
			animationEnd(); 
		}
	}
	
	private void resetAllStrips() { 
		foreach (Reel reel in reelsSystem.reelsList) {
			reel.resetStrip();
		}
	}
	
	/// <summary>
	/// Acts only while the reel's continuous chain is running. It pauses the chain and copies the
	/// rows visible from currentFirstVisibleSymbolOnReel onto stripList slots numOfRows + 1 onward.
	/// It then scrolls the reel to the landing point and completes the chain.
	/// </summary>
	public void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel) {
		if(currentReelCanBeStopped(reelIndex)) { 
			stopCurrentReel (reelIndex); 
			Symbol[] currentSymbolsVisibleOnReel = captureCurrentSymbolsVisibleOnReel(reelIndex, currentFirstVisibleSymbolOnReel);
			insertVisibleSymbolsInProperPosition(reelIndex, currentSymbolsVisibleOnReel);
			moveSymbolsToProperPosition (reelIndex, currentFirstVisibleSymbolOnReel);
		}else { return; }
	}
	
	private void moveSymbolsToProperPosition(int reelIndex, int currentFirstVisibleSymbolOnReel) {
		Vector3 currentFirstVisibleSymbolPosition = reelsSystem.reelsList[reelIndex].stripList[currentFirstVisibleSymbolOnReel].transform.position;
		// Distance is the vertical gap between the first visible symbol and the captured top
		// position. Time keeps scroll speed: 2.5 symbol heights take 2.5 × 0.075 = 0.1875 s.
		float distance = System.Math.Abs(currentFirstVisibleSymbolPosition.y - topReelSymbolPositions[reelIndex].y); 
		Vector3 distanceToMove = new Vector3(0, -distance, 0);
		PositionTweenProperty tweenProperty = new PositionTweenProperty(distanceToMove, true, true);
		GoTweenConfig tweenConfig = new GoTweenConfig().addTweenProperty(tweenProperty);
		tweenConfig.id = reelIndex;
		float time = ((distance / reelsSystem.symbolHeight)) * (TIME_MOVING_UNLIMITED);
		GoTween tween = new GoTween(reelsSystem.reelsList[reelIndex].transform, time, tweenConfig, (AbstractGoTween c) => {
			moveReelToEndOfContinuousMovement (c.id);
		});
		Go.addTween(tween);
	}
	private void stopCurrentReel (int reelIndex) {
		continuousTweenChains[reelIndex].pause(); 
	}
	private Symbol[] captureCurrentSymbolsVisibleOnReel(int reelIndex, int currentFirstVisibleSymbolOnReel) {
		Symbol[] currentSymbolsVisibleOnReel = new Symbol[machineTableDimension.numOfRows];
		for (int i = 0; i < machineTableDimension.numOfRows; i++) {
			currentSymbolsVisibleOnReel[i] = reelsSystem.reelsList[reelIndex].stripList[currentFirstVisibleSymbolOnReel + i];
		}
		return currentSymbolsVisibleOnReel;
	}
	private void moveReelToEndOfContinuousMovement(int reelIndex) {
		continuousTweenChains[reelIndex].complete();
	}
	private void insertVisibleSymbolsInProperPosition(int reelIndex, Symbol[] currentVisibleSymbols) {
		for (int i = 0; i < currentVisibleSymbols.Length; i++) {
			// With 3 rows, visible symbols 0..2 go to stripList[4], [5] and [6]; only the symbol
			// id and its sprites are copied, not the dimensions.
			Symbol symbolToBeChanged = reelsSystem.reelsList[reelIndex].stripList[machineTableDimension.numOfRows + i + 1]; 
			Symbol symbolOriginal = currentVisibleSymbols[i];
			int itemId = symbolOriginal.symbolIndex;
			List<string> spriteNamesForSymbol = this.machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames ((OddsData.SYMBOLS)itemId);
			symbolToBeChanged.setSymbol(itemId, spriteNamesForSymbol, this.machineSettings.HEIGHT_CONFIGURATION);
		}
	}
	private bool currentReelCanBeStopped(int reelIndex) {
		// Only the Running state counts, so a paused or completed chain cannot be stopped again.
		return continuousTweenChains[reelIndex].state == GoTweenState.Running;
	}
	private void playReelStopSound() {
		SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("reelstopsound1", this.machineTag));
	}
}
