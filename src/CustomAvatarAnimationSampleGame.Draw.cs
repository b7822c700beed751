/*
 * Renders one frame for every game state and, in the Begin state, also builds the level. For the
 * build, it loads one level texture into IMM by LMBeta.currentLevel, then scans the texLevels
 * pixels in rows of 100 to place the grid, player start, soul beacon, portal keys and enemy
 * groups, and switches the state to Game so the build runs once. In Game frames it rebuilds the
 * five instanced block layers from IMM.colorArray whenever IMM.drawOnce or IMM.reCalcLevel is set,
 * then draws the avatar, blocks, enemies, pickups and HUD. Menus, level select, title,
 * instructions and the pause and death screens are drawn as sprites in one SpriteBatch opened
 * after base.Draw and closed at the end. Several screens read input flags and change GameManager,
 * LevelManager and menuManager state from inside Draw, so the order of these blocks matters within
 * a frame.
 */
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using PhysicsTest;


namespace TheNeverEndingGame
{
    public partial class CustomAvatarAnimationSampleGame : Game
    {
        /// <summary>
        /// Runs once per frame in a fixed order: the damage fade, bloom setup and clear come first,
        /// then the state-specific 3D pass, then base.Draw, then a single sprite batch for all 2D
        /// overlays, which therefore sit on top of everything drawn before it.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            bool doDraw = false;

            // The damage flash fades by ouchTranFade each frame and is clamped at 0. ouchTranBase
            // ends up 0 on every path, so tranFinal equals ouchMod. Example: ouchMod 0.5 with
            // ouchTranFade 0.1 becomes 0.4, giving a red overlay 40% of the way from transparent.
            GameManager.ouchMod -= ouchTranFade;
            ouchTranBase = 0;

            if (GameManager.ouchMod <= 0)
                GameManager.ouchMod = 0;
            if (GameManager.playerLife <= 30)
                ouchTranBase = 0;
            tranFinal = ouchTranBase + GameManager.ouchMod;




            ouchColor = Color.Lerp(Color.Transparent, Color.Red, tranFinal);


            // The bloom begin step comes before the sampler setup, the clear and any scene drawing
            // of this frame.
            bloom.BeginDraw();

            // Linear wrap sampling makes texture coordinates outside 0..1 tile rather than clamp.
            graphics.GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;

            graphics.GraphicsDevice.Clear(clearColor);


