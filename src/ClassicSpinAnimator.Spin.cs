using UnityEngine;
using MelriRia;

/// <summary>
/// The spin half of ClassicSpinAnimator: every reel scrolls its populated strip down at the same
/// speed, so reels with longer strips stop later; a reel can be stopped early by jumping its
/// chain to the end.
/// </summary>
public partial class ClassicSpinAnimator {
	private const float TIME_PER_SYMBOL = 0.075f;
	private int reelsStillMoving;

	public void animateSpin(ISpinResult spinResult) {
		reelSystem.loadSymbols(spinResult.resultSet.visualSymbolsArray);
		reelSystem.populateAllStrips();
		f_isAnimatingSpin = true;
		reelsStillMoving = animatorPerReel.Length;
		for (int reelIndex = 0; reelIndex < animatorPerReel.Length; reelIndex++) {
			Transform reel = reelSystem.reelsList[reelIndex].transform;
			int symbolsToScroll = reelSystem.getPopulatedSymbolsForReel(reelIndex);
			PositionTweenProperty scroll = new PositionTweenProperty(new Vector3(0, -reelSystem.symbolHeight * symbolsToScroll, 0), true, true);
			GoTweenConfig config = new GoTweenConfig().addTweenProperty(scroll).setEaseType(GoEaseType.SineInOut);
			animatorPerReel[reelIndex] = new GoTweenChain();
			animatorPerReel[reelIndex].append(new GoTween(reel, symbolsToScroll * TIME_PER_SYMBOL, config, (AbstractGoTween c) => {
				onReelStopped();
			}));
			animatorPerReel[reelIndex].play();
		}
	}

	/// <summary>
	/// The strips are cleared only once every reel has stopped, together with the reset of the
	/// reel positions, so stopped reels keep showing their results meanwhile.
	/// </summary>
	private void onReelStopped() {
		reelsStillMoving--;
		if (reelsStillMoving == 0) {
			reelSystem.resetCollection();
			animationEnd();
		}
	}

	public void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel) {
		if (CanStopReelAnimation(reelIndex)) {
			animatorPerReel[reelIndex].complete();
		}
	}

	public bool CanStopReelAnimation(int reelIndex) {
		return f_isAnimatingSpin && animatorPerReel[reelIndex] != null && animatorPerReel[reelIndex].state == GoTweenState.Running;
	}

	public bool IsAnimatingSpin() {
		return f_isAnimatingSpin;
	}
}
