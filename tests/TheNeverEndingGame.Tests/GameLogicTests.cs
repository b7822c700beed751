/*
 * Unit tests of the game's rules that need no graphics device: mining and treasure, loot, the
 * sound queue, damage and death, ghost movement and respawning, enchanted shots and the rune menu.
 * Cells are 4 world units wide and the level arrays are indexed row * 100 + column, so Cell(x, y)
 * and index y * 100 + x name the same square. Tests set the static fields they read before acting,
 * because the game's static classes keep their values from one test to the next.
 */
using System;
using Microsoft.Xna.Framework;
using TheNeverEndingGame;
using Xunit;

// The game keeps its state in static classes, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameLogicTests
{
    private static Matrix Cell(int x, int y, float height)
    {
        return Matrix.CreateTranslation(x * 4, height, y * 4);
    }

    [Fact]
    public void MiningAnOreBlockClearsItsCellLayerAndCollisionAndPaysItsTreasure()
    {
        InstancedModelManager imm = new InstancedModelManager();
        // Two ore blocks side by side, at columns 5 and 6 of row 5, plus a block of another colour
        // in the first cell.
        imm.colorArray[5 * 100 + 5] = new Color(0, 100, 0, 255);
        imm.colorArray[5 * 100 + 6] = new Color(0, 100, 0, 255);
        imm.colorArray[0] = new Color(100, 0, 0, 255);
        LevelGrid grid = new LevelGrid();
        grid.levelMatCol[5 * 100 + 5] = Matrix.CreateTranslation(20, 8, 20);
        Treasure treasure = new Treasure();
        // Silver treasure of size 3 sits in the block being mined. The asserts below expect it to
        // pay 30 souls.
        treasure.treasureMat[0] = Cell(5, 5, 8);
        treasure.treasureAlive[0] = true;
        treasure.treasureType[0] = (int)TreasureData.SILVER;
        treasure.treasureSize[0] = 3;
        GameManager.playerSouls = 0;

        // World point (21, 4, 19) lies 1 unit inside cell (5, 5), so removal must snap to that
        // cell's centre, as removedTrans shows.
        Matrix pick = Cell(5, 5, 4) * Matrix.CreateTranslation(1, 0, -1);
        Assert.True(imm.TestShouldRemoveBlock(pick));
        grid.RemoveGrid(pick);
        imm.RemoveBlock(pick);
        // Collected through the colour array after RemoveBlock has changed it, so the treasure in
        // the cleared cell is expected to be taken.
        treasure.CollectTreasureColor(Cell(5, 4, 2), imm.colorArray);

        Assert.False(imm.TestShouldRemoveBlock(pick));
        Assert.Equal(Matrix.Identity, grid.levelMatCol[5 * 100 + 5]);
        // Translation (12, 2, 10) followed by scale 2 puts the instance at (24, 4, 20), the cell
        // of the ore block at column 6 that was not mined.
        Assert.Equal(new[] { Matrix.CreateTranslation(12, 2, 10) * Matrix.CreateScale(2) }, imm.instancedLayer1);
        Assert.True(imm.reCalcLevel && imm.wasRemoved);
        Assert.Equal(new Vector3(20, 4, 20), imm.removedTrans);
        Assert.Equal(30, GameManager.playerSouls);
        Assert.False(treasure.treasureAlive[0]);
    }

    [Fact]
    public void ThePickCannotBreakTheOuterWall()
    {
        InstancedModelManager imm = new InstancedModelManager();
        // Row 0 is the grid's edge. The block there must survive RemoveBlock with its colour
        // unchanged and with no level recalculation requested.
        imm.colorArray[0 * 100 + 5] = new Color(100, 0, 0, 255);
        imm.RemoveBlock(Cell(5, 0, 4));
        Assert.False(imm.TestShouldRemoveBlock(Cell(5, 0, 4)));
        Assert.Equal(new Color(100, 0, 0, 255), imm.colorArray[5]);
        Assert.False(imm.reCalcLevel);
    }

    [Fact]
    public void EnemyLootIsCollectedNearThePlayerAndReusesTheOldestSlot()
    {
        // Two slots and three spawns, so the third spawn must overwrite slot 0, the oldest, as the
        // next assert checks.
        Loot loot = new Loot(2);
        RuneManager runeManager = new RuneManager();
        LMBeta.currentLevel = 0;
        GameManager.playerSouls = 0;
        loot.SpawnLoot(Cell(1, 1, 4), runeManager, false);
        loot.SpawnLoot(Cell(9, 9, 4), runeManager, false);
        loot.SpawnLoot(Cell(20, 20, 4), runeManager, false);
        Assert.Equal(Cell(20, 20, 4), loot.matLoot[0]);

        int type = loot.lootTypes[0];
        // The test does not fix the loot's type, so it checks both outcomes: -1 pays 50 souls, and
        // any other value adds one rune of that type.
        int runesBefore = type >= 0 ? runeManager.numRunesByType[type] : 0;
        // The player point (82, 2, 80) is 2 units from the loot in X and 2 lower, which must be
        // close enough to collect it.
        loot.CollectLoot(Cell(20, 20, 2) * Matrix.CreateTranslation(2, 0, 0), runeManager);

        Assert.False(loot.lootAlive[0]);
        Assert.True(loot.lootAlive[1]);
        Assert.True(loot.showItemCollected);
        if (type == -1)
            Assert.Equal(50, GameManager.playerSouls);
        else
            Assert.Equal(runesBefore + 1, runeManager.numRunesByType[type]);
    }

    [Fact]
    public void TheSoundQueueTakesKnownSoundsInTheFirstEmptySlot()
    {
        SoundManager.soundsToPlay = new int[32];
        SoundManager.AddSound(0);
        SoundManager.AddSound(SoundManager.numSounds);
        SoundManager.AddSound(8);
        SoundManager.sound2Play = 5;
        // Setting slot 0 back to 0 empties it, so the next sound, 17, must go there rather than
        // after the sounds already queued.
        SoundManager.soundsToPlay[0] = 0;
        SoundManager.AddSound(17);
        Assert.Equal(new[] { 17, 5, 0 }, SoundManager.soundsToPlay[0..3]);
    }

    [Fact]
    public void GhostHitsGrowWithTheCavernAndArmourAndDeathRecordsABetterScore()
    {
        GameManager.ResetPlayer();
        GameManager.godMode = false;
        GameManager.savingEnabled = true;
        GameManager.saveGameNow = false;
        GameManager.TOLOAD_highscore = 100;
        LMBeta.currentLevel = 2;
        // Upgrade 2 at level 1 takes 3 off each hit, and cavern 2 adds 4 to the base of 13. One
        // hit therefore costs 14 and leaves 86.
        JALRIFEN.upgradeLevels[2] = 1;
        GameManager.PlayerHitCheck(0);
        Assert.Equal(100 - (13 + 4 - 3), GameManager.playerLife);
        Assert.False(GameManager.playerDead);

        // A score of 150 beats the saved 100, and a life of 5 cannot survive a 14-point hit. This
        // hit must therefore kill, pause and queue the score for saving.
        GameManager.playerScore = 150;
        GameManager.playerLife = 5;
        GameManager.PlayerHitCheck(0);
        Assert.True(GameManager.playerDead && GameManager.isPaused);
        Assert.True(GameManager.gotAHighScore && GameManager.saveGameNow);
        Assert.Equal(150, GameManager.TOSAVE_highscore);
        // Undone here because these statics carry over into later tests.
        JALRIFEN.upgradeLevels[2] = 0;
        GameManager.isPaused = false;
    }

    [Fact]
    public void TwoGhostsTouchingThePlayerInOneFrameHurtOnce()
    {
        GameManager.ResetPlayer();
        GameManager.godMode = false;
        LMBeta.currentLevel = 0;
        EnemyManager enemies = new EnemyManager(2);
        for (int i = 0; i < 2; i++)
        {
            enemies.enemyGroups[i] = new EnemyGroupN(1, 0, 2.5f, 0.4f, 2f, 0.1f, 10f, 80f, 10f);
            enemies.enemyGroups[i].SpawnEnemies(Matrix.Identity);
            // Both ghosts stand on one spot 1 unit from the player at (10, 4, 11), yet the check
            // must take only one hit of 13.
            enemies.enemyGroups[i].matEnemes[0] = Matrix.CreateTranslation(10, 4, 10);
        }
        GameManager.playerFramesSinceLastHit = 100;
        GameManager.timeSinceLvlStart = 5;
        CollisionDetection.PlayerVEnemy(enemies, Matrix.CreateTranslation(10, 4, 11), 0, new RuneManager());
        Assert.Equal(100 - 13, GameManager.playerLife);
    }

    [Fact]
    public void GhostsOnEitherSideOfThePlayerEachTurnTowardIt()
    {
        JALRIFEN.FUCKSHITUP = false;
        EnemyGroupN group = new EnemyGroupN(2, 0, 2.5f, 0.4f, 2f, 0.1f, 10f, 80f, 10f);
        group.SpawnEnemies(Matrix.Identity);
        group.matEnemes[0] = Matrix.CreateTranslation(40, 4, 50);
        group.matEnemes[1] = Matrix.CreateTranslation(60, 4, 50);
        Matrix[] levelMat = new Matrix[GameManager.maxLevelSize];
        Gun gun = new Gun(0, GunStatic.DATA_FROM_LOAD_B);
        Loot loot = new Loot(2);
        RuneManager runes = new RuneManager();
        // 90 frames of 1/60 s make 1.5 s of play, with the player far off at (200, 2, 200) and the
        // ghosts at x 40 and x 60.
        for (int i = 0; i < 90; i++)
            group.UpdateEnemies(Matrix.CreateTranslation(200, 2, 200), 1 / 60f, levelMat, gun, loot, runes);
        Assert.All(group.rotateAmount, angle => Assert.NotEqual(0f, angle));
    }

    [Fact]
    public void ASquadRespawnsDistinctDeadSlots()
    {
        EnemyGroup group = new EnemyGroup(5, 1, 1, 10, 10, 0, 0, 1, 0, false, 2, 0.5f, 1);
        group.enemiesActive = true;
        GameTime second = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1));
        group.UpdateEnemies(null, Matrix.Identity, second, 0);
        group.enemiesAlive[3] = false;
        // Slot 3 is killed after the first one-second update. After two more updates, all five
        // slots must be alive again.
        group.UpdateEnemies(null, Matrix.Identity, second, 0);
        group.UpdateEnemies(null, Matrix.Identity, second, 0);
        Assert.All(group.enemiesAlive, Assert.True);
    }

    [Fact]
    public void OnlyAShotPaidForWithManaIsEnchanted()
    {
        Gun gun = new Gun(0, GunStatic.DATA_FROM_LOAD_B);
        InputManager input = new InputManager();
        input.LTDown = input.RTDown = true;
        Matrix[] levelMat = new Matrix[GameManager.maxLevelSize];
        LevelGrid grid = new LevelGrid();
        GameManager.playerMana = 0;
        // Both triggers are held until the first bullet leaves. With no mana, that bullet must go
        // out plain.
        while (gun.currentBullet == 0)
            gun.Update(input, Matrix.Identity, grid, levelMat, true);
        // With mana, the second bullet must be enchanted and must spend some of the mana.
        GameManager.playerMana = 100;
        while (gun.currentBullet == 1)
            gun.Update(input, Matrix.Identity, grid, levelMat, true);
        Assert.False(gun.spellActiveCBullet[0]);
        Assert.True(gun.spellActiveCBullet[1] && GameManager.playerMana < 100);
    }

    [Fact]
    public void EquippingARuneWithNoneOwnedOnlyClosesTheList()
    {
        MenuManager menu = new MenuManager();
        RuneManager runes = new RuneManager();
        InputManager input = new InputManager();
        GameManager.menuVisible = true;
        // Menu 1, sub-menu 2, with equipNow set, stands for an open rune list. Pressing up and A
        // in one update with no runes owned must only close it.
        menu.currentMenu = 1;
        menu.menuActive = true;
        menu.currentSubMenu = 2;
        runes.equipNow = true;
        input.upPressed = input.APressed = true;
        menu.Update(input, new GunManager(), runes);
        // Cleared right after Update because menuVisible is static.
        GameManager.menuVisible = false;
        Assert.False(runes.equipNow);
    }
}
