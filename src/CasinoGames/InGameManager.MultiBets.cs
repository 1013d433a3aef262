using System.Collections.Generic;
using TormeZo;

namespace CasinoGames
{
    /// <summary>
    /// The multi bets this device placed in the room; the draw game keeps them on its own manager.
    /// </summary>
    public partial class InGameManager
    {
        public List<MultiBetData> GetMultiBets()
        {
            if (WinGameManager.instance != null)
            {
                return WinGameManager.instance.GetMultiBets();
            }
            return new List<MultiBetData>();
        }
    }
}
