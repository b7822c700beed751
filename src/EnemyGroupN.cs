using System;
using Microsoft.Xna.Framework;

namespace TheNeverEndingGame
{
    public class EnemyGroupN
    {
        /// <summary>
        /// Shared by every enemy in the group; nothing in this class draws from it.
        /// </summary>
        public Random ran = new Random();
        
        /// <summary>
        /// World matrix of each enemy, indexed in step with every per-enemy array below.
        /// UpdateEnemies rebuilds it each frame from rotateAmount and the new position, so the yaw
        /// is kept only in rotateAmount.
        /// </summary>
        public Matrix[] matEnemes;
        public Matrix[] matDrawFinal;
        /// <summary>
        /// Accumulated yaw in radians for each enemy, fed to CreateRotationY. It is lowered when
        /// the enemy turns one way and raised when it turns the other.
        /// </summary>
        public float[] rotateAmount;
        /// <summary>
        /// Stored here for CollisionDetection to read as the damage a touch does; this class never uses it.
        /// </summary>
        public float attackPower=0;

        public int numEnemis;
        public int enemyType;
        public float enemySize;
        public float enemySpeed;
        public float enemyScale;
        public float rotationSpeed;
        public float startingOffset;

        public LevelGrid[] levelGrids;

        public Matrix[] moveMatix;
        public Vector3[] moveDirection;
        public Vector3[] moveUp;
        public Vector3[] moveRight;
        public bool[] enemyCol;

        /// <summary>
        /// Remaining health per enemy. It is filled with HPMax by SpawnEnemies, lowered by bleed
        /// ticks and bullet hits, and checked by CheckIfDead after each loss.
        /// </summary>
        public float[] HPCurrent;
        public bool[] enemiesAlive;
        public float HPMax;

        /// <summary>
        /// Frames of slowdown left per enemy. While positive, rotation and movement are divided by
        /// 8, and it only counts down while the enemy is alive and within GameManager.AIActive.
        /// </summary>
        public int[] stasisTime;
        public int[] bleedTime;
        /// <summary>
        /// Frames since the last bleed tick. Damage lands when it passes bleedLimit, so with the
        /// limit at 46 a bleeding enemy is hurt every 47 frames.
        /// </summary>
        public int[] sincelastBleed;
        public int bleedLimit = 46; 

        /// <summary>
        /// Run mode steers an enemy toward a different target for runTimeLimit+1 frames. It is
        /// entered after the enemy's planned move stays small for more than timeStuckLimit counted
        /// frames.
        /// </summary>
        public bool[] inRunMode;
        public int[] runTimeCurrent;
        public int[] timeStuck;
        public int timeStuckLimit=45;
        public int runTimeLimit=20;

        private Random ranFactor = new Random();
        //Movment Direction, kept for each enemy
        float[] currentDirection;
        /// <summary>
        /// A single field reused for every enemy. It is reloaded from currentDirection just before
        /// that enemy's turn decision.
        /// </summary>
        float lastDirection=0;
        bool[] isFrozen;
        /// <summary>
        /// Once set, an enemy's freeze lasts until its freezeTimeCurrent passes 45, which is 46
        /// frames.
        /// </summary>
        int freezeDelay = 45;
        int[] freezeTimeCurrent;

