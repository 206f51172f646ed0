/*
 * A reel symbol. Reset restores a 1x1 size and measures the sprite's untrimmed cell size, which
 * getGraphicsNodeBounds scales by the current dimensions. The two static pickers choose symbols by
 * weighted odds. One draws from the height configuration's list, filtered by reel and maximum
 * height. The other draws from an explicit odds list, or, without one, from a fixed index range
 * retried until the symbol fits maxSize. setSymbol stores the index, a random sprite name from the
 * list and the matching dimensions.
 */
using UnityEngine;
using System.Collections.Generic;

public class Symbol: MonoBehaviour {
	public tk2dSprite sprite;
	[HideInInspector]
	public tk2dSprite graphicsNode;
	public int height;
	public int width;
	int m_SymbolIndex;
	public int symbolIndex { get { return m_SymbolIndex; } private set { m_SymbolIndex = value;} }

	[HideInInspector]
	public float symbol1x1Width = 0f;
	[HideInInspector]
	public float symbol1x1Height = 0f;

	MelriRia.SymbolDimensions m_Dimensions;
	public MelriRia.SymbolDimensions dimensions {
		get { return m_Dimensions; }
		private set { m_Dimensions = value;}
	}

	// Use this for initialization
	void Start () {
		Reset ();
	}

	public void Reset() {
		height = 1;
		width = 1;
		
		// Needs sprite assigned. These cell sizes are what getGraphicsNodeBounds multiplies.
		symbol1x1Width  = sprite.GetUntrimmedBounds ().size.x;
		symbol1x1Height = sprite.GetUntrimmedBounds ().size.y;
		
		graphicsNode = sprite;
		
		sprite.gameObject.SetActive (true);
	}
	
	// Update is called once per frame
	void Update () {

	}

	public static MelriRia.SymbolDimensions getRandomSymbolWithMaxHeight(int reelNumber, int maxHeight, MelriRia.HeightConfiguration heightConfigurations) {	
		
		// Obtain symbol dimension list
		var symbolDimensionList = heightConfigurations.getFullSymbolDimensionList();
		
		/**************************/
		/** Fix symbols max height on reel metric. */
		symbolDimensionList.RemoveAll (a => maxHeight < a.height);
		
		/** Fix symbols reels appearance. */
		symbolDimensionList.RemoveAll(a=> a.isLimitedToSpecificReels && !a.specificReelsList.Contains(reelNumber));

	
		/***************************/
		/** Calculate symbols probability. */
		int totalOddsCount = 0;
		foreach (var symbolDimension in symbolDimensionList) {
			totalOddsCount += symbolDimension.odds;
		}
		
		// The integer Range excludes its maximum, so random runs from 0 to total-1. With odds 3
		// and 1, values 0–2 pick the first entry and 3 picks the second.
		int random = Random.Range (0, totalOddsCount);
		int sum = 0;
		MelriRia.SymbolDimensions resultSymbolDimensions = null;
		for(int j = 0 ; j < symbolDimensionList.Count ; ++j) {
			sum += symbolDimensionList[j].odds;
			if(random < sum) {
				resultSymbolDimensions = symbolDimensionList[j];
				break;
			}
		}

		// Null when the filters leave no symbol or every odds value is zero.
		return resultSymbolDimensions;
	}
	
	public static int getRandomSymbolWithMaxSize(bool hasJackpot, MelriRia.MachineType machineType, int maxSize, List<int> symbolOdds=null, MelriRia.HeightConfiguration heightConfiguration=null)
	{
		int index = 0;
		
		// Determine symbol probabilities.
		if(null != symbolOdds && symbolOdds.Count > 0)
		{
			// Count sum of odds.
			int totalOddsCount = 0;
			for(int i=0; i<symbolOdds.Count; ++i)
			{
				totalOddsCount += symbolOdds[i];
			}
			
			// Select symbol from random number with probabilities.
			int random = Random.Range(0, totalOddsCount);
			
			int sum = 0;
			// Same weighted walk as above. If every entry is zero, index stays 0.
			for(int i=0; i<symbolOdds.Count; ++i)
			{
				sum += symbolOdds[i];
				if(random < sum)
				{
					index = i;
					break;
				}
			}
		}
		else
		{	
			// heightConfiguration must be non-null on this path. The loop retries until the picked
			// symbol's size fits maxSize.
			int[] symbolHeightsArray = heightConfiguration.getSizesInArray();
			
			// Select symbol depend on game play.
			do
			{
				if(hasJackpot)
				{
					// Exclusive upper bound: 0–10 with a jackpot, 0–9 without.
					index = Random.Range(0, 11);
				}
				else
				{
					index = Random.Range(0, 10);
				}

				if(MelriRia.MachineType.CLASSIC == machineType )
				{
					// Classic machines replace the pick with 0–3.
					index = Random.Range(0, 4);
				}
			} while(maxSize < symbolHeightsArray[index]);	
		}
		
		return index;
	}
	
	public Vector3 getGraphicsNodePosition() {
		return graphicsNode.transform.position;
	}
	
	public Vector3 getGraphicsNodeBounds() {
		// A symbol one wide and two tall with 100x80 cells gives 100x160.
		return new Vector3(symbol1x1Width * dimensions.width, symbol1x1Height * dimensions.height);
	}

	public Vector3 getSymbolPosition() {
		return sprite.transform.position;
	}

	public Vector3 getSymbolBounds() {
		return new Vector3(symbol1x1Width, symbol1x1Height);
	}


	public void setSymbol(MelriRia.SymbolDimensions dimension) {
		dimensions = dimension;
	}

	public void setSymbol(int symbolIndex, List<string> symbolSpriteNames, MelriRia.HeightConfiguration heightConfiguration)
	{
		this.symbolIndex = symbolIndex;
		
		int spriteIndex = Random.Range (0, symbolSpriteNames.Count);
		
		string spriteName = symbolSpriteNames [spriteIndex];
		
		// The index is cast to OddsData.SYMBOLS and its name is used as the item id, so indices
		// must correspond to that enum's values.
		dimensions = heightConfiguration.getSymbolDimensionByItemId (((OddsData.SYMBOLS)symbolIndex).ToString ());
		
		sprite.SetSprite (spriteName);
	}
}
