/*
 * Holds one room tile in the menu. The tile's parent object is shown only when both the admin flag
 * and the per-player flag are true, and each setter reapplies that rule.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    [System.Serializable]
    public class RoomUiData
    {
        public GameTypes gameType;
        public Button roomButton;
        public GameObject parentObject;

        public bool isRoomActiveByAdmin;
        public bool isRoomAvailableForThisPlayer;

        public GameTypes GetGameType()
        {
            return gameType;
        }

        public void SetAdminActiveStatus(bool isShow)
        {
            isRoomActiveByAdmin = isShow;
            UpdateRoomStatus();
        }
        public void SetUserActiveStatus(bool isShow)
        {
            isRoomAvailableForThisPlayer = isShow;
            UpdateRoomStatus();
        }

        void UpdateRoomStatus()
        {
            // For example, admin true but player false hides the tile, so both flags must be true
            // to show it.
            parentObject.SetActive(isRoomActiveByAdmin && isRoomAvailableForThisPlayer);
        }

        public void AssignClickListner(System.Action<RoomData>callBack, RoomData roomData)
        {
            // Old listeners are removed first, so repeated room downloads replace the click
            // handler instead of stacking several.
            roomButton.onClick.RemoveAllListeners();
            roomButton.onClick.AddListener(() =>
            {
                callBack?.Invoke(roomData);
            });
        }
    }
}
