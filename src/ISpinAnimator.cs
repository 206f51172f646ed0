using System;

/// <summary>
/// Animates the reels for a spin result and reports the end through onAnimationEnd.
/// </summary>
public interface ISpinAnimator {
	Action onAnimationEnd { get; set; }
	void animateSpin(ISpinResult spinResult);
	void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel);
	bool CanStopReelAnimation(int reelIndex);
	bool IsAnimatingSpin();
}
