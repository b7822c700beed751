/*
 * Builds and drives a fixed set of enemy groups around the player. SpawnEnemies derives hit
 * points, attack power and speed factors from LMBeta.currentLevel. Unless
 * LevelManager.currentLevel is 3, it rebuilds slots 0 through 24 of enemyGroups with those values.
 * It then asks every slot to spawn around the player matrix. UpdateEnemies passes each frame's
 * player matrix, elapsed time, level collision matrices, gun, loot and rune manager to every group
 * in array order. A new manager holds only null slots, so SpawnEnemies has to run before
 * UpdateEnemies.
 */
using Microsoft.Xna.Framework;

namespace TheNeverEndingGame
{
    public class EnemyManager
    {
        // This holds a list of enemies
        public EnemyGroupN[] enemyGroups = null;

        // Initialize the manager
        public EnemyManager(int numOfGroups)
        {
            // The slots start as null. SpawnEnemies writes indices 0 through 24 and then calls
            // every slot, so fewer than 25 groups throws an index error. More than 25 leaves null
            // slots that the spawn and update loops dereference.
            enemyGroups = new EnemyGroupN[numOfGroups];

        }

        // function to spawn enemies around the player
        public void SpawnEnemies(Matrix player)
        {
            int enemyRunOnce = 0;

            if (LevelManager.currentLevel == 1 || LevelManager.currentLevel >= 10 || GameManager.gamePlus)
                enemyRunOnce = 2;

            // The branch is chosen by LevelManager.currentLevel, but every scaling value inside it
            // reads LMBeta.currentLevel. On level 3 no group is rebuilt, and the loop below
            // respawns whatever groups the array already holds.
            if (LevelManager.currentLevel != 3)
            {
                float speedMultiplier = .50f;
                float enemySpeedBonusMod = 0.25f;
                float hpBonus = 2f;
                float enemySpeedBonusMod2 = 0f;
                // The thresholds overwrite each other in order: levels 5 and 6 give 3.5, levels 7
                // and 8 give 4.5, and level 9 and above give 50. Level 9 and above also doubles
                // the speed factor and adds 10 to attack power.
                if (LMBeta.currentLevel > 4)
                    hpBonus = 3.5f;
                if (LMBeta.currentLevel > 6)
                    hpBonus = 4.5f;

                if (LMBeta.currentLevel > 8)
                {
                    hpBonus = 50f;
                    enemySpeedBonusMod = 0.5f;
                    enemySpeedBonusMod2 = 10f;
                }
                // Enemy HP scales with LMBeta.currentLevel. Level 3 gives 0.8 + 3*2 = 6.8, level 5
                // gives 0.8 + 5*3.5 = 18.3, and level 9 gives 0.8 + 9*50 = 450.8, all multiplied
                // by 100 below.
                float hpMod = .80f + (LMBeta.currentLevel * hpBonus);

                float sizeMod = 2.50f;
                float sizeMod2 = 0f;
                // Any level above 0 adds 8 to attack power. Level 0 gets no bonus.
                if (LMBeta.currentLevel > 0)
                    sizeMod2 = 8f;


                // Worked values: level 0 gives 10. Level 2 gives 10 + 12 + 0 + 8 = 30. Level 9
                // gives 10 + 54 + 10 + 8 = 82.
                float attackPower = (10 + (6 * LMBeta.currentLevel) + enemySpeedBonusMod2 + sizeMod2);



                // Every group built in this branch receives 1 as its first constructor argument,
                // whatever the level check above set.
                enemyRunOnce = 1;

                // With enemies inactive, the HP passed to every group is 0.
                if (GameManager.enemiesActive == false)
                    hpMod = 0f;


                // Shared arguments for every group: 0.2 * (1 / 0.5) = 0.4, and sizeMod 2.5. The
                // sixth argument is 0.100, 0.110 or 0.120 times enemySpeedBonusMod; for example
                // 0.110 * 0.25 = 0.0275, or 0.055 above level 8. The seventh argument rises by 10
                // per slot, from 10 here to 200 at slot 19.
                enemyGroups[0] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.110f * enemySpeedBonusMod, 10f, 100f * hpMod, attackPower);
                enemyGroups[1] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.100f * enemySpeedBonusMod, 20f, 100f * hpMod, attackPower);
                enemyGroups[2] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.110f * enemySpeedBonusMod, 30f, 100f * hpMod, attackPower);
                enemyGroups[3] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.100f * enemySpeedBonusMod, 40f, 100f * hpMod, attackPower);

                enemyGroups[4] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.110f * enemySpeedBonusMod, 50f, 100f * hpMod, attackPower);
                enemyGroups[5] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.120f * enemySpeedBonusMod, 60f, 100f * hpMod, attackPower);
                enemyGroups[6] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.110f * enemySpeedBonusMod, 70f, 100f * hpMod, attackPower);
                enemyGroups[7] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.120f * enemySpeedBonusMod, 80f, 100f * hpMod, attackPower);

                enemyGroups[8] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.110f * enemySpeedBonusMod, 90f, 100f * hpMod, attackPower);
                enemyGroups[9] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.120f * enemySpeedBonusMod, 100f, 100f * hpMod, attackPower);
                enemyGroups[10] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.110f * enemySpeedBonusMod, 110f, 100f * hpMod, attackPower);
                enemyGroups[11] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.100f * enemySpeedBonusMod, 120f, 100f * hpMod, attackPower);

                enemyGroups[12] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.110f * enemySpeedBonusMod, 130f, 100f * hpMod, attackPower);
                enemyGroups[13] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.100f * enemySpeedBonusMod, 140f, 100f * hpMod, attackPower);
                enemyGroups[14] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.110f * enemySpeedBonusMod, 150f, 100f * hpMod, attackPower);
                enemyGroups[15] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.120f * enemySpeedBonusMod, 160f, 100f * hpMod, attackPower);

                enemyGroups[16] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.110f * enemySpeedBonusMod, 170f, 100f * hpMod, attackPower);
                enemyGroups[17] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.120f * enemySpeedBonusMod, 180f, 100f * hpMod, attackPower);
                enemyGroups[18] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.110f * enemySpeedBonusMod, 190f, 100f * hpMod, attackPower);
                enemyGroups[19] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.120f * enemySpeedBonusMod, 200f, 100f * hpMod, attackPower);

                // Slots 20 to 24 repeat the seventh-argument values of slots 15 to 19 (160 to
                // 200). Their speed factors alternate in the opposite order.
                enemyGroups[20] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.120f * enemySpeedBonusMod, 160f, 100f * hpMod, attackPower);
                enemyGroups[21] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.110f * enemySpeedBonusMod, 170f, 100f * hpMod, attackPower);
                enemyGroups[22] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.120f * enemySpeedBonusMod, 180f, 100f * hpMod, attackPower);
                enemyGroups[23] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.110f * enemySpeedBonusMod, 190f, 100f * hpMod, attackPower);
                enemyGroups[24] = new EnemyGroupN(enemyRunOnce, 0, sizeMod, 0.2f * (1f / speedMultiplier), 2f, 0.120f * enemySpeedBonusMod, 200f, 100f * hpMod, attackPower);
            }


            if (LevelManager.currentLevel == 3 | LevelManager.currentLevel == 2)
            {
            }




            // spawn enemies
            foreach (EnemyGroupN group in enemyGroups)
            {
                // Each slot is spawned in index order. A null slot throws here.
                group.SpawnEnemies(player);
            }
        }

        // function to update enemies
        public void UpdateEnemies(Matrix player, float elapsed, Matrix[] levelMatCol, Gun gun, Loot loot, RuneManager runeManager)
        {
            // Groups are updated in array order with the same arguments. This loop runs no
            // collision or ordering logic of its own.
            foreach (EnemyGroupN group in enemyGroups)
            {
                group.UpdateEnemies(player, elapsed, levelMatCol, gun, loot, runeManager);
            }
        }



        public void EnemyVEnemyCol()
        {
            int groupID = 0;
            foreach (EnemyGroupN group in enemyGroups)
            {
                int countID = 0;
                foreach (Matrix matrix in enemyGroups[groupID].matEnemes)
                {
                    countID++;
                }
                groupID++;
            }
        }
    }
}
