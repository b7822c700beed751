using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;


namespace TheNeverEndingGame
{
    /// <summary>
    /// Drives every in-game menu from one Update call; currentMenu, currentSubMenu and
    /// currentSelection together select the screen and the highlighted row.
    /// </summary>
    class MenuManager
    {
        /// <summary>
        /// Sub-menu numbers, as in eeMMGameMenu. Constants, because currentSubMenu is an int.
        /// </summary>
        public static class Menu
        {
            public const int Instructions = (int)eeMMGameMenu.ShowControls;
        }

        public int currentMenu = 0; //Primary menu selection
        public int currentSelection = 0; //Menu Selection UP/DOWN
        public int currentSubMenu = -1; //Sub Menu selection when -1 sub menu is not active
        /// <summary>
        /// Frames the menu must stay visible before input is read, so the button that opened it is
        /// not also taken as a menu choice.
        /// </summary>
        public int fromZoomMenuDelay = 18; // Delay beteween soul beaco zoom menu and the actual menu Screen
        public int fromZoomMenuCurrent = 0; //counter for above DELAY
        /// <summary>
        /// Set only after fromZoomMenuCurrent passes fromZoomMenuDelay; with a delay of 18, input
        /// is ignored for the first 18 frames after opening.
        /// </summary>
        public bool menuActive = false; //True if MENUVISIBLE is true but not inside SubMenu
     

        public String[] txtGameMenu = { "Weapon Upgrades", "Bullet Enchantments", "Equip Runes", "Inventory", "Show Controls"}; //Equipping 2 Runes pools Stats together "Game Menu" menu options on The Beacon. 
        public String[] txtGunUpgrades = { "Bane Rifle", "Hellfire" };  //Guns available to UPGRADE
        public String[] txtBulletEnchantments = { "Vampire Bite", "Stasis", "Focused Shot", "Soul Burn" };   //Which Craftable BulletEnchant you want to use
        public String[] txtBulletDescriptions = { "Absorbs life from enemy.", "Slows enemy movement.", "Shots deal extra damage.", "Deals damage per second." }; //Each craftable Bullet Enchant Description
        public String[] txtGunStats = { "Damage", "Fire Rate", "Capacity" };   //3 Values that can be Increased on your chosen Gun
        public String[] txtSoulBeacon = { "Transport","Craft Items","Save Game", "Load Last Save" }; //SoulCrafting options
        public String[] txtLevels = { "Continue to Next Cavern", "Continue to Next Cavern", "Continue to Next Cavern", "Continue to Next Cavern", "Continue to Next Cavern", "Continue to Next Cavern", "Continue to Next Cavern", "Continue to Next Cavern", "Continue to Next Cavern", "Continue to Next Cavern" }; //Teleport options to levels (you've already visited)
        public String[] txtOpening = { "Where am I?\nMy head hurts, I... must have fell.\nI was exploring a cave with my friends.\nNow I'm alone, this is scary.\nGood I still have my lantern.\nWait!  What's that?  A rusty old pickaxe.\n...and a dusty old map.\nOh no! My climbing gear is damaged.\nIf I can gather enough resources,\nI might be able craft some useful items\nand find a way out of here...\nControls: X - Use Pickaxe, A - Jump, B - Map\n                                 A - Continue" };
        public String[] txtControls = { "Controls:A - Jump\nX - Use pickaxe\nB - Map\njust stayed home and played video games.\nI'm alone now, this is scary.\nGood I still have my lantern.\nWait!  What's that?  A rusty old pickaxe.\n...and a dusty old map.\nOh no! My climbing gear is damaged.\nIf I can gather enough resources,\nI might be able to repair it and find a way out of here.\nI need to find a way out of here...\n                                 A - Continue" };
        public String[] txtCredits = { "The map says this is the exit...\nI dont see a way out...\nNo... I cant die in this mine!\nWait... is that a light?\nYes!  I see it, daylight!\nI've made it!  I'm alive!\n(Life is so fragile...\nLive every day like it's your last!\nIf you like my game please give it 5 stars)" };
        public String[] txtGameSave = { "GAME SAVED" };