            // Level build. It is entered only once per load, because the state is switched to Game
            // inside the block.
            if (GameManager.currentGameState == GameManager.GameState.Begin)
            {
                if (!GameManager.playerDead)
                {

                    // Level indices 0 to 9 map to textures L_01C to L_10C. For any other index,
                    // IMM.InitilizeLayers is not called.
                    if (LMBeta.currentLevel == 0)
                        IMM.InitilizeLayers(Content.Load<Texture2D>("levels/L_01C"));
                    if (LMBeta.currentLevel == 1)
                        IMM.InitilizeLayers(Content.Load<Texture2D>("levels/L_02C"));
                    if (LMBeta.currentLevel == 2)
                        IMM.InitilizeLayers(Content.Load<Texture2D>("levels/L_03C"));
                    if (LMBeta.currentLevel == 3)
                        IMM.InitilizeLayers(Content.Load<Texture2D>("levels/L_04C"));
                    if (LMBeta.currentLevel == 4)
                        IMM.InitilizeLayers(Content.Load<Texture2D>("levels/L_05C"));
                    if (LMBeta.currentLevel == 5)
                        IMM.InitilizeLayers(Content.Load<Texture2D>("levels/L_06C"));
                    if (LMBeta.currentLevel == 6)
                        IMM.InitilizeLayers(Content.Load<Texture2D>("levels/L_07C"));
                    if (LMBeta.currentLevel == 7)
                        IMM.InitilizeLayers(Content.Load<Texture2D>("levels/L_08C"));
                    if (LMBeta.currentLevel == 8)
                        IMM.InitilizeLayers(Content.Load<Texture2D>("levels/L_09C"));
                    if (LMBeta.currentLevel == 9)
                        IMM.InitilizeLayers(Content.Load<Texture2D>("levels/L_10C"));



                    levelGrid.levelMatCol = new Matrix[GameManager.maxLevelSize];

                    colorArray = new Color[GameManager.maxLevelSize];
                    // The loop below writes into this new grid's lGrid and levelMatCol, which must
                    // already hold maxLevelSize entries, 100 columns and enough rows.
                    levelGrid = new LevelGrid();
                    GameManager.timeSinceLvlStart = 0;
                    GameManager.playerDead = false;
                    menuManager.currentSubMenu = -1;
                    doDraw = false;
                    int x = 0;
                    int y = 0;
                    int tempi = 0;

                    levelGrid.maxZ = 0;
                    levelGrid.maxX = 0;
                    rotate = 0;
                    // colorArray receives the raw pixels of texLevels for this level, while block
                    // height comes from IMM.colorArray. Both are indexed by the same pixel number,
                    // tempi.
                    texLevels[LMBeta.currentLevel].GetData<Color>(colorArray);
                    // Portal keys are numbered from 0 again on each load.
                    LMBeta.currentKey = 0;

                    // Pixels are walked row by row: x counts columns 0..99 and y counts rows. Each
                    // cell's matrix translates by (x*2, height*2, y*2) and then scales by 2, so
                    // world positions are four units apart. For example, pixel 205 is x=5, y=2
                    // and, if non-black in IMM, lands at (20, 8, 8).
                    while (tempi < GameManager.maxLevelSize)
                    {
                        levelGrid.lGrid[x, y, 0] = tempi;
                        float levHeight = 0;
                        // Any non-black pixel in the IMM layer texture raises that cell to height
                        // 2.
                        if (IMM.colorArray[tempi].R > 0 || IMM.colorArray[tempi].G > 0 || IMM.colorArray[tempi].B > 0)
                            levHeight = 2;


                        levelGrid.levelMatCol[tempi] = Matrix.Identity *
                            Matrix.CreateTranslation(new Vector3(x * 2, levHeight * 2, y * 2))
                            * Matrix.CreateScale(2);

                        // Green 255 marks the player start, which is used only when not respawning
                        // from a soul beacon. The test looks at G alone and ignores R and B.
                        if (colorArray[tempi].G == 255&&!GameManager.saveFromSoulBeacon)
                        {
                            ship.startingOffset = new Vector3(x * 4, ship.playerHeight, y * 4);
                        }
                        // The soul beacon pixel (G 200, B 200) always sets the beacon position,
                        // 1.9 units past the cell's z. When saveFromSoulBeacon is set, it is also
                        // the player start in place of the green marker.
                        if (colorArray[tempi].G == 200 && colorArray[tempi].B == 200)
                        {
                            GameManager.soulBeconOffSet = new Vector3(x * 4, 3, y * 4 + 1.9f);
                            if (GameManager.saveFromSoulBeacon)
                            {
                                ship.startingOffset = new Vector3(x * 4, ship.playerHeight, y * 4);
                            }
                        }
                        // Each G 150, B 100 pixel stores the next portal key position in scan
                        // order, so portalKeyOffsets must be long enough for every key pixel in
                        // the texture.
                        if (colorArray[tempi].G == 150 && colorArray[tempi].B == 100)
                        {
                            LMBeta.portalKeyOffsets[LMBeta.currentKey] = new Vector3(x * 4, 1, y * 4);
                            LMBeta.currentKey++;
                        }


                        // x wraps after 99, so each row is treated as 100 pixels wide whatever the
                        // texture's own width.
                        x++;
                        if (x > 99)
                        {
                            x = 0;
                            y++;
                        }

                        tempi++;

                        // maxX and maxZ are taken after stepping, so maxX tops out at 99 and maxZ
                        // ends one past the last full row. With maxLevelSize 10000, the final
                        // pixel wraps y to 100.
                        if (levelGrid.maxX <= x)
                        {
                            levelGrid.maxX = x;
                        }

                        if (levelGrid.maxZ <= y)
                        {
                            levelGrid.maxZ = y;
                        }
                    }
                    int index = 0;
                    foreach (bool isWall in instanceTransformsISWALL)
                    {
                        index++;
                    }

                    // Switching to Game here is what stops the build from running again on the
                    // next frame.
                    GameManager.currentGameState = GameManager.GameState.Game;

                    doDraw = false;

                    int groupTemp = 0;
                    int gruops = 0;


                    // Enemy placement: every enemy matrix in group g is moved to the g-th pixel,
                    // counting from 0, whose blue channel is 255, keeping its own Y, so group 2
                    // sits on the third such pixel. The full pixel scan repeats for each enemy and
                    // also fills that enemy's own level grid the same way as the player's.
                    foreach (EnemyGroupN agN in enemyManager.enemyGroups)
                    {
                        int MatTemp = 0;
                        foreach (Matrix i in enemyManager.enemyGroups[groupTemp].matEnemes)
                        {
                            x = 0;
                            y = 0;
                            tempi = 0;

                            enemyManager.enemyGroups[groupTemp].levelGrids[MatTemp].maxZ = 0;
                            enemyManager.enemyGroups[groupTemp].levelGrids[MatTemp].maxX = 0;
                            rotate = 0;
                            texLevels[LMBeta.currentLevel].GetData<Color>(colorArray);
                            int dummieCount = 0;

                            while (tempi < GameManager.maxLevelSize)
                            {
                                enemyManager.enemyGroups[groupTemp].levelGrids[MatTemp].lGrid[x, y, 0] = tempi;
                                int levHeight = colorArray[tempi].R / 50;


                                // The test runs before dummieCount is bumped, so the match is the
                                // blue-255 pixel with exactly groupTemp such pixels before it.
                                if (dummieCount == groupTemp && colorArray[tempi].B == 255)
                                {
                                    enemyManager.enemyGroups[groupTemp].matEnemes[MatTemp].Translation = new Vector3(x * 4, enemyManager.enemyGroups[groupTemp].matEnemes[MatTemp].Translation.Y, y * 4);
                                }

                                if (colorArray[tempi].B == 255)
                                    dummieCount++;
                                x++;
                                if (x > 99)
                                {
                                    x = 0;
                                    y++;
                                }

                                tempi++;

                                if (enemyManager.enemyGroups[groupTemp].levelGrids[MatTemp].maxX <= x)
                                {
                                    enemyManager.enemyGroups[groupTemp].levelGrids[MatTemp].maxX = x;
                                }

                                if (enemyManager.enemyGroups[groupTemp].levelGrids[MatTemp].maxZ <= y)
                                {
                                    enemyManager.enemyGroups[groupTemp].levelGrids[MatTemp].maxZ = y;
                                }
                            }
                            index = 0;
                            foreach (bool isWall in instanceTransformsISWALL)
                            {
                                index++;
                            }

                            GameManager.currentGameState = GameManager.GameState.Game;

                            MatTemp++;
                        }
                        groupTemp++;
                    }

                    // drawOnce makes the Game branch rebuild the instanced layers and spawn
                    // treasure on its next unpaused frame.
                    IMM.drawOnce = true;

                    
                    System.GC.Collect();
                    // Resetting runOnceMesh lets the Game branch move the wall instances out of
                    // view again for the new level.
                    runOnceMesh = 0;
                }
            }

