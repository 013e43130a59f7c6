using System.Collections.Generic;
using System.Linq;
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
            if (runs.Count > 0 && runs[runs.Count - 1].safe == safe) runs[runs.Count - 1] = (safe, runs[runs.Count - 1].length + 1);
            else runs.Add((safe, 1));
        }
        runs.RemoveAt(runs.Count - 1);
        Assert.False(runs[0].safe);
        Assert.All(runs.Where(run => run.safe), run => Assert.Equal(1, run.length));
        Assert.Equal(new[] { 1, 2, 3, 4 }, runs.Where(run => !run.safe).Select(run => run.length).Distinct().OrderBy(n => n));
    }

    [Fact]
    public void GameStatsIntervalsStayInTheirRangesAndConsecutiveTrapsStartOneAfterAnother()
    {
        GameStats.Start();
        bool spread = false;
        for (int i = 0; i < 20000; i++)
        {
            GameStats.NextTile();
            Assert.InRange(GameStats.GetInterval(), 2.75f, 4.2f);
            float start = GameStats.GetStartingTime();
            Assert.InRange(start, 0f, 4.2f);
            spread |= GameStats.IsConsecutive() && start > 0f;
        }
        Assert.True(spread);
    }

    [Fact]
    public void EachRunLaysItsTilesFromAFreshPattern()
    {
        GameStats.Start();
        GameStats.NextTile();
        Play.Start("Game");
        var tiles = Terrain().Select(tile => tile.GetTileType()).ToList();
        Assert.Equal(Tile.Type.Normal, tiles[2]);
        Assert.Equal(Tile.Type.Normal, tiles[3]);
        Assert.NotEqual(Tile.Type.Normal, tiles[4]);
    }

    private static List<Tile> Terrain()
    {
        Engine.Step();
        var terrain = Program.Find("Terrain").transform;
        return Enumerable.Range(0, terrain.childCount).Select(i => terrain.GetChild(i).GetComponent<Tile>()).ToList();
    }
}
