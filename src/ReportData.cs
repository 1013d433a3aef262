/*
 * Plain data holder for one report row: a creation time, bet, win, loss and four share amounts, a
 * player id and a user name.
 */
using System;

public class ReportData
{
    public DateTime created { get; set; }
    public double playBetAmount { get; set; }
    public double winAmount { get; set; }
    public double lossAmount { get; set; }
    public double adminAmount { get; set; }
    public double distributorAmount { get; set; }
    public double subDistributorAmount { get; set; }
    public double agentAmount { get; set; }
    public string playerId { get; set; }
    public string userName { get; set; }
}
