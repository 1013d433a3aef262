using System.Collections.Generic;

/// <summary>
/// Number helpers of the draw game's board, where a two-digit number is its row and column.
/// </summary>
public static class WinbetUtility
{
    /// <summary>
    /// The family of a number: each digit with its cut (the digit plus 5), in both orders, e.g. 12
    /// gives 12, 17, 62, 67, 21, 71, 26 and 76.
    /// </summary>
    public static List<int> FindFamilyNumbers(int m_number)
    {
        List<int> familyNumbers = new List<int>();
        int[] firstDigits = { m_number / 10, (m_number / 10 + 5) % 10 };
        int[] secondDigits = { m_number % 10, (m_number % 10 + 5) % 10 };
        foreach (int first in firstDigits)
        {
            foreach (int second in secondDigits)
            {
                foreach (int number in new[] { first * 10 + second, second * 10 + first })
                {
                    if (!familyNumbers.Contains(number))
                    {
                        familyNumbers.Add(number);
                    }
                }
            }
        }
        return familyNumbers;
    }

    /// <summary>
    /// Row and column of a board number, e.g. 47 gives [4, 7].
    /// </summary>
    public static int[] FindRowColumnIndex(int m_number)
    {
        return new int[] { m_number / 10, m_number % 10 };
    }

    /// <summary>
    /// The four-digit number of a bet, contest then cell, e.g. "317" gives "0317".
    /// </summary>
    public static string ParseHistoryNumber(string m_number)
    {
        return int.Parse(m_number).ToString("0000");
    }
}