            // Menu-like states share an animated background model whose position and tint are
            // driven by sines of rotate, which grows by 0.0005 per frame here.
            if (GameManager.currentGameState == GameManager.GameState.TitleScreen || GameManager.currentGameState == GameManager.GameState.Init || GameManager.currentGameState == (int)eeGameStates.LevelSelect || GameManager.currentGameState == GameManager.GameState.Instructions)
            {
                rotate += 0.0005f;
                
                graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
                DrawNormMenu(normModel, new Vector3(-200 * (float)Math.Sin(rotate * 10f), -200 * (float)Math.Sin(rotate * 20f), -200 * (float)Math.Sin(rotate * 15f)), 20f,
                           new Vector4((float)Math.Sin(rotate * 10f + 1) / 2, -(float)Math.Sin(rotate * 10f) / 2, (float)Math.Sin(rotate * 10f) / 2, 1), true);
            }


            if (GameManager.currentGameState == GameManager.GameState.Game)
            {
                graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;



                graphics.GraphicsDevice.PresentationParameters.DepthStencilFormat = DepthFormat.Depth24Stencil8;
                
                // The camera is set before treasure, pick and bullets are drawn, so they use this
                // frame's view.
                PS_SetCamera();
                DrawTreasureANDPick();
                DrawBullets();

                // After IMM reports a removed block, one particle is emitted at its spot each
                // frame until showPartC passes showPartL. With showPartL 10 that is 11 frames,
                // after which the flag and counter reset for the next removal.
                if (IMM.wasRemoved)
                {
                    ps_RedBig.AddParticle(IMM.removedTrans, Vector3.Zero);

                    IMM.showPartC++;

                    if (IMM.showPartC > IMM.showPartL)
                    {
                        IMM.wasRemoved = false;
                        IMM.showPartC = 0;
                    }
                }


                graphics.GraphicsDevice.BlendState = BlendState.Opaque;
                graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;

                // The first gun model is attached to the avatar's gun hand with a small local
                // offset before the avatar itself is drawn.
                DrawOnAvatarN(gunModels[0], .2f, GunStatic.GUNHAND, Matrix.CreateTranslation(new Vector3(0f, -0.025f, -0.1f)));
                DrawAvatar();


                // On the first Game frame after a load, every instanceTransforms entry is parked
                // at (-100000, 0, -100000), far from the level. runOnceMesh then blocks repeats
                // until the next load resets it to 0.
                if (runOnceMesh < 1)
                {
                    int wallCount = 0;
                    foreach (Matrix i in instanceTransforms)
                    {
                        instanceTransforms[wallCount].Translation = new Vector3(-100000, 0, -100000);
                        wallCount++;
                    }

                    runOnceMesh++;
                }


                graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;

                if (avatarRenderer != null)
                {

                    List<Matrix> temp = new List<Matrix>();
                    for (var i = 0; i < AvatarRenderer.BoneCount; i += 1)
                    {
                        temp.Add(avatarBones[i]);
                    }
                    avatarRenderer.Projection = projection;
                    avatarRenderer.LightColor = new Vector3(0.75f, 0.75f, 1f);
                    avatarRenderer.AmbientLightColor = new Vector3(0.75f, 0.75f, 1f);

                    // When levelGrid.colCenter is set, the ambient colour comes from
                    // avatarColorMod instead of the fixed bluish white.
                    if (levelGrid.colCenter)
                        avatarRenderer.AmbientLightColor = avatarColorMod;
                }
                // Layer rebuild, skipped while paused or while a menu is open. drawOnce and
                // reCalcLevel stay set in that case, so the rebuild happens on the first frame
                // that play resumes.
                if (!GameManager.isPaused && !GameManager.menuVisible)
                {
                    int i = 0;
                    moveZ = 0;
                    moveX = 0;
                    rotate += 0.001f;

                    int tempi = 0;

                    bool doLayer0 = false;
                    bool doLayer1 = false;
                    bool doLayer2 = false;

                    bool doLayer3 = false;
                    bool doLayer4 = false;


                    int index0 = 0;
                    int index1 = 0;
                    int index2 = 0;
                    int index3 = 0;
                    int index4 = 0;
                    // treasureCount is cleared on every unpaused frame, whether or not the rebuild
                    // below runs.
                    IMM.treasureCount = 0;
                    // Walks every pixel of IMM.colorArray and chooses layers by channel value: R
                    // 100 is layer 0, G 100 layer 1, B 100 layer 2, R 255 layer 3 and G 255 layer
                    // 4, and one pixel can join several. Each layer keeps its own index, so its
                    // array holds only its own cells, packed in scan order.
                    while ((tempi < GameManager.maxLevelSize && IMM.drawOnce == true) || (tempi < GameManager.maxLevelSize && IMM.reCalcLevel == true))
                    {
                        doLayer0 = false;
                        doLayer1 = false;
                        doLayer2 = false;

                        doLayer3 = false;
                        doLayer4 = false;

                        modUD = 1;
                        float modY = 0;
                        float modLev = 02;



                        if (IMM.colorArray[tempi].R == 100)
                            doLayer0 = true;
                        if (IMM.colorArray[tempi].G == 100)
                            doLayer1 = true;
                        if (IMM.colorArray[tempi].B == 100)
                            doLayer2 = true;
                        if (IMM.colorArray[tempi].R == 255)
                            doLayer3 = true;
                        if (IMM.colorArray[tempi].G == 255)
                            doLayer4 = true;

                        if (doLayer0)
                        {
                            IMM.instancedLayer0[index0] = Matrix.Identity * Matrix.CreateTranslation(new Vector3(moveX, modLev, moveZ)) * Matrix.CreateScale(2); ;
                        }
                        if (doLayer1)
                        {
                            IMM.instancedLayer1[index1] = Matrix.Identity * Matrix.CreateTranslation(new Vector3(moveX, modLev, moveZ)) * Matrix.CreateScale(2);
                            // Treasure spawns only on the initial build, not on reCalcLevel
                            // rebuilds, and not in the last row (moveZ 198). It sits 2 units
                            // higher before the scale, which is 4 units in world space.
                            if (IMM.drawOnce && moveZ < 198)
                            {
                                treasure.SpawnTreasure(Matrix.Identity * Matrix.CreateTranslation(new Vector3(moveX, modLev + 2, moveZ)) * Matrix.CreateScale(2));
                            }
                        }
                        if (doLayer2)
                        {
                            IMM.instancedLayer2[index2] = Matrix.Identity * Matrix.CreateTranslation(new Vector3(moveX, modLev, moveZ)) * Matrix.CreateScale(2);
                        }
                        if (doLayer3)
                        {
                            IMM.instancedLayer3[index3] = Matrix.Identity * Matrix.CreateTranslation(new Vector3(moveX, modLev, moveZ)) * Matrix.CreateScale(2);
                        }
                        if (doLayer4)
                        {
                            IMM.instancedLayer4[index4] = Matrix.Identity * Matrix.CreateTranslation(new Vector3(moveX, modLev, moveZ)) * Matrix.CreateScale(2);
                        }

                        // moveX steps by 2 and wraps past 198, giving 100 cells per row. After the
                        // scale by 2, a cell lands at four times its column and row, as in the
                        // grid built at load. Pixel 101 becomes moveX 2, moveZ 2 and is drawn at
                        // (4, 4, 4).
                        moveX += 2;
                        if (moveX > 198)
                        {
                            moveX = 0;
                            moveZ += 2;
                        }
                        // Indices advance only after all writes, so each layer's next cell goes
                        // into the following slot.
                        if (doLayer0)
                            index0++;
                        if (doLayer1)
                            index1++;
                        if (doLayer2)
                            index2++;
                        if (doLayer3)
                            index3++;
                        if (doLayer4)
                            index4++;


                        tempi++;

                    }

                    // Clearing both flags makes the rebuild a one-frame event until IMM or a new
                    // load sets one again.
                    IMM.drawOnce = false;
                    IMM.reCalcLevel = false;
                }



                doDraw = false;

                Vector3 Offset = new Vector3(-.35f, -.4f, -.4f);

                // The five instanced draws share bones, camera and vertex buffer. Layer 2 is
                // shifted a further 0.075 on every axis from the common offset.
                DrawModelHardwareInstancing(instancedModel[0], instancedModelBones, IMM.instancedLayer0, camera.View, camera.Projection, instanceVertexBuffer, Offset);
                DrawModelHardwareInstancing(instancedModel[1], instancedModelBones, IMM.instancedLayer1, camera.View, camera.Projection, instanceVertexBuffer, Offset);
                DrawModelHardwareInstancing(instancedModel[2], instancedModelBones, IMM.instancedLayer2, camera.View, camera.Projection, instanceVertexBuffer, Offset - new Vector3(.075f, .075f, .075f));
                DrawModelHardwareInstancing(instancedModel[3], instancedModelBones, IMM.instancedLayer3, camera.View, camera.Projection, instanceVertexBuffer, Offset);
                DrawModelHardwareInstancing(instancedModel[4], instancedModelBones, IMM.instancedLayer4, camera.View, camera.Projection, instanceVertexBuffer, Offset);


              


                Vector3 camOffset = Vector3.Zero;


                // Zoomed out, the plane follows the ship with a slow sine sway, between 2 and 6
                // units below it. Otherwise it is parked 400 units below the origin.
                if (GameManager.cameraZoomOut)
                    camOffset = ship.World.Translation + new Vector3((float)Math.Sin(rotate * 2) * 3, -4 + (float)Math.Sin(rotate * 1) * 2, (float)Math.Sin(rotate * 2) * 3);

                if (!GameManager.cameraZoomOut)
                {
                    camOffset = new Vector3(0, -400, 0);
                }

                DrawNormTop(modPlane, camOffset, 2f, new Vector4(0, 0, 0, 0), false);

                  graphics.GraphicsDevice.BlendState = BlendState.Opaque;

                int enemyCount = 0;
                    DrawEnemies();

                DrawLootANDSoulBeconANDKeys();

                DrawRunes();

                doDraw = true;

            }


