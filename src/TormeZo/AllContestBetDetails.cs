/*
 * Keeps the bet sheets for 100 contests, arranged as 10 blocks of 10, so contest k sits in block k
 * / 10 at position k % 10, and derives the per-contest and overall totals shown on screen. Each
 * Bet holds ten row amounts, ten column amounts and a 10×10 grid of FielBetData, and its total
 * counts only the grid cells. StoreCurrentBettings copies the live BettingFields into chosen
 * contests, and the Apply methods copy one contest's or one block's sheets onto others by deep
 * clone. CalculateBettingAmounts reads those sheets and writes text into a PointQuantityData,
 * scaling the grand totals when advance betting is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TormeZo
{
    [Serializable]
    public class AllContestBetDetails
    {
        /// <summary>
        /// One Bet per contest, filled with 100 empty sheets by the constructor; index = block * 10
        /// + position, e.g. contest 47 is position 7 of block 4. The methods below index it
        /// directly up to 99, so entries must not be removed.
        /// </summary>
        public List<Bet> bets = new List<Bet>();

        /// <summary>
        /// When set, CalculateBettingAmounts multiplies both grand totals by advanceBetQuantity,
        /// e.g. a quantity total of 120 with 3 shows 360; the per-contest labels are not scaled.
        /// </summary>
        public bool isAdvanceBet;
        public int advanceBetQuantity;

        const int TOTAL_CONTESTS = 100;
        /// <summary>
        /// Used both as the block size within bets and as the side length of each Bet's grid and
        /// row/column lists.
        /// </summary>
        const int NUMBER_OF_COLUMNS_AND_ROWS = 10;

        public AllContestBetDetails()
        {
            for (int i = 0; i < TOTAL_CONTESTS; i++)
            {
                bets.Add(new Bet());
            }
        }

        public void ResetAllBets()
        {
            for (int i = 0; i < bets.Count; i++)
            {
                bets[i].ResetAllBet();
            }
        }

        /// <summary>
        /// Fills the ten per-contest labels for block selectedColumn and the two grand totals. It
        /// returns without writing anything when the point labels or the multiplier table are null
        /// or empty; quantities is not checked. selectedColumn must be 0–9, and the multiplier
        /// table and both label arrays need at least ten entries.
        /// </summary>
        public void CalculateBettingAmounts(PointQuantityData m_pointQuantityData, int selectedColumn, BetMultiplierData m_betMultiplier)
        {
            if (m_pointQuantityData.points == null || m_pointQuantityData.points.Length == 0) return;

            if(m_betMultiplier.MULTIPLIER == null || m_betMultiplier.MULTIPLIER.Length == 0) return;

            // Block range, e.g. selectedColumn 3 covers contests 30 to 39, written to labels 0 to
            // 9.
            int startFieldIndex = selectedColumn * NUMBER_OF_COLUMNS_AND_ROWS;
            int endFieldIndex = startFieldIndex + NUMBER_OF_COLUMNS_AND_ROWS;
            int arrayIndex = 0;
            for (int i = startFieldIndex; i < endFieldIndex; i++)
            {
                int totalBetAmt = bets[i].CalculateTotalBet();
                m_pointQuantityData.quantities[arrayIndex].text = (totalBetAmt.ToString());
                // A contest's points are its total times the multiplier for its position, e.g. a
                // total of 4 at position 2 with MULTIPLIER[2] = 5 shows 20.
                m_pointQuantityData.points[arrayIndex].text =  (totalBetAmt * m_betMultiplier.MULTIPLIER[arrayIndex]).ToString();
                arrayIndex++;
            }
            int totalQuantities = 0;
            int multiplierIndex = 0;
            int totalPoints = 0;
            // The grand totals cover all 100 contests, not just the selected block.
            for (int i = 0; i < bets.Count; i++)
            {
                // Restarts the multiplier at each block boundary, so contest 47 uses
                // MULTIPLIER[7], as in the per-block loop above.
                if (i % NUMBER_OF_COLUMNS_AND_ROWS == 0)
                {
                    multiplierIndex = 0;
                }
                totalQuantities += bets[i].CalculateTotalBet();
                totalPoints += (bets[i].CalculateTotalBet() * m_betMultiplier.MULTIPLIER[multiplierIndex]);
                multiplierIndex++;
            }

            if (isAdvanceBet)
            {
                m_pointQuantityData.totalQuantities.text = (totalQuantities * advanceBetQuantity).ToString();
                m_pointQuantityData.totalPoints.text = (totalPoints * advanceBetQuantity).ToString();
            }
            else
            {
                m_pointQuantityData.totalQuantities.text = totalQuantities.ToString();
                m_pointQuantityData.totalPoints.text = totalPoints.ToString();
            }
        }

        /// <summary>
        /// Finds the lowest-numbered selected block (0–9) that has any bet, copies its ten sheets
        /// onto every selected block and clears every block that is not selected. Numbers outside
        /// 0–9 in the list are ignored. If no selected block has a bet, nothing changes, including
        /// the unselected blocks.
        /// </summary>
        public void ApplyBetsToSelectedColumns(List<int> selectedColmnsList)
        {
            List<Bet> storedData = new List<Bet>();

            for (int i = 0; i < NUMBER_OF_COLUMNS_AND_ROWS; i++)
            {
                if (selectedColmnsList.Contains(i))
                {
                    bool isBetPlaced = false;
                    int endFieldIndex = (i * NUMBER_OF_COLUMNS_AND_ROWS) + NUMBER_OF_COLUMNS_AND_ROWS;
                    for (int j = i * NUMBER_OF_COLUMNS_AND_ROWS; j < endFieldIndex; j++)
                    {
                        if (bets[j].CalculateTotalBet() > 0)
                        {
                            isBetPlaced = true;
                            break;
                        }
                    }
                    if (isBetPlaced)
                    {
                        for (int j = i * NUMBER_OF_COLUMNS_AND_ROWS; j < endFieldIndex; j++)
                        {
                            // Cloned so the source block can be overwritten below without changing
                            // the copy.
                            storedData.Add(bets[j].Clone());
                        }
                        // Only the first block with bets becomes the source; the other selected
                        // blocks are only targets.
                        break;
                    }
                }
            }
            if (storedData.Count > 0)
            {
                for (int i = 0; i < NUMBER_OF_COLUMNS_AND_ROWS; i++)
                {
                    if (selectedColmnsList.Contains(i))
                    {
                        int endFieldIndex = (i * NUMBER_OF_COLUMNS_AND_ROWS) + NUMBER_OF_COLUMNS_AND_ROWS;
                        int dataIndex = 0;
                        for (int j = i * NUMBER_OF_COLUMNS_AND_ROWS; j < endFieldIndex; j++)
                        {
                            // Each target gets a fresh clone because StoreData adopts the given
                            // lists by reference. For example, with blocks 2 and 5 selected and
                            // block 2 as source, contests 25 and 55 each receive their own copy of
                            // contest 25's sheet.
                            bets[j].StoreData(storedData[dataIndex].Clone());
                            dataIndex++;
                        }
                    }
                    else
                    {
                        int endFieldIndex = (i * NUMBER_OF_COLUMNS_AND_ROWS) + NUMBER_OF_COLUMNS_AND_ROWS;
                        for (int j = i * NUMBER_OF_COLUMNS_AND_ROWS; j < endFieldIndex; j++)
                        {
                            bets[j].ResetAllBet();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces each listed contest with its own deep copy of the main contest, so later edits
        /// to one do not reach the others. Listing the main contest itself just replaces it with an
        /// equal copy.
        /// </summary>
        public void ApplySameBetsToAllSelectedContest(int mainSelectedContestId, List<int> listOfSelectedContestIds)
        {
            for (int i = 0; i < listOfSelectedContestIds.Count; i++)
            {
                bets[listOfSelectedContestIds[i]] = bets[mainSelectedContestId].Clone();
            }
        }

        /// <summary>
        /// Writes the current on-screen entries into each listed contest's sheet; a duplicate in
        /// the list writes the same data twice.
        /// </summary>
        public void StoreCurrentBettings(List<int> selectedContestList, BettingFields m_bettingFields)
        {
            for (int i = 0; i < selectedContestList.Count; i++)
            {
                bets[selectedContestList[i]].StoreCurrentBetData(m_bettingFields);
            }
        }

        /// <summary>
        /// Returns, in ascending order, the indices of contests whose grid total is above zero; the
        /// rowList and columnList amounts are not part of that total.
        /// </summary>
        public List<int> GetListOfBetPlaceIndexes()
        {
            List<int> listOfBetPlacedIndexes = new List<int>();
            for (int i = 0; i < bets.Count; i++)
            {
                if (bets[i].CalculateTotalBet() > 0)
                    listOfBetPlacedIndexes.Add(i);
            }
            return listOfBetPlacedIndexes;
        }

        #region Classes

        /// <summary>
        /// One contest's sheet: ten row and ten column header amounts plus a 10×10 grid whose cells
        /// carry their own row, column and typed parts.
        /// </summary>
        [Serializable]
        public class Bet
        {
            public List<int> columnList;
            public List<int> rowList;
            public List<List<FielBetData>> fieldMattrix;

            public Bet()
            {
                columnList = new List<int>();
                rowList = new List<int>();
                fieldMattrix = new List<List<FielBetData>>();

                for (int i = 0; i < NUMBER_OF_COLUMNS_AND_ROWS; i++)
                {
                    columnList.Add(0);
                    rowList.Add(0);
                }
                for (int i = 0; i < NUMBER_OF_COLUMNS_AND_ROWS; i++)
                {
                    List<FielBetData> _rows = new List<FielBetData>();
                    for (int j = 0; j < NUMBER_OF_COLUMNS_AND_ROWS; j++)
                    {
                        _rows.Add(new FielBetData());
                    }
                    fieldMattrix.Add(_rows);
                }
            }

            /// <summary>
            /// Deep copy in which the lists and every FielBetData are new objects; the defaults
            /// built by the constructor are discarded and replaced.
            /// </summary>
            public Bet Clone()
            {
                Bet clone = new Bet();
                clone.columnList = new List<int>();
                clone.rowList = new List<int>();
                clone.fieldMattrix = new List<List<FielBetData>>();
                for (int i = 0; i < columnList.Count; i++)
                {
                    clone.columnList.Add(columnList[i]);
                    clone.rowList.Add(rowList[i]);
                }

                for (int i = 0; i < fieldMattrix.Count; i++)
                {
                    List<FielBetData> row = new List<FielBetData>();
                    for (int j = 0; j < fieldMattrix[i].Count; j++)
                    {
                        row.Add(fieldMattrix[i][j].Clone());

                    }
                    clone.fieldMattrix.Add(row);
                }
                return clone;
            }

            /// <summary>
            /// Copies from the live grid by position. It reads rows and columns for each index of
            /// rowList, so BettingFields must hold at least ten of each and a 10×10 grid.
            /// </summary>
            public void StoreCurrentBetData(BettingFields m_bettingFields)
            {
                for (int i = 0; i < rowList.Count; i++)
                {
                    rowList[i] = m_bettingFields.rows[i].enteredAmount;
                    columnList[i] = m_bettingFields.columns[i].enteredAmount;
                }
                for (int i = 0; i < fieldMattrix.Count; i++)
                {
                    for (int j = 0; j < fieldMattrix[i].Count; j++)
                    {
                        fieldMattrix[i][j].StoreCurrentBetData(m_bettingFields.fieldMattrix[i][j]);
                    }
                }
            }

            /// <summary>
            /// Takes betData's lists by reference rather than copying them, so afterwards this Bet
            /// and betData share state; pass a clone when that is not wanted.
            /// </summary>
            public void StoreData(Bet betData)
            {
                this.columnList = betData.columnList;
                this.rowList = betData.rowList;
                this.fieldMattrix = betData.fieldMattrix;
            }

            /// <summary>
            /// Zeroes the header amounts in place but replaces each grid cell with a new
            /// FielBetData, so anything still holding an old cell keeps its old values.
            /// </summary>
            public void ResetAllBet()
            {
                for (int i = 0; i < rowList.Count; i++)
                {
                    rowList[i] = 0;
                    columnList[i] = 0;
                }
                for (int i = 0; i < fieldMattrix.Count; i++)
                {
                    for (int j = 0; j < fieldMattrix[i].Count; j++)
                    {
                        fieldMattrix[i][j] = new FielBetData();
                    }
                }
            }

            /// <summary>
            /// Sums the row, column and typed parts of all 100 grid cells; the header lists rowList
            /// and columnList are not added.
            /// </summary>
            public int CalculateTotalBet()
            {
                int totalBet = 0;
                for (int i = 0; i < fieldMattrix.Count; i++)
                {
                    totalBet += fieldMattrix[i].Sum(x => x.GetTotalBet());
                }
                return totalBet;
            }
        }
        /// <summary>
        /// Plain snapshot of one FieldData cell's three amount parts.
        /// </summary>
        [Serializable]
        public class FielBetData
        {
            public int rowAmount;
            public int columnAmount;
            public int enteredAmount;

            public void StoreCurrentBetData(FieldData m_fieldData)
            {
                rowAmount = m_fieldData.rowAmount;
                columnAmount = m_fieldData.columnAmount;
                enteredAmount = m_fieldData.enteredAmount;
            }
            public int GetTotalBet()
            {
                return rowAmount + columnAmount + enteredAmount;
            }

            public FielBetData Clone()
            {
                return new FielBetData { rowAmount = this.rowAmount, columnAmount = this.columnAmount, enteredAmount = this.enteredAmount };
            }
        }
        #endregion
    }
}
