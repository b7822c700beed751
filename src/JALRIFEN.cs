/*
 * Tracks five purchasable upgrades as parallel arrays indexed by eeJALRIFEN values and spends
 * player souls to raise them. Purchase checks and payments both go through CraftCost. TryUseAmulet
 * consumes one Radiant Amulet level to start a timed flag and a fading display value.
 */
using System;
using System.Linq;


namespace TheNeverEndingGame
{
    public static class JALRIFEN
    {
        /// <summary>
        /// The arrays hold one entry per upgrade in the same order, and an index outside 0 to 4
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static int[] upgradeLevels = new int[5] { 0, 0, 0, 0, 0};
        public static string[] upgradeNames = new string[5] { "Knee Pads: Reduces damage from falls.", "Large Backpack: Increase resource recovery rate.", "Blessed Armor: Reduces damage from ghosts.", "Cat Amulet: Regenerates health.", "Radiant Amulet: Press RB to stun enemies. Single use."};
        public static int[] upgradeValues = new int[5] { 5000, 5000, 5000, 40000, 2500};        
        public static int[] upgradeMaxLevles = new int[5] { 2, 2, 5, 1, 1};
        
        public static bool FUCKSHITUP = false;
        public static int FUCKSHITUPTIME = 1200;
        public static float showFuckedShitUp = 0;
        public static int fuckedShitUpCurrent = 0;

        public static bool CheckCanCraft(int currentCraft)
        {
            bool toReturn = false;
            if (GameManager.playerSouls >= CraftCost(currentCraft) && upgradeLevels[currentCraft] < upgradeMaxLevles[currentCraft])
            {
                toReturn = true;
            }

            return toReturn;
        }

        /// <summary>
        /// Checks only the level cap and ignores souls, unlike CheckCanCraft.
        /// </summary>
        public static bool CheckCanCraftMaxLvl(int currentCraft)
        {
            bool toReturn = false;
            if (upgradeLevels[currentCraft] < upgradeMaxLevles[currentCraft])
            {
                toReturn = true;
            }

            return toReturn;
        }

        /// <summary>
        /// The price grows linearly as value times (level + 1), so entry 0 at level 1 costs 5000 +
        /// 5000 = 10000.
        /// </summary>
        public static int CraftCost(int currentCraft)
        {
            int toReturn = 0;
            toReturn = (upgradeLevels[currentCraft] * upgradeValues[currentCraft] + upgradeValues[currentCraft]);
            return toReturn;
        }


        public static void TryCraftNow(int currentCraft)
        {
            if (CheckCanCraft(currentCraft))
            {
               // The cost is read before the level rises, so the price paid is the one
               // CheckCanCraft just approved.
               GameManager.playerSouls -= CraftCost(currentCraft);
                upgradeLevels[currentCraft]++;
                SoundManager.AddSound(13);
            }
        }
        public static void TryUseAmulet(InputManager im)
        {

            if (im.RBPressed)
            {
                if (upgradeLevels[(int)eeJALRIFEN.RadiantAmulet] > 0)
                {
                    upgradeLevels[(int)eeJALRIFEN.RadiantAmulet]--;
                    FUCKSHITUP = true;
                    showFuckedShitUp = 1;
                    fuckedShitUpCurrent = 0;

                    SoundManager.AddSound(13);
                }
            }

            // This runs on every call, RB or not, and FUCKSHITUP clears once the counter passes
            // 1200 calls.
            fuckedShitUpCurrent++;
            if (fuckedShitUpCurrent > FUCKSHITUPTIME)
                FUCKSHITUP = false;

            // The display value falls from 1 to 0 over about 1334 calls and is clamped at zero.
            showFuckedShitUp -= .00075f;
            if (showFuckedShitUp < 0)
                showFuckedShitUp = 0;
        }
    }
}
