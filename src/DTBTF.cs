namespace TheNeverEndingGame
{
    public static class DTBTF
    {
        /// <summary>
        /// Global mutable static value; writes to it are visible everywhere.
        /// </summary>
        public static float yes = 0;
    }
}
