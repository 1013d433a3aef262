/*
 * Carries one bet submission as a serializable object: a room id, the placed bets, optional
 * advance bet slots and a multiplier string.
 */
using System;
using System.Collections.Generic;
using TormeZo;
[Serializable]
public class BetSubmitData
{
    public int roulleteRoomId;
    public Dictionary<object, object> bets;
    public List<WinBettingHandller.AdvanceBetData> advanceBetSlots;
    public string multiplier;

    //Constructor
    public BetSubmitData(int m_rouletteRoomId, Dictionary<object, object> m_bets, List<WinBettingHandller.AdvanceBetData> m_advanceBetSlots=null, string m_multiplier = "" )
    {
        this.roulleteRoomId = m_rouletteRoomId;
        this.bets = m_bets;
        this.advanceBetSlots = m_advanceBetSlots;
        this.multiplier = m_multiplier;

        // A null or omitted slot list is replaced by an empty one, so readers can iterate it
        // without a null check.
        if(advanceBetSlots == null)
            advanceBetSlots = new List<WinBettingHandller.AdvanceBetData>();
    }
}