            doDraw = true;

            // Health bar backing drawn in the 3D pass, before base.Draw. Its width is two pixels
            // per point of playerLifeMax, so 100 maximum life gives 200 pixels.
            if (!GameManager.isPaused && !GameManager.cameraZoomOut)
            {
                spriteBatch.Begin();
                spriteBatch.Draw((texUIRed), new Rectangle(128, 547, GameManager.playerLifeMax * 2, 20),
                    Color.Lerp(Color.White, Color.Transparent, 0.35f));
                spriteBatch.End();
            }

            base.Draw(gameTime);

            if (GameManager.currentGameState == GameManager.GameState.Game)
            {
                doDraw = true;

                // The crosshair is drawn one unit along the ship's forward vector, and only in the
                // normal view.
                if (!GameManager.cameraZoomOut)
                    DrawNormEGunsBulletPick(modCrossHair, ship.World.Translation + ship.World.Forward, .35f, GetPickMat(),
                        Matrix.Identity, 0, 0, 0, true,true, 0f);


                graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
                graphics.GraphicsDevice.BlendState = BlendState.Opaque;
            }

            // This batch stays open to the end of Draw. Every sprite and string below shares it
            // and is layered in call order.
            spriteBatch.Begin();

            if (GameManager.currentGameState == GameManager.GameState.Game)
            {

                // Drawing texDim twice gives a darker backdrop than a single pass.
                if (GameManager.menuVisible)
                {
                    spriteBatch.Draw((texDim), new Rectangle(0, 0, 1280, 720),
                       Color.Black);
                    spriteBatch.Draw((texDim), new Rectangle(0, 0, 1280, 720),
                       Color.Black);

                    DrawMenus();
                }


                if (GameManager.cameraZoomOut)
                {

                    spriteBatch.DrawString(spriteFountN, "Right Stick - Move Camera", new Vector2(703f, 613f), Color.Lerp(Color.Black, Color.Red, 0));
                    spriteBatch.DrawString(spriteFountN, "Right Stick - Move Camera", new Vector2(704f, 614f) + new Vector2(1, 1), Color.Lerp(Color.White, Color.White, 1));
                }







                if (!GameManager.isPaused && !GameManager.cameraZoomOut)
                {
                    // The plus amount shows while showCollectCurrent is below showCollectLimit.
                    // The counter advances on every unpaused frame, so the text disappears once it
                    // reaches the limit.
                    if (treasure.showCollectCurrent < treasure.showCollectLimit)
                        spriteBatch.DrawString(spriteFountN, "+" + treasure.showCollectAmt.ToString(), new Vector2(600f, 360f), Color.White);
                    
                    treasure.showCollectCurrent++;


                    float an = .35f;

                    // The saved notice counts frames the same way and shows until
                    // showGameSavedLimit is reached.
                    if (GameManager.showGameSavedCurrent < GameManager.showGameSavedLimit)
                    {
                        DrawMenu(menuManager.txtGameSave, 50, 0, 525, 400);
                        GameManager.showGameSavedCurrent++;
                    }

                    spriteBatch.Draw((texUIRed), new Rectangle(128, 547, GameManager.playerLifeMax * 2, 20),
                        Color.Lerp(Color.Black, Color.Transparent, 0.35f));
                    // The life fill uses the same 2 pixels per point over the backing: playerLife
                    // 45 of 100 fills 90 of 200 pixels.
                    spriteBatch.Draw((texUIRed), new Rectangle(128, 547, GameManager.playerLife * 2, 20),
                        Color.Lerp(Color.White, Color.Transparent, 0.6f));

                    int colorFill = -GunStatic.MANA_COST[gunManager.ownedGuns[gunManager.equippedGun].spellActiveID]*2 + GameManager.playerMana * 2;
                   
                    if (colorFill <0)
                        colorFill = 0;


                    

                    // HUD text is drawn as a dark copy plus a light copy offset by one pixel,
                    // which acts as a drop shadow.
                    spriteBatch.DrawString(spriteFountN, "Life: ", new Vector2(128f, 508.2f), Color.Lerp(Color.Black, Color.Transparent, an));
                                    spriteBatch.DrawString(spriteFountN, "Life: ", new Vector2(128f, 508.2f)+new Vector2(1,1), Color.Lerp(Color.White, Color.Transparent, an));



                    spriteBatch.DrawString(spriteFountN, "Resources: ", new Vector2(128f, 563.2f), Color.Lerp(Color.Black, Color.Transparent, an));
                    spriteBatch.DrawString(spriteFountN, "Resources: ", new Vector2(128f, 563.2f) + new Vector2(1, 1), Color.Lerp(Color.White, Color.Transparent, an));
                    // The format pads souls to at least seven digits with a group separator, so
                    // 1234 shows as 0,001,234 in a culture that uses commas.
                    spriteBatch.DrawString(spriteFountN, GameManager.playerSouls.ToString("000000,0"), new Vector2(128f, 593.2f), Color.Lerp(Color.Black, Color.Transparent, an));
                    spriteBatch.DrawString(spriteFountN, GameManager.playerSouls.ToString("000000,0"), new Vector2(128f, 593.2f) + new Vector2(1, 1), Color.Lerp(Color.White, Color.Transparent, an));
                    





                    int digitShow = 1;
                    if (gunManager.equippedGun == 1)
                        digitShow = 3;

                    string gpText = "";

                    if (gunManager.ownedGuns[gunManager.equippedGun].reloadNow)
                        gpText = "";


                    spriteBatch.DrawString(spriteFountN, gpText, new Vector2(128, 612f), Color.Lerp(Color.Black, Color.Transparent, an));
                    spriteBatch.DrawString(spriteFountN, gpText, new Vector2(128, 612f) + new Vector2(1, 1), Color.Lerp(Color.White, Color.Transparent, an));


                    if (gunManager.ownedGuns[gunManager.equippedGun].showMSGMana2Low)
                    {
                        spriteBatch.DrawString(spriteFountN, "MANA TOO LOW", new Vector2(473.6f, 576f), Color.Lerp(Color.Black, Color.Transparent, an));
                        spriteBatch.DrawString(spriteFountN, "MANA TOO LOW", new Vector2(473.6f, 576f) + new Vector2(1, 1), Color.Lerp(Color.White, Color.Red, 0));

                    }
                    // The warning shows whenever the equipped gun's clip holds 5 or fewer rounds.
                    if (gunManager.ownedGuns[gunManager.equippedGun].currentClip <= 5)
                    {
                        spriteBatch.DrawString(spriteFountN, "LOW AMMO", new Vector2(512f, 612f), Color.Lerp(Color.Black, Color.Transparent, an));
                        spriteBatch.DrawString(spriteFountN, "LOW AMMO", new Vector2(512f, 612f) + new Vector2(1, 1), Color.Lerp(Color.White, Color.Red, 0));

                    }


                    // Collection banners count frames while shown and hide once the count passes
                    // showItemCollectedLimit.
                    if (loot.showItemCollected)
                    {
                        loot.showItemCollectedCurrent++;

                        if (loot.lootTypeCollected == (int)eeLoots.Soul)
                        {
                            spriteBatch.DrawString(spriteFountN, "+" + loot.showItemValue.ToString() + " Resources", new Vector2(614.39996f, 467.99997f), Color.Lerp(Color.Black, Color.Transparent, an));
                            spriteBatch.DrawString(spriteFountN, "+" + loot.showItemValue.ToString() + " Resources", new Vector2(614.39996f, 467.99997f)+new Vector2(1,1), Color.Lerp(Color.White, Color.Red, 0));
                        }
                        if (loot.lootTypeCollected == (int)eeLoots.Rune)
                        {
                            // Rune names are shifted left 8 pixels per character from x 696.32, so
                            // a 10-character name starts at 616.32.
                            float gpTextWide = RuneStatic.txtRunes[loot.lootRuneTypeCollected].Length;

                            spriteBatch.DrawString(spriteFountN, RuneStatic.txtRunes[loot.lootRuneTypeCollected], new Vector2(696.32007f - (gpTextWide*8), 467.99997f), Color.Lerp(Color.Black, Color.Transparent, an));
                            spriteBatch.DrawString(spriteFountN, RuneStatic.txtRunes[loot.lootRuneTypeCollected], new Vector2(696.32007f - (gpTextWide*8), 467.99997f) + new Vector2(1, 1), Color.Lerp(Color.LightBlue, Color.Blue, .2f));

                        }

                        if (loot.showItemCollectedCurrent > loot.showItemCollectedLimit)
                            loot.showItemCollected = false;

                    }
            
                }


                // Credits appear only on level index 9. While up, they force the menu visible with
                // submenu -2 and no selection on every frame. A or B returns to the title screen
                // and restores submenu -1 and selection 0.
                if (GameManager.showCredits && LMBeta.currentLevel == 9)
                {

                    GameManager.menuVisible = true;
                    menuManager.currentSubMenu = -2;
                    menuManager.currentSelection = -1;
                    spriteBatch.Draw((texDiagBack), new Vector2(0, 0), Color.White);

                    DrawMenu(menuManager.txtCredits, 50, 0, 384, 50);


                    if (inputManager.BPressed || inputManager.APressed)
                    {

                        GameManager.showCredits = false;
                        GameManager.menuVisible = false;
                        menuManager.currentSubMenu = -1;
                        menuManager.currentSelection = 0;
                        GameManager.currentGameState = GameManager.GameState.TitleScreen;

                    }
                }
            }

