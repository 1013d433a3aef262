using System;
using CasinoGames;

/// <summary>
/// Payload of the "cancleBet" socket message: the room and the ticket to cancel.
/// </summary>
[Serializable]
public class CancleBetRequestData
{
    public int roomId;
    public string ticketId;

    public CancleBetRequestData(int m_roomId, string m_ticketId)
    {
        roomId = m_roomId;
        ticketId = m_ticketId;
    }

    public string ParseAsString()
    {
        return JsonUtility.ParseIntoString(this);
    }
}
