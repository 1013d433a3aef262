/*
 * Collects the text labels for per-position quantities and points and the two overall totals,
 * found under the child objects of a QuantityPointsUI. CalculateBettingAmounts in
 * AllContestBetDetails writes into these labels, and Clear blanks them all.
 */
using System;
using TMPro;

namespace TormeZo
{
    [Serializable]
    public class PointQuantityData
    {
        public TMP_Text[] quantities, points;

        public TMP_Text totalQuantities;
        public TMP_Text totalPoints;

        public void Clear()
        {
            for (int i = 0; i < quantities.Length; i++)
            {
                // Iterates by the length of quantities, so points must have at least as many
                // entries.
                quantities[i].text = (points[i].text = "");
            }
            totalQuantities.text = totalPoints.text = "";
        }
        public PointQuantityData(WinBettingHandller.ChildData.QuantityPointsUI m_uiData)
        {
            quantities = new TMP_Text[m_uiData.quantityParent.childCount];
            points = new TMP_Text[m_uiData.pointsParent.childCount];
            // Both arrays are filled using the quantity parent's child count, so the points parent
            // needs at least as many children; each label is the child's own child named Text.
            for (int i = 0; i < m_uiData.quantityParent.childCount; i++)
            {
                quantities[i] = m_uiData.quantityParent.GetChild(i).Find("Text").GetComponent<TMP_Text>();
                points[i] = m_uiData.pointsParent.GetChild(i).Find("Text").GetComponent<TMP_Text>();
            }
            totalQuantities = m_uiData.totalQuantityText;
            totalPoints = m_uiData.totalPointsText;
        }
    }
}
