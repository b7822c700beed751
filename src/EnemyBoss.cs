using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace TheNeverEndingGame
{
    /// <summary>
    /// Boss enemies laid out on a fixed world grid; the same chase, knockback, slow and drift rules
    /// as EnemyGroup, but with no respawn, no height pinning and no hit flash.
    /// </summary>
    public class EnemyBoss
    {
        public float enemySpeed;
        public float enemySize;
        public int enemyHitPoints;
        public int enemyType;
        public Matrix[] enemiesMat, spawnPoints = new Matrix[5]; //enemy matric array
        public bool[] enemiesAlive; //bool to check if enemy is disabled or enabled
        public int[,] enemiesGrid; //int array for spatial partition
        public bool[] iWasHit, iWasHitByEquipmentR, iWasHitByEquipmentL; //array of bools to check which enemy was hit sping
        public int[] iWasHitBy, currentHitPoints; //array of bools to check what entity hit this enemy
        public float[] action1Array, action2Array; //array of bools to trigger behaviors
        public Vector3[] hitDirection, hitDirectionBullet;
        public int runOnce = 0;
        public int frameCount = 0; //count all the frames
        public float elaspedTime = 0; //timer for any use
        public int entityType = 0; //identifier
        public int numEnemies = 0, damage = 10; //self explanitory
        public float action1Time = 10.25f, action2Time = 1.25f; //length of enemy behaviors
        public bool[] action2ActiveArray, action2GoRight; //array to trigger bahaviors
        public float actionSlowTime = 0.5f; //time of enemy speed slow
        public float[] actionSlowArray; //array of bools to trigger behaviors
        public bool[] actionSlowbool; //array of bools to trigger behaviors
        Random ran = new Random(); //random type
        public int kill = 0; //int to help with the kill count
        public bool enemiesActive = false, startActiveCount = false;
        /// <summary>
        /// The boss group waits 5 seconds after startActiveCount is set before it starts moving.
        /// </summary>
        public float enemiesActiveDelay = 0, enemiesActiveDelayCompare = 5.0f;
        public float disFromRight = 0, disFromLeft = 0; //unsused variables for enemy near door triggers
        public int damageMod = 1;
        /// <summary>
        /// A slowed boss moves and turns at 1/100 of normal rate, close to frozen for
        /// actionSlowTime seconds.
        /// </summary>
        public float slowAmount = 100.0f; //speed slow mod for enemy slow
        public int enemeyToEmemyDamage = 10;
        public float[] enemyColor;
        public int weaponDamageMod = 1;
        int weaponThatHitMe = 0;
        int bulletThatHitMe = 0;
        public int meshIndex = 0;
        public float drawScale = 1.0f;
        public int effectType = 0;
        public int numSpheresPerBoss = 5;
        public int weakSpotIndex = 0;
        public bool bossDead = false;
        public Vector3 directionPE = Vector3.Zero; //direction to player
        float elasped = 0;
        //**********               

        public EnemyBoss(int _numEnemies, float speed, float size, int hitPoints, int _enemyType, int _meshIndex, float _drawScale, int _effectType) // normal constructor 
        {

            //set the amount of enemies in this object
            numEnemies = _numEnemies;

            //index to the model
            meshIndex = _meshIndex;

            //scale of drawing
            drawScale = _drawScale;

            //given effect
            effectType = _effectType;

            //resize arrays
            enemyColor = new float[numEnemies];
            enemiesMat = new Matrix[numEnemies];
            enemiesAlive = new bool[numEnemies];
            enemiesGrid = new int[numEnemies, 2];
            iWasHit = new bool[numEnemies];
            iWasHitBy = new int[numEnemies];
            iWasHitByEquipmentR = new bool[numEnemies];
            iWasHitByEquipmentL = new bool[numEnemies];
            currentHitPoints = new int[numEnemies];
            action1Array = new float[numEnemies];
            action2Array = new float[numEnemies];
            actionSlowArray = new float[numEnemies];
            actionSlowbool = new bool[numEnemies];
            action2ActiveArray = new bool[numEnemies];
            action2GoRight = new bool[numEnemies];
            hitDirection = new Vector3[numEnemies];
            hitDirectionBullet = new Vector3[numEnemies];

            //set the speed of the enemies
            enemySpeed = speed;

            //set the size of the enemies
            enemySize = size;

            //set the type of the enemy
            enemyType = _enemyType;

            //set the hit points of the enemies
            enemyHitPoints = hitPoints;


            //identify the object
            entityType = 0; // 0 = enemy, 1 = weapon1, 2 = bullet_weapon1, 3 = equipment_1, 4 = equipment_counter_1


            //temp int
            int j = 0;

            //for each of the enemies
            foreach (int i in currentHitPoints)
            {
                //set current hit points
                currentHitPoints[j] = enemyHitPoints;

                //random color
                enemyColor[j] = (float)ran.NextDouble();

                j = j + 1;


            }

        }
        //**********


        //**********
        public void UpdateEnemies(Matrix[] world, Matrix player, GameTime gameTime, float rotate) //update of matrix position
        {
            // j and k are grid column and row for the first layout; heighIndex is counted but not
            // used.
            int i = 0, j = 0, k = 0, heighIndex = 0;
            elasped = (float)gameTime.ElapsedGameTime.TotalSeconds;


            if (startActiveCount)
                enemiesActiveDelay = enemiesActiveDelay + elasped;

            if (enemiesActiveDelay > enemiesActiveDelayCompare)
                enemiesActive = true;

            // First call only: places bosses on a grid independent of the player.
            if (runOnce < 1)
            {
                i = 0;
                foreach (Matrix m in enemiesMat)
                {

                    enemiesMat[i] = Matrix.Identity;
                    enemiesAlive[i] = true;

                    // Slot 0 starts dead and, with no respawn in this class, stays dead.
                    if (i == 0)
                        enemiesAlive[i] = false;


                    // Rows hold 21 bosses, columns 0 to 20, before wrapping. Column 20 is at x =
                    // 11250*20 - 50000 = 175000; row 1 is at z = -33750.
                    if (j > 20)
                    {
                        heighIndex = heighIndex + 1;
                        j = 0;
                        k = k + 1;
                    }

                    enemiesMat[i].Translation = new Vector3((11250 * j) - 50000, 200.0f, (16250 * k) - 50000);
                    j = j + 1;

                    i = i + 1;
                }

                runOnce = runOnce + 1;
            }
            

            //reset
            i = 0;

            // r, slowPercent and the world and rotate parameters are not used here.
            Random r = new Random();

            float rotationMod = 0, slowPercent = 2.0f, stasisMod = 1.0f;


            if (enemiesActive)
            {
                foreach (Matrix m in enemiesMat)
                {

                    if (enemiesAlive[i])
                    {

                        //get direction to the player
                        directionPE = DirectionBetweenObjects.DirectionV(enemiesMat[i].Translation, player.Translation);

                        
                        //slowing action
                        stasisMod = 1;
                        if (actionSlowbool[i])
                        {
                            //set slow to the amount of slow input
                            stasisMod = slowAmount;

                            //add to timer for slow acction
                            actionSlowArray[i] = actionSlowArray[i] + elasped;

                            //if the timer has gone out, trigger
                            if (actionSlowArray[i] > actionSlowTime)
                            {
                                actionSlowbool[i] = !actionSlowbool[i]; //turn off slow boll

                                actionSlowArray[i] = 0; //reset timer

                            }

                        }

                        //determine if left handed rotation or right handed rotation
                        if (CenterDistance.DistanceV(enemiesMat[i].Left, -directionPE) >= CenterDistance.DistanceV(enemiesMat[i].Right, -directionPE))
                        {
                            // The turn rate is fixed at 1.5 radians per second, without the fine
                            // slowdown near alignment that EnemyGroup uses.
                            rotationMod = -1.5f * elasped / stasisMod;
                        }
                        else
                            rotationMod = 1.5f * elasped / stasisMod;


                        //determine if the direction to the player is not right behind it
                        if (CenterDistance.DistanceV(enemiesMat[i].Forward, -directionPE) > 0.01f)
                        {
                            enemiesMat[i] = Matrix.CreateFromAxisAngle(enemiesMat[i].Up, rotationMod) * //create the rotation matrix
                                            enemiesMat[i] * //mulitple by the object matrix to rotate
                                            Matrix.CreateTranslation(enemiesMat[i].Forward * enemySpeed * elasped / stasisMod); //translate by speed and direction vector
                        }
                        else
                        {
                            enemiesMat[i] = Matrix.CreateFromAxisAngle(enemiesMat[i].Up, 0) * //create the rotation matrix
                                            enemiesMat[i] * //mulitple by the object matrix to rotate
                                            Matrix.CreateTranslation(enemiesMat[i].Forward * enemySpeed * elasped / stasisMod); //translate by speed and direction vector
                        }

                        //if was hit by some thing && it was a bullet
                        if (iWasHit[i] && iWasHitBy[i] == 0)
                        {
                            // Knockback lasts action1Time seconds; with the default 10.25 it
                            // pushes a boss for over ten seconds.
                            action1Array[i] = action1Array[i] + elasped;

                            if (action1Array[i] < action1Time)
                            {
                                enemiesMat[i] = Matrix.CreateFromAxisAngle(enemiesMat[i].Up, 0) * //create the rotation matrix
                                                 enemiesMat[i] * //mulitple by the object matrix to rotate
                                                Matrix.CreateTranslation(hitDirection[i] * enemySpeed * elasped / stasisMod); //translate by speed and direction vector
                            }

                            if (action1Array[i] >= action1Time)
                            {
                                iWasHit[i] = false;
                                action1Array[i] = 0;
                            }
                        }


                        // Hit type 1 only consumes the hit; bosses get no colour flash.
                        if (iWasHit[i] && iWasHitBy[i] == 1)
                        {
                            iWasHit[i] = false;
                        }

                        //if was drifting
                        if (action2ActiveArray[i])
                        {
                            //if left handed drift
                            if (!action2GoRight[i])
                            {
                                enemiesMat[i] = Matrix.CreateFromAxisAngle(enemiesMat[i].Up, rotationMod) * //create the rotation matrix
                                                enemiesMat[i] * //mulitple by the object matrix to rotate
                                                Matrix.CreateTranslation(enemiesMat[i].Left * 1.5f * enemySpeed * elasped / stasisMod) * //translate by speed and direction vector
                                                Matrix.CreateTranslation(enemiesMat[i].Forward * enemySpeed * elasped / 2.0f  / stasisMod); //translate by speed and direction vector
                            }

                            //if right handed drift
                            if (action2GoRight[i])
                            {
                                enemiesMat[i] = Matrix.CreateFromAxisAngle(enemiesMat[i].Up, rotationMod) * //create the rotation matrix
                                                enemiesMat[i] * //mulitple by the object matrix to rotate
                                                Matrix.CreateTranslation(enemiesMat[i].Right * 1.5f * enemySpeed * elasped / stasisMod) * //translate by speed and direction vector
                                                Matrix.CreateTranslation(enemiesMat[i].Forward * enemySpeed * elasped / 2.0f  / stasisMod); //translate by speed and direction vector
                            }

                            // Drift ends after action2Time seconds; as in EnemyGroup the drift
                            // step also turns the boss a second time that frame.
                            action2Array[i] = action2Array[i] + elasped;

                            if (action2Array[i] > action2Time)
                            {
                                action2ActiveArray[i] = false;
                                action2Array[i] = 0;
                            }
                        }
                    }


                    //next enemy in matric array
                    i = i + 1;
                }
            }
        }
        //**********


    }
}
