/*
 * Draws the treasure, pickaxe, player avatar, guns and menus for one part of the game class, and
 * removes the block the pickaxe points at. Treasure drawing walks the live treasure slots and
 * draws only those near the ship. Avatar drawing passes the stored bone matrices to the avatar
 * renderer along with camera and lighting values. DrawMenus picks one list drawer from
 * menuManager's menu and sub-menu, and advances rotateM, the phase behind the pulsing highlight on
 * the selected row. All menu text is drawn twice: a black shadow one pixel up and to the left,
 * then the visible copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace TheNeverEndingGame
{
    public partial class CustomAvatarAnimationSampleGame : Game
    {
        /// <summary>
        /// Draws every live treasure slot from 0 up to treasure.currentTreasure, then draws the
        /// pickaxe while it has not been picked up.
        /// </summary>
        private void DrawTreasureANDPick()
        {
            // j is also passed to the pickaxe draw below, so it must survive the loop rather than
            // being a for-loop variable.
            int j = 0;
            // currentTreasure is treated as the highest index in use, and the array length caps
            // it. For example, with currentTreasure 4 and 10 slots, j visits 0 to 4 and leaves the
            // loop as 5. If currentTreasure were 12, the loop would stop at 10.
            while (j <= treasure.currentTreasure && j < treasure.treasureAlive.Length)
            {
                // Dead slots are skipped without drawing, but j still advances, so slot indexes
                // stay aligned with the treasure arrays.
                if (treasure.treasureAlive[j])
                {
                    // Distance culling: only treasure within 30 units of the ship is
                    // drawn. The scale is size/100 + 0.1, so size 50 gives 0.6 and size 0 still
                    // gives 0.1.
                    if (CenterDistance.DistanceV(ship.world.Translation, treasure.treasureMat[j].Translation) < 30)

                        DrawNormTreasure(treasureModels[treasure.treasureType[j]], treasure.treasureMat[j], ship.world.Translation,
                            treasure.treasureSize[j] / 100.0f + 0.1f, TreasureStatic.colorMods[treasure.treasureType[j]].ToVector4(), false, j);
                }
                // After the last pass, j is one past the last slot visited, and that value becomes
                // the pickaxe's index argument.
                j++;
            }
            // The pickaxe reuses gunModels[0] and sits at pick2Find until hasPick becomes true. It
            // is no treasure: it takes the scale and tint of an empty slot (size 0, the first type).
            if(!GameManager.hasPick)
            {
                // Identity times a translation is just the translation, so the pickaxe model is
                // placed at pick2Find with no rotation.
                DrawNormTreasure(gunModels[0], (Matrix.Identity * Matrix.CreateTranslation(GameManager.pick2Find)), ship.world.Translation,
                            0.1f, TreasureStatic.colorMods[(int)TreasureData.BRONZE].ToVector4(), false, j);
            }
        }
        /// <summary>
        /// Removes the grid block at the pickaxe's matrix, but only when IMM reports that a block
        /// should go there and the player holds the pickaxe.
        /// </summary>
        private void RemoveBlock()
        {
            
            // IMM's test is evaluated first, so it runs even when hasPick is false. GetPickMat is
            // called again for each use below, so all three calls see the same matrix only if it
            // does not change in between.
            if (IMM.TestShouldRemoveBlock(GetPickMat())&&GameManager.hasPick)
            {
                // Both levelGrid and IMM are updated with the same matrix so that the two stay in
                // agreement about which block is gone.
                levelGrid.RemoveGrid(GetPickMat());
                IMM.RemoveBlock(GetPickMat());
                // Sound 8 plays only when a block is actually removed.
                SoundManager.AddSound(8);
                
            }

        }

        /// <summary>
        /// Draws the avatar with the stored bone transforms, the avatar world matrix, the camera,
        /// and a bluish light. Nothing is drawn until avatarRenderer exists.
        /// </summary>
        private void DrawAvatar()
        {
            if (avatarRenderer != null)
            {
                float tempAng = 0;
                if (GameManager.directionFacing == (int)eeDirectionsFacing.Left)
                    tempAng = -(MathHelper.PiOver2);
                if (GameManager.directionFacing == (int)eeDirectionsFacing.Right)
                    tempAng = (MathHelper.PiOver2);

                // GetAvatarMat supplies the avatar's world placement. BonesToWorldSpace uses the
                // same matrix for root bones.
                avatarRenderer.World = GetAvatarMat();
                // This is a new local list holding the first BoneCount entries of avatarBones. It
                // is separate from the bonesWorldSpace field that DrawOnAvatarN reads.
                List<Matrix> bonesWorldSpace = new List<Matrix>();
                int i = 0;
                // avatarBones must hold at least AvatarRenderer.BoneCount matrices, or the index
                // here goes out of range.
                while (i < AvatarRenderer.BoneCount)
                {
                    bonesWorldSpace.Add(avatarBones[i]);
                    i++;
                }

            
                avatarRenderer.View = camera.View;
                avatarRenderer.Projection = camera.Projection;
                // Both light colours start at (0.5, 0.5, 1), which is half red, half green and
                // full blue.
                avatarRenderer.LightColor = new Vector3(0.5f, 0.5f, 1.0f);
                avatarRenderer.AmbientLightColor = new Vector3(0.5f, 0.5f, 1.0f);
                // When levelGrid.colCenter is set, the ambient light takes avatarColorMod instead,
                // while the directional light stays bluish.
                if (levelGrid.colCenter)
                    avatarRenderer.AmbientLightColor = avatarColorMod;
                if (GameManager.timeSinceLvlStart <= 3)
                {
                }
                
                avatarRenderer.Draw(bonesWorldSpace, expression);
            }

        }

        /// <summary>
        /// Fills boneToUpdate with each bone's world matrix. A bone's matrix is its animation
        /// transform, times its bind pose, times its parent's world matrix. Bones with parent -1
        /// use the avatar world matrix as their parent.
        /// </summary>
        private void BonesToWorldSpace(AvatarRenderer renderer, Matrix[] avatarBones, List<Matrix> boneToUpdate)
        {
            IList<Matrix> bindPose = renderer.BindPose;
            // The input array is copied into a list so that it can be indexed through IList
            // alongside the bind pose and the parent indexes.
            IList<Matrix> list = avatarBones.ToList<Matrix>();
            IList<int> parentBones = renderer.ParentBones;
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
            {
                // The loop reads boneToUpdate[parent] as it was already written in this same pass.
                // It therefore depends on every parent index being lower than its child's;
                // otherwise the child would read the previous frame's value.
                Matrix parent = (parentBones[i] != -1) ? boneToUpdate[parentBones[i]] : GetAvatarMat();

                // XNA uses row vectors, so the rightmost factor applies last: animation, then bind
                // pose, then parent. boneToUpdate must already contain BoneCount entries, because
                // the loop assigns by index instead of adding.
                boneToUpdate[i] = Matrix.Multiply(Matrix.Multiply(list[i], bindPose[i]), parent);
            }
        }
        #region GunAndModel

        /// <summary>
        /// Draws a model attached to one avatar bone. The world matrix is the scale, then the
        /// offset in bone space, then that bone's world matrix from the bonesWorldSpace field.
        /// </summary>
        private void DrawOnAvatarN(Model model, float scale, int bone, Matrix offset)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                // Every effect on the mesh must expose each of these named parameters, because
                // they are set by name.
                foreach (Microsoft.Xna.Framework.Graphics.Effect effect in mesh.Effects)
                {
                    effect.Parameters["World"].SetValue(Matrix.CreateScale(scale) * offset * bonesWorldSpace[bone]);
                    effect.Parameters["View"].SetValue(camera.View);
                    effect.Parameters["Projection"].SetValue(camera.Projection);
                    // The light position and the camera position both take the ship's translation,
                    // so the lighting follows the ship.
                    effect.Parameters["LightPosition"].SetValue(ship.world.Translation);
                    effect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.5f, 0.25f, 0.25f, 1f));
                    effect.Parameters["texCoordScale"].SetValue(1);
                    effect.Parameters["cameraPos"].SetValue(ship.World.Translation);
                    // The normal map and texture are fixed indexes, so every attached model uses
                    // the same weapon textures.
                    effect.Parameters["NormalMap"].SetValue(weaponTexturesN[0]);
                    effect.Parameters["Texture"].SetValue(weaponTextures[1]);
                }
                mesh.Draw();
            }


        }
        /// <summary>
        /// GunFronts and GunBacks differ only in the last argument, true here and false there. Gun
        /// 0 uses the Bane draw with gunModels[0], gun 1 uses gunModels[1], and any other
        /// equippedGun draws nothing. The position is one unit ahead of the ship along its forward
        /// vector.
        /// </summary>
        private void GunFronts()
        {
            if (gunManager.equippedGun == 0)
                DrawNormEGunsBane(gunModels[0], ship.World.Translation + ship.World.Forward, 1f,
                            Matrix.Identity * ship.World, 0f, 0, 0, true,
                            true);
            if (gunManager.equippedGun == 1)
                DrawNormEGuns(gunModels[1], ship.World.Translation + ship.World.Forward, 1f,
                    Matrix.Identity * ship.World, 0f, 0, 0, true, true);
        }
        private void GunBacks()
        {
            if (gunManager.equippedGun == 0)
                DrawNormEGunsBane(gunModels[0], ship.World.Translation + ship.World.Forward, 1f,
                             Matrix.Identity * ship.World, 0f, 0, 0, true,
                             false);
            if (gunManager.equippedGun == 1)
                DrawNormEGuns(gunModels[1], ship.World.Translation + ship.World.Forward, 1f,
                    Matrix.Identity * ship.World, 0f, 0, 0, true, false);
        }
        #endregion GunAndModel

        private void DrawMenus()
        {
            // rotateM drives the highlight tint 0.5 + 0.25·|sin(rotateM)|, which ranges from 0.5
            // to 0.75 toward red. |sin| repeats every π, so at 0.05 per call one pulse takes about
            // 63 calls.
            rotateM += 0.05f;
            // Only menu 1 has anything drawn here. Sub-menu -1 is its top-level list.
            if (menuManager.currentMenu == 1)
            {
                if (menuManager.currentSubMenu == -1)
                    DrawMenu(menuManager.txtGameMenu, 50, 0, 128, 72);
                if (menuManager.currentSubMenu == (int)eeMMGameMenu.WeaponUpgrades)
                    DrawMenu(menuManager.txtGunUpgrades, 50, 0, 128, 72);
                if (menuManager.currentSubMenu == (int)eeMMGameMenu.BaneRifle)
                    DrawMenuBane(menuManager.txtGunStats, 50, 0, 475, 150);
                if (menuManager.currentSubMenu == (int)eeMMGameMenu.Hellfire)
                    DrawMenuHellfire(menuManager.txtGunStats, 50, 0, 475, 150);
                if (menuManager.currentSubMenu == (int)eeMMGameMenu.BulletEnchantments)
                    DrawMenuSpell(menuManager.txtBulletEnchantments, 50, 0, 300, 150);
                // Setting equipNow switches the EquipRunes screen to the rune list: either the
                // Inventory sub-menu or equipNow shows DrawMenuRunes, and DrawMenuRunesEquip is
                // drawn only while equipNow is false.
                if(menuManager.currentSubMenu == (int)eeMMGameMenu.Inventory||runeManager.equipNow)
                    DrawMenuRunes();
                if (menuManager.currentSubMenu == (int)eeMMGameMenu.EquipRunes&&!runeManager.equipNow)
                    DrawMenuRunesEquip();
                if (menuManager.currentSubMenu == (int)eeMMGameMenu.SoulBeaconMain)
                    DrawMenu(menuManager.txtSoulBeacon, 50, 0, 128, 72);
                if (menuManager.currentSubMenu == (int)eeMMGameMenu.ShowLevels)
                {
                    DrawMenuLevels(menuManager.txtLevels, 32, 0, 128, 72);
                    // incUD is 0, so the hint line stays at y 500 whatever row is selected.
                    int incFB = 460, startY = 500, incUD = 0;
                    // Lerp with amount 0 returns the first colour, so this draws a plain black
                    // shadow and the next line plain white text.
                    spriteBatch.DrawString(spriteFountN, "A-Transport to Level", new Vector2(incFB - 1, startY - 1 + incUD * menuManager.currentSelection), Color.Lerp(Color.Black, Color.Transparent, 0f));
                    spriteBatch.DrawString(spriteFountN, "A-Transport to Level", new Vector2(incFB, startY + incUD * menuManager.currentSelection), Color.Lerp(Color.White, Color.Red, 0f));
                }
                if (menuManager.currentSubMenu == (int)eeMMGameMenu.CraftItems)
                {
                    DrawMenuCraft(JALRIFEN.upgradeNames, 40, 0, 128, 256);
                    int incFB = 460, startY = 500, incUD = 0;
                    // The cost line is shown while CheckCanCraftMaxLvl allows the selected item to
                    // be crafted. Otherwise the max-level notice takes its place at the same
                    // position.
                    if (JALRIFEN.CheckCanCraftMaxLvl(menuManager.currentSelection))
                    {
                        spriteBatch.DrawString(spriteFountN, "A-Craft Item Cost: " + JALRIFEN.CraftCost(menuManager.currentSelection), new Vector2(incFB - 1, startY - 1 + incUD * menuManager.currentSelection), Color.Lerp(Color.Black, Color.Transparent, 0f));
                        spriteBatch.DrawString(spriteFountN, "A-Craft Item Cost: " + JALRIFEN.CraftCost(menuManager.currentSelection), new Vector2(incFB, startY + incUD * menuManager.currentSelection), Color.Lerp(Color.White, Color.Red, 0f));
                    }
                    else
                    {
                        spriteBatch.DrawString(spriteFountN, "At max level.", new Vector2(incFB - 1, startY - 1 + incUD * menuManager.currentSelection), Color.Lerp(Color.Black, Color.Transparent, 0f));
                        spriteBatch.DrawString(spriteFountN, "At max level.", new Vector2(incFB, startY + incUD * menuManager.currentSelection), Color.Lerp(Color.White, Color.Red, 0f));

                    }
                }
            }
        }

        /// <summary>
        /// Draws four bullet-type icons in a diamond centred at x 400: Vamp at (400,545), Stasis at
        /// (368,577), Savage at (432,577) and Wounding at (400,609).
        /// </summary>
        private void DrawBTypes(float lerpAmt)
        {
            int i = 32, startX = -50 + 450;
            float lerpBonus = .45f;
            float lerpSelect = lerpAmt;
            // When the gun has mana and this type is the active spell, a pulsing red copy is drawn
            // first, under the white icon. |sin(rotate·50)|/1.25 ranges from 0 to 0.8 toward
            // transparent.
            if (gunManager.ownedGuns[gunManager.equippedGun].manaCheck && gunManager.ownedGuns[gunManager.equippedGun].spellActiveID == (int)eeBulletType.Vamp)
                spriteBatch.Draw(texShots[0], new Rectangle(startX, 545, 40, 40), Color.Lerp(Color.Red, Color.Transparent, (float)Math.Abs(Math.Sin(rotate * 50) / 1.25f)));
            // An icon that is not the active spell fades a further 0.45. For example, with lerpAmt
            // 0.2 the active icon fades 0.2 and the others fade 0.65.
            if (gunManager.ownedGuns[gunManager.equippedGun].spellActiveID != (int)eeBulletType.Vamp)
                lerpSelect += lerpBonus;
            spriteBatch.Draw(texShots[0], new Rectangle(startX, 545, 40, 40), Color.Lerp(Color.White, Color.Transparent, lerpSelect));
            // lerpSelect is reset before each icon so that the bonus from the previous icon does
            // not carry over.
            lerpSelect = lerpAmt;
            if (gunManager.ownedGuns[gunManager.equippedGun].manaCheck && gunManager.ownedGuns[gunManager.equippedGun].spellActiveID == (int)eeBulletType.Stasis)
                spriteBatch.Draw(texShots[1], new Rectangle(startX - i, 545 + i, 40, 40), Color.Lerp(Color.Red, Color.Transparent, (float)Math.Abs(Math.Sin(rotate * 50) / 1.25f)));
            if (!(gunManager.ownedGuns[gunManager.equippedGun].spellActiveID == (int)eeBulletType.Stasis))
                lerpSelect += lerpBonus;
            spriteBatch.Draw(texShots[1], new Rectangle(startX - i, 545 + i, 40, 40), Color.Lerp(Color.White, Color.Transparent, lerpSelect));
            lerpSelect = lerpAmt;
            if (gunManager.ownedGuns[gunManager.equippedGun].manaCheck && gunManager.ownedGuns[gunManager.equippedGun].spellActiveID == (int)eeBulletType.Savage)

                spriteBatch.Draw(texShots[2], new Rectangle(startX + i, 545 + i, 40, 40), Color.Lerp(Color.Red, Color.Transparent, (float)Math.Abs(Math.Sin(rotate * 50) / 1.25f)));
            if (!(gunManager.ownedGuns[gunManager.equippedGun].spellActiveID == (int)eeBulletType.Savage))
                lerpSelect += lerpBonus;
            spriteBatch.Draw(texShots[2], new Rectangle(startX + i, 545 + i, 40, 40), Color.Lerp(Color.White, Color.Transparent, lerpSelect));
            lerpSelect = lerpAmt;
            if (gunManager.ownedGuns[gunManager.equippedGun].manaCheck && gunManager.ownedGuns[gunManager.equippedGun].spellActiveID == (int)eeBulletType.Wounding)
                spriteBatch.Draw(texShots[3], new Rectangle(startX, 545 + i * 2, 40, 40), Color.Lerp(Color.Red, Color.Transparent, (float)Math.Abs(Math.Sin(rotate * 50) / 1.25f)));
            if (!(gunManager.ownedGuns[gunManager.equippedGun].spellActiveID == (int)eeBulletType.Wounding))
                lerpSelect += lerpBonus;
            spriteBatch.Draw(texShots[3], new Rectangle(startX, 545 + i * 2, 40, 40), Color.Lerp(Color.White, Color.Transparent, lerpSelect));

        }
        #region Menu
        /// <summary>
        /// Draws a vertical list. Row n sits at (startX+incFB, startY+incUD·n); for example, with
        /// incUD 50 and startY 72, row 2 is at y 172. The selected row gets a leading backtick and
        /// the pulsing tint; other rows are plain white.
        /// </summary>
        public void DrawMenu(string[] menuItems, int incUD, int incFB, int startX, int startY)
        {
            int step = 0;
            foreach (string item in menuItems)
            {
                if (step == menuManager.currentSelection)
                {
                    spriteBatch.DrawString(spriteFountN, "`" + menuItems[step], new Vector2(startX + incFB - 1, startY - 1 + incUD * step), Color.Lerp(Color.Black, Color.Transparent, 0f));
                    spriteBatch.DrawString(spriteFountN, "`" + menuItems[step], new Vector2(startX + incFB, startY + incUD * step),
                        Color.Lerp(Color.White, Color.Red, .5f + (.25f * (float)Math.Abs(Math.Sin(rotateM)))));
                }
                else
                {
                    spriteBatch.DrawString(spriteFountN, menuItems[step], new Vector2(startX + incFB - 1, startY - 1 + incUD * step), Color.Lerp(Color.Black, Color.Transparent, 0f));
                    spriteBatch.DrawString(spriteFountN, menuItems[step], new Vector2(startX + incFB, startY + incUD * step), Color.Lerp(Color.White, Color.Red, 0f));
                }
                step++;
            }
        }
        
        /// <summary>
        /// Only the selected row is drawn; other rows produce no text. The selected level name
        /// appears only once playerSouls reaches resourceGatherLimit; below that, the resource
        /// requirement message replaces it.
        /// </summary>
        public void DrawMenuLevels(string[] menuItems, int incUD, int incFB, int startX, int startY)
        {
            int step = 0;
            string extra = "";
            foreach (string item in menuItems)
            {
                extra = "";
                if (step == menuManager.currentSelection&&GameManager.playerSouls>=GameManager.resourceGatherLimit)
                {
                    // In trial mode, the selected level gets the full-version suffix only when the
                    // selection index is above 1, so entries 0 and 1 show no suffix.
                    if(GameManager.isTrial&&menuManager.currentSelection>1)
                        extra = "-Full Version Only";
                    spriteBatch.DrawString(spriteFountN, "`" + menuItems[step]+extra, new Vector2(startX + incFB - 1, startY - 1 + incUD * step), Color.Lerp(Color.Black, Color.Transparent, 0f));
                    spriteBatch.DrawString(spriteFountN, "`" + menuItems[step]+extra, new Vector2(startX + incFB, startY + incUD * step),
                        Color.Lerp(Color.White, Color.Red, .5f + (.25f * (float)Math.Abs(Math.Sin(rotateM)))));
                }

                else
                {
                    if(step == menuManager.currentSelection)
                    {
                        spriteBatch.DrawString(spriteFountN, "`You must gather 15,000 Resources", new Vector2(startX + incFB - 1, startY - 1 + incUD * step), Color.Lerp(Color.Black, Color.Transparent, 0f));
                        spriteBatch.DrawString(spriteFountN, "`You must gather 15,000 Resources", new Vector2(startX + incFB, startY + incUD * step),
                        Color.Lerp(Color.White, Color.Red, .5f + (.25f * (float)Math.Abs(Math.Sin(rotateM)))));
                    }
                }
                step++;
            }
        }

        /// <summary>
        /// Like DrawMenu, except that the selected row shows the item's current level when it is
        /// above 0. upgradeLevels is indexed by row, so it must be at least as long as menuItems.
        /// </summary>
        public void DrawMenuCraft(string[] menuItems, int incUD, int incFB, int startX, int startY)
        {
            int step = 0;
            foreach (string item in menuItems)
            {
                if (step == menuManager.currentSelection)
                {
                    string extra = "";
                    if(JALRIFEN.upgradeLevels[step]>0)
                        extra = " Level "+JALRIFEN.upgradeLevels[step];
                    spriteBatch.DrawString(spriteFountN, "`" + menuItems[step]+extra, new Vector2(startX + incFB - 1, startY - 1 + incUD * step), Color.Lerp(Color.Black, Color.Transparent, 0f));
                    spriteBatch.DrawString(spriteFountN, "`" + menuItems[step]+extra, new Vector2(startX + incFB, startY + incUD * step),
                        Color.Lerp(Color.White, Color.Red, .5f + (.25f * (float)Math.Abs(Math.Sin(rotateM)))));

                }

                else
                {
                    spriteBatch.DrawString(spriteFountN, menuItems[step], new Vector2(startX + incFB - 1, startY - 1 + incUD * step), Color.Lerp(Color.Black, Color.Transparent, 0f));
                    spriteBatch.DrawString(spriteFountN, menuItems[step], new Vector2(startX + incFB, startY + incUD * step), Color.Lerp(Color.White, Color.Red, 0f));
                }
                step++;
            }
        }
        

        /// <summary>
        /// Lists the Bane rifle's stats with their values, and shows the upgrade cost or a maxed
        /// notice for the selected stat. Rows 0, 1 and 2 are damage, fire rate and capacity, and
        /// all of them read ownedGuns[0].
        /// </summary>
        public void DrawMenuBane(string[] menuItems, int incUD, int incFB, int startX, int startY)
        {
            spriteBatch.DrawString(spriteFountN, "BANE RIFLE UPGRADES", new Vector2(startX - 60 - 1, startY - 85 - 1), Color.Lerp(Color.Black, Color.Transparent, 0f));
            spriteBatch.DrawString(spriteFountN, "BANE RIFLE UPGRADES", new Vector2(startX - 60, startY - 85), Color.Lerp(Color.White, Color.Red, .75f));
            int step = 0;
            // extra is set only for rows 0 to 2 and is not cleared between rows.
            string extra = "";
            foreach (string item in menuItems)
            {
                if (step == 0)
                {
                    // Levels are stored from 0, so adding 1 shows level 0 as L1.
                    extra = ": " + gunManager.ownedGuns[0].showDamage.ToString() + ", L" + (gunManager.ownedGuns[0].sGunPowLvl + 1).ToString();

                }
                if (step == 2)
                {
                    extra = ": " + gunManager.ownedGuns[0].showAmmoCapacity.ToString() + ", L" + (gunManager.ownedGuns[0].sGunCapacityLvl + 1).ToString();

                }
                if (step == 1)
                {
                    // The fire-rate value is shown as (30 − showFireRate)·6; for example, a
                    // showFireRate of 20 shows as 60.
                    extra = ": " + ((30-gunManager.ownedGuns[0].showFireRate)*6).ToString() + ", L" + (gunManager.ownedGuns[0].sGunFireRateLvl + 1).ToString();
                }
                if (step == menuManager.currentSelection)
                {

                    spriteBatch.DrawString(spriteFountN, "`" + menuItems[step]+extra, new Vector2(startX + incFB - 1, startY - 1 + incUD * step), Color.Lerp(Color.Black, Color.Transparent, 0f));
                    spriteBatch.DrawString(spriteFountN, "`" + menuItems[step]+extra, new Vector2(startX + incFB, startY + incUD * step),
                        Color.Lerp(Color.White, Color.Red, .5f + (.25f * (float)Math.Abs(Math.Sin(rotateM)))));

                }

                else
                {
                    spriteBatch.DrawString(spriteFountN, menuItems[step]+extra, new Vector2(startX + incFB - 1, startY - 1 + incUD * step), Color.Lerp(Color.Black, Color.Transparent, 0f));
                    spriteBatch.DrawString(spriteFountN, menuItems[step]+extra, new Vector2(startX + incFB, startY + incUD * step), Color.Lerp(Color.White, Color.Red, 0f));
                }
                if (menuManager.currentSelection == step)
                {
                    // The upgrade panel has a fixed position at (475,325), away from the list
                    // rows.
                    int incFBNxt = 475;
                    int startYNxt = 325;

                    // The two conditions are exact opposites, so the selected row shows either the
                    // cost line or the maxed notice. BANE_STATS_MAX and BANE_STATS_LVL are indexed
                    // by row.
                    if (GunStatic.BANE_STATS_MAX[step] > GunStatic.BANE_STATS_LVL[step])
                    {
                        // The cost is calculated from the stat's current level and the row's base
                        // cost in UPGRADE_COST_BR.
                        spriteBatch.DrawString(spriteFountN, "Press A to upgrade.\nCost: "+gunManager.ownedGuns[0].CalculateCost(GunStatic.BANE_STATS_LVL[step],GunStatic.UPGRADE_COST_BR[step]), new Vector2(incFBNxt - 1, startYNxt - 1), Color.Lerp(Color.Black, Color.Transparent, 0f));
                        spriteBatch.DrawString(spriteFountN, "Press A to upgrade.\nCost: " + gunManager.ownedGuns[0].CalculateCost(GunStatic.BANE_STATS_LVL[step],GunStatic.UPGRADE_COST_BR[step]), new Vector2(incFBNxt, startYNxt),
                            Color.Lerp(Color.White, Color.Red, 0f));
                    }
                    if (!(GunStatic.BANE_STATS_MAX[step] > GunStatic.BANE_STATS_LVL[step]))
                    {
                        spriteBatch.DrawString(spriteFountN, "This stat is maxed out.", new Vector2(incFBNxt - 1, startYNxt - 1), Color.Lerp(Color.Black, Color.Transparent, 0f));
                        spriteBatch.DrawString(spriteFountN, "This stat is maxed out.",
                            new Vector2(incFBNxt, startYNxt),
                            Color.Lerp(Color.White, Color.Red, 0f));
                    }
                }
                step++;
            }
        }

        /// <summary>
        /// Works like DrawMenuBane for ownedGuns[1], with the HELL_STATS tables, but rescales each
        /// shown value differently.
        /// </summary>
        public void DrawMenuHellfire(string[] menuItems, int incUD, int incFB, int startX, int startY)
        {
            spriteBatch.DrawString(spriteFountN, "HELLFIRE UPGRADES", new Vector2(startX - 60 - 1, startY - 85 - 1), Color.Lerp(Color.Black, Color.Transparent, 0f));
            spriteBatch.DrawString(spriteFountN, "HELLFIRE UPGRADES", new Vector2(startX - 60, startY - 85), Color.Lerp(Color.White, Color.Red, .75f));
            int step = 0;
            string extra = "";
            foreach (string item in menuItems)
            {
                if (step == 0)
                {
                    // Damage is shown as showDamage·3 + 10; for example, a showDamage of 5 shows
                    // as 25.
                    extra = ": " + ((gunManager.ownedGuns[1].showDamage*3)+10).ToString() + ", L"+(gunManager.ownedGuns[1].sGunPowLvl+1).ToString();

                }
                if (step == 2)
                {
                    // Capacity is shown as a third of showAmmoCapacity; for example, 90 shows as
                    // 30.
                    extra = ": " + (gunManager.ownedGuns[1].showAmmoCapacity/3).ToString() + ", L" + (gunManager.ownedGuns[1].sGunCapacityLvl + 1).ToString();

                }
                if (step == 1)
                {
                    // The fire-rate figure comes from the level, not from a rate field:
                    // sGunFireRateLvl·4 + 20, so level 0 shows 20 and L1.
                    extra = ": " + ((gunManager.ownedGuns[1].sGunFireRateLvl*4)+20).ToString() + ", L" + (gunManager.ownedGuns[1].sGunFireRateLvl + 1).ToString();
                }
                if (step == menuManager.currentSelection)
                {

                    spriteBatch.DrawString(spriteFountN, "`" + menuItems[step]+extra, new Vector2(startX + incFB - 1, startY - 1 + incUD * step), Color.Lerp(Color.Black, Color.Transparent, 0f));
                    spriteBatch.DrawString(spriteFountN, "`" + menuItems[step]+extra, new Vector2(startX + incFB, startY + incUD * step),
                        Color.Lerp(Color.White, Color.Red, .5f + (.25f * (float)Math.Abs(Math.Sin(rotateM)))));

                }

                else
                {
                    spriteBatch.DrawString(spriteFountN, menuItems[step]+extra, new Vector2(startX + incFB - 1, startY - 1 + incUD * step), Color.Lerp(Color.Black, Color.Transparent, 0f));
                    spriteBatch.DrawString(spriteFountN, menuItems[step]+extra, new Vector2(startX + incFB, startY + incUD * step), Color.Lerp(Color.White, Color.Red, 0f));
                }
                if (menuManager.currentSelection == step)
                {
                    int incFBNxt = 475;
                    int startYNxt = 325;

                    // The base cost still comes from UPGRADE_COST_BR, the same base-cost table the
                    // Bane menu uses, while the current level comes from HELL_STATS_LVL.
                    if (GunStatic.HELL_STATS_MAX[step] > GunStatic.HELL_STATS_LVL[step])
                    {
                        spriteBatch.DrawString(spriteFountN, "Press A to upgrade.\nCost: "+gunManager.ownedGuns[1].CalculateCost(GunStatic.HELL_STATS_LVL[step],GunStatic.UPGRADE_COST_BR[step]), new Vector2(incFBNxt - 1, startYNxt - 1), Color.Lerp(Color.Black, Color.Transparent, 0f));
                        spriteBatch.DrawString(spriteFountN, "Press A to upgrade.\nCost: "+gunManager.ownedGuns[1].CalculateCost(GunStatic.HELL_STATS_LVL[step],GunStatic.UPGRADE_COST_BR[step]),
                            new Vector2(incFBNxt, startYNxt),
                            Color.Lerp(Color.White, Color.Red, 0f));
                    }
                    if (!(GunStatic.HELL_STATS_MAX[step] > GunStatic.HELL_STATS_LVL[step]))
                    {
                        spriteBatch.DrawString(spriteFountN, "This stat is maxed out.", new Vector2(incFBNxt - 1, startYNxt - 1), Color.Lerp(Color.Black, Color.Transparent, 0f));
                        spriteBatch.DrawString(spriteFountN, "This stat is maxed out.",
                            new Vector2(incFBNxt, startYNxt),
                            Color.Lerp(Color.White, Color.Red, 0f));
                    }
                }
                step++;
            }
        }
        #endregion Menu
    }
}
