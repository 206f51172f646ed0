namespace MelriRia.Bonuses
{
    /// <summary>
    /// A class containing information about the card.
    /// </summary>
    public class CardData
    {
        private CardType cardType;
        private int amount;

        /// <summary>
        /// The amount comes before the type. Both are fixed after construction because their
        /// setters are private.
        /// </summary>
        public CardData(int winAmount,CardType type)
        {
            this.type = type;
            // There is no range check, so zero or negative amounts are stored as given.
            this.winAmount = winAmount;
        }

        /// <summary>
        /// The type of the card (whether the card contains any reward).
        /// </summary>
        public CardType type {
            get {
                return this.cardType;
            }
            private set {
                this.cardType = value;
            }
        }

        /// <summary>
        /// Win amount associated with the card.
        /// </summary>
        public int winAmount {
            get {
                return this.amount;
            }
            private set {
                this.amount = value;
            }
        }
    }
}
