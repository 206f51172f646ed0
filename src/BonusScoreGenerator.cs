/*
 * Picks a random bonus score that is a multiple of the denomination given at construction and lies
 * between the class's minimum and maximum multiplier constants.
 */
using UnityEngine;

public class BonusScoreGenerator {
	int LowestBonusDenomination;
	public static readonly int MAX_SCORE_MULTIPLYIER = 625;
	public static readonly int MIN_SCORE_MULTIPLYIER = 75;
	public BonusScoreGenerator (int LowestBonusDenomination) {
		this.LowestBonusDenomination = LowestBonusDenomination;
	}
	public int GenerateBonusScore(){
		// Unity's integer Random.Range leaves out its upper bound. With a denomination of 25,
		// ceil(75/25)=3 and 625/25=25, so the factor is 3 to 24 and the score is 75 to 600 in
		// steps of 25.
		return Random.Range ((int)Mathf.Ceil(MIN_SCORE_MULTIPLYIER / (float)LowestBonusDenomination), MAX_SCORE_MULTIPLYIER / LowestBonusDenomination) * LowestBonusDenomination;
	}
}
