/*
 * Formats amounts for display and sets a graphic's transparency. The float and int AddComma
 * overloads widen their value to double and use the same digit-grouping code.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Number and colour helpers for the UI, shared by every game: amounts with commas, amounts as
/// short text, and a graphic's alpha.
/// </summary>
public static class UIUtility
{
    public static string AddComma(this double m_amount, int minLength = -1)
    {
        // The cast drops the fraction, so 1234567.9 becomes "1,234,567".
        string amt = ((long)m_amount).ToString();
        List<string> listAmount = new List<string>();
        int counter = 0, commaCount = 0;
        for (int i = amt.Length - 1; i >= 0; i--)
        {
            listAmount.Add(amt[i].ToString());
            counter++;
            // A comma goes after every third digit counted from the right, but never in front of
            // the first character.
            if (counter >= 3 && i > 0)
            {
                counter = 0;
                listAmount.Add(",");
                commaCount++;
            }
        }
        string resultantString = "";
        for (int i = listAmount.Count - 1; i >= 0; i--)
        {
            resultantString += listAmount[i];
        }

        // Padding counts digits only and goes in front of the grouped text, so 1234 with minLength
        // 6 gives "001,234"; the default of -1 never pads.
        if (resultantString.Length - commaCount < minLength)
        {
            int numDiff = minLength - (resultantString.Length - commaCount);
            string str = "";
            for (int i = 0; i < numDiff; i++)
            {
                str += "0";
            }
            resultantString = str + resultantString;
        }
        return resultantString;
    }

    public static string AddComma(this float m_amount, int minLength = -1)
    {
        return AddComma((double)m_amount, minLength);
    }

    public static string AddComma(this int m_amount, int minLength = -1)
    {
        return AddComma((double)m_amount, minLength);
    }

    public static string MakeString(this double m_amount)
    {
        // A value with any fraction gets two places, so 2.999 shows as "3.00", while 3.0 shows as
        // "3".
        return string.Format(m_amount % 1 == 0 ? "{0:0}" : "{0:0.00}", m_amount);
    }
    public static string MakeString(this float m_amount)
    {
        return string.Format(m_amount % 1 == 0 ? "{0:0}" : "{0:0.00}", m_amount);
    }

    public static void SetAlpha(this UnityEngine.UI.Graphic graphics, float alpha)
    {
        // Color is a struct, so the code copies it, changes the copy and writes it back.
        Color color = graphics.color;
        color.a = alpha;
        graphics.color = color;
    }
}
