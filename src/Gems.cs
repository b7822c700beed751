using System;
using Microsoft.Xna.Framework;

namespace TheNeverEndingGame
{
    /// <summary>
    /// Gems scattered over the cavern. matGems and gemAlive are parallel arrays.
    /// </summary>
    public class Gems
    {
        public Matrix[] matGems;
        public bool[] gemAlive;
        public float gemsSize = 2f;
        public float gemsSizeTweak = 0f;
        public int gemsCollected = 0;

        Random ran = new Random();

        public Gems(int numGems)
        {
            matGems = new Matrix[numGems];
            gemAlive = new bool[numGems];
        }

        /// <summary>
        /// Places every gem on a random inner cell of the 100x100 map, 4 world units to a cell.
        /// </summary>
        public void SpawnGems()
        {
            gemsCollected = 0;
            for (int i = 0; i < matGems.Length; i++)
            {
                matGems[i] = Matrix.CreateTranslation(ran.Next(1, 99) * 4, 2, ran.Next(1, 99) * 4);
                gemAlive[i] = true;
            }
        }
    }
}
