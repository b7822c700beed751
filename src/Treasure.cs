/*
 * Spawns treasure pickups at random when given a position, stores them in fixed-size parallel
 * arrays, and pays GameManager.playerSouls when the player collects one. A pickup is collected
 * either by closeness on the XZ plane or by a zero green value at its cell in a 100-wide color
 * grid. TreasureStatic holds the shared slot capacity and the per-tier value and color tables,
 * which each Treasure constructor fills.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheNeverEndingGame
{
    /// <summary>
    /// The tier tables are indexed by TreasureData values and rewritten with the same contents by
    /// every Treasure constructor.
    /// </summary>
    public static class TreasureStatic
    {
        public static int MAX_TREASURE = 1000;
        public static int[] treasureValue = new int[3];
        public static Color[] colorMods = new Color[3];
    }
    public class Treasure
    {
        public Matrix[] treasureMat = null;
        public bool[] treasureAlive = null;
        public float[] treasureSize = null;
        public int[] treasureType = null;
        public int[] treasureState = null;
        /// <summary>
        /// Next free slot; it only grows until Reset, so each slot is used once per round.
        /// </summary>
        public int currentTreasure = 0;
        Random ran = new Random();

        /// <summary>
        /// Frames since the last pickup; it starts at 100, above showCollectLimit, and is reset to
        /// 0 on each collection.
        /// </summary>
        public int showCollectCurrent = 100;
        public int showCollectLimit = 60;
        public int showCollectAmt = 0;
        public Treasure()
        {
            treasureMat = new Matrix[TreasureStatic.MAX_TREASURE];
            treasureAlive = new bool[TreasureStatic.MAX_TREASURE];
            treasureType = new int[TreasureStatic.MAX_TREASURE];
            treasureState = new int[TreasureStatic.MAX_TREASURE];
            treasureSize = new float[TreasureStatic.MAX_TREASURE];



            TreasureStatic.treasureValue[(int)TreasureData.BRONZE] = 5;
            TreasureStatic.treasureValue[(int)TreasureData.SILVER] = 10;
            TreasureStatic.treasureValue[(int)TreasureData.GOLD] = 25;



            TreasureStatic.colorMods[(int)TreasureData.BRONZE] = Color.Lerp(Color.Brown, Color.Black, 0.0f);
            TreasureStatic.colorMods[(int)TreasureData.SILVER] = Color.Silver;
            TreasureStatic.colorMods[(int)TreasureData.GOLD] = Color.Yellow;
        }

        public void Reset()
        {
            currentTreasure = 0;
            // The slots are reused from 0, so no treasure of the last round stays collectable.
            Array.Clear(treasureAlive, 0, treasureAlive.Length);
        }

        public void SpawnTreasure(Matrix spawnMat)
        {
            // Next(0,20) returns 0 to 19, so only 18 and 19 pass: a 1 in 10 chance per call. Once
            // all slots are used, further spawns are dropped until Reset.
            if (ran.Next(0,20) > 17)
            { 
                if(currentTreasure <= treasureMat.Length-1)
                { 
                treasureMat[currentTreasure] = spawnMat;
                treasureAlive[currentTreasure] = true;
                int rType = ran.Next(0,3);
                if (rType > (int)TreasureData.GOLD) rType = (int)TreasureData.GOLD;
                // A GOLD roll is demoted to SILVER whenever a second roll from 0 to 5 exceeds
                // GOLD's own value.
                if (rType == (int)TreasureData.GOLD)
                {
                    if (ran.Next(0, 6) > rType) rType = (int)TreasureData.SILVER;
                }
                treasureType[currentTreasure] = rType;
                // Size is 1 to 22 and multiplies the payout.
                treasureSize[currentTreasure] = ran.Next(1, 23);
                currentTreasure++;
                }
            }
        }

        public void CollectTreasure(Matrix playerMat)
        {
            // Scans up to one past the last filled slot, bounded by the array length.
            for (int i = 0; i <= currentTreasure && i < treasureAlive.Length; i++)
            {
                if (treasureAlive[i] == true)
                {
                    if (CenterDistance.DistanceXZ(treasureMat[i], playerMat) < 2f)
                    {
                        treasureAlive[i] = false;
                        // Payout is the tier value times size plus a coin-upgrade bonus of one
                        // eighth of that level, truncated; e.g. SILVER worth 10, size 7 and coin
                        // level 16 gives 10 times 9 = 90.
                        int mod = TreasureStatic.treasureValue[treasureType[i]] * (int)(treasureSize[i] + (JALRIFEN.upgradeLevels[(int)Upgrades.COINS] / 8));
                        showCollectAmt = mod;
                        
                        GameManager.playerSouls += mod;
                        showCollectCurrent = 0;
                        SoundManager.AddSound(5);

                    }
                }
            }
        }
        public void CollectTreasureColor(Matrix playerMat, Color[] colorArray)
        {
            for (int i = 0; i <= currentTreasure && i < treasureAlive.Length; i++)
            {
                if (treasureAlive[i] == true)
                {
                    // World X and Z map to 4-unit grid cells, e.g. X of 10 gives 12 / 4 = cell 3.
                    // Only cells 1 to 98 are looked up, and the color array is read row by row
                    // with 100 cells per row, so Z cell 6 and X cell 3 read index 603.
                    int itemX = (int)((treasureMat[i].Translation.X + 2.0f) / 4.0f) + 0;
                    int itemZ = (int)((treasureMat[i].Translation.Z + 2.0f) / 4.0f) + 0;
                    if (itemX > 0 && itemZ > 0 && itemX < 99 && itemZ < 99)
                    { 
                        if (colorArray[(itemZ * 100) + itemX].G == 0)
                        {
                            treasureAlive[i] = false;
                            int mod = TreasureStatic.treasureValue[treasureType[i]] * (int)(treasureSize[i] + (JALRIFEN.upgradeLevels[(int)Upgrades.COINS] / 8));
                            showCollectAmt = mod;
                            GameManager.playerSouls += mod;
                            showCollectCurrent = 0;
                            SoundManager.AddSound(5);
                        }
                    }
                }
            }
        }
    }
}
