/*
 * Drives the game through GameTest's helpers. Each test starts a mode, feeds scripted pointer
 * steps or raw engine steps and advances frames. It then checks the world state, the menu text,
 * root objects found by name and the saved prefs. The expected numbers, such as the ±4.5 track
 * edge, marker positions and frame counts for panels and effects, are fixed to what the game
 * produces, so changing the game's tuning means changing them here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each part of play, started as the program starts it, with scripted pointer input.
/// </summary>
public class PlayTests : GameTest
{
    [Fact]
    public void StartShowsTheMainMenuTheLevelAndTheProgressMarkers()
    {
        Start(GameMode.Tank3);

        Assert.Equal(GameState.MainMenu, World.state);
        Assert.True(Panel("MainMenu").gameObject.activeSelf);
        Assert.False(Panel("GameOver").gameObject.activeSelf);
        Assert.Equal("Level 1", World.stageNumber.text);
        // The markers sit at the track start plus a share of the level length: 14 + 48 × 0.25 =
        // 26, then 38 and 50, with the finish line at 62.
        Assert.Equal(14 + 48 * 0.25f, World.percent25TextMesh.transform.position.z, 3);
        Assert.Equal(14 + 48 * 0.5f, World.percent50TextMesh.transform.position.z, 3);
        Assert.Equal(14 + 48 * 0.75f, World.percent75TextMesh.transform.position.z, 3);
        Assert.Equal(14 + 48, World.endFinishLine.transform.position.z, 3);
    }

    /// <summary>
    /// Each row names the level data, its length, the player's class and a pawn name format. A null
    /// format means no pawns, and ch_0{0}_01 gives ch_01_01 to ch_06_01.
    /// </summary>
    [Theory]
    [InlineData(GameMode.Ball, "Level_5", 48, typeof(Ball), "Pawn_1")]
    [InlineData(GameMode.Ball_Cartoon, "Level_5", 48, typeof(Ball), "ch_0{0}_01")]
    [InlineData(GameMode.Tank1, "Level_5", 48, typeof(Tank1), "Pawn_1")]
    [InlineData(GameMode.Tank2, "Level_5", 48, typeof(Tank2), "Pawn_1")]
    [InlineData(GameMode.Tank3, "Level_5", 48, typeof(Tank3), "Pawn_1")]
    [InlineData(GameMode.Tank4, "Level_6", 48, typeof(Tank4), "Pawn_1")]
    [InlineData(GameMode.Tank5, "Level_6", 48, typeof(Tank5), null)]
    [InlineData(GameMode.Tank6, "Level_5", 48, typeof(Tank3), null)]
    [InlineData(GameMode.Tank7, "Level_5", 48, typeof(Tank3), null)]
    [InlineData(GameMode.Tank8, "Level_5", 48, typeof(Tank3), null)]
    [InlineData(GameMode.Ship1, "Level_1", 48, typeof(Ship1), "Pawn_1")]
    [InlineData(GameMode.Ship2, "Level_1", 40, typeof(Ship1), null)]
    [InlineData(GameMode.Ship3, "Level_3", 48, typeof(Ship1), null)]
    [InlineData(GameMode.Ship4, "Level_4", 48, typeof(Ship1), "Pawn_1")]
    public void EachModeBuildsItsOwnLevelAndPlayer(GameMode mode, string level, float length, Type player, string pawn)
    {
        Start(mode);

        Assert.Equal(level, World.level.levelData.name);
        Assert.Equal(length, World.level.length);
        Assert.Equal(6, World.level.GetComponentsInChildren<LevelObstacle>().Length);
        Assert.Equal(6, Blocks.Length);
        Assert.IsType(player, Player);
        Assert.Equal(pawn == null ? 0 : 6, World.pawns.Count);
        // With a null format the count is zero, so this loop and its string.Format never run.
        for (int i = 0; i < World.pawns.Count; i++)
        {
            Assert.Equal(string.Format(pawn, i + 1), World.pawns[i].name);
        }
    }

    [Fact]
    public void ATapStartsTheRunAndTheCameraTargetSpeedsUpWithDistance()
    {
        Start(GameMode.Ball);
        Play("tap 540 960");
        Assert.Equal(GameState.Gameplay, World.state);

        // The distance covered in 50 frames at the start is compared with the distance covered in
        // 50 frames after another 500, which must be at least 0.5 longer.
        float z0 = World.move.transform.position.z;
        GameHost.Frames(50);
        float early = World.move.transform.position.z - z0;
        GameHost.Frames(500);
        float z1 = World.move.transform.position.z;
        GameHost.Frames(50);
        float late = World.move.transform.position.z - z1;

        Assert.True(late > early + 0.5f, early + " then " + late);
        // The target speed is 2 plus one unit for each 41 units travelled (3 at z 41, for
        // example), and the camera stays 10 ahead of the mover.
        Assert.Equal(2 + World.move.transform.position.z / 41, GTWorld.camVelocity.z, 3);
        Assert.Equal(World.move.transform.position.z + 10, World.gameCamera.transform.position.z, 3);
    }

    [Theory]
    [InlineData(GameMode.Ball)]
    [InlineData(GameMode.Tank2)]
    [InlineData(GameMode.Tank3)]
    [InlineData(GameMode.Tank4)]
    [InlineData(GameMode.Tank5)]
    [InlineData(GameMode.Ship1)]
    public void ADragSteersThePlayerWithinTheTrack(GameMode mode)
    {
        Start(mode);
        // A 100-pixel drag right from the screen centre must move the player right without
        // reaching the edge.
        Play("down 540 960", "move 640 960", "wait 2");
        float x = Player.transform.position.x;
        Assert.True(x > 0.1f && x < 4.5f, "x " + x);

        // Drags well past the screen sides clamp the player at the track edges, x 4.5 and -4.5.
        Play("move 1080 960", "move 2000 960", "wait 3");
        Assert.Equal(4.5f, Player.transform.position.x, 3);
        Play("move -2000 960", "move -3000 960", "wait 3");
        Assert.Equal(-4.5f, Player.transform.position.x, 3);

        // A new press read in frames that run no physics step still starts the drag where it lands.
        Play("up", "wait 2");
        // The player staying at -4.5 afterwards shows that the press at x 1000 became the drag's
        // starting point rather than a move from the earlier pointer position.
        EngineHost.SetPointer(true, 1000, 960);
        EngineHost.Step(0.005f);
        EngineHost.Step(0.005f);
        GameHost.Frames(3);
        Assert.Equal(-4.5f, Player.transform.position.x, 3);
    }

    [Fact]
    public void ADragTurnsTank1sTurretWithinItsLimitInstead()
    {
        Start(GameMode.Tank1);
        // A 50-pixel drag left turns the turret to -10°, which eulerAngles reports as 350, while
        // the tank itself stays at x 0.
        Play("down 540 960", "wait 2", "move 490 960", "wait 20");
        Assert.Equal(0, Player.transform.position.x, 3);
        Assert.Equal(350, World.tank.turrent.eulerAngles.y, 0);

        // A far drag stops at 300, a limit of 60° to that side.
        Play("move -1000 960", "wait 50");
        Assert.Equal(300, World.tank.turrent.eulerAngles.y, 1);
    }

    [Fact]
    public void HoldingFiresFromAlternatingBarrelsAndBulletsComeBackFromThePool()
    {
        Start(GameMode.Tank3);
        Play("down 540 960");
        List<float> barrels = new List<float>();
        HashSet<GameObject> active = new HashSet<GameObject>();
        // Each bullet is recorded once per activation, by its x offset from the player. The set
        // drops bullets that went inactive, so a reused bullet counts again.
        for (int i = 0; i < 150; i++)
        {
            GameHost.Frames(1);
            foreach (GameObject bullet in Roots("TankBullet").Where(b => b.activeSelf && active.Add(b)))
            {
                barrels.Add(bullet.transform.position.x - Player.transform.position.x);
            }
            active.RemoveWhere(b => !b.activeSelf);
        }

        Assert.True(barrels.Count >= 20, barrels.Count + " shots");
        // Shots alternate from -0.125 to 0.125, starting on the left. Since at most 10 bullet
        // objects exist for 20 or more shots, the bullets are being reused.
        for (int i = 0; i < barrels.Count; i++)
        {
            Assert.Equal(i % 2 == 0 ? -0.125f : 0.125f, barrels[i], 3);
        }
        Assert.True(Roots("TankBullet").Count <= 10, Roots("TankBullet").Count + " bullets made");

        Play("up", "wait 45");
        Assert.DoesNotContain(Roots("TankBullet"), b => b.activeSelf);
    }

    [Fact]
    public void ABulletCountsABlockDownAndAtZeroItExplodesIntoDebris()
    {
        Start(GameMode.Tank3);
        // This picks the block straight ahead at x 0. Its number text is logged each time it
        // changes, until the block compares equal to null.
        LevelNumberObstacle block = Blocks.Single(b => Mathf.Abs(b.transform.position.x) < 0.01f);
        TextMesh number = block.GetComponentInChildren<TextMesh>();
        List<string> seen = new List<string> { number.text };
        Play("down 540 960");
        Until(() =>
        {
            if (number.text != seen.Last())
            {
                seen.Add(number.text);
            }
            return block == null;
        });
        Assert.Equal(new[] { "3", "2", "1", "0" }, seen);

        // The break leaves one big explosion and 8 debris cubes. Their bodies shrink below 0.8
        // within 50 frames, they lose the cracker component by frame 170, and the explosion is
        // gone by frame 270.
        Assert.Single(Roots("ExplosionBig"));
        List<GameObject> debris = Roots("CrackerCube");
        Assert.Equal(8, debris.Count);
        Transform body = debris[0].transform.Find("Body");
        GameHost.Frames(50);
        Assert.True(body.localScale.x < 0.8f, "scale " + body.localScale.x);
        GameHost.Frames(120);
        Assert.All(debris, d => Assert.Null(d.GetComponent<LevelNumberObstacleCraker>()));
        GameHost.Frames(100);
        Assert.Empty(Roots("ExplosionBig"));
    }

    [Fact]
    public void AMovingObstacleArrayStartsWhenTheMotionTriggerReachesIt()
    {
        Start(GameMode.Ball);
        LevelObstacle wall = World.level.GetComponentsInChildren<LevelObstacle>().Single(o => o.transform.localScale.z == 10);
        Play("tap 540 960");
        Until(() => wall.isMovingObject);

        Assert.InRange(wall.transform.position.x, -7, -6.8f);
        float trigger = World.gameCamera.motionTrigger.position.z;
        // When the wall starts, the trigger has reached a z between 53 - 9 - 2 = 42 and 53 - 9 +
        // 0.5 = 44.5. Fifty frames later the wall has moved from about -7 to past -4.
        Assert.InRange(trigger, 53 - 9 - 2, 53 - 9 + 0.5f);
        GameHost.Frames(50);
        Assert.True(wall.transform.position.x > -4, "x " + wall.transform.position.x);
    }

    [Theory]
    [InlineData(GameMode.Ball)]
    [InlineData(GameMode.Tank6)]
    [InlineData(GameMode.Ship3)]
    public void ACrashShowsTapToRestartWithThePercentage(GameMode mode)
    {
        Start(mode);
        Play("tap 540 960");
        Until(() => World.state == GameState.GameOver);
        Assert.Equal(GameOverType.Crash, World.gameOverType);
        // Only the ball stays visible after a crash. Tanks and ships are replaced by one
        // TankDestruction object and get past 20% before crashing, while the ball's progress stays
        // at or below 20.
        Assert.Equal(mode == GameMode.Ball, Player.gameObject.activeSelf);
        Assert.Equal(mode != GameMode.Ball, Roots("TankDestruction").Count == 1);

        // The game-over panel appears between 47 and 50 frames after the state changes.
        GameHost.Frames(47);
        Assert.False(Panel("GameOver").gameObject.activeSelf);
        GameHost.Frames(3);
        Assert.True(Panel("GameOver").gameObject.activeSelf);
        Assert.Equal("Tap To Restart", Text("GameOver/GameOverText"));
        Assert.Equal("Level 1", Text("GameOver/LevelComplete/Level"));
        Assert.Equal(World.progress + "% Completed", Text("GameOver/LevelComplete/LevelCompleted"));
        Assert.Equal(mode != GameMode.Ball, World.progress > 20);
    }

    [Fact]
    public void AWinSavesTheNextLevelAndShowsCompleted()
    {
        Start(GameMode.Tank5);
        // This run wins after a 425-pixel drag right and a release, and the win saves level 2 at
        // once.
        Play("down 540 960", "move 965 960", "up");
        Until(() => World.state == GameState.GameOver);
        Assert.Equal(GameOverType.Win, World.gameOverType);
        Assert.Equal(2, UserPrefs.Read().level);

        GameHost.Frames(50);
        Assert.Equal("Tap To Continue", Text("GameOver/GameOverText"));
        Assert.Equal("Completed!", Text("GameOver/LevelComplete/LevelCompleted"));
        Assert.Equal("Level 2", Text("GameOver/LevelComplete/Level"));
    }

    [Fact]
    public void AfterAPawnWinEachPawnGetsOneTumbleOnceTheCameraStops()
    {
        Start(GameMode.Tank2);
        Play("tap 540 960");
        // Every pawn is pushed 100 units ahead in z, after which the run ends in a win.
        World.pawns.ForEach(pawn => pawn.transform.position += new Vector3(0, 0, 100));
        Until(() => World.state == GameState.GameOver);
        Assert.Equal(GameOverType.Win, World.gameOverType);

        GameHost.Frames(100);
        Assert.True(GTWorld.camVelocity.magnitude < 0.01f);
        // The timer list is read by reflection from its private field. An empty list means every
        // scheduled timer has run or been removed, and each animator's speed is back to 1.
        var timers = (System.Collections.IList)typeof(MMO.Framework.Timer.GTTimerManager).GetField("timers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(MMO.Framework.Timer.GTTimerManager.Instance);
        Assert.Empty(timers);
        Assert.All(World.pawns, pawn => Assert.Equal(1, pawn.GetComponent<Animator>().speed));
    }

    [Fact]
    public void ATapOnTheGameOverTextGoesBackToTheMainMenuWithTheLevelRebuilt()
    {
        Start(GameMode.Tank5);
        Level first = World.level;
        Play("tap 540 960");
        Until(() => Panel("GameOver").gameObject.activeSelf);

        // A tap at y 1700 leaves the game-over screen up, while a tap at y 300 returns to the
        // menu.
        Play("tap 540 1700", "wait 2");
        Assert.Equal(GameState.GameOver, World.state);
        Play("tap 540 300", "wait 2");

        Assert.Equal(GameState.MainMenu, World.state);
        // The old level has been destroyed and a new one built with 6 blocks, and the player is
        // back at z 9.52.
        Assert.True(first == null);
        Assert.Equal(6, Blocks.Length);
        Assert.True(Panel("MainMenu").gameObject.activeSelf);
        Assert.False(Panel("GameOver").gameObject.activeSelf);
        Assert.Equal(9.52f, Player.transform.position.z, 2);
    }

    [Fact]
    public void TheSavedLevelIsThereAtTheNextStart()
    {
        // The level is saved before Start, so the new run reads level 3 from this test's prefs
        // file.
        GTData.Prefs = new UserPrefs { level = 3 };
        GTData.Prefs.Save();

        Start(GameMode.Tank3);

        Assert.Equal(3, GTData.Prefs.level);
        Assert.Equal("Level 3", World.stageNumber.text);
    }

    [Fact]
    public void TheHandSweepsThePanelFadesInAndACrashShakesTheCameraUntilItDiesOut()
    {
        Start(GameMode.Tank6);
        RectTransform hand = (RectTransform)Panel("MainMenu/Hand");
        List<float> sweep = new List<float>();
        // The hand's x is sampled for 110 frames, reaching -90 at one end and between 85 and 90 at
        // the other.
        for (int i = 0; i < 110; i++)
        {
            GameHost.Frames(1);
            sweep.Add(hand.anchoredPosition3D.x);
        }
        Assert.Equal(-90, sweep.Min(), 0);
        Assert.InRange(sweep.Max(), 85, 90);

        Play("tap 540 960");
        Until(() => World.state == GameState.GameOver);
        // The camera's rest position is the mover plus targetOffset. Three frames into the crash
        // the camera is off that spot, and one frame after the last shake ends it is back on it
        // exactly.
        Vector3 still = World.move.transform.position + World.gameCamera.targetOffset;
        GameHost.Frames(3);
        Assert.NotEqual(still, World.gameCamera.transform.position);
        Until(() => World.gameCamera.ShakeInstances.Count == 0, 100);
        GameHost.Frames(1);
        Assert.Equal(World.move.transform.position + World.gameCamera.targetOffset, World.gameCamera.transform.position);

        Until(() => Panel("GameOver").gameObject.activeSelf);
        Image background = Panel("GameOver/Background").GetComponent<Image>();
        Text prompt = Panel("GameOver/GameOverText").GetComponent<Text>();
        // Fifteen frames after the panel shows, the background has reached alpha 0.6 while the
        // prompt is still clear; 20 frames later the prompt is fully opaque.
        GameHost.Frames(15);
        Assert.Equal(0.6f, background.color.a, 3);
        Assert.Equal(0, prompt.color.a, 3);
        GameHost.Frames(20);
        Assert.Equal(1, prompt.color.a, 3);
    }
}
