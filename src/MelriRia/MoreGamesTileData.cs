using System;

namespace MelriRia
{
	public class MoreGamesTileData
	{
		public MoreGamesTileData ()
		{
			// Chained assignment sets GameURL first, then ImageURL to the same empty value; app_id
			// stays null until assigned.
			ImageURL = GameURL = String.Empty;
			isWide = false;
		
		}		
		
		string imageData;
		string gameUrl;
		bool wide;
		string extra_id;
	
		
		public string ImageURL
		{
			set{imageData = value;}
			get{return imageData;}
		}
		public string GameURL
		{
			set{gameUrl = value;}
			get{return gameUrl;}
		}
		public bool isWide
		{
			set{wide = value;}
			get{return wide;}
		}
        public string app_id
        {
            set{extra_id = value;}
            get{return extra_id;}
        }
	}
}
