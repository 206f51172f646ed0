/// <summary>
/// Holds a symbol type with its integer probability and an item identifier string, all in public
/// mutable fields.
/// </summary>
public class SymbolOddsData
{
	public int probability;
	public OddsData.SYMBOLS symbolType;
	public string itemIdentifier;

	public SymbolOddsData (OddsData.SYMBOLS symbolType, int probability, string itemIdentifier)
	{
		this.symbolType = symbolType;
		this.probability = probability;
		this.itemIdentifier = itemIdentifier;
	}
}
