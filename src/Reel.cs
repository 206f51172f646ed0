/*
 * Unity component for one reel column. At Start it records its layout from the visible result
 * symbols, then loads result item ids onto those symbols and copies them into the spinning strip,
 * offset by one index. It builds merged sprites for symbols taller than one row, including ones
 * continued from a wider symbol on the previous reel, and keeps result graphics apart from the
 * others that resetStrip throws away. setMachineSettings and setSymbolsPool have to be called
 * before loading results or resetting the strip.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia;


public class Reel : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Copy of the last result symbol's position at Start; getViewportBounds anchors the bottom of
    /// the reel here.
    /// </summary>
    [HideInInspector]
    public Vector3 positionToAdd;


    /// <summary>
    /// Reel position at Start; resetPositions and resetStrip move the reel back to it.
    /// </summary>
    Vector3 initialPosition;
    Vector3 firstSymbolPosition;

    [HideInInspector]
    public float xDistanceBetweenSymbols ;
    [HideInInspector]
    public float yDistanceBetweenSymbols;

    public int reelNumber;
    /// <summary>
    /// Used by getNumberOfPopulatedSymbols: 12 + 5 × (reelNumber − 1), so reel 1 gets 12 and reel 3
    /// gets 22.
    /// </summary>
    public int populatedSymbolsStep = 5;
    public int numOfPopulatedSymbols = 12;
    public List<Symbol> symbolList = new List<Symbol>();
    [HideInInspector]
    public List<Symbol> stripList = new List<Symbol>();
    [HideInInspector]
    public List<GameObject> tallSymbols = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> resultTallSymbols = new List<GameObject>();

    MachineSettings machineSettings;

    SymbolsPool symbolsPool;

    /// <summary>
    /// Needs at least one result symbol, and two when no y spacing was preset.
    /// </summary>
    void Start()
    {
        int lastIndex = symbolList.Count - 1;
        positionToAdd = new Vector3(symbolList[lastIndex].transform.position.x, symbolList[lastIndex].transform.position.y, symbolList[lastIndex].transform.position.z);

        initialPosition = this.transform.position;
        firstSymbolPosition = symbolList[0].gameObject.transform.position;

        xDistanceBetweenSymbols = symbolList[0].sprite.GetUntrimmedBounds().size.x;
        if (yDistanceBetweenSymbols == 0)
        {
            yDistanceBetweenSymbols = symbolList[0].transform.position.y - symbolList[1].transform.position.y;
        }

    }

    public int getNumberOfPopulatedSymbols()
    {
        return numOfPopulatedSymbols + populatedSymbolsStep * (reelNumber - 1);
    }
   
    public void setMachineSettings(MachineSettings machineSettings)
    {
        this.machineSettings = machineSettings;
    }

    public void setSymbolsPool(SymbolsPool pool)
    {
        symbolsPool = pool;
    }

    /// <summary>
    /// Snaps the reel back and lays the result symbols downward from the first one at
    /// yDistanceBetweenSymbols steps. Result tall graphics are children of this reel, so adding the
    /// drift back keeps them at their world position.
    /// </summary>
    public void resetPositions()
	{				
        Vector3 deltaPosition = this.transform.position - initialPosition;
        this.transform.position = initialPosition;
        for (int i = 0; i < symbolList.Count; i++)
        {
            symbolList[i].gameObject.transform.position = new Vector3(firstSymbolPosition.x, firstSymbolPosition.y - i * yDistanceBetweenSymbols, firstSymbolPosition.z);
        }
        foreach(GameObject tallSymbol in resultTallSymbols)
        {
            tallSymbol.transform.position += deltaPosition;
        }
	}

    /// <summary>
    /// Height is one symbol height per row, starting half a symbol below the last symbol's centre:
    /// height 2 with 3 rows and an anchor y of 0 gives a box from −1 to 5 with its middle at 2.
    /// </summary>
    public Bounds getViewportBounds()
    {
        float height = getSymbolHeight() * symbolList.Count;
        float width = getSymbolWidth();
        Vector3 corner = this.positionToAdd - new Vector3(0, getSymbolHeight() * 0.5f);
        Vector3 middle = corner + new Vector3(0, height * 0.5f);

        return new Bounds(middle, new Vector3(width, height));
    }

	public float getSymbolWidth()
	{
        return xDistanceBetweenSymbols;
	}

	public float getSymbolHeight()
	{
        return yDistanceBetweenSymbols;
	}

	/// <summary>
	/// Needs at least as many result ids as rows. Each row's id is mapped to its dimensions and
	/// sprites; then off-screen result tall graphics are removed and tall graphics are rebuilt
	/// against the previous reel.
	/// </summary>
	public void loadResultSymbols(string[] result, Reel previousReel)
	{
		for (int i = 0; i < symbolList.Count; ++i)
		{
            string itemId = result[i];
            SymbolDimensions dimension = machineSettings.HEIGHT_CONFIGURATION.getSymbolDimensionByItemId(itemId);
            List<string> spriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(dimension.symbolIdentifier);
            symbolList[i].setSymbol((int)dimension.symbolIdentifier, spriteNames, machineSettings.HEIGHT_CONFIGURATION);
            symbolList[i].setSymbol(dimension);

            // When stripList lacks that index, the exception is swallowed and only the strip copy
            // is skipped.
            try
            {
                stripList[i + 1] = symbolList[i];
            }
            catch{}
		}
        removeResultTallSymbol();
        placeTallSymbols(previousReel);
	}

    /// <summary>
    /// Picks one of the tall sprite names at random; returns null when the list is null or empty.
    /// </summary>
    string getTallSymbolSpriteName(int symbolIndex)
    {
        List<string> possibleTallSymbolList = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetTallSymbolSpriteNames((OddsData.SYMBOLS)symbolIndex);
        if (null != possibleTallSymbolList)
        {
            if (0 < possibleTallSymbolList.Count)
            {
                int rndSymbol = UnityEngine.Random.Range(0, possibleTallSymbolList.Count);
                return possibleTallSymbolList[rndSymbol];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null for index 0 and below, and for indexes past the strip.
    /// </summary>
    Symbol getSymbolAtIndex(int index)
    {
        if (0 < index)
        {
            if (index < stripList.Count)
            {
                return stripList[index];
            }
        }
        return null;
    }

    /// <summary>
    /// For each result symbol taller than one row, adds a tall sprite moved down by half the extra
    /// rows and 0.1 back in z, then skips the rows it covers. For example, height 3 with spacing 2
    /// moves it 2 down and skips two rows.
    /// </summary>
    public void setTallOnStart()
    {
        float distanceYBetweenSymbols = 0;
        if (1 < symbolList.Count)
        {
                distanceYBetweenSymbols = symbolList[0].transform.position.y - symbolList[1].transform.position.y;
        }
        for (int i = 0; i < symbolList.Count; ++i)
        {
            SymbolDimensions dim = machineSettings.HEIGHT_CONFIGURATION.getSymbolDimensionByItemId(symbolList[i].dimensions.itemIdentifier);
            int height = 1;

            if (null != dim)
            {
                height = dim.height;
            }
			if (1 < height)
			{
                GameObject tallSymbol = new GameObject();
                string spriteName = getTallSymbolSpriteName(symbolList[i].symbolIndex);
                tk2dSprite.AddComponent(tallSymbol, symbolList[0].sprite.Collection, symbolList[0].sprite.GetSpriteIdByName(spriteName));

                tallSymbol.transform.position = symbolList[i].sprite.transform.position - new Vector3(0.0f, distanceYBetweenSymbols * (float)(height - 1) / 2.0f, 0.1f);

                i += height - 1;
                tallSymbol.transform.tag = "tallResultSymbol";
                resultTallSymbols.Add(tallSymbol);
                tallSymbol.transform.parent = this.gameObject.transform;

			}
		}
    }

    void resetSymbols()
    {
        foreach (Symbol symbol in stripList)
        {
            symbol.Reset();
        }
    }
    
    /// <summary>
    /// Kept between iterations and calls: the number of strip symbols still to be hidden under the
    /// current graphic.
    /// </summary>
    int overlapLeftSymbols = 0;

    /// <summary>
    /// Adjust tall graphic position, fix non result symbols scale.
    /// </summary>
    public void placeTallSymbols(Reel previousReel)
	{
        resetSymbols();
        int numberOfRows = symbolList.Count;
        tk2dSpriteCollectionData spriteCollection = symbolList[0].sprite.Collection;
        tk2dSprite graphicsNode = null;
        // Walks from index Count − 1 − rows down to 1, so index 0 and the top rows are left alone.
        for (int symbolIndex = stripList.Count - 1 - numberOfRows; symbolIndex >= 1; --symbolIndex) 
        {
            Symbol symbol = stripList[symbolIndex];
			SymbolDimensions symbolDimensions = symbol.dimensions;
			
			int symbolHeight = 1;
            int symbolWidth = 1;
			
			if (null != symbolDimensions)
			{
				symbolHeight = symbolDimensions.height;
                symbolWidth = symbolDimensions.width;
			}

            //Handling Horizontal combo
            if (null != previousReel)
            {
                // If the previous reel's symbol at the same index is wider than one column, this
                // one inherits its graphic with one less width and is hidden.
                Symbol previousSymbol = previousReel.getSymbolAtIndex(symbolIndex);
                if (null != previousSymbol && 1 < previousSymbol.width)
                {
                    symbolWidth = previousSymbol.width - 1;
                    graphicsNode = previousSymbol.graphicsNode;
                    overlapLeftSymbols = 1;
                }
            }

            bool doesThisSymbolHasHeight = (1 < symbolHeight);
			// A new graphic starts only when no overlap is pending and the symbol's recorded
			// height differs from its configured height.
			bool startsNewGraphic = ((overlapLeftSymbols == 0) && (symbol.height != symbolHeight));
			
			if (startsNewGraphic)
			{
				if (doesThisSymbolHasHeight)
				{	
		            overlapLeftSymbols = symbolHeight;

                    GameObject graphicsObject = new GameObject("GeneratedSymbolGraphic");
                    // Centres the graphic over all covered cells: spacing 1.5 at height 3 gives
                    // 1.5 up, and spacing 2 at width 2 gives 1 across.
                    float heightOffset = yDistanceBetweenSymbols * (symbolHeight - 1) / 2.0f;
                    float widthOffset = xDistanceBetweenSymbols * (symbolWidth - 1) / 2.0f;
                    float zOffset = -0.1f;

                    string tallSpriteName = getTallSymbolSpriteName(symbol.symbolIndex);
                    if(tallSpriteName == null)
                    {
                        // Falls back to a sprite named after the item id when there is no tall
                        // sprite name.
                        tallSpriteName = symbolDimensions.itemIdentifier; 
                    }

                    graphicsNode = tk2dSprite.AddComponent(graphicsObject, spriteCollection, symbol.sprite.GetSpriteIdByName(tallSpriteName));
	                graphicsObject.transform.position = symbol.sprite.transform.position + new Vector3(widthOffset, heightOffset, zOffset);

                    // The graphic belongs to the result when its top covered index fits in the
                    // rows: height 3 at index 5 gives 3, which is within 3 rows.
                    bool isInResult = (symbolIndex - symbolHeight + 1) <= symbolList.Count;
                    if (isInResult)
                    {
                        graphicsObject.transform.tag = "tallResultSymbol";
                        resultTallSymbols.Add(graphicsObject);
                    }
                    else
                    {
                        graphicsObject.transform.tag = "tallSymbol";
                        tallSymbols.Add(graphicsObject);
                    }
		            graphicsObject.transform.parent = this.gameObject.transform;
				}
			}

            // Hides this symbol and the next height − 1 visited ones, pointing them at the shared
            // graphic.
            if (0 < overlapLeftSymbols)
            {
                overlapLeftSymbols--;
                symbol.sprite.gameObject.SetActive(false);
                symbol.graphicsNode = graphicsNode;
                symbol.height = symbolHeight;
                symbol.width = symbolWidth;
            }
		}
	}

    /// <summary>
    /// Destroys a result graphic once y + spacing × rows drops below 0: spacing 2, 3 rows and y −7
    /// gives −1 and it is destroyed, while y −5 gives 1 and it is kept.
    /// </summary>
    public void removeResultTallSymbol()
    {
        List<GameObject> unDeletedTallSymbols = new List<GameObject>();
        foreach(GameObject tallSymbol in resultTallSymbols)
        {
            if( tallSymbol.transform.position.y + yDistanceBetweenSymbols * symbolList.Count < 0)
            {
                Destroy(tallSymbol);  
            }
            else
            {
                unDeletedTallSymbols.Add(tallSymbol);
            }
        }
        resultTallSymbols = unDeletedTallSymbols;
    }

    public void removeTallNonResult()
    {
        foreach(GameObject tallSymbol in tallSymbols)
        {
            Destroy(tallSymbol);
        }
        tallSymbols.Clear();
    }
    /// <summary>
    /// Call when reel finish his spin animation, remove all symbols that are not the result symbol
    /// </summary>
    public void resetStrip()
    {
		Transform[] transforms = this.gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform t in transforms)
		{			
            if ( null == t.tag || t.tag.Substring(0, 4) != "tall")
            {
                Symbol symbol = (Symbol)t.gameObject.GetComponent(typeof(Symbol));
                if (null != symbol && symbol.tag != "resultSymbol")
                {
                    symbolsPool.DestroySymbol(t.gameObject);
                }
            }
		}
        stripList.Clear();
        this.transform.position = initialPosition;
        removeTallNonResult();
    }

    /// <summary>
    /// Pools non-result symbols whose y is below 0 or above the first result symbol.
    /// </summary>
    public void removeSymbolsBelowFinal()
    {
        Transform[] transforms = this.gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform t in transforms)
        {
            Symbol symbol = (Symbol)t.gameObject.GetComponent(typeof(Symbol));
            if (null != symbol && symbol.tag != "resultSymbol")
            {
                if (t.position.y < 0 || t.position.y > symbolList[0].transform.position.y)
                {
                    symbolsPool.DestroySymbol(t.gameObject);
                }
            }
        }
    }
	// Update is called once per frame
	void Update ()
	{
	}
}
