using Microsoft.Xna.Framework;

namespace TheNeverEndingGame
{
    /// <summary>
    /// What dead enemies drop: a soul sphere (type -1) or a rune (its rune id, 0 to 19).
    /// matLoot, lootAlive and lootTypes are parallel arrays.
    /// </summary>
    public class Loot
    {
        public Matrix[] matLoot;
        public bool[] lootAlive;
        public int[] lootTypes;
        public int currentLoot = 0;

        /// <summary>
        /// What the HUD shows after a pickup: resources (lootTypeCollected 0, eeLoots.Soul) or a
        /// rune's name (1, eeLoots.Rune).
        /// </summary>
        public bool showItemCollected = false;
        public int showItemCollectedCurrent = 0;
        public int showItemCollectedLimit = 30;
        public int showItemValue = 0;
        public int lootTypeCollected = 0;
        public int lootRuneTypeCollected = 0;

        public Loot(int maxLoot)
        {
            matLoot = new Matrix[maxLoot];
            lootAlive = new bool[maxLoot];
            lootTypes = new int[maxLoot];
        }

        /// <summary>
        /// Drops a soul, or the rune that RuneManager.LootDrop rolls, where the enemy died. The
        /// slots are reused oldest first. Every caller passes false for the flag: the normal drop.
        /// </summary>
        public void SpawnLoot(Matrix enemyMat, RuneManager runeManager, bool flag)
        {
            bool gotRune;
            int runeType;
            runeManager.LootDrop(out gotRune, out runeType);

            matLoot[currentLoot] = Matrix.CreateTranslation(enemyMat.Translation);
            lootAlive[currentLoot] = true;
            lootTypes[currentLoot] = gotRune ? runeType : -1;
            currentLoot = (currentLoot + 1) % matLoot.Length;
        }

        /// <summary>
        /// Picks up the loot within reach of the player. A soul is worth 50 resources per cavern
        /// (50 in the first, 500 in the last), doubled for each LootBoost rune worn.
        /// </summary>
        public void CollectLoot(Matrix playerMat, RuneManager runeManager)
        {
            for (int i = 0; i < matLoot.Length; i++)
            {
                if (lootAlive[i] && CenterDistance.DistanceXZ(matLoot[i], playerMat) < 2.75f)
                {
                    lootAlive[i] = false;
                    if (lootTypes[i] == -1)
                    {
                        showItemValue = 50 * (LMBeta.currentLevel + 1) * (1 + runeManager.runeEffects[(int)eeRuneEffects.LootBoost]);
                        GameManager.playerSouls += showItemValue;
                        lootTypeCollected = (int)eeLoots.Soul;
                    }
                    else
                    {
                        runeManager.CollectRune(lootTypes[i]);
                        lootRuneTypeCollected = lootTypes[i];
                        lootTypeCollected = (int)eeLoots.Rune;
                    }
                    showItemCollected = true;
                    showItemCollectedCurrent = 0;
                    SoundManager.AddSound(5);
                }
            }
        }
    }
}
