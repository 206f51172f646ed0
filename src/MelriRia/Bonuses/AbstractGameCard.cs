namespace MelriRia.Bonuses
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Interface between the Treasure Hunt minigame and the card.
    /// Abstraction of the card should enable using different type of cards, provided that they use follow provides means of communication between card and 
    /// remaining game logic.
    /// </summary>
    public class AbstractGameCard : MonoBehaviour
    {
        #region private fields
        /// <summary>
        /// Event raised when a player presses a card.
        /// </summary>
        private EventHandler onCardClickEvent;

        /// <summary>
        /// Reward sprites, which may appear on the card
        /// </summary>
        private List<Sprite> spritesList;

        /// <summary>
        /// Determines, whether the player already revealed the card.
        /// </summary>
        private bool revealed = false; 
        #endregion

        #region public properties

        /// <summary>
        /// Event raised when the players touched the card.
        /// </summary>
        public EventHandler onCardTouch
        {
            // Null until a handler is attached, so check for null before invoking it.
            get { return this.onCardClickEvent; }
            // Assigning replaces every handler already attached; use += to add one, which reads,
            // combines and writes back through this property.
            set { this.onCardClickEvent = value; }
        }

        /// <summary>
        /// Reward images, which may appear on the card.
        /// </summary>
        public List<Sprite> sprites
        {
            // Returns the card's own list, not a copy, so changes made by a caller show on the
            // card. It stays null until assigned.
            get { return spritesList; }
            set { spritesList = value; }
        }

        /// <summary>
        /// Determines, whether the player already revealed the card.
        /// </summary>
        public bool wasRevealed
        {
            // Every new card starts as not revealed.
            get { return revealed; }
            // Any caller can set this, and the base Reset does not clear it.
            set { revealed = value; }
        }
        #endregion


        #region virtual methods



        /// <summary>
        /// Synthetical method, which should gather all calls conencted with the card was touched by the player.
        /// </summary>
        public virtual void OnCardClick()
        {
        }

        /// <summary>
        /// Displaying the last, reset state of the card (used after the raund end).
        /// </summary>
        /// <param name="onAnimationEnd">Action, which should be performed after the animation</param>
        public virtual void displayReset(Action onAnimationEnd)
        {
        }

        /// <summary>
        /// Displaying the card with some reward.
        /// </summary>
        /// <param name="cardData">Card data containing information about the card (amount of reward).</param>
        /// <param name="sprite">Reward image.</param>
        /// <param name="onAnimationEnd">Action, which should be performed after the animation</param>
        public virtual void Display(CardData cardData, UnityEngine.Sprite sprite, System.Action onAnimationEnd)
        {
        }

        /// <summary>
        /// Disabling the card, so that the player can't access it.
        /// </summary>
        public virtual void Disable()
        {
        }

        /// <summary>
        /// Enabling the card, so that the player can access it.
        /// </summary>
        public virtual void Enable()
        {
        }

        /// <summary>
        /// Resetting the card to the default state.
        /// </summary>
        public virtual void Reset()
        {
        }
        #endregion
    }
}