            // The opening text is checked in every state, so on level 0 it can show over the title
            // or level select until it is dismissed.
            if (!GameManager.showOpening&&LMBeta.currentLevel==0)
            {

                GameManager.menuVisible = true;
                menuManager.currentSubMenu = -2;
                menuManager.currentSelection = -1;
                spriteBatch.Draw((texDiagBack), new Vector2(0, 0), Color.White);

                DrawMenu(menuManager.txtOpening, 50, 0, 384, 50);


                if (inputManager.BPressed || inputManager.APressed)
                {

                    GameManager.showOpening = true;
                    GameManager.menuVisible = false;
                    // Clearing the press flags keeps the same press from also acting on checks
                    // later in this Draw, such as the level select's A handling.
                    inputManager.APressed = false;
                    inputManager.BPressed = false;
                    
                    menuManager.currentSubMenu = -1;
                    menuManager.currentSelection = 0;


                }
            }

            if (GameManager.currentGameState == GameManager.GameState.Game)
            {
                // Runes are drawn again here, after the sprite batch has begun. Each gun preview
                // appears only for its matching submenu and not when zoomed out.
                DrawRunes();
                if (!GameManager.cameraZoomOut)
                    if (menuManager.currentSubMenu == (int)eeMMGameMenu.BaneRifle)
                        DrawNormEGunsMenuBane(gunModels[0], ship.World.Translation + ship.World.Forward, .25f, Matrix.Identity * ship.World, 0, 0, 0, true, false);
                if (!GameManager.cameraZoomOut)
                    if (menuManager.currentSubMenu == (int)eeMMGameMenu.Hellfire)
                        DrawNormEGunsMenu(gunModels[1], ship.World.Translation + ship.World.Forward, .275f, Matrix.Identity * ship.World, 0, 0, 0, true, false);


                // Pause and death screens share the doubled dim backdrop. The death title is left
                // out when a high score was reached.
                if (GameManager.isPaused && !GameManager.playerDead)
                {
                    spriteBatch.Draw((texDim), new Rectangle(0, 0, 1280, 720),
                       Color.Black);
                    spriteBatch.Draw((texDim), new Rectangle(0, 0, 1280, 720),
                       Color.Black);
                    spriteBatch.DrawString(spriteFountN, "    Game Paused", new Vector2(500f, 200f), Color.Black);
                    spriteBatch.DrawString(spriteFountN, "    Game Paused", new Vector2(500f, 200f) + new Vector2(1, 1), Color.White);
                    spriteBatch.DrawString(spriteFountN, "  Start / B - Resume Game", new Vector2(500f, 300f), Color.Black);
                    spriteBatch.DrawString(spriteFountN, "  Start / B - Resume Game", new Vector2(500f, 300f) + new Vector2(1, 1), Color.White);
                    spriteBatch.DrawString(spriteFountN, "  X - Main Menu", new Vector2(500f, 350f), Color.Black);
                    spriteBatch.DrawString(spriteFountN, "  X - Main Menu", new Vector2(500f, 350f) + new Vector2(1, 1), Color.White);
                }

                if (GameManager.isPaused && GameManager.playerDead)
                {
                    spriteBatch.Draw((texDim), new Rectangle(0, 0, 1280, 720),
                       Color.Black);
                    spriteBatch.Draw((texDim), new Rectangle(0, 0, 1280, 720),
                       Color.Black);
                    doDraw = true;
                    if (!GameManager.gotAHighScore)
                    {
                        spriteBatch.DrawString(spriteFountN, "    You Died", new Vector2(500f, 200f), Color.Black);
                        spriteBatch.DrawString(spriteFountN, "    You Died", new Vector2(500f, 200f) + new Vector2(1, 1), Color.White);

                    }

                    // The death penalty is playerSouls / 20 + 10 using integer division, so 1000
                    // souls shows 60.
                    spriteBatch.DrawString(spriteFountN, "A - Return to Level Start, Lose " + (GameManager.playerSouls / 20 + 10).ToString() + " Resources", new Vector2(325f, 300f), Color.Black);
                    spriteBatch.DrawString(spriteFountN, "A - Return to Level Start, Lose " + (GameManager.playerSouls / 20 + 10).ToString() + " Resources", new Vector2(325f, 300f) + new Vector2(1, 1), Color.White);


                    spriteBatch.DrawString(spriteFountN, "X - Main Menu", new Vector2(325f, 350f), Color.Black);
                    spriteBatch.DrawString(spriteFountN, "X - Main Menu", new Vector2(325f, 350f) + new Vector2(1, 1), Color.White);
                }

                if (GameManager.showMSGActivateSoulBeacon)
                {
                    spriteBatch.DrawString(spriteFountN, "Y - Go to Next Level", new Vector2(500f, 350f), Color.Black);
                    spriteBatch.DrawString(spriteFountN, "Y - Go to Next Level", new Vector2(500f, 350f) + new Vector2(1, 1), Color.White);

                }

                // The red damage overlay uses the ouchColor computed at the start of the frame.
                // The blue overlay's strength is the JALRIFEN value, used as the Lerp amount.
                spriteBatch.Draw((texOuch), new Rectangle(0, 0, 1280, 720),
                       ouchColor);

                spriteBatch.Draw((texOuch), new Rectangle(0, 0, 1280, 720),
                      Color.Lerp(Color.Transparent, Color.Blue, JALRIFEN.showFuckedShitUp));

            }



