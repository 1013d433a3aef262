/*
 * Static helpers and extension methods shared across the game: UI sizing and container clearing,
 * avatar loading, form field checks, a reversible number-per-character encoding, order ids, player
 * level maths, and card hand tests such as sequence, pair and same colour. The card helpers build
 * on each other: SortCards and IsSequence rely on SortIfA23 to treat A, 2, 3 as a run. Several of
 * them reorder the caller's list in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TeenPatti
{
    public static class Utility
    {
        private const int MINIMUM_COIN_TEXT_LENGTH = 3; 

        public static void EmptyContainer(this Transform t)
        {
            // Destroy is deferred to the end of the frame, so childCount stays the same during the
            // loop and every child is reached.
            for (int i = 0; i < t.childCount; i++)
            {
                GameObject.Destroy(t.GetChild(i).gameObject);
            }
        }

        public static Vector2 GetSizeDelta(this RectTransform rect, Canvas canvas)
        {
            // Returns the on-screen size; for example, a rect 100 wide with scale 2 under a canvas
            // scaled 0.5 gives 100.
            Vector2 delta = new Vector2(rect.rect.width, rect.rect.height);
            delta.x *= canvas.transform.localScale.x * rect.localScale.x;
            delta.y *= canvas.transform.localScale.y * rect.localScale.y;
            return delta;
        }

        public static bool IsEven(this int i)
        {
            return (i % 2) == 0;
        }

        public static Sprite LoadLocalSprite(this string m_spriteName)
        {
            // A null or empty name loads Avatars/default; otherwise the sprite is looked up by
            // name under Resources/Avatars.
            if (!string.IsNullOrEmpty(m_spriteName))
            {
                return Resources.Load<Sprite>("Avatars/" + m_spriteName);
            }
            return Resources.Load<Sprite>("Avatars/default");
        }

        public static bool IsValidEmailId(string enteredText)
        {
            // Requires at least 3 characters and exactly one @ with text on both sides, so "a@b"
            // passes and "a@@b" fails; no domain or character rules are checked.
            if (enteredText.Length < 3)
                return false;
            if (!enteredText.Contains("@"))
                return false;
            string[] splitText = enteredText.Split('@');
            if (splitText.Length != 2)
                return false;
            if (splitText[0].Length < 1)
                return false;
            if (splitText[1].Length < 1)
                return false;
            return true;
        }

        public static string ParseIntoString(this System.Object jsonObject)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(jsonObject);
        }

        public static string EncodeData(string dataToEncode, int encodingKey)
        {
            if (dataToEncode.Length < 0)
                return "";

            string encodedData = "";

            for (int i = 0; i < dataToEncode.Length; i++)
            {
                // Each character becomes its code plus the key, followed by an underscore; for
                // example, code 65 with key 3 gives "68_".
                int charData = System.Convert.ToInt32(dataToEncode[i]);
                charData += encodingKey;
                encodedData = encodedData + (charData).ToString() + "_";
            }
            return encodedData;
        }

        public static string DecodeData(string dataToDecode, int decodingKey)
        {
            if (dataToDecode.Length < 0)
                return "";

            // The trailing underscore leaves an empty last piece, which the length check skips;
            // any non-numeric piece makes int.Parse throw.
            string[] arrayToDecode = dataToDecode.Split('_');
            string decodedData = "";

            for (int i = 0; i < arrayToDecode.Length; i++)
            {
                if (arrayToDecode[i].Length > 0)
                { 
                    int value = int.Parse(arrayToDecode[i]);
                    value -= decodingKey;
                    decodedData = decodedData + ((char)value).ToString();
                }
            }
            return decodedData;
        }



        public static string GetOrderId()
        {
            // The parts are joined without zero padding, so the length varies with the date, time
            // and user id; the random suffix runs from 1 to 9999 because Range excludes its upper
            // bound.
            return System.DateTime.Now.Year.ToString() +
            System.DateTime.Now.Month.ToString() +
            System.DateTime.Now.Day.ToString() +
            System.DateTime.Now.Hour.ToString() +
            System.DateTime.Now.Minute.ToString() +
            System.DateTime.Now.Second.ToString() +
            GlobalGameManager.USER_ID.ToString() +
            UnityEngine.Random.Range(1, 10000).ToString();
        }

        public static bool IsValidPassword(string password)
        {
            if (password.Length < 6)
                return false;
            else return true;
        }

        public static string DeleteDecimals(string num)
        {
            // Formats to exactly two decimals; for example, "12.5" becomes "12.50".
            return float.Parse(num).ToString("0.00");
        }

        public static Texture2D DuplicateTexture(Texture2D source)
        {
            RenderTexture renderTex = RenderTexture.GetTemporary(
                        source.width,
                        source.height,
                        0,
                        RenderTextureFormat.Default,
                        RenderTextureReadWrite.Linear);
            // The copy goes through a temporary render texture because ReadPixels reads from the
            // active render target; the previous target is restored and the temporary is released
            // afterwards.
            Graphics.Blit(source, renderTex);
            RenderTexture previous = RenderTexture.active;
            RenderTexture.active = renderTex;
            Texture2D readableTexture = new Texture2D(source.width, source.height);
            readableTexture.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
            readableTexture.Apply();
            RenderTexture.active = previous;
            RenderTexture.ReleaseTemporary(renderTex);
            return readableTexture;
        }

        //get user level
        public static int[] GetUserLevel(PlayerProgressData playerProgressData)
        {
            // Points are two per win plus one per match played, summed over winMatches, so
            // totalMatches must be at least as long. The level starts at 1 and rises each time the
            // points reach a threshold that starts at 10 and doubles. For example, 3 wins and 5
            // matches give 11 points: 11 >= 10 makes level 2 with threshold 20, so the result is
            // {2, 11, 20}.
            int totalPoints = 0;
            for (int i = 0; i < playerProgressData.winMatches.Length; i++)
            {
                totalPoints = totalPoints + (playerProgressData.winMatches[i] * 2) + playerProgressData.totalMatches[i];
            }

            int level = 1;
            bool isNextStageFound = false;

            int nextLevelThreshold = 10;

            while (!isNextStageFound)
            {
                if (totalPoints >= nextLevelThreshold)
                {
                    level++;
                    nextLevelThreshold *= 2;
                }
                else
                {
                    isNextStageFound = true;
                }
            }

            return new int[] { level, totalPoints, nextLevelThreshold };
        }

        public static bool IsValidAdharNo(string enteredText)
        {
            // Exactly 12 characters, all digits.
            if (enteredText.Length < 12 || enteredText.Length>12)
                return false;

            for(int i =0; i < enteredText.Length; i++)
            {
                if(!char.IsDigit(enteredText[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The remaining field checks test length only, except the account number, which must also
        /// be all digits.
        /// </summary>
        public static bool IsValidPanNo(string enteredText)
        {
            if (enteredText.Length != 10)
                return false;
            return true;
        }
        public static bool IsValidAccountNo(string enteredText)
        {
            if (enteredText.Length < 6)
                return false;

            for (int i = 0; i < enteredText.Length; i++)
            {
                if (!char.IsDigit(enteredText[i]))
                    return false;
            }
            return true;
        }

        public static bool IsValidAccountHolderName(string enteredText)
        {
            if (enteredText.Length < 3)
                return false;
            return true;
        }

        public static bool IsValidIFSC(string enteredText)
        {
            // Accepts 6 to 11 characters inclusive.
            if (enteredText.Length < 6 || enteredText.Length > 11)
                return false;

            return true;
        }

        public static bool IsValidBannkName(string enteredText)
        {
            if (enteredText.Length < 1)
                return false;
            return true;
        }
        public static bool IsValidbankAddress(string enteredText)
        {
            if (enteredText.Length < 5)
                return false;
            return true;
        }

        public static bool IsValidBranchName(string enteredText)
        {
            if (enteredText.Length < 3)
                return false;
            return true;
        }

        public static void Shuffle<T>(this IList<T> list)
        {
            // Fisher–Yates shuffle from the end: k falls in 0 to n because Range's int upper bound
            // is exclusive, so a card may swap with itself.
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = UnityEngine.Random.Range(0, n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }


        public static void SortCards(this List<CardDataTeenPatti> list,bool withA23Check=true)
        {
            // With the check on, a hand holding A, 2 and 3 is rewritten as exactly those three in
            // that order, and the number sort is skipped.
            if(withA23Check)
            {
             bool isA23 = false;
             list.SortIfA23(out isA23,true);
                if (isA23)
                    return;
            }
            

            // Bubble sort ascending by cardNumber enum value, done in place; lists of one or zero
            // cards are left untouched.
            for (int i = 0; i <= list.Count - 2; i++)
            {
                for (int j = 0; j <= list.Count - 2; j++)
                {
                    if (list[j].cardNumber > list[j + 1].cardNumber)
                    {
                        CardDataTeenPatti temp = list[j + 1];
                        list[j + 1] = list[j];
                        list[j] = temp;
                    }
                }
            }
        }

        public static bool IsAllColorSame(this List<CardDataTeenPatti> list)
        {
            // An empty list counts as all the same colour, since 0 equals the count.
            int sameCount = 0;
            CardColor firstColor = CardColor.CLUB;
            for(int k =0; k < list.Count; k++)
            {
                if(k==0)
                {
                firstColor = list[k].cardColor;
                    sameCount++;
                }
            else
                if(firstColor==list[k].cardColor)
                {
                    sameCount++;
                }

            }
            return sameCount == list.Count;
        }

        public static bool IsAllNumberSame(this List<CardDataTeenPatti> list)
        {
            int sameCount = 0;
            CardNumberTeenPatti firstNumber = CardNumberTeenPatti.ACE;
            for (int k = 0; k < list.Count; k++)
            {
                if (k == 0)
                {
                    firstNumber = list[k].cardNumber;
                    sameCount++;
                }
                else
                if (firstNumber == list[k].cardNumber)
                {
                    sameCount++;
                }

            }
            return sameCount == list.Count;
        }

        //A 2 3 is special and cannot be sorted by card number, so this function reports
        //whether A23 is present and, if asked, orders it as A, 2, 3
        public static void SortIfA23(this List<CardDataTeenPatti> list, out bool isA23,bool isSort = false)
        {
            bool isFoundA = false;
            bool isFoundTwo = false;
            bool isFoundThree = false;

            // Only presence is checked, so extra cards or duplicates still count; with duplicates,
            // the last matching card of each number is kept.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].cardNumber == CardNumberTeenPatti.ACE)
                    isFoundA = true;

                if (list[i].cardNumber == CardNumberTeenPatti.TWO)
                    isFoundTwo = true;

                if (list[i].cardNumber == CardNumberTeenPatti.THREE)
                    isFoundThree = true;
            }

            if (isFoundA && isFoundTwo && isFoundThree)
            {
                Debug.LogError("A23 found");
                List<CardDataTeenPatti> a23 = new List<CardDataTeenPatti>();
                a23.Add(null);
                a23.Add(null);
                a23.Add(null);
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].cardNumber == CardNumberTeenPatti.ACE)
                        a23[0] = list[i];

                    if (list[i].cardNumber == CardNumberTeenPatti.TWO)
                        a23[1] = list[i];

                    if (list[i].cardNumber == CardNumberTeenPatti.THREE)
                        a23[2] = list[i];
                }
                // The copy writes a23 by list position, so sorting expects a list of at most three
                // cards.
                if(isSort)
                {
                for (int i = 0; i < list.Count; i++)
                {
                    list[i] = a23[i];
                }
                }

                isA23 = true;
            }
            else
            {
                isA23 = false;
            }
        }

        public static bool IsSequence(this List<CardDataTeenPatti> list)
        {
           // Sorts the caller's list in place first. After that, A, 2, 3 counts as a run;
           // otherwise each next number must be exactly one above the last, so 4, 5, 6 passes and
           // 4, 5, 7 fails.
           list.SortCards();
            bool isA23 = false;
            list.SortIfA23(out isA23);
            if (isA23)
                return true;

            bool isSeqFound = true;

            for (int i = 0; i < list.Count - 1; i++)
            {
                if (list[i + 1].cardNumber - list[i].cardNumber != 1)
                {
                    isSeqFound = false;
                    break;
                }
            }
            return isSeqFound;
        }

        public static bool IsPair(this List<CardDataTeenPatti> list)
        {
            bool isPairFound = false;

            // Checks neighbours and also first against last, so for three cards a pair is found in
            // any order; for example, 5, 9, 5 is caught by the final check. The list must not be
            // empty.
            for (int i = 0; i < list.Count - 1; i++)
            { 
                if (list[i + 1].cardNumber - list[i].cardNumber == 0)
                {
                    isPairFound = true;
                    break;
                }
            }

            if (!isPairFound && (list[0].cardNumber - list[list.Count - 1].cardNumber) == 0)
            {
                isPairFound = true;
            }
            return isPairFound;
        }

        public static bool IsLondonPossible(this List<CardDataTeenPatti> list)
        {
            bool isLondonPossible = false;
            // True when any two cards share both number and colour.
            for (int i = 0; i < list.Count - 1; i++)
            {
                for(int j = i+1; j < list.Count; j++)
                {
                    if(list[i].cardNumber==list[j].cardNumber  && list[i].cardColor == list[j].cardColor)
                    {
                        isLondonPossible = true;
                        break;
                    }
                }
                if (isLondonPossible)
                    break;

            }

            
            return isLondonPossible;
        }

        public static CardNumberTeenPatti GetPairCard(this List<CardDataTeenPatti> list,bool isPair=true)
        {
            bool isPairFound = false;
            CardNumberTeenPatti num = CardNumberTeenPatti.TWO;
            // With isPair false it returns the odd card instead: a match at positions 0 and 1
            // returns card 2, a match at 1 and 2 returns card 0, and a first-last match returns
            // card 1. For example, 7, 7, K gives 7 or K. With no pair found it returns TWO.
            for (int i = 0; i < list.Count - 1; i++)
            {
                if (list[i + 1].cardNumber - list[i].cardNumber == 0)
                {
                    isPairFound = true;
                    num = isPair? list[i].cardNumber : list[i==0?2:0].cardNumber;
                    break;
                }
            }

            if (!isPairFound && (list[0].cardNumber - list[list.Count - 1].cardNumber) == 0)
            {
                isPairFound = true;
                num = isPair ? list[0].cardNumber : list[1].cardNumber;
            }
            return num;
        }

        public static int GetHighestCardValue(this List<CardDataTeenPatti> list,int degree=0)
        {
            // Sorts a copy ascending without the A23 rule and returns the number at position
            // degree as an int, so degree 0 gives the lowest enum value; the caller's list is
            // untouched.
            List<CardDataTeenPatti> newList = new List<CardDataTeenPatti>(list);
            newList.SortCards(false);
            return (int)newList[degree].cardNumber;
        }

        public static bool IsMatchStarted(this LitJson.JsonData data)
        {
            // True when any entry in the first element of data has isStart set to true.
            for(int i =0; i < data[0].Count; i++)
            {
                if (data[0][i]["isStart"].Equals((LitJson.JsonData)true))
                    return true;
            }
            return false;
        }

        public static LitJson.JsonData ExtractData(this LitJson.JsonData data)
        {
            // Handles both reply shapes: an array uses its first element's data field, and an
            // object uses its own data field.
            if (data.IsArray)
                return data[0]["data"];
            else
                return data["data"];
        }
    }
}
