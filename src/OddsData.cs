/*
 * Holds one odds entry per item identifier, along with two flying-sack values. Entries are added
 * or updated through setOddsForSymbol and read back through getOddForSymbol. The clone constructor
 * builds new entries, so the copy can change without touching the source.
 */
using System.Collections.Generic;
using System.Linq;

public class OddsData
{
    public enum SYMBOLS
    {
        NORMAL_1,
        NORMAL_2,
        NORMAL_3,
        NORMAL_4,
        NORMAL_5,
        NORMAL_6,
        NORMAL_7,
        NORMAL_8,
        SCATTER,
        BONUS,
        WILD,
        JACKPOT
    }

    /// <summary>
    /// Equals the twelve members of SYMBOLS. Nothing links the two, so both must change together.
    /// </summary>
    public static readonly int SYMBOLS_NUM = 12;

    private List<SymbolOddsData> _odds;
    public List<SymbolOddsData> odds { get { return _odds; } private set { _odds = value; } }

    private int _flyingSackOdds;
    public int flyingSackOdds    { get { return _flyingSackOdds; } private set { _flyingSackOdds = value; } }

    private int _minIntervalBetweenFlyingSacks;
    public int minIntervalBetweenFlyingSacks { get { return _minIntervalBetweenFlyingSacks; } private set { _minIntervalBetweenFlyingSacks = value; } }

    public OddsData()
    {
        this.odds = new List<SymbolOddsData>();
    }

    // Clone constructor
    public OddsData(OddsData source)
    {
        // Rebuilds each entry from its symbolType, probability and itemIdentifier, so changing a
        // copied entry's probability leaves the source entry alone.
        odds = source.odds.Select(t => new SymbolOddsData(t.symbolType, t.probability, t.itemIdentifier)).ToList();

        flyingSackOdds = source.flyingSackOdds;
        minIntervalBetweenFlyingSacks = source.minIntervalBetweenFlyingSacks;
    }

    public SymbolOddsData getOddForSymbol(string itemId)
    {
        // Returns the first entry with an equal identifier, or null when none matches.
        return odds.Find(delegate(SymbolOddsData symbolToFind) { return symbolToFind.itemIdentifier == itemId; });
    }

    public void setOddForSymbol(SYMBOLS symbolToSet, int odd)
    {
        // Uses the enum name as the identifier, so SYMBOLS.WILD is stored under "WILD".
        setOddsForSymbol(symbolToSet, symbolToSet.ToString(), odd);
    }

    public void setOddsForSymbol(SYMBOLS symbolType, string itemIdentifier, int probability)
    {
        // On a match only probability changes; the stored symbolType is kept.
        SymbolOddsData oddToUpdate = odds.Find(delegate(SymbolOddsData symbolToFind) { return symbolToFind.itemIdentifier == itemIdentifier; });
        if (oddToUpdate != null)
        {
            oddToUpdate.probability = probability;
        }
        else
        {
            SymbolOddsData symbolToAdd = new SymbolOddsData(symbolType, probability, itemIdentifier);
            odds.Add(symbolToAdd);
        }
    }

    public override string ToString()
    {
		return string.Format("[OddsData: odds={0}, flyingSackOdds={1}, minIntervalBetweenFlyingSacks={2}]", odds, flyingSackOdds, minIntervalBetweenFlyingSacks);
    }
}
