/*
 * Tracks runes: RuneStatic holds per-type tables indexed by rune type ID, and RuneManager holds
 * one player's inventory of them. The Rune constructor calls SetRuneStats to fill fields from the
 * ID, and GetRuneCmod maps an ID to a Vector4. In RuneManager, numRunesByType counts runes per
 * type and four slots hold equipped type IDs or -1. LootDrop only reports a random roll, while
 * collecting, selling, unequipping and equipping a rune type refresh the display lists through
 * UpdateRuneDisplay, and equip and unequip also rebuild the bonus totals through SetRuneEffects.
 */
using System.Text;
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace TheNeverEndingGame
{
    public static class RuneStatic
    {
        #region Rune Static var
            public static int MAX_RUNES = 99;
            /// <summary>
            /// Sizes RuneManager's three per-type arrays, so it has to match the 20 entries in
            /// txtRunes and txtRunesDesc or indexing by type goes out of range.
            /// </summary>
            public static int RUNES_TYPES = 20;

            /// <summary>
            /// RuneManager has its own instance field of the same name, and UpdateRuneDisplay
            /// updates that one, not this static.
            /// </summary>
            public static int numRuneTypesOwned = 0;
            public static int numRuneTypesDisplay = 0;

            /// <summary>
            /// Display name per rune type, indexed by type ID; entry i pairs with entry i of
            /// txtRunesDesc.
            /// </summary>
            public static string[] txtRunes = new string[20] { "Lesser Rune of Protection",
                "Lesser Rune of Wisdom",
                "Vampiric Rune",
                "Rune of Tranquility",
                "Stasis Rune",
                "Burning Rune",
                "Rune of Protection",
                "Rune of Wisdom",
                "Assassin's Rune",
                "Rune of Devouring",
                "Greater Rune of Protection",
                "Greater Rune of Wisdom",
                "Rune of the Ancients",
                "Nine Lives",
                "Ethersoul",
                "Endless Slumber",
                "Extinguish Soul",
                "Last Stand",
                "Divine Retribution",
                "Spirit of My Cat"
            };


            /// <summary>
            /// Description per rune type in the same order as txtRunes; an embedded \n puts the
            /// rest of a long description on a second line.
            /// </summary>
            public static string[] txtRunesDesc = new string[20] { "Slightly increases defense.",
                "Slightly increases mana regen.",
                "Vampire Bite + 2",
                "Focused Shot +2",
                "Stasis +2",
                "Soul Burn +2",
                "Average increase to defense.",
                "Average increase to mana regen.",
                "Focused Shot +2, Stasis +2",
                "Vampire Bite + 2, Soul Burn +2",
                "Huge increase to defense.",
                "Huge increase to mana regen.",
                "All enchantments + 2,\nHuge increase to mana regen, Huge increase to defense.",
                "Enables health regen.",
                "Enemies drop better loot.",
                "Stasis +5, Godly increase to defense.",
                "Soul Burn +5, Godly increase to mana regen.",
                "Vampire Bite +5, Godly increase to defense.",
                "Focused Shot +5, Godly increase to mana regen.",
                "All enchantments + 5, Enables health regen,\nGodly increase to mana regen, Godly increase to defense."
            };
        #endregion

        /// <summary>
        /// Branches on runeID, so the ID has to be set before the call, which the Rune constructor
        /// does. Only ID 5 gets values here. Every other ID keeps Rune's field initializers: value
        /// 0, white displayColor, effectFactor 1 and effectType 0.
        /// </summary>
        public static void SetRuneStats(Rune rune)
        {
            if (rune.runeID == 5)
            {
                rune.value = 100;
                rune.displayTex = 0;
                rune.displayMod = 0;
                rune.displayColor = new Vector4(1, 0, 0, 1);
                rune.effectFactor = 1;
                rune.effectType = 4;

            }
        }

        /// <summary>
        /// Starts from the default (.5, .25, .5, 0) and lets at most one branch replace it, since
        /// each if is independent and the tested IDs are distinct. IDs 6, 10 and 15 and any ID
        /// outside 0 to 19 keep the default, and so does 9, whose block is empty. Example: runeID 5
        /// returns (2.25, 1.75, 1.25, 0). The W component is 0 in every case.
        /// </summary>
        public static Vector4 GetRuneCmod(int runeID)
        {
            Vector4 ret = new Vector4(.5f, .25f, .5f, 0);
            if (runeID == 0)
            {
                ret = new Vector4(.75f, .0f, .0f, 0);
            }
            if (runeID == 1)
            {
                ret = new Vector4(.0f, .25f, .75f, 0);
            }
            if (runeID == 2)
            {
                ret = new Vector4(.25f, .25f, .25f, 0);
            }

            if (runeID == 3)
            {
                ret = new Vector4(.25f, .25f, .25f, 0);
            }
            if (runeID == 7)
            {

                ret = new Vector4(0, .25f, .5f, 0);
            }
            if (runeID == 12)
            {
                ret = new Vector4(0, .5f, 1f, 0);
            }
            if (runeID == 13)
            {
                ret = new Vector4(.25f, .25f, .25f, 0);
            }
            if (runeID == 11)
            {
                ret = new Vector4(0, .5f, 1f, 0);
            }
            if (runeID == 4)
            {

                ret = new Vector4(0, .5f, .5f, 0);
            }
            if (runeID == 5)
            {
                // Components above 1 are returned as they are; nothing here clamps them.
                ret = new Vector4(2.25f, 1.75f, 1.25f, 0);
            }
            if (runeID == 14)
            {
                ret = new Vector4(.25f, .75f, .75f, 0);
            }
            if (runeID == 8)
            {
                ret = new Vector4(.15f, .15f, .55f, 0);
            }
            if (runeID == 9)
            {

            }
            if (runeID == 19)
            {
                ret = new Vector4(.65f, .65f, .65f, 0);
            }
            if (runeID == 16)
            {
                ret = new Vector4(.25f, .25f, 0f, 0);
            }
            if (runeID == 18)
            {
                // The negative X is returned unchanged; IDs 17 and 18 share this value.
                ret = new Vector4(-.25f, .5f, 1, 0);
            }
            if (runeID == 17)
            {
                ret = new Vector4(-.25f, .5f, 1, 0);
            }

            return ret;
        }
    }

    /// <summary>
    /// One rune instance. Its fields start at the defaults below, and SetRuneStats may overwrite
    /// them during construction.
    /// </summary>
    public class Rune
    {
        public int runeID = 0;
        public int value = 0;
        public int displayTex = 0;
        public int displayMod = 0;
        public Vector4 displayColor = new Vector4(1, 1, 1, 1);
        public int effectFactor = 1;
        public int effectType = 0;

        /// <summary>
        /// runeID is assigned before SetRuneStats runs because that method decides what to set by
        /// reading it.
        /// </summary>
        public Rune(int _runeID)
        {
            runeID = _runeID;
            RuneStatic.SetRuneStats(this);
        }
    }

    /// <summary>
    /// Inventory of one player: per-type counts, four equip slots, compacted display lists and
    /// summed effect values. The methods below keep these in step with each other.
    /// </summary>
    public class RuneManager
    {
        /// <summary>
        /// Ten entries, each null until something assigns it.
        /// </summary>
        public Rune[] lootRunes = new Rune[10];
        /// <summary>
        /// Built with type 0, so it starts with Rune's default field values.
        /// </summary>
        public Rune justSoldRune = new Rune(0);

        /// <summary>
        /// Count per type, indexed by type ID. A normal equip takes one out of this count and
        /// unequipping puts it back, so equipped runes are not counted here.
        /// </summary>
        public int[] numRunesByType = new int[RuneStatic.RUNES_TYPES];
        /// <summary>
        /// Filled by UpdateRuneDisplay. The first numRuneTypesOwned entries hold the counts of
        /// owned types in ascending type order, and runesIDDisplay holds their type IDs at the same
        /// positions.
        /// </summary>
        public int[] runesByTypeDisplay = new int[RuneStatic.RUNES_TYPES];
        public int[] runesIDDisplay = new int[RuneStatic.RUNES_TYPES];

        /// <summary>
        /// Each slot holds a rune type ID, or -1 when it is empty.
        /// </summary>
        public int[] equippedRunes = new int[4];


        /// <summary>
        /// Number of valid entries at the front of runesByTypeDisplay and runesIDDisplay.
        /// </summary>
        public int numRuneTypesOwned = 0;



        public float runDisplayOffset = 0;

        public bool equipNow = false;
        public int slot2Equip = 0;

        /// <summary>
        /// Summed bonus per eeRuneEffects index, rebuilt by SetRuneEffects.
        /// </summary>
        public int[] runeEffects = new int[9];
        private Random ran = new Random();
        private Random ran2 = new Random();

        /// <summary>
        /// Reset is needed because a new int array is all zeros, which would read as rune type 0
        /// equipped in every slot.
        /// </summary>
        public RuneManager()
        {
            Reset();
        }

        /// <summary>
        /// Empties every equip slot without returning the runes to numRunesByType and without
        /// recomputing runeEffects.
        /// </summary>
        public void Reset()
        {
            int count = 0;
            foreach (int eRun in equippedRunes)
            {
                equippedRunes[count] = -1;
                count++;
            }
        }

        /// <summary>
        /// Gives five of every rune type and rebuilds the display; equip slots and runeEffects are
        /// left as they are.
        /// </summary>
        public void TestRunes()
        {
            int count = 0;
            foreach (int runes in numRunesByType)
            {
                numRunesByType[count] = 5;
                count++;
            }
            UpdateRuneDisplay();
        }

        /// <summary>
        /// Reports a roll without changing the inventory. Adding the rune is left to a separate
        /// call such as CollectRune.
        /// </summary>
        public void LootDrop(out bool gotRune, out int runeType)
        {
            gotRune = false;
            runeType = 0;

            // Next(0, 20) returns 0 to 19, so 15 to 19 give a drop: 5 chances in 20, or 25%.
            int runeChance = ran.Next(0, 20);

            if (runeChance >= 15)
            {
                gotRune = true;
                // Upper bounds are exclusive, so level 0 yields types 0 to 4 and the later levels
                // widen or shift the range, up to 6 to 11 at levels 8 and 9. For a level outside 0
                // to 9, gotRune is still true but runeType stays 0.
                if (LMBeta.currentLevel == 0)
                {
                    runeType = ran2.Next(0, 5);
                }
                if (LMBeta.currentLevel == 1)
                {
                    runeType = ran2.Next(0, 7);
                }
                if (LMBeta.currentLevel == 2)
                {
                    runeType = ran2.Next(0, 7);
                }
                if (LMBeta.currentLevel == 3)
                {
                    runeType = ran2.Next(0, 8);
                }
                // Levels 0 to 3 use separate ifs and levels 4 to 9 use an else-if chain. All the
                // tested levels are distinct, so at most one branch runs in either case.
                if (LMBeta.currentLevel == 4)
                {
                    runeType = ran2.Next(0, 9);
                }
                else if (LMBeta.currentLevel == 5)
                {
                    runeType = ran2.Next(0, 9);
                }
                else if (LMBeta.currentLevel == 6)
                {
                    runeType = ran2.Next(0, 10);
                }
                else if (LMBeta.currentLevel == 7)
                {
                    // At level 7 the range becomes types 2 to 10, so types 0 and 1 can no longer
                    // drop.
                    runeType = ran2.Next(2, 11);
                }
                else if (LMBeta.currentLevel == 8)
                {
                    runeType = ran2.Next(6, 12);
                }
                else if (LMBeta.currentLevel == 9)
                {
                    runeType = ran2.Next(6, 12);
                }
            }
        }

        /// <summary>
        /// Equips one rune of runeType in equipSlot. Outside a load, an occupied slot first goes
        /// back to inventory through UnEquipRune, and the new rune is taken from the count. The
        /// slot is filled only if at least one rune of that type is owned. With a zero count, a
        /// load keeps the old rune in the slot, while a normal equip returns the old rune and
        /// leaves the slot empty. Passing -1 clears the slot without returning its rune or
        /// recomputing anything.
        /// </summary>
        public void EquipRune(int equipSlot, int runeType, bool fromLoad)
        {
            if (runeType != -1)
            {
                if (equippedRunes[equipSlot] != -1)
                {
                    if (!fromLoad)
                        UnEquipRune(equipSlot);
                }
                if (numRunesByType[runeType] > 0)
                {
                    equippedRunes[equipSlot] = runeType;
                    if (!fromLoad)
                        numRunesByType[runeType]--;
                }

                // Both refreshes run even when the count check fails, because UnEquipRune may
                // already have changed the slot and the counts.
                SetRuneEffects();
                UpdateRuneDisplay();
            }
            else
            {
                equippedRunes[equipSlot] = -1;
            }
        }

        /// <summary>
        /// Writes the saved type straight into the slot, without checking or changing
        /// numRunesByType, and then rebuilds effects and the display. Passing -1 clears the slot
        /// only.
        /// </summary>
        public void EquipRuneFromLoad(int equipSlot, int runeType, bool fromLoad)
        {
            if (runeType != -1)
            {
                equippedRunes[equipSlot] = runeType;
                SetRuneEffects();
                UpdateRuneDisplay();
            }
            else
            {
                equippedRunes[equipSlot] = -1;
            }
        }

        /// <summary>
        /// Adds one rune of the type and refreshes the display; runeType has to be 0 to 19 or the
        /// array index throws.
        /// </summary>
        public void CollectRune(int runeType)
        {
            numRunesByType[runeType]++;
            UpdateRuneDisplay();
        }

        /// <summary>
        /// Moves the slot's rune back into numRunesByType and recomputes effects. The slot has to
        /// hold a rune: on an empty slot runeToRemove is -1, and numRunesByType[-1] throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void UnEquipRune(int equipSlot)
        {
            int runeToRemove = equippedRunes[equipSlot];
            equippedRunes[equipSlot] = -1;
            numRunesByType[runeToRemove]++;
            SetRuneEffects();
            UpdateRuneDisplay();
        }

        /// <summary>
        /// Removes one rune from the count and pays 200 × (type + 1) souls; for example, type 5
        /// gives 1200. Nothing happens when none are owned. Equipped runes are not in the count, so
        /// they cannot be sold here.
        /// </summary>
        public void SellRune(int runeType)
        {
            if (numRunesByType[runeType] > 0)
            {
                numRunesByType[runeType]--;
                GameManager.playerSouls += ((runeType * 200) + 200);
                UpdateRuneDisplay();
            }
        }

        /// <summary>
        /// Packs the owned types into the front of the display arrays. For example, counts {0, 3,
        /// 0, 1, 0…} give runesIDDisplay {1, 3}, runesByTypeDisplay {3, 1, 0…} and
        /// numRuneTypesOwned 2.
        /// </summary>
        public void UpdateRuneDisplay()
        {
            numRuneTypesOwned = 0;
            int count = 0;

            foreach (int oRun in numRunesByType)
            {
                // The write position numRuneTypesOwned never passes count, so zeroing index count
                // first clears stale counts left by an earlier, longer list. Entries of
                // runesIDDisplay past the valid prefix are not cleared.
                runesByTypeDisplay[count] = 0;
                if (oRun > 0)
                {
                    runesIDDisplay[numRuneTypesOwned] = count;
                    runesByTypeDisplay[numRuneTypesOwned] = oRun;
                    numRuneTypesOwned++;
                }
                count++;
            }
        }

        /// <summary>
        /// Resets runeEffects first, so repeated calls never add bonuses twice. Each slot adds its
        /// own rune's bonuses, so duplicates stack: two Lesser Runes of Protection give
        /// DamageReduction 3 + 3 = 6.
        /// </summary>
        public void SetRuneEffects()
        {
            ResetRuneEffects();
            foreach (int eRun in equippedRunes)
            {
                // Effects 2 to 6 are enchantment bonuses; BoostAllSkills counts for all four spells.
                if (eRun == (int)eeRunes.DivineRetribution)
                {
                    runeEffects[(int)eeRuneEffects.BoostSingleFoc] += 5;
                    runeEffects[(int)eeRuneEffects.ManaRegen] += 20;
                }
                if (eRun == (int)eeRunes.EndlessSlumber)
                {
                    runeEffects[(int)eeRuneEffects.BoostSingleStas] += 5;
                    runeEffects[(int)eeRuneEffects.DamageReduction] += 15;
                }
                if (eRun == (int)eeRunes.ExtinguishSoul)
                {
                    runeEffects[(int)eeRuneEffects.BoostSingleBurn] += 5;
                    runeEffects[(int)eeRuneEffects.ManaRegen] += 20;
                }
                if (eRun == (int)eeRunes.LastStand)
                {
                    runeEffects[(int)eeRuneEffects.BoostSingleVamp] += 5;
                    runeEffects[(int)eeRuneEffects.DamageReduction] += 15;
                }
                // This one rune adds to four effect totals at once.
                if (eRun == (int)eeRunes.SpiritofMyCat)
                {
                    runeEffects[(int)eeRuneEffects.BoostAllSkills] += 5;
                    runeEffects[(int)eeRuneEffects.LifeRegen] += 15;
                    runeEffects[(int)eeRuneEffects.DamageReduction] += 15;
                    runeEffects[(int)eeRuneEffects.ManaRegen] += 20;
                }
                if (eRun == (int)eeRunes.BurningRune)
                {
                    runeEffects[(int)eeRuneEffects.BoostSingleBurn] += 2;
                }
                if (eRun == (int)eeRunes.Ethersoul)
                {
                    // Ethersoul adds one to LootBoost per equipped copy.
                    runeEffects[(int)eeRuneEffects.LootBoost]++;
                }
                if (eRun == (int)eeRunes.GreaterRuneofProtection)
                {
                    runeEffects[(int)eeRuneEffects.DamageReduction] += 8;
                }
                if (eRun == (int)eeRunes.GreaterRuneofWisdom)
                {
                    runeEffects[(int)eeRuneEffects.ManaRegen] += 12;
                }
                if (eRun == (int)eeRunes.GuardianAngel)
                {
                    runeEffects[(int)eeRuneEffects.LifeRegen] += 15;
                }
                if (eRun == (int)eeRunes.LesserRuneofProtection)
                {
                    runeEffects[(int)eeRuneEffects.DamageReduction] += 3;
                }
                if (eRun == (int)eeRunes.LesserRuneofWisdom)
                {
                    runeEffects[(int)eeRuneEffects.ManaRegen] += 4;
                }
                if (eRun == (int)eeRunes.RuneofProtection)
                {
                    runeEffects[(int)eeRuneEffects.DamageReduction] += 6;
                }
                // Combines a skill boost with the Greater Protection and Wisdom amounts, 8 and 12.
                if (eRun == (int)eeRunes.RuneoftheAncients)
                {
                    runeEffects[(int)eeRuneEffects.BoostAllSkills] += 2;
                    runeEffects[(int)eeRuneEffects.ManaRegen] += 12;
                    runeEffects[(int)eeRuneEffects.DamageReduction] += 8;
                }
                if (eRun == (int)eeRunes.RuneofWisdom)
                {
                    runeEffects[(int)eeRuneEffects.ManaRegen] += 8;
                }
                if (eRun == (int)eeRunes.SavageRune)
                {
                    runeEffects[(int)eeRuneEffects.BoostSingleFoc] += 2;
                }
                if (eRun == (int)eeRunes.StasisRune)
                {
                    runeEffects[(int)eeRuneEffects.BoostSingleStas] += 2;
                }
                if (eRun == (int)eeRunes.VampiricRune)
                {
                    runeEffects[(int)eeRuneEffects.BoostSingleVamp] += 2;
                }
                // Dual runes like this one add to two single-skill boosts at the +2 step.
                if (eRun == (int)eeRunes.RuneofDevouring)
                {
                    runeEffects[(int)eeRuneEffects.BoostSingleVamp] += 2;
                    runeEffects[(int)eeRuneEffects.BoostSingleBurn] += 2;
                }
                if (eRun == (int)eeRunes.AssassinsRune)
                {
                    runeEffects[(int)eeRuneEffects.BoostSingleFoc] += 2;
                    runeEffects[(int)eeRuneEffects.BoostSingleStas] += 2;
                }
            }
        }

        /// <summary>
        /// Sets all nine entries of runeEffects to zero by index.
        /// </summary>
        public void ResetRuneEffects()
        {
            int count = 0;
            foreach (int eff in runeEffects)
            {
                runeEffects[count] = 0;
                count++;
            }
        }
    }
}
