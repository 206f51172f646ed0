/*
 * Adapts the base spin director to cascading results. startSpin shows mid-sequence cascades with
 * the auto-spin display, and only the last result of a sequence keeps the normal one. The stop and
 * reel-motion checks consult the spin animator's animating flag and the current result rather than
 * individual reels.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
	// Script to track spin progress and enable credit button/skipping 
	public class CascadingSpinDirector : SpinDirector
	{
		public override void startSpin(ISpinResult spinResult, DirectorDisplayBehaviour displayBehaviour)
		{
			DirectorDisplayBehaviour newDisplayBehavior = displayBehaviour;

			CascadingSpinResult cascadingSpinResult = (CascadingSpinResult)spinResult;

			// For NORMAL and WAIT_FOR_LINE_DISPLAY, the last cascade shows as NORMAL and earlier
			// ones as AUTO_SPIN_DISPLAY; other behaviours pass through unchanged.
			switch (displayBehaviour)
			{
				case DirectorDisplayBehaviour.NORMAL:
				{
					if (cascadingSpinResult.isLastInSequence)
					{
						newDisplayBehavior = DirectorDisplayBehaviour.NORMAL;
					}
					else
					if (!isAutoSpinOn)
					{
						newDisplayBehavior = DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
					}
				}
				break;

				case DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY: 
				{
					if (cascadingSpinResult.isLastInSequence)
					{
						newDisplayBehavior = DirectorDisplayBehaviour.NORMAL;
					}
					else
					if (!isAutoSpinOn)
					{
						newDisplayBehavior = DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
					}
				}
				break;
				default:
				break;
			}

			// Auto spin overrides every case, including the last cascade.
			if (isAutoSpinOn)
			{
				newDisplayBehavior = DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
			}

			base.startSpin(spinResult, newDisplayBehavior);
		}

		/// <summary>
		/// Only a non-final cascade with no special result to display, and whose animation has
		/// finished, can be cut short.
		/// </summary>
		public override bool canStopAnimationInProgress()
		{
			if (this.spinAnimator.IsAnimatingSpin())
			{
				return false;
			}

			CascadingSpinResult cascadingSpinResult = (CascadingSpinResult)spinResult;

			if (cascadingSpinResult.isLastInSequence)
			{
				return false;
			}

			if (this.hasSpecialResultToDisplay())
			{
				return false;
			}

			return true;
		}

		public override void StopReelMovement(int reelIndex, int currentFirstVisibleSymbolOnReel)
		{
			// Ends the whole spin, whichever reel was asked to stop.
			this.EndSpin();
		}

		protected override System.Collections.IEnumerator finishAnimatingLineNow(ISpinResult spinResult)
		{
			this.m_lineAnimator.finishLineAminationNow();
			// The next spin starts in the same frame the line animation is cut off.
			this.beginSpin(spinResult);
			yield return null;
		}

		public override bool IsCurrentReelMoving(int reelIndex)
		{
			// reelIndex is ignored; the answer depends only on the animator's flag and is false
			// while it is animating.
			if (this.spinAnimator.IsAnimatingSpin())
			{
				return false;
			}

			return true;
		}
	}
}