        public enum eeDirections
        {
            Left,
            Right,
        }
        /// <summary>
        /// Every per-enemy array is sized to _numEnemies here but left at default values.
        /// SpawnEnemies must run before UpdateEnemies, since levelGrids entries stay null until
        /// then.
        /// </summary>
        public EnemyGroupN(int _numEnemies, 
            int _enemyType, 
            float _enemySize, 
            float _enemySpeed, 
            float _enemyScale,
            float _rotateSpeed,
            float _startingOffset,
            float _HPMax, float _attackPower)
        {
            HPMax = _HPMax;
            attackPower = _attackPower;
            HPCurrent = new float[_numEnemies];

            levelGrids = new LevelGrid[_numEnemies];

            matEnemes = new Matrix[_numEnemies];            
            matDrawFinal = new Matrix[_numEnemies];
            rotateAmount = new float[_numEnemies];
            enemyCol = new bool[_numEnemies];
            enemiesAlive = new bool[_numEnemies];

            stasisTime = new int[_numEnemies];
            bleedTime = new int[_numEnemies];
            sincelastBleed = new int[_numEnemies];

            inRunMode = new bool[_numEnemies];
            runTimeCurrent = new int[_numEnemies];
            timeStuck = new int[_numEnemies];

            currentDirection = new float[_numEnemies];
            isFrozen = new bool[_numEnemies];
            freezeTimeCurrent = new int[_numEnemies];

            enemyType = _enemyType;
            enemySize = _enemySize;
            enemySpeed = _enemySpeed;
            enemyScale = _enemyScale;
            rotationSpeed = _rotateSpeed;
            startingOffset = _startingOffset;

            moveMatix = new Matrix[_numEnemies];
            moveDirection = new Vector3[_numEnemies];
            moveUp = new Vector3[_numEnemies];
            moveRight = new Vector3[_numEnemies];
        }
        /// <summary>
        /// Places enemies on a diagonal, 200 units apart on both X and Z. For example, with
        /// startingOffset 100, enemy 0 sits at (100,0,100) and enemy 1 at (-100,0,-100). The player
        /// argument is not read.
        /// </summary>
        public void SpawnEnemies(Matrix player)
        {
            int countY = 0;            

            foreach (Matrix mat in matEnemes)
            {
                matEnemes[countY] = Matrix.Identity *
                    Matrix.CreateTranslation(startingOffset - countY * 200, 0, startingOffset - countY * 200);

               
               
                matDrawFinal[countY] = Matrix.Identity;

                levelGrids[countY] = new LevelGrid();
                
                // Restores full health and revives the enemy, so calling this again resets the
                // whole group.
                HPCurrent[countY] = HPMax;
                enemiesAlive[countY] = true;
                countY++;
            }
        }
        /// <summary>
        /// Runs one frame for every enemy. Bleed and bullet damage apply only to enemies that are
        /// alive and within GameManager.AIActive of the player. The collision probe, turning,
        /// sliding and height steps that follow run for every enemy regardless.
        /// </summary>
        public void UpdateEnemies(
            Matrix player, 
            float elapsed, 
            Matrix[] levelMatCol, 
            Gun gun, 
            Loot loot,
            RuneManager runeManager
            )
        {
            int countO = 0;
            
            // ene is the matrix read at the start of the iteration. The bullet test uses this
            // pre-move position even though matEnemes is reassigned later in the same pass.
            foreach (Matrix ene in matEnemes)
            {

                // While the JALRIFEN flag is set, stasis is pinned to JALRIFEN.FUCKSHITUPTIME/100.
                // It is pinned again after the decrement so the countdown cannot erode it.
                if (JALRIFEN.FUCKSHITUP) stasisTime[countO] = JALRIFEN.FUCKSHITUPTIME/100;

                if (enemiesAlive[countO]  && 
                    CenterDistance.DistanceV(player.Translation/4 ,ene.Translation) < GameManager.AIActive) //if not dead
                {
                    int countMany = 0;
                    stasisTime[countO]--;
                    bleedTime[countO]--;

                    if (JALRIFEN.FUCKSHITUP)
                        stasisTime[countO] = JALRIFEN.FUCKSHITUPTIME/100;

                    #region Constant Effect Like Bleed
                    if (bleedTime[countO] > 0)
                    {
                        sincelastBleed[countO]++;
                        if (sincelastBleed[countO] > bleedLimit)
                        {
                            sincelastBleed[countO] = 0;
                            SoundManager.AddSound(2);
                            // Bleed tick damage is 4 plus 3 per level of wounding ammo and of each
                            // of the two rune boosts. At wounding level 1 with no runes, each tick
                            // does 7.
                            HPCurrent[countO] -= 4 + 
                                gun.sWoundingAmmoLvl *3 +
                                runeManager.runeEffects[(int)eeRuneEffects.BoostSingleBurn]*3 +
                                runeManager.runeEffects[(int)eeRuneEffects.BoostAllSkills]*3;
                            CheckIfDead(loot,countO, runeManager);
                        }
                    }
                    #endregion

                    #region BulletCol
                    // countMany walks gun.bulletsAlive, forwardFactor and spellActiveCBullet in
                    // step with gun.matBullets. It must advance for every bullet, live or not.
                    foreach (Matrix mat in gun.matBullets)
                    {
                        if (gun.bulletsAlive[countMany])
                        {
                            if (gun.forwardFactor[countMany] > 0)
                            {
                                // The hit point is the bullet matrix pushed along its own Forward
                                // by forwardFactor, right by 1, down by 0.6 and one unit Backward.
                                // A hit counts when that point lies closer to the enemy than
                                // enemySize.
                                if (CenterDistance.Distance(mat * Matrix.CreateScale(1) *
                                Matrix.CreateTranslation
                                (mat.Forward * gun.forwardFactor[countMany]+mat.Right*1f+mat.Down*0.6f+mat.Backward)
                                , ene) < enemySize)
                                {
                                    SoundManager.AddSound(2);
                                    HPCurrent[countO] -= gun.damage;
                                    // Killing the bullet means it can damage only the first enemy
                                    // in array order that it reaches this frame.
                                    gun.bulletsAlive[countMany] = false;



                                    // Spell effects apply only if the gun had enough mana and this
                                    // particular bullet carried the spell.
                                    if (gun.hadEnoughMana && gun.spellActiveCBullet[countMany])
                                    {
                                        //Savage Ammo
                                        if (gun.spellActiveID == (int)eeBulletType.Savage)
                                        {
                                            // Savage adds 8 plus damage/8 per savage level and per
                                            // rune boost. For example, damage 16 at savage level 2
                                            // with no runes removes 8+4=12 more after the 16 base.
                                            HPCurrent[countO] -=
                                                8 +
                                                gun.damage * gun.sSavageAmmoLvl / 8 +
                                                gun.damage * runeManager.runeEffects[(int)eeRuneEffects.BoostSingleFoc]/8+
                                                gun.damage * runeManager.runeEffects[(int)eeRuneEffects.BoostAllSkills] / 8;
                                        }
                                        //Vampric Ammo
                                        if (gun.spellActiveID == (int)eeBulletType.Vamp)
                                        {
                                            int divN = 1;
                                            // Gun type 1 divides the heal by 3. At vampire level 1
                                            // with no runes, the heal is 6, which drops to 2.
                                            if (gun.gunType == 1)
                                                divN = 3;
                                            GameManager.playerLife += (5 + gun.sVampAmmoLvl + runeManager.runeEffects[(int)eeRuneEffects.BoostSingleVamp]+runeManager.runeEffects[(int)eeRuneEffects.BoostAllSkills])/divN;
                                            // Healing is capped at the player's maximum life.
                                            if (GameManager.playerLife > GameManager.playerLifeMax)
                                                GameManager.playerLife = GameManager.playerLifeMax;
                                        }
                                        //Stasis Ammo
                                        if (gun.spellActiveID == (int)eeBulletType.Stasis && LMBeta.currentLevel != 9)
                                        {
                                            // Stasis sets the timer rather than adding to it. At
                                            // level 1 with no runes it lasts 180 frames, while
                                            // level 9 uses the tenfold-smaller formula below and
                                            // gives 18.
                                            stasisTime[countO] = 150 +
                                                gun.sStasisAmmoLvl * 30 +
                                                runeManager.runeEffects[(int)eeRuneEffects.BoostSingleStas]*30 +
                                                runeManager.runeEffects[(int)eeRuneEffects.BoostAllSkills] * 30;
                                        }
                                        if (gun.spellActiveID == (int)eeBulletType.Stasis && LMBeta.currentLevel == 9)
                                        {
                                            stasisTime[countO] = 15 +
                                                gun.sStasisAmmoLvl * 3 +
                                                runeManager.runeEffects[(int)eeRuneEffects.BoostSingleStas] * 3 +
                                                runeManager.runeEffects[(int)eeRuneEffects.BoostAllSkills] * 3;
                                        }
                                        //Wounding Ammo
                                        if (gun.spellActiveID == (int)eeBulletType.Wounding)
                                        {
                                            // The bleed duration is measured in multiples of
                                            // bleedLimit. At level 1 with no runes it is
                                            // 230+92=322 frames, which yields 6 ticks at one tick
                                            // per 47 frames.
                                            bleedTime[countO] = bleedLimit * 5 + 
                                                gun.sWoundingAmmoLvl * bleedLimit * 2 +
                                                runeManager.runeEffects[(int)eeRuneEffects.BoostSingleBurn]*bleedLimit*2 +
                                                runeManager.runeEffects[(int)eeRuneEffects.BoostAllSkills] * bleedLimit * 2;
                                        }
                                    }
                                    // The spell flag is cleared even when no spell fired, so a
                                    // bullet cannot carry its effect twice.
                                    gun.spellActiveCBullet[countMany] = false;

                                    CheckIfDead(loot, countO,runeManager);
                                }
                            }
                        }
                        countMany++;
                    }
                    #endregion
                }

                #region Col Checking and Col Reaction
                // The grid probe is rebuilt from the current position each frame. Its col flags
                // steer the sliding logic below.
                levelGrids[countO].Reset();
                levelGrids[countO].FindGridIDALL(matEnemes[countO].Translation, 4.5f, 1.75f);
                levelGrids[countO].CompareAll(matEnemes[countO].Translation, levelMatCol, 2.5f, 3.5f);

                // This enemy's direction from the previous frame is saved. A change of side below
                // triggers the freeze instead of a turn.
                lastDirection = currentDirection[countO];
                #endregion

                #region Look At And Move Towards Player
                // Both forward vectors are normalized, so their distance runs from 0 when aligned
                // to 2 when opposite.
                Vector3 forward = player.Forward;
                forward.Normalize();

                Vector3 toface = matEnemes[countO].Forward;
                toface.Normalize();

                //run or direct direction?
                Vector3 delta = Vector3.Zero;
                if(inRunMode[countO])
                {
                    // While in run mode, the target is player.Translation/4 multiplied by the
                    // player's Forward scaled by 100, instead of the player position itself.
                    delta = DirectionBetweenObjects.DirectionV
                        (matEnemes[countO].Translation,
                        player.Translation / 4 * player.Forward*100);
                    runTimeCurrent[countO]++;
                    // Run mode ends after runTimeLimit+1 frames, which is 21 with the default of
                    // 20. The stuck counter is cleared at the same time.
                    if (runTimeCurrent[countO] > runTimeLimit)
                    {
                        inRunMode[countO] = false;
                        runTimeCurrent[countO] = 0;
                        timeStuck[countO] = 0;

                    }
                }
                else         
                    delta = DirectionBetweenObjects.DirectionV
                        (matEnemes[countO].Translation, 
                        player.Translation / 4);

                
                // The enemy's Left and Right vectors are compared against -delta. Whichever is
                // nearer decides which way rotateAmount moves.
                float leftDis = CenterDistance.DistanceV(matEnemes[countO].Left, -delta);
                float rightDis = CenterDistance.DistanceV(matEnemes[countO].Right, -delta);

                if (isFrozen[countO])
                {
                    freezeTimeCurrent[countO]++;
                    if (freezeTimeCurrent[countO] > freezeDelay)
                    {
                        isFrozen[countO] = false;
                        freezeTimeCurrent[countO] = 0;
                    }
                }
                float dist=CenterDistance.DistanceV(forward, toface);
                float timeSlow = 1;
                if(stasisTime[countO] >0)
                    timeSlow = 8;
                // Stasis divides the turn rate by 8. When the two forwards are nearly opposite
                // (dist above 1.95), the rate is replaced by rotationSpeed*(2-dist/2), which
                // ignores stasis. For example, dist 1.96 gives 1.02*rotationSpeed.
                float rotationAmount = rotationSpeed / timeSlow;

                if (dist > 1.95f)
                    rotationAmount = rotationSpeed*(2-dist/2);



                // A turn is applied only if the side matches the previous frame and the enemy is
                // not frozen. A side change freezes it instead. Since currentDirection starts at
                // 0, an enemy first seen on the left-side case freezes on its first frame.
                if (leftDis >= rightDis)
                {
                    currentDirection[countO] = 1;
                    if(lastDirection == currentDirection[countO] && !isFrozen[countO])
                        rotateAmount[countO] -= rotationAmount;
                    else
                    {
                        isFrozen[countO] = true;
                    }
                }
                else
                {
                    currentDirection[countO] = 0;
                    if (lastDirection == currentDirection[countO] && !isFrozen[countO])
                        rotateAmount[countO] += rotationAmount;
                    else
                    {
                        isFrozen[countO] = true;
                    }
                }
                #endregion

                #region Col Reaction Helper
                Vector3 tempTranslation = matEnemes[countO].Translation;

                // The step is taken along the enemy's facing, so the enemy moves where it points,
                // not directly toward delta. The step is slowed by the same stasis factor.
                Vector3 tempMove = matEnemes[countO].Forward * enemySpeed / timeSlow;

                // transHelper caps the sideways slide at 1.3*enemySpeed/timeSlow, and
                // TransMoveHelper then takes a further /1.5 of it.
                float transHelper = enemySpeed * 1.3f / timeSlow;

                // When the centre cell itself collides, no correction is made and the planned step
                // is used unchanged.
                if (!levelGrids[countO].colCenter)
                {
                    #region X+
                    // For each blocked side, motion into that side is zeroed and the other axis is
                    // turned into a full-speed slide. Regions run in order, so a Z region may
                    // slide an X that an X region already zeroed, and that zero stays zero.
                    if (levelGrids[countO].colXP ||
                        levelGrids[countO].colXPZM || levelGrids[countO].colXPZP)
                    {
                        if (tempMove.X >= 0)
                            tempMove.X = 0;
                        TransMoveHelper(out tempMove.Z, tempMove.Z, transHelper);
                    }
                    #endregion
                    #region X-
                    if (levelGrids[countO].colXM ||
                        levelGrids[countO].colXMZM || levelGrids[countO].colXMZP)
                    {
                        if (tempMove.X <= 0)
                            tempMove.X = 0;
                        TransMoveHelper(out tempMove.Z, tempMove.Z, transHelper);
                    }
                    #endregion
                    #region Z+
                    if (levelGrids[countO].colZP ||
                        levelGrids[countO].colXMZP || levelGrids[countO].colXPZP)
                    {
                        if (tempMove.Z >= 0)
                            tempMove.Z = 0;
                        TransMoveHelper(out tempMove.X, tempMove.X, transHelper);
                    }
                    #endregion
                    #region Z-
                    if (levelGrids[countO].colZM ||
                        levelGrids[countO].colXMZM || levelGrids[countO].colXPZM)
                    {
                        if (tempMove.Z <= 0)
                            tempMove.Z = 0;
                        TransMoveHelper(out tempMove.X, tempMove.X, transHelper);
                    }
                    #endregion

                }
                #endregion


                // Position advances only when the enemy is within GameManager.AIActive on the XZ
                // plane. Stasis, turning and the stuck test still run when it is farther away.
                if (CenterDistance.DistanceXZ(player * Matrix.CreateScale(.25f), matEnemes[countO]) < GameManager.AIActive)
                    //if close enough to do stuff, move towards player
                    tempTranslation += tempMove;

                //if moving slowly, start timer adn go to run mode
                if (Math.Abs(tempMove.X) + Math.Abs(tempMove.Z) < 0.04f)
                {
                    timeStuck[countO]++;
                    if (timeStuck[countO] > timeStuckLimit)
                    {
                        inRunMode[countO] = true;
                        timeStuck[countO] = 0;
                    }
                }

                // Height is set from X and Z on a gentle wave between 3.5 and 4.5, which overrides
                // any Y change. At (0, ?, 0) the height is 4+0+0.25=4.25.
                tempTranslation = new Vector3(tempTranslation.X,
                    4 + (float)Math.Sin(tempTranslation.X / 2) / 4 + (float)Math.Cos(tempTranslation.Z / 2) / 4, tempTranslation.Z);



                matEnemes[countO] = Matrix.Identity *
                    Matrix.CreateRotationY(rotateAmount[countO]) *
                    Matrix.CreateTranslation(tempTranslation);

            countO++; //current number of iterations
            }        
         }
        /// <summary>
        /// The enemiesAlive test ensures loot, explosion and sound fire once per death, even if
        /// several hits in a frame push HP below zero.
        /// </summary>
        private void CheckIfDead(Loot loot, int countU, RuneManager runeManager)
        {
            if (HPCurrent[countU] <= 0 && enemiesAlive[countU])
            {
                enemiesAlive[countU] = false;
                loot.SpawnLoot(matEnemes[countU],runeManager, false);
                GameManager.drawExplosion = true;
                GameManager.drawExplosionCurrentTime = 0;
                // The explosion is placed 1.25 units below the enemy's centre.
                GameManager.drawExplosionTrans = matEnemes[countU].Translation + new Vector3(0, -1.25f, 0);
                SoundManager.AddSound(12);

                // A kill on level 9 turns on the credits.
                if (LMBeta.currentLevel == 9)
                    GameManager.showCredits = true;
            }
        }
        /// <summary>
        /// Any nonzero input is multiplied by 2000 and clamped to ±speedLimit/1.5, so in practice
        /// it keeps only its sign at full slide speed. With speedLimit 0.13, an input of 0.01
        /// becomes 20 and is clamped to about 0.0867. Zero stays zero.
        /// </summary>
        public void TransMoveHelper(out float transMoveF, float transMoveIn, float speedLimit)
        {
            transMoveF = transMoveIn;
            if (Math.Abs(transMoveF) > 0f)
            {
                transMoveF = transMoveF * 2000f;
                if (transMoveF > speedLimit / 1.5f)
                    transMoveF = speedLimit / 1.5f;
                if (transMoveF < -speedLimit / 1.5f)
                    transMoveF = -speedLimit / 1.5f;
            }

        }
    }
}
