using System;
using UnityEngine;

namespace MelriRia.Bonuses {
	/// <summary>
	/// A Treasure Hunt card as the game drives it.
	/// </summary>
	public interface ICard {
		EventHandler onCardTouch { get; set; }
		void displayReset(Action onAnimationEnd);
		void Display(TreasureData treasureData, Sprite sprite, Action onAnimationEnd);
		void Disable();
		void Enable();
		void Reset();
	}
}
