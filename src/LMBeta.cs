using Microsoft.Xna.Framework;

namespace TheNeverEndingGame
{
    /// <summary>
    /// The cavern the player is in (0 to 9, the maps L_01 to L_10) and its portal keys, which the
    /// save keeps three to a cavern.
    /// </summary>
    public static class LMBeta
    {
        public static int currentLevel = 0;
        public static int currentKey = 0;
        public static Vector3[] portalKeyOffsets = new Vector3[3];
        public static bool[,] portalKeysAlive = new bool[10, 3];

        /// <summary>
        /// Back to the first cavern, with every key still in place.
        /// </summary>
        public static void Reset()
        {
            currentLevel = 0;
            currentKey = 0;
            for (int k = 0; k < portalKeyOffsets.Length; k++)
                portalKeyOffsets[k] = Vector3.Zero;
            for (int level = 0; level < portalKeysAlive.GetLength(0); level++)
                for (int k = 0; k < portalKeysAlive.GetLength(1); k++)
                    portalKeysAlive[level, k] = true;
        }
    }
}
