/*
 * Checks the Rummy hand helpers, the shared text, time, URL and version utilities, and the address
 * and event-name lookups, mostly as extension methods called on cards, card data, seat lists and
 * JSON replies. Hand turns short face strings into Card components and writes each one's private
 * card data through EngineHost. Faces and Groups print cards back in the same notation, so each
 * assertion compares readable text. Tests that build objects or set player data call
 * EngineHost.Reset first. RummyProgressTests belongs to the server collection and logs in through
 * the web services before it fetches progress, because a fetch that should return data needs the
 * token stored by that login.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LitJson;
using Rummy;
using UnityEngine;
using Xunit;
using GameConstants = Rummy.GameConstants;

public class RummyTests
{
    /// <summary>
    /// Each position equals the numeric Rank value: Hand casts a rank text's index here to Rank,
    /// and Face indexes back. So the two is at 0 and the ace at 12, and a rank text missing from
    /// the table gives index -1.
    /// </summary>
    private static readonly string[] RankNames = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };

    /// <summary>Cards of "A.S 10.H JK": rank, a dot, the suit's initial; JK is a printed joker.</summary>
    private static List<Card> Hand(string faces)
    {
        // Faces must be separated by exactly one space, and each face becomes its own GameObject
        // named after it.
        return faces.Split(' ').Select(face =>
        {
            // Any face but JK is split at the dot. The rank text is looked up in RankNames, and
            // the suit is the first Suit member whose name starts with the given letter, so 10.H
            // gives rank index 8. First throws when no suit name starts with that letter.
            CardData data = face == "JK" ? new CardData { rank = Rank.Joker, suit = Suit.Joker }
                : new CardData { rank = (Rank)Array.IndexOf(RankNames, face.Split('.')[0]), suit = Enum.GetValues<Suit>().First(s => s.ToString()[0] == face.Split('.')[1][0]) };
            Card card = new GameObject(face).AddComponent<Card>();
            // cardData is set by field name, as a scene's serialized value would be, and
            // GetCardData reports it afterwards.
            EngineHost.SetField(card, "cardData", data);
            return card;
        }).ToList();
    }

    private static string Faces(IEnumerable<Card> cards)
    {
        return string.Join(" ", cards.Select(c => Face(c.GetCardData())));
    }

    private static string Face(CardData data)
    {
        // Face is the inverse of Hand: the joker rank prints JK, and any other card prints its
        // RankNames entry, a dot and the suit name's first letter, so a hand made by Hand prints
        // as the faces it came from.
        return data.rank == Rank.Joker ? "JK" : RankNames[(int)data.rank] + "." + data.suit.ToString()[0];
    }

    private static string Groups(List<List<Card>> groups)
    {
        return string.Join(" | ", groups.Select(g => Faces(g)));
    }

    [Fact]
    public void HandIsGroupedSortedScoredAndCheckedAgainstTheServer()
    {
        EngineHost.Reset();
        List<Card> hand = Hand("A.S 3.S 2.S K.H Q.H 7.D J.C JK");

        // Dealt hand: one group per suit, lone cards paired, aces low in the low run.
        List<Card> grouped = hand.MakeDefaultGroup();
        Assert.Equal("A.S 2.S 3.S Q.H K.H 7.D J.C JK", Faces(grouped));
        // GetAllGroups reads the groups back from the cards' group ids. GetGroupCount gives their
        // sizes 3, 2, 2 and 1, and MakeGroup cuts the same flat list into the same groups when
        // given those sizes.
        List<List<Card>> groups = grouped.GetAllGroups();
        Assert.Equal("A.S 2.S 3.S | Q.H K.H | 7.D J.C | JK", Groups(groups));
        Assert.Equal(new[] { 3, 2, 2, 1 }, groups.GetGroupCount());
        Assert.Equal(Groups(groups), Groups(grouped.MakeGroup(groups.GetGroupCount())));

        // Penalty with sevens wild: the wild 7 and the printed joker score nothing.
        Assert.Equal(10 + 2 + 3 + 10 + 10 + 0 + 10 + 0, grouped.CalculateCardPoint(Rank.Seven));
        // The penalty sum counts the ace, queen, king and jack as 10 each, the two and three at
        // face value, and the seven (the wild rank) and the printed joker as 0, giving 45.
        // IsContainsJokerCard finds the wild seven in the card data.
        Assert.True(grouped.GetCardData().IsContainsJokerCard(Rank.Seven));

        // Dragging the hearts before the spades swaps their group ids.
        CardStripScript strip = new GameObject("strip").AddComponent<CardStripScript>();
        // The same strip is passed as both arguments. After group ids 0 and 1 swap,
        // SortInGroupOrder orders cards by the new ids, which moves the hearts ahead of the spades
        // while the pair and the joker keep their places.
        grouped.SwapGroupOrder(0, 1, strip, strip);
        Assert.Equal("Q.H K.H A.S 2.S 3.S 7.D J.C JK", Faces(grouped.SortInGroupOrder(Rank.Seven)));

        // The server's stored grouping puts the jack of clubs into group 0.
        Card jack = grouped.First(c => Face(c.GetCardData()) == "J.C");
        // Server entries match cards by server card index, and only the jack is listed. Afterwards
        // the jack ends the hearts group, the spade run becomes the second group, and the joker
        // and the seven form the third, joker first.
        grouped.AssignGroupIDs(new List<CardGroupingData.CardGroup> { new CardGroupingData.CardGroup { cardID = jack.GetCardData().GetServerCardObject().cardIndex, groupID = 0 } });
        Assert.Equal("Q.H K.H J.C | A.S 2.S 3.S | JK 7.D", Groups(grouped.GetAllGroups()));

        // The server holds a 9 of hearts where the hand shows the joker.
        List<ServerCardObject> serverHand = Hand("A.S 2.S 3.S Q.H K.H 7.D J.C 9.H").GetServerCardList();
        CardComparisonResult result = grouped.CompareCards(serverHand);
        Assert.False(result.isAllCardValid);
        // additionalCards holds the local cards absent from the server list, as Card objects.
        // missingCards holds the server cards absent locally, compared here by cardIndex.
        Assert.Equal("JK", Faces(result.additionalCards));
        Assert.Equal(Hand("9.H").GetServerCardList()[0].cardIndex, Assert.Single(result.missingCards).cardIndex);
        // A hand compared against its own server list reports every card valid.
        Assert.True(grouped.CompareCards(grouped.GetServerCardList()).isAllCardValid);
    }

    [Fact]
    public void AcesSitAtTheFullerEndOfTheHand()
    {
        EngineHost.Reset();
        // SortCardList puts the ace next to whichever end of the hand has more cards. With Q and K
        // of hearts above a lone two, it goes high, after the king; with 2 and 3 of clubs below a
        // lone king, it goes low, before the two.
        Assert.Equal("2.C Q.H K.H A.H", Faces(Hand("A.H K.H Q.H 2.C").SortCardList()));
        Assert.Equal("A.H 2.C 3.C K.H", Faces(Hand("K.H 3.C A.H 2.C").SortCardList()));
        // Equally full ends leave the ace high.
        Assert.Equal("2.C K.H A.H", string.Join(" ", Hand("A.H K.H 2.C").GetCardData().SortCardList().Select(Face)));
    }

    [Fact]
    public void JokersAndRankStepsFollowTheWildRank()
    {
        CardData ace = new CardData { rank = Rank.Ace, suit = Suit.Spade };
        CardData printed = new CardData { rank = Rank.Joker, suit = Suit.Joker };
        CardData five = new CardData { rank = Rank.Five, suit = Suit.Heart };

        // A printed joker as the wild card makes the aces wild.
        Assert.True(ace.IsJokerCard(Rank.Joker));
        // An ace counts as a joker and as a wild joker when the wild rank is the printed joker.
        // With fours wild, a printed joker is a joker but not a wild joker, and null card data is
        // not a joker.
        Assert.True(ace.IsWildJoker(Rank.Joker));
        Assert.False(five.IsJokerCard(Rank.Four));
        Assert.True(printed.IsJokerCard(Rank.Four));
        Assert.False(printed.IsWildJoker(Rank.Four));
        Assert.False(((CardData)null).IsJokerCard(Rank.Four));
        // IsContainsPrintedJokerCards is true once a printed joker is in the list. A five and an
        // ace contain no joker with fours wild, and an empty list passes IsAllJokerCards.
        Assert.True(new List<CardData> { five, printed }.IsContainsPrintedJokerCards());
        Assert.False(new List<CardData> { five, ace }.IsContainsJokerCard(Rank.Four));
        Assert.True(new List<Card>().IsAllJokerCards(Rank.Four));

        // GetNextValidCardRank steps one rank up, with the ace wrapping round to two and the king
        // leading to the ace.
        Assert.Equal(Rank.Two, ace.GetNextValidCardRank());
        Assert.Equal(Rank.Six, five.GetNextValidCardRank());
        Assert.Equal(Rank.Ace, new CardData { rank = Rank.King }.GetNextValidCardRank());

        // The distance counts the ranks strictly between the two cards: nine and five have six,
        // seven and eight between them, giving 3. Equal ranks give 13, and a joker gives 0.
        Assert.Equal(3, UtilityScript.CalculateDistanceBetweenCards(Rank.Nine, Rank.Five));
        Assert.Equal(13, UtilityScript.CalculateDistanceBetweenCards(Rank.Five, Rank.Five));
        Assert.Equal(0, UtilityScript.CalculateDistanceBetweenCards(Rank.Joker, Rank.Five));
        // An ace counts low or high, whichever leaves the smaller gap.
        Assert.Equal(1, UtilityScript.CalculateDistanceBetweenCards(Rank.Ace, Rank.Three));
        // An ace and a three have only the two between them when the ace is low. A queen and an
        // ace have only the king between them when the ace is high.
        Assert.Equal(1, UtilityScript.CalculateDistanceBetweenCards(Rank.Queen, Rank.Ace));
    }

    [Fact]
    public void LoneCardsAreMergedAndTheLastOneGoesToTheEnd()
    {
        EngineHost.Reset();
        // 5.S and 9.H stand alone in groups 0 and 1, the clubs share group 2, and K.D stands alone
        // in group 3.
        List<Card> hand = Hand("5.S 9.H 2.C 3.C 4.C K.D");
        int[] ids = { 0, 1, 2, 2, 2, 3 };
        for (int i = 0; i < hand.Count; i++)
        {
            hand[i].SetGroupId(ids[i]);
        }
        // The lone 5 joins the last later lone card (K), the lone 9 is then moved to the end.
        Assert.Equal("2.C 3.C 4.C | K.D 5.S | 9.H", Groups(hand.GetAllGroups()));
        // After the merge, SortInGroupOrder renumbers the cards' ids from zero in display order:
        // the club run gets 0, K.D with 5.S gets 1, and the moved 9.H gets 2.
        Assert.Equal(new[] { 0, 0, 0, 1, 1, 2 }, hand.SortInGroupOrder(Rank.Two).Select(c => c.GetGroupId()));
        Assert.Equal(-1000, hand.GetGroupIdAt(0, true));
        // hand keeps its original order, so index 1 is still 9.H, whose id is now 2. At index 0
        // with the flag set, the expected value is -1000 instead of a group id.
        Assert.Equal(2, hand.GetGroupIdAt(1, false));
        // Cards past the counts are dropped.
        Assert.Equal("5.S 9.H | 2.C", Groups(hand.MakeGroup(new[] { 2, 1 })));
    }

    [Fact]
    public void MySeatComesFirstAndServerRepliesAreRead()
    {
        List<PlayersGameDetails> seats = new[] { "a", "b", "c", "d" }.Select(id => new PlayersGameDetails { playerData = new PlayerData { userId = id } }).ToList();
        // SortPlayerList rotates the list so the named user comes first and the rest follow in
        // list order, wrapping past the end. An id that is not in the list gives an empty list.
        Assert.Equal("cdab", string.Concat(seats.SortPlayerList("c").Select(s => s.playerData.userId)));
        Assert.Empty(seats.SortPlayerList("x"));
        // The same rotation applies to bare player data and to toss entries.
        Assert.Equal("bca", string.Concat(new[] { "a", "b", "c" }.Select(id => new PlayerData { userId = id }).ToList().SortPlayerList("b").Select(p => p.userId)));
        Assert.Equal("cab", string.Concat(new[] { "a", "b", "c" }.Select(id => new TossData { userId = id }).ToList().SortTossList("c").Select(t => t.userId)));
        // The turn index selects a user id directly, and an index past the end gives an empty
        // string.
        Assert.Equal("b", new List<string> { "a", "b" }.GetUserWhosTurn(1));
        Assert.Equal("", new List<string> { "a", "b" }.GetUserWhosTurn(2));

        // The reply is an array holding an array of round objects. The expected round number 3 is
        // the second entry's, which gives it as a number, while the first entry holds it as text.
        JsonData table = JsonMapper.ToObject("[[{\"matchRound\":\"2\",\"isStart\":false,\"cards\":[1]},{\"matchRound\":3,\"isStart\":true,\"cards\":[4,5]}]]");
        Assert.Equal(3, table.GetRoundNo());
        // With a started round that holds cards, the match counts as started and the reply as a
        // valid result. A lone round with isStart false and no cards fails both checks.
        Assert.True(table.IsMatchStarted());
        Assert.True(table.IsValidResultResponse());
        JsonData waiting = JsonMapper.ToObject("[[{\"matchRound\":1,\"isStart\":false}]]");
        Assert.False(waiting.IsMatchStarted());
        Assert.False(waiting.IsValidResultResponse());
        // An empty round list gives -100 as the round number.
        Assert.Equal(-100, JsonMapper.ToObject("[[]]").GetRoundNo());
        // For a reply keyed by user id, one user with an empty card list makes the result invalid,
        // while a single user holding cards makes it valid.
        Assert.False(JsonMapper.ToObject("{\"u1\":{\"cards\":[1]},\"u2\":{\"cards\":[]}}").IsValidResultResponse());
        Assert.True(JsonMapper.ToObject("{\"u1\":{\"cards\":[1]}}").IsValidResultResponse());
    }

    [Fact]
    public void NumbersDatesAndTextAreFormatted()
    {
        EngineHost.Reset();
        // The invariant culture makes the separators and decimal points match the expected strings
        // on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // AddComma drops the fraction and groups thousands with commas, so 1234567.89 gives
        // 1,234,567. A width of 6 zero-pads 1234 to 001,234 before grouping.
        Assert.Equal("1,234,567", 1234567.89.AddComma());
        Assert.Equal("001,234", 1234.AddComma(6));
        Assert.Equal("999", 999f.AddComma());
        Assert.Equal("12", 12f.MakeString());
        Assert.Equal("2.50", 2.5.MakeString());
        // GetRound rounds to two decimals and drops them when the result is whole: 1.999 gives 2
        // and 2.996 gives 3, while 2.25 stays as it is.
        Assert.Equal("2", 2f.GetRound());
        Assert.Equal("2.25", 2.25.GetRound());
        Assert.Equal("2", 1.999f.GetRound());
        Assert.Equal("3", 2.996.GetRound());
        Assert.Equal("₹12.50", 12.5f.ConvertToAmountPre());
        // Minutes are not capped at an hour, so 3720 seconds is 62 minutes and 0 seconds, and both
        // parts are padded to two digits.
        Assert.Equal("02:05", 125.GetRemainingCountDown());
        Assert.Equal("62:00", 3720.GetRemainingCountDown());
        Assert.Equal("00:09", 9.GetRemainingCountDown());
        // A day count appears only when there are days, singular for one and plural otherwise,
        // before a padded hours, minutes and seconds part.
        Assert.Equal("1 Day 02:03:04", new TimeSpan(1, 2, 3, 4).ConvertToStringTime());
        Assert.Equal("3 Days 00:10:00", new TimeSpan(3, 0, 10, 0).ConvertToStringTime());
        Assert.Equal("00:00:59", TimeSpan.FromSeconds(59).ConvertToStringTime());
        // Dates are written day-month-year with a two-digit day and month. Day and month names are
        // three-letter abbreviations, and a month number outside 1 to 12 gives an empty string.
        Assert.Equal("05-03-2024", new DateTime(2024, 3, 5).ConvertToString());
        Assert.Equal("Tue", new DateTime(2024, 3, 5).DayOfWeek.GetDayName());
        Assert.Equal("Mar", 3.GetMonthName());
        Assert.Equal("", 13.GetMonthName());
        // 11 takes th, as the expected 11th shows, not the st that its final 1 would give.
        Assert.Equal("2nd", 2.GetRankSuffix());
        Assert.Equal("11th", 11.GetRankSuffix());
        // A capital letter starts a new, lower-cased word. RemoveSpecialCharacters keeps only
        // letters and digits, and IsContainsDigitOnly accepts leading zeros but rejects any
        // letter.
        Assert.Equal("Player name", "PlayerName".AddSpaceInWords());
        Assert.Equal("ab12", "a-b 1_2!".RemoveSpecialCharacters());
        Assert.True("0123".IsContainsDigitOnly());
        Assert.False("12a".IsContainsDigitOnly());

        // Only digits separated by dots count as a version, so 1.2b is rejected.
        Assert.True("1.10.2".IsValidVersion());
        Assert.False("1.2b".IsValidVersion());
        // Against the build's version 1.0.
        Assert.True(UtilityScript.IsAppUpToDate("0.10"));
        // Against the build's 1.0, the versions 0.10 and 1.0.0 are up to date and 1.0.1 and 2 are
        // not. This fits a part-by-part numeric comparison in which a missing part reads as zero.
        // Text that is not a version counts as up to date.
        Assert.False(UtilityScript.IsAppUpToDate("1.0.1"));
        Assert.True(UtilityScript.IsAppUpToDate("1.0.0"));
        Assert.False(UtilityScript.IsAppUpToDate("2"));
        Assert.True(UtilityScript.IsAppUpToDate("beta"));

        string url = "https://pay.example/return?orderId=77&status=ok";
        // The query after the question mark is split into name and value pairs, and a URL without
        // a query gives an empty dictionary. GetParamFromURL throws KeyNotFoundException for an
        // absent name.
        Assert.Equal(new Dictionary<string, string> { { "orderId", "77" }, { "status", "ok" } }, url.GetAllParamsInURL());
        Assert.Equal("ok", url.GetParamFromURL("status"));
        Assert.Empty("https://pay.example/".GetAllParamsInURL());
        Assert.Throws<KeyNotFoundException>(() => url.GetParamFromURL("amount"));

        // Order ids start with the current year and the unpadded month, followed by more digits,
        // the user id and one to four trailing digits, so the player data must be set first.
        PlayerDataManager.SetPlayerData(new PlayerGameDetails { userId = "u42" });
        string datePart = DateTime.Now.ToString("yyyyM");
        Assert.Matches("^" + datePart + "\\d+u42\\d{1,4}$", UtilityScript.GenerateOrderId());
        Assert.Matches("^" + datePart + "\\d+u42\\d{1,4}$", UtilityScript.GetOrderId());
    }

    [Fact]
    public void AddressesRoutesAndEventNamesFollowModeAndKey()
    {
        // Socket addresses for tournament and practice games are the cash server's socket.io path.
        // API routes use the practice or tournament base for those modes and the cash base for
        // private tables, and a key without a socket route gives an empty string.
        Assert.Equal(new Uri(GameConstants.CASH_GAME_URL + "/socket.io/"), GameConstants.Get_Socket_URL(GameMode.Tournament));
        Assert.Equal(GameConstants.Get_Socket_URL(GameMode.Cash), GameConstants.Get_Socket_URL(GameMode.Practice));
        Assert.Equal(GameConstants.PRACTICE_GAME_URL + "/getCard", GameConstants.GetSocketAPIURL(GameMode.Practice, Rummy.WebRequestKey.PickCard));
        Assert.Equal(GameConstants.CASH_GAME_URL + "/autoDrop", GameConstants.GetSocketAPIURL(GameMode.PrivateTable, Rummy.WebRequestKey.DropInNextTurn));
        Assert.Equal(GameConstants.TOURNAMENT_GAME_URL + "/sendShowCards", GameConstants.GetSocketAPIURL(GameMode.Tournament, Rummy.WebRequestKey.SubmitCards));
        Assert.Equal("", GameConstants.GetSocketAPIURL(GameMode.Cash, Rummy.WebRequestKey.GetRoomDetails));
        // GetUrl joins the common API base with the key's route, or gives an empty string for a
        // key that has no route.
        Assert.Equal(GameConstants.COMMON_API_URL + "/user/getPlayerProgress", GameConstants.GetUrl(Rummy.WebRequestKey.GetPlayerProgressData));
        Assert.Equal("", GameConstants.GetUrl(Rummy.WebRequestKey.Discard));
        Assert.Equal("remainingCardsAndTurn", GameConstants.GetResponseEvent(SocketEvents.ON_TURN_CHANGE));
        Assert.Equal("startPvtGameRes", GameConstants.GetResponseEvent(SocketEvents.PRIVATE_TABLE_START_RESP));
        Assert.Equal("leftFromTable", GameConstants.GetRequestEvent(RequestEvents.LEAVE_TABLE));
        // State codes are two lower-case letters. Names that share a prefix get different codes,
        // and an unknown state gives an empty string.
        Assert.Equal("wb", GameConstants.GetStateCode("West Bengal"));
        Assert.Equal("ch cg", GameConstants.GetStateCode("Chandigarh") + " " + GameConstants.GetStateCode("Chhattisgarh"));
        Assert.Equal("", GameConstants.GetStateCode("Atlantis"));
        // Every enum value has its event name.
        Assert.All(Enum.GetValues<SocketEvents>(), e => Assert.NotEqual("", GameConstants.GetResponseEvent(e)));
        Assert.All(Enum.GetValues<RequestEvents>(), e => Assert.NotEqual("", GameConstants.GetRequestEvent(e)));
    }
}

/// <summary>
/// This class joins the server collection, so ServerFixture has the local game server running
/// before these tests send requests.
/// </summary>
[Collection("server")]
public class RummyProgressTests
{
    /// <summary>Logs in over the login route and keeps the profile with its token, as the login screen does.</summary>
    private static void LogIn(string userName, string password)
    {
        // The response callback sets this flag. RunUntil's result is asserted, so a reply that
        // never arrives fails the test.
        bool done = false;
        CasinoGames.WebServices.instance.SendWebRequest(CasinoGames.RequestParameters.PostRequest(CasinoGames.WebRequestKey.Login,
            "{\"Item1\":\"" + userName + "\",\"Item2\":\"" + password + "\"}", response =>
            {
                JsonData reply = JsonMapper.ToObject(response.response);
                // The profile is parsed from the reply's data member, and the token sent beside it
                // is copied onto the profile before it is stored, because the progress fetch needs
                // it.
                PlayerGameDetails details = CasinoGames.JsonUtility.ParseIntoObject<PlayerGameDetails>(reply["data"].ToJson());
                details.userToken = reply["token"].ToString();
                PlayerDataManager.SetPlayerData(details);
                done = true;
            }));
        Assert.True(EngineHost.RunUntil(() => done));
    }

    private static (bool, UserGameDetails, string) FetchProgress()
    {
        (bool, UserGameDetails, string)? result = null;
        // The nullable tuple stays null until the callback runs, which tells a pending request
        // from an answered one.
        PlayerDataManager.FetchRummyUserProgressData((found, data, message) => result = (found, data, message));
        Assert.True(EngineHost.RunUntil(() => result != null));
        return result.Value;
    }

    [Fact]
    public void ProgressComesFromTheServerOrFailsWithItsMessage()
    {
        EngineHost.Reset();
        // The login and progress requests both go through WebServices, so its object is created
        // first.
        new GameObject("WebServices").AddComponent<CasinoGames.WebServices>();

        // With empty player details and no login, the fetch fails with no data and the
        // not-logged-in message.
        PlayerDataManager.SetPlayerData(new PlayerGameDetails());
        Assert.Equal((false, null, "User not loged in"), FetchProgress());

        LogIn("player2", "secret2");
        (bool found, UserGameDetails progress, string message) = FetchProgress();
        Assert.True(found, message);
        Assert.Equal(12, (int)progress.values["totalMatches"]);
        Assert.Equal(5, (int)progress.values["winMatches"]);

        // The test expects a fetch made after the stored token is overwritten to fail with the
        // server's invalid-token message.
        PlayerDataManager.GetPlayerGameDetails().userToken = "expired";
        Assert.Equal((false, null, "Invalid token"), FetchProgress());
    }
}
