/// <summary>
/// Holds an interstitial's image URL, ad URL and placement name; the constructor empties both URLs,
/// while placement stays null until set.
/// </summary>
public class InterstitialData
{
	public InterstitialData ()
	{
        ImageURL = string.Empty;
        AdURL = string.Empty;
	}
	
	string imageUrl;
	string adUrl;
	string placementName;
	
	public string ImageURL
	{
		set{imageUrl = value;}
		get{return imageUrl;}
	}
	public string AdURL
	{
		set{adUrl = value;}
		get{return adUrl;}
	}
    public string placement
    {
        set{placementName = value;}
        get{return placementName;}
    }
}