            // Level select reads input inside Draw. Up and down move LevelManager.currentLevel
            // within 0..19 and shift the list 50 pixels the opposite way, so the chosen level
            // stays under the fixed marker at y 300 as long as levelOffsetY was 0 for level 0. At
            // level 3 the offset is -150 and Level 4 is drawn at 300.
            if (GameManager.currentGameState == (int)eeGameStates.LevelSelect)
            {

                int spacingFont = 50;


                int yd = 0;
                int off = 300;


                if (inputManager.downPressed)
                    if (LevelManager.currentLevel < 19)
                    {
                        GameManager.levelOffsetY = GameManager.levelOffsetY - spacingFont;
                        LevelManager.currentLevel++;
                    }
                if (inputManager.upPressed)
                    if (LevelManager.currentLevel > 0)
                    {

                        GameManager.levelOffsetY = GameManager.levelOffsetY + spacingFont;
                        LevelManager.currentLevel--;
                    }


                // B returns to the title. A enters the Begin state, whose level build runs at the
                // top of the next frame's Draw. Each flag is cleared after use.
                if (inputManager.BPressed)
                {
                    GameManager.currentGameState = GameManager.GameState.TitleScreen;

                    inputManager.BPressed = false;
                }
                if (inputManager.APressed)
                {
                    GameManager.currentGameState = GameManager.GameState.Begin;
                    inputManager.APressed = false;
                }

                // From index 9 on, the numbers have two digits, so the marker is one space wider.
                if (LevelManager.currentLevel <= 8)
                {
                    spriteBatch.DrawString(spriteFountN, ">>            <<", new Vector2(500f, (float)(spacingFont * yd + off)), Color.Black);
                    spriteBatch.DrawString(spriteFountN, ">>            <<", new Vector2(500f, (float)(spacingFont * yd + off))+new Vector2(1,1), Color.White);
                }
                if (LevelManager.currentLevel > 8)
                {
                    spriteBatch.DrawString(spriteFountN, ">>             <<", new Vector2(500f, (float)(spacingFont * yd + off)), Color.Black);
                    spriteBatch.DrawString(spriteFountN, ">>             <<", new Vector2(500f, (float)(spacingFont * yd + off))+new Vector2(1,1), Color.White);

                }

                // All 20 entries are drawn on every frame at 50-pixel spacing, starting from y 300
                // plus the scroll offset.
                while (yd < 20)
                {
                    spriteBatch.DrawString(spriteFountN, "Level " + (yd + 1), new Vector2(550f, (float)(spacingFont * yd + off + GameManager.levelOffsetY)), Color.Black);
                    spriteBatch.DrawString(spriteFountN, "Level " + (yd + 1), new Vector2(550f, (float)(spacingFont * yd + off + GameManager.levelOffsetY))+new Vector2(1,1), Color.White);
                    yd++;

                }
            }


