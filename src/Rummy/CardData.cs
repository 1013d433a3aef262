using System;
using System.Collections.Generic;

namespace Rummy
{
    /// <summary>
    /// Card ranks in playing order. The hand rules count on these values: Two is 0, each rank
    /// is one more than the one below, King is 11, Ace 12 and the printed Joker comes after.
    /// </summary>
    public enum Rank
    {
        Two, Three, Four, Five, Six, Seven, Eight, Nine, Ten, Jack, Queen, King, Ace, Joker
    }

    /// <summary>
    /// Card suits; a printed joker carries the Joker suit.
    /// </summary>
    public enum Suit
    {
        Club, Diamond, Heart, Spade, Joker
    }

    /// <summary>
    /// The face of one card in the hand.
    /// </summary>
    [Serializable]
    public class CardData
    {
        public Rank rank;
        public Suit suit;

        /// <summary>
        /// The card as the server names it: suit * 13 + rank for the four suits, and 52 for a
        /// printed joker. Cards of the same face from different decks get the same index.
        /// </summary>
        public ServerCardObject GetServerCardObject()
        {
            ServerCardObject serverCard = new ServerCardObject();
            serverCard.cardIndex = (rank == Rank.Joker || suit == Suit.Joker) ? 52 : (int)suit * 13 + (int)rank;
            return serverCard;
        }
    }

    /// <summary>
    /// A card as exchanged with the server.
    /// </summary>
    [Serializable]
    public class ServerCardObject
    {
        public int cardIndex;

        public bool IsSame(ServerCardObject serverCard)
        {
            return serverCard != null && serverCard.cardIndex == cardIndex;
        }
    }

    /// <summary>
    /// The outcome of checking the local hand against the server's hand.
    /// </summary>
    public class CardComparisonResult
    {
        public List<Card> additionalCards;
        public List<ServerCardObject> missingCards;
        public bool isAllCardValid;
    }

    /// <summary>
    /// The grouping of a hand as stored on the server.
    /// </summary>
    [Serializable]
    public class CardGroupingData
    {
        /// <summary>
        /// One card of the hand and the group it sits in.
        /// </summary>
        [Serializable]
        public class CardGroup
        {
            public int cardID;
            public int groupID;
        }
    }
}
