/*
 * Holds the game's global state in static fields: the game-state number, player life, mana and
 * score, timers, flags and screen toggles. Its methods change that state in place. They apply
 * damage and check for death, regenerate mana and life, and run a level clock that awards score
 * and advances the level. Regeneration is timed in calls, while the level clock uses the elapsed
 * seconds passed to CheckLevelWon.
 */
using Microsoft.Xna.Framework;

namespace TheNeverEndingGame
{
    public static class GameManager
    {
        /// <summary>
        /// The values of currentGameState, numbered as eeGameStates. They are constants, not an
        /// enum, because the game also compares the int with them directly.
        /// </summary>
        public static class GameState
        {
            public const int Init = (int)eeGameStates.StartScreen;
            public const int TitleScreen = (int)eeGameStates.MainMenu;
            public const int Begin = (int)eeGameStates.LevelLoad;
            public const int Game = (int)eeGameStates.LevelActive;
            /// <summary>
            /// This has the same value as Game, so a state check cannot tell the two apart.
            /// </summary>
            public const int BATTLE_MODE = (int)eeGameStates.LevelActive;
            public const int GoodBye = (int)eeGameStates.levelWrapUp;
            public const int SaveDeviceMessage = (int)eeGameStates.saveLoadError;
            public const int Instructions = (int)eeGameStates.How2Play;
        }

        /// <summary>
        /// Restores life and mana to their current maximums and clears death and score, leaving
        /// level, souls, upgrades and the hit counter as they are.
        /// </summary>
        public static void ResetPlayer()
        {
            playerLife = playerLifeMax;
            playerMana = playerManaMax;
            playerDead = false;
            playerScore = 0;
        }

        //SCENE A static variables - game state
        public static int currentGameState = GameState.Init;
        public static bool isPaused = false;

        //SCENE A static variables - player resources
        public static int playerLife = 100;
        public static int playerLifeMax = 100;
        public static int playerMana = 100;
        public static int playerManaMax = 100;
        public static int playerScore = 0;

        public static bool playerDead = false;

        /// <summary>
        /// CollisionDetection.PlayerVEnemy increments this on each call and zeroes it on a hit, and
        /// hits land only while it exceeds playerFramesInvul.
        /// </summary>
        public static int playerFramesSinceLastHit = 0;
        public static int playerFramesInvul = 60;

        //SCENE A static variables - level data
        public static bool colTrue = false;
        public static int levelOffsetY = 0;

        /// <summary>
        /// Seconds into the current level, advanced by CheckLevelWon; enemy contact is ignored
        /// until it passes 3.
        /// </summary>
        public static float timeSinceLvlStart = 0;
        public static int totalGemsCollected = 0;

        public static bool showHitNow = false;

        public static bool gamePlus = false;

        public static float showDistance2 = 0;

        public static bool cameraZoomOut = false;

        public static float shaderFogMod = 1;

        public static int regenLastLife = 0;
        public static int regenRateLife = 180;
        
      
        public static void PlayerHitCheck(int enemyAttackPower)
        {
            showHitNow = true;
            // The damage subtracted is recomputed here from LMBeta.currentLevel and the armor
            // upgrade, replacing the passed value. Level 4 with armor level 2 gives 13 + 8 - 6 =
            // 15.
            enemyAttackPower = 13 + 2 *  LMBeta.currentLevel - (JALRIFEN.upgradeLevels[(int)eeJALRIFEN.BronzeArmor] * 3);
            // godMode skips the subtraction, but showHitNow is still set and CheckAlive still
            // runs.
            if(!godMode)
              playerLife -= enemyAttackPower;
            CheckAlive();
        }

        public static void PlayerManaRegen(RuneManager runeManager)
        {
            // One mana is gained when the counter passes regenRate minus the ManaRegen rune. With
            // 45 and no rune, the first gain comes on call 47 and each later one 46 calls after
            // the last.
            if (regenLast > regenRate - runeManager.runeEffects[(int)eeRuneEffects.ManaRegen])
            {
                playerMana++;
                regenLast = 0;
            }
            regenLast++;
            // The clamp after the gain keeps this step from leaving mana above playerManaMax.
            if (playerMana > playerManaMax)
                playerMana = playerManaMax;
        }

        public static void PlayerLifeRegen(RuneManager runeManager)
        {
            // Life regeneration runs only with a LifeRegen rune or a Cat Amulet upgrade, and
            // otherwise regenLastLife does not advance.
            if(runeManager.runeEffects[(int)eeRuneEffects.LifeRegen] > 0 || JALRIFEN.upgradeLevels[(int)eeJALRIFEN.CatAmulet] > 0)
            { 
            // This uses the same counter scheme as mana with a threshold of 180 minus the
            // LifeRegen rune, so without a rune one life comes every 181 calls.
            if (regenLastLife > regenRateLife - runeManager.runeEffects[(int)eeRuneEffects.LifeRegen])
            {
                playerLife++;
                regenLastLife = 0;
            }
            regenLastLife++;
            if (playerLife > playerLifeMax)
                playerLife = playerLifeMax;
            }
        }        

