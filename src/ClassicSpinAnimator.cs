/*
 * Tracks the spin state and per-column tween chains of a reel animator; ending an animation clears
 * the spinning flag, resets reels through the shared reel system, then fires the end callback.
 */
using System;
using UnityEngine;
using MelriRia;

public partial class ClassicSpinAnimator : MonoBehaviour, ISpinAnimator {
    private ReelSystem reelSystem;
    private Vector3[] tileStartingPositionOnSpin;
    private GoTweenChain[] animatorPerReel;
    private AudioSource spinningStartAudioSource;
    private Action _onAnimationEnd;
    private bool _isAnimatingSpin;

    public ClassicSpinAnimator(ReelSystem reelSystem, MachineTableDimensions tableDimensions) {
        // One chain slot per column; slots start null.
        animatorPerReel = new GoTweenChain[tableDimensions.numOfColumns];
        this.reelSystem = reelSystem;
        f_isAnimatingSpin = false;
    }

    public Action onAnimationEnd { 
        set { _onAnimationEnd = value; } 
        get { return _onAnimationEnd; } 
    }

    public bool f_isAnimatingSpin {
        get { return _isAnimatingSpin; }
        private set { _isAnimatingSpin = value; }
    }

    private void animationEnd() {
        f_isAnimatingSpin = false;
        reelSystem.ResetReelsPosition();
        // Runs last, so listeners see the reset state.
        onAnimationEnd();
    }
}
