/*
 * Drives the avatar and camera from gamepad input, loads the avatar's look, and saves or restores
 * game progress as XML in a storage container. Each frame, UpdateAvatarMovement rebuilds the
 * shared world matrix from cameraRotation and the ship's position, and HandleCameraInput builds
 * the view around that same point; both push their matrices into avatarRenderer when one exists.
 * LoadAvatar starts an asynchronous description fetch whose callback, or a random fallback,
 * creates the renderer. GetDevice is the storage-selector callback: once it has a connected
 * device, it runs DoSaveGame or DoLoadGame as the GameManager flags ask. Those two copy state
 * between the game managers and SaveGameData, and each clears both flags when it finishes.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using System.IO;
using System.Xml.Serialization;

namespace TheNeverEndingGame
{
    public partial class CustomAvatarAnimationSampleGame : Game
    {
        /// SAVE GAME STUFF



        public struct SaveGameData
        {
            /// <summary>
            /// The thirty KA flags hold LMBeta.portalKeysAlive flattened row by row, so KA index =
            /// row * 3 + column; for example, [3,2] is stored in KA11 and [9,2] in KA29.
            /// </summary>
            public bool KA00, KA01, KA02, KA03, KA04, KA05, KA06, KA07, KA08, KA09,
                        KA10, KA11, KA12, KA13, KA14, KA15, KA16, KA17, KA18, KA19,
                        KA20, KA21, KA22, KA23, KA24, KA25, KA26, KA27, KA28, KA29;
            /// <summary>
            /// One set of spell levels covers both guns: DoLoadGame writes these same four values
            /// into ownedGuns[0] and ownedGuns[1].
            /// </summary>
            public int spellVamp, spellFoc, spellBurn, spellSta;
            /// <summary>
            /// The bane fields map to gunManager.ownedGuns[0] and the hell fields to ownedGuns[1].
            /// </summary>
            public int banePow, baneFireRate, baneCap;
            public int hellPow, hellFireRate, hellCap;
            /// <summary>
            /// Twenty counters mirror runeManager.numRunesByType[0] through [19], with the same
            /// index as the number in the name.
            /// </summary>
            public int numGemsByType00, numGemsByType01, numGemsByType02,
                        numGemsByType03, numGemsByType04, numGemsByType05,
                        numGemsByType06, numGemsByType07, numGemsByType08,
                        numGemsByType09, numGemsByType10, numGemsByType11,
                        numGemsByType12, numGemsByType13, numGemsByType14,
                        numGemsByType15, numGemsByType16, numGemsByType17,
                        numGemsByType18, numGemsByType19;
            /// <summary>
            /// The four equipped rune slots, restored one by one through
            /// runeManager.EquipRuneFromLoad.
            /// </summary>
            public int currentEquipedRune0, currentEquipedRune1, currentEquipedRune2, currentEquipedRune3;
            /// <summary>
            /// currentLevel comes from LMBeta.currentLevel, not from LevelManager.
            /// </summary>
            public int currentLevel, currentlyEquipedGun, playerSouls;
            public bool openingHasBeenShown, atTheSoulBecon;
            /// <summary>
            /// Upgrade levels read from and written back to JALRIFEN.upgradeLevels by their
            /// eeJALRIFEN index.
            /// </summary>
            public int levKneePads, levLargeBackpack, levBronzeArmor, levCatAmulet, levRadiantAmulet;

        }


        /// <summary>
        /// Reads the left thumbstick into a facing direction and a collision-limited step, then
        /// rebuilds the avatar's world matrix from the camera angle and the ship's position.
        /// </summary>
        private void UpdateAvatarMovement(GameTime gameTime)
        {
            // determine the direction to move
            Vector2 aniDir = currentGamePadState.ThumbSticks.Left;
            Vector3 avSpeed = world.Forward;
            Vector3 dirPosition = Vector3.Zero;


            // Facing is frozen during a swing, and stick X within ±0.05 leaves the last facing
            // unchanged, so the avatar does not flip on stick noise.
            if (ship.aniState != (int)eeAniState.Swing)
            {

                if (aniDir.X < -.05f) GameManager.directionFacing = (int)eeDirectionsFacing.Left;
                if (aniDir.X > .05f) GameManager.directionFacing = (int)eeDirectionsFacing.Right;

            }


            //if pressing a direction that isn't zero
            if (aniDir.Length() > .2f)
            {
                // The 0.2 length threshold ensures the vector is not zero here, so normalizing is
                // well defined.
                aniDir.Normalize();


                // convert the thumbstick direction to world space
                avSpeed.X = aniDir.X;
                avSpeed.Y = 0;
                avSpeed.Z = -aniDir.Y;

                //transforms the forward of the ship
                avSpeed = Vector3.Transform(ship.World.Forward, Matrix.CreateRotationY(cameraRotation));
                // Normalizing makes the step length independent of stick deflection, and the next
                // line makes it time-based: at about 16.7 ms per frame the step is about 0.1 times
                // FormulasForDrawing.increaseSpeedOfAvatar.
                avSpeed.Normalize();

                // scale the direction by how far the thumbstick is moved
                dirPosition = avSpeed * ((float)gameTime.ElapsedGameTime.TotalMilliseconds * .006f * FormulasForDrawing.increaseSpeedOfAvatar);

                //collision
                if (!levelGrid.colCenter) 
                {
                    // Each side is blocked by its straight flag or either diagonal touching it,
                    // and only the component moving into that side is zeroed, so sliding along a
                    // wall remains; for example, (+0.1, 0, -0.1) with colXP becomes (0, 0, -0.1).
                    if (levelGrid.colXP || levelGrid.colXPZM || levelGrid.colXPZP) { if (dirPosition.X >= 0) dirPosition.X = 0; }
                    if (levelGrid.colXM || levelGrid.colXMZM || levelGrid.colXMZP) { if (dirPosition.X <= 0) dirPosition.X = 0; }
                    if (levelGrid.colZP || levelGrid.colXMZP || levelGrid.colXPZP) { if (dirPosition.Z >= 0) dirPosition.Z = 0; }
                    if (levelGrid.colZM || levelGrid.colXMZM || levelGrid.colXPZM) { if (dirPosition.Z <= 0) dirPosition.Z = 0; }
                }
                // When the center cell collides, no direction is blocked and the step is cut to a
                // third instead, so 0.3 becomes 0.1.
                if (levelGrid.colCenter) { dirPosition = dirPosition / 3; }
            }


            // rotate the model to face the forward direction
            world.Forward = new Vector3(0, 0, -1);

            // The orientation is rebuilt from scratch every frame: forward is -Z turned by
            // cameraRotation about Y, and the two cross products yield an orthonormal right and
            // up.
            world.Forward = Vector3.Transform(world.Forward, Matrix.CreateRotationY(cameraRotation));
            world.Right = Vector3.Cross(world.Forward, Vector3.Up);
            world.Right = Vector3.Normalize(world.Right);
            world.Up = Vector3.Cross(world.Right, world.Forward);
            world.Up = Vector3.Normalize(world.Up);

            world.Translation = new Vector3(world.Translation.X, 0, world.Translation.Z);
            // The position follows the ship's translation, doubled.
            world.Translation = ship.World.Translation * 2;

            if (avatarRenderer != null)
            {
                // XNA multiplies row vectors, so the scale is applied after the translation and
                // the rendered position becomes world.Translation * 2, the same point
                // HandleCameraInput aims at.
                avatarRenderer.World = world * Matrix.CreateScale(2);
            }
        }

        /// <summary>
        /// Turns right-stick and trigger input into the camera's arc, rotation and distance, clamps
        /// them, and builds the view matrix that looks at the avatar.
        /// </summary>
        private void HandleCameraInput()
        {
            // timeRightMoved counts consecutive frames with the stick pushed past 0.8 sideways,
            // and any frame below that resets it.
            if (Math.Abs(currentGamePadState.ThumbSticks.Right.X) > .8) timeRightMoved = timeRightMoved + 1;
            if (Math.Abs(currentGamePadState.ThumbSticks.Right.X) <= .8) timeRightMoved = 0;
            // Turning speeds up by 0.012 per held frame and is capped at double; for example,
            // after 50 frames the multiplier is 1.6, and the cap is reached after about 84 frames.
            float multiplierX = 1f + (timeRightMoved * .012f);
            if (multiplierX > 2) multiplierX = 2f;

            // Stick Y tilts the arc, while pushing right decreases cameraRotation.
            cameraArc += currentGamePadState.ThumbSticks.Right.Y * .02f;
            cameraRotation -= currentGamePadState.ThumbSticks.Right.X * .025f * multiplierX;


            // At full press the left trigger moves the camera out by 0.5 per frame and the right
            // trigger moves it in, within 0 to 50.
            cameraDistance += currentGamePadState.Triggers.Left * .5f;
            cameraDistance -= currentGamePadState.Triggers.Right * .5f;

            if (cameraDistance > 50)
                cameraDistance = 50f;
            else if (cameraDistance < 0)
                cameraDistance = 0;


            // The arc is kept between -0.2π and 0.5π, that is, from 36° below to straight
            // overhead.
            if (cameraArc > .5f * (float)Math.PI)
                cameraArc = .5f * (float)Math.PI;
            else if (cameraArc < (-.2f * (float)Math.PI))
                cameraArc = (-.2f * (float)Math.PI);



            // The offset starts at equal height and depth, 45° above and behind, is tilted by the
            // arc about X and turned by the rotation about Y, then is moved to the avatar's
            // rendered position.
            Vector3 cameraPosition = new Vector3(0, cameraDistance, (cameraDistance));
            cameraPosition = Vector3.Transform(cameraPosition, Matrix.CreateRotationX(cameraArc));
            cameraPosition = Vector3.Transform(cameraPosition, Matrix.CreateRotationY(cameraRotation));
            cameraPosition += world.Translation * 2;
            
            Vector3 storeCamPos = cameraPosition;

            if ((GameManager.currentGameState == GameManager.GameState.TitleScreen || GameManager.currentGameState == GameManager.GameState.Init))
            {

                cameraPosition = storeCamPos;
            }

            // On level 0 the camera is held at most 50 units above the avatar's rendered height.
            if (avatarRenderer != null && LevelManager.currentLevel == 0)
            {
                 if (cameraPosition.Y > 50 + (avatarRenderer.World.Translation.Y)) cameraPosition.Y = 50 + (avatarRenderer.World.Translation.Y);
            }

            // Eye and target are both raised by 4, so the camera looks at a point above the
            // avatar's feet rather than at its origin.
            view = Matrix.CreateLookAt(cameraPosition + new Vector3(0,4,0),
                        world.Translation * 2 + new Vector3(0, 4, 0),
                        Vector3.Up);

            if (avatarRenderer != null)
            {
                // Only the view is set here; projection is set when the renderer is created, and
                // world is set in UpdateAvatarMovement.
                avatarRenderer.View = view;
            }
        }

        private void PlayRandomIdle()
        {
            // random.Next(3) yields 0, 1 or 2, so only the first three eeAnimationType values are
            // chosen.
            PlayAnimation((eeAnimationType)random.Next(3));
        }

        private void PlayAnimation(eeAnimationType animation)
        {
            // The clip is indexed by its enum value and rewound to the start before it becomes
            // current, so it replays from the beginning.
            animations[(int)animation].CurrentPosition = TimeSpan.Zero;
            currentType = animation;
        }

        /// <summary>
        /// Replaces any current avatar. With a gamer, the description arrives later through
        /// LoadAvatarDescription; without one, a random avatar is built at once.
        /// </summary>
        private void LoadAvatar(Gamer gamer)
        {
            // unload any existing avatar renderer
            UnloadAvatar();

            // try loading the avatar from the current signed-in gamer
            if (gamer != null)
                AvatarDescription.BeginGetFromGamer(gamer, LoadAvatarDescription, null);

            // or load a random avatar if there is no gamer
            if (gamer == null)
                LoadRandomAvatar();
        }

        /// <summary>
        /// Asynchronous callback for BeginGetFromGamer; an invalid description, such as one for a
        /// gamer without an avatar, falls back to a random avatar.
        /// </summary>
        private void LoadAvatarDescription(IAsyncResult result)
        {
            // end the async load of the avatar description
            avatarDescription = AvatarDescription.EndGetFromGamer(result);

            // if the description is valid, create a renderer for it
            if (avatarDescription.IsValid)
            {
                // The renderer gets its projection here, while view and world are refreshed every
                // frame by the camera and movement methods.
                avatarRenderer = new AvatarRenderer(avatarDescription);
                avatarRenderer.Projection = projection;
            }
            else
                LoadRandomAvatar();
        }

        /// <summary>
        /// Synchronous fallback that always leaves a renderer in place.
        /// </summary>
        private void LoadRandomAvatar()
        {
            // unload any existing avatar renderer
            UnloadAvatar();

            // create a new random avatar description
            avatarDescription = AvatarDescription.CreateRandom();
            avatarRenderer = new AvatarRenderer(avatarDescription);
            avatarRenderer.Projection = projection;
        }

        /// <summary>
        /// Nulling the field after Dispose makes the null checks in the movement and camera code
        /// skip a renderer that has been released.
        /// </summary>
        private void UnloadAvatar()
        {
            if (avatarRenderer != null)
            {
                avatarRenderer.Dispose();
                avatarRenderer = null;
            }
        }

        /// <summary>
        /// Storage-selector callback. runOnceStorage lets the device be taken from a completed
        /// result only once; later calls, even with a null result, reuse the stored device.
        /// </summary>
        private void GetDevice(IAsyncResult result)
        {
            // nothing happens till this happens
            if ((result != null) && (result.IsCompleted) && (runOnceStorage == 0))
            {
                device = StorageDevice.EndShowSelector(result);
                runOnceStorage++;
            }

            if ((device != null) && (device.IsConnected) && GameManager.savingEnabled)
            {   

                // The first time a connected device is available with saving enabled, a load is
                // forced, and the flag stops this from happening again.
                if (GameManager.loadAttemptedMainMenu == false)
                {
                    GameManager.loadAttemptedMainMenu = true;
                    GameManager.loadGameNow = true;

                }
                // If both flags are set, the save runs and clears loadGameNow, so the load on the
                // next line is skipped.
                if (GameManager.saveGameNow == true) DoSaveGame(device);
                if (GameManager.loadGameNow == true) DoLoadGame(device);
                
            }
        }

        /// <summary>
        /// Copies game state from GameManager, LMBeta, JALRIFEN, gunManager and runeManager into a
        /// SaveGameData, then writes it as XML to savegame.sav in the "GhostMine" container.
        /// </summary>
        private void DoSaveGame(StorageDevice device)
        {
            // getting vars to the save state
            SaveGameData data = new SaveGameData();
            data.playerSouls = GameManager.playerSouls;
            data.currentLevel = LMBeta.currentLevel;
            data.openingHasBeenShown = GameManager.showOpening;
            data.atTheSoulBecon = GameManager.saveFromSoulBeacon;

            data.levKneePads = JALRIFEN.upgradeLevels[(int)eeJALRIFEN.KneePads];
            data.levBronzeArmor = JALRIFEN.upgradeLevels[(int)eeJALRIFEN.BronzeArmor];
            data.levCatAmulet = JALRIFEN.upgradeLevels[(int)eeJALRIFEN.CatAmulet];
            data.levLargeBackpack = JALRIFEN.upgradeLevels[(int)eeJALRIFEN.LargeBackpack];
            data.levRadiantAmulet = JALRIFEN.upgradeLevels[(int)eeJALRIFEN.RadiantAmulet];


            // Row-major flattening: KA = row * 3 + column, the inverse of the mapping in
            // DoLoadGame.
            data.KA00 = LMBeta.portalKeysAlive[0,0];
            data.KA01 = LMBeta.portalKeysAlive[0,1];
            data.KA02 = LMBeta.portalKeysAlive[0,2];
            data.KA03 = LMBeta.portalKeysAlive[1,0];
            data.KA04 = LMBeta.portalKeysAlive[1,1];
            data.KA05 = LMBeta.portalKeysAlive[1,2];
            data.KA06 = LMBeta.portalKeysAlive[2,0];
            data.KA07 = LMBeta.portalKeysAlive[2,1];
            data.KA08 = LMBeta.portalKeysAlive[2,2];
            data.KA09 = LMBeta.portalKeysAlive[3,0];
            data.KA10 = LMBeta.portalKeysAlive[3,1];
            data.KA11 = LMBeta.portalKeysAlive[3,2];
            data.KA12 = LMBeta.portalKeysAlive[4,0];
            data.KA13 = LMBeta.portalKeysAlive[4,1];
            data.KA14 = LMBeta.portalKeysAlive[4,2];
            data.KA15 = LMBeta.portalKeysAlive[5,0];
            data.KA16 = LMBeta.portalKeysAlive[5,1];
            data.KA17 = LMBeta.portalKeysAlive[5,2];
            data.KA18 = LMBeta.portalKeysAlive[6,0];
            data.KA19 = LMBeta.portalKeysAlive[6,1];
            data.KA20 = LMBeta.portalKeysAlive[6,2];
            data.KA21 = LMBeta.portalKeysAlive[7,0];
            data.KA22 = LMBeta.portalKeysAlive[7,1];
            data.KA23 = LMBeta.portalKeysAlive[7,2];
            data.KA24 = LMBeta.portalKeysAlive[8,0];
            data.KA25 = LMBeta.portalKeysAlive[8,1];
            data.KA26 = LMBeta.portalKeysAlive[8,2];
            data.KA27 = LMBeta.portalKeysAlive[9,0];
            data.KA28 = LMBeta.portalKeysAlive[9,1];
            data.KA29 = LMBeta.portalKeysAlive[9,2];

            data.currentlyEquipedGun = gunManager.equippedGun;

            // bane capacity fireRate power
            data.baneCap = gunManager.ownedGuns[0].sGunCapacityLvl;
            data.baneFireRate = gunManager.ownedGuns[0].sGunFireRateLvl;
            data.banePow = gunManager.ownedGuns[0].sGunPowLvl;

            // hellfire capacity fireRate power
            data.hellCap = gunManager.ownedGuns[1].sGunCapacityLvl;
            data.hellFireRate = gunManager.ownedGuns[1].sGunFireRateLvl;
            data.hellPow = gunManager.ownedGuns[1].sGunPowLvl;

            if (data.spellFoc < 1) data.spellFoc = 1;
            if (data.spellBurn < 1) data.spellBurn = 1;
            if (data.spellSta < 1) data.spellSta = 1;
            if (data.spellVamp < 1) data.spellVamp = 1;


            // Spell savage stasis vampire wounding
            data.spellFoc = gunManager.ownedGuns[0].sSavageAmmoLvl;
            data.spellSta = gunManager.ownedGuns[0].sStasisAmmoLvl;
            data.spellVamp = gunManager.ownedGuns[0].sVampAmmoLvl;
            data.spellBurn = gunManager.ownedGuns[0].sWoundingAmmoLvl;

            data.spellFoc = gunManager.ownedGuns[1].sSavageAmmoLvl;
            data.spellSta = gunManager.ownedGuns[1].sStasisAmmoLvl;
            data.spellVamp = gunManager.ownedGuns[1].sVampAmmoLvl;
            data.spellBurn = gunManager.ownedGuns[1].sWoundingAmmoLvl;

            runeManager.UpdateRuneDisplay();

            data.numGemsByType00 = runeManager.numRunesByType[0];
            data.numGemsByType01 = runeManager.numRunesByType[1];
            data.numGemsByType02 = runeManager.numRunesByType[2];
            data.numGemsByType03 = runeManager.numRunesByType[3];
            data.numGemsByType04 = runeManager.numRunesByType[4];
            data.numGemsByType05 = runeManager.numRunesByType[5];
            data.numGemsByType06 = runeManager.numRunesByType[6];
            data.numGemsByType07 = runeManager.numRunesByType[7];
            data.numGemsByType08 = runeManager.numRunesByType[8];
            data.numGemsByType09 = runeManager.numRunesByType[9];
            data.numGemsByType10 = runeManager.numRunesByType[10];
            data.numGemsByType11 = runeManager.numRunesByType[11];
            data.numGemsByType12 = runeManager.numRunesByType[12];
            data.numGemsByType13 = runeManager.numRunesByType[13];
            data.numGemsByType14 = runeManager.numRunesByType[14];
            data.numGemsByType15 = runeManager.numRunesByType[15];
            data.numGemsByType16 = runeManager.numRunesByType[16];
            data.numGemsByType17 = runeManager.numRunesByType[17];
            data.numGemsByType18 = runeManager.numRunesByType[18];
            data.numGemsByType19 = runeManager.numRunesByType[19];

            data.currentEquipedRune0 = runeManager.equippedRunes[0];
            data.currentEquipedRune1 = runeManager.equippedRunes[1];
            data.currentEquipedRune2 = runeManager.equippedRunes[2];
            data.currentEquipedRune3 = runeManager.equippedRunes[3];
            




          // Blocks the calling thread until the container is open, so the save is synchronous.
          IAsyncResult conResult =
                device.BeginOpenContainer("GhostMine", null, null);

            // wait for the WaitHandle to become signaled
            conResult.AsyncWaitHandle.WaitOne();

            StorageContainer container = device.EndOpenContainer(conResult);

            // close the wait handle
            conResult.AsyncWaitHandle.Close();


            string filename = "savegame.sav";

            // Any old file is removed first, so CreateFile starts from an empty file and no
            // leftover bytes from a longer earlier save remain.
            if (container.FileExists(filename))
                container.DeleteFile(filename);

            // The stream is closed before the container is disposed, also when writing fails.
            using (container)
            using (Stream stream = container.CreateFile(filename))
            {
                // XmlSerializer writes every public field of the struct by name, and DoLoadGame
                // matches fields by the same names.
                XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));

                serializer.Serialize(stream, data);
            }

                // Clearing both flags stops GetDevice from repeating the operation on its next
                // call.
                GameManager.saveGameNow = false;
                GameManager.loadGameNow = false;
        }

        /// <summary>
        /// Reads savegame.sav back into the game managers; if the file does not exist, it writes
        /// the current state as the first save instead.
        /// </summary>
        private void DoLoadGame(StorageDevice device)
        {
            // if the file doesn't exist then save once

            // Open a storage container.
            IAsyncResult result =
                device.BeginOpenContainer("GhostMine", null, null);

            // Wait for the WaitHandle to become signaled.
            result.AsyncWaitHandle.WaitOne();

            StorageContainer container = device.EndOpenContainer(result);

            // Close the wait handle.
            result.AsyncWaitHandle.Close();


            string filename = "savegame.sav";

            // The container is disposed before DoSaveGame, because that method opens the same
            // container again on its own.
            if (container.FileExists(filename) == false)
            {
                container.Dispose();
                DoSaveGame(device);
                GameManager.saveGameNow = false;
                GameManager.loadGameNow = false;
            }
            else
            {
                Stream stream = container.OpenFile(filename, FileMode.Open);

                XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));

                // Fields absent from the file keep their defaults of 0 or false. A damaged file
                // throws here, after the stream and the container are closed.
                SaveGameData data;
                try { data = (SaveGameData)serializer.Deserialize(stream); }
                catch { stream.Close(); container.Dispose(); throw; }


// LOAD THE GAME VARS


                GameManager.playerSouls = data.playerSouls;
                // Restores in the same order the values were saved, starting with the GameManager
                // and level state.
                LMBeta.currentLevel = data.currentLevel;
                GameManager.showOpening = data.openingHasBeenShown;
                GameManager.saveFromSoulBeacon = data.atTheSoulBecon;


                JALRIFEN.upgradeLevels[(int)eeJALRIFEN.KneePads] = data.levKneePads;
                JALRIFEN.upgradeLevels[(int)eeJALRIFEN.BronzeArmor] = data.levBronzeArmor;
                JALRIFEN.upgradeLevels[(int)eeJALRIFEN.CatAmulet] = data.levCatAmulet;
                JALRIFEN.upgradeLevels[(int)eeJALRIFEN.LargeBackpack] = data.levLargeBackpack;
                JALRIFEN.upgradeLevels[(int)eeJALRIFEN.RadiantAmulet] = data.levRadiantAmulet;

// Unflattens KA n into [n / 3, n % 3]; for example, KA11 goes to [3,2].
LMBeta.portalKeysAlive[0, 0] = data.KA00;
LMBeta.portalKeysAlive[0, 1] = data.KA01;
LMBeta.portalKeysAlive[0, 2] = data.KA02;
LMBeta.portalKeysAlive[1, 0] = data.KA03;
LMBeta.portalKeysAlive[1, 1] = data.KA04;
LMBeta.portalKeysAlive[1, 2] = data.KA05;
LMBeta.portalKeysAlive[2, 0] = data.KA06;
LMBeta.portalKeysAlive[2, 1] = data.KA07;
LMBeta.portalKeysAlive[2, 2] = data.KA08;
LMBeta.portalKeysAlive[3, 0] = data.KA09;
LMBeta.portalKeysAlive[3, 1] = data.KA10;
LMBeta.portalKeysAlive[3, 2] = data.KA11;
LMBeta.portalKeysAlive[4, 0] = data.KA12;
LMBeta.portalKeysAlive[4, 1] = data.KA13;
LMBeta.portalKeysAlive[4, 2] = data.KA14;
LMBeta.portalKeysAlive[5, 0] = data.KA15;
LMBeta.portalKeysAlive[5, 1] = data.KA16;
LMBeta.portalKeysAlive[5, 2] = data.KA17;
LMBeta.portalKeysAlive[6, 0] = data.KA18;
LMBeta.portalKeysAlive[6, 1] = data.KA19;
LMBeta.portalKeysAlive[6, 2] = data.KA20;
LMBeta.portalKeysAlive[7, 0] = data.KA21;
LMBeta.portalKeysAlive[7, 1] = data.KA22;
LMBeta.portalKeysAlive[7, 2] = data.KA23;
LMBeta.portalKeysAlive[8, 0] = data.KA24;
LMBeta.portalKeysAlive[8, 1] = data.KA25;
LMBeta.portalKeysAlive[8, 2] = data.KA26;
LMBeta.portalKeysAlive[9, 0] = data.KA27;
LMBeta.portalKeysAlive[9, 1] = data.KA28;
LMBeta.portalKeysAlive[9, 2] = data.KA29;

                gunManager.equippedGun = data.currentlyEquipedGun;

                gunManager.ownedGuns[0].sGunCapacityLvl = data.baneCap;
                gunManager.ownedGuns[0].sGunFireRateLvl = data.baneFireRate;
                gunManager.ownedGuns[0].sGunPowLvl = data.banePow;

                // Stats are recalculated only after all three levels for this gun are set, so the
                // update sees the loaded values.
                gunManager.ownedGuns[0].UpdateGunStatsBane();

                gunManager.ownedGuns[1].sGunCapacityLvl = data.hellCap;
                gunManager.ownedGuns[1].sGunFireRateLvl = data.hellFireRate;
                gunManager.ownedGuns[1].sGunPowLvl = data.hellPow;

                gunManager.ownedGuns[1].UpdateGunStatsHellfire();

// Spell savage stasis vampire wounding
                gunManager.ownedGuns[0].sSavageAmmoLvl = data.spellFoc;
                gunManager.ownedGuns[0].sStasisAmmoLvl = data.spellSta;
                gunManager.ownedGuns[0].sVampAmmoLvl = data.spellVamp;
                gunManager.ownedGuns[0].sWoundingAmmoLvl = data.spellBurn;

                // Both guns receive the same stored spell levels.
                gunManager.ownedGuns[1].sSavageAmmoLvl = data.spellFoc;
                gunManager.ownedGuns[1].sStasisAmmoLvl = data.spellSta;
                gunManager.ownedGuns[1].sVampAmmoLvl = data.spellVamp;
                gunManager.ownedGuns[1].sWoundingAmmoLvl = data.spellBurn;

                // The stored gun index selects which owned gun reloads; an index outside ownedGuns
                // would throw here.
                gunManager.ownedGuns[gunManager.equippedGun].reloadNow = true;




                // Counts are restored before any rune is equipped, so EquipRuneFromLoad runs with
                // the loaded inventory.
                runeManager.numRunesByType[0] = data.numGemsByType00;
                runeManager.numRunesByType[1] = data.numGemsByType01;
                runeManager.numRunesByType[2] = data.numGemsByType02;
                runeManager.numRunesByType[3] = data.numGemsByType03;
                runeManager.numRunesByType[4] = data.numGemsByType04;
                runeManager.numRunesByType[5] = data.numGemsByType05;
                runeManager.numRunesByType[6] = data.numGemsByType06;
                runeManager.numRunesByType[7] = data.numGemsByType07;
                runeManager.numRunesByType[8] = data.numGemsByType08;
                runeManager.numRunesByType[9] = data.numGemsByType09;
                runeManager.numRunesByType[10] = data.numGemsByType10;
                runeManager.numRunesByType[11] = data.numGemsByType11;
                runeManager.numRunesByType[12] = data.numGemsByType12;
                runeManager.numRunesByType[13] = data.numGemsByType13;
                runeManager.numRunesByType[14] = data.numGemsByType14;
                runeManager.numRunesByType[15] = data.numGemsByType15;
                runeManager.numRunesByType[16] = data.numGemsByType16;
                runeManager.numRunesByType[17] = data.numGemsByType17;
                runeManager.numRunesByType[18] = data.numGemsByType18;
                runeManager.numRunesByType[19] = data.numGemsByType19;

                runeManager.UpdateRuneDisplay();

                // Each call restores one of slots 0 to 3 from its stored rune value.
                runeManager.EquipRuneFromLoad(0, data.currentEquipedRune0, true);
                runeManager.EquipRuneFromLoad(1, data.currentEquipedRune1, true);
                runeManager.EquipRuneFromLoad(2, data.currentEquipedRune2, true);
                runeManager.EquipRuneFromLoad(3, data.currentEquipedRune3, true);

                runeManager.UpdateRuneDisplay();

                // On this path the stream and container are closed after all values are applied;
                // the catch above handles a failed read.
                stream.Close();
                container.Dispose();

                GameManager.saveGameNow = false;
                GameManager.loadGameNow = false;
            }
        }


        /// <summary>
        /// Makes sure an empty savegame.sav exists in the "GhostMine" container, leaving an
        /// existing one untouched.
        /// </summary>
        private static void DoCreate(StorageDevice device)
        {
            IAsyncResult result =
                device.BeginOpenContainer("GhostMine", null, null);

            // wait for the WaitHandle to become signaled
            result.AsyncWaitHandle.WaitOne();

            StorageContainer container = device.EndOpenContainer(result);

            // close the wait handle
            result.AsyncWaitHandle.Close();


            string filename = "savegame.sav";

            if (!container.FileExists(filename))
            {
                Stream stream = container.CreateFile(filename);
                stream.Close();
            }

            container.Dispose();
        }

        /// <summary>
        /// Opens demobinary.sav in the "PixelSamurai" container and closes it right away without
        /// reading.
        /// </summary>
        private static void DoOpen(StorageDevice device)
        {
            IAsyncResult result =
                device.BeginOpenContainer("PixelSamurai", null, null);

            // wait for the WaitHandle to become signaled
            result.AsyncWaitHandle.WaitOne();

            StorageContainer container = device.EndOpenContainer(result);

            // close the wait handle
            result.AsyncWaitHandle.Close();


            string filename = "demobinary.sav";
            Stream stream = container.OpenFile(filename, FileMode.Open);

            stream.Close();
            container.Dispose();
        }

        /// <summary>
        /// Only when the source exists and the target does not, it opens both and closes them at
        /// once; nothing is read or written, so the new file is empty.
        /// </summary>
        private static void DoCopy(StorageDevice device)
        {
            IAsyncResult result =
                device.BeginOpenContainer("PixelSamurai", null, null);

            // wait for the WaitHandle to become signaled
            result.AsyncWaitHandle.WaitOne();

            StorageContainer container = device.EndOpenContainer(result);

            // close the wait handle
            result.AsyncWaitHandle.Close();


            string searchPattern = "demobinary.sav";
            string fileName = "copybinary.sav";

            if (container.FileExists(searchPattern) && !container.FileExists(fileName))
            {
                Stream stream = container.OpenFile(searchPattern, FileMode.Open);
                Stream outStream = container.CreateFile(fileName);

                stream.Close();
                outStream.Close();
            }

            container.Dispose();
        }

        /// <summary>
        /// Creates renamebinary.sav and deletes demobinary.sav, only when the first is absent and
        /// the second is present.
        /// </summary>
        private static void DoRename(StorageDevice device)
        {
            IAsyncResult result =
                device.BeginOpenContainer("PixelSamurai", null, null);

            // wait for the WaitHandle to become signaled
            result.AsyncWaitHandle.WaitOne();

            StorageContainer container = device.EndOpenContainer(result);

            // close the wait handle
            result.AsyncWaitHandle.Close();


            string baseName = "demobinary.sav";
            string targetName = "renamebinary.sav";

            if (container.FileExists(baseName) && !container.FileExists(targetName))
            {
                Stream stream = container.OpenFile(baseName, FileMode.Open);
                Stream outStream = container.CreateFile(targetName);

                stream.Close();
                outStream.Close();
                container.DeleteFile(baseName);
            }

            container.Dispose();
        }

        /// <summary>
        /// Writes each file name in the "PixelSamurai" container to the console.
        /// </summary>
        private static void DoEnumerate(StorageDevice device)
        {
            IAsyncResult result =
                device.BeginOpenContainer("PixelSamurai", null, null);

            // wait for the WaitHandle to become signaled
            result.AsyncWaitHandle.WaitOne();

            StorageContainer container = device.EndOpenContainer(result);

            // close the wait handle
            result.AsyncWaitHandle.Close();


            string[] files = container.GetFileNames();

            foreach (string file in files)
                Console.WriteLine(file);

            container.Dispose();
        }

        /// <summary>
        /// Removes demobinary.sav from the "PixelSamurai" container if it is there, and does
        /// nothing otherwise.
        /// </summary>
        private static void DoDelete(StorageDevice device)
        {
            IAsyncResult result =
                device.BeginOpenContainer("PixelSamurai", null, null);

            // wait for the WaitHandle to become signaled
            result.AsyncWaitHandle.WaitOne();

            StorageContainer container = device.EndOpenContainer(result);

            // close the wait handle
            result.AsyncWaitHandle.Close();


            string searchPattern = "demobinary.sav";

            if (container.FileExists(searchPattern))
            {
                container.DeleteFile(searchPattern);
            }

            container.Dispose();
        }

        /// <summary>
        /// Prints the length of the title file ship.dds; a FileNotFoundException is swallowed, so a
        /// missing file prints nothing.
        /// </summary>
        private static void DoOpenFile()
        {
            try
            {
                Stream regularStream = TitleContainer.OpenStream("ship.dds");
                StreamReader streamReader = new StreamReader(regularStream);

                Console.WriteLine("File Size: " + regularStream.Length);

                regularStream.Close();
            }
            catch (FileNotFoundException)
            {
            }
        }

        /// <summary>
        /// Built once per type: four consecutive 16-byte Vector4 elements at offsets 0, 16, 32 and
        /// 48 make 64 bytes per vertex, told apart by usage indices 0 to 3.
        /// </summary>
        static CustomAvatarAnimationSampleGame()
        {
            instanceVertexDeclaration = new VertexDeclaration(new VertexElement[]
            {
                new VertexElement(00, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 0),
                new VertexElement(16, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 1),
                new VertexElement(32, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 2),
                new VertexElement(48, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 3)
            });
        }
    }
}
