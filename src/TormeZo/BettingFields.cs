/*
 * Holds the on-screen betting grid, a 10×10 matrix of FieldData cells plus ten row and ten column
 * header fields, and acts on them as a unit. It tracks the focused cell or header through rowIndex
 * and columnIndex, where -1 on one axis means a header on the other, and moves that focus with the
 * arrow keys. It also loads a stored contest sheet into the UI with numbered labels, reports the
 * grid total, and blocks or unblocks cells and headers through filters that add up until
 * ClearFilters. LoadFamilyGroups must run after fieldMattrix is filled and before
 * ApplyFamilyGroup1Filter, which reads familyGroup1.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace TormeZo
{
    [Serializable]
    public class BettingFields
    {
        public List<RowColumnField> rows;

        public List<RowColumnField> columns;

        public List<List<FieldData>> fieldMattrix;

        #region FamilyGroups
        /// <summary>
        /// Twenty cells picked by LoadFamilyGroups; null until that runs.
        /// </summary>
        public List<FieldData> familyGroup1;

        #endregion

        /// <summary>
        /// Focus position, where columnIndex -1 means a row header and rowIndex -1 a column header.
        /// Both start at 0, so arrows pressed before any selection start from cell (0,0).
        /// </summary>
        int rowIndex;
        int columnIndex;

        public bool isRowSelected;
        public bool isColumnSelected;
        public bool isFieldSelected;

        FieldData _preSelectedField;
        RowColumnField _preRow_ClmField;

        /// <summary>
        /// Records a header selection and sets the other axis to -1, so navigation knows the focus
        /// is on a header.
        /// </summary>
        public void OnRowColumnSelected(RowColumnField m_field)
        {
            if (m_field.isRow)
            {
                isRowSelected = true;
                isColumnSelected = false;
                isFieldSelected = false;
                rowIndex = m_field.index;
                columnIndex = -1;
            }
            else
            {
                isRowSelected = false;
                isColumnSelected = true;
                isFieldSelected = false;
                columnIndex = m_field.index;
                rowIndex = -1;
            }
        }

        public void OnFieldSelected(FieldData m_field)
        {
            isRowSelected = false;
            isColumnSelected = false;
            isFieldSelected = true;
            // Cell index maps row-major onto the grid, e.g. index 47 gives row 4, column 7.
            rowIndex = (int)(m_field.index / 10f);
            columnIndex = (int)(m_field.index % 10f);
        }

        /// <summary>
        /// Moves focus one step and selects the new target; keys other than the four arrows do
        /// nothing.
        /// </summary>
        public void SelectNextField(KeyCode m_KeyCode)
        {
            switch (m_KeyCode)
            {
                case KeyCode.LeftArrow:
                    // From a cell or column header, Left steps back one column. From column header
                    // 0 both indices would be -1, which names nothing, so the column is held at 0.
                    if (columnIndex > -1)
                    {
                        columnIndex--;
                        if(rowIndex <= -1 && columnIndex <= -1)
                        {
                            columnIndex = 0;
                        }

                        MoveAtSelectedIndex();
                    }
                    else if (rowIndex > -1)
                    {
                        // On a row header, Left wraps to the last cell of the previous row, e.g.
                        // row header 3 goes to cell (2,9); from row header 0 it lands on column
                        // header 9.
                        rowIndex--;
                        columnIndex = 9;
                        MoveAtSelectedIndex();
                    }
                    break;
                case KeyCode.RightArrow:
                    // Right walks across the row, then from column 9 wraps to the next row's
                    // header, e.g. cell (2,9) goes to row header 3, and column header 9 goes to
                    // row header 0. At cell (9,9) nothing moves and nothing is selected.
                    if (columnIndex < 9)
                    {
                        columnIndex++;
                        MoveAtSelectedIndex();

                    }
                    else if (rowIndex < 9)
                    {
                        rowIndex++;
                        columnIndex = -1;
                        MoveAtSelectedIndex();

                    }
                    break;
                case KeyCode.UpArrow:
                    // Up from row 0 reaches the column header. From row header 0 it would reach
                    // (-1,-1), so it stays on row header 0. The target is selected again even when
                    // nothing moved.
                    if (rowIndex > -1)
                    {
                        rowIndex--;
                        if (rowIndex <= -1 && columnIndex <= -1)
                        {
                            rowIndex = 0;
                        }

                    }

                    MoveAtSelectedIndex();
                    break;
                case KeyCode.DownArrow:
                    // Down stops at row 9; from a column header it enters row 0 of that column.
                    if (rowIndex < 9)
                    {
                        rowIndex++;
                    }
                    MoveAtSelectedIndex();
                    break;
            }
            // Selects a cell when both indices are set, otherwise the header named by the index
            // that is not -1. The row-header branch is checked first, so the cases above must
            // never leave both at -1.
            void MoveAtSelectedIndex()
            {
                if (rowIndex >= 0 && columnIndex >= 0)
                {
                    fieldMattrix[rowIndex][columnIndex].SelectField();
                }
                else if (columnIndex <= -1)
                {
                    rows[rowIndex].SelectField();
                }
                else if (rowIndex <= -1)
                {
                    columns[columnIndex].SelectField();
                }
            }
        }

        #region 
        /// <summary>
        /// Copies a stored sheet into the UI: first the header amounts, then every cell's amounts
        /// with a four-digit label. rows, columns and the sheet's lists must each hold at least
        /// rows.Count entries.
        /// </summary>
        public void ChangeUiAndBetsAccordingToSelectedContest(AllContestBetDetails.Bet betsToAssign,int m_contestNumber)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i].enteredAmount = betsToAssign.rowList[i];

                columns[i].enteredAmount = betsToAssign.columnList[i];
                rows[i].UpdateText();
                
                columns[i].UpdateText();
            }

            // Labels run row-major from contestNumber * 100, e.g. contest 3 gives 0300 through
            // 0399 and contest 0 gives 0000 through 0099; values of 1000 and above are shown
            // unpadded.
            int counter = m_contestNumber*100;

            for (int i = 0; i < fieldMattrix.Count; i++)
            {
                for (int j = 0; j < fieldMattrix[i].Count; j++)
                {

                    string labelNo = "";

                    if(counter < 10) {
                        labelNo = "000" + counter.ToString();
                    }
                    else if(counter < 100) {
                        labelNo = "00" + counter.ToString();
                    }
                    else if(counter < 1000) {
                        labelNo = "0" + counter.ToString();
                    }
                    else
                        labelNo = counter.ToString();
                   

                    fieldMattrix[i][j].UpdateBetDetails(betsToAssign.fieldMattrix[i][j], labelNo);

                    counter++;
                }
            }
        }
        #endregion

        /// <summary>
        /// Picks the cells whose column is the row number mod 5 or that plus 5, e.g. row 7 gives
        /// columns 2 and 7, so there are two cells per row. Each call builds a new list. With an
        /// empty or null grid it only logs an error and leaves familyGroup1 as it was.
        /// </summary>
        public void LoadFamilyGroups()
        {
            if(fieldMattrix != null && fieldMattrix.Count > 0)
            {
                familyGroup1 = new List<FieldData>();

                familyGroup1.Add(fieldMattrix[0][0]);
                familyGroup1.Add(fieldMattrix[0][5]);
                familyGroup1.Add(fieldMattrix[1][1]);
                familyGroup1.Add(fieldMattrix[1][6]);
                familyGroup1.Add(fieldMattrix[2][2]);
                familyGroup1.Add(fieldMattrix[2][7]);
                familyGroup1.Add(fieldMattrix[3][3]);
                familyGroup1.Add(fieldMattrix[3][8]);
                familyGroup1.Add(fieldMattrix[4][4]);
                familyGroup1.Add(fieldMattrix[4][9]);

                familyGroup1.Add(fieldMattrix[5][0]);
                familyGroup1.Add(fieldMattrix[5][5]);
                familyGroup1.Add(fieldMattrix[6][1]);
                familyGroup1.Add(fieldMattrix[6][6]);
                familyGroup1.Add(fieldMattrix[7][2]);
                familyGroup1.Add(fieldMattrix[7][7]);
                familyGroup1.Add(fieldMattrix[8][3]);
                familyGroup1.Add(fieldMattrix[8][8]);
                familyGroup1.Add(fieldMattrix[9][4]);
                familyGroup1.Add(fieldMattrix[9][9]);
            }
            else
            {
                Debug.LogError("Null reference eception found");
            }
        }
        /// <summary>
        /// Sums each cell's typed, row and column parts; header amounts count only through the
        /// cells.
        /// </summary>
        public int GetTotalBet()
        {
            int _totalBet = 0;
            for (int i = 0; i < fieldMattrix.Count; i++)
            {
                for (int j = 0; j < fieldMattrix[i].Count; j++)
                {
                    _totalBet += fieldMattrix[i][j].GetTotalBet();
                }
            }
            return _totalBet;
        }

        /// <summary>
        /// Blocks cells and column headers at even zero-based column indices (0, 2, …, 8). Row
        /// headers are untouched and nothing is unblocked, so applying the odd filter as well
        /// blocks every column.
        /// </summary>
        public void ApplyEvenFilters()
        {
            for (int i = 0; i < fieldMattrix.Count; i++)
            {
                for (int j = 0; j < fieldMattrix[i].Count; j+=2)
                {
                    fieldMattrix[i][j].ToggleBlock(true);
                }
            }

            for (int i = 0; i < columns.Count; i+=2)
            {
                columns[i].ToggleBlock(true);
            }
        }

        /// <summary>
        /// Mirror of ApplyEvenFilters for indices 1, 3, …, 9.
        /// </summary>
        public void ApplyOddFilters()
        {
            for (int i = 0; i < fieldMattrix.Count; i++)
            {
                for (int j = 1; j < fieldMattrix[i].Count; j += 2)
                {
                    fieldMattrix[i][j].ToggleBlock(true);
                }
            }

            for (int i = 1; i < columns.Count; i+=2)
            {
                columns[i].ToggleBlock(true);
            }
        }

        /// <summary>
        /// Leaves only the family group cells open: every cell is blocked, the twenty group cells
        /// are reopened, then every header is blocked. LoadFamilyGroups must have run first.
        /// </summary>
        public void ApplyFamilyGroup1Filter()
        {
            for (int i = 0; i < fieldMattrix.Count; i++)
            {
                for (int j = 0; j < fieldMattrix[i].Count; j ++)
                {
                    fieldMattrix[i][j].ToggleBlock(true);
                }
            }

            for (int i = 0; i < familyGroup1.Count; i++)
            {
                familyGroup1[i].ToggleBlock(false);
            }

            for (int i = 0; i < rows.Count; i++)
            {
                rows[i].ToggleBlock(true);
            }

            for (int i = 0; i < columns.Count; i++)
            {
                columns[i].ToggleBlock(true);
            }
        }

        /// <summary>
        /// Blocks only the headers and leaves the blocking of cells as it was.
        /// </summary>
        public void ApplyFamilyGroup2Filter()
        {
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i].ToggleBlock(true);
            }

            for (int i = 0; i < columns.Count; i++)
            {
                columns[i].ToggleBlock(true);
            }
        }

        /// <summary>
        /// Unblocks every cell and header, undoing any mix of filters.
        /// </summary>
        public void ClearFilters()
        {
            for (int i = 0; i < fieldMattrix.Count; i++)
            {
                for (int j = 0; j < fieldMattrix[i].Count; j ++)
                {
                    fieldMattrix[i][j].ToggleBlock(false);
                }
            }

            for (int i = 0; i < rows.Count; i++)
            {
                rows[i].ToggleBlock(false);
            }

            for (int i = 0; i < columns.Count; i++)
            {
                columns[i].ToggleBlock(false);
            }
        }

        /// <summary>
        /// Zeroes the amounts and text of all cells and headers; blocking is left unchanged.
        /// </summary>
        public void ClearBets()
        {
            for (int i = 0; i < fieldMattrix.Count; i++)
            {
                for (int j = 0; j < fieldMattrix[i].Count; j++)
                {
                    fieldMattrix[i][j].ResetBet();
                }
            }

            for (int i = 0; i < rows.Count; i++)
            {
                rows[i].ResetBet();
            }

            for (int i = 0; i < columns.Count; i++)
            {
                columns[i].ResetBet();
            }
        }
    }
}
