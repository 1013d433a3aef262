/*
 * Holds two double totals, one for selected and one for unselected bets, and has no behaviour of
 * its own.
 */
using System;

namespace TormeZo
{
    [Serializable]
    public class BetCalculationData
    {
        public double selectedTotalBet;
        public double unselectedTotalBet;
    }
}
