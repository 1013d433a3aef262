using System;
using CasinoGames;

/// <summary>
/// Body of the GetReportData request: the room and the date range as yyyy-MM-dd.
/// </summary>
[Serializable]
public class ReportRequestData
{
    public int roomId;
    public string fromDate;
    public string toDate;

    public ReportRequestData(int m_roomId, string m_fromDate, string m_toDate)
    {
        roomId = m_roomId;
        fromDate = m_fromDate;
        toDate = m_toDate;
    }

    public string ParseAsString()
    {
        return JsonUtility.ParseIntoString(this);
    }
}
