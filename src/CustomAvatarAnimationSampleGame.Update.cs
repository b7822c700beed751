/*
 * Runs the per-frame update: it reads the gamepad into shared input flags, plays queued music and
 * sound requests, then drives a state machine held in GameManager.currentGameState that sets the
 * camera, projection, bloom and level contents. The state blocks are checked one after another
 * within a single frame, so a state set by an earlier block is acted on by a later block in the
 * same frame. Input flags are cleared once consumed, so one press is not handled twice. During
 * unpaused play it updates the ship, grid collision, enemies, avatar animation and bones, and
 * every frame ends by steering the chase camera. Helper methods build the avatar and pick matrices
 * from the ship's position, clamp the FPS camera to a box, and turn the sound queue into played
 * effects with volume, pitch and repeat limits.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Microsoft.Xna.Framework.Storage;

using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Media;

#endregion

namespace TheNeverEndingGame
{
    public partial class CustomAvatarAnimationSampleGame : Microsoft.Xna.Framework.Game
    {
        //Update
        protected override void Update(GameTime gameTime)
        {
            this.inputManager.Reset();
            // Elapsed time is kept in seconds as a float and passed to CaptureGamepadInput and
            // CheckLevelWon.
            this.elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // The previous state is kept before the new one is read. CaptureGamepadInput and the
            // pause toggle compare the two, so a button counts as pressed only on the frame it
            // goes from Released to Pressed.
            lastGamePadState = currentGamePadState;
            currentGamePadState = GamePad.GetState(playerIndex);

            this.CaptureGamepadInput(this.elapsedTime);

            // PlaySongs and PlaySounds run before the state blocks. A request set later in this
            // frame, such as a song chosen in Begin or on giving up, is played on the next frame.
            PlaySongs();
            PlaySounds();

            // The flag is cleared right after the transport, so one request moves the level once.
            if (GameManager.yesTrannyNow)
            {
                TransportLevelNow();
                GameManager.yesTrannyNow = false;
            }
            cameraFPS.Update(gameTime);

            // The trial flag follows Guide.IsTrialMode every frame, so it drops to false as soon
            // as the game is bought.
            if (Guide.IsTrialMode) GameManager.isTrial = true;
            if (!Guide.IsTrialMode) GameManager.isTrial = false;

            if (GameManager.currentGameState == GameManager.GameState.TitleScreen)
            {
                cameraArc = CameraDefaultArc;
                cameraRotation = CameraDefaultRotation;
                cameraDistance = CameraDefaultDistance;
            }
            if (GameManager.currentGameState == GameManager.GameState.Begin)
            {
                cameraArc = CameraDefaultArc;
                cameraRotation = CameraDefaultRotation;
                cameraDistance = 280;
            }

            // Init waits for any controller's Start. The runOnceCam counter limits the camera call
            // to the first Init frame.
            if (GameManager.currentGameState == GameManager.GameState.Init)
            {
                if (runOnceCam < 1)
                {
                    HandleCameraInput();
                    runOnceCam++;
                }

                // All four pads are checked in order. If several press Start on the same frame,
                // the last match wins, so Four beats One. The chosen pad becomes the player and
                // its signed-in gamer, which may be null, is passed to LoadAvatar.
                if (GamePad.GetState(PlayerIndex.One).Buttons.Start == ButtonState.Pressed)
                {
                    playerIndex = PlayerIndex.One;
                    GameManager.currentGameState = GameManager.GameState.TitleScreen;
                    LoadAvatar(Gamer.SignedInGamers[playerIndex]);
                }
                if (GamePad.GetState(PlayerIndex.Two).Buttons.Start == ButtonState.Pressed)
                {
                    playerIndex = PlayerIndex.Two;
                    GameManager.currentGameState = GameManager.GameState.TitleScreen;
                    LoadAvatar(Gamer.SignedInGamers[playerIndex]);
                }
                if (GamePad.GetState(PlayerIndex.Three).Buttons.Start == ButtonState.Pressed)
                {
                    playerIndex = PlayerIndex.Three;
                    GameManager.currentGameState = GameManager.GameState.TitleScreen;
                    LoadAvatar(Gamer.SignedInGamers[playerIndex]);
                }
                if (GamePad.GetState(PlayerIndex.Four).Buttons.Start == ButtonState.Pressed)
                {
                    playerIndex = PlayerIndex.Four;
                    GameManager.currentGameState = GameManager.GameState.TitleScreen;
                    LoadAvatar(Gamer.SignedInGamers[playerIndex]);
                }

                // This reads the pad just chosen, so on the same frame Start also opens the
                // storage selector. The Guide check avoids opening the selector while the Guide is
                // already showing. Without a signed-in gamer, saving is turned off instead.
                if (GamePad.GetState(playerIndex).Buttons.Start == ButtonState.Pressed)
                {
                    if (!Guide.IsVisible)
                    {
                        this.device = null;
                        if (Gamer.SignedInGamers[playerIndex] != null)
                        {
                            this.result = StorageDevice.BeginShowSelector(this.playerIndex, null, null);
                        }
                        else
                        {
                            GameManager.savingEnabled = false;
                        }
                    }
                }

            }
            try
            {
                // GetDevice runs every frame while saving is enabled and uses the handle from
                // BeginShowSelector. Any exception from it cancels pending save and load requests
                // and shows the save-device message.
                if (GameManager.savingEnabled) this.GetDevice(this.result);
            }
            catch
            {
                GameManager.saveGameNow = false;
                GameManager.loadGameNow = false;
                GameManager.currentGameState = GameManager.GameState.SaveDeviceMessage;
            }

            if (GameManager.currentGameState == GameManager.GameState.SaveDeviceMessage)
            {
                if (inputManager.APressed)
                {
                    // A is cleared here so the title block that runs next in this same frame does
                    // not also treat the press as starting the game.
                    inputManager.APressed = false;
                    GameManager.currentGameState = GameManager.GameState.TitleScreen;
                }
            }
            if (GameManager.currentGameState == GameManager.GameState.TitleScreen)
            {
                GameManager.gamePlus = false;
                // The how-to-play fade drops by 0.05 per frame, so from 1 it reaches 0 in about 20
                // frames. The clamp catches any step below zero.
                if (how2PlayColorFade > 0) how2PlayColorFade -= 0.05f;
                if (how2PlayColorFade < 0) how2PlayColorFade = 0;

                // runOnceCam is shared with the Init block. Once Init has used it, this reset is
                // skipped until giving up or reviving sets the counter back to 0.
                if (runOnceCam < 1)
                {
                    cameraArc = CameraDefaultArc;
                    cameraRotation = CameraDefaultRotation;
                    cameraDistance = CameraDefaultDistance;

                    world = Matrix.Identity;

                    HandleCameraInput();
                    runOnceCam++;
                }


                if (inputManager.APressed)
                {
                    // A asks for a save load and moves to Begin. The Begin block further down runs
                    // in this same frame.
                    GameManager.loadGameNow = true;
                    GameManager.currentGameState = GameManager.GameState.Begin;

                    inputManager.APressed = false;
                }

                if (inputManager.XPressed)
                { GameManager.currentGameState = GameManager.GameState.Instructions; how2PlayColorFade = 0; inputManager.XPressed = false; }

                // The Marketplace opens only in trial mode and only for a signed-in gamer allowed
                // to buy content. Y is cleared either way.
                if (inputManager.YPressed && GameManager.isTrial)//BUY KEY
                {
                    if (Gamer.SignedInGamers[playerIndex] != null && Gamer.SignedInGamers[playerIndex].Privileges.AllowPurchaseContent)
                    {
                        Guide.ShowMarketplace(playerIndex);
                    }
                    inputManager.YPressed = false;
                }

                if (inputManager.BPressed)//EXIT
                { base.Exit(); }
            }

            // The fade rises by 0.025 per frame, so it reaches 1 after 40 frames. B resets it to 0
            // but leaves BPressed set for other readers.
            if (menuManager.currentSubMenu == MenuManager.Menu.Instructions)
            {
                how2PlayColorFade += 0.025f; if (how2PlayColorFade >= 1) how2PlayColorFade = 1;
                if (inputManager.BPressed)
                {how2PlayColorFade = 0;}
            }

            if (GameManager.currentGameState == GameManager.GameState.Instructions)
            {
                how2PlayColorFade += 0.025f; if (how2PlayColorFade >= 1) how2PlayColorFade = 1;

                if (inputManager.APressed)
                { GameManager.currentGameState = GameManager.GameState.TitleScreen; inputManager.APressed = false; }
            }


            // The level-won check runs only during unpaused play.
            if (GameManager.currentGameState == GameManager.GameState.Game && !GameManager.isPaused)
            {
                GameManager.CheckLevelWon(gems, elapsedTime);
            }
          
            // This block runs on every frame the state is Begin. It resets forms, gems, the
            // treasure, player flags and enemies, then picks a camera for the level. FOVMOD is set
            // to 179 so the Game block can narrow it from there: at 1.5 per frame it reaches the
            // 45 floor after 90 Game frames.
            if (GameManager.currentGameState == GameManager.GameState.Begin)
            {
                this.FOVMOD = 179;
                this.projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(FOVMOD), this.GraphicsDevice.Viewport.AspectRatio, 1.0f, 2500.0f);

                FormulasForDrawing.SetActiveForm();
                FormulasForDrawing.SetFormStuff();

                GameManager.playerFramesSinceLastHit = 0;
                
                GameManager.isPaused = false;
                GameManager.menuVisible = false;
                GameManager.cameraZoomOut = false;

               gems.SpawnGems();
                ship.runOnceRot = 0;
                ship.freeFallTime = 0;
                

                treasure = new Treasure();

                // Any level past the first starts with the pick, the map and the avatar talk
                // already done.
                if (LMBeta.currentLevel > 0)
                {
                    GameManager.hasPick = true;
                    GameManager.hasMap = true;
                    GameManager.hadTalkedToAvatar = true;
                }


                // On level 0 the player is reset unless gamePlus is set. Enemies need the avatar's
                // world matrix, so they spawn only once the avatar renderer exists.
                if (this.avatarRenderer != null && LevelManager.currentLevel == 0)
                {
                    if (!GameManager.gamePlus) GameManager.ResetPlayer();

                    cameraArc = -0.47119868f;
                    cameraRotation = 1.25f * MathHelper.Pi;
                    cameraDistance = 30f;
                }
                if (this.avatarRenderer != null) enemyManager.SpawnEnemies(this.avatarRenderer.World);

                // These defaults apply to every level, then the level checks below replace parts
                // of them. For example, level 2 ends with arc 0.17880131, rotation Pi/3 and
                // distance 32, while level 13 keeps rotation 1.25 Pi and distance 32 with arc
                // -0.07119868.
                cameraArc = -0.47119868f;
                cameraRotation = 1.25f * MathHelper.Pi;
                cameraDistance = 32;

                // Life is raised to a floor of 30 on each Begin frame, so 12 becomes 30 and 80
                // stays 80.
                if (GameManager.playerLife <= 30) GameManager.playerLife = 30;

                if (LevelManager.currentLevel == 0)
                {
                    cameraRotation = 1.75f * MathHelper.Pi;
                    cameraArc = 0.17880131f;
                    cameraDistance = CameraDefaultDistance;
                }
                if (LevelManager.currentLevel == 9)
                {
                    cameraRotation = 1.75f * MathHelper.Pi;
                    cameraArc = 0.17880131f;
                    cameraDistance = 32.0f;
                }
                if (LevelManager.currentLevel == 1 || LevelManager.currentLevel == 11)
                {
                    cameraDistance = CameraDefaultDistance;
                }
                if (LevelManager.currentLevel == 2 || LevelManager.currentLevel == 14)
                {
                    cameraArc = 0.17880131f;
                    cameraRotation = MathHelper.Pi / 3;
                }
                if (LevelManager.currentLevel == 4 || LevelManager.currentLevel == 13 || LevelManager.currentLevel == 19)
                {
                    cameraArc = -0.07119868f;
                }
                if (LevelManager.currentLevel == 0 && GameManager.gamePlus == false) { SoundManager.playSongNow = true; SoundManager.song2Play = (int)eeSongs.game2; }

                // The toggle flips on each Begin frame, which switches bloom between presets 1 and
                // 0. Level 0 always ends on preset 0 because its check comes last.
                GameManager.phaseToggle = !GameManager.phaseToggle;

                if (GameManager.phaseToggle) bloom.Settings = BloomSettings.PresetSettings[1];
                if (!GameManager.phaseToggle) bloom.Settings = BloomSettings.PresetSettings[0];


                if (LevelManager.currentLevel == 0) bloom.Settings = BloomSettings.PresetSettings[0];
            }
           

            // While in GoodBye the world, forms and gems are reset every frame. Enemies and the
            // player are reset only when the avatar renderer exists.
            if (GameManager.currentGameState == GameManager.GameState.GoodBye)
            {
                world = Matrix.Identity;
                FormulasForDrawing.SetActiveForm();
                FormulasForDrawing.SetFormStuff();
                gems.SpawnGems();
                if (this.avatarRenderer != null)
                {
                    enemyManager.SpawnEnemies(this.avatarRenderer.World);
                    GameManager.ResetPlayer();
                }
            }

            // The menu gets input only during unpaused play with the camera not zoomed out.
            if (GameManager.currentGameState == GameManager.GameState.Game && !GameManager.isPaused
                && !GameManager.cameraZoomOut) menuManager.Update(inputManager, gunManager, runeManager);

            // The beacon prompt is hidden whenever the zoomed map, a menu or the pause screen is
            // up.
            if (GameManager.cameraZoomOut || GameManager.menuVisible || GameManager.isPaused ) GameManager.showMSGActivateSoulBeacon = false;

            if (GameManager.currentGameState == GameManager.GameState.Game && !GameManager.cameraZoomOut)
            {
                // Saving is turned off if the chosen gamer signs out during play.
                if (Gamer.SignedInGamers[playerIndex] == null) GameManager.savingEnabled = false;
                // The field of view starts at 179 degrees in Begin. It narrows by
                // 1.5 degrees each frame until it stops at 45.
                FOVMOD -= 1.5f;
                if (FOVMOD <= 45) FOVMOD = 45;
                this.projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(FOVMOD), this.GraphicsDevice.Viewport.AspectRatio, 1.0f, 2500.0f);

                // Pausing uses the raw Start edge rather than inputManager.startPressed. It is
                // ignored while the player is dead or a menu is open.
                if (currentGamePadState.Buttons.Start == ButtonState.Pressed && lastGamePadState.Buttons.Start == ButtonState.Released)
                { if (!GameManager.playerDead && !GameManager.menuVisible) GameManager.isPaused = !GameManager.isPaused; }

                // B is cleared on unpause. Otherwise UpdateCameraChaseTarget, which acts once the
                // game is unpaused, would also toggle the zoom with the same press.
                if (inputManager.BPressed && GameManager.isPaused && !GameManager.playerDead)
                { GameManager.isPaused = false; inputManager.BPressed = false; }

                if (!GameManager.isPaused)
                {
                    GameManager.timeSincePaused = 0;
                }
                // timeSincePaused counts paused frames. The X and A choices below read held
                // buttons, not presses, so they work only after the pause has lasted more than
                // timeSincePausedLimit frames.
                if (GameManager.isPaused)
                {
                    GameManager.timeSincePaused++;
                }

                if (GameManager.isPaused && GameManager.timeSincePaused > GameManager.timeSincePausedLimit)
                {
                    // Giving up returns to the title at level 0 and asks for a save load. It sets
                    // runOnceCam to 0 so the title camera reset runs on the next frame. It also
                    // restores the base projection and sets FOVMOD back to 179.
                    if (currentGamePadState.Buttons.X == ButtonState.Pressed)//Give up, back title
                    {
                        GameManager.currentGameState = GameManager.GameState.TitleScreen;
                        GameManager.isPaused = false;

                        world = Matrix.Identity;

                        GameManager.loadGameNow = true;

                        cameraArc = CameraDefaultArc;
                        cameraRotation = CameraDefaultRotation;
                        cameraDistance = CameraDefaultDistance;
                        HandleCameraInput();
                        runOnceCam = 0;
                        this.rotate = 0;

                        SoundManager.playSongNow = true;
                        SoundManager.song2Play = (int)eeSongs.menu;

                        bloom.Settings = BloomSettings.PresetSettings[1];

                        LevelManager.currentLevel = 0;

                        this.projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(FOVBASE), this.GraphicsDevice.Viewport.AspectRatio, CAMERA_ZNEAR, 2500.0f);
                        FOVMOD = 179;

                        GameManager.showHitNow = false;
                        GameManager.gamePlus = false;
                    }

                    // Reviving needs a dead player and goes back to Begin at level 0. It costs a
                    // twentieth of the souls plus 10: 500 souls become 465, while 4 souls would go
                    // negative and are clamped to 0.
                    if (currentGamePadState.Buttons.A == ButtonState.Pressed && GameManager.playerDead)//Get rez
                    {

                        GameManager.currentGameState = GameManager.GameState.Begin;
                   
                        GameManager.isPaused = false;
               
                        GameManager.playerSouls -= GameManager.playerSouls / 20 + 10;
                        GameManager.saveGameNow = true;
                        if (GameManager.playerSouls < 0) GameManager.playerSouls = 0;

                        world = Matrix.Identity;

                       
                        cameraArc = CameraDefaultArc;
                        cameraRotation = CameraDefaultRotation;
                        cameraDistance = CameraDefaultDistance;
                        HandleCameraInput();
                        runOnceCam = 0;
                        this.rotate = 0;

                        bloom.Settings = BloomSettings.PresetSettings[1];

                        LevelManager.currentLevel = 0;

                        this.projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(FOVBASE), this.GraphicsDevice.Viewport.AspectRatio, CAMERA_ZNEAR, 2500.0f);
                        FOVMOD = 179;

                        GameManager.showHitNow = false;
                        GameManager.gamePlus = false;
                    }
                }
                // Gameplay advances only when the game is not paused and no menu is open.
                if (!GameManager.isPaused && !GameManager.menuVisible)
                {
                    this.ship.Update(gameTime, playerIndex, levelGrid, colorArray, inputManager);
                    // After the ship update its height is pinned to 2.0, so play stays on one
                    // horizontal plane.
                    this.ship.Position = new Vector3(this.ship.Position.X, 2.0f, this.ship.Position.Z);
                    JALRIFEN.TryUseAmulet(inputManager);
                    loot.CollectLoot(this.ship.World, runeManager);

                    // The grid is reset here before FindGridIDALL and CompareAll refill it later
                    // in this block.
                    this.levelGrid.Reset();
                    
                    
                    // Being within soulBeconSize of the beacon marks it close. The prompt shows
                    // only if the beacon is inactive and no zoom or menu is up; leaving the range
                    // clears both flags.
                    if (CenterDistance.DistanceV(GameManager.soulBeconOffSet, ship.World.Translation) < GameManager.soulBeconSize)
                    {
                        if (!GameManager.soulBeaconActive && !GameManager.cameraZoomOut && !GameManager.menuVisible)
                            GameManager.showMSGActivateSoulBeacon = true;
                        GameManager.soulBeaconClose = true;
                    }
                    else
                    {
                        GameManager.soulBeaconClose = false;
                        GameManager.showMSGActivateSoulBeacon = false;
                    }
                    // An open Guide pauses the game so play does not run behind it.
                    if (Guide.IsVisible) GameManager.isPaused = true;
                    
                    
                    if (this.avatarRenderer != null)
                    {
                        // The grid lookup and comparison come first because enemies read
                        // levelGrid.levelMatCol right after. Enemies get the ship's world matrix
                        // scaled by 4.
                        this.levelGrid.FindGridIDALL(this.ship.World.Translation, 5.0f, 10.0f);
                        this.levelGrid.CompareAll(this.ship.World.Translation, this.levelGrid.levelMatCol, 2.5f, 3.25f);
                        treasure.CollectTreasureColor(this.ship.world, IMM.colorArray);
                        this.enemyManager.UpdateEnemies(this.ship.World * Matrix.CreateScale(4.0f), gameTime.ElapsedGameTime.Milliseconds, this.levelGrid.levelMatCol,
                            this.gunManager.ownedGuns[this.gunManager.equippedGun], this.loot, this.runeManager);

                        HandleAvatarInput(gameTime);
                        HandleCameraInput();

                        CollisionDetection.PlayerVEnemy(this.enemyManager, this.ship.World, this.rotate, this.runeManager);

                        GameManager.PlayerManaRegen(this.runeManager);
                        GameManager.PlayerLifeRegen(this.runeManager);

                        // Only the walk animation loops; the others play through once.
                        bool isLooping = currentType == eeAnimationType.Walk;

                        if (this.avatarRenderer != null && this.avatarRenderer.State == AvatarRendererState.Ready)
                        {
                            TimeSpan fasterL = TimeSpan.Zero;
                            // Swing animations advance half a frame extra. A 16 ms frame feeds 24
                            // ms to BlendAnimations, and a 17 ms frame feeds 25 because the half
                            // is taken with integer division.
                            if (aniCurrent == (int)eeAnimationType.Swing || aniTarget == (int)eeAnimationType.Swing) fasterL = new TimeSpan(0, 0, 0, 0, gameTime.ElapsedGameTime.Milliseconds / 2);

                            BlendAnimations(gameTime.ElapsedGameTime+fasterL, isLooping, animations[aniCurrent], aniTargetAnimation);
                        }


                        // If there are no errors then update the bones
                        if (this.avatarRenderer != null && this.avatarRenderer.State == AvatarRendererState.Ready)
                            this.BonesToWorldSpace(this.avatarRenderer, this.avatarBones, this.bonesWorldSpace);
                    }

                }
            }

            // The chase camera is updated every frame; it checks for itself whether play is
            // active.
            this.UpdateCameraChaseTarget();
            

            // camera.Reset runs after base.Update, so it comes after the framework's component
            // updates for this frame.
            base.Update(gameTime);
            this.camera.Reset();
        }
        //Update

        public Matrix GetAvatarMat()
        {
            // The matrix applies scale first, then a -90 degree turn about X, then a turn about Z
            // by facing (Left -90, Right +90, otherwise 0), then moves it to the ship. Zoomed out,
            // BigOffset 3 makes the scale 5.35 and the offset (0, 15, 2.6) instead of (0, 0, 1.1).
            float turnTime = 0.0f;
            float BigOffset = 0.0f;
            if (GameManager.cameraZoomOut) BigOffset = 3;
            if (GameManager.directionFacing == (int)eeDirectionsFacing.Left) { turnTime = MathHelper.PiOver2 * -1; }
            if (GameManager.directionFacing == (int)eeDirectionsFacing.Right) { turnTime = MathHelper.PiOver2; }

           return Matrix.Identity * Matrix.CreateScale(2.35f + BigOffset) * Matrix.CreateRotationX(MathHelper.PiOver2 * -1)
     * Matrix.CreateRotationZ(turnTime) * Matrix.CreateTranslation(this.ship.World.Translation+new Vector3(0,BigOffset*5,1.1f+BigOffset/2));
        }
        /// <summary>
        /// The pick matrix is moved forward from the avatar by 1.5. It
        /// moves up or down instead when the left stick is past ±0.6, and is then lifted by 0.75.
        /// </summary>
        public Matrix GetPickMat()
        {
            float pickUpExtend = 1.5f;
            // Forward, Up and Down come from the scaled avatar matrix, so their length is the
            // scale. At 2.35 the 1.5 step covers about 3.5 units and the 0.75 lift about 1.76. An
            // up stick is checked after forward and replaces it, and a down stick replaces it
            // likewise.
            Matrix mod = GetAvatarMat() * Matrix.CreateTranslation(GetAvatarMat().Forward * (pickUpExtend));
            if (currentGamePadState.ThumbSticks.Left.Y > 0.6f)
            {
                mod = GetAvatarMat() * Matrix.CreateTranslation(GetAvatarMat().Up * (pickUpExtend));
            }
            if (currentGamePadState.ThumbSticks.Left.Y < -0.6f)
            {
                mod = GetAvatarMat() * Matrix.CreateTranslation(GetAvatarMat().Down * (pickUpExtend));
            }
            return mod * Matrix.CreateTranslation(GetAvatarMat().Up*0.75f);
        }

        private void PerformCameraCollisionDetection()
        {
            // The position is clamped to a box of -482 to 482 on X and Z and 0 to 256 on Y, then
            // written back once. For example, (500, -3, 10) becomes (482, 0, 10).
            Vector3 FPSCameraPosition = cameraFPS.Position;
            if (cameraFPS.Position.X > 482.0f) FPSCameraPosition.X = 482.0f;
            if (cameraFPS.Position.X < -482.0f) FPSCameraPosition.X = -482.0f;

            if (cameraFPS.Position.Y > 256.0f) FPSCameraPosition.Y = 256.0f;
            if (cameraFPS.Position.Y < 0) FPSCameraPosition.Y = 0;

            if (cameraFPS.Position.Z > 482.0f) FPSCameraPosition.Z = 482.0f;
            if (cameraFPS.Position.Z < -482.0f) FPSCameraPosition.Z = -482.0f;

            cameraFPS.Position = FPSCameraPosition;
        }

        private void UpdateCameraChaseTarget()
        {
            // Zoom and chase settings change only during active play: not paused, no menu, and a
            // living player.
            if (GameManager.currentGameState == GameManager.GameState.Game && !GameManager.isPaused && !GameManager.menuVisible && !GameManager.playerDead)
            {
                // B can turn the zoom on only after timeFromMenu passes its limit. If that check
                // did not take the press, the next check still lets B turn the zoom off, so
                // leaving the zoom is never delayed.
                if (inputManager.BPressed && GameManager.timeFromMenu > GameManager.timeFromMenuLimit)
                { inputManager.BPressed = false; GameManager.cameraZoomOut = !GameManager.cameraZoomOut; }

                if (inputManager.BPressed && GameManager.cameraZoomOut)
                { inputManager.BPressed = false; GameManager.cameraZoomOut = false; }

                if (!GameManager.cameraZoomOut)
                {
                    // The normal view sits 40 units above the ship with a slight -0.075 radian
                    // tilt and normal fog. camOffset is zeroed so the next zoom starts centered on
                    // the ship.
                    this.ccurrentCamPos = 40;
                    this.camera.DesiredPositionOffset = new Vector3(0.0f, this.ccurrentCamPos, 1.1f);
                    this.camera.ChasePosition = this.ship.Position;
                    this.camera.ChaseDirection = Matrix.CreateRotationX(-0.075f).Forward;
                    this.camera.Up = Matrix.CreateRotationX(-0.075f).Up;
                    
                    GameManager.shaderFogMod = 1;
                    GameManager.camOffset = Vector3.Zero;
                }
                if (GameManager.cameraZoomOut)
                {
                    // The zoomed view sits 220 units up, looks straight along the identity axes
                    // and uses fog factor 8.
                    this.ccurrentCamPos = 220;
                    this.camera.DesiredPositionOffset = new Vector3(0.0f, this.ccurrentCamPos, 1.1f);
                    this.camera.ChasePosition = this.ship.Position+GameManager.camOffset;
                    this.camera.ChaseDirection = Matrix.Identity.Forward;
                    this.camera.Up = Matrix.Identity.Up;

                    GameManager.shaderFogMod = 8;

                    // The right stick pans up to 2.5 units per frame, with stick up moving toward
                    // -Z. The triggers raise and lower the view, with a floor at -10 and no
                    // ceiling.
                    GameManager.camOffset.X += currentGamePadState.ThumbSticks.Right.X*2.5f;
                    GameManager.camOffset.Z -= currentGamePadState.ThumbSticks.Right.Y * 2.5f;
                    GameManager.camOffset.Y += currentGamePadState.Triggers.Left;
                    GameManager.camOffset.Y -= currentGamePadState.Triggers.Right;
                    if (GameManager.camOffset.Y < -10) GameManager.camOffset.Y = -10;
                }
            }
        }

        public void PlaySongs()
        {
            // Both flags are one-shot requests cleared once handled. song2Play indexes both songs
            // and volumes. If play and stop are set on the same frame, the song is started and
            // then stopped.
            if (SoundManager.playSongNow)
            {
                MediaPlayer.Play(this.songs[SoundManager.song2Play]);
                MediaPlayer.Volume = SoundManager.volumes[SoundManager.song2Play];
                SoundManager.playSongNow = false;
            }

            if (SoundManager.stopSongNow)
            {
                MediaPlayer.Stop();
                SoundManager.stopSongNow = false;
            }
        }

        public void PlaySounds()
        {
            // These counters go up once per call, which is once per frame, and they drive the
            // repeat limits below.
            SoundManager.sinceLastHit++;
            SoundManager.sinceLastMove++;
            SoundManager.sinceLastMana2Low++;
            int sCur = 0;
            foreach (int sId in SoundManager.soundsToPlay)
            {
                // Each non-zero slot in soundsToPlay is a sound id that indexes sounds. Zero means
                // an empty slot.
                if (SoundManager.soundsToPlay[sCur] != 0)
                {
                    // Volume starts at 0.4 times globalSoundMod with pitch 0, and the id checks
                    // below replace it. With globalSoundMod 0.5, id 1 plays at 0.0625.
                    float vol = 0.4f * SoundManager.globalSoundMod;//default
                    float pitch = 0;
                    if (SoundManager.soundsToPlay[sCur] == 14) { vol = 1.0f * SoundManager.globalSoundMod; pitch = -0.5f; } //portal |s14|
                    if (SoundManager.soundsToPlay[sCur] == 1) vol = 0.125f * SoundManager.globalSoundMod;//shootm |s1|
                    if (SoundManager.soundsToPlay[sCur] == 13) vol = 0.15f * SoundManager.globalSoundMod;//ice |s13|
                    if (SoundManager.soundsToPlay[sCur] == 5) vol = 0.4f * SoundManager.globalSoundMod;//hit |s5|
                    if (SoundManager.soundsToPlay[sCur] == 6) vol = 0.25f * SoundManager.globalSoundMod;//res |s6|
                    if (SoundManager.soundsToPlay[sCur] == 8) vol = 0.135f * SoundManager.globalSoundMod;//reload |s8|
                    if (SoundManager.soundsToPlay[sCur] == 17) vol = 0.36f * SoundManager.globalSoundMod;//swong |s17|
                    if (SoundManager.soundsToPlay[sCur] == 15) vol = 0.185f * SoundManager.globalSoundMod;//fbr |s15|
                    if (SoundManager.soundsToPlay[sCur] == 16) vol = 0.125f * SoundManager.globalSoundMod;//fze |s16|
                    if (SoundManager.soundsToPlay[sCur] == 9) vol = 0.09f * SoundManager.globalSoundMod;//move |s9|
                    if (SoundManager.soundsToPlay[sCur] == 7) { pitch = -0.5f; vol = 0.235f * SoundManager.globalSoundMod; }//death |s7|

                    if (SoundManager.soundsToPlay[sCur] == 11) { vol = 0.225f * SoundManager.globalSoundMod; pitch = 0f; }//mana low |s11|
                    if (SoundManager.soundsToPlay[sCur] == 12) { vol = 0.175f * SoundManager.globalSoundMod; pitch = 0f; }//mana regen |s12|

                    bool playnow = true;
                    // A hit sound plays at most once every 60 frames. A mana-low sound plays at
                    // most once every 34 frames, and a move sound waits 25
                    // frames.
                    if (SoundManager.sinceLastHit < 60 && SoundManager.soundsToPlay[sCur] == 2)
                    {
                        playnow = false;
                    }
                    if (SoundManager.sinceLastMove < 25 && SoundManager.soundsToPlay[sCur] == 9)
                    {
                        playnow = false;
                    }
                    if (SoundManager.sinceLastMana2Low < 34 && SoundManager.soundsToPlay[sCur] == 11)
                    {
                        playnow = false;
                    }
                    // This counter advances once per queued sound, not per frame. It wraps to 0
                    // after passing 30.
                    SoundManager.sinceLastSwap++; if (SoundManager.sinceLastSwap > 30) SoundManager.sinceLastSwap = 0;

                    if (playnow)
                    {
                        if (SoundManager.soundsToPlay[sCur] == 11) { SoundManager.sinceLastMana2Low = 0; }

                        // A hit that passes the limit resets the hit timer and is randomly played
                        // as id 2 or id 3.
                        if (SoundManager.soundsToPlay[sCur] == 2)
                        {
                            SoundManager.sinceLastHit = 0;
                            int randomSnd = ran.Next(0, 2);
                            if (randomSnd == 0) SoundManager.soundsToPlay[sCur] = 2;//hit 1
                            if (randomSnd == 1) SoundManager.soundsToPlay[sCur] = 3;//hit 2
                            if (randomSnd == 2) SoundManager.soundsToPlay[sCur] = 3;//hit 2
                        }
                        // A move that passes the limit resets the move timer; some random draws
                        // lower its pitch.
                        if (SoundManager.soundsToPlay[sCur] == 9)
                        {
                            SoundManager.sinceLastMove = 0;
                            int randomSnd = ran.Next(0, 2);
                            if (randomSnd == 1 || randomSnd==2) { pitch = -0.15f; }
                            if (randomSnd == 2) { pitch = -0.25f; }
                        }
                        // The reload sound keeps id 8 but gets a random pitch.
                        if (SoundManager.soundsToPlay[sCur] == 8)
                        {
                            int randomSnd = ran.Next(0, 2);
                            if (randomSnd == 0) SoundManager.soundsToPlay[sCur] = 8; //= reload 1
                            if (randomSnd == 1 || randomSnd == 2) { pitch = -0.15f; }
                            if (randomSnd == 2) { pitch = -0.25f; } //= reload 2
                        }

                        // SoundEffect.Play takes a volume from 0 to 1, so a boosted value is
                        // clamped. With globalSoundMod 1.5, id 14 would reach 1.5 and plays at 1.
                        if (vol > 1) vol = 1;
                        // The pan of 0 plays the sound centered.
                        this.sounds[SoundManager.soundsToPlay[sCur]].Play(vol, pitch, 0f);//play sound
                    }
                    // The slot is cleared whether or not it played, so a sound held back by a
                    // repeat limit is dropped, not delayed.
                    SoundManager.soundsToPlay[sCur] = 0;
                }
                sCur++;
            }
        }
        private void CaptureGamepadInput(float gameTime)
        {
            // Face buttons, Start, the D-pad and the shoulders are edge-detected: a flag is set
            // only on the frame the button goes from Released to Pressed, so holding it does not
            // repeat.
            if (lastGamePadState.Buttons.A == ButtonState.Released && currentGamePadState.Buttons.A == ButtonState.Pressed)
            {
                inputManager.APressed = true;
            }
            if (lastGamePadState.Buttons.B == ButtonState.Released && currentGamePadState.Buttons.B == ButtonState.Pressed)
            {
                inputManager.BPressed = true;
            }
            if (lastGamePadState.Buttons.X == ButtonState.Released && currentGamePadState.Buttons.X == ButtonState.Pressed)
            {
                inputManager.XPressed = true;
            }
            if (lastGamePadState.Buttons.Y == ButtonState.Released && currentGamePadState.Buttons.Y == ButtonState.Pressed)
            {
                inputManager.YPressed = true;
            }
            if (lastGamePadState.Buttons.Start == ButtonState.Released && currentGamePadState.Buttons.Start == ButtonState.Pressed)
            {
                inputManager.startPressed = true;

            }

            if (lastGamePadState.DPad.Up == ButtonState.Released && currentGamePadState.DPad.Up == ButtonState.Pressed)
            {
                // Each D-pad press sets both the plain and the B flag for its direction. The stick
                // below sets only the plain one.
                inputManager.upPressed = true; inputManager.upPressedB = true;
            }
            if (lastGamePadState.DPad.Right == ButtonState.Released && currentGamePadState.DPad.Right == ButtonState.Pressed)
            {
                inputManager.rightPressed = true; inputManager.rightPressedB = true;
            }
            if (lastGamePadState.DPad.Down == ButtonState.Released && currentGamePadState.DPad.Down == ButtonState.Pressed)
            {
                inputManager.downPressed = true; inputManager.downPressedB = true;
            }
            if (lastGamePadState.DPad.Left == ButtonState.Released && currentGamePadState.DPad.Left == ButtonState.Pressed)
            {
                inputManager.leftPressed = true; inputManager.leftPressedB = true;
            }

            // The stick timers are updated with the elapsed seconds before the delay checks read
            // them.
            inputManager.UpdateLeftStickLastMoved(gameTime);

            // Past the dead zone, the stick acts as a D-pad press when its direction's timer
            // passes the delay. Setting the timer back to 0 makes a held stick repeat at that
            // interval.
            if (currentGamePadState.ThumbSticks.Left.Y > inputManager.leftStickDeadZone &&
                inputManager.CompareLeftStickDelay(inputManager.leftStickUpLastMoved))
            { inputManager.upPressed = true; inputManager.leftStickUpLastMoved = 0; }

            if (currentGamePadState.ThumbSticks.Left.Y < -inputManager.leftStickDeadZone &&
                inputManager.CompareLeftStickDelay(inputManager.leftStickDownLastMoved))
            { inputManager.downPressed = true; inputManager.leftStickDownLastMoved = 0; }

            if (currentGamePadState.ThumbSticks.Left.X > inputManager.leftStickDeadZone &&
                inputManager.CompareLeftStickDelay(inputManager.leftStickRightLastMoved))
            { inputManager.rightPressed = true; inputManager.leftStickRightLastMoved = 0; }

            if (currentGamePadState.ThumbSticks.Left.X < -inputManager.leftStickDeadZone &&
                inputManager.CompareLeftStickDelay(inputManager.leftStickLeftLastMoved))
            { inputManager.leftPressed = true; inputManager.leftStickLeftLastMoved = 0; }

            // The triggers are level-based rather than edge-based: their flags are set on every
            // frame they are held past 0.05.
            if (currentGamePadState.Triggers.Right > 0.05)
            {
                inputManager.RTDown = true;
            }
            if (currentGamePadState.Triggers.Left > 0.05)
            {
                inputManager.LTDown = true;
            }
            if (lastGamePadState.Buttons.RightShoulder == ButtonState.Released && currentGamePadState.Buttons.RightShoulder == ButtonState.Pressed)
            { inputManager.RBPressed = true; }
            if (lastGamePadState.Buttons.LeftShoulder == ButtonState.Released && currentGamePadState.Buttons.LeftShoulder == ButtonState.Pressed)
            { inputManager.LBPressed = true; }


        }


    }
}