        public static bool gotAHighScore = false;
        /// <summary>
        /// At a billion seconds, the level advance in CheckLevelWon is out of reach unless this
        /// value is lowered.
        /// </summary>
        public static float phaseTime = 1000000000;
        public static float addScoreTime = .25f;
        public static float timeSinceLastScore = 0;
        public static bool phaseToggle = false;
        public static bool saveGameNow = false;
        public static bool loadGameNow = false;
        public static bool loadAttemptedMainMenu = false;
        public static bool savingEnabled = true;

        public static int TOSAVE_highscore = 0;
        public static int TOLOAD_highscore = 0;

        public static float ouchMod = 0;
        public static bool drawOuch = false;

        public static float showDistance = 0;

        public static bool isTrial = false;

        public static int GRID_X = 0;
        public static int GRID_Y = 0;

        public static float recoilCurrent = 0;
        public static float recoilMax = .002f;

        public static float recoilCurrentB = 0;
        public static float recoilMaxB = 0.05f;

        public static float globalLevelBalance = 1;

        public static int playerSouls = 0;
        public static float AIActive = 55;
        public static bool drawExplosion = false;
        public static float drawExplosionCurrentTime = 0;
        public static float drawExplosionTimeLimit = 60;
        public static Vector3 drawExplosionTrans = Vector3.Zero;

        public static Vector3 soulBeconOffSet = Vector3.Zero;

        public static bool menuVisible = false;

        public static bool showItemCollected = false;
        public static int showItemCollectedCurrent = 0;
        public static int showItemCollectedLimit = 30;

        public static int regenRate = 45;
        public static int regenLast = 0;

        public static int equippedGun = 1;

        public static bool showMSGActivateSoulBeacon = false;

        public static bool soulBeaconClose = false;
        public static bool soulBeaconActive = false;


        public static bool yesTrannyNow = false;

        public static bool godMode = false;

        public static int timeFromMenu = 0;
        public static int timeFromMenuLimit = 20;

        public static int showGameSavedCurrent = 1000;
        public static int showGameSavedLimit = 110;

        public static bool equipFromLoadOnce = false;
        public static bool setTex = true;
        public static bool confirmExitGame = false;
        public static bool confirmLoad = false;

        public static bool showOpening = false;
        public static bool showOpeningSave = false;
        public static bool showCredits = false;
        public static int showOpeningOffsetY = 0;
        public static int showClosingOffsetY = 0;
        public static bool enemiesActive = true;


        public static int directionFacing = 0;//0 up 1 right 2 down 3 left
        public static int maxLevelSize = 10000;
        public static int maxUPDOWN = 50;

        public static bool hasPick = true;
        public static bool hasMap = true;

        public static bool controlsActive = false;

        public static Vector3 camOffset = Vector3.Zero;

        public static int timeSincePaused = 0;
        public static int timeSincePausedLimit = 20;

        public static bool gameWon = false;

        public static int lightTimeLimit = 10000;//1000 = about 15mins
        public static int lightTimeCurret = 10000;

        public static Vector3 pick2Find = new Vector3(0, 0, 0);

        public static bool hadTalkedToAvatar = false;

        public static bool saveFromSoulBeacon = false;

        public static int resourceGatherLimit = 0;

        public static void ResetLightTime()
        {
            lightTimeCurret = lightTimeLimit;
        }

        public static float soulBeconSize = 5;

        public static void CheckAlive()
        {
            // Death pauses the game and compares the score with the loaded high score. A strictly
            // higher score is copied into both the load and save values, and a save is requested
            // if saving is enabled.
            if (playerLife <= 0)
            {
                playerDead = true;
                isPaused = true;
                // This is cleared first so the flag reflects only this check.
                gotAHighScore = false;

                if (playerScore > TOLOAD_highscore)
                {
                    gotAHighScore = true;
                    TOLOAD_highscore = playerScore;
                    TOSAVE_highscore = TOLOAD_highscore;
                    if (savingEnabled)
                        saveGameNow = true;
                }

            }
        }

        public static void CheckLevelWon(Gems gems, float elapsed)
        {
            // Both clocks advance by the elapsed seconds passed in.
            timeSinceLvlStart += elapsed;


            timeSinceLastScore += elapsed;
            // Awards 10 points per quarter second, about 40 per second. The timer is zeroed rather
            // than reduced, so any overshoot past 0.25 is dropped.
            if (timeSinceLastScore > addScoreTime)
            {
                playerScore += 10;
                timeSinceLastScore = 0;

            }

            if (timeSinceLvlStart > phaseTime)
            {
                
                    // Levels up to 19 advance by one, and reaching 20 wraps to 0 and sets
                    // gamePlus, so level 19 becomes 0 in new-game-plus.
                    if (LevelManager.currentLevel <= 19)
                        LevelManager.currentLevel++;

                    if(LevelManager.currentLevel == 20)
                    {
                        LevelManager.currentLevel = 0;
                        gamePlus = true;

                    }

                    // Switches to the level-load state and restarts the level clock for the next
                    // level.
                    currentGameState = GameState.Begin;
                    timeSinceLvlStart = 0;
            }
        }
    }
}