            if (GameManager.currentGameState == GameManager.GameState.TitleScreen || GameManager.currentGameState == GameManager.GameState.Instructions)
            {

                int spacingFont = 40;
                
                    spriteBatch.Draw((sinCover), new Vector2(0, 0), Color.White);
                


                doDraw = true;


                spriteBatch.DrawString(spriteFountN, "A - Continue", new Vector2(550, spacingFont * (1) + 360), Color.Black);
                spriteBatch.DrawString(spriteFountN, "A - Continue", new Vector2(550, spacingFont * 1 + 360) + new Vector2(1, 1), Color.White);
                float tips = 0;

                spriteBatch.DrawString(spriteFountN, "X - How To Play", new Vector2(550, spacingFont * (1 + tips) + 400), Color.Black);
                spriteBatch.DrawString(spriteFountN, "X - How To Play", new Vector2(550, spacingFont * 1 + 400) + new Vector2(1, 1), Color.White);

                // With a trial game and a signed-in gamer allowed to buy content, Purchase appears
                // at y 480 and tips becomes 40, which pushes B - Exit from 480 to 520.
                if (GameManager.currentGameState != 0&&GameManager.isTrial)
                    if (Gamer.SignedInGamers[playerIndex] != null)
                        if (Gamer.SignedInGamers[playerIndex].Privileges.AllowPurchaseContent)
                        {
                            tips = spacingFont;
                            spriteBatch.DrawString(spriteFountN, "Y - Purchase", new Vector2(550, spacingFont * 1 + 440), Color.Black);
                            spriteBatch.DrawString(spriteFountN, "Y - Purchase", new Vector2(550, spacingFont * 1 + 440) + new Vector2(1, 1), Color.White);
                        }
                spriteBatch.DrawString(spriteFountN, "B - Exit", new Vector2(550, spacingFont * 1 + 400 + tips + spacingFont), Color.Black);
                spriteBatch.DrawString(spriteFountN, "B - Exit", new Vector2(550, spacingFont * 1 + 400 + tips + spacingFont) + new Vector2(1, 1), Color.White);

            }

