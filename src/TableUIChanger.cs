/*
 * Styles the table at start from the current room's data. Manual-mode rooms get the brown table
 * and timer; other rooms get the green or blue table, and its matching countdown bar is handed to
 * the countdown manager.
 */
using CasinoGames;
using UnityEngine;
using UnityEngine.UI;

public class TableUIChanger : MonoBehaviour
{
    [SerializeField] private CountDownUiManager _countDownUIManager;
    [SerializeField] private SpriteRenderer tableImage;
    [SerializeField] private Sprite blueTable,greenTable,brownTable;
    [SerializeField] private GameObject blueGreenTableTimerParent, brownTableTimerParent;

    [SerializeField] private GameObject blueTableBarBg,greenTableBarBg;
    [SerializeField] private Image blueTableBar,greenTableBar;
    private void Start()
    {
        // GameManager.instance must already hold the current room data when Start runs.
        RoomData currenRoomData = GameManager.instance.GetCurrentRoomData();
        blueGreenTableTimerParent.SetActive(!currenRoomData.isManualMode);
        brownTableTimerParent.SetActive(currenRoomData.isManualMode);
        // In manual mode the bar backgrounds are left untouched and no bar is passed to the
        // countdown manager.
        if (currenRoomData.isManualMode)
        {
            tableImage.sprite = brownTable;
        }
        else
        {
            if (currenRoomData.isGreenTable)
            {
                tableImage.sprite = greenTable;
                blueTableBarBg.SetActive(false);
                greenTableBarBg.SetActive(true);
                _countDownUIManager.SetBar(greenTableBar);
            }
            else
            {
                tableImage.sprite = blueTable;
                blueTableBarBg.SetActive(true);
                greenTableBarBg.SetActive(false);
                _countDownUIManager.SetBar(blueTableBar);
            }
        }
    }
}
