/*
 * Turns queued ticket and report jobs into printed slips. TakePrint appends a job to printQueue,
 * and the WaitAndPrint coroutine takes one job every half second, stores it in currentPrintingData
 * and asks the barcode encoder to encode its ticket id. When the encoder raises
 * onQREncodeFinished, OnBarCodeGenerated writes the image to disk, builds the slip text in a
 * layout chosen by the current scene, and passes text, image paths and a computed distance to
 * SmartPrinter. The coroutine and the callback share only currentPrintingData, so the callback
 * prints whichever job is current when it fires.
 */
using System.IO;
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using SmartDLL;
using CasinoGames;

public class PrintingManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other code reaches the manager through this static field.
    /// </summary>
    public static PrintingManager instance;
    private SmartPrinter smartPrinter = new SmartPrinter();
    /// <summary>
    /// First-in, first-out queue that TakePrint fills and WaitAndPrint drains one job per tick.
    /// </summary>
    List<PrintingData> printQueue = new List<PrintingData>();
    public QRCodeEncodeController barCodeManager;
    [SerializeField] Texture2D blankImage;
    [SerializeField] PrintingData currentPrintingData;
    string FILE_PATH = "";
    string EMPTY_IMAGE_PATH = "";
    /// <summary>
    /// Incremented before each use and wrapped from 11 back to 1, so successive barcode files are
    /// barCode_2.png through barCode_10.png, then barCode_1.png, and so on, reusing ten names.
    /// </summary>
    int barCodeIndex = 1;

    const string FONT_STYLE = "Arial";
    const int FONT_SIZE = 8;

    private void Awake()
    {
        instance = this;
        // Barcode file paths are this prefix plus barCodeIndex plus ".png".
        FILE_PATH = Application.dataPath + "/barCode_";
        EMPTY_IMAGE_PATH = Application.dataPath + "/emptyDummy.png";
    }

    // Start is called before the first frame update
    void Start()
    {
        if (barCodeManager != null)
        {
            barCodeManager.onQREncodeFinished += OnBarCodeGenerated;
        }

        // Runs for the component's lifetime and is the only consumer of printQueue.
        StartCoroutine(WaitAndPrint());
    }

    private void OnDestroy()
    {
        if (barCodeManager != null)
        {
            barCodeManager.onQREncodeFinished -= OnBarCodeGenerated;
        }
    }

    public void TakePrint(PrintingData printData)
    {
        if (printData.isPrintReport)
        {
            Debug.LogError(printData.winReport);
        }
        else
        {

            Debug.LogError(printData.ticketId);
        }

        // On Android the job is logged but never queued, so nothing is printed.
        if (Application.platform == RuntimePlatform.Android)
        {
            return;
        }
        printQueue.Add(printData);
    }


    IEnumerator WaitAndPrint()
    {
        while (true)
        {
            if (printQueue.Count > 0)
            {
                currentPrintingData = printQueue[0];
                printQueue.RemoveAt(0);
                // A null job or a missing encoder consumes the job without printing it.
                if (currentPrintingData != null && barCodeManager != null)
                {
                    if (currentPrintingData.isPrintReport)
                    {
                        // A report gets a fixed code only to start the encoder; the blank
                        // image is written to EMPTY_IMAGE_PATH in its place.
                        barCodeManager.Encode("999999999999888", true);
                    }
                    else
                    {
                        barCodeManager.Encode(currentPrintingData.ticketId, false);
                    }
                }
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    public void PrintReports(string str)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return;
        }
        try
        {
            // Prints the given text directly, outside the queue and encoder, using the blank image
            // path for both image arguments.
            smartPrinter.PrintDocument(str, EMPTY_IMAGE_PATH, EMPTY_IMAGE_PATH, GetTotalDistance(str), FONT_SIZE, FONT_STYLE);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Error while printing " + e);
        }
    }


    /// <summary>
    /// Lays bets out in two columns: the first, third and later odd-numbered bets start a row and
    /// the next bet ends it with a newline. With three bets the last row has no partner, so the
    /// extra newline closes it.
    /// </summary>
    public string GetAllBetsInStringFormatForOtherModes(List<BetHistory> betData)
    {
        bool isLeftColumn = false;
        string str = "Num     Bet     Num     Bet\n";
        Scenes scene = GameManager.instance.GetCurrentScene();
        for (int i = 0; i < betData.Count; i++)
        {
            isLeftColumn = !isLeftColumn;
            if (isLeftColumn)
            {
                str += CommonUtility.ConvertWheelNumberIntoLocalValue(betData[i].betPosition, scene) + "            " + GetAmount(((int)betData[i].betAmount).ToString());
            }
            else
            {
                str += CommonUtility.ConvertWheelNumberIntoLocalValue(betData[i].betPosition, scene) + "            " + GetAmount(((int)betData[i].betAmount).ToString()) + "\n";
            }
        }

        if (betData.Count == 3)
        {
            str += "\n";
        }

        return str;
    }

    /// <summary>
    /// Right-pads an amount with spaces to 13 characters: "250" gets 10 spaces. Amounts of 13 or
    /// more characters come back unchanged.
    /// </summary>
    string GetAmount(string amount)
    {
        string str = "";
        for (int i = 13; i-amount.Length > 0; i--)
        {
            str += " ";
        }

        return amount + str;
    }

    /// <summary>
    /// Inserts an "x" after the first two characters, so "1234" becomes "12x34"; input shorter than
    /// four characters yields an empty string.
    /// </summary>
    string AddXInBetweenNumber(string num)
    {
        string str = "";
        if (num.Length >= 4)
        {
            str = num[0].ToString() + num[1].ToString() + "x";
            for (int i = 2; i < num.Length; i++)
            {
                str += num[i].ToString();
            }
        }

        return str;
    }


    /// <summary>
    /// Formats two bets per line as number, points and amount. An empty multiplier keeps 2, one
    /// containing "h" switches to the per-slot table, and any other value must parse as an integer
    /// or int.Parse throws.
    /// </summary>
    public string GetAllBetsInStringFormatForWinGame(List<BetHistory> betData, string m_multiplier)
    {
        string str = "";
        int currentLine = -1;
        int[] digitMultiplier = new int[] { 2, 2, 4, 6, 10, 10, 20, 40, 50, 50 };
        bool isHotAndCold = false;
        int normalMultiplier = 2;
        if (!string.IsNullOrEmpty(m_multiplier))
        {
            if (m_multiplier.ToLower().Contains("h"))
            {
                isHotAndCold = true;
                digitMultiplier = new int[] { 2, 2, 4, 6, 10, 10, 20, 40, 50, 50 };
            }
            else
            {
                normalMultiplier = int.Parse(m_multiplier);
            }

        }
        for (int i = 0; i < betData.Count; i++)
        {
            // betPosition must parse as an integer and is reduced by one before
            // WinbetUtility.ParseHistoryNumber turns it into the displayed number.
            string currNum = WinbetUtility.ParseHistoryNumber((int.Parse(betData[i].betPosition) - 1).ToString());
            currentLine++;
            int betMultiplier = normalMultiplier;
            if (isHotAndCold)
            {
                // The contest's slot (the second digit of the four-digit number) picks the
                // hot-and-cold multiplier.
                int slotDigit = int.Parse(currNum[1].ToString());
                betMultiplier = digitMultiplier[slotDigit];
            }

            // Points are the amount divided by the multiplier. For example, 100 in a hot-and-cold
            // contest whose slot is 7 gives 100 / 40 = 2.
            int pointValue = (int)(betData[i].betAmount / betMultiplier);

            // currentLine is 0 for the first bet of a pair and 1 for the second, which appends a
            // newline and resets it to -1; three bets give "A B\nC".
            if (currentLine == 0)
            {
                str += AddSpaces(AddXInBetweenNumber(currNum), 6, false) + AddSpaces(pointValue.ToString(), 3, false)
                    + AddSpaces(((int)betData[i].betAmount).ToString(), 4, false);
            }
            else
            {
                str += AddSpaces(AddXInBetweenNumber(currNum), 6, false) + AddSpaces(pointValue.ToString(), 3, false)
                     + AddSpaces(((int)betData[i].betAmount).ToString(), 4, false);
                if (currentLine >= 1)
                {
                    currentLine = -1;
                    str += "\n";
                }
            }
        }
        return str;
    }


    /// <summary>
    /// Encoder callback. The file index advances before the null check, so it moves on even when no
    /// job is current.
    /// </summary>
    void OnBarCodeGenerated(Texture2D tex)
    {
        barCodeIndex++;
        if (barCodeIndex > 10)
        {
            barCodeIndex = 1;
        }
        string barCodePath = FILE_PATH + barCodeIndex.ToString() + ".png";
        if (currentPrintingData == null)
        {
            Debug.Log("current printing null");
            return;
        }

        try
        {
            // A report keeps the placeholder blank: it writes the blank image there, not its code.
            Texture2D readableTexture = DuplicateTexture(currentPrintingData.isPrintReport ? blankImage : tex);
            if (currentPrintingData.isPrintReport)
            {
                File.WriteAllBytes(EMPTY_IMAGE_PATH, readableTexture.EncodeToPNG());
            }
            else
            {
                File.WriteAllBytes(barCodePath, readableTexture.EncodeToPNG());
            }
            // The copy is only needed for the file, so it is destroyed here.
            Destroy(readableTexture);

        }
        catch (System.Exception e)
        {
            Debug.Log("Error while writing png " + e);
        }

        // Bets with zero or negative amounts are removed from the job's own list, and i-- rechecks
        // the element that shifted into the removed slot.
        int lineNeededInBet = 0;
        if (!currentPrintingData.isPrintReport)
        {
            //for removing empty bet 
            for (int i = 0; i < currentPrintingData.betHistory.Count; i++)
            {
                if (currentPrintingData.betHistory[i].betAmount <= 0)
                {
                    currentPrintingData.betHistory.RemoveAt(i);
                    i--;
                }
            }

            // Rounds the bet count up to whole lines of two: 5 bets give 2, then 3.
            lineNeededInBet = (int)(currentPrintingData.betHistory.Count / 2f);
            if (currentPrintingData.betHistory.Count % 2 > 0.1f)
            {
                lineNeededInBet++;
            }
        }

        string str = "";

        // Win100 prints either the stored report text or a ticket with a points table; every other
        // scene prints a ticket with a two-column bet table.
        if (GameManager.instance.GetCurrentScene() == Scenes.Win100)
        {

            if (currentPrintingData.isPrintReport)
            {
                str = currentPrintingData.winReport;
            }
            else
            {
                if (currentPrintingData.isRePrinting)
                {
                    str = "Reprint\n";
                }
                str += "Adults Amusement Only" +
                "\nDate:- " + currentPrintingData.ticketTime +
                "\nGame Time:- " + currentPrintingData.drawTime +
                "\nLoginId:" + PlayerDataManager.GetPlayerGameDetails().userName + ",TotalPoint:" + currentPrintingData.totalBet + "\n-----------------------------------\n";
                str += GetAllBetsInStringFormatForWinGame(currentPrintingData.betHistory, currentPrintingData.multiplier) + "\n";
                str +=
                "Point:- " + currentPrintingData.totalBet + "\n" +
                currentPrintingData.ticketId + "\n";
            }

        }
        else
        {
            str = Application.productName + "\n";

            // Any scene other than CarRaceGame gets the Spin2WinProTimer game name.
            if (GameManager.instance.GetCurrentScene() == Scenes.CarRaceGame)
            {
                str += "Game Name   : Car Race\n";
            }
            else
            {
                str += "Game Name   : Spin2WinProTimer\n";
            }
            str +=
            "LoginId: " + PlayerDataManager.GetPlayerGameDetails().userName + "\n" +
            "TicketId    : " + currentPrintingData.ticketId + "\n" +
            "Ticket Time : " + currentPrintingData.ticketTime + "\n--------------------------------------\n";

            str += GetAllBetsInStringFormatForOtherModes(currentPrintingData.betHistory) + "\n";


            str +=
            "---------------------------------------------\n" +
            "Total Qty    : " + currentPrintingData.totalBet + "\n" +
            "Grand Points : " + currentPrintingData.totalBet + "\n" +
            "Won          : " + currentPrintingData.winAmt + "\n" +
            "TicketId    : " + currentPrintingData.ticketId + "\n";
        }

        GetStringHeight(str, FONT_SIZE, lineNeededInBet);

        try
        {
            // Reports pass the blank image path twice; tickets pass the freshly written barcode
            // file as the third argument.
            if (currentPrintingData != null && currentPrintingData.isPrintReport)
            {
                smartPrinter.PrintDocument(str, EMPTY_IMAGE_PATH, EMPTY_IMAGE_PATH, GetTotalDistance(str), FONT_SIZE, FONT_STYLE);
            }
            else
            {
                smartPrinter.PrintDocument(str, EMPTY_IMAGE_PATH, barCodePath, GetTotalDistance(str), FONT_SIZE, FONT_STYLE);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Error while printing " + e);
        }

    }

    /// <summary>
    /// Starts at 14, adds 9 for non-empty text and 9 per newline after the first: "a\nb\nc" gives
    /// 14 + 9 + 9 = 32, and empty text gives 14.
    /// </summary>
    int GetTotalDistance(string text)
    {
        int extraOffset = 9;

        int totalDist = 5 + extraOffset;
        if (text.Length != 0)
        {
            totalDist += extraOffset;
        }
        int occ = GetOccuranceOfString(text, "\n");
        if (occ != 0)
        {
            totalDist += (occ - 1) * extraOffset;
        }

        return totalDist;
    }



    /// <summary>
    /// When padding is needed the spaces are doubled, so the result is 2 × maxLength − length wide:
    /// "12" with maxLength 4 becomes "12" plus four spaces. Strings already at or over maxLength
    /// return unchanged.
    /// </summary>
    string AddSpaces(string str, int maxLength, bool isAddBeforeText)
    {
        if (str.Length >= maxLength)
        {
            return str;
        }
        string tempStr = "";
        for (int i = str.Length; i < maxLength; i++)
        {
            tempStr += " ";
        }
        tempStr += tempStr;//adding double for being on safe side
        if (isAddBeforeText)
        {
            return tempStr + str;
        }

        return str + tempStr;
    }

    /// <summary>
    /// Newline count × fontSize × 1.65, or × 1.8 when there are 1 or at least 3 bet lines: 20
    /// newlines at size 8 with 2 bet lines give 264.
    /// </summary>
    int GetStringHeight(string str, int fontSize, int numberOfBet = 0)
    {
        float multipier = 1.65f;
        if (numberOfBet >= 3 || numberOfBet == 1)
        {
            multipier = 1.8f;
        }
        return (int)(GetOccuranceOfString(str, "\n") * (fontSize) * multipier);
    }

    /// <summary>
    /// checkString is used as a regular expression pattern, so "\n" counts newline characters and
    /// regex metacharacters are treated as pattern syntax.
    /// </summary>
    public int GetOccuranceOfString(string main, string checkString)
    {
        int count = 0;
        var matches = Regex.Matches(main, checkString);
        foreach (Match match in matches)
        {
            count++;
        }

        return count;
    }

    /// <summary>
    /// Blits the source into a temporary ARGB32 linear render texture and reads the pixels back
    /// into a new Texture2D, giving a copy that EncodeToPNG can read. The caller owns the returned
    /// texture and must destroy it.
    /// </summary>
    public Texture2D DuplicateTexture(Texture2D source)
    {
        RenderTexture renderTex = RenderTexture.GetTemporary(
                    source.width,
                    source.height,
                    0,
                    RenderTextureFormat.ARGB32,
                    RenderTextureReadWrite.Linear);

        Graphics.Blit(source, renderTex);
        RenderTexture previous = RenderTexture.active;
        RenderTexture.active = renderTex;
        Texture2D readableTexture = new Texture2D(source.width, source.height);
        readableTexture.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
        readableTexture.Apply();
        // The previously active render texture is restored before the temporary one is released,
        // so rendering elsewhere is left as it was.
        RenderTexture.active = previous;
        RenderTexture.ReleaseTemporary(renderTex);
        return readableTexture;
    }
}
