/*
 * Runs proximity tests between the player and the level's gems and enemies. Each contact becomes a
 * change to shared GameManager state: score, counters, sound requests or damage. Enemy hits are
 * rate-limited by GameManager's frame counter.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace TheNeverEndingGame
{
    public static class CollisionDetection
    {
        public static void PlayerVGem(Gems gems, Matrix playerMat)
        {
            // This manual index keeps matGems and gemAlive in step, and it advances for every gem,
            // collected or not.
            int curGemIndex = 0;
            foreach (Matrix gemmat in gems.matGems)
            {
                if (gems.gemAlive[curGemIndex])
                {
                    // Only live gems are tested, so each gem pays out once, and the pickup radius
                    // is gemsSize plus gemsSizeTweak.
                    if (CenterDistance.Distance(gems.matGems[curGemIndex], playerMat) < (gems.gemsSize + gems.gemsSizeTweak))
                    {
                        gems.gemAlive[curGemIndex] = false;
                        gems.gemsCollected++;
                        GameManager.totalGemsCollected++;
                        SoundManager.sound2Play = 5;

                        GameManager.playerScore += 1000;
                    }
                }
                curGemIndex++;
            }
        }

        public static void PlayerVEnemy(EnemyManager eM, Matrix playerMat, float rotate, RuneManager runeManager)
        {
            // This stays zero, so the hit radius below is exactly 2.75.
            float powKludge = .0f;

            // Contact is ignored during the first 3 seconds of a level and while invulnerable.
            // With playerFramesInvul at 60, the next hit can land on the 61st call after the last
            // one.
            if (GameManager.playerFramesSinceLastHit > GameManager.playerFramesInvul && GameManager.timeSinceLvlStart > 3)
            {
                foreach (EnemyGroupN egn in eM.enemyGroups)
                {
                    int enemIndex = 0;
                    foreach (Matrix matEnemy in egn.matEnemes)
                    {

                        //if within a 2.75 radius register a HIT; a hit earlier in this loop
                        // starts the invulnerability, so one frame hurts only once.
                        if (CenterDistance.DistanceV(matEnemy.Translation, playerMat.Translation) < 2.75f - powKludge && egn.enemiesAlive[enemIndex]
                            && GameManager.playerFramesSinceLastHit > GameManager.playerFramesInvul)
                        {
                            GameManager.ouchMod = .7f;

                            GameManager.playerFramesSinceLastHit = 0;

                            // This is the attack power minus the DamageReduction rune, floored at
                            // 6, so power 10 with reduction 7 gives 3, raised to 6.
                            int calcPower = (int)(egn.attackPower) - runeManager.runeEffects[(int)eeRuneEffects.DamageReduction];
                            if (calcPower < 6)
                                calcPower = 6;

                            GameManager.PlayerHitCheck(calcPower);
                            SoundManager.AddSound(1);
                        }
                        enemIndex++;
                    }
                }
            }
            // The counter advances on every call, hit or not, and this is what ends the
            // invulnerability window.
            GameManager.playerFramesSinceLastHit++;
        }      
    }
    
}
