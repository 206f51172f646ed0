/*
 * Pairs a cookie type with its win amount; both are set only in the constructor.
 */
namespace MelriRia.Bonuses
{
    public class CookieData
    {
        public CookieData(int winAmount, CookieType type)
        {
            this.type = type;
            this.winAmount = winAmount;
        }

        public CookieType type { get; private set; }
        public int winAmount { get; private set; }
    }
}
