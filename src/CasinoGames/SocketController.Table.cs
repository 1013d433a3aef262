using TormeZo;

namespace CasinoGames
{
    /// <summary>
    /// SocketController's part for the Win100 table: the table message, the player object, the bet
    /// reply and the join and rejoin replies go to WinGameManager.
    /// </summary>
    public partial class SocketController
    {
        partial void OnTableResponseFound(string eventName, string data)
        {
            if (WinGameManager.instance == null)
            {
                return;
            }
            if (eventName == WebConstants.GetSocketResponseEvent(SocketResponseEvents.TABLE_MESSAGE))
            {
                WinGameManager.instance.OnTableMessageFound(data);
            }
            else if (eventName == WebConstants.GetSocketResponseEvent(SocketResponseEvents.PLAYER_OBJECT))
            {
                WinGameManager.instance.OnPlayerObjectFound(data);
            }
            else if (eventName == WebConstants.GetSocketResponseEvent(SocketResponseEvents.ON_BET_RESPONSE_FOUND))
            {
                WinGameManager.instance.OnBetSubmitResponseFound(data);
            }
            else if (eventName == WebConstants.GetSocketResponseEvent(SocketResponseEvents.ON_JOININNING_MESSAGE_FOUND))
            {
                WinGameManager.instance.OnReconnected(IsSuccess(data), GetMessage(data), true);
            }
            else if (eventName == WebConstants.GetSocketResponseEvent(SocketResponseEvents.ON_RECONNECTED))
            {
                WinGameManager.instance.OnReconnected(IsSuccess(data), GetMessage(data), false);
            }
        }
    }
}
