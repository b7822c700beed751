namespace TheNeverEndingGame
{
    /// <summary>
    /// Tables the guns share. The spell arrays are indexed by eeBulletType and the gun stat arrays
    /// by eeBaneStats.
    /// </summary>
    public static class GunStatic
    {
        public const int NUM_BULLETS = 30;

        /// <summary>
        /// The avatar bone that holds the pick: the right wrist of the avatar's skeleton.
        /// </summary>
        public const int GUNHAND = 16;

        public static int[] MANA_COST = new int[4];
        public static int[] UPGRADE_COST_BR = new int[3];
        public static int[] BANE_STATS_LVL = new int[3];
        public static int[] BANE_STATS_MAX = new int[3];
        public static int[] HELL_STATS_LVL = new int[3];
        public static int[] HELL_STATS_MAX = new int[3];
        public static int[] SPELL_STATS_LVL = new int[4];
        public static int[] SPELL_STATS_MAX = new int[4];
        public static int[] DATA_FROM_LOAD_B = new int[0];
        public static int[] DATA_FROM_LOAD_H = new int[0];

        /// <summary>
        /// Both guns share the same limits.
        /// </summary>
        public static void SetMaxLvls(int gunType, out int maxPow, out int maxFireRate, out int maxCapacity)
        {
            maxPow = 45;
            maxFireRate = 5;
            maxCapacity = 17;
        }
    }
}
