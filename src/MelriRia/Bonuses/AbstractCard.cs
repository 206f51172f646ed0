using System;
using UnityEngine;

namespace MelriRia.Bonuses {
	/// <summary>
	/// The Treasure Hunt card is the game card, displaying a TreasureData instead of a CardData.
	/// </summary>
	public class AbstractCard : AbstractGameCard, ICard {
		/// <summary>
		/// Displaying the card with its reward; subclasses animate it and then call onAnimationEnd.
		/// </summary>
		public virtual void Display(TreasureData treasureData, Sprite sprite, Action onAnimationEnd) {
		}
	}
}
