/*
 * Holds one shared static pitch value, starting at zero.
 */
namespace TheNeverEndingGame
{
    public static class GlobalValues
    {
        public static float shipPitch = 0;
    }
}
