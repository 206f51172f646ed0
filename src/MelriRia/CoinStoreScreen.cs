using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace MelriRia{
public class PurchaseValidator
{
	public PurchaseValidator ()
	{
	}

	public static void validatePurchase(Player player, CoinPackData pack, string reciept, System.Action onValidPurchase, System.Action onInvalidPurchase)
	{
		Dictionary<string, string> report = Reporter.makeStandardReport (player);
		Dictionary<string, string> reportFields = new Dictionary<string, string>();
		reportFields.Add ("packID", pack.coinPackTag);
		reportFields.Add ("coins", pack.totalCoins.ToString());
		reportFields.Add ("dollars", pack.dollars.ToString());
		reportFields.Add ("reciept", reciept);
		ServerRequest req = ServerRequest.createRequest ();
		req.addFields (report);
		req.addFields (reportFields);
		req.sendRequest ("validatepurchase.php", delegate(WWW response) {
			Debug.Log("validatepurchase: " + response.text);
			JSONObject res = new JSONObject (response.text);
			if (res) {
				JSONObject validPurchase = res.GetField ("validpurchase");
				if (validPurchase) {
					if (validPurchase.b == true) {
						if (onValidPurchase != null) {
							onValidPurchase ();
						}
					} else {
						if (onInvalidPurchase != null) {
							onInvalidPurchase ();
						}
					}

				}
			}
		});
	}
}


[RequireComponent(typeof(Screen))]
public class CoinStoreScreen : MonoBehaviour {

	public delegate void OnStorePurchase(CoinPackData packData, string reciept);
	public OnStorePurchase onStorePurchase;
    public delegate void OnCoinStoreClosed();
	public OnCoinStoreClosed onCoinStoreClosed;
	public tk2dUIItem closeButton;
	public tk2dUIItem buyButton;
	public tk2dUIItem[] coinPackButtons;
    public List<CoinPackData> coinPacks;
    const string PRODUCTS_URL = "https://cdn.example/";

    string feature = string.Empty;
    string currentPackID;
	Screen screen;
    
	public static CoinStoreScreen Create (string resourceRequestTag, GameObject parent)
    {
        AnalyticsManager.sharedManager().logEvent("Opened Coin Store");
		GameObject prefab = ResourceManager.sharedManager.LoadPrefab("CoinStoreScreen", resourceRequestTag);
		GameObject go = (GameObject) GameObject.Instantiate (prefab);
		CoinStoreScreen coinStoreScreen = go.GetComponent<CoinStoreScreen> ();
		coinStoreScreen.coinPacks = AppEnvironment.instance.getCoinPacks ();
		go.transform.parent = parent.transform;
		return coinStoreScreen;
	}

    public static void ReportPurchase(Player player, CoinPackData pack, string reciept)
    {
        Dictionary<string, string> purchaseDetails = new Dictionary<string, string>();
        purchaseDetails.Add("packID", pack.coinPackTag);
        purchaseDetails.Add("coins", pack.totalCoins.ToString());
        purchaseDetails.Add("dollars", pack.dollars.ToString());

        AnalyticsManager.sharedManager().logEvent("Opened Coin Store");
        AnalyticsManager.sharedManager().logEvent("Purchase", purchaseDetails);

        purchaseDetails.Add("reciept", reciept);
        Dictionary<string, string> report = Reporter.makeStandardReportWithParameters(player, purchaseDetails);
        AnalyticsManager.sharedManager().reportEvent("PURCHASE", report);

        PurchaseValidator.validatePurchase(player, pack, reciept, delegate {
            AnalyticsManager.sharedManager().logEvent("valid purchase");

            if(!string.IsNullOrEmpty(GameConfig.data.APPSFLYER_DEV_KEY))
            {
                AppsFlyer.setCurrencyCode("USD");
                AppsFlyer.trackEvent("In-App-Purchase", pack.dollars.ToString());
            }
        }, delegate {
            AnalyticsManager.sharedManager().logEvent("invalid purchase");
        });
    }

	void Start(){
        buyButton.OnClickUIItem += this.onBuy;
		screen = this.GetComponent<Screen>();
		closeButton.OnClick += onClose;
		for (int i = 0; i < coinPacks.Count; i++) {
            tk2dUIItem button = coinPackButtons [i];
			CoinPackButton coinPackButton = button.GetComponent<CoinPackButton>();
			CoinPackData data = coinPacks[i];
			coinPackButton.setCoinPackID(data.coinPackTag);
			if(i == 0){
				currentPackID = data.coinPackTag;
				coinPackButton.setIsSelected(true);
			}
			string totalCoinsDisplay = Tools.getNumericFormatString(data.totalCoins);
			string priceDisplay ="$"+data.dollars.ToString();
			
			int coins = data.coins;
			int percentIncrease = Mathf.RoundToInt(((float)data.totalCoins - coins) / coins * 100.0f);
            string coinsDisplay = Tools.getNumericFormatString(coins);
            coinPackButton.setDisplay(coinsDisplay, 
                                      percentIncrease + "%",
                                      totalCoinsDisplay, 
                                      priceDisplay);
		
			button.OnClickUIItem += this.onSelect;
		}
    }
    
    void onItemPurchased(string purchasedItemID, string reciept)
    {
        var data = coinPacks.Find(delegate(CoinPackData a) {
            return a.coinPackTag == purchasedItemID;
        });
        
        Debug.Log(data);
        onStorePurchase(data, reciept);
    }
    
    void onItemPurchased(PurchasableItem purchasedItem, string reciept)
    {
        var data = coinPacks.Find(delegate(CoinPackData a) {
            return a.coinPackTag == purchasedItem.Id;
        });
		
		Debug.Log (data);
        onStorePurchase(data, reciept);
    }
	
	void onSelect(tk2dUIItem sender){
		foreach (tk2dUIItem button in coinPackButtons) {
			CoinPackButton coinPackButton = button.GetComponent<CoinPackButton>();
			coinPackButton.setIsSelected(false);
		}
		CoinPackButton selectedButton = sender.GetComponent<CoinPackButton>();
		selectedButton.setIsSelected(true);
		currentPackID = selectedButton.coinPackID;

	}
	
	void onBuy (tk2dUIItem sender){
		#if UNITY_IPHONE
		BillingManager bm = BillingManager.sharedManager();
		PurchasableItem item = bm.getItemByTag(currentPackID);
		bm.Buy(item, delegate(PurchasableItem purchasedItem, string reciept) {
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", this.feature));
            onItemPurchased(purchasedItem, reciept);
		});
		#else
		Router.sendMessage("inAppPurchaseWithID",currentPackID);
		#endif


        Dictionary<string, string> standardFields = new Dictionary<string,string>();
        standardFields.Add("packID", currentPackID);
        AnalyticsManager.sharedManager().logEvent("Buy Pressed", standardFields);
	}
	
	void onClose(){
		this.screen.Close ();
		onCoinStoreClosed ();
	}
}
}
