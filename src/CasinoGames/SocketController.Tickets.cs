using TormeZo;

namespace CasinoGames
{
    /// <summary>
    /// SocketController's part for the ticket screens: claim replies go to the claim and history
    /// screens, and a confirmed cancel to the history and cancel screens.
    /// </summary>
    public partial class SocketController
    {
        partial void OnTicketResponseFound(string eventName, string data)
        {
            if (eventName == WebConstants.GetSocketResponseEvent(SocketResponseEvents.CLAIM_TICKET_REPONSE))
            {
                if (TicketClaimUiManager.instance != null)
                {
                    TicketClaimUiManager.instance.OnClaimTicketSocketResponseFound(data);
                }
                if (WinBetHistoryUiManager.instance != null)
                {
                    WinBetHistoryUiManager.instance.OnClaimTicketSocketResponseFound(data);
                }
            }
            else if (eventName == WebConstants.GetSocketResponseEvent(SocketResponseEvents.CANCEL_BET) && IsSuccess(data))
            {
                if (WinBetHistoryUiManager.instance != null)
                {
                    WinBetHistoryUiManager.instance.OnTicketCanceled();
                }
                if (WinCancelLastBetUiManager.instance != null)
                {
                    WinCancelLastBetUiManager.instance.OnBetCancled();
                }
            }
        }
    }
}
