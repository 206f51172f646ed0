/*
 * Plain data holder for a bonus outcome, with three public integer fields for win, score and
 * multiplier.
 */
using UnityEngine;

public class BonusResult {
	public int bonusWin;
	public int bonusScore;
	public int bonusMultiplier;
}
