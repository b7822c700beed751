/*
 * Maps an enemy type number to its score: types 0 and 4 give 50, type 6 gives 150, types 2 and 7
 * give 1000, and any other type gives 1.
 */
namespace TheNeverEndingGame
{
    public static class EnemyTypes
    {
        public static int GetEnemyScore(int currentEnemyType)
        {
            int score = 1;

            if (currentEnemyType == 0) // red square
                score = 50;
            if (currentEnemyType == 4) // evil Walker
                score = 50;
            if (currentEnemyType == 6) // fat cat
                score = 150;
            if (currentEnemyType == 2) // cat in suit
                score = 1000;
            if (currentEnemyType == 7) // cat sphere
                score = 1000;

            return score;
        }
    }
}
