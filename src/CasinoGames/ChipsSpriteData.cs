/*
 * Pairs a chip sprite with the amount it stands for.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    [Serializable]
    public class ChipsSpriteData
    {
        public Sprite spirte;
        public double amt;
    }

}
