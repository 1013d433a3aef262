/*
 * Static extension helpers for a rummy client, grouped into card handling, Unity UI and texture
 * work, and string, time, URL and version formatting. Cards are ordered by rank, split into groups
 * and scored, and the local hand is checked against a server card list. Groups are linked only
 * through the group id stored on each Card. MakeDefaultGroup and GetAllGroups write that id with
 * SetGroupId. ExtractGroups, GetGroupsById, GetGroupIdAt and SwapGroupOrder read it back.
 * GetGroupCount and MakeGroup convert between nested groups and a flat list plus per-group counts.
 * CompareCards and AssignGroupIDs remove entries from list arguments owned by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rummy
{
    /// <summary>
    /// Holds no fields, so every method's result depends only on its arguments and on the Unity or
    /// system state it reads directly, such as Screen, Application or DateTime.Now.
    /// </summary>
    public static class UtilityScript
    {
        /// <summary>
        /// Returns a new list ordered by rank; the input list is not reordered. It counts the
        /// missing ranks among the six enum values from Two upward, and among the six from King
        /// downward. If fewer of the low ranks are missing, every Ace moves to the front. For
        /// example, 2 missing low and 5 missing high gives 2 &lt; 5, so the Aces lead. A tie leaves
        /// them where the rank sort put them.
        /// </summary>
        public static List<CardData> SortCardList(this List<CardData> cardData)
        {
            List<CardData> myData = new List<CardData>();
            // OrderBy is a stable sort, so cards of equal rank keep their input order, and so do
            // the Aces pulled out later.
            myData = cardData.OrderBy(o => o.rank).ToList();
            int numberOfPrefHigherRank = 0, numberOfPrefLowerRank = 0;
            Rank currRank = Rank.Two;
            // Steps through enum values by adding 1 to Rank. The six ranks checked are therefore
            // whatever six values follow Two in the enum's numbering.
            for (int i = 0; i < 6; i++)
            {
                if (!IsNumberExist(cardData, currRank))
                    numberOfPrefHigherRank++;
                currRank = currRank + 1;
            }
            currRank = Rank.King;
            for (int i = 0; i < 6; i++)
            {
                if (!IsNumberExist(cardData, currRank))
                    numberOfPrefLowerRank++;
                currRank = currRank - 1;
            }

            if (numberOfPrefHigherRank < numberOfPrefLowerRank)
            {
                // Collects the Aces in their sorted order and then appends all other cards behind
                // them. The list that is returned is this new one, not myData.
                List<CardData> tempData = myData.Where(c => c.rank == Rank.Ace).ToList();
                myData.RemoveAll(c => c.rank == Rank.Ace);
                tempData.AddRange(myData);
                return tempData;
            }

            return myData;
        }

        /// <summary>
        /// Same rank ordering and Ace placement as the CardData overload, reading each rank through
        /// GetCardData(); the Card objects themselves are returned, not copies of their data.
        /// </summary>
        public static List<Card> SortCardList(this List<Card> cardData)
        {
            List<Card> myData = new List<Card>();
            myData = cardData.OrderBy(o => o.GetCardData().rank).ToList();
            int numberOfPrefHigherRank = 0, numberOfPrefLowerRank = 0;
            Rank currRank = Rank.Two;
            for (int i = 0; i < 6; i++)
            {
                if (!IsNumberExist(cardData, currRank))
                    numberOfPrefHigherRank++;
                currRank = currRank + 1;
            }
            currRank = Rank.King;
            for (int i = 0; i < 6; i++)
            {
                if (!IsNumberExist(cardData, currRank))
                    numberOfPrefLowerRank++;
                currRank = currRank - 1;
            }

            if (numberOfPrefHigherRank < numberOfPrefLowerRank)
            {
                List<Card> tempData = myData.Where(c => c.GetCardData().rank == Rank.Ace).ToList();
                myData.RemoveAll(c => c.GetCardData().rank == Rank.Ace);
                tempData.AddRange(myData);
                return tempData;
            }

            return myData;
        }

        /// <summary>
        /// Builds the hand's starting layout. Cards are bucketed by suit in order of each suit's
        /// first appearance. Lone single-card groups are paired up, and each group's index is
        /// written to its cards as the group id. Each group is then rank-sorted and the groups are
        /// flattened into one list. An empty input returns an empty list.
        /// </summary>
        public static List<Card> MakeDefaultGroup(this List<Card> cards)
        {
            List<List<Card>> cardsGroup = new List<List<Card>>();
            for (int i = 0; i < cards.Count; i++)
            {
                Suit currSuit = cards[i].GetCardData().suit;
                bool isFound = false;
                for (int j = 0; j < cardsGroup.Count; j++)
                {
                    // Compares against the first card of each existing group; every card in a
                    // group shares that card's suit at this stage.
                    if (currSuit == cardsGroup[j][0].GetCardData().suit)
                    {
                        cardsGroup[j].Add(cards[i]);
                        isFound = true;
                        break;
                    }
                }
                if (!isFound)
                {
                    cardsGroup.Add(new List<Card> { cards[i] });
                }
            }

            // Pairs single-card groups. Group i's card is appended to the next later single-card
            // group, group i is removed, and i steps back so the shifted entry is revisited.
            // Example: suit groups sized [1,3,1,1] become [3,2,1]. The first card joins the third
            // group, and the last single is left alone.
            for (int i = 0; i < cardsGroup.Count; i++)
            {
                bool isMerged = false;
                if (cardsGroup[i].Count <= 1)
                {
                    for (int j = i + 1; j < cardsGroup.Count; j++)
                    {
                        if (cardsGroup[j].Count <= 1)
                        {
                            isMerged = true;
                            cardsGroup[j].AddRange(cardsGroup[i]);
                            cardsGroup.RemoveAt(i);
                            i--;
                            break;
                        }
                    }
                    if (!isMerged)
                    {
                        // When no later group has one card, all later groups are larger, so no
                        // further pairing is possible and the loop stops.
                        break;
                    }
                }
            }

            // Group ids follow the final list index (0, 1, 2, …). They are assigned before
            // sorting, which reorders cards only inside a group.
            for (int i = 0; i < cardsGroup.Count; i++)
            {
                for (int j = 0; j < cardsGroup[i].Count; j++)
                {
                    cardsGroup[i][j].SetGroupId(i);
                }
            }

            List<Card> cardList = new List<Card>();
            for (int i = 0; i < cardsGroup.Count; i++)
            {
                // The sorted list replaces the group entry, so the flattened result follows
                // SortCardList's order, Ace placement included.
                cardsGroup[i] = cardsGroup[i].SortCardList();
                for (int j = 0; j < cardsGroup[i].Count; j++)
                {
                    cardList.Add(cardsGroup[i][j]);
                }
            }
            return cardList;
        }

        /// <summary>
        /// Element-wise exact float comparison. A null list or differing lengths give false, and
        /// two empty lists give true.
        /// </summary>
        public static bool MatchList(this List<float> firstList, List<float> secondList)
        {
            if (firstList != null && secondList != null && firstList.Count == secondList.Count)
            {
                for (int i = 0; i < firstList.Count; i++)
                {
                    if (firstList[i] != secondList[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rotates the list so that the first entry whose userId equals myPlayerId comes first,
        /// followed by the rest in circular order. For example, [A,B,C,D] with C gives [C,D,A,B].
        /// If no entry matches, the result is an empty list, not the original.
        /// </summary>
        public static List<PlayersGameDetails> SortPlayerList(this List<PlayersGameDetails> playerGameDetails, string myPlayerId)
        {
            int count = playerGameDetails.Count;
            List<PlayersGameDetails> sortedList = new List<PlayersGameDetails>();
            for (int i = 0; i < count; i++)
            {
                if (playerGameDetails[i].playerData.userId == myPlayerId)
                {
                    // j counts the additions while k walks from the match and wraps to 0 past the
                    // end, so each entry is added exactly once.
                    for (int j = 0, k = i; j < count; j++)
                    {
                        sortedList.Add(playerGameDetails[k]);
                        k++;
                        if (k >= count)
                            k = 0;
                    }
                    break;
                }
            }
            return sortedList;
        }

        /// <summary>
        /// Same rotation as the PlayersGameDetails overload, matching on PlayerData.userId
        /// directly; no match yields an empty list.
        /// </summary>
        public static List<PlayerData> SortPlayerList(this List<PlayerData> playerDataList, string myPlayerId)
        {
            int count = playerDataList.Count;
            List<PlayerData> sortedList = new List<PlayerData>();
            for (int i = 0; i < count; i++)
            {
                if (playerDataList[i].userId == myPlayerId)
                {
                    for (int j = 0, k = i; j < count; j++)
                    {
                        sortedList.Add(playerDataList[k]);
                        k++;
                        if (k >= count)
                            k = 0;
                    }
                    break;
                }
            }
            return sortedList;
        }

        /// <summary>
        /// Same rotation again for toss results, so the local player's toss is at index 0 whenever
        /// it is present.
        /// </summary>
        public static List<TossData> SortTossList(this List<TossData> tossList, string myPlayerId)
        {
            int count = tossList.Count;
            List<TossData> sortedList = new List<TossData>();
            for (int i = 0; i < count; i++)
            {
                if (tossList[i].userId == myPlayerId)
                {
                    for (int j = 0, k = i; j < count; j++)
                    {
                        sortedList.Add(tossList[k]);
                        k++;
                        if (k >= count)
                            k = 0;
                    }
                    break;
                }
            }
            return sortedList;
        }

        /// <summary>
        /// A null list counts as not containing the rank; otherwise true when at least one card has
        /// exactly that rank.
        /// </summary>
        public static bool IsNumberExist(this List<CardData> cardsList, Rank rank)
        {
            if (cardsList == null)
                return false;

            return (cardsList.Where(c => c.rank == rank).ToList()).Count > 0;
        }

        public static bool IsNumberExist(this List<Card> cardsList, Rank rank)
        {
            if (cardsList == null)
                return false;
            return (cardsList.Where(c => c.GetCardData().rank == rank).ToList()).Count > 0;
        }

        /// <summary>
        /// Returns the rank that follows in a run. Ace wraps to Two. Any other rank moves to the
        /// next enum value, and a result above 12 becomes Ace. For example, a rank whose value is
        /// 12 gives 13, which is above 12, so the method returns Ace.
        /// </summary>
        public static Rank GetNextValidCardRank(this CardData cardData)
        {
            if (cardData.rank == Rank.Ace)
                return Rank.Two;
            int value = (int)cardData.rank;
            value += 1;
            if (value > 12)
                return Rank.Ace;

            return (Rank)value;
        }

        /// <summary>
        /// A card counts as a printed joker if either its rank or its suit is Joker, so one
        /// mismatched field is enough.
        /// </summary>
        public static bool IsContainsPrintedJokerCards(this List<CardData> cardData)
        {
            for (int i = 0; i < cardData.Count; i++)
            {
                if (cardData[i].rank == Rank.Joker || cardData[i].suit == Suit.Joker)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Also counts cards of the wild rank, using IsJokerCard's rules, including Ace standing in
        /// when the wild rank is Joker.
        /// </summary>
        public static bool IsContainsJokerCard(this List<CardData> cardData, Rank wildJoker)
        {
            for (int i = 0; i < cardData.Count; i++)
            {
                if (cardData[i].IsJokerCard(wildJoker))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Sums the penalty points of the non-joker cards. Each scores its rank's underlying value
        /// plus 2, capped at MAXIMUM_POINT_FOR_SINGLE_CARD. Printed and wild jokers score 0. For
        /// example, a rank with value 3 scores 5 if the cap allows. An empty list scores 0.
        /// </summary>
        public static int CalculateCardPoint(this List<Card> cardsList, Rank wildJoker)
        {
            int result = 0;
            for (int i = 0; i < cardsList.Count; i++)
            {
                if (!cardsList[i].GetCardData().IsJokerCard(wildJoker))
                {
                    int pointForCard = (int)cardsList[i].GetCardData().rank + 2;
                    if (pointForCard > GameConstants.GamePlay.MAXIMUM_POINT_FOR_SINGLE_CARD) pointForCard = GameConstants.GamePlay.MAXIMUM_POINT_FOR_SINGLE_CARD;
                    result += pointForCard;
                }
            }
            return result;
        }

        /// <summary>
        /// CardData twin of the Card overload, with identical joker exclusion, +2 offset and
        /// per-card cap.
        /// </summary>
        public static int CalculateCardPoint(this List<CardData> cardsList, Rank wildJoker)
        {
            int result = 0;
            for (int i = 0; i < cardsList.Count; i++)
            {
                if (!cardsList[i].IsJokerCard(wildJoker))
                {
                    int pointForCard = (int)cardsList[i].rank + 2;
                    if (pointForCard > GameConstants.GamePlay.MAXIMUM_POINT_FOR_SINGLE_CARD) pointForCard = GameConstants.GamePlay.MAXIMUM_POINT_FOR_SINGLE_CARD;
                    result += pointForCard;
                }
            }
            return result;
        }

        /// <summary>
        /// A wild rank of Joker is replaced by Ace, so when the printed joker is drawn as wild,
        /// Aces act as jokers. Printed jokers always count, and a null card is never a joker.
        /// </summary>
        public static bool IsJokerCard(this CardData card, Rank wildJoker)
        {
            if (wildJoker == Rank.Joker)
                wildJoker = Rank.Ace;
            if (card != null)
            {
                if (card.rank == Rank.Joker || card.suit == Suit.Joker || card.rank == wildJoker)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike IsJokerCard, only the wild rank matches here; printed jokers return false. The
        /// same Joker-to-Ace substitution applies first.
        /// </summary>
        public static bool IsWildJoker(this CardData card, Rank wildJoker)
        {
            if (wildJoker == Rank.Joker)
                wildJoker = Rank.Ace;
            if (card != null)
            {
                if (card.rank == wildJoker)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Counts the ranks lying strictly between two cards. Equal ranks give 13, and any Joker
        /// gives 0. Otherwise the result is |a−b|−1; values 3 and 7 give 3. With an Ace involved,
        /// the result is the smaller of (Ace value − other − 1) and the other card's value.
        /// </summary>
        public static int CalculateDistanceBetweenCards(Rank firstCard, Rank secondCard)
        {
            if (firstCard == secondCard)
            {
                return 13;
            }
            else if (firstCard == Rank.Joker || secondCard == Rank.Joker)
            {
                return 0;
            }
            else if (firstCard == Rank.Ace || secondCard == Rank.Ace)
            {
                // Example with assumed values: an Ace of value 12 against a card of value 1 gives
                // dist 10; since 1 < 10, the method returns 1.
                if (firstCard == Rank.Ace)
                {
                    int dist = (int)firstCard - (int)secondCard - 1;
                    if (dist < (int)secondCard)
                        return dist;
                    else
                        return (int)secondCard;
                }
                else
                {
                    int dist = (int)secondCard - (int)firstCard - 1;
                    if (dist < (int)firstCard)
                        return dist;
                    else
                        return (int)firstCard;
                }
            }
            else
            {
                if ((int)firstCard > (int)secondCard)
                    return (int)firstCard - (int)secondCard - 1;
                else
                    return (int)secondCard - (int)firstCard - 1;
            }
        }

        /// <summary>
        /// Flattens the groups in list order into a new list. The Card objects are shared with the
        /// input, not copied.
        /// </summary>
        public static List<Card> MergeGroup(this List<List<Card>> cardGroups)
        {
            List<Card> mergedCards = new List<Card>();
            for (int i = 0; i < cardGroups.Count; i++)
            {
                mergedCards.AddRange(cardGroups[i]);
            }
            return mergedCards;
        }

        /// <summary>
        /// Rebuilds groups from the ids already stored on the cards. Single-card groups are merged,
        /// one remaining single group moves to the end, and every card is renumbered 0..n−1 in the
        /// final order. The returned groups hold the same Card objects, whose ids have now changed.
        /// </summary>
        public static List<List<Card>> GetAllGroups(this List<Card> userCards)
        {
            List<List<Card>> cardGroups = ExtractGroups(userCards);
            if (cardGroups != null && cardGroups.Count > 0)
            {
                for (int i = 0; i < cardGroups.Count; i++)
                {
                    if (cardGroups[i].Count <= 1)
                    {
                        int mergeToGroupInd = -1;
                        // Unlike MakeDefaultGroup, this scan keeps updating the target, so a lone
                        // card joins the last later single-card group, not the nearest.
                        for (int j = i + 1; j < cardGroups.Count; j++)
                        {
                            if (cardGroups[j].Count <= 1)
                            {
                                mergeToGroupInd = j;
                            }
                        }
                        if (mergeToGroupInd >= 0)
                        {
                            // Example: group sizes [1,3,1,1] become [3,1,2] after the first pass,
                            // since the first card joins the last group.
                            cardGroups[mergeToGroupInd].AddRange(cardGroups[i]);
                            cardGroups.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }

            // Only the first remaining single-card group moves to the end; in the example above,
            // [3,1,2] becomes [3,2,1].
            for (int i = 0; i < cardGroups.Count; i++)
            {
                if (cardGroups[i].Count <= 1)
                {
                    List<Card> card = cardGroups[i];
                    cardGroups.RemoveAt(i);
                    cardGroups.Add(card);
                    break;
                }
            }

            // Renumbering here discards the original ids, so callers holding old ids must re-read
            // them after this call.
            int groupId = 0;
            for (int i = 0; i < cardGroups.Count; i++)
            {
                for (int j = 0; j < cardGroups[i].Count; j++)
                {
                    cardGroups[i][j].SetGroupId(groupId);
                }
                groupId++;
            }
            return cardGroups;
        }

        /// <summary>
        /// Sorts by group id with a stable sort, then buckets cards with equal ids. The groups
        /// therefore come out in ascending id order, and cards keep their input order within a
        /// group. An empty input gives an empty list.
        /// </summary>
        public static List<List<Card>> ExtractGroups(this List<Card> userCards)
        {
            List<Card> cardListSortedByGroup = userCards.OrderBy(o => o.GetGroupId()).ToList();
            List<List<Card>> cardGroups = new List<List<Card>>();
            for (int i = 0; i < cardListSortedByGroup.Count; i++)
            {
                bool isAdded = false;
                for (int j = 0; j < cardGroups.Count; j++)
                {
                    if (cardListSortedByGroup[i].GetGroupId() == cardGroups[j][0].GetGroupId())
                    {
                        cardGroups[j].Add(cardListSortedByGroup[i]);
                        isAdded = true;
                        break;
                    }
                }
                if (!isAdded)
                {
                    cardGroups.Add(new List<Card>());
                    cardGroups[cardGroups.Count - 1].Add(cardListSortedByGroup[i]);
                }
            }
            return cardGroups;
        }

        /// <summary>
        /// Maps each group through the flat overload below, keeping the group structure and order.
        /// </summary>
        public static List<List<CardData>> GetCardData(this List<List<Card>> cards)
        {
            List<List<CardData>> cardData = new List<List<CardData>>();
            for (int i = 0; i < cards.Count; i++)
            {
                cardData.Add(cards[i].GetCardData());
            }
            return cardData;
        }

        public static List<CardData> GetCardData(this List<Card> cards)
        {
            List<CardData> cardData = new List<CardData>();
            for (int i = 0; i < cards.Count; i++)
            {
                cardData.Add(cards[i].GetCardData());
            }
            return cardData;
        }

        /// <summary>
        /// Get Canvas Aware Curretn Size of this Rect transform
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static Vector2 GetSizeDelta(this RectTransform rect, Canvas canvas)
        {
            // Multiplies only by the canvas's and this transform's own localScale; the scales of
            // parents in between are not included.
            Vector2 vector = new Vector2(rect.rect.width, rect.rect.height);
            vector.x *= canvas.transform.localScale.x * rect.localScale.x;
            vector.y *= canvas.transform.localScale.y * rect.localScale.y;
            return vector;
        }

        /// <summary>
        /// Get Canvas irrespective current size
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static Vector2 GetSize(this RectTransform rect)
        {
            // Raw rect size in the transform's local units, with no scale applied.
            return new Vector2(rect.rect.width, rect.rect.height);
        }

        /// <summary>
        /// Change color at specific alpha value
        /// </summary>
        /// <param name="color"></param>
        /// <param name="alpha"></param>
        /// <returns></returns>
        public static Color ChangeAlpha(this Color color, float alpha)
        {
            // An alpha outside 0–1 returns the original color untouched rather than clamping.
            if (alpha >= 0 && alpha <= 1.0f)
            {
                color = new Color(color.r, color.g, color.b, alpha);
            }
            return color;
        }

        /// <summary>
        /// A value whose two-decimal form contains ".00" is printed as the whole number it rounds
        /// to. For example, 2 gives "2", 1.999 gives "2" and 2.5 gives "2.50".
        /// </summary>
        public static string GetRound(this float floatVaue)
        {
            string valueString = floatVaue.ToString("0.00");
            if (valueString.Contains(".00"))
                valueString = ((long)Math.Round(floatVaue)).ToString();
            return valueString;
        }

        public static string GetRound(this double floatVaue)
        {
            // Same rule as the float overload. For example, 3.004 formats as "3.00", contains
            // ".00", and becomes "3".
            string valueString = floatVaue.ToString("0.00");
            if (valueString.Contains(".00"))
                valueString = ((long)Math.Round(floatVaue)).ToString();
            return valueString;
        }

        /// <summary>
        /// Indexes into the turn order; a negative or too-large index returns an empty string
        /// instead of throwing.
        /// </summary>
        public static string GetUserWhosTurn(this List<string> playerOrderList, int index)
        {
            if (index >= 0 && index < playerOrderList.Count)
            {
                return playerOrderList[index];
            }
            return "";
        }

        /// <summary>
        /// Converts each card through its CardData into the server-side form, preserving order.
        /// </summary>
        public static List<ServerCardObject> GetServerCardList(this List<Card> cards)
        {
            List<ServerCardObject> serverCards = new List<ServerCardObject>();
            for (int i = 0; i < cards.Count; i++)
            {
                serverCards.Add(cards[i].GetCardData().GetServerCardObject());
            }
            return serverCards;
        }

        /// <summary>
        /// Same as Group Count
        /// </summary>
        /// <param name="cards"></param>
        /// <returns></returns>
        public static int[] GetGroupCount(this List<List<Card>> cards)
        {
            // Pairs with MakeGroup: the counts, together with the flattened card list, are enough
            // to rebuild the same groups.
            int[] groupCounts = new int[cards.Count];
            for (int i = 0; i < groupCounts.Length; i++)
            {
                groupCounts[i] = cards[i].Count;
            }
            return groupCounts;
        }

        /// <summary>
        /// Splits a flat list into consecutive groups sized by groupingData. If the counts add up
        /// to more than the list holds, later groups come up short or empty. Cards past the total
        /// are dropped. For example, 5 cards with [2,4] give groups of 2 and 3 cards.
        /// </summary>
        public static List<List<Card>> MakeGroup(this List<Card> userCards, int[] groupingData)
        {
            List<List<Card>> newGroups = new List<List<Card>>();
            int counter = 0;
            for (int i = 0; i < groupingData.Length; i++)
            {
                List<Card> cards = new List<Card>();
                for (int j = 0; j < groupingData[i]; j++)
                {
                    if (counter < userCards.Count)
                        cards.Add(userCards[counter]);
                    // counter advances even when no card is left, so every later group also finds
                    // counter past the end.
                    counter++;
                }
                newGroups.Add(cards);
            }
            return newGroups;
        }

        /// <summary>
        /// Provides the next group Id at Left of Right of the given Group Id.
        /// </summary>
        /// <param name="cards"></param>
        /// <param name="groupId"></param>
        /// <param name="isLeftSide"></param>
        /// <returns></returns>
        public static int GetGroupIdAt(this List<Card> cards, int groupId, bool isLeftSide)
        {
            int resultantGroupId = 0;
            if (isLeftSide)
            {
                // -1000 and 1000 are sentinels returned unchanged when no card has a smaller or
                // larger id; callers must treat them as "none".
                resultantGroupId = -1000;
                for (int i = 0; i < cards.Count; i++)
                {
                    // Keeps the largest id that is still below groupId, i.e. the nearest group id
                    // on that side, wherever the card sits in the list.
                    if (cards[i].GetGroupId() < groupId && cards[i].GetGroupId() > resultantGroupId)
                    {
                        resultantGroupId = cards[i].GetGroupId();
                    }
                }
            }
            else
            {
                resultantGroupId = 1000;
                for (int i = 0; i < cards.Count; i++)
                {
                    if (cards[i].GetGroupId() > groupId && cards[i].GetGroupId() < resultantGroupId)
                    {
                        resultantGroupId = cards[i].GetGroupId();
                    }
                }
            }
            return resultantGroupId;
        }

        /// <summary>
        /// Exchanges two groups' ids and hands each strip the cards that were in its group, which
        /// now carry the other id.
        /// </summary>
        public static void SwapGroupOrder(this List<Card> cards, int firstGroupId, int secondGroupId, CardStripScript firstStrip, CardStripScript secondStrip)
        {
            // Both groups are collected before any id changes. Reassigning first would make the
            // second lookup also pick up the cards just moved into that id.
            List<Card> firstCards = cards.GetGroupsById(firstGroupId);
            List<Card> secondCards = cards.GetGroupsById(secondGroupId);
            for (int i = 0; i < firstCards.Count; i++)
            {
                firstCards[i].SetGroupId(secondGroupId);
            }
            for (int i = 0; i < secondCards.Count; i++)
            {
                secondCards[i].SetGroupId(firstGroupId);
            }
            firstStrip.UpdateCards(firstCards);
            secondStrip.UpdateCards(secondCards);
        }

        public static List<Card> GetGroupsById(this List<Card> cards, int groupId)
        {
            List<Card> groupCards = new List<Card>();
            for (int i = 0; i < cards.Count; i++)
            {
                if (cards[i].GetGroupId() == groupId)
                {
                    groupCards.Add(cards[i]);
                }
            }
            return groupCards;
        }

        public static bool IsOverlapping(this RectTransform rectTransform1, RectTransform rectTransform2)
        {
            //Get Sizes Size of Card.
            float scale = 0.5f;
            // Rect.position is the minimum corner, so each rect is placed with its corner at the
            // transform's world position, not centered on it.
            Rect rect1 = rectTransform1.rect;
            Rect rect2 = rectTransform2.rect;
            rect1.position = rectTransform1.position;
            rect2.position = rectTransform2.position;
            // Only the first rect is halved, and it shrinks toward that corner, so the overlap is
            // checked against a smaller area on that side.
            rect1.width *= scale;
            rect1.height *= scale;
            return rect1.Overlaps(rect2);
        }

        /// <summary>
        /// Goes through GetAllGroups, so besides flattening cards into group order it also merges
        /// single-card groups and renumbers every card's group id.
        /// </summary>
        public static List<Card> SortInGroupOrder(this List<Card> cards, Rank wildJoker)
        {
            List<List<Card>> cardGroups = cards.GetAllGroups();
            List<Card> resultantCards = new List<Card>();
            for (int i = 0; i < cardGroups.Count; i++)
            {
                for (int j = 0; j < cardGroups[i].Count; j++)
                {
                    resultantCards.Add(cardGroups[i][j]);
                }
            }
            return resultantCards;
        }

        /// <summary>
        /// Multiset difference between the local hand and the server's list. Each server card is
        /// matched with at most one user card. For example, user [A,A,B] against server [A,C] gives
        /// additional [A,B] and missing [C]. Valid only when both leftovers are empty.
        /// </summary>
        public static CardComparisonResult CompareCards(this List<Card> userCards, List<ServerCardObject> serverCards)
        {
            CardComparisonResult comparison = new CardComparisonResult();
            List<Card> remainingUserCards = new List<Card>(userCards);
            for (int serverIndex = 0; serverIndex < serverCards.Count; serverIndex++)
            {
                for (int userIndex = 0; userIndex < remainingUserCards.Count; userIndex++)
                {
                    if (serverCards[serverIndex].IsSame(remainingUserCards[userIndex].GetCardData().GetServerCardObject()))
                    {
                        remainingUserCards.RemoveAt(userIndex);
                        // Removes from the caller's serverCards list, so that list is changed in
                        // place; serverIndex steps back to revisit the shifted element.
                        serverCards.RemoveAt(serverIndex);
                        serverIndex--;
                        break;
                    }
                }
            }
            comparison.additionalCards = remainingUserCards;
            // missingCards is the same list object the caller passed in, not a copy.
            comparison.missingCards = serverCards;
            comparison.isAllCardValid = comparison.additionalCards.Count == 0 && comparison.missingCards.Count == 0;
            return comparison;
        }

        public static string ConvertToJsonString(this string str)
        {
            // Parses and re-serialises through Newtonsoft's JToken, whose ToString produces
            // indented JSON; text that isn't valid JSON throws.
            return Newtonsoft.Json.Linq.JToken.Parse(str).ToString();
        }

        /// <summary>
        /// True when GetComponent&lt;T&gt; returns a non-null reference; the out value is whatever
        /// GetComponent returned.
        /// </summary>
        public static bool TryGetComponent<T>(this Component component, out T componentType)
        {
            componentType = component.GetComponent<T>();
            return componentType != null;
        }

        /// <summary>
        /// Extracts Params From URL in Form of Keys and Values
        /// </summary>
        /// <param name="url"></param>
        public static Dictionary<string, string> GetAllParamsInURL(this string url)
        {
            // Takes the text after the first '?' and splits it on '&' and then '='. Pieces without
            // '=' are skipped, and a value is cut at a second '='. Nothing is URL-decoded. For
            // example, "p?x=1&y&z=2=3" gives {x:"1", z:"2"}.
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (url.Contains("?"))
            {
                // Any text after a second '?' lands in later array elements and is ignored.
                string[] splitedURL = url.Split('?');
                if (splitedURL.Length > 1)
                {
                    string[] splitedParams = splitedURL[1].Split('&');
                    for (int i = 0; i < splitedParams.Length; i++)
                    {
                        string[] keyAndValue = splitedParams[i].Split('=');
                        if (keyAndValue.Length > 1)
                        {
                            // Dictionary.Add throws ArgumentException if the same key appears
                            // twice in the query.
                            result.Add(keyAndValue[0], keyAndValue[1]);
                        }
                    }
                }
            }
            return result;
        }

        public static string GetParamFromURL(this string url, string paramKey)
        {
            // The dictionary indexer throws KeyNotFoundException when the key is absent.
            return url.GetAllParamsInURL()[paramKey];
        }

        /// <summary>
        /// True for an empty list, since no card fails the joker test.
        /// </summary>
        public static bool IsAllJokerCards(this List<Card> cards, Rank wildJoker)
        {
            for (int i = 0; i < cards.Count; i++)
            {
                if (!cards[i].GetCardData().IsJokerCard(wildJoker))
                    return false;
            }
            return true;
        }

        public static void MatchSizeToCard(this RectTransform rectTransform, List<Card> cards, Canvas canvas)
        {
            // Returns without changes when any input is missing or the list has no usable first
            // card.
            if (cards == null || rectTransform == null || canvas == null || cards.Count <= 0 || cards[0] == null)
            {
                return;
            }
            // Uses target positions, not current ones, so the strip fits where the cards are
            // heading while they animate.
            Vector3[] sideCards = cards.GetLeftAndRightSideCardInList();
            float widthOfStrip = sideCards[1].x - sideCards[0].x;
            Vector2 sizeOfCard = cards[0].GetRectTransform().GetSizeDelta(canvas);
            // The center is taken from the screen-space width before that width is converted to
            // canvas units below.
            Vector3 centerPosition = sideCards[0];
            centerPosition.x += (widthOfStrip / 2);

            // Ratio of canvas width to screen width, converting a screen-space distance into
            // canvas units. For example, a 1080-wide canvas on a 2160-pixel screen gives 0.5, so a
            // 400-pixel spread becomes 200.
            float scaleDifference = canvas.GetComponent<RectTransform>().GetSize().x / Screen.width;
            widthOfStrip = widthOfStrip * scaleDifference;
            Vector2 newSize = (cards[0].GetRectTransform().sizeDelta);
            // Width is the scaled spread times 1.12 plus half a card width; height starts from the
            // card's sizeDelta and grows by 10% of its scaled height.
            newSize.x = widthOfStrip * 1.12f;
            newSize.x += sizeOfCard.x * 0.5f;
            newSize.y += sizeOfCard.y * 0.1f;
            centerPosition.y += -1f;
            rectTransform.sizeDelta = newSize;
            rectTransform.position = centerPosition;
        }

        /// <summary>
        /// Returns the target positions of the leftmost and rightmost cards. One card gives its
        /// position twice, and an empty list gives two zero vectors.
        /// </summary>
        public static Vector3[] GetLeftAndRightSideCardInList(this List<Card> cardsList)
        {
            if (cardsList.Count == 1)
                return new Vector3[] { cardsList[0].GetTargetPos(), cardsList[0].GetTargetPos() };
            else if (cardsList.Count >= 2)
            {
                Vector3[] list = new Vector3[2];
                // Starting bounds are Screen.width and 0, so a position outside that range is
                // never recorded. If every card lies outside it, that slot stays Vector3.zero. On
                // equal x the first card wins.
                float left = Screen.width, right = 0;
                for (int i = 0; i < cardsList.Count; i++)
                {
                    Vector3 pos = cardsList[i].GetTargetPos();
                    if (pos.x < left)
                    {
                        left = pos.x;
                        list[0] = pos;
                    }
                    if (pos.x > right)
                    {
                        right = pos.x;
                        list[1] = pos;
                    }
                }

                return list;
            }
            return new Vector3[] { Vector3.zero, Vector3.zero };
        }

        /// <summary>
        /// Reads the array in the first element and returns the highest "matchRound". -100 means
        /// there were no entries. int.Parse throws on a value that isn't an integer.
        /// </summary>
        public static int GetRoundNo(this LitJson.JsonData data)
        {
            int roundNo = -100;
            for (int i = 0; i < data[0].Count; i++)
            {
                int tempRd = int.Parse(data[0][i]["matchRound"].ToString());
                roundNo = tempRd > roundNo ? tempRd : roundNo;
            }
            return roundNo;
        }

        /// <summary>
        /// True as soon as any entry in the first element's array has isStart compared equal to
        /// true; an empty array gives false.
        /// </summary>
        public static bool IsMatchStarted(this LitJson.JsonData data)
        {
            for (int i = 0; i < data[0].Count; i++)
            {
                if (data[0][i]["isStart"].Equals(true))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An empty string returns true. Char.IsDigit also accepts non-ASCII Unicode decimal
        /// digits.
        /// </summary>
        public static bool IsContainsDigitOnly(this string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                if (!Char.IsDigit(str[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public static string GetDayName(this DayOfWeek dayOfWeek)
        {
            switch (dayOfWeek)
            {
                case DayOfWeek.Monday: return "Mon";
                case DayOfWeek.Tuesday: return "Tue";
                case DayOfWeek.Wednesday: return "Wed";
                case DayOfWeek.Thursday: return "Thu";
                case DayOfWeek.Friday: return "Fri";
                case DayOfWeek.Saturday: return "Sat";
                case DayOfWeek.Sunday: return "Sun";
            }
            return "";
        }

        /// <summary>
        /// Expects a 1-based month; any value outside 1–12 gives an empty string.
        /// </summary>
        public static string GetMonthName(this int monthIndex)
        {
            switch (monthIndex)
            {
                case 1: return "Jan";
                case 2: return "Feb";
                case 3: return "Mar";
                case 4: return "Apr";
                case 5: return "May";
                case 6: return "Jun";
                case 7: return "Jul";
                case 8: return "Aug";
                case 9: return "Sep";
                case 10: return "Oct";
                case 11: return "Nov";
                case 12: return "Dec";
            }
            return "";
        }

        public static void EmptyContainer(this Transform t)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                // Destroy is deferred to the end of the frame, so childCount stays fixed during
                // the loop and each child is reached by index.
                GameObject.Destroy(t.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Formats with the current culture, so the decimal separator follows the device settings.
        /// </summary>
        public static string ConvertToAmountPre(this float amount, string format = "0.00")
        {
            return "₹" + amount.ToString(format);
        }

        public static string ApplyRichTextColor(this string str, string colorCode)
        {
            return "<color=" + colorCode + ">" + str + "</color>";
        }

        /// <summary>
        /// Formats seconds as mm:ss with minutes uncapped; 3725 gives "62:05" and 65 gives "01:05".
        /// Any negative input falls into the zero branches and prints "00:00".
        /// </summary>
        public static string GetRemainingCountDown(this int totalSeconds)
        {
            int minutes = totalSeconds / 60;
            int seconds = totalSeconds % 60;
            string countDown = "";
            if (minutes >= 10)
                countDown = minutes + ":";
            else if (minutes > 0)
                countDown = "0" + minutes + ":";
            else
                countDown = "00:";

            if (seconds >= 10)
                countDown += seconds;
            else if (seconds > 0)
                countDown += "0" + seconds;
            else
                countDown += "00";
            return countDown;
        }

        /// <summary>
        /// Copies through a temporary GPU render texture and reads the pixels back. Reading happens
        /// from the render target, so the source itself is never read on the CPU.
        /// </summary>
        public static Texture2D DuplicateTexture(this Texture2D source)
        {
            RenderTexture renderTex = RenderTexture.GetTemporary(source.width, source.height, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Linear);
            Graphics.Blit(source, renderTex);
            // The active render texture is saved and restored, so the caller's render target is
            // unchanged after the copy.
            RenderTexture previous = RenderTexture.active;
            RenderTexture.active = renderTex;
            Texture2D copyTexture = new Texture2D(source.width, source.height);
            copyTexture.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
            copyTexture.Apply();
            RenderTexture.active = previous;
            RenderTexture.ReleaseTemporary(renderTex);
            return copyTexture;
        }

        /// <summary>
        /// Chooses one scale factor and copies the texture at that size. A landscape image, or one
        /// taller than maxSize, is scaled so its height equals maxSize. Otherwise, a width above
        /// maxSize scales by width. For example, 400×200 with maxSize 100 gives 200×100; 80×40
        /// gives 200×100, an enlargement.
        /// </summary>
        public static Texture2D ResizeTexture(this Texture2D source, float maxSize)
        {
            float scale = 1;
            if (source.width > source.height || source.height > maxSize)
            {
                scale = maxSize / source.height;
            }
            else if (source.width > maxSize)
            {
                scale = maxSize / source.width;
            }
            int width = (int)(source.width * scale), height = (int)(source.height * scale);
            // Sets Point filtering on the source texture itself, and that setting stays after the
            // call.
            source.filterMode = FilterMode.Point;
            RenderTexture rt = RenderTexture.GetTemporary(width, height);
            rt.filterMode = FilterMode.Point;
            RenderTexture.active = rt;
            Graphics.Blit(source, rt);
            Texture2D nTex = new Texture2D(width, height);
            nTex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            nTex.Apply();
            // Leaves no render texture active afterwards rather than restoring whatever was active
            // before.
            RenderTexture.active = null;
            RenderTexture.ReleaseTemporary(rt);
            return nTex;
        }

        /// <summary>
        /// Day-month-year with dashes; MM is the month, zero-padded.
        /// </summary>
        public static string ConvertToString(this DateTime dateTime)
        {
            return dateTime.ToString("dd-MM-yyyy");
        }

        /// <summary>
        /// Assigns group ids by matching each card's server cardIndex to cardID. A matched entry is
        /// removed from the caller's groupData, so each entry is used once and duplicate cards
        /// match separate entries. Unmatched cards keep their current id.
        /// </summary>
        public static void AssignGroupIDs(this List<Card> cards, List<CardGroupingData.CardGroup> groupData)
        {
            for (int i = 0; i < cards.Count; i++)
            {
                for (int j = 0; j < groupData.Count; j++)
                {
                    if (cards[i].GetCardData().GetServerCardObject().cardIndex == groupData[j].cardID)
                    {
                        cards[i].SetGroupId(groupData[j].groupID);
                        groupData.RemoveAt(j);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A response counts as valid only if every entry has a non-empty "cards" field. For an
        /// array, the entries are the items of its first element; otherwise they are the members of
        /// data itself. With no entries the result is true.
        /// </summary>
        public static bool IsValidResultResponse(this LitJson.JsonData data)
        {
            if (data.IsArray)
            {
                for (int i = 0; i < data[0].Count; i++)
                {
                    if ((!data[0][i].Keys.Contains("cards")) || (data[0][i]["cards"] == null || data[0][i]["cards"].Count <= 0))
                        return false;
                }
            }
            else
            {
                for (int i = 0; i < data.Count; i++)
                {
                    if ((!data[i].Keys.Contains("cards")) || ((data[i]["cards"] == null || data[i]["cards"].Count <= 0)))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Names starting with a digit load "Avatars/&lt;name&gt;" from Resources; everything else,
        /// including null or empty, loads the default avatar. Resources.Load returns null when the
        /// asset doesn't exist.
        /// </summary>
        public static Sprite LoadLocalSprite(this string m_spriteName)
        {
            if (!string.IsNullOrEmpty(m_spriteName) && char.IsDigit(m_spriteName[0]))
            {
                return Resources.Load<Sprite>("Avatars/" + m_spriteName);
            }
            else
            {
                return Resources.Load<Sprite>("Avatars/default");
            }
        }

        /// <summary>
        /// Same as Clear Container 
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="offset"></param>
        public static void DestroyAllChild(this Transform tr, int offset = 0)
        {
            if (tr != null)
            {
                // The first offset children are kept; as in EmptyContainer, deferred Destroy keeps
                // childCount stable while looping.
                for (int i = offset; i < tr.childCount; i++)
                {
                    GameObject.Destroy(tr.GetChild(i).gameObject);
                }
            }
        }

        /// <summary>
        /// Builds the same rich-text color wrapper as ApplyRichTextColor.
        /// </summary>
        public static string ApplyColor(this string st, string colorCode)
        {
            return "<color=" + colorCode + ">" + st + "</color>";
        }

        /// <summary>
        /// Treats any value of 1 or more as on; 0 and negatives are off.
        /// </summary>
        public static bool IsEnabled(this int intValue)
        {
            return intValue >= 1;
        }

        public static void OpenURL(this string url)
        {
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                // Backslashes are escaped before quotes, otherwise the backslashes added for
                // quotes would be doubled again. Newlines are removed so the URL stays inside one
                // JavaScript string literal.
                string escapedUrl = url == null ? "" : url.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "").Replace("\r", "");
                Application.ExternalEval("window.open(\"" + escapedUrl + "\")");
            }
            else
            {
                // On every other platform the URL goes to Unity's Application.OpenURL unchanged.
                Application.OpenURL(url);
            }
        }

        /// <summary>
        /// Checks for Numbers and DOT only. for ex "1.1.3", "2.2", "3.3.3.3", etc
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsValidVersion(this string str)
        {
            // Spaces are removed first, so "1. 2" passes. Strings such as "..", "1." and "1..2"
            // also pass, since only the character set is checked.
            str = str.Replace(" ", "");
            if (string.IsNullOrEmpty(str) == false)
            {
                for (int i = 0; i < str.Length; i++)
                {
                    char c = str[i];
                    if (char.IsDigit(c) == false && c != '.')
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares Application.version with the target one dot-separated number at a time. Either
        /// version failing IsValidVersion counts as up to date. Empty segments are dropped, and the
        /// first differing segment decides. Extra target segments only matter if one is non-zero.
        /// For example, "1.2" vs "1.2.0" is true, "1.2" vs "1.2.1" is false, and "1.10" vs "1.9" is
        /// true.
        /// </summary>
        public static bool IsAppUpToDate(string targetVersion)
        {
            if (string.IsNullOrEmpty(targetVersion))
            {
                targetVersion = "";
            }
            string currVal = UnityEngine.Application.version;
            if (currVal.Contains(" "))
            {
                currVal = currVal.Replace(" ", "");
            }
            if (targetVersion.Contains(" "))
            {
                targetVersion = targetVersion.Replace(" ", "");
            }
            if (IsValidVersion(currVal) == false)
            {
                return true;
            }
            if (IsValidVersion(targetVersion) == false)
            {
                return true;
            }

            // When Valid number
            string[] splittedCurrentVersion = currVal.Split('.', StringSplitOptions.RemoveEmptyEntries);
            string[] splittedCompareVersion = targetVersion.Split('.', StringSplitOptions.RemoveEmptyEntries);
            int finalIndex = 0;
            // Target segments beyond the current version's length are skipped here and handled by
            // the check below.
            for (int i = 0; i < splittedCurrentVersion.Length; i++)
            {
                finalIndex = i;
                if (i < splittedCompareVersion.Length)
                {
                    // long.Parse throws OverflowException for a digit run too long to fit in a
                    // long.
                    long currentVer = long.Parse(splittedCurrentVersion[i]);
                    long compareVer = long.Parse(splittedCompareVersion[i]);
                    if (currentVer > compareVer)
                    {
                        return true;
                    }
                    else if (currentVer < compareVer)
                    {
                        return false;
                    }
                }
            }
            // finalIndex holds the last current segment's index, so the increment moves to the
            // first target segment the loop never compared.
            if (splittedCompareVersion.Length > splittedCurrentVersion.Length)
            {
                finalIndex++;
                for (int i = finalIndex; i < splittedCompareVersion.Length; i++)
                {
                    if (long.Parse(splittedCompareVersion[i]) > 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Formats as "N Day(s) HH:MM:SS", adding the day part only when Days is at least 1. For
        /// example, 1 day, 2 h, 3 m and 4 s give "1 Day 02:03:04". Hours are the 0–23 component,
        /// not the total hours.
        /// </summary>
        public static string ConvertToStringTime(this TimeSpan m_TimeSpan)
        {
            string time = "";
            if (m_TimeSpan.Days >= 1)
            {
                time += m_TimeSpan.Days.ToString();
                if (m_TimeSpan.Days > 1)
                    time += " Days";
                else
                    time += " Day";
            }
            // Days ≥ 1 and Days > 0 are the same test for an integer, so the space appears only
            // when a day part was written.
            if (m_TimeSpan.Days > 0)
            {
                time += " ";
            }
            if (m_TimeSpan.Hours > 0)
            {
                if (m_TimeSpan.Hours >= 10)
                    time += m_TimeSpan.Hours + ":";
                else
                    time += "0" + m_TimeSpan.Hours + ":";
            }
            else
            {
                time += "00:";
            }
            if (m_TimeSpan.Minutes > 0)
            {
                if (m_TimeSpan.Minutes >= 10)
                    time += m_TimeSpan.Minutes + ":";
                else
                    time += "0" + m_TimeSpan.Minutes + ":";
            }
            else
            {
                time += "00:";
            }
            if (m_TimeSpan.Seconds > 0)
            {
                if (m_TimeSpan.Seconds >= 10)
                    time += m_TimeSpan.Seconds;
                else
                    time += "0" + m_TimeSpan.Seconds;
            }
            else
            {
                time += "00";
            }

            return time;
        }

        /// <summary>
        /// Puts a space before each uppercase letter not already preceded by a space, and
        /// lowercases that letter; the first character is kept as is. For example, "PlayerNameID"
        /// gives "Player name i d", because D follows I, not a space.
        /// </summary>
        public static string AddSpaceInWords(this string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }
            string newString = str[0].ToString();
            for (int i = 1; i < str.Length; i++)
            {
                if (char.IsUpper(str[i]) && str[i - 1] != ' ')
                {
                    newString += (" " + str[i].ToString().ToLower());
                }
                else
                {
                    newString += str[i].ToString();
                }
            }
            return newString;
        }

        /// <summary>
        /// Keeps only Unicode letters and digits, so spaces and punctuation are dropped as well;
        /// null or empty gives "".
        /// </summary>
        public static string RemoveSpecialCharacters(this string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }
            string newString = "";
            for (int i = 0; i < str.Length; i++)
            {
                if (char.IsLetterOrDigit(str[i]))
                {
                    newString += str[i].ToString();
                }
            }
            return newString;
        }

        /// <summary>
        /// True only when the object has a ScreenParameterHolder whose parameters have a non-empty
        /// objectList or non-null _gameInstances. The out value is null in every false case.
        /// </summary>
        public static bool GetScreenParameters(this GameObject gm, out ScreenParameters screenParameters)
        {
            screenParameters = null;
            if (gm == null)
            {
                return false;
            }
            ScreenParameterHolder screenParameterHolder = gm.GetComponent<ScreenParameterHolder>();
            if (screenParameterHolder != null && screenParameterHolder._screenParameters != null)
            {
                if ((screenParameterHolder._screenParameters.objectList != null && screenParameterHolder._screenParameters.objectList.Length != 0) || screenParameterHolder._screenParameters._gameInstances != null)
                {
                    screenParameters = screenParameterHolder._screenParameters;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Wraps the whole texture in a sprite pivoted at its center at 100 pixels per unit; a null
        /// texture gives null.
        /// </summary>
        public static Sprite ConvertIntoSprite(this Texture2D m_texture, string spriteName = "")
        {
            if (m_texture != null)
            {
                if (string.IsNullOrEmpty(spriteName))
                {
                    // Random.Range with int arguments excludes the upper bound, so default names
                    // run from "sprite1" to "sprite99" and can repeat.
                    spriteName = "sprite" + UnityEngine.Random.Range(1, 100);
                }
                const float pixelPerUnits = 100.0f;
                Rect rect = new Rect(0, 0, m_texture.width, m_texture.height);
                Vector2 pivot = new Vector2(0.5f, 0.5f);
                Sprite newSprite = Sprite.Create(m_texture, rect, pivot, pixelPerUnits);
                newSprite.name = spriteName;
                return newSprite;
            }
            return null;
        }

        /// <summary>
        /// Joins the date and time parts without zero padding, then the player's userId and a
        /// random 1–9999. DateTime.Now is read separately for each part.
        /// </summary>
        public static string GenerateOrderId()
        {
            return DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString()
                         + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() +
                         PlayerDataManager.GetPlayerGameDetails().userId + UnityEngine.Random.Range(1, 10000);
        }

        /// <summary>
        /// Returns the selected option's text, or an empty string when there is no dropdown or the
        /// selected index is past the option list.
        /// </summary>
        public static string GetDropDownValue(this UnityEngine.UI.Dropdown dropDown)
        {
            if (dropDown != null)
            {
                var dropDownOptions = dropDown.options;
                if (dropDownOptions != null && dropDownOptions.Count > dropDown.value)
                {
                    return dropDownOptions[dropDown.value].text;
                }
            }
            return "";
        }

        public static string ParseTimeToString(DateTime t)
        {
            int h = t.Hour;
            if (h == 0)
            {
                h = 12;
            }
            else if (h > 12)
            {
                h -= 12;
            }
            // Returns the date, a newline, then a 12-hour clock with AM/PM designator, both
            // formatted by the current culture.
            return t.ToString("dd/MM/yyyy") + "\n" + t.ToString("hh:mm:ss tt");
        }

        public static void ShowToast(this string msg)
        {
        }

        /// <summary>
        /// Same layout as GenerateOrderId, but the time parts come from a single DateTime.Now
        /// reading, so they all belong to one moment.
        /// </summary>
        public static string GetOrderId()
        {
            DateTime now = DateTime.Now;
            string timePart = now.Year.ToString() + now.Month.ToString() + now.Day.ToString()
                              + now.Hour.ToString() + now.Minute.ToString() + now.Second.ToString();
            return timePart + PlayerDataManager.GetPlayerGameDetails().userId + UnityEngine.Random.Range(1, 10000);
        }

        /// <summary>
        /// Only 1, 2 and 3 get special suffixes; every other value, including 0, negatives and 21,
        /// gets "th".
        /// </summary>
        public static string GetRankSuffix(this int m_rank)
        {
            if (m_rank == 1)
                return "1st";
            else if (m_rank == 2)
                return "2nd";
            else if (m_rank == 3)
                return "3rd";
            else
                return m_rank.ToString() + "th";
        }
    }
}
