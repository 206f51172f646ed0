using UnityEngine;
using System;
namespace MelriRia {
    public class SpecialGiftService
    {
		bool hasSpecialGift;
		SpecialGift actualSpecialGift;

        public SpecialGiftService()
        {
			//  no gift by default
			hasSpecialGift = false;

			// An empty gift stands in so GetSpecialGift never returns null.
			actualSpecialGift = new SpecialGift(0, 0, string.Empty);
        }

        public void checkForSpecialGift(Player player, System.Action onResponseFromServer )
        {
			ServerRequest req = ServerRequest.createRequest ();
			req.addField ("deviceid", player.getDeviceId());
			
			req.sendRequest ("specialgift.php", (WWW www) => {
				
				Debug.Log("specialgift:" + www.text);
				
				JSONObject jsonObject = new JSONObject(www.text);
				
				// A reply that does not parse gives an object with no fields, which counts as no gift,
				// so the caller is still notified.
				if (jsonObject)
				{
					var specialGiftCoinsJson = jsonObject.GetField ("coinsgift");
					var specialGiftLevelJson = jsonObject.GetField ("levelsgift");
					var specialGiftTextJson = jsonObject.GetField ("gifttext");
					var hasSpecialGiftJson = jsonObject.GetField("isgift");
					
					// A missing isgift means no gift.
					if(hasSpecialGiftJson && hasSpecialGiftJson.b)
					{
						int specialGiftCoins = 0;
						int specialGiftLevel = 0;
						
						if (specialGiftCoinsJson) {
							// Values arrive as strings and are parsed as int; RoundToInt leaves
							// them unchanged.
							specialGiftCoins = Mathf.RoundToInt (int.Parse (specialGiftCoinsJson.str));
							
							Debug.Log (String.Format ("coins : {0}", specialGiftCoins));
						}

						if (specialGiftLevelJson) {
							specialGiftLevel = Mathf.RoundToInt (int.Parse (specialGiftLevelJson.str));

							Debug.Log (String.Format ("levels : {0}", specialGiftLevel));
						}

						// Throws if gifttext is missing.
						string specialGiftText = specialGiftTextJson.str;
						actualSpecialGift = new SpecialGift(specialGiftCoins, specialGiftLevel, specialGiftText);

						hasSpecialGift = true;
					}
					else
					{
						// no gift
						hasSpecialGift = false;
					}

					// invoke callback when configuration response from the server is processed.
					if(null != onResponseFromServer) {
						onResponseFromServer();
					}
				}
			});
        }

        public bool HasSpecialGift()
        {
			return hasSpecialGift;
        }

        public SpecialGift GetSpecialGift()
        {
			return actualSpecialGift;
        }
    }
}
