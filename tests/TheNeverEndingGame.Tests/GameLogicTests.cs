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
        imm.colorArray[5 * 100 + 5] = new Color(0, 100, 0, 255);
        imm.colorArray[5 * 100 + 6] = new Color(0, 100, 0, 255);
        imm.colorArray[0] = new Color(100, 0, 0, 255);
        LevelGrid grid = new LevelGrid();
        grid.levelMatCol[5 * 100 + 5] = Matrix.CreateTranslation(20, 8, 20);
        Treasure treasure = new Treasure();
        treasure.treasureMat[0] = Cell(5, 5, 8);
        treasure.treasureAlive[0] = true;
        treasure.treasureType[0] = (int)TreasureData.SILVER;
        treasure.treasureSize[0] = 3;
        GameManager.playerSouls = 0;

        Matrix pick = Cell(5, 5, 4) * Matrix.CreateTranslation(1, 0, -1);
        Assert.True(imm.TestShouldRemoveBlock(pick));
        grid.RemoveGrid(pick);
        imm.RemoveBlock(pick);
        treasure.CollectTreasureColor(Cell(5, 4, 2), imm.colorArray);

        Assert.False(imm.TestShouldRemoveBlock(pick));
        Assert.Equal(Matrix.Identity, grid.levelMatCol[5 * 100 + 5]);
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
        imm.colorArray[0 * 100 + 5] = new Color(100, 0, 0, 255);
        imm.RemoveBlock(Cell(5, 0, 4));
        Assert.False(imm.TestShouldRemoveBlock(Cell(5, 0, 4)));
        Assert.Equal(new Color(100, 0, 0, 255), imm.colorArray[5]);
        Assert.False(imm.reCalcLevel);
    }

    [Fact]
    public void EnemyLootIsCollectedNearThePlayerAndReusesTheOldestSlot()
    {
        Loot loot = new Loot(2);
        RuneManager runeManager = new RuneManager();
        LMBeta.currentLevel = 0;
        GameManager.playerSouls = 0;
        loot.SpawnLoot(Cell(1, 1, 4), runeManager, false);
        loot.SpawnLoot(Cell(9, 9, 4), runeManager, false);
        loot.SpawnLoot(Cell(20, 20, 4), runeManager, false);
        Assert.Equal(Cell(20, 20, 4), loot.matLoot[0]);

        int type = loot.lootTypes[0];
        int runesBefore = type >= 0 ? runeManager.numRunesByType[type] : 0;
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
        JALRIFEN.upgradeLevels[2] = 1;
        GameManager.PlayerHitCheck(0);
        Assert.Equal(100 - (13 + 4 - 3), GameManager.playerLife);
        Assert.False(GameManager.playerDead);

        GameManager.playerScore = 150;
        GameManager.playerLife = 5;
        GameManager.PlayerHitCheck(0);
        Assert.True(GameManager.playerDead && GameManager.isPaused);
        Assert.True(GameManager.gotAHighScore && GameManager.saveGameNow);
        Assert.Equal(150, GameManager.TOSAVE_highscore);
        JALRIFEN.upgradeLevels[2] = 0;
        GameManager.isPaused = false;
    }
}
