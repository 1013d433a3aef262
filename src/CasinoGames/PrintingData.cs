using System;
using System.Collections.Generic;

namespace CasinoGames
{
    /// <summary>
    /// One print job: a ticket with its bets, or a report's text when isPrintReport is set.
    /// </summary>
    [Serializable]
    public class PrintingData
    {
        public string ticketId;
        public string ticketTime;
        public string drawTime;
        public string totalBet;
        public string winAmt;
        public string multiplier;
        public string winReport;
        public List<BetHistory> betHistory;
        public bool isPrintReport;
        public bool isRePrinting;
    }
}
