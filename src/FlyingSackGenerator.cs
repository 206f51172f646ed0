/*
 * Returns 0 while numberOfSpinsFromLastSack is below minIntervalBetweenSacks; otherwise a
 * 1-in-(probability+1) draw pays a uniform amount from minWinAmount to maxWinAmount inclusive.
 */
using System;

public class FlyingSackGenerator 
{
	private Random random;
	
	public FlyingSackGenerator ()
	{
		random = new Random();
	}
	
	public int GenerateSackWin (FlyingSackData odds, int numberOfSpinsFromLastSack)
	{
		int win = 0;
		if (odds.minIntervalBetweenSacks <= numberOfSpinsFromLastSack)
		{
			int randomSackValue = random.Next(0, odds.probability + 1);
			if (randomSackValue == 0)
			{
				win = random.Next(odds.minWinAmount, odds.maxWinAmount + 1);
			}
		}
		
		return win;
	}
}
