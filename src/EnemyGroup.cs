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
    /// Holds one wave of enemies as parallel arrays indexed by enemy slot; every per-enemy array is
    /// sized to numEnemies in the constructor, so an index valid for enemiesMat is valid for all of
    /// them.
    /// </summary>
    public class EnemyGroup
    {
        public float enemySpeed;
        public float enemySize;
        public int enemyHitPoints;
        public int enemyType;
        /// <summary>
        /// spawnPoints is the only array given a size here; enemiesMat gets its size in the
        /// constructor.
        /// </summary>
        public Matrix[] enemiesMat, spawnPoints = new Matrix[5] ; //enemy matric array
        public bool[] enemiesAlive; //bool to check if enemy is disabled or enabled
        public int[,] enemiesGrid; //int array for spatial partition
        public bool[] iWasHit, iWasHitByEquipmentR, iWasHitByEquipmentL; //array of bools to check which enemy was hit sping
        public int[] iWasHitBy, currentHitPoints; //array of bools to check what entity hit this enemy
        public float[] action1Array, action2Array, colorHitArrayTime; //array of bools to trigger behaviors
        public bool[] colorHitArrayBool; //array of bools to trigger behaviors
        public float colorHitTime = 0.02f;
        public Vector3[] hitDirection, hitDirectionBullet;
        public int runOnce = 0;
        public int frameCount = 0; //count all the frames
        public float elaspedTime = 0; //timer for any use
        public int entityType = 0; //identifier
        public int numEnemies = 0, damage = 10; //self explanitory
        public float action1Time = 10.25f, action2Time = 1.25f; //length of enemy behaviors
        public bool[] action2ActiveArray, action2GoRight; //array to trigger bahaviors
        public float actionSlowTime = 0.75f, actionSlowTimeStasisMulti = 2.0f; //time of enemy speed slow
        public float[] actionSlowArray; //array of bools to trigger behaviors
        public bool[] actionSlowbool; //array of bools to trigger behaviors
        Random ran = new Random(); //random type
        public int kill = 0; //int to help with the kill count
        public bool enemiesActive = false, startActiveCount = false;
        public float enemiesActiveDelay = 0, enemiesActiveDelayCompare = 0;
        public float disFromRight = 0, disFromLeft = 0; //unsused variables for enemy near door triggers
        public int damageMod = 1;
        public float slowAmount = 2.0f; //speed slow mod for enemy slow
        public int enemeyToEmemyDamage = 10;
        public float[] enemyColor;
        public int weaponDamageMod = 1;
        int weaponThatHitMe = 0;
        int bulletThatHitMe = 0;
        public int meshIndex = 0;
        public float drawScale = 1.0f;
        public int effectType = 0;
        public float enemyRotationAmount = 1.5f;//rotation amount of the aimdrone
        bool statisImmune = false; //true or false to have statis stop bullets
        public int squadSize = 1;
        public int[] spawnArray;
        public float spawnDelay = 1.0f, colorMod = 1.0f;
        public int spawnCountSquad = 0;
        public bool spawnSquadNow = false;
        public float timeSinceLastSpawn = 0;
        public bool[] iJustDied;
        public int[] iJustDiedIndex;
        public int iJustDiedCount = 0;
        float enemySpeedMod = 1;
        public float correctDelayCompare = 0.1f; //small delay between a hit and death that
        public int[] runOnceP, runOnceN;
        public float[] rotationSmooth;
        public Vector3 directionPE = Vector3.Zero; //direction to player
        float elasped = 0;
        public Vector3 eTransHolder = new Vector3(0, 0, 0);
        //**********               

        public EnemyGroup(int _numEnemies, float speed, float _rotationAmount, float size, int hitPoints, int _enemyType, int _meshIndex, float _drawScale, int _effectType, bool _statisImmune, int _squadSize, float _spawnDelay, float _colorMod) // normal constructor 
        {
            //colormod
            colorMod = _colorMod;

            //squad size
            squadSize = _squadSize;

            // Seconds that must pass since the last squad spawn before the next squad of dead
            // slots is brought back.
            spawnDelay = _spawnDelay;

            //set rotatation amount
            enemyRotationAmount = _rotationAmount;

            //set statis immune flag
            statisImmune = _statisImmune;

            //set the amount of enemies in this object
            numEnemies = _numEnemies;

            //index to the model
            meshIndex = _meshIndex;

            //scale of drawing
            drawScale = _drawScale;

            //given effect
            effectType = _effectType;

            //spawn array
            spawnArray = new int[squadSize];

            //resize arrays
            iJustDied = new bool[numEnemies];
            // spawnArray is sized to squadSize, so a squadSize of zero leaves nothing to fill and
            // no squad is ever flagged for respawn.
            iJustDiedIndex = new int[numEnemies];
            enemyColor = new float[numEnemies];
            colorHitArrayTime = new float[numEnemies];
            colorHitArrayBool = new bool[numEnemies];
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
            runOnceN = new int[numEnemies];
            runOnceP = new int[numEnemies];
            rotationSmooth = new float[numEnemies];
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
                // Both runOnce flags start at 1 for every enemy so any one-shot logic keyed on
                // them is armed from the start.
                runOnceN[j] = 1;
                runOnceP[j] = 1;

                j = j + 1;


            }

        }
        //**********


        //**********
        public void UpdateEnemies(Matrix[] world, Matrix player, GameTime gameTime, float rotate) //update of matrix position
        {
            // j and k are not used in this method.
            int i = 0, j = 0, k = 0;
            elasped = (float)gameTime.ElapsedGameTime.TotalSeconds;


            // The activation timer only runs once startActiveCount is set from outside, and
            // enemiesActive is never cleared here, so the group stays active after the first time.
            if (startActiveCount)
                enemiesActiveDelay = enemiesActiveDelay + elasped;

            if (enemiesActiveDelay > enemiesActiveDelayCompare)
                enemiesActive = true;

            // First call only: lays every enemy out around the player, because the player matrix
            // is not known at construction.
            if (runOnce < 1)
            {
                i = 0;
                foreach (Matrix m in enemiesMat)
                {

                    enemiesMat[i] = Matrix.Identity;
                    enemiesAlive[i] = true;

                    // Slot 0 always starts dead, so the first pass of the update loop queues it
                    // for the first respawn squad.
                    if (i == 0)
                        enemiesAlive[i] = false;

                    // The slot number mod 5 picks one of five sides of the player, and the slot
                    // number times enemySize spreads enemies along that side. With enemySize 10,
                    // slot 5 sits 6 ahead and 5 to the left.
                    if (i % 5 == 0)
                        enemiesMat[i].Translation = player.Forward * 6 + player.Left * i * enemySize / 10 + player.Up * 2;
                    if (i % 5 == 1)
                        enemiesMat[i].Translation = player.Backward * 6 + player.Left * i * enemySize / 5 + player.Up * 2;
                    if (i % 5 == 2)
                        enemiesMat[i].Translation = player.Left * 6 + player.Forward * i * enemySize / 5 + player.Up * 2;
                    if (i % 5 == 3)
                        enemiesMat[i].Translation = player.Right * 6 + player.Backward * i * enemySize / 5 + player.Up * 2;
                    if (i % 5 == 4)
                        enemiesMat[i].Translation = player.Right * 6 + player.Backward * 6 + player.Forward * i * enemySize / 5 + player.Up * 2;


                    i = i + 1;
                }

                runOnce = runOnce + 1;
            }
            
            //reset
            i = 0;

            // r, slowPercent and the world and rotate parameters are not used here.
            Random r = new Random();

            float rotationMod = 0, slowPercent = 2.0f;

            if (enemiesActive)
            {
                timeSinceLastSpawn = timeSinceLastSpawn + elasped;

                // The respawn flag set during the previous frame's loop runs first, so the squad
                // is placed before any enemy moves.
                if (spawnSquadNow)
                {
                    SpawnEnemySquad(player);
                    spawnCountSquad = 0;
                    timeSinceLastSpawn = 0;
                    spawnSquadNow = false;
                }

                // The squad is gathered again each frame, so a slot that stays dead is queued once.
                spawnCountSquad = 0;
                foreach (Matrix m in enemiesMat)
                {

                    if (!enemiesAlive[i])
                    {
                        // Dead slots are taken in array order until the squad is full; later dead
                        // slots wait for a following spawn.
                        if (!(spawnCountSquad > squadSize - 1))
                        {
                            spawnArray[spawnCountSquad] = i;
                            spawnCountSquad = spawnCountSquad + 1;
                            
                        }
                        // The squad spawns only when it is full and the delay has passed; a group
                        // with fewer dead slots than squadSize never respawns them.
                        if (spawnCountSquad > squadSize-1 && timeSinceLastSpawn > spawnDelay)
                        {
                            spawnSquadNow = true;
                            
                        }
                    }

                    if (enemiesAlive[i])
                    {

                        //color hit
                        if (colorHitArrayBool[i])
                        {
                            // The hit tint lasts colorHitTime seconds, about one frame at 60 fps
                            // with the default 0.02.
                            colorHitArrayTime[i] = colorHitArrayTime[i] + elasped;

                            if (colorHitArrayTime[i] > colorHitTime)
                            {
                                colorHitArrayBool[i] = false;
                                colorHitArrayTime[i] = 0;
                            }
                        }

                        //if not on the same y as the player, reset it
                        if (enemiesMat[i].Translation.Y !=200.0f)
                        {
                            // Every live enemy is pinned to the height 200 each frame so that
                            // turning and knockback never lift it off the play plane.
                            eTransHolder.X = enemiesMat[i].Translation.X;
                            eTransHolder.Y = 200.0f;
                            eTransHolder.Z = enemiesMat[i].Translation.Z;
                            enemiesMat[i].Translation = eTransHolder;
                        }

                        //get direction to the player
                        directionPE = DirectionBetweenObjects.DirectionV(enemiesMat[i].Translation, player.Translation);

                        //slowing action
                        enemySpeedMod = 1;
                        // enemySpeedMod divides speed and turn rate; with slowAmount 2 a slowed
                        // enemy moves and turns at half rate for actionSlowTime seconds.
                        if (actionSlowbool[i])
                        {
                            //set slow to the amount of slow input
                            enemySpeedMod = slowAmount;

                            //add to timer
                            actionSlowArray[i] = actionSlowArray[i] + elasped;

                            if (actionSlowArray[i] > actionSlowTime)
                            {
                                //turn off behavior
                                actionSlowbool[i] = !actionSlowbool[i];
                                //reset timer
                                actionSlowArray[i] = 0;
                            }

                        }

                        //determine if left handed accuracy or right handed accuracy
                        if (CenterDistance.DistanceV(enemiesMat[i].Left, -directionPE) >= CenterDistance.DistanceV(enemiesMat[i].Right, -directionPE))
                        {
                            // The steering side is picked by which of the enemy's Left or Right
                            // axes is nearer to -directionPE; the sign convention relies on how
                            // DirectionV orients its result.
                            rotationMod = -enemyRotationAmount * elasped / enemySpeedMod; //set rotation mod

                            //determine if direction is spot on
                            float distanceDirection = CenterDistance.DistanceV(enemiesMat[i].Left, -directionPE) - CenterDistance.DistanceV(enemiesMat[i].Right, -directionPE);

                            //if less than 1% apart, slow it down
                            if (distanceDirection < 0.01)
                                rotationMod = -enemyRotationAmount * elasped / enemySpeedMod / 10; //set rotation mod


                        }
                        else
                        {

                             //determine if direction is spot on
                            float distanceDirection = CenterDistance.DistanceV(enemiesMat[i].Left, -directionPE) - CenterDistance.DistanceV(enemiesMat[i].Right, -directionPE);

                            // Near alignment the turn rate drops to a tenth so the enemy does not
                            // swing back and forth across the target heading.
                            rotationMod = enemyRotationAmount * elasped / enemySpeedMod; //set rotation mod

                            //if less than 1% apart, slow it down
                            if (distanceDirection > -0.01)
                                rotationMod = enemyRotationAmount * elasped / enemySpeedMod / 10; //set rotation mod
                            
                        }

                        //determine if the direction to the player is not right behind it
                        if (CenterDistance.DistanceV(enemiesMat[i].Forward, -directionPE) > 0.01f)
                        {
                            // Rotation about the enemy's own Up, then the current matrix, then a
                            // world translation along the old Forward: the enemy turns in place
                            // and moves at enemySpeed units per second.
                            enemiesMat[i] = Matrix.CreateFromAxisAngle(enemiesMat[i].Up, rotationMod) * //create the rotation matrix
                                            enemiesMat[i] * //mulitple by the object matrix to rotate
                                            Matrix.CreateTranslation(enemiesMat[i].Forward * enemySpeed * elasped / enemySpeedMod); //translate by speed and direction vector
                            
                        }
                        else
                        {
                            // When Forward already matches within 0.01 the enemy moves straight
                            // with no turn.
                            enemiesMat[i] = Matrix.CreateFromAxisAngle(enemiesMat[i].Up, 0) * //create the rotation matrix
                                            enemiesMat[i] * //mulitple by the object matrix to rotate
                                            Matrix.CreateTranslation(enemiesMat[i].Forward * enemySpeed * elasped / enemySpeedMod); //translate by speed and direction vector
                            
                        }

                        //for push action
                        if (iWasHit[i] && iWasHitBy[i] == 0)
                        {
                            // Knockback from hit type 0 pushes the enemy along hitDirection at
                            // enemySpeed for action1Time seconds, on top of its normal chase
                            // movement.
                            action1Array[i] = action1Array[i] + elasped;

                            if (action1Array[i] < action1Time)
                            {
                                enemiesMat[i] = Matrix.CreateFromAxisAngle(enemiesMat[i].Up, 0) * //create the rotation matrix
                                                 enemiesMat[i] * //mulitple by the object matrix to rotate
                                                Matrix.CreateTranslation(hitDirection[i] * enemySpeed * elasped / enemySpeedMod); //translate by speed and direction vector
                            }

                            // Clears the hit and its timer together, so the next hit starts a full
                            // knockback.
                            if(action1Array[i] >= action1Time)
                            {
                                iWasHit[i] = false;
                                action1Array[i] = 0;
                            }
                        }


                        // Hit type 1 has no push; it only starts the colour flash and consumes the
                        // hit at once.
                        if (iWasHit[i] && iWasHitBy[i] == 1)
                        {
                            colorHitArrayBool[i] = true;
                            iWasHit[i] = false;
                        }

                        //for drift action
                        if (action2ActiveArray[i])
                        {
                            //left handed drift
                            if (!action2GoRight[i])
                            {
                                // Drift moves 1.5 times the speed sideways plus half speed
                                // forward, on top of the normal step, and turns again by
                                // rotationMod, so a drifting enemy turns twice as fast that frame.
                                enemiesMat[i] = Matrix.CreateFromAxisAngle(enemiesMat[i].Up, rotationMod) * //create the rotation matrix
                                                enemiesMat[i] * //mulitple by the object matrix to rotate
                                                Matrix.CreateTranslation(enemiesMat[i].Left * 1.5f * enemySpeed * elasped / enemySpeedMod) * //translate by speed and direction vector
                                                Matrix.CreateTranslation(enemiesMat[i].Forward * enemySpeed * elasped / 2.0f / enemySpeedMod); //translate by speed and direction vector
                            }

                            //right handed drift
                            if (action2GoRight[i])
                            {
                                enemiesMat[i] = Matrix.CreateFromAxisAngle(enemiesMat[i].Up, rotationMod) * //create the rotation matrix
                                                enemiesMat[i] * //mulitple by the object matrix to rotate
                                                Matrix.CreateTranslation(enemiesMat[i].Right * 1.5f * enemySpeed * elasped / enemySpeedMod) * //translate by speed and direction vector
                                                Matrix.CreateTranslation(enemiesMat[i].Forward * enemySpeed * elasped / 2.0f / enemySpeedMod); //translate by speed and direction vector
                            }

                            //add to the slide action timer
                            action2Array[i] = action2Array[i] + elasped;

                            //time out
                            if (action2Array[i] > action2Time)
                            {
                                // The drift ends after action2Time seconds; the direction flag is
                                // left as it was for the next drift.
                                action2ActiveArray[i] = false;
                                action2Array[i] = 0;
                            }
                        }
                    }


                    //next item in the array
                    i = i + 1;
                }
            }
        }
        //**********

        //**********
        private void SpawnEnemySquad(Matrix player)
        {
            // Placement uses the squad position j, not the enemy slot, so the offsets repeat every
            // five squad members.
            int j = 0;
            foreach (int i in spawnArray)
            {
                // The matrix is reset to Identity, so any heading from before death is lost.
                enemiesMat[spawnArray[j]] = Matrix.Identity;
                // Hit points are refilled; the hit, slow and drift flags keep whatever state they
                // had when the enemy died.
                enemiesAlive[spawnArray[j]] = true;
                currentHitPoints[spawnArray[j]] = enemyHitPoints;
                // Offsets are relative to world origin, not to player.Translation; the update then
                // forces the height to 200. Positions 0 and 2 share a spot, as do 3 and 4.
                if (j%5 == 0)
                    enemiesMat[spawnArray[j]].Translation = player.Left  * 2.0f;
                if (j % 5 == 1)
                    enemiesMat[spawnArray[j]].Translation = player.Backward  *  2.0f;
                if (j % 5 == 2)
                    enemiesMat[spawnArray[j]].Translation = player.Left * 2.0f;
                if (j % 5 == 3)
                    enemiesMat[spawnArray[j]].Translation = player.Right  *  2.0f;
                if (j % 5 == 4)
                    enemiesMat[spawnArray[j]].Translation = player.Right  *  2.0f;

                // spawnArray entries are not cleared after a spawn; they are written again only as
                // new dead slots are queued.
                j=j+1;
            }

        }
        //**********
    }
}
