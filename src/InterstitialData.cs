public class InterstitialData
{
	public InterstitialData ()
	{
        // URLs start as empty strings, but placement is left null until assigned.
        ImageURL = string.Empty;
        AdURL = string.Empty;
	}
	
	string imageData;
	string adUrl;
	string extra_id;
	
	public string ImageURL
	{
		set{imageData = value;}
		get{return imageData;}
	}
	public string AdURL
	{
		set{adUrl = value;}
		get{return adUrl;}
	}
    public string placement
    {
        set{extra_id = value;}
        get{return extra_id;}
    }
}
