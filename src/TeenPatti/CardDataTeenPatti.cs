namespace TeenPatti
{
    /// <summary>
    /// One Teen Patti card: its number and its colour (suit).
    /// </summary>
    [System.Serializable]
    public class CardDataTeenPatti
    {
        public CardNumberTeenPatti cardNumber;
        public CardColor cardColor;
    }

    /// <summary>
    /// Card numbers in rank order with consecutive values (TWO = 2 .. ACE = 14), so subtracting two
    /// numbers gives their distance and ACE ranks highest.
    /// </summary>
    public enum CardNumberTeenPatti
    {
        TWO = 2,
        THREE,
        FOUR,
        FIVE,
        SIX,
        SEVEN,
        EIGHT,
        NINE,
        TEN,
        JACK,
        QUEEN,
        KING,
        ACE
    }

    public enum CardColor
    {
        CLUB,
        DIAMOND,
        HEART,
        SPADE
    }
}