        public MenuManager()
        {
        }

        public void Update(InputManager inputManager, GunManager gunM, RuneManager runeM)
        {
            // timeFromMenu counts frames since the menu closed and is zeroed every frame while the
            // menu is shown.
            if (!GameManager.menuVisible) GameManager.timeFromMenu++;

            if (GameManager.menuVisible) 
            {
                fromZoomMenuCurrent++;
                if (fromZoomMenuCurrent > fromZoomMenuDelay) menuActive = true;
                GameManager.timeFromMenu = 0;
            }

            //Y Pressed on the BEACON NOW
            bool correctPosition = inputManager.YPressed && !GameManager.cameraZoomOut && !GameManager.isPaused && GameManager.soulBeaconClose && !GameManager.menuVisible;
            if (correctPosition) {
                // On level 9 the credits flag is set when the beacon is used, whether or not the
                // menu then opens.
                if (LMBeta.currentLevel == 9) GameManager.showCredits = true;
                if (!GameManager.gameWon) {
                    // A is cleared so the same press is not read as a selection in the beacon
                    // menu.
                    inputManager.APressed = false;
                    GameManager.menuVisible = !GameManager.menuVisible; //ACTIVATE THE SOULBEACON MENU NOW
                    currentMenu = 1;
                    fromZoomMenuCurrent = 0;
                    currentSelection = 0;
                    // The beacon always opens on submenu 6, never on the game menu (-1).
                    currentSubMenu = (int)eeMMGameMenu.SoulBeaconMain; //6 is theBEACON
                    menuActive = false;
                    runeM.runDisplayOffset = 0;
                    GameManager.showMSGActivateSoulBeacon = false;
                    GameManager.soulBeaconActive = true;
                }
            }
            // Every submenu below is a separate if, not else-if, so a submenu changed in one block
            // can also run its own block in the same frame.
            if (currentMenu == 1 && menuActive && GameManager.menuVisible)
            {

                //GAME MENU SELECTION
                if (currentSubMenu == -1)
                {
                    if (inputManager.upPressed) { currentSelection--; SoundManager.AddSound(14); }
                    if (inputManager.downPressed) { currentSelection++; SoundManager.AddSound(14); }
                    // Wraps the row index: moving up from row 0 lands on the last row, and moving
                    // down from the last row lands on row 0.
                    this.MenuLRCycle(txtGameMenu.Length);

                    //GunUpgradeSub
                    if (currentSelection == 0 && inputManager.APressed) { inputManager.APressed = false;
                        currentSelection = 0; currentSubMenu = (int)eeMMGameMenu.WeaponUpgrades;
                    }

                    //BulletFunction
                    if (currentSelection == 1 && inputManager.APressed) { inputManager.APressed = false;
                        currentSelection = 0; currentSubMenu = (int)eeMMGameMenu.BulletEnchantments;
                    }
                    //Equip Runes Submenu
                    if (currentSelection == 2 && inputManager.APressed) { inputManager.APressed = false;
                        currentSelection = 0; currentSubMenu = (int)eeMMGameMenu.EquipRunes;
                    }

                    //INVENTORY Submenu
                    if (currentSelection == 3 && inputManager.APressed) { inputManager.APressed = false;
                        currentSelection = 0; currentSubMenu = (int)eeMMGameMenu.Inventory;
                    }

                    //Controls
                    if (currentSelection == 4 && inputManager.APressed)
                    {
                        inputManager.APressed = false;
                        // Submenu 9 only listens for B; the controls text is drawn elsewhere.
                        currentSelection = 0; currentSubMenu = Menu.Instructions;
                    }

                    //EXIT MENU
                    if (inputManager.BPressed) { inputManager.BPressed = false; GameManager.menuVisible = false; menuActive = false; currentSubMenu = -1; }
                }


                //GUN UPGRADE MENU
                if (currentSubMenu == (int)eeMMGameMenu.WeaponUpgrades){
                    if (inputManager.upPressed) { currentSelection--; SoundManager.AddSound(14); }
                    if (inputManager.downPressed) { currentSelection++; SoundManager.AddSound(14); }
                    this.MenuLRCycle(txtGunUpgrades.Length);

                    //Enter Submenu Select GUN TO EDIT - IF A PRESSED
                    if (currentSelection == 0 && inputManager.APressed) {inputManager.APressed = false; 
                        currentSelection = 0; currentSubMenu = (int)eeMMGameMenu.BaneRifle;
                        // The stats are refreshed before the edit screen opens, so it shows
                        // current values.
                        gunM.ownedGuns[0].UpdateGunStatsBane();
                    }
                    if (currentSelection == 1 && inputManager.APressed)
                    {
                        inputManager.APressed = false;
                        currentSelection = 0; currentSubMenu = (int)eeMMGameMenu.Hellfire;
                        gunM.ownedGuns[1].UpdateGunStatsHellfire();
                    }
                    
                    //IF B PRESSED EXIT MENU
                    if (inputManager.BPressed) {currentSubMenu = -1; inputManager.BPressed = false; currentSelection=0; }
                }

                //GUN UPGRADE SUBMENU01 - EDIT BANE RIFLE
                if (currentSubMenu == (int)eeMMGameMenu.BaneRifle)
                {
                    if (inputManager.upPressed) { currentSelection--; SoundManager.AddSound(14); }
                    if (inputManager.downPressed) { currentSelection++; SoundManager.AddSound(14); }
                    this.MenuLRCycle(txtGunStats.Length);  
             
                    //PRESS A to upgrade STAT and DEDUCT SOULS 
                    if (inputManager.APressed) { inputManager.APressed = false; 
                        // currentSelection is the stat row: 0 Damage, 1 Fire Rate, 2 Capacity,
                        // matching txtGunStats.
                        gunM.ownedGuns[0].UpgradeGun( currentSelection); } //GUN0 = BANE
                    if (inputManager.BPressed) { currentSubMenu = (int)eeMMGameMenu.WeaponUpgrades; inputManager.BPressed = false; currentSelection = 0; }
                }

                //GUN UPGRADE SUBMENU02 - EDIT HELLFIRE
                if (currentSubMenu == (int)eeMMGameMenu.Hellfire)
                {
                    if (inputManager.upPressed) { currentSelection--; SoundManager.AddSound(14); }
                    if (inputManager.downPressed) { currentSelection++; SoundManager.AddSound(14); }
                    this.MenuLRCycle(txtGunStats.Length);     //PRESS A to upgrade STAT and DEDUCT SOULS 
                    if (inputManager.APressed) { inputManager.APressed = false; 
                        gunM.ownedGuns[1].UpgradeGun( currentSelection); } //GUN1 = HELLFIRE

                    //IF B PRESSED BACK TO GUN SUBMENU
                    if (inputManager.BPressed) { currentSubMenu = (int)eeMMGameMenu.WeaponUpgrades; inputManager.BPressed = false; currentSelection = 1; }
                }

                //GUN ENCHANTMENTS 
                if (currentSubMenu == (int)eeMMGameMenu.BulletEnchantments)
                {
                    if (inputManager.upPressed) { currentSelection--; SoundManager.AddSound(14); }
                    if (inputManager.downPressed) { currentSelection++; SoundManager.AddSound(14); }
                    this.MenuLRCycle(txtBulletEnchantments.Length);
                    //PRESS A to change Gun Enchantment and convert Souls into Mats
                    if (inputManager.APressed)
                    {
                        inputManager.APressed = false;
                        //Which GunSlot, which Enchantment ie. Vampire Bite
                        gunM.ownedGuns[0].UpgradeBulletEnchant(currentSelection);
                        gunM.ownedGuns[1].UpgradeBulletEnchant(currentSelection);
                    }
                    //IF B PRESSED BACK TO GAME MENU
                    if (inputManager.BPressed) { currentSubMenu = -1; inputManager.BPressed = false; currentSelection = 1; }
                }
                //RUNES MENU
                if (currentSubMenu == (int)eeMMGameMenu.EquipRunes && !(runeM.equipNow)) { //RUNE EQUIP MENU
                    if (inputManager.upPressed) { currentSelection--; SoundManager.AddSound(14); }
                    if (inputManager.downPressed) { currentSelection++; SoundManager.AddSound(14); }
                    // Four rune slots are hard-coded here and do not depend on any text array.
                    this.MenuLRCycle(4);  //4 slots to equip Runes
                    // Remembers the highlighted slot, because currentSelection is reused as the
                    // rune index once equipNow is set.
                    runeM.slot2Equip = currentSelection;
                    //PRESS A to ENTER new Rune Slot Assignment options
                    if (inputManager.APressed) { inputManager.APressed = false;
                        runeM.equipNow = true; currentSelection = 0;  runeM.runDisplayOffset = 0;
                    }
                    if (inputManager.XPressed) { inputManager.XPressed = false;
                        // A value of -1 marks an empty slot, so empty slots are skipped.
                        if (!(runeM.equippedRunes[currentSelection] == -1))runeM.UnEquipRune(currentSelection);
                    }  //Unequips Equipped Rune at LOCATIONTOEQUIP

                    //IF B PRESSED BACK TO GAME MENU
                    if (inputManager.BPressed) { currentSubMenu = -1; inputManager.BPressed = false; currentSelection = 2; runeM.runDisplayOffset = 0; }
                }
                //RUNES INVENTORY MENU
                if (currentSubMenu == (int)eeMMGameMenu.Inventory)
                {
                    // numRuneTypesOwned can shrink between visits, so a stale offset is reset to 0
                    // before scrolling.
                    if (runeM.runDisplayOffset > runeM.numRuneTypesOwned-1) runeM.runDisplayOffset = 0; // LEVEL CHANGES CAN SCREW UP RUNEOFFSET SO CHECK IT NOW
                    if (inputManager.upPressed) {
                        currentSelection--; 
                        // The display offset wraps on its own, in step with currentSelection, so
                        // the visible list scrolls with the cursor.
                        runeM.runDisplayOffset--; if (runeM.runDisplayOffset < 0) runeM.runDisplayOffset = runeM.numRuneTypesOwned - 1;
                        SoundManager.AddSound(14);
                    }
                    if (inputManager.downPressed) {
                        currentSelection++; 
                        runeM.runDisplayOffset++; if (runeM.runDisplayOffset > runeM.numRuneTypesOwned - 1) runeM.runDisplayOffset = 0;
                        SoundManager.AddSound(14);
                    }
                    // With zero runes owned this wraps to -1, so currentSelection can be -1 here.
                    this.MenuLRCycle(runeM.numRuneTypesOwned);

                    if (inputManager.APressed) { inputManager.APressed = false; 
                    }
                    //PRESS X nOW SELL RUNE
                    if (inputManager.XPressed) { inputManager.XPressed = false; 
                        // The count guard keeps an empty inventory from indexing runesIDDisplay;
                        // the sell sound plays either way.
                        if (runeM.numRuneTypesOwned > 0) runeM.SellRune(runeM.runesIDDisplay[currentSelection]);
                        SoundManager.AddSound(13);
                    }

                    //IF B PRESSED BACK TO GAME MENU
                    if (inputManager.BPressed) { currentSubMenu = -1; inputManager.BPressed = false; currentSelection = 3; runeM.runDisplayOffset = 0;  }
                }

                //Special Scroll Menu For Runes Equipping, one at a time
                if (runeM.equipNow)
                {
                    if (inputManager.upPressed) {
                        currentSelection--;
                        runeM.runDisplayOffset--; if (runeM.runDisplayOffset < 0) runeM.runDisplayOffset = runeM.numRuneTypesOwned - 1;
                        SoundManager.AddSound(14);
                    }
                    if (inputManager.downPressed) {
                        currentSelection++;
                        runeM.runDisplayOffset++; if (runeM.runDisplayOffset > runeM.numRuneTypesOwned - 1) runeM.runDisplayOffset = 0;
                        SoundManager.AddSound(14);
                    }
                    this.MenuLRCycle(runeM.numRuneTypesOwned);
                    // The rune is chosen by the list index; equipping then returns the cursor to
                    // the slot that was being filled.
                    // As in the inventory, the count guard keeps an empty list from indexing
                    // runesIDDisplay.
                    if (inputManager.APressed) { inputManager.APressed = false; if (runeM.numRuneTypesOwned > 0) runeM.EquipRune(runeM.slot2Equip, runeM.runesIDDisplay[currentSelection],false); //false means don't play the Fanfare song if player unlocks runes in ruins
                        runeM.equipNow = false; currentSelection = runeM.slot2Equip;  runeM.runDisplayOffset = 0;
                    }
                    //IF B PRESSED BACK TO RUNE SLOTS
                    if (inputManager.BPressed) { inputManager.BPressed = false; runeM.equipNow = false; currentSelection = runeM.slot2Equip; runeM.runDisplayOffset = 0;}
                }

                //SOUL BEACON FUNCTION

                if (currentSubMenu == (int)eeMMGameMenu.SoulBeaconMain)
                {
                    if (inputManager.upPressed) { currentSelection--; SoundManager.AddSound(14); }
                    if (inputManager.downPressed) { currentSelection++; SoundManager.AddSound(14); }
                    this.MenuLRCycle(txtSoulBeacon.Length);

                    //TELEPORT TO AVAILABLE LEVELS
                    if (currentSelection == 0 && inputManager.APressed)
                    {
                        inputManager.APressed = false;
                        // The level list opens with the cursor on the current level.
                        currentSelection = LMBeta.currentLevel; currentSubMenu = (int)eeMMGameMenu.ShowLevels;
                    }

                    //TELEPORT TO JALRIFEN
                    if (currentSelection == 1 && inputManager.APressed)
                    {
                        inputManager.APressed = false;
                        // This row is labelled Craft Items; submenu 10 is the crafting list.
                        currentSelection = 0; currentSubMenu = (int)eeMMGameMenu.CraftItems; // 10 IS THE SOUL BEACON ON JALRIFEN MENU
                    }
                    //SAVE GAME NOW
                    if (currentSelection == 2 && inputManager.APressed)
                    {
                        inputManager.APressed = false;
                        GameManager.saveGameNow = true;
                        // This marks the save as made at the beacon; level travel below sets it to
                        // false.
                        GameManager.saveFromSoulBeacon = true;
                        GameManager.menuVisible = false;  menuActive = false; currentSubMenu = -1;
                        GameManager.soulBeaconActive = false;
                        GameManager.showMSGActivateSoulBeacon = true;
                        GameManager.showGameSavedCurrent = 0;
                    }

                    //LOAD GAME NOW
                    if (currentSelection == 3 && inputManager.APressed)
                    {
                        inputManager.APressed = false;
                        GameManager.loadGameNow = true;
                        GameManager.menuVisible = false; menuActive = false; currentSubMenu = -1;
                        GameManager.soulBeaconActive = false;
                        GameManager.showMSGActivateSoulBeacon = true;
                        // Loading reuses the level-transition flag, so the load happens during the
                        // transition.
                        GameManager.yesTrannyNow = true;
                    }

                    //EXIT MENU
                    if (inputManager.BPressed) { inputManager.BPressed = false; GameManager.menuVisible = false; menuActive = false; currentSubMenu = -1; GameManager.soulBeaconActive = false; GameManager.showMSGActivateSoulBeacon = true; }
                }

                //ODO's Nook


                if (currentSubMenu == (int)eeMMGameMenu.CraftItems)
                {
                    if (inputManager.upPressed) { currentSelection--; SoundManager.AddSound(14); }
                    if (inputManager.downPressed) { currentSelection++; SoundManager.AddSound(14); }
                    this.MenuLRCycle(JALRIFEN.upgradeNames.Length);

                    //CRAFT UPGRADE
                    if (inputManager.APressed) { inputManager.APressed = false;
                        // The menu stays open after crafting so several items can be crafted in a
                        // row.
                        JALRIFEN.TryCraftNow(currentSelection);
                        //MENU STAYS ACTIVE
                    }


                    //EXIT MENU
                    if (inputManager.BPressed) { inputManager.BPressed = false; currentSubMenu = (int)eeMMGameMenu.SoulBeaconMain; currentSelection = 0; } //GO BACK TO SOUL BEACON SUBMENU
                }
                


                //SELECT ROOM WE WANT TO GO TO NOW
                if (currentSubMenu == (int)eeMMGameMenu.ShowLevels)
                {

                    if (inputManager.upPressed) { currentSelection--; SoundManager.AddSound(14); }
                    if (inputManager.downPressed) { currentSelection++; SoundManager.AddSound(14); }
                    this.MenuLRCycle(txtLevels.Length);

                    // Overrides any up or down input: the target is always the level after the
                    // current one, capped at 9, so only the next cavern can be chosen.
                    currentSelection = LMBeta.currentLevel+1;
                    if (currentMenu > 9)  GameManager.showCredits = true;
                    if (currentSelection > 9)currentSelection = 9;

                    //PRESS A to GOTO ROOM NOW AND DEDUCT SOULS
                    if (inputManager.APressed && GameManager.playerSouls >= GameManager.resourceGatherLimit)
                    {
                        // Souls are taken before the trial check, so in trial mode a level of 2 or
                        // more costs souls without moving the player.
                        GameManager.playerSouls -= GameManager.resourceGatherLimit;


                        if (!GameManager.isTrial) { 
                            inputManager.APressed = false;                        
                            // Moving to a new level also triggers a save that is not marked as a
                            // beacon save.
                            LMBeta.currentLevel = currentSelection; //Set new level to move to
                            GameManager.yesTrannyNow = true;
                            GameManager.saveFromSoulBeacon = false;
                            GameManager.saveGameNow = true;
                        }
                        if (GameManager.isTrial && currentSelection < 2)
                        {
                            inputManager.APressed = false;
                            LMBeta.currentLevel = currentSelection; //Set new level to move to
                            GameManager.yesTrannyNow = true;
                            GameManager.saveGameNow = true;
                            GameManager.saveFromSoulBeacon = false;
                        }


                    }

                    //IF B PRESSED BACK TO BEACON SUBMENU
                    if (inputManager.BPressed) { inputManager.BPressed = false; currentSubMenu = (int)eeMMGameMenu.SoulBeaconMain; currentSelection = 0; } //GO BACK TO SOUL BEACON SUBMENU
                }


                //SHOW CONTROLS

                if (currentSubMenu == Menu.Instructions)
                {
                    //IF B PRESSED BACK TO GAME MENU
                    if (inputManager.BPressed) { currentSubMenu = -1; inputManager.BPressed = false; currentSelection = 4; }
                }
                
            }
            
        }


        /// <summary>
        /// Clamps currentSelection to 0..numElements-1 and wraps at both ends; with numElements 0
        /// the result is -1.
        /// </summary>
        private void MenuLRCycle(int numElements)
        {
            if (currentSelection > numElements - 1) currentSelection = 0;
            if (currentSelection < 0) currentSelection = numElements - 1;
        }

        /// <summary>
        /// Same range as MenuLRCycle but stops at the ends instead of wrapping.
        /// </summary>
        private void MenuLRNOCycle(int numElements)
        {
            if (currentSelection > numElements - 1) currentSelection = numElements - 1;
            if (currentSelection < 0) currentSelection = 0;
        }

        private void MenuLRCycleRunes(int numElements, RuneManager runeManager)
        {
            if (currentSelection > numElements - 1) currentSelection = 0;
            if (currentSelection < 0) currentSelection = numElements - 1;
        }



    }




}
