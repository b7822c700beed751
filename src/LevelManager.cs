/*
 * Holds the shared level index, which GameManager.CheckLevelWon advances and wraps from 20 back to
 * 0.
 */
namespace TheNeverEndingGame
{
    public static class LevelManager
    {
        public static int currentLevel = 0;

        public enum enumLevelNames { TITLE_SCREEN = 0 };
       
    }
}
