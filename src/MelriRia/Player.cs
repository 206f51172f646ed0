/*
 * Wraps a GameData record as the player's account. The constructor loads the record, and the
 * getters read its fields back. Each add or set method changes one field and then saves the whole
 * record, so every change is stored before the call returns. levelUp converts score into levels
 * using the threshold from LevelComponent.
 */
using System;

namespace MelriRia
{
	public class Player : IPlayer
	{
		readonly GameData gameData;
		public Player ()
		{
			gameData = new GameData();
			gameData.load ();
		}
		public void addBalance(long change)
		{
			gameData.balance += change;
			gameData.save ();
		}
		
		public void addScore(long change)
		{
			gameData.score += change;
			gameData.save ();
		}
		
		public bool canBet(int bet)
		{
			// A bet equal to the whole balance is allowed.
			if( bet <= gameData.balance ) {
				return true;
			}

			return false;
		}

		public DateTime getNextCollectDate()
		{
			return gameData.nextCollectDate;
		}

		/// <summary>
		/// Reports only whether the jackpot key exists in the stored data, not what it holds.
		/// </summary>
		public bool hasJackpotSet() {			
			return gameData.hasKey (GameData.JACKPOT_ENTRY_TAG);
		}

		public void setNextCollectDate(DateTime nextCollectDate)
		{
			gameData.nextCollectDate = nextCollectDate;
			gameData.save ();
		}

		public long getBalance()
		{
			return gameData.balance;
		}

		public int getLevel()
		{
			return gameData.level;
		}

		public void addLevel(int levels)
		{
			gameData.level += levels;
			gameData.save ();
		}

		public int getLastBetIndex()
		{
			return gameData.lastBet;
		}
		
		public void setLastBetIndex(int lastBetIndex)
		{	
			gameData.lastBet = lastBetIndex;
			gameData.save ();
		}

		public long getScore()
		{
			return gameData.score;
		}		

		public long Jackpot
		{
			get { return gameData.jackpot;}
		}		

		public bool hasSeenBonus() {
			return gameData.hasSeenBonus;
		}

		public void setHasSeenBonus(bool hasSeenBonus) {
			gameData.hasSeenBonus = hasSeenBonus;
			gameData.save ();
		}

		public void levelUp() {
			double neededScore = LevelComponent.getLevelUpNeededScore (getLevel ());
			
			// Only one level is gained per call, even if the score covers several thresholds. For
			// example, with 1000 needed and a score of 2500, the score drops to 1500 and the level
			// rises by one; a further call is needed for the next level.
			if (neededScore <= getScore()) {
				// The leftover is stored as a long, as the score is kept.
				gameData.score = (long)Math.Max(0, (getScore () - neededScore));
				
				// The save inside addLevel also stores the reduced score written just above.
				addLevel (1);
			}	
		}

		public string getDeviceId() {
			return gameData.deviceId;
		}

	}
}
