/*
 * Tests the tile generator and the tiles it lays. GameStats is stepped tile by tile and its flags
 * and times are sampled over fixed counts large enough for every case to appear. Play.Start must
 * begin a fresh pattern. Terrain's children are read in sibling order after one engine step to
 * check sorting, sprites and trap timing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rules the runs rest on: RandomModule, GameStats, Terrain and Tile.</summary>
public class TileRulesTests
{
    [Fact]
    public void RandomRangeIncludesBothIntBoundsAndKeepsFloatsWithinTheirBounds()
    {
        var seen = new HashSet<int>();
        for (int i = 0; i < 1000; i++)
        {
            // The int overload includes its upper bound, so 1, 2 and 3 must all appear in 1000
            // rolls.
            int roll = RandomModule.Range(1, 3);
            Assert.InRange(roll, 1, 3);
            seen.Add(roll);
            Assert.InRange(RandomModule.Range(-0.5f, 0.5f), -0.5f, 0.5f);
        }
        Assert.Equal(3, seen.Count);
    }

    [Fact]
    public void GameStatsAlternatesOneSafeTileWithTrapRunsOfOneToFour()
    {
        GameStats.Start();
        var runs = new List<(bool safe, int length)>();
        for (int i = 0; i < 2000; i++)
        {
            GameStats.NextTile();
            bool safe = GameStats.IsSafeTile();
            // Run-length encodes the safe flags, one entry per stretch of equal values.
            if (runs.Count > 0 && runs[runs.Count - 1].safe == safe) runs[runs.Count - 1] = (safe, runs[runs.Count - 1].length + 1);
            else runs.Add((safe, 1));
        }
        // The loop's end may cut the last run short, so it is dropped.
        runs.RemoveAt(runs.Count - 1);
        // The pattern opens with a trap run, safe runs last exactly one tile, and every trap
        // length from 1 to 4 occurs.
        Assert.False(runs[0].safe);
        Assert.All(runs.Where(run => run.safe), run => Assert.Equal(1, run.length));
        Assert.Equal(new[] { 1, 2, 3, 4 }, runs.Where(run => !run.safe).Select(run => run.length).Distinct().OrderBy(n => n));
    }

    [Fact]
    public void GameStatsIntervalsStayInTheEasyRangeAtScore0AndEveryRunSpreadsItsTraps()
    {
        GameStats.Start();
        bool spread = false;
        for (int i = 0; i < 20000; i++)
        {
            GameStats.NextTile();
            // At score 0 the interval stays within 3.0 to 4.2, and no starting time exceeds 4.2.
            Assert.InRange(GameStats.GetInterval(), 3.0f, 4.2f);
            float start = GameStats.GetStartingTime();
            Assert.InRange(start, 0f, 4.2f);
            spread |= GameStats.IsConsecutive() && start > 0f;
        }
        Assert.True(spread);

        // On a fresh start no run has set an interval yet; a random-interval run still draws its
        // traps' starting times from one.
        var interval = typeof(GameStats).GetField("interval", BindingFlags.NonPublic | BindingFlags.Static);
        for (int i = 0; i < 50; i++)
        {
            // The field is reset before every Start so that each of the 50 trials begins from a
            // zero interval. Only non-consecutive runs are checked.
            interval.SetValue(null, 0f);
            GameStats.Start();
            GameStats.NextTile();
            if (!GameStats.IsConsecutive()) Assert.True(GameStats.GetStartingTime() > 0f);
        }
    }

    [Fact]
    public void EachRunLaysItsTilesFromAFreshPattern()
    {
        GameStats.Start();
        GameStats.NextTile();
        // GameStats was advanced beforehand, so Normal tiles at 2 and 3 and a trap at 4 show that
        // Play.Start reset the pattern.
        Play.Start("Game");
        var tiles = Terrain().Select(tile => tile.GetTileType()).ToList();
        Assert.Equal(Tile.Type.Normal, tiles[2]);
        Assert.Equal(Tile.Type.Normal, tiles[3]);
        Assert.NotEqual(Tile.Type.Normal, tiles[4]);
    }

    private static List<Tile> Terrain()
    {
        // One step lets Terrain lay its tiles before they are read.
        Engine.Step();
        var terrain = Program.Find("Terrain").transform;
        return Enumerable.Range(0, terrain.childCount).Select(i => terrain.GetChild(i).GetComponent<Tile>()).ToList();
    }

    [Fact]
    public void TerrainSortsEachNewTileAboveTheLastGivesEdgesTheirSpritesAndActivatesBridges()
    {
        int edges = 0;
        bool bridgeActivated = false;
        // Plays at least 15 fresh games and keeps going, up to 100, until a run with a bridge has
        // been checked.
        for (int run = 0; run < 100 && (run < 15 || !bridgeActivated); run++)
        {
            Play.Start("Game");
            var tiles = Terrain();
            for (int i = 2; i < tiles.Count - 1; i++)
            {
                // Each tile from index 2 sorts one above the tile before it. The last tile is
                // skipped because its rule needs the next tile.
                Assert.Equal(tiles[i - 1].GetComponent<SpriteRenderer>().sortingOrder + 1, tiles[i].GetComponent<SpriteRenderer>().sortingOrder);
                var type = tiles[i].GetTileType();
                var gap = new[] { Tile.Type.Bridge, Tile.Type.Empty };
                // A bridge uses sprite 2. A tile after a bridge or an empty tile uses 0, a tile
                // before one uses 1, and any other tile's sprite is outside the list (−1). For
                // example, Normal, Empty, Normal gives the first tile 1 and the last tile 0.
                int expected = type == Tile.Type.Bridge ? 2 : gap.Contains(tiles[i - 1].GetTileType()) ? 0 : gap.Contains(tiles[i + 1].GetTileType()) ? 1 : -1;
                Assert.Equal(expected, System.Array.IndexOf(tiles[i].GetComponent<MultiSprite>().sprites, tiles[i].GetComponent<SpriteRenderer>().sprite));
                if (expected == 0 || expected == 1) edges++;
            }
            var terrain = Play.Find<Terrain>();
            // The current tile is advanced to the first bridge, and becoming current must enable
            // its Animator.
            if (bridgeActivated || !tiles.Any(tile => tile.GetTileType() == Tile.Type.Bridge)) continue;
            while (terrain.GetCurrentTile().GetTileType() != Tile.Type.Bridge) terrain.NextTile();
            bridgeActivated = terrain.GetCurrentTile().GetComponent<Animator>().enabled;
            Assert.True(bridgeActivated);
        }
        Assert.True(edges > 0);
        Assert.True(bridgeActivated);
    }

    [Fact]
    public void EachTileTypeSetsItsTrapAndItsCycle()
    {
        Play.Start("Game");
        var prefab = Play.Find<Terrain>().tilePrefab;
        var tiles = new Dictionary<Tile.Type, Tile>();
        foreach (Tile.Type type in System.Enum.GetValues(typeof(Tile.Type)))
        {
            tiles[type] = Object.Instantiate(prefab).GetComponent<Tile>();
            // Every type gets the same arguments 0.1 and 3, so the timings below compare the types
            // on one clock.
            tiles[type].Set(type, 0.1f, 3f);
        }
        System.Func<Tile.Type, string, bool> shown = (type, child) => tiles[type].transform.FindChild(child) != null && tiles[type].transform.FindChild(child).gameObject.activeSelf;
        System.Func<Tile.Type, bool> running = type => tiles[type].transform.FindChild(type.ToString()).GetComponent<Animator>().enabled;
        Assert.True(shown(Tile.Type.Thorn, "Thorn") && !shown(Tile.Type.Thorn, "Stomper"));
        Assert.True(shown(Tile.Type.Stomper, "Stomper") && !shown(Tile.Type.Stomper, "Thorn"));
        Assert.False(shown(Tile.Type.Normal, "Thorn") || shown(Tile.Type.Normal, "Stomper"));
        Assert.Equal(2, tiles[Tile.Type.Bridge].GetComponent<MultiSprite>().GetSprite());
        Assert.Null(tiles[Tile.Type.Empty].GetComponent<SpriteRenderer>().sprite);
        tiles[Tile.Type.Bridge].ActivateBridge();

        // At 0.2 s the thorn and stomper animate, nothing is active, and only the thorn shows a
        // warning. At 0.7 s the stomper is active. At 1.0 s the thorn and the bridge are active.
        // At 1.7 s both traps stop and the bridge has dropped 4. By 3.3 s both traps animate
        // again.
        Play.Do("wait 0.2");
        Assert.True(running(Tile.Type.Thorn) && shown(Tile.Type.Thorn, "IconWarning"));
        Assert.True(running(Tile.Type.Stomper) && !shown(Tile.Type.Stomper, "IconWarning"));
        Assert.False(tiles.Values.Any(tile => tile.TrapIsActive()));
        Play.Do("wait 0.5");
        Assert.True(tiles[Tile.Type.Stomper].TrapIsActive());
        Assert.False(tiles[Tile.Type.Bridge].TrapIsActive());
        float bridgeY = tiles[Tile.Type.Bridge].transform.position.y;
        Play.Do("wait 0.3");
        Assert.True(tiles[Tile.Type.Thorn].TrapIsActive());
        Assert.False(shown(Tile.Type.Thorn, "IconWarning"));
        Assert.True(tiles[Tile.Type.Bridge].TrapIsActive());
        Play.Do("wait 0.7");
        Assert.False(tiles[Tile.Type.Thorn].TrapIsActive() || tiles[Tile.Type.Stomper].TrapIsActive());
        Assert.False(running(Tile.Type.Thorn) || running(Tile.Type.Stomper));
        Assert.Equal(bridgeY - 4f, tiles[Tile.Type.Bridge].transform.position.y, 3);
        Play.Do("wait 1.6");
        Assert.True(running(Tile.Type.Thorn) && running(Tile.Type.Stomper));
        Assert.False(tiles[Tile.Type.Normal].TrapIsActive() || tiles[Tile.Type.Empty].TrapIsActive());
    }
}
