/*
 * Checks the game's rules by starting a mode through the GameTest base, stepping frames with
 * GameHost.Frames and asserting on world, level, block, timer, pool and saved-preference state.
 * The Shoot helper is shared by the hit tests: it spawns a pooled bullet on a block and steps one
 * frame so the hit registers before the block's response is checked.
 */
using System.Collections.Generic;
using System.Linq;
using MMO.Framework;
using MMO.Framework.Resource;
using MMO.Framework.Timer;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that play rests on.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void ProgressStaysWithinZeroToHundred()
    {
        Start(GameMode.Tank5);
        // A tap and an 80 wait must leave the player short of z 14 with progress at its lower
        // bound of zero.
        Play("tap 540 960", "wait 80");
        Assert.True(Player.transform.position.z < 14);
        Assert.Equal(0, World.progress);

        // Placing the player far past the level end and running one frame must clamp progress at
        // 100 and declare a win.
        Player.transform.position = new Vector3(0, 0.75f, 1000);
        GameHost.Frames(1);
        Assert.Equal(100, World.progress);
        Assert.Equal(GameOverType.Win, World.gameOverType);
    }

    [Fact]
    public void Ship2LoadsTheSavedLevelsObstaclesAndARandomOneAboveFive()
    {
        // Maps each level file number to its expected length, which grows by 4 per file, so
        // Level_3 gives 48.
        Dictionary<int, float> lengths = new Dictionary<int, float> { { 1, 40 }, { 2, 44 }, { 3, 48 }, { 4, 52 }, { 5, 56 } };
        // A saved 0 must be corrected to 1, a saved 4 loads Level_4, and a saved 7 is above five,
        // so only the random file's length is checked against the table.
        foreach (int saved in new[] { 0, 4, 7 })
        {
            GTData.Prefs = new UserPrefs { level = saved };
            GTData.Prefs.Save();
            Start(GameMode.Ship2);

            // Reads the file number from the name after the "Level_" prefix, so "Level_3" gives 3.
            int file = int.Parse(World.level.levelData.name.Substring("Level_".Length));
            Assert.Equal(lengths[file], World.level.length);
            Assert.Equal(saved == 0 ? 1 : saved, GTData.Prefs.level);
            if (saved <= 5)
            {
                Assert.Equal(GTData.Prefs.level, file);
            }
        }
    }

    [Fact]
    public void BlocksTakeTheColourOfTheirNumberAndEightOrMoreShareOne()
    {
        Start(GameMode.Tank3);
        LevelNumberObstacle block = Blocks[0];
        // The colour for number n is colours[n - 1], and both 8 and 9 map to Color8, so every
        // number of eight or more shares that colour.
        Color32[] colours = { LevelNumberObstacle.Color1, LevelNumberObstacle.Color2, LevelNumberObstacle.Color3, LevelNumberObstacle.Color4, LevelNumberObstacle.Color5, LevelNumberObstacle.Color6, LevelNumberObstacle.Color7, LevelNumberObstacle.Color8, LevelNumberObstacle.Color8 };
        for (int n = 1; n <= 9; n++)
        {
            block.SetIndex(0, new LevelNumberObstacleData.NumberData { number = n });
            Assert.Equal(colours[n - 1].ToString(), block.GetComponent<MeshRenderer>().material.name);
            Assert.Equal(n.ToString(), block.GetComponentInChildren<TextMesh>().text);
        }
    }

    [Fact]
    public void AHitStopsAPatrollingBlock()
    {
        Start(GameMode.Tank3);
        // The patrolling block is the only one at z 27 with a negative x, and it must move over 20
        // frames before it is hit.
        LevelNumberObstacle patrol = Blocks.Single(b => b.transform.position.z == 27 && b.transform.position.x < 0);
        float x = patrol.transform.position.x;
        GameHost.Frames(20);
        Assert.NotEqual(x, patrol.transform.position.x);

        // After a hit, the block must hold its x for 20 frames and show the number 1.
        Shoot(patrol);
        x = patrol.transform.position.x;
        GameHost.Frames(20);
        Assert.Equal(x, patrol.transform.position.x);
        Assert.Equal("1", patrol.GetComponentInChildren<TextMesh>().text);
    }

    [Theory]
    [InlineData(GameMode.Tank7)]
    [InlineData(GameMode.Tank8)]
    public void AHitPushesTheBlockOnInTank7AndTank8(GameMode mode)
    {
        Start(mode);
        // The block at z 41 must be pushed past z 41.5 within 30 frames while its x stays 3.4 to
        // two decimals.
        LevelNumberObstacle block = Blocks.Single(b => b.transform.position.z == 41);
        Shoot(block);
        GameHost.Frames(30);
        Assert.True(block.transform.position.z > 41.5f, "z " + block.transform.position.z);
        Assert.Equal(3.4f, block.transform.position.x, 2);
    }

    private static void Shoot(LevelNumberObstacle block)
    {
        GameObject bullet = GTResourceManager.Instance.GetObject("Prefabs/Players/TankBullet");
        bullet.transform.position = block.transform.position;
        bullet.GET<TankBullet>();
        // The bullet must be inactive after one frame, which is taken as the hit having landed.
        GameHost.Frames(1);
        Assert.False(bullet.activeSelf);
    }

    [Fact]
    public void ALevelLaysOutObstacleGridsAndNumberRowsWithSkippedSlotsKept()
    {
        Start(GameMode.Tank3);
        LevelData data = new LevelData();
        // Three rows by two columns, repeated in two groups, gives the 12 obstacles expected; one
        // must sit at 5 + 2 in x and 100 + 1.5 in z, and each must carry mass 4.
        data.obstacles.Add(new LevelObstacleData
        {
            obstaclePositionStart = new Vector3(0, 0, 100),
            obstacleScale = Vector3.one,
            obstacleRowCount = 3,
            obstacleColCount = 2,
            obstacleOffsetY = 1.5f,
            obstacleGroupRowCount = 2,
            obstacleGroupOffsetX = 5,
            obstacleMass = 4
        });
        // Numbers 0 and -2 in slots one and three mark skipped slots. The default row at z 20
        // keeps all five blocks, while this row keeps three at -3.4, 0 and 3.4 without recentring.
        LevelNumberObstacleData gaps = new LevelNumberObstacleData();
        gaps.numberData1.number = 0;
        gaps.numberData3.number = -2;
        data.numberObstacles.Add(new LevelNumberObstacleData());
        data.numberObstacles.Add(gaps);
        Level level = new GameObject("Level").AddComponent<Level>();
        level.ImportLevelData(data);

        LevelObstacle[] obstacles = level.GetComponentsInChildren<LevelObstacle>();
        Assert.Equal(12, obstacles.Length);
        Assert.Contains(obstacles, o => o.transform.position.Equals(new Vector3(5 + 2, 0, 101.5f)));
        Assert.All(obstacles, o => Assert.Equal(4, o.rb.mass));
        Assert.Empty(level.GetComponentsInChildren<LevelObstacleTrigger>());

        LevelNumberObstacle[] blocks = level.GetComponentsInChildren<LevelNumberObstacle>();
        Assert.Equal(5, blocks.Count(b => b.transform.position.z == 20));
        float[] xs = blocks.Where(b => b.transform.position.z == 27).Select(b => (float)System.Math.Round(b.transform.position.x, 2)).ToArray();
        Assert.Equal(new[] { -3.4f, 0f, 3.4f }, xs);
    }

    [Fact]
    public void TimersCallBackTheirCountOfTimesUntilDeleted()
    {
        Start(GameMode.Tank3);
        int calls = 0, dropped = 0;
        System.Action drop = () => dropped++;
        // After 7 frames, each 0.1 timer has fired once. DelTimer(drop) must remove both timers
        // that share the drop callback, while the other timer stops after its count of 3.
        GTTimerManager.Instance.AddTimer(0.1f, () => calls++, 3);
        GTTimerManager.Instance.AddTimer(0.1f, drop, 5);
        GTTimerManager.Instance.AddTimer(0.1f, drop, 5);

        GameHost.Frames(7);
        Assert.Equal(1, calls);
        Assert.Equal(2, dropped);
        GTTimerManager.Instance.DelTimer(drop);
        GameHost.Frames(50);
        Assert.Equal(3, calls);
        Assert.Equal(2, dropped);
    }

    [Fact]
    public void ThePoolHandsBackWhatWasReleasedUnderThatPath()
    {
        Start(GameMode.Tank3);
        GTResourceManager pool = GTResourceManager.Instance;
        GameObject bullet = pool.GetObject("Prefabs/Players/TankBullet");
        // Releasing with true deactivates the object, and it must not come back for a different
        // path.
        pool.ReleaseGo("Prefabs/Players/TankBullet", bullet, true);
        Assert.False(bullet.activeSelf);
        Assert.NotSame(bullet, pool.GetObject("Prefabs/Components/Cracker"));

        GameObject again = pool.GetObject("Prefabs/Players/TankBullet");
        Assert.Same(bullet, again);
        Assert.True(again.activeSelf);
        // Releasing without the flag leaves the object active, but it is still pooled under its
        // own path.
        pool.ReleaseGo("Prefabs/Players/TankBullet", again);
        Assert.True(again.activeSelf);
        Assert.NotSame(again, pool.GetObject("Prefabs/Components/Cracker"));
        Assert.Same(again, pool.GetObject("Prefabs/Players/TankBullet"));
    }

    [Fact]
    public void UserPrefsStartAtLevelOneWithNoSavedData()
    {
        // With nothing saved, Read gives level 1; after level 4 is saved, Read must return 4.
        Assert.Equal(1, UserPrefs.Read().level);

        new UserPrefs { level = 4 }.Save();
        Assert.Equal(4, UserPrefs.Read().level);
    }
}