            if (GameManager.currentGameState == GameManager.GameState.Init)
            {
                spriteBatch.Draw((sinCover), new Vector2(0, 0), Color.White);
                spriteBatch.DrawString(spriteFountN, " PRESS START", new Vector2(529, 525), Color.Black);
                spriteBatch.DrawString(spriteFountN, " PRESS START", new Vector2(529, 525) + new Vector2(1, 1), Color.White);
            }
            if (GameManager.currentGameState == GameManager.GameState.SaveDeviceMessage)
            {
                spriteBatch.DrawString(spriteFountN, "Save/load error, press A to continue", new Vector2(325f, 250f), Color.Black);
                spriteBatch.DrawString(spriteFountN, "Save/load error, press A to continue", new Vector2(325f, 250f) + new Vector2(1, 1), Color.White);
            }

            // The how-to-play image fades in by how2PlayColorFade. It is drawn in the title state
            // and in the in-game instructions submenu as well, but only the Instructions state
            // adds the Return prompt.
            if (GameManager.currentGameState == GameManager.GameState.Instructions || GameManager.currentGameState == GameManager.GameState.TitleScreen || menuManager.currentSubMenu == MenuManager.Menu.Instructions)
            {
                spriteBatch.Draw((texHow2Play2), new Vector2(0, 0), Color.Lerp(Color.Transparent, Color.White, how2PlayColorFade));

                if (GameManager.currentGameState == GameManager.GameState.Instructions)
                {
                    spriteBatch.DrawString(spriteFountN, "A - Return", new Vector2(550f, 600f), Color.Black);
                    spriteBatch.DrawString(spriteFountN, "A - Return", new Vector2(550f, 600f) + new Vector2(1, 1), Color.White);
                }
            }

            // Ends the batch opened before the in-game HUD and flushes every queued sprite and
            // string.
            spriteBatch.End();

        }
    }
}
