/*
 * Keeps in static fields the state that decides runs of safe and trap tiles and their timing.
 * Start clears it. Each NextTile call counts down the current run; when the run is used up, it
 * picks the next run's length, flips between safe and trap, and rolls two flags: whether the run
 * uses one fixed interval and whether its starting times are spread evenly. GetInterval,
 * GetStartingTime, IsSafeTile and IsConsecutive read this state, with ranges and chances depending
 * on score.
 */
using UnityEngine;

public class GameStats
{
    private static int score;
    private static readonly int hardScore = 100;
    private static readonly float easyMinInterval = 3.0f;
    private static readonly float easyMaxInterval = 4.2f;
    private static readonly float hardMinInterval = 2.75f;
    private static readonly float hardMaxInterval = 3.0f;
    private static bool safeTile;
    private static int tileCount;
    private static int totalTileCount;
    private static readonly int easyStaticIntervalChance = 100;
    private static readonly int hardStaticIntervalChance = 10;
    private static bool staticInterval;
    private static float interval;
    private static readonly int easyConsecutiveChance = 100;
    private static readonly int hardConsecutiveChance = 10;
    private static bool consecutive;
    private static readonly int minSafeTile = 1;
    private static readonly int maxSafeTile = 1;
    private static readonly int minTrapTile = 1;
    private static readonly int maxTrapTile = 4;

    public static void Start()
    {
        score = 0;
        // With safeTile true and tileCount 0, the first NextTile call immediately starts a trap
        // run.
        safeTile = true;
        tileCount = 0;
        totalTileCount = 0;
        staticInterval = false;
        consecutive = false;
    }

    public static float GetInterval()
    {
        if (!staticInterval)
        {
            // The range goes from the easy 3.0 to 4.2 at score 0 to the hard 2.75 to 3.0 at
            // hardScore and stays there.
            float min = Mathf.Clamp01((float)score / hardScore) * (hardMinInterval - easyMinInterval) + easyMinInterval;
            float max = Mathf.Clamp01((float)score / hardScore) * (hardMaxInterval - easyMaxInterval) + easyMaxInterval;
            return RandomModule.Range(min, max);
        }
        else
        {
            return interval;
        }

    }

    /// <summary>
    /// In a consecutive run of 3 tiles with an interval of 3.6, tileCount goes 3, 2, 1 and the
    /// starting times come out as 0, 1.2 and 2.4. Otherwise any time from 0 to interval is drawn.
    /// </summary>
    public static float GetStartingTime()
    {
        // A consecutive run spreads its traps' starting times across the interval, one after another.
        return !consecutive ? 
            RandomModule.Range(0, interval) : 
            (float)(totalTileCount - tileCount) / totalTileCount * interval;
    }

    public static void NextTile()
    {
        tileCount--;

        if (tileCount <= 0)
        {
            if (safeTile)
            {
                // The length drawn while the finished run was safe belongs to the coming trap run,
                // because safeTile flips just after. Safe runs draw from 1 to 1.
                totalTileCount = RandomModule.Range(minTrapTile, maxTrapTile);
            }
            else
            {
                totalTileCount = RandomModule.Range(minSafeTile, maxSafeTile);
            }

            tileCount = totalTileCount;
            safeTile = !safeTile;

            // Static interval between tiles.
            int staticChance = score * (easyStaticIntervalChance - hardStaticIntervalChance) / hardScore + hardStaticIntervalChance;
            staticInterval = RandomModule.Range(1, 100) <= staticChance;
            
            // Consecutive or random starting time.
            int consecutiveChance = score * (easyConsecutiveChance - hardConsecutiveChance) / hardScore + hardConsecutiveChance;       
            // Uses the same formula, rolled independently of the static-interval roll.
            consecutive = RandomModule.Range(1, 100) <= consecutiveChance;

            if (staticInterval)
            {
                // The same range as GetInterval: 3.0 to 4.2 at score 0.
                float min = Mathf.Clamp01((float)score / hardScore) * (hardMinInterval - easyMinInterval) + easyMinInterval;
                float max = Mathf.Clamp01((float)score / hardScore) * (hardMaxInterval - easyMaxInterval) + easyMaxInterval;
                // A static run fixes one interval, which GetInterval then returns for each of its
                // tiles.
                interval = RandomModule.Range(min, max);
            }
            else
            {
                // A random-interval run spreads its starting times over an interval of its range.
                interval = GetInterval();
            }
        }
    }

    public static bool IsSafeTile()
    {
        return safeTile;
    }

    public static bool IsConsecutive()
    {
        return consecutive;
    }
}
