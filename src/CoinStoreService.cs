/*
 * Holds the coin store's pack list and sale image URL, starting from built-in defaults and
 * updating them from a server response. LoadDailySale sends the device and app ids, changes coin
 * counts in place on the existing pack objects, and then invokes the completion callback.
 */
using System;
using System.Collections.Generic;
using MelriRia;

public class CoinStoreService
{
    public delegate void OnCompletion();

    public List<CoinPackData> coinPacks { get; private set; }
    public string salePromoImageURL { get; private set; }

    /**
     * Construct coin store with default values
     */
    public CoinStoreService()
    {
        // Order matters here: server entry coinpackN updates the pack at index N-1, so the first
        // pack added here is coinpack1.
        this.coinPacks = new List<CoinPackData>();

        this.coinPacks.Add(new CoinPackData(String.Format("com.lanvirel.{0}.coinpack1", GameConfig.data.APP_ID), 99.99, 500000, 3500000));
        this.coinPacks.Add(new CoinPackData(String.Format("com.lanvirel.{0}.coinpack2", GameConfig.data.APP_ID), 49.99, 250000, 1250000));
        this.coinPacks.Add(new CoinPackData(String.Format("com.lanvirel.{0}.coinpack3", GameConfig.data.APP_ID), 19.99, 100000, 400000));
        this.coinPacks.Add(new CoinPackData(String.Format("com.lanvirel.{0}.coinpack4", GameConfig.data.APP_ID), 9.99, 50000, 150000));
        this.coinPacks.Add(new CoinPackData(String.Format("com.lanvirel.{0}.coinpack5", GameConfig.data.APP_ID), 4.99, 25000, 50000));
        this.coinPacks.Add(new CoinPackData(String.Format("com.lanvirel.{0}.coinpack6", GameConfig.data.APP_ID), 0.99, 5000, 5000));
        
        // Stays null until a response carries saleImage.
        this.salePromoImageURL = null;
    }

    /**
     * Load the daily sale server request.
     * 
     * @param OnCompletion completion
     */
    public void LoadDailySale(Player player, OnCompletion onCompletion)
    {
		var sr = ServerRequest.createRequest ();
		sr.addField ("deviceId", player.getDeviceId ());
        sr.addField ("appid", GameConfig.data.APP_ID);

		sr.sendRequest ("getcoinstore.php", (www) => {
			UnityEngine.Debug.Log ("getcoinstore:" + www.text);
			var jo = new JSONObject (www.text);
			if(jo) {
				var saleImage = jo.GetField ("saleImage");
				if(saleImage) {
					this.salePromoImageURL = saleImage.str;
				}
                
                var coinPacksJson = jo.GetField ("coinpacks");
				if (coinPacksJson)
                {
                    // Only keys coinpack1 up to the list's count are read. Extra server entries
                    // are ignored, and a missing entry leaves that pack's defaults.
                    for(int i = 1; i <= this.coinPacks.Count; i++)
                    {
                        var coinPackJson = coinPacksJson.GetField("coinpack" + i);
                        if (coinPackJson)
                        {
                            var coins = coinPackJson.GetField("coins");
                            var freeCoins = coinPackJson.GetField("freecoins");
                            if (coins)
                            {
                                // A pack changes only when both coins and freecoins are present,
                                // so a partial entry never leaves the pair half updated. Values
                                // are rounded to the nearest int, so 49999.7 becomes 50000.
                                if (freeCoins)
                                {
                                    this.coinPacks[i - 1].coins = UnityEngine.Mathf.RoundToInt(coins.n);
                                    this.coinPacks[i - 1].freeCoins = UnityEngine.Mathf.RoundToInt(freeCoins.n);
                                }
                            }
                        }
                    }
                    
                    // Runs only when the response yields a JSON object with a coinpacks field;
                    // otherwise the callback is never invoked.
                    onCompletion();
				}
			}
		});
	}
}
