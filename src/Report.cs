using System;

/// <summary>
/// Net-sales report reply of the GetReportData route; data holds the player's figures.
/// </summary>
[Serializable]
public class Report
{
    public ReportData data;
}
