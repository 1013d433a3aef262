/*
 * Converts between a table's bet buttons and the server's bet format. The Initialize methods walk
 * a table's child transforms and give each bet spot an id and a server bet-type code. The
 * button-based tables also hook each spot's BetButtonScript to the click callbacks, and every
 * method returns the resulting BetData list. ParseBetIntoServerReadableForm later groups those
 * BetData by type code through GetListOfBets and builds a code-keyed dictionary for bet placement.
 * ParseServerGivenBetData turns a server bet payload back into BetHistory entries.
 * GetSpecialBetNumber reverses the codes assigned by ParseIntoServerBetType and
 * InitializeAndarBaharTable, so codes used in both directions must stay in step.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using LitJson;
using System;

namespace CasinoGames
{
    /// <summary>
    /// This class is used for implementing  an analysis logic to send and receive a data from and to sever 
    /// as per request and response by player
    /// </summary>
    public static class BetUtility
    {
        /// <summary>
        /// This method is used to initializes all the Objects in Roulette table and get the required details of bet data
        /// </summary>
        /// <param name="bettingParent"></param>
        /// <returns></returns>
        public static List<BetData> InitialiszeRouletteTable(Transform bettingParent)
        {
            // Each child of bettingParent is a group of bet spots and each grandchild is one spot.
            // The result holds one BetData per grandchild, in child then grandchild order, and a
            // child with no children of its own adds nothing.
            List<BetData> betDataList = new List<BetData>();

            for (int i = 0; i < bettingParent.childCount; i++)
            {
                string totalBeType = bettingParent.GetChild(i).transform.name.ToLower();
                // A group whose lowercased name contains "spec" is special: each of its spots
                // carries its own type in its name. Any other group shares one code worked out
                // from the group name, e.g. a group named "Split Bets" gives "4" to all its spots.
                bool isSpecialBetType = totalBeType.Contains("spec") ? true : false;
                string server_readable = "0";

                //if it is not special bet then we need to calculate the bet vale for heads of the bet
                if (!isSpecialBetType)
                {
                    server_readable = ParseIntoServerBetType(totalBeType.ToLower());
                }

                for (int j = 0; j < bettingParent.GetChild(i).childCount; j++)
                {
                    if (isSpecialBetType)
                    {
                        // The spot name is passed unchanged because ParseIntoServerBetType
                        // lowercases it itself; a spot named "1_2_3_4_5_6_7_8_9_10_11_12" gets
                        // "7".
                        totalBeType = bettingParent.GetChild(i).GetChild(j).name;
                        //In this line we get the server readable information of individual bet type
                        server_readable = ParseIntoServerBetType(totalBeType);
                    }

                    //we add a new object of bet data with appropriate tag
                    betDataList.Add(BetData.CreateRouletteInstance(bettingParent.GetChild(i).GetChild(j).gameObject, server_readable));
                }
            }

            return betDataList;
        }


        /// <summary>
        /// This method is used to initializes all the buttons in Fun Target table and get the required details of bet data
        /// </summary>
        /// <param name="bettingParent"></param>
        /// <param name="onClickonNumber"></param>
        /// <param name="onLongPressOrRightClick"></param>
        /// <returns></returns>
        public static List<BetData> InitializeFunTargetTable(Transform bettingParent, Action<string> onClickonNumber, Action<string> onLongPressOrRightClick)
        {
            List<BetData> betDataList = new List<BetData>();

            // Transform.Find with a plain name looks only at direct children, so the buttons must
            // sit under a direct child named ChipsBg. If it is missing, Find returns null and
            // reading childCount throws.
            Transform funTargetTransform = bettingParent.Find("ChipsBg");
            for (int i = 0; i < funTargetTransform.childCount; i++)
            {
                // Ids are 1-based by sibling order, so the third child gets "3". Every bet here
                // uses type "0", so only the id tells them apart. The same id goes to
                // BetButtonScript.Init, so a click reports the id that matches this BetData. Each
                // child needs a BetButtonScript, or Init is called on null and throws.
                betDataList.Add(BetData.CreateFunTargetInstance(funTargetTransform.GetChild(i).gameObject, (i + 1).ToString(), "0"));
                funTargetTransform.GetChild(i).GetComponent<BetButtonScript>().Init((i + 1).ToString(), onClickonNumber, onLongPressOrRightClick);
            }

            return betDataList;
        }

        /// <summary>
        /// This method is used to initializes all the buttons in Fun Target Timer table and get the required details of bet data
        /// </summary>
        /// <param name="bettingParent"></param>
        /// <param name="onClickonNumber"></param>
        /// <param name="onLongPressOrRightClick"></param>
        /// <returns></returns>
        public static List<BetData> InitializeFunTargetTimerTable(Transform bettingParent, Action<string> onClickonNumber, Action<string> onLongPressOrRightClick)
        {
            List<BetData> betDataList = new List<BetData>();
                // Same scheme as InitializeFunTargetTable, except the buttons are the direct
                // children of bettingParent rather than of a ChipsBg child.
                for (int i = 0; i < bettingParent.childCount; i++)
                {
                    betDataList.Add(BetData.CreateFunTargetTimerInstance(bettingParent.GetChild(i).gameObject, (i + 1).ToString(), "0"));
                    bettingParent.GetChild(i).GetComponent<BetButtonScript>().Init((i + 1).ToString(), onClickonNumber, onLongPressOrRightClick);
                }

            return betDataList;
        }

        /// <summary>
        /// This method is used to initializes all the buttons in Andar Bahar table and get the required details of bet data
        /// </summary>
        /// <param name="bettingParent"></param>
        /// <param name="onClickonNumber"></param>
        /// <param name="onLongPressOrRightClick"></param>
        /// <returns></returns>
        public static List<BetData> InitializeAndarBaharTable(Transform bettingParent, Action<string> onClickonNumber, Action<string> onLongPressOrRightClick)
        {
            List<BetData> betDataList = new List<BetData>();

            // The first 13 children by sibling order become the numbered bets "1" to "13", all
            // with type "28". bettingParent needs at least 13 children, or GetChild throws.
            for (int i = 0; i < 13; i++)
            {
                betDataList.Add(BetData.CreateAndarBaharIntance(bettingParent.GetChild(i).gameObject, (i + 1).ToString(), "28"));
                bettingParent.GetChild(i).GetComponent<BetButtonScript>().Init((i + 1).ToString(), onClickonNumber, onLongPressOrRightClick);
            }

            // Each named bet is added only when the lookup finds it, so a missing one is skipped
            // without error and the list is shorter. The id is the name itself. Each code here is
            // the one GetSpecialBetNumber turns back into the same name ("22" and Heart, for
            // instance), so history parsed by ParseServerGivenBetData names the same id.
            string m_betType = "Heart";
            if (CommonUtility.TryGetComponentInChild(bettingParent, m_betType, out BetButtonScript heart_componenet))
            {
                betDataList.Add(BetData.CreateAndarBaharIntance(heart_componenet.gameObject, m_betType, "22"));
                heart_componenet.Init(m_betType, onClickonNumber, onLongPressOrRightClick);
            }

            m_betType = "Spade";
            if (CommonUtility.TryGetComponentInChild(bettingParent, m_betType, out BetButtonScript spade_componenet))
            {
                betDataList.Add(BetData.CreateAndarBaharIntance(spade_componenet.gameObject, m_betType, "25"));
                spade_componenet.Init(m_betType, onClickonNumber, onLongPressOrRightClick);
            }

            m_betType = "Diamond";
            if (CommonUtility.TryGetComponentInChild(bettingParent, m_betType, out BetButtonScript diamond_componenet))
            {
                betDataList.Add(BetData.CreateAndarBaharIntance(diamond_componenet.gameObject, m_betType, "23"));
                diamond_componenet.Init(m_betType, onClickonNumber, onLongPressOrRightClick);
            }

            m_betType = "Club";
            if (CommonUtility.TryGetComponentInChild(bettingParent, m_betType, out BetButtonScript club_componenet))
            {
                betDataList.Add(BetData.CreateAndarBaharIntance(club_componenet.gameObject, m_betType, "24"));
                club_componenet.Init(m_betType, onClickonNumber, onLongPressOrRightClick);
            }

            m_betType = "RedCards";
            if (CommonUtility.TryGetComponentInChild(bettingParent, m_betType, out BetButtonScript redcard_componenet))
            {
                betDataList.Add(BetData.CreateAndarBaharIntance(redcard_componenet.gameObject, m_betType, "20"));
                redcard_componenet.Init(m_betType, onClickonNumber, onLongPressOrRightClick);
            }

            m_betType = "BlackCards";
            if (CommonUtility.TryGetComponentInChild(bettingParent, m_betType, out BetButtonScript blackCardcomponent))
            {
                betDataList.Add(BetData.CreateAndarBaharIntance(blackCardcomponent.gameObject, m_betType, "21"));
                blackCardcomponent.Init(m_betType, onClickonNumber, onLongPressOrRightClick);
            }

            m_betType = "AceToSix";
            if (CommonUtility.TryGetComponentInChild(bettingParent, m_betType, out BetButtonScript aceToSix_component))
            {
                betDataList.Add(BetData.CreateAndarBaharIntance(aceToSix_component.gameObject, m_betType, "26"));
                aceToSix_component.Init(m_betType, onClickonNumber, onLongPressOrRightClick);
            }
            // Seven uses "34" rather than the next number in the run; GetSpecialBetNumber maps
            // "34" back to "Seven", so the two must change together.
            m_betType = "Seven";
            if (CommonUtility.TryGetComponentInChild(bettingParent, m_betType, out BetButtonScript seven_component))
            {
                betDataList.Add(BetData.CreateAndarBaharIntance(seven_component.gameObject, m_betType, "34"));
                seven_component.Init(m_betType, onClickonNumber, onLongPressOrRightClick);
            }

            m_betType = "EightToKing";
            if (CommonUtility.TryGetComponentInChild(bettingParent, m_betType, out BetButtonScript eight_king_component))
            {
                betDataList.Add(BetData.CreateAndarBaharIntance(eight_king_component.gameObject, m_betType, "27"));
                eight_king_component.Init(m_betType, onClickonNumber, onLongPressOrRightClick);
            }

            m_betType = "Andar";
            if (CommonUtility.TryGetComponentInChild(bettingParent, m_betType, out BetButtonScript andar_component))
            {
                betDataList.Add(BetData.CreateAndarBaharIntance(andar_component.gameObject, m_betType, "18"));
                andar_component.Init(m_betType, onClickonNumber, onLongPressOrRightClick);
            }

            m_betType = "Bahar";
            if (CommonUtility.TryGetComponentInChild(bettingParent, m_betType, out BetButtonScript bahar_component))
            {
                betDataList.Add(BetData.CreateAndarBaharIntance(bahar_component.gameObject, m_betType, "19"));
                bahar_component.Init(m_betType, onClickonNumber, onLongPressOrRightClick);
            }

            // Result order is the 13 numbered bets, then whichever named bets were found, in the
            // order checked above.
            return betDataList;
        }


        /// <summary>
        /// This method is used to initializes all the buttons in Dragon Vs Tiger table and get the required details of bet data
        /// </summary>
        /// <param name="bettingParent"></param>
        /// <param name="onClickonNumber"></param>
        /// <param name="onLongPressOrRightClick"></param>
        /// <returns></returns>
        public static List<BetData> InitializeDragonVsTigerTable(Transform bettingParent, Action<string> onClickonNumber, Action<string> onLongPressOrRightClick)
        {
            List<BetData> betDataList = new List<BetData>();

            // Identical to InitializeFunTargetTimerTable apart from the BetData factory: direct
            // children, ids "1" upward, type "0".
            for (int i = 0; i < bettingParent.childCount; i++)
            {
                betDataList.Add(BetData.CreateDragonVsTigerInstance(bettingParent.GetChild(i).gameObject, (i + 1).ToString(), "0"));
                bettingParent.GetChild(i).GetComponent<BetButtonScript>().Init((i + 1).ToString(), onClickonNumber, onLongPressOrRightClick);
            }

            return betDataList;
        }


        /// <summary>
        /// This method receive the response from sever and gets the data into appropriate object of Bet History
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static List<BetHistory> ParseServerGivenBetData(JsonData data)
        {
            // An empty object or array serialises to two characters and returns null rather than
            // an empty list, so callers must test for null. Any payload of three characters or
            // fewer does the same.
            if (data.ToJson().Length <= 3)
            {
                return null;
            }
            List<BetHistory> betHistoryList = new List<BetHistory>();

            // The Newtonsoft dictionary serves only to list the top-level keys; each value is then
            // read back from the LitJson data by key. data must therefore be a JSON object whose
            // keys are server bet-type codes.
            Dictionary<string, object> jsonDataFormat = JsonUtility.ParseIntoObject<Dictionary<string, object>>(data.ToJson());

            List<string> keys = new List<string>();
            foreach (KeyValuePair<string, object> kvp in jsonDataFormat)
            {
                keys.Add(kvp.Key);
            }

            for (int i = 0; i < keys.Count; i++)
            {
                //If server data is array its means it contains first position single data but others are with different positions or combinatiosn
                if (keys[i] == "0" || keys[i] == "28")
                {
                    // Codes "0" and "28" hold position-to-amount objects, either as an array or as
                    // a single object. For example {"0":[{"17":20},{"5":10}]} yields
                    // BetHistory("17", 20) and BetHistory("5", 10).
                    if (data[keys[i]].IsArray)
                    {
                        var jsonData = JsonUtility.ParseIntoObject<List<Dictionary<string, long>>>(data[keys[i]].ToJson());
                        betHistoryList.AddRange(ParseDataIntoBetHistory(jsonData));
                    }
                    else
                    {
                        var jsonData = JsonUtility.ParseIntoObject<Dictionary<string, long>>(data[keys[i]].ToJson());

                        betHistoryList.AddRange(ParseDataIntoBetHistory(jsonData));
                    }
                }
                else if (keys[i] == "4" || keys[i] == "10" || keys[i] == "11" || keys[i] == "12")
                {
                    // Codes "4", "10", "11" and "12" use the inverted shape, where each object's
                    // key is the amount and its value the array of positions.
                    // {"4":[{"100":[1,2]}]} yields position "1_2" with amount 100. These values
                    // must be arrays, or deserialising fails.
                    var jsonData = JsonUtility.ParseIntoObject<List<Dictionary<string, long[]>>>(data[keys[i]].ToJson());
                    betHistoryList.AddRange(ParseDataIntoBetHistory(jsonData));
                }
                else
                {
                    // Any other code carries a bare amount, and its position comes from
                    // GetSpecialBetNumber. {"7":50} gives position "1_2_3_4_5_6_7_8_9_10_11_12"
                    // with 50, and {"22":30} gives "Heart". An unmapped code gets position "0",
                    // and a non-numeric value makes double.Parse throw.
                    betHistoryList.Add(new BetHistory(GetSpecialBetNumber(keys[i]), double.Parse(data[keys[i]].ToString())));
                }
            }
            return betHistoryList;
        }

        /// <summary>
        /// This method simply receives the dictionary type of data and parses into appropriate Bet History
        /// </summary>
        /// <param name="dictionaryData"></param>
        /// <returns></returns>
        private static List<BetHistory> ParseDataIntoBetHistory(Dictionary<string, long> dictionaryData)
        {
            // Each key is a bet position and each value its amount, giving one BetHistory per pair
            // in the dictionary's enumeration order.
            List<BetHistory> betHistoryData = new List<BetHistory>();

            foreach (KeyValuePair<string, long> item in dictionaryData)
            {
                //bet histrory is only supports bet pos and bet amt
                betHistoryData.Add(new BetHistory(item.Key, item.Value));
            }

            return betHistoryData;
        }

        private static List<BetHistory> ParseDataIntoBetHistory(List<Dictionary<string, long>> dictionaryData)
        {
            // Flattens a list of position-to-amount objects into one list, keeping list order.
            List<BetHistory> betHistoryData = new List<BetHistory>();

            for (int i = 0; i < dictionaryData.Count; i++)
            {
                foreach (KeyValuePair<string, long> item in dictionaryData[i])
                {
                    //bet histrory is only supports bet pos and bet amt
                    betHistoryData.Add(new BetHistory(item.Key, item.Value));
                }
            }

            return betHistoryData;
        }

        private static List<BetHistory> ParseDataIntoBetHistory(List<Dictionary<string, long[]>> dictionaryData)
        {
            List<BetHistory> betHistoryData = new List<BetHistory>();

            for (int i = 0; i < dictionaryData.Count; i++)
            {
                foreach (KeyValuePair<string, long[]> item in dictionaryData[i])
                {
                    // Positions are joined with "_" and no trailing separator, so [1,2,4,5]
                    // becomes "1_2_4_5". An empty array leaves the position empty.
                    string position = "";
                    //bet histrory is only supports bet pos and bet amt
                    long[] array = item.Value;
                    for (int j = 0; j < array.Length; j++)
                    {
                        position += array[j];
                        if (j < array.Length - 1)
                        {
                            position += "_";
                        }
                    }
                    // The amount comes from the object's key here, so a key that is not numeric
                    // makes double.Parse throw.
                    betHistoryData.Add(new BetHistory(position, double.Parse(item.Key)));
                }
            }
            return betHistoryData;
        }

        /// <summary>
        /// This metod is used to get the data in required format(Which server understands) for bet placement
        /// </summary>
        /// <param name="betData"></param>
        /// <param name="m_scene"></param>
        /// <returns></returns>
        public static Dictionary<object, object> ParseBetIntoServerReadableForm(this List<BetData> betData, Scenes m_scene)
        {
            // Only BetData with a positive total take part, grouped by type code in order of first
            // appearance.
            List<BetLocalData> betData_List = GetListOfBets(betData);
            // These five scenes send one entry per type code. Every other scene sends all bets as
            // a single list under key "0".
            bool isSpecialRequest = m_scene == Scenes.AmericanRoulette || m_scene == Scenes.RouletteTimer
                || m_scene == Scenes.FunCasino || m_scene == Scenes.AndarBahar || m_scene == Scenes.SuperOver;

            Dictionary<object, object> toServerData = new Dictionary<object, object>();

            if (isSpecialRequest)
            {
                for (int i = 0; i < betData_List.Count; i++)
                {
                    string beType = betData_List[i].betType;
                    // These list-type codes get a list of single-pair objects, the same shapes
                    // ParseServerGivenBetData reads back for them.
                    if (beType == "0" || beType == "4" || beType == "10" || beType == "11" || beType == "12" || beType == "28")
                    {
                        List<object> list = new List<object>();
                        for (int j = 0; j < betData_List[i].betHistory.Count; j++)
                        {
                            Dictionary<object, object> innerData = new Dictionary<object, object>();
                            // A position containing "_" covers several numbers and is sent in the
                            // inverted shape, with the amount as key and int positions as value.
                            // For example, "1_2" with 100 becomes {100:[1,2]}; otherwise the pair
                            // is position to amount, as in {"17":20}. The long cast drops any
                            // fraction, so 12.5 is sent as 12, and a non-numeric part makes
                            // ConvertoToInt throw.
                            if (betData_List[i].betHistory[j].betPosition.Contains("_"))
                            {
                                string[] pos = betData_List[i].betHistory[j].betPosition.Split('_');
                                innerData.Add((long)betData_List[i].betHistory[j].betAmount, pos.ConvertoToInt());
                                list.Add(innerData);
                                continue;
                            }
                            innerData.Add(betData_List[i].betHistory[j].betPosition, (long)betData_List[i].betHistory[j].betAmount);
                            list.Add(innerData);
                        }
                        // GetListOfBets yields each code once, so Add meets no duplicate key here.
                        toServerData.Add(beType, list);
                    }
                    else
                    {
                        if (betData_List[i].betHistory.Count > 0)
                        {
                            // Other codes send a bare amount taken from the first grouped entry
                            // only; further entries with the same code add nothing to the output.
                            toServerData.Add(beType, (long)betData_List[i].betHistory[0].betAmount);
                        }
                    }
                }
            }
            else
            {
                // Here the type code is dropped. Every bet, even one whose position contains "_",
                // becomes a position-to-amount pair in one list under "0".
                List<object> list = new List<object>();

                for (int i = 0; i < betData_List.Count; i++)
                {
                    for (int j = 0; j < betData_List[i].betHistory.Count; j++)
                    {
                        Dictionary<object, object> innerData = new Dictionary<object, object>();
                        innerData.Add(betData_List[i].betHistory[j].betPosition, (long)betData_List[i].betHistory[j].betAmount);
                        list.Add(innerData);
                    }
                }
                toServerData.Add("0", list);
            }

            return toServerData;
        }

        /// <summary>
        /// This method is used to gets all the list of Bets
        /// </summary>
        /// <param name="betDataList"></param>
        /// <returns></returns>
        private static List<BetLocalData> GetListOfBets(List<BetData> betDataList)
        {
            List<BetLocalData> betLocalDatalist = new List<BetLocalData>();

            // Groups are found by a linear search over those built so far, so n bets across m
            // codes cost about n times m comparisons. Each kept BetData becomes one BetHistory in
            // its group.
            for (int i = 0; i < betDataList.Count; i++)
            {
                // Bets with zero or negative totals are left out, so a group exists only for codes
                // that carry a stake.
                if (betDataList[i].totalBetAmt <= 0)
                {
                    continue;
                }
                bool added = false;
                for (int k = 0; k < betLocalDatalist.Count; k++)
                {
                    if (betLocalDatalist[k].betType == betDataList[i].betTypeIndex)
                    {
                        betLocalDatalist[k].betHistory.Add(new BetHistory(betDataList[i]));

                        added = true;
                        break;
                    }
                }
                if (!added)
                {
                    // Starts a new group with this bet; BetLocalData creates its list up front, so
                    // Add works at once.
                    BetLocalData data = new BetLocalData();
                    data.betType = betDataList[i].betTypeIndex;
                    data.betHistory.Add(new BetHistory(betDataList[i]));
                    betLocalDatalist.Add(data);
                }
            }

            return betLocalDatalist;
        }

        public static int ConvertoToInt(this string str)
        {
            // Null or empty input gives 0. Otherwise int.Parse applies, so text such as "a", or a
            // value beyond int range, throws.
            if (string.IsNullOrEmpty(str))
            {
                return 0;
            }
            return int.Parse(str);
        }

        public static int[] ConvertoToInt(this string[] str)
        {
            // Element-wise version: "1__2".Split('_') gives ["1","","2"], which becomes [1,0,2]
            // because empty parts turn into 0.
            int[] array = new int[str.Length];
            for (int i = 0; i < str.Length; i++)
            {
                if (string.IsNullOrEmpty(str[i]))
                {
                    array[i] = 0;
                    continue;
                }
                array[i] = int.Parse(str[i]);
            }
            return array;
        }

        private static string GetSpecialBetNumber(string betType)
        {

            // Turns a server code into the position string or name stored in BetHistory. The
            // fixed-group codes return the same number lists that ParseIntoServerBetType maps to
            // them, and codes 18 to 27 and 34 return the names paired with them in
            // InitializeAndarBaharTable. ParseServerGivenBetData handles "0", "4", "10", "11",
            // "12" and "28" before reaching this method. Any unknown code returns "0".
            switch (betType)
            {
                case "0":
                    return "Straight";
                case "4":
                    return "Split";
                case "10":
                    return "Street";
                case "11":
                    return "Corner";
                case "12":
                    return "Line";
                case "7":
                    return "1_2_3_4_5_6_7_8_9_10_11_12";
                case "8":
                    return "13_14_15_16_17_18_19_20_21_22_23_24";
                case "9":
                    return "25_26_27_28_29_30_31_32_33_34_35_36";
                case "5":
                    return "1_2_3_4_5_6_7_8_9_10_11_12_13_14_15_16_17_18";
                case "6":
                    return "19_20_21_22_23_24_25_26_27_28_29_30_31_32_33_34_35_36";
                case "1":
                    return "2_4_6_8_10_12_14_16_18_20_22_24_26_28_30_32_34_36";
                case "2":
                    return "1_3_5_7_9_11_13_15_17_19_21_23_25_27_29_31_33_35";
                case "13":
                    return "1_3_5_7_9_12_14_16_18_19_21_23_25_27_30_32_34_36";
                case "14":
                    return "2_4_6_8_10_11_13_15_17_20_22_24_26_28_29_31_33_35";
                case "15":
                    return "1_4_7_10_13_16_19_22_25_28_31_34";
                case "16":
                    return "2_5_8_11_14_17_20_23_26_29_32_35";
                case "17":
                    return "3_6_9_12_15_18_21_24_27_30_33_36";
                case "18":
                    return "Andar";
                case "19":
                    return "Bahar";
                case "20":
                    return "RedCards";
                case "21":
                    return "BlackCards";
                case "22":
                    return "Heart";
                case "23":
                    return "Diamond";
                case "24":
                    return "Club";
                case "25":
                    return "Spade";
                case "26":
                    return "AceToSix";
                case "27":
                    return "EightToKing";
                case "34":
                    return "Seven";
                case "28":
                    return "0";
                default:
                    return "0";
            }
        }

        private static string ParseIntoServerBetType(string betType)
        {
            // The name is lowercased, then tested by substring in a fixed order where the first
            // match wins. "Straight Up" gives "0" via "stra" and "Street" gives "10" via "stre". A
            // name containing both "split" and "line" gives "4", because split is tested first.
            betType = betType.ToLower();
            if (betType.Contains("stra"))
            {
                return "0";
            }
            if (betType.Contains("split"))
            {
                return "4";
            }
            if (betType.Contains("stre"))
            {
                return "10";
            }
            if (betType.Contains("corn"))
            {
                return "11";
            }
            if (betType.Contains("line"))
            {
                return "12";
            }

            // Exact number lists are tried next, then labels matched by substring, so "1st Twelve"
            // and "1_2_3_4_5_6_7_8_9_10_11_12" both give "7".
            switch (betType)
            {
                case "1_2_3_4_5_6_7_8_9_10_11_12":
                    return "7";
                case "13_14_15_16_17_18_19_20_21_22_23_24":
                    return "8";
                case "25_26_27_28_29_30_31_32_33_34_35_36":
                    return "9";
                case "1_2_3_4_5_6_7_8_9_10_11_12_13_14_15_16_17_18":
                    return "5";
                case "19_20_21_22_23_24_25_26_27_28_29_30_31_32_33_34_35_36":
                    return "6";
                case "2_4_6_8_10_12_14_16_18_20_22_24_26_28_30_32_34_36":
                    return "1";
                case "1_3_5_7_9_11_13_15_17_19_21_23_25_27_29_31_33_35":
                    return "2";
                case "1_3_5_7_9_12_14_16_18_19_21_23_25_27_30_32_34_36":
                    return "13";
                case "2_4_6_8_10_11_13_15_17_20_22_24_26_28_29_31_33_35":
                    return "14";
                case "1_4_7_10_13_16_19_22_25_28_31_34":
                    return "15";
                case "2_5_8_11_14_17_20_23_26_29_32_35":
                    return "16";
                case "3_6_9_12_15_18_21_24_27_30_33_36":
                    return "17";
                default:
                    if (betType.Contains("1st twe"))
                    {
                        return "7";
                    }
                    if (betType.Contains("2nd twe"))
                    {
                        return "8";
                    }
                    if (betType.Contains("3rd twe"))
                    {
                        return "9";
                    }
                    if (betType.Contains("1 to 18"))
                    {
                        return "5";
                    }
                    if (betType.Contains("19 to 36"))
                    {
                        return "6";
                    }
                    if (betType.Contains("even"))
                    {
                        return "1";
                    }
                    if (betType.Contains("odd"))
                    {
                        return "2";
                    }
                    // Labels are tried top to bottom, so a name containing several of them, such
                    // as both "red" and "3rd row", takes the first one tested, here "13".
                    if (betType.Contains("red"))
                    {
                        return "13";
                    }
                    if (betType.Contains("black"))
                    {
                        return "14";
                    }
                    if (betType.Contains("1st row"))
                    {
                        return "15";
                    }
                    if (betType.Contains("2nd row"))
                    {
                        return "16";
                    }
                    if (betType.Contains("3rd row"))
                    {
                        return "17";
                    }
                    // An unrecognised name is logged and falls through to "0", the same code a
                    // straight bet gets, so it still produces a bet entry.
                    Debug.LogError("Unhandled bet type found = " + betType);
                    break;
            }
            return "0";
        }
    }

    /// <summary>
    /// One group built by GetListOfBets: a server bet-type code and the BetHistory entries staked
    /// on it. The list starts empty, so callers can add to a new instance straight away.
    /// </summary>
    public class BetLocalData
    {
        public string betType;
        public List<BetHistory> betHistory = new List<BetHistory>();
    }
}
