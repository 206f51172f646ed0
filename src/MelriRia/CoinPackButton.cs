using UnityEngine;

namespace MelriRia {
	/// <summary>
	/// A coin pack tile of the coin store: keeps the pack id, shows the pack's figures and a
	/// highlight while selected.
	/// </summary>
	public class CoinPackButton : MonoBehaviour {
		public tk2dTextMesh coinsText;
		public tk2dTextMesh bonusPercentText;
		public tk2dTextMesh totalCoinsText;
		public tk2dTextMesh priceText;
		public GameObject selectedHighlight;

		public string coinPackID { get; private set; }

		public void setCoinPackID(string coinPackID) {
			this.coinPackID = coinPackID;
		}

		public void setIsSelected(bool isSelected) {
			selectedHighlight.SetActive(isSelected);
		}

		public void setDisplay(string coins, string bonusPercent, string totalCoins, string price) {
			coinsText.text = coins;
			bonusPercentText.text = bonusPercent;
			totalCoinsText.text = totalCoins;
			priceText.text = price;
		}
	}
}
