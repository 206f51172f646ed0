/*
 * Holds one tile's image URL, game URL, wide flag and app_id as plain properties over private
 * fields.
 */
using System;

namespace MelriRia
{
	public class MoreGamesTileData
	{
		public MoreGamesTileData ()
		{
			// Both URLs start empty; app_id stays null until set.
			ImageURL = GameURL = String.Empty;
			isWide = false;
		
		}		
		
		string imageUrl;
		string gameUrl;
		bool wide;
		string appId;
	
		
		public string ImageURL
		{
			set{imageUrl = value;}
			get{return imageUrl;}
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
            set{appId = value;}
            get{return appId;}
        }
	}
}
