/*
 * Drives the game through scripted input in xUnit facts. Each fact runs inside GamePlay.Isolated
 * under its own name, builds a GamePlay, chains frame counts, button presses, stick values, waits
 * and inline checks, then calls Play and asserts on GameManager's static state and on private game
 * fields read by name. Shared helpers reach the title screen and the first cavern, walk to the
 * soul beacon and write a save file, so most facts begin the same way. The transport fact passes a
 * second action that expects the save left by the first. Positions are compared within a distance
 * tolerance, not exactly.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using TheNeverEndingGame;
using Xunit;

// Each job played from the start, through the game's own Update and Draw (see GamePlay).
public class JobTests
{
    /// <summary>
    /// These are declared const, so GameState members must be int constants; the waits compare
    /// currentGameState against them.
    /// </summary>
    const int Title = GameManager.GameState.TitleScreen;
    const int Playing = GameManager.GameState.Game;

    /// <summary>
    /// Boots for 30 frames, presses Start, waits for the title, presses A, waits for play and lets
    /// 20 frames pass. With firstPlay, one more A press dismisses the menu that
    /// ContinueEntersTheCavernOfTheSave inspects. Pass false to stop before that press.
    /// </summary>
    static GamePlay IntoCavern(bool firstPlay = true)
    {
        GamePlay play = new GamePlay();
        play.Frames(30).Press("Start")
            .Until(() => GameManager.currentGameState == Title)
            .Press("A")
            .Until(() => GameManager.currentGameState == Playing)
            .Frames(20);
        if (firstPlay)
            play.Press("A");
        return play;
    }

    /// <summary>
    /// Every positional assertion uses this: the translation of the private ship field's World
    /// matrix.
    /// </summary>
    static Vector3 Player(GamePlay play)
    {
        return play.Field<Ship>("ship").World.Translation;
    }

    /// <summary>
    /// Holds the stick right until soulBeaconClose turns true and runs 5 more frames before
    /// releasing. It then presses Y and waits 25 frames before the caller's menu input begins.
    /// </summary>
    static GamePlay ToTheBeacon(GamePlay play)
    {
        return play.Set("LeftStickX", 1).Until(() => GameManager.soulBeaconClose).Frames(5).Set("LeftStickX", 0)
            .Press("Y").Frames(25);
    }

    /// <summary>
    /// The directory is created first because File.Create fails when it is missing. The XML must
    /// exist before the game is booted so that continuing reads this cavern and soul count.
    /// </summary>
    static void WriteSave(string file, int cavern, int souls)
    {
        CustomAvatarAnimationSampleGame.SaveGameData data = new CustomAvatarAnimationSampleGame.SaveGameData();
        data.currentLevel = cavern;
        data.playerSouls = souls;
        data.openingHasBeenShown = true;
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        using (Stream stream = File.Create(file))
            new XmlSerializer(data.GetType()).Serialize(stream, data);
    }

    [Fact]
    public void StartLoadsTheAvatarAndCreatesTheSave()
    {
        // The wait for File.Exists shows that reaching the title alone creates the save file.
        GamePlay.Isolated(nameof(StartLoadsTheAvatarAndCreatesTheSave), () =>
        {
            GamePlay play = new GamePlay();
            play.Frames(30).Press("Start")
                .Until(() => GameManager.currentGameState == Title)
                .Until(() => File.Exists(play.SaveFile))
                .Play();
            Assert.NotNull(play.Field<AvatarRenderer>("avatarRenderer"));
            Assert.True(GameManager.savingEnabled);
            // The avatar view was set up at the default camera distance, 25 up and 25 back.
            Vector3 eye = Matrix.Invert(play.Field<Matrix>("view")).Translation;
            // Inverting the view matrix gives the camera's world transform, and its translation is
            // the eye. At 25 up and 25 back from (0, 4, 0), the distance is 25·√2 ≈ 35.36,
            // compared to one decimal place.
            Assert.Equal(25 * MathF.Sqrt(2), Vector3.Distance(eye, new Vector3(0, 4, 0)), 1);
        });
    }

    [Fact]
    public void HowToPlayAndBackThenBExits()
    {
        GamePlay.Isolated(nameof(HowToPlayAndBackThenBExits), () =>
        {
            GamePlay play = new GamePlay();
            play.Frames(30).Press("Start")
                .Until(() => GameManager.currentGameState == Title)
                .Press("X")
                .Until(() => GameManager.currentGameState == GameManager.GameState.Instructions)
                .Press("A")
                .Until(() => GameManager.currentGameState == Title)
                .Set("B", 1)
                .Until(() => false)
                .Play(true);
        });
    }

    [Fact]
    public void ContinueEntersTheCavernOfTheSave()
    {
        GamePlay.Isolated(nameof(ContinueEntersTheCavernOfTheSave), () =>
        {
            GamePlay play = IntoCavern(false);
            bool openingShown = false;
            // Records the menu state before the A press, so the assertion can compare before and
            // after.
            play.Do(() => openingShown = GameManager.menuVisible && !GameManager.showOpening)
                .Press("A")
                .Frames(5)
                .Play();
            InstancedModelManager blocks = play.Field<InstancedModelManager>("IMM");
            Assert.True(openingShown && GameManager.showOpening && !GameManager.menuVisible);
            // (20, 2, 36) is the cavern start. The death and continue facts expect the player back
            // at this spot as well.
            Assert.Equal(new Vector3(20, 2, 36), Player(play), new Vector3Comparer(1));
            Assert.NotEmpty(blocks.instancedLayer0);
            Assert.NotEmpty(blocks.instancedLayer4);
            Assert.All(play.Field<EnemyManager>("enemyManager").enemyGroups, group => Assert.NotNull(group));
            Assert.NotNull(play.Field<Microsoft.Xna.Framework.Graphics.DynamicVertexBuffer>("instanceVertexBuffer"));
        });
    }

    [Fact]
    public void WalkJumpAndALongFallHurts()
    {
        GamePlay.Isolated(nameof(WalkJumpAndALongFallHurts), () =>
        {
            GamePlay play = IntoCavern();
            float jumpTop = 100;
            // At 15 frames of running, aniCurrent must be 4, and some avatar bone must differ from
            // both identity and the zero matrix. After 20 frames right, X must have passed 22,
            // starting from 20.
            play.Set("LeftStickX", 1).Frames(15)
                .Do(() => Assert.Equal(4, play.Game.aniCurrent))
                .Do(() => Assert.Contains(play.Field<Matrix[]>("avatarBones"), bone => bone != Matrix.Identity && bone != new Matrix()))
                .Frames(5).Set("LeftStickX", 0).Frames(5)
                .Do(() => Assert.True(Player(play).X > 22))
                .Set("A", 1)
                .Frames(15).Do(() => jumpTop = Player(play).Z).Set("A", 0)
                .Until(() => Player(play).Z > 36.5f)
                .Set("LeftStickX", -1)
                .Until(() => Player(play).Z > 40).Set("LeftStickX", 0)
                .Until(() => GameManager.playerLife < 100)
                .Play();
            Assert.True(jumpTop < 35, "jump top " + jumpTop);
            Assert.True(Player(play).Z > 80);
        });
    }

    [Fact]
    public void MiningTheOreBelowPaysItsTreasureAndOpensTheFloor()
    {
        GamePlay.Isolated(nameof(MiningTheOreBelowPaysItsTreasureAndOpensTheFloor), () =>
        {
            GamePlay play = IntoCavern();
            play.Hold("LeftStickX", 1, 140)
                .Do(() =>
                {
                    // Cell (12, 10) is ore: hide a treasure in it, as the level build does.
                    Treasure treasure = play.Field<Treasure>("treasure");
                    // Every slot is cleared so the planted treasure is the only live one.
                    for (int i = 0; i < treasure.treasureAlive.Length; i++)
                        treasure.treasureAlive[i] = false;
                    // Pre-increment takes the slot after currentTreasure and advances the counter.
                    int slot = ++treasure.currentTreasure;
                    // In XNA's row-vector order, the translation is applied first and then scaled,
                    // so the treasure sits at (48, 8, 40).
                    treasure.treasureMat[slot] = Matrix.CreateTranslation(24, 4, 20) * Matrix.CreateScale(2);
                    treasure.treasureAlive[slot] = true;
                    treasure.treasureType[slot] = (int)TreasureData.GOLD;
                    treasure.treasureSize[slot] = 2;
                })
                .Set("LeftStickY", -1).Press("X").Frames(40).Set("LeftStickY", 0)
                .Until(() => Player(play).Z > 39)
                // The pickaxe is drawn while the player lacks it, also with every treasure slot used.
                .Do(() => GameManager.hasPick = false)
                .Do(() => play.Field<Treasure>("treasure").currentTreasure = TreasureStatic.MAX_TREASURE)
                .Frames(3)
                .Play();
            InstancedModelManager blocks = play.Field<InstancedModelManager>("IMM");
            // Index 10 * 100 + 12 = 1012 addresses cell (12, 10) in a row-major grid 100 wide. The
            // test expects the mined cell to become opaque black with an identity collision
            // matrix.
            Assert.Equal(new Color(0, 0, 0, 255), blocks.colorArray[10 * 100 + 12]);
            Assert.Equal(Matrix.Identity, play.Field<LevelGrid>("levelGrid").levelMatCol[10 * 100 + 12]);
            // The planted gold treasure of size 2 must pay exactly 50 souls.
            Assert.Equal(50, GameManager.playerSouls);
        });
    }

    [Fact]
    public void GhostsHurtThePlayerAndDeathReturnsToTheStartForAPrice()
    {
        GamePlay.Isolated(nameof(GhostsHurtThePlayerAndDeathReturnsToTheStartForAPrice), () =>
        {
            GamePlay play = IntoCavern();
            // Souls are set to 100 and the player walks right past X = 88 until the first hit
            // lands. Life is then set to 1 so the next hit kills. After 25 frames, holding A for 5
            // frames takes the respawn path.
            play.Do(() => GameManager.playerSouls = 100)
                .Set("LeftStickX", 1).Until(() => Player(play).X > 88).Set("LeftStickX", 0)
                .Until(() => GameManager.playerLife < 100)
                .Do(() => GameManager.playerLife = 1)
                .Until(() => GameManager.playerDead)
                .Frames(25).Hold("A", 1, 5)
                .Until(() => GameManager.currentGameState == Playing && !GameManager.playerDead)
                .Frames(5)
                .Play();
            // Death costs 15 souls here (100 → 85) and returns the player to the cavern start.
            Assert.Equal(85, GameManager.playerSouls);
            Assert.Equal(new Vector3(20, 2, 36), Player(play), new Vector3Comparer(1));
        });
    }

    [Fact]
    public void PauseResumesAndGivesUpToTheTitle()
    {
        GamePlay.Isolated(nameof(PauseResumesAndGivesUpToTheTitle), () =>
        {
            GamePlay play = IntoCavern();
            // Start pauses and B resumes. A second pause, followed by holding X after 25 frames,
            // gives up to the title, and isPaused must be cleared again.
            play.Press("Start").Do(() => Assert.True(GameManager.isPaused))
                .Press("B").Do(() => Assert.False(GameManager.isPaused))
                .Press("Start").Frames(25).Hold("X", 1, 5)
                .Until(() => GameManager.currentGameState == Title)
                .Play();
            Assert.False(GameManager.isPaused);
        });
    }

    [Fact]
    public void MapViewRisesPansAndReturns()
    {
        GamePlay.Isolated(nameof(MapViewRisesPansAndReturns), () =>
        {
            GamePlay play = IntoCavern();
            ChaseCamera camera = null;
            // The camera field is read inside Do so it is taken while the script runs. B raises
            // the camera above Y = 200. Twenty frames of right stick must pan camOffset and the
            // camera more than 40 to the right, and B again brings the camera below Y = 50.
            play.Frames(25).Press("B")
                .Do(() => camera = play.Field<ChaseCamera>("camera"))
                .Do(() => Assert.True(GameManager.cameraZoomOut && camera.Position.Y > 200))
                .Hold("RightStickX", 1, 20)
                .Do(() => Assert.True(GameManager.camOffset.X > 40 && camera.Position.X > Player(play).X + 40))
                .Press("B")
                .Do(() => Assert.True(!GameManager.cameraZoomOut && camera.Position.Y < 50))
                .Play();
        });
    }

    [Fact]
    public void BeaconSavesAndLoadsTheLastSave()
    {
        GamePlay.Isolated(nameof(BeaconSavesAndLoadsTheLastSave), () =>
        {
            GamePlay play = IntoCavern();
            // Two DPadDown presses and A save at the beacon. The file is checked once saveGameNow
            // clears. Souls are then set to 1234 so that a load visibly restores them.
            ToTheBeacon(play).Press("DPadDown").Press("DPadDown").Press("A")
                .Until(() => !GameManager.saveGameNow)
                .Do(() => Assert.Contains("<atTheSoulBecon>true</atTheSoulBecon>", File.ReadAllText(play.SaveFile)))
                .Do(() => GameManager.playerSouls = 1234)
                .Until(() => GameManager.soulBeaconClose).Press("Y").Frames(25).Press("DPadUp").Press("A")
                .Until(() => GameManager.currentGameState == Playing && !GameManager.loadGameNow)
                .Frames(5)
                .Play();
            // Loading restores the saved 0 souls and the beacon spot at X = 4 * 15 = 60.
            Assert.Equal(0, GameManager.playerSouls);
            Assert.Equal(new Vector3(4 * 15, 2, 36), Player(play), new Vector3Comparer(1));
        });
    }

    [Fact]
    public void CraftingTheRadiantAmuletCostsResourcesAndItStunsGhosts()
    {
        GamePlay.Isolated(nameof(CraftingTheRadiantAmuletCostsResourcesAndItStunsGhosts), () =>
        {
            GamePlay play = IntoCavern();
            play.Do(() => GameManager.playerSouls = 3000);
            // Starting from 3000 souls, crafting raises RadiantAmulet to level 1 and leaves 500,
            // so it costs 2500. A second A must not raise the level past 1.
            ToTheBeacon(play).Press("DPadDown").Press("A")
                .Press("DPadUp").Press("A")
                .Do(() => Assert.Equal(1, JALRIFEN.upgradeLevels[(int)eeJALRIFEN.RadiantAmulet]))
                .Do(() => Assert.Equal(500, GameManager.playerSouls))
                .Press("A")
                .Do(() => Assert.Equal(1, JALRIFEN.upgradeLevels[(int)eeJALRIFEN.RadiantAmulet]))
                .Press("B").Press("B").Frames(5)
                .Press("RightShoulder")
                .Play();
            // After backing out with B twice, RightShoulder uses the amulet: its level returns to
            // 0 and the flag checked on the last line is set.
            Assert.Equal(0, JALRIFEN.upgradeLevels[(int)eeJALRIFEN.RadiantAmulet]);
            Assert.True(JALRIFEN.FUCKSHITUP);
        });
    }

    [Fact]
    public void TransportInTrialReachesTheSecondCavernOnlyAndContinueResumesIt()
    {
        GamePlay.Isolated(nameof(TransportInTrialReachesTheSecondCavernOnlyAndContinueResumesIt), () =>
        {
            GamePlay play = IntoCavern();
            play.Do(() => GameManager.playerSouls = 6000);
            // Starting from 6000 souls, KneePads reaches level 1. B, A, A then transport to cavern
            // 1, and the fact waits for the save to finish before walking to that cavern's beacon.
            ToTheBeacon(play).Press("DPadDown").Press("A").Press("A")
                .Do(() => Assert.Equal(1, JALRIFEN.upgradeLevels[(int)eeJALRIFEN.KneePads]))
                .Press("B").Press("A").Press("A")
                .Until(() => GameManager.currentGameState == Playing && LMBeta.currentLevel == 1)
                .Until(() => !GameManager.saveGameNow)
                .Frames(25);
            ToTheBeacon(play).Press("A").Press("A").Frames(10)
                .Play();
            // A second transport attempt in trial leaves currentLevel at 1.
            Assert.Equal(1, LMBeta.currentLevel);
            Assert.True(GameManager.isTrial);
        }, () =>
        {
            GamePlay play = IntoCavern(false);
            play.Frames(5).Play();
            Assert.Equal(1, LMBeta.currentLevel);
            Assert.Equal(1000, GameManager.playerSouls);
            Assert.Equal(1, JALRIFEN.upgradeLevels[(int)eeJALRIFEN.KneePads]);
            Assert.Equal(new Vector3(20, 2, 36), Player(play), new Vector3Comparer(1));
        });
    }

    [Fact]
    public void PurchaseInTrialBuysNothing()
    {
        GamePlay.Isolated(nameof(PurchaseInTrialBuysNothing), () =>
        {
            GamePlay play = new GamePlay();
            play.Frames(30).Press("Start")
                .Until(() => GameManager.currentGameState == Title)
                .Press("Y").Frames(5)
                .Play();
            // Y at the title must leave trial mode and the title state unchanged.
            Assert.True(Guide.IsTrialMode && GameManager.isTrial);
            Assert.Equal(Title, GameManager.currentGameState);
        });
    }

    [Fact]
    public void TheFullVersionTravelsToTheLastCavernWhoseBeaconShowsTheCredits()
    {
        GamePlay.Isolated(nameof(TheFullVersionTravelsToTheLastCavernWhoseBeaconShowsTheCredits), () =>
        {
            // Trial mode is turned off before the game is constructed. The save is written before
            // boot, so continuing lands in cavern 8 with 0 souls.
            Guide.IsTrialMode = false;
            GamePlay play = new GamePlay();
            WriteSave(play.SaveFile, 8, 0);
            play.Frames(30).Press("Start")
                .Until(() => GameManager.currentGameState == Title)
                .Press("A")
                .Until(() => GameManager.currentGameState == Playing);
            ToTheBeacon(play).Press("A").Press("A")
                .Until(() => GameManager.currentGameState == Playing && LMBeta.currentLevel == 9)
                .Frames(25);
            // The beacon of cavern 9 must show credits, and A dismisses them back to the title.
            ToTheBeacon(play).Do(() => Assert.True(GameManager.showCredits))
                .Press("A")
                .Until(() => GameManager.currentGameState == Title)
                .Play();
            Assert.False(GameManager.showCredits);
        });
    }

    [Fact]
    public void SoundsAndTheSongReachTheAudioDevice()
    {
        // OpenAL Soft's wave output, set up once by the test and inherited by its child.
        if (Environment.GetEnvironmentVariable("ALSOFT_CONF") == null)
        {
            // The config file sits beside the wave file, so the wave path is recovered later by
            // cutting ".conf" off ALSOFT_CONF.
            string wave = Path.Combine(Directory.CreateTempSubdirectory("audio").FullName, "out.wav");
            File.WriteAllText(wave + ".conf", "[wave]\nfile=" + wave + "\n");
            Environment.SetEnvironmentVariable("ALSOFT_DRIVERS", "wave");
            Environment.SetEnvironmentVariable("ALSOFT_CONF", wave + ".conf");
        }
        try
        {
            GamePlay.Isolated(nameof(SoundsAndTheSongReachTheAudioDevice), () =>
            {
                GamePlay play = IntoCavern();
                // Mining for 60 frames plays sounds while the song runs.
                play.Set("LeftStickY", -1).Press("X").Frames(60).Play();
                byte[] samples = File.ReadAllBytes(Environment.GetEnvironmentVariable("ALSOFT_CONF")[..^".conf".Length]);
                // The first 44 bytes are the WAV header, so at least one non-zero byte after it
                // means audio reached the device.
                Assert.True(samples.Length > 44 && Array.Exists(samples[44..], b => b != 0), "silent: " + samples.Length);
            });
        }
        finally
        {
            // Resets to the null driver and clears the config, so later tests produce no wave
            // output.
            Environment.SetEnvironmentVariable("ALSOFT_DRIVERS", "null");
            Environment.SetEnvironmentVariable("ALSOFT_CONF", null);
        }
    }

    /// <summary>
    /// Equals holds when two vectors lie within the tolerance. Such nearness is not transitive, so
    /// GetHashCode returns 0 for every vector to make equal-comparing vectors hash alike.
    /// </summary>
    class Vector3Comparer : System.Collections.Generic.IEqualityComparer<Vector3>
    {
        readonly float tolerance;

        public Vector3Comparer(float tolerance)
        {
            this.tolerance = tolerance;
        }

        public bool Equals(Vector3 a, Vector3 b)
        {
            return Vector3.Distance(a, b) <= tolerance;
        }

        public int GetHashCode(Vector3 v)
        {
            return 0;
        }
    }
}
