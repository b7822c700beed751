/*
 * Draws the in-game menu text for spell upgrades and runes, and draws the 3D models and queues the
 * particles for loot, the soul beacon, runes on display, enemies and bullets. Every method is a
 * draw-time helper on the game class. Each reads state shared through gunManager, runeManager,
 * menuManager, enemyManager, loot and the static GameManager flags, and only DrawEnemies changes
 * any of it. Menu text is drawn twice, first as a black shadow one pixel up and left, then in the
 * foreground colour, so the SpriteBatch calls must run between the batch's Begin and End. The
 * particle calls only queue particles, and PS_SetCamera hands the current view and projection to
 * the five particle systems that draw them.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace TheNeverEndingGame
{
    public partial class CustomAvatarAnimationSampleGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Draws one row per menu item, at x = startX + incFB and y = startY + incUD * index, so
        /// with startY 100 and incUD 40 the third row sits at y 180. The row index doubles as an
        /// eeBulletType value and as the index into txtBulletDescriptions, MANA_COST,
        /// SPELL_STATS_LVL, SPELL_STATS_MAX and texShots, so each of those needs at least
        /// menuItems.Length entries.
        /// </summary>
        public void DrawMenuSpell(string[] menuItems, int incUD, int incFB, int startX, int startY)
        {
            // The title shadow lands at (startX + 89, startY - 86). Lerp with amount 0 returns the
            // first colour, so this is plain black, and the foreground below is three quarters of
            // the way from white to red.
            spriteBatch.DrawString(spriteFountN, "ENCHANTMENT UPGRADES", new Vector2(startX - 110 - 1 + 200, startY - 85 - 1), Color.Lerp(Color.Black, Color.Transparent, 0.0f));
            spriteBatch.DrawString(spriteFountN, "ENCHANTMENT UPGRADES", new Vector2(startX - 110 + 200, startY - 85), Color.Lerp(Color.White, Color.Red, 0.75f));

            // incLcnt is the row counter and the spell index at once. incLVL is not cleared
            // between rows, so a row that matches none of the four types below shows the level
            // text of the last row that did.
            int incLcnt = 0;
            string incLVL = "";
            foreach (string menuItem in menuItems)
            {
                // The shown level is the gun's base level for this ammo, plus the rune boost for
                // this one spell, plus the boost to all skills. For example, base 2, single boost
                // 1 and all-skills boost 1 give ": L4".
                if (incLcnt == (int)eeBulletType.Savage) // savage
                {
                    incLVL = ": L" + (gunManager.ownedGuns[gunManager.equippedGun].sSavageAmmoLvl + runeManager.runeEffects[(int)eeRuneEffects.BoostSingleFoc] + runeManager.runeEffects[(int)eeRuneEffects.BoostAllSkills]).ToString(""); // rune savage then rune upgrade to spell
                }
                if (incLcnt == (int)eeBulletType.Vamp) // vamp
                {
                    incLVL = ": L" + (gunManager.ownedGuns[gunManager.equippedGun].sVampAmmoLvl + runeManager.runeEffects[(int)eeRuneEffects.BoostSingleVamp] + runeManager.runeEffects[(int)eeRuneEffects.BoostAllSkills]).ToString("");
                }
                if (incLcnt == (int)eeBulletType.Stasis) // static
                {
                    incLVL = ": L" + (gunManager.ownedGuns[gunManager.equippedGun].sStasisAmmoLvl + runeManager.runeEffects[(int)eeRuneEffects.BoostSingleStas] + runeManager.runeEffects[(int)eeRuneEffects.BoostAllSkills]).ToString("");
                }
                if (incLcnt == (int)eeBulletType.Wounding) // wounding
                {
                    incLVL = ": L" + (gunManager.ownedGuns[gunManager.equippedGun].sWoundingAmmoLvl + runeManager.runeEffects[(int)eeRuneEffects.BoostSingleBurn] + runeManager.runeEffects[(int)eeRuneEffects.BoostAllSkills]).ToString("");
                }
                // The row text is name, level, description, then mana cost with "MP"; this is the
                // black shadow one pixel up and left of the white text on the next line.
                spriteBatch.DrawString(spriteFountN, menuItems[incLcnt] + incLVL + ", " + menuManager.txtBulletDescriptions[incLcnt] + " " + GunStatic.MANA_COST[incLcnt] + "MP", new Vector2(startX + incFB - 1, startY + incUD * incLcnt - 1), Color.Lerp(Color.Black, Color.Transparent, 0.0f));
                spriteBatch.DrawString(spriteFountN, menuItems[incLcnt] + incLVL + ", " + menuManager.txtBulletDescriptions[incLcnt] + " " + GunStatic.MANA_COST[incLcnt] + "MP", new Vector2(startX + incFB, startY + incUD * incLcnt), Color.Lerp(Color.White, Color.Red, 0.0f));

                // Only the selected row adds the upgrade prompt, and it goes to a fixed screen
                // spot (500, 375) that does not move with startX or startY.
                if (menuManager.currentSelection == incLcnt)
                {
                    int incStatW = 500;
                    int incStatH = 375;
                    // A spell can still be upgraded while its stored level is below its maximum.
                    // The cost comes from CalculateCost with the level minus one and twice the
                    // gun's costSpells.
                    if (GunStatic.SPELL_STATS_MAX[incLcnt] > GunStatic.SPELL_STATS_LVL[incLcnt])
                    {
                        spriteBatch.DrawString(spriteFountN, "Press A to upgrade.\nCost: " + gunManager.ownedGuns[gunManager.equippedGun].CalculateCost(GunStatic.SPELL_STATS_LVL[incLcnt] - 1, gunManager.ownedGuns[gunManager.equippedGun].costSpells*2), new Vector2(incStatW -1, incStatH -1), Color.Lerp(Color.Black, Color.Transparent, 0.0f));
                        spriteBatch.DrawString(spriteFountN, "Press A to upgrade.\nCost: " + gunManager.ownedGuns[gunManager.equippedGun].CalculateCost(GunStatic.SPELL_STATS_LVL[incLcnt] - 1, gunManager.ownedGuns[gunManager.equippedGun].costSpells*2), new Vector2(incStatW , incStatH ), Color.Lerp(Color.White, Color.Red, 0.0f));
                    }
                    // This test is the exact opposite of the one above, so exactly one of the two
                    // messages is drawn for the selected row.
                    if (!(GunStatic.SPELL_STATS_MAX[incLcnt] > GunStatic.SPELL_STATS_LVL[incLcnt]))
                    {
                        // The maxed-out text is moved 15 pixels left of the upgrade prompt's
                        // position.
                        spriteBatch.DrawString(spriteFountN, "This spell is maxed out.", new Vector2(-15+incStatW - 1, incStatH - 1), Color.Lerp(Color.Black, Color.Transparent, 0.0f));
                        spriteBatch.DrawString(spriteFountN, "This spell is maxed out.", new Vector2(-15+incStatW , incStatH), Color.Lerp(Color.White, Color.Red, 0.0f));
                    }

                }

                // The spell icon is a 40 by 40 box 50 pixels left of the row text. The selected
                // icon pulses between 0.5 and 0.75 of the way to red as |sin(rotateM)| swings from
                // 0 to 1, while the others are drawn half faded toward transparent.
                if (incLcnt == menuManager.currentSelection)
                    spriteBatch.Draw(texShots[incLcnt],
                    new Rectangle(-50 + startX + incFB, startY + incUD * incLcnt, 40, 40),
                    Color.Lerp(Color.White, Color.Red, 0.5f + 0.25f * (float)Math.Abs(Math.Sin(rotateM))));
                else
                    spriteBatch.Draw(texShots[incLcnt],
                    new Rectangle(-50 + startX + incFB, startY + incUD * incLcnt, 40, 40),
                    Color.Lerp(Color.White, Color.Transparent, 0.5f));

                // The counter moves on for every row, so it stays in step with the foreach item.
                incLcnt++;
            }
            
        }

        /// <summary>
        /// Shows the name, owned count and effect of the one rune type at runDisplayOffset in
        /// runesIDDisplay, at a fixed spot (260, 315). runDisplayOffset is cast to int, so any
        /// fraction is dropped before indexing.
        /// </summary>
        public void DrawMenuRunes()
        {
            int incStartX = 260;
            int incStartY = 315;
            

            // With no rune types to show, the runesIDDisplay lookups are skipped and a notice is
            // drawn in their place.
            if(runeManager.numRuneTypesOwned > 0)
                {
                    // The rune id from runesIDDisplay indexes txtRunes, numRunesByType and
                    // txtRunesDesc, so all three must cover every id that list can hold.
                    spriteBatch.DrawString(spriteFountN, RuneStatic.txtRunes[runeManager.runesIDDisplay[(int)runeManager.runDisplayOffset]] + " (x" + runeManager.numRunesByType[runeManager.runesIDDisplay[(int)runeManager.runDisplayOffset]] + ")\nEffect: " + RuneStatic.txtRunesDesc[runeManager.runesIDDisplay[(int)runeManager.runDisplayOffset]], new Vector2(incStartX - 1, incStartY - 1), Color.Lerp(Color.Black, Color.Transparent, 0.0f));
                    spriteBatch.DrawString(spriteFountN, RuneStatic.txtRunes[runeManager.runesIDDisplay[(int)runeManager.runDisplayOffset]] + " (x" + runeManager.numRunesByType[runeManager.runesIDDisplay[(int)runeManager.runDisplayOffset]] + ")\nEffect: " + RuneStatic.txtRunesDesc[runeManager.runesIDDisplay[(int)runeManager.runDisplayOffset]], new Vector2(incStartX, incStartY), Color.Lerp(Color.White, Color.Red, 0.0f));
                    // The soul value and convert prompt appear only in the Inventory submenu, not
                    // while equipping.
                    if (menuManager.currentSubMenu == (int)eeMMGameMenu.Inventory)
                    {
                        // The soul value rises with the rune id as id * 200 + 200, so id 0 is
                        // worth 200 and id 3 is worth 800.
                        spriteBatch.DrawString(spriteFountN, "Soul Value: " + (runeManager.runesIDDisplay[(int)runeManager.runDisplayOffset] * 200 + 200).ToString(), new Vector2(incStartX - 1 + 200, incStartY - 1 + 180), Color.Lerp(Color.Black, Color.Transparent, 0.0f));
                        spriteBatch.DrawString(spriteFountN, "Soul Value: " + (runeManager.runesIDDisplay[(int)runeManager.runDisplayOffset] * 200 + 200).ToString(), new Vector2(incStartX + 200, incStartY + 180), Color.Lerp(Color.White, Color.Red, 0.0f));
                        spriteBatch.DrawString(spriteFountN, "X - Convert to Souls", new Vector2(incStartX - 1 + 200, incStartY - 1 + 220), Color.Lerp(Color.Black, Color.Transparent, 0.0f));
                        spriteBatch.DrawString(spriteFountN, "X - Convert to Souls", new Vector2(incStartX + 200, incStartY + 220), Color.Lerp(Color.White, Color.Red, 0.0f));
                    }
                }
            else
            {
                spriteBatch.DrawString(spriteFountN, "No runes owned, or all are equipped.", new Vector2(incStartX - 1, incStartY - 1), Color.Lerp(Color.Black, Color.Transparent, 0.0f));
                spriteBatch.DrawString(spriteFountN, "No runes owned, or all are equipped.", new Vector2(incStartX, incStartY), Color.Lerp(Color.White, Color.Red, 0.0f));
            }
        }

        /// <summary>
        /// Draws the equip prompts at fixed spots and the text for the currently selected slot.
        /// Slots are 86 pixels apart starting at y 142, so slot 2 is at y 314. currentSelection
        /// must be a valid index into equippedRunes.
        /// </summary>
        public void DrawMenuRunesEquip()
        {
            int incStartX = 260;
            int incStartY = 142;
            int incIncrement = 86;
            

            // Both prompts sit 200 pixels right of the slot column, at y 492 and y 532 once the
            // offsets are added.
            spriteBatch.DrawString(spriteFountN, "A - Equip Rune", new Vector2(incStartX - 1 + 200, incStartY - 1 + 380 - 30), Color.Lerp(Color.Black, Color.Transparent, 0.0f));
            spriteBatch.DrawString(spriteFountN, "A - Equip Rune", new Vector2(incStartX + 200, incStartY + 380 - 30), Color.Lerp(Color.White, Color.Red, 0.0f));
            spriteBatch.DrawString(spriteFountN, "X - Remove Rune", new Vector2(incStartX - 1 + 200, incStartY - 1 + 420 - 30), Color.Lerp(Color.Black, Color.Transparent, 0.0f));
            spriteBatch.DrawString(spriteFountN, "X - Remove Rune", new Vector2(incStartX + 200, incStartY + 420 - 30), Color.Lerp(Color.White, Color.Red, 0.0f));
            // A negative entry in equippedRunes marks an empty slot; any other value is a rune id
            // used to index the rune text tables.
            if (!(runeManager.equippedRunes[menuManager.currentSelection] < 0))
            {
                spriteBatch.DrawString(spriteFountN, RuneStatic.txtRunes[runeManager.equippedRunes[menuManager.currentSelection]] + "\nEffect: " + RuneStatic.txtRunesDesc[runeManager.equippedRunes[menuManager.currentSelection]], new Vector2(incStartX - 1, incStartY - 1 + incIncrement * menuManager.currentSelection), Color.Lerp(Color.Black, Color.Transparent, 0.0f));
                spriteBatch.DrawString(spriteFountN, RuneStatic.txtRunes[runeManager.equippedRunes[menuManager.currentSelection]] + "\nEffect: " + RuneStatic.txtRunesDesc[runeManager.equippedRunes[menuManager.currentSelection]], new Vector2(incStartX, incStartY + incIncrement*menuManager.currentSelection), Color.Lerp(Color.White, Color.Red, 0.0f));
            }
            else
            {
                // "Empty" is one line, so it is moved 15 pixels down compared with the two-line
                // name and effect text.
                spriteBatch.DrawString(spriteFountN, "Empty", new Vector2(incStartX - 1, incStartY - 1 + incIncrement * menuManager.currentSelection+15), Color.Lerp(Color.Black, Color.Transparent, 0.0f));
                spriteBatch.DrawString(spriteFountN, "Empty", new Vector2(incStartX, incStartY + incIncrement * menuManager.currentSelection+15), Color.Lerp(Color.White, Color.Red, 0.0f));
            }


        }


        /// <summary>
        /// Walks loot.matLoot while a counter indexes the parallel lootAlive and lootTypes arrays.
        /// A type of -1 is drawn as a sphere with a soul particle, and a type of 0 or more is a
        /// rune id drawn with the rune model, its colour and two orbiting red particles. The soul
        /// beacon arrow is drawn last, whether or not any loot is alive.
        /// </summary>
        private void DrawLootANDSoulBeconANDKeys()
        {
            int incLootCount;

            incLootCount = 0;
            foreach (Matrix matLootLCL in loot.matLoot)
            {
                if (loot.lootAlive[incLootCount])
                {
                    if (loot.lootTypes[incLootCount] == -1)
                    {
                        // Only the sphere model is skipped when the camera is zoomed out, because
                        // the if without braces covers just this call; the soul particle below is
                        // still added.
                        if(!GameManager.cameraZoomOut)
                        DrawNormLoot(spheres, ship.World.Translation + ship.World.Forward, 0.2f, matLootLCL, 0.0f, 0, incLootCount,
                            true, true);
                        ps_Soul.AddParticle(matLootLCL.Translation, Vector3.Zero);
                    }
                    if (loot.lootTypes[incLootCount] >= 0)
                    {
                        // The offset argument uses the same formula as the rune list in DrawRunes:
                        // down by index / 5, up by runDisplayOffset / 5, and half a unit to the
                        // ship's left.
                        DrawNormRunesLoot(modRunes[0], ship.World.Translation + ship.World.Forward, 0.35f, matLootLCL, 0, 0, incLootCount, true, true,
                            ship.World.Down * (float)incLootCount / 5.0f + ship.World.Up * runeManager.runDisplayOffset / 5.0f + ship.World.Left / 2.0f,
                            RuneStatic.GetRuneCmod(loot.lootTypes[incLootCount]), loot.lootTypes[incLootCount]);

                        /* Draw Particles If Rune */
                        ps_RedBig.AddParticle(matLootLCL.Translation + new Vector3((float)Math.Sin(rotate * 100), (float)Math.Sin(rotate * 100) - 0.25f, (float)Math.Cos(rotate * 100)) / 2.0f, Matrix.Identity.Up * 5.0f);
                        // Both red particles circle the loot within half a unit, driven by sin and
                        // cos of rotate * 100, with different phase shifts so they do not overlap.
                        // Each is lowered 0.25 before halving and rises at speed 5.
                        ps_RedBig.AddParticle(matLootLCL.Translation + new Vector3((float)Math.Sin(rotate * 100 + 1.85f), (float)Math.Sin(rotate * 100 + 3.14f) - 0.25f, (float)Math.Cos(rotate * 100 + 3.14f)) / 2.0f, Matrix.Identity.Up * 5.0f);
                        /* Draw Particles If Rune End */
                    }

                }
                // The counter advances for dead loot too, which keeps it aligned with lootAlive
                // and lootTypes.
                incLootCount++;
            }


            // The beacon arrow floats 6 units above soulBeconOffSet at scale 0.5 in normal view
            // and 2.0 when zoomed out. The two conditions are opposites, so exactly one arrow is
            // drawn.
            if(!GameManager.cameraZoomOut)
            DrawNormEGunsBullet(modArrow, ship.World.Translation + ship.World.Forward, 0.5f,
                Matrix.CreateTranslation(GameManager.soulBeconOffSet + new Vector3(0, 6.0f, 0)) * Matrix.Identity,
                Matrix.CreateTranslation(GameManager.soulBeconOffSet + new Vector3(0, 6.0f, 0)) * Matrix.Identity,
                0, 0, 0, true, true, 0.0f);
            if(GameManager.cameraZoomOut)
            DrawNormEGunsBullet(modArrow, ship.World.Translation + ship.World.Forward, 2.0f,
                Matrix.CreateTranslation(GameManager.soulBeconOffSet + new Vector3(0, 6.0f, 0)) * Matrix.Identity,
                Matrix.CreateTranslation(GameManager.soulBeconOffSet + new Vector3(0, 6.0f, 0)) * Matrix.Identity,
                0, 0, 0, true, true, 0.0f);
        }

        /// <summary>
        /// Draws rune models in front of the ship while a rune menu is open. Both blocks place
        /// models relative to ship.World, so the models move and turn with the ship.
        /// </summary>
        private void DrawRunes()
        {
            /* Rune Displaying Beta */
            int incLcnt1 = 0;
            // In the Inventory submenu, or while equipNow is set, one model per owned rune type is
            // drawn at scale 0.05. Each is stacked a fifth of a unit lower than the one before and
            // shifted up by runDisplayOffset / 5, so changing the offset scrolls the whole column.
            if (((GameManager.menuVisible && menuManager.currentSubMenu == (int)eeMMGameMenu.Inventory) || runeManager.equipNow == true))
            {
                while (incLcnt1 < runeManager.numRuneTypesOwned)
                {
                    DrawNormRunes(modRunes[0], ship.World.Translation + ship.World.Forward, 0.05f, Matrix.Identity * ship.World, 0, 0, incLcnt1, true, true,
                        ship.World.Down * (float)(incLcnt1) / 5.0f + ship.World.Up * runeManager.runDisplayOffset / 5.0f + ship.World.Left / 2.0f,
                        RuneStatic.GetRuneCmod(runeManager.runesIDDisplay[incLcnt1]), runeManager.runesIDDisplay[incLcnt1]);

                    incLcnt1++;
                }
            }

            int incRuneEquippedLoop = 0;
            // The equip submenu shows exactly four slots, so equippedRunes needs at least four
            // entries; this block is skipped while equipNow is set, when the block above draws
            // instead.
            if (((GameManager.menuVisible && menuManager.currentSubMenu == (int)eeMMGameMenu.EquipRunes && !runeManager.equipNow)))
            {
                while (incRuneEquippedLoop < 4)
                {
                    float incLarger;
                    // Unselected slots use scale 0.04, and the selected slot is enlarged to 0.05.
                    incLarger = 0.05f - 0.01f;
                    
                    if (menuManager.currentSelection == incRuneEquippedLoop)
                        incLarger = 0.05f;

                    // A slot holding -1 gets a fixed colour vector and id 12 in place of the
                    // GetRuneCmod lookup. Slots are spaced a tenth of a unit apart, half the
                    // spacing of the inventory column.
                    if (!(runeManager.equippedRunes[incRuneEquippedLoop] == -1))
                        DrawNormRunesEquipped(modRunes[0], ship.World.Translation + ship.World.Forward, incLarger, Matrix.Identity * ship.World, 0, 0, incRuneEquippedLoop, true, true,
                        ship.World.Down * (float)(incRuneEquippedLoop) / 10.0f + ship.World.Up * 1.0f / 5.0f + ship.World.Left / 2.0f,
                        RuneStatic.GetRuneCmod(runeManager.equippedRunes[incRuneEquippedLoop]), runeManager.equippedRunes[incRuneEquippedLoop]);
                    else
                        DrawNormRunesEquipped(modRunes[0], ship.World.Translation + ship.World.Forward, incLarger, Matrix.Identity * ship.World, 0, 0, incRuneEquippedLoop, true, true,
                        ship.World.Down * (float)(incRuneEquippedLoop) / 10.0f + ship.World.Up * 1.0f / 5.0f + ship.World.Left / 2.0f,
                        new Vector4(-1.0f, -0.5f, -0.5f, -0.5f), 12);

                    incRuneEquippedLoop++;
                }
            }

        }

        /// <summary>
        /// Walks every enemy group, and every enemy matrix in each group, with counters that index
        /// the group's parallel enemiesAlive and bleedTime arrays. Only live enemies nearer to the
        /// ship than GameManager.AIActive get particles, so distant enemies add no particle load.
        /// </summary>
        private void DrawEnemies()
        {
            int incEnemyGroups;
            int incEnemyCount;
            incEnemyGroups = 0;
            foreach (EnemyGroupN incEnemy in enemyManager.enemyGroups)
            {
                incEnemyCount = 0;
                foreach (Matrix matEnemeCLCL in enemyManager.enemyGroups[incEnemyGroups].matEnemes)
                {
                    if (enemyManager.enemyGroups[incEnemyGroups].enemiesAlive[incEnemyCount])
                    {
                        // Two large red particles are placed 1.5 units ahead of and 0.5 above each
                        // nearby enemy and drift down at speed 2.
                        if(CenterDistance.DistanceV(ship.World.Translation, matEnemeCLCL.Translation) < GameManager.AIActive)
                        {
                        ps_RedVeryBig.AddParticle(enemyManager.enemyGroups[incEnemyGroups].matEnemes[incEnemyCount].Translation + enemyManager.enemyGroups[incEnemyGroups].matEnemes[incEnemyCount].Forward * 1.5f + enemyManager.enemyGroups[incEnemyGroups].matEnemes[incEnemyCount].Up * 0.5f, Matrix.Identity.Down * 2f);
                        ps_RedVeryBig.AddParticle(enemyManager.enemyGroups[incEnemyGroups].matEnemes[incEnemyCount].Translation + enemyManager.enemyGroups[incEnemyGroups].matEnemes[incEnemyCount].Forward * 1.5f + enemyManager.enemyGroups[incEnemyGroups].matEnemes[incEnemyCount].Up * 0.5f, Matrix.Identity.Down * 2f);
                        // A bleeding enemy gets three more particles rising at speed 10, one ahead
                        // and one half a unit to each side. These are skipped when zoomed out.
                        if (enemyManager.enemyGroups[incEnemyGroups].bleedTime[incEnemyCount] > 0 && !GameManager.cameraZoomOut)
                        {
                            ps_RedBig.AddParticle(enemyManager.enemyGroups[incEnemyGroups].matEnemes[incEnemyCount].Translation + enemyManager.enemyGroups[incEnemyGroups].matEnemes[incEnemyCount].Forward * 1.5f + enemyManager.enemyGroups[incEnemyGroups].matEnemes[incEnemyCount].Up * 0.5f, Matrix.Identity.Up * 10f);
                            ps_RedBig.AddParticle(enemyManager.enemyGroups[incEnemyGroups].matEnemes[incEnemyCount].Translation + enemyManager.enemyGroups[incEnemyGroups].matEnemes[incEnemyCount].Left * 0.5f + enemyManager.enemyGroups[incEnemyGroups].matEnemes[incEnemyCount].Forward * 1f, Matrix.Identity.Up * 10f);
                            ps_RedBig.AddParticle(enemyManager.enemyGroups[incEnemyGroups].matEnemes[incEnemyCount].Translation + enemyManager.enemyGroups[incEnemyGroups].matEnemes[incEnemyCount].Right * 0.5f + enemyManager.enemyGroups[incEnemyGroups].matEnemes[incEnemyCount].Forward * 1f, Matrix.Identity.Up * 10f);
                        }
                        }
                    }
                        // The enemy counter advances for dead and distant enemies as well, keeping
                        // it aligned with matEnemes.
                        incEnemyCount++;
                }
                incEnemyGroups++;
            }
            // While drawExplosion is set, each call queues one particle and advances
            // drawExplosionCurrentTime. The flag clears once the count passes
            // drawExplosionTimeLimit, so a count starting at 0 with a limit of 30 gives 31
            // particles. This method never resets the count, so a new explosion runs its full
            // length only if the count is reset wherever drawExplosion is set.
            if (GameManager.drawExplosion)
            {
                ps_RedVeryBig.AddParticle(GameManager.drawExplosionTrans, Matrix.Identity.Up * 5f);

                GameManager.drawExplosionCurrentTime++;
                if (GameManager.drawExplosionCurrentTime > GameManager.drawExplosionTimeLimit)
                    GameManager.drawExplosion = false;
            }
        }

        /// <summary>
        /// Draws the bullets of the equipped gun along with their particle trails and spell
        /// effects. Nothing is drawn while zoomed out.
        /// </summary>
        private void DrawBullets()
        {
            if (!GameManager.cameraZoomOut)
            {
            // incHACK indexes bulletsAlive, matBullets and matCompare in step with the
            // forwardFactor entry the loop is visiting.
            int incHACK = 0;

            foreach (float forward3 in gunManager.ownedGuns[gunManager.equippedGun].forwardFactor)
            {
                if (gunManager.ownedGuns[gunManager.equippedGun].bulletsAlive[incHACK])
                {
                    DrawNormEGunsBullet(modBullet, ship.World.Translation + ship.World.Forward, 1.0f,
                        gunManager.ownedGuns[gunManager.equippedGun].matBullets[incHACK],
                        gunManager.ownedGuns[gunManager.equippedGun].matCompare[incHACK],
                        0, 0, 0, true, true, gunManager.ownedGuns[gunManager.equippedGun].forwardFactor[incHACK]);

                    // Multiplying by scale 1 and then a translation keeps the bullet's orientation
                    // and shifts its position by forwardFactor * 1.2 along the bullet's forward, 1
                    // to its right and 0.6 down. A forwardFactor of 10 therefore puts the trail
                    // point 12 units ahead.
                    Matrix incBull = gunManager.ownedGuns[gunManager.equippedGun].matBullets[incHACK] * Matrix.CreateScale(1.0f) * Matrix.CreateTranslation(gunManager.ownedGuns[gunManager.equippedGun].matBullets[incHACK].Forward * gunManager.ownedGuns[gunManager.equippedGun].forwardFactor[incHACK] * 1.2f + gunManager.ownedGuns[gunManager.equippedGun].matBullets[incHACK].Right * 1f + gunManager.ownedGuns[gunManager.equippedGun].matBullets[incHACK].Down * 0.6f);
                    ps_RedMatrix.AddParticle(incBull.Translation, Vector3.Zero);
                    ps_Soul.AddParticle(incBull.Translation, Vector3.Zero);
                    // While forwardFactor is below 5, an extra rising soul particle is placed
                    // behind the bullet. It is shifted by ship.translate * 3 and by half the right
                    // thumbstick's X, so player input moves it.
                    if (gunManager.ownedGuns[gunManager.equippedGun].forwardFactor[incHACK] < 5.0f)
                    {
                        ps_Soul.AddParticle(incBull.Translation + ship.translate * 3f + incBull.Backward * 2f + incBull.Right * currentGamePadState.ThumbSticks.Right.X/2f, Matrix.Identity.Up * 2f);
                    }
                    // Spell effects are added only when the shot both had enough mana and has a
                    // spell active; spellActiveID picks the pattern.
                    if (gunManager.ownedGuns[gunManager.equippedGun].hadEnoughMana && gunManager.ownedGuns[gunManager.equippedGun].spellActive)
                    {
                        if (gunManager.ownedGuns[gunManager.equippedGun].spellActiveID == (int)eeBulletType.Vamp) //vamp
                        {
                            ps_Soul.AddParticle(incBull.Translation, Vector3.Zero);
                            // The three outer particles sit one unit out in the bullet's own
                            // frame, at angles from sin and cos of forwardFactor / 20, so they
                            // turn as forwardFactor changes. At forwardFactor 0, sin is 0 and cos
                            // is 1, which puts them straight Up, Down and Left.
                            ps_Soul.AddParticle(incBull.Translation + (float)Math.Sin(gunManager.ownedGuns[gunManager.equippedGun].forwardFactor[incHACK] / 20.0f) * incBull.Left + (float)Math.Cos(gunManager.ownedGuns[gunManager.equippedGun].forwardFactor[incHACK] / 20.0f) * incBull.Up, Vector3.Zero);
                            ps_Soul.AddParticle(incBull.Translation + (float)Math.Sin(gunManager.ownedGuns[gunManager.equippedGun].forwardFactor[incHACK] / 20.0f) * incBull.Right + (float)Math.Cos(gunManager.ownedGuns[gunManager.equippedGun].forwardFactor[incHACK] / 20.0f) * incBull.Down, Vector3.Zero);
                            ps_Soul.AddParticle(incBull.Translation + (float)Math.Sin(gunManager.ownedGuns[gunManager.equippedGun].forwardFactor[incHACK] / 20.0f) * incBull.Down + (float)Math.Cos(gunManager.ownedGuns[gunManager.equippedGun].forwardFactor[incHACK] / 20.0f) * incBull.Left, Vector3.Zero);
                        }
                        if(gunManager.ownedGuns[gunManager.equippedGun].spellActiveID == (int)eeBulletType.Stasis) // static
                        {
                            // Stasis sends four particles outward along the world axes down, up,
                            // left and right at speed 5, ignoring the bullet's orientation.
                            ps_RedBig.AddParticle(incBull.Translation, Matrix.Identity.Down * 5f);
                            ps_RedBig.AddParticle(incBull.Translation, Matrix.Identity.Up * 5f);
                            ps_RedBig.AddParticle(incBull.Translation, Matrix.Identity.Left * 5f);
                            ps_RedBig.AddParticle(incBull.Translation, Matrix.Identity.Right * 5f);
                        }
                        if (gunManager.ownedGuns[gunManager.equippedGun].spellActiveID == (int)eeBulletType.Wounding) // wounding
                        {
                            // Wounding sends three particles upward, two at speed 10 and one at
                            // speed 5.
                            ps_RedBig.AddParticle(incBull.Translation, Matrix.Identity.Up * 10f);
                            ps_RedBig.AddParticle(incBull.Translation, Matrix.Identity.Up * 10f);
                            ps_RedBig.AddParticle(incBull.Translation, Matrix.Identity.Up * 5f);
                        }
                        if (gunManager.ownedGuns[gunManager.equippedGun].spellActiveID == (int)eeBulletType.Savage) // savage
                        {
                            ps_RedBig.AddParticle(incBull.Translation, Vector3.Zero);
                            // Savage uses the same rotating four-point pattern as Vamp, with large
                            // red particles in place of soul particles.
                            ps_RedBig.AddParticle(incBull.Translation + (float)Math.Sin(gunManager.ownedGuns[gunManager.equippedGun].forwardFactor[incHACK] / 20.0f) * incBull.Left + (float)Math.Cos(gunManager.ownedGuns[gunManager.equippedGun].forwardFactor[incHACK] / 20.0f) * incBull.Up, Vector3.Zero);
                            ps_RedBig.AddParticle(incBull.Translation + (float)Math.Sin(gunManager.ownedGuns[gunManager.equippedGun].forwardFactor[incHACK] / 20.0f) * incBull.Right + (float)Math.Cos(gunManager.ownedGuns[gunManager.equippedGun].forwardFactor[incHACK] / 20.0f) * incBull.Down, Vector3.Zero);
                            ps_RedBig.AddParticle(incBull.Translation + (float)Math.Sin(gunManager.ownedGuns[gunManager.equippedGun].forwardFactor[incHACK] / 20.0f) * incBull.Down + (float)Math.Cos(gunManager.ownedGuns[gunManager.equippedGun].forwardFactor[incHACK] / 20.0f) * incBull.Left, Vector3.Zero);
                        }
                    }
                }
                // The bullet counter advances for every slot, live or not, keeping it aligned with
                // the gun's parallel arrays.
                incHACK++;
            }


            }
        }

        /// <summary>
        /// Copies the camera's current view and projection into all five particle systems. The
        /// particles queued by the other methods are drawn with these matrices, so this should run
        /// after the camera changes and before the systems draw.
        /// </summary>
        private void PS_SetCamera()
        {
            explosionParticles.SetCamera(camera.View, camera.Projection);
            ps_RedBig.SetCamera(camera.View, camera.Projection);
            ps_RedVeryBig.SetCamera(camera.View, camera.Projection);
            ps_Soul.SetCamera(camera.View, camera.Projection);
            ps_RedMatrix.SetCamera(camera.View, camera.Projection);
        }
    }
}
