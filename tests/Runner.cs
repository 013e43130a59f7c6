using UnityEngine;

/// <summary>A test's player: watches the tiles ahead as a person would and holds the hero back while a trap runs.</summary>
public static class Runner
{
    public static int Score()
    {
        return int.Parse(GameObject.Find("BoxScore").transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text);
    }

    public static bool Dead()
    {
        return Play.Find<Hero>().GetState() == "die";
    }

    /// <summary>Plays fresh runs of the Game scene until one reaches the score; the hero is then still alive.</summary>
    public static void Reach(int target, string readyAds)
    {
        for (int run = 0; run < 60; run++)
        {
            Play.Start("Game", readyAds);
            if (PlayTo(target)) return;
        }
        throw new System.Exception("no run reached " + target);
    }

    /// <summary>Starts the run if need be and plays it until the score reaches target or the hero dies.</summary>
    public static bool PlayTo(int target)
    {
        Play.Do("down", "up");
        bool holding = false;
        for (int frame = 0; frame < 50000 && !Dead(); frame++)
        {
            if (Score() >= target)
            {
                if (holding) Play.Do("up");
                return true;
            }
            bool wait = TrapRunning();
            if (wait != holding) Play.Do(wait ? "down" : "up");
            else Engine.Step();
            holding = wait;
        }
        return false;
    }

    /// <summary>Runs on without stopping until a trap kills the hero.</summary>
    public static void RunIntoATrap()
    {
        if (!Input.GetMouseButton(0)) Play.Do("down");
        Play.Do("up");
        for (int frame = 0; frame < 100000 && !Dead(); frame++) Engine.Step();
    }

    /// <summary>While the hero stands on a plain tile, a trap run ahead with a trap's animation running is a danger.</summary>
    private static bool TrapRunning()
    {
        var terrain = Play.Find<Terrain>();
        var current = terrain.GetCurrentTile();
        if (current.GetTileType() != Tile.Type.Normal) return false;
        var tiles = terrain.transform;
        for (int i = current.transform.GetSiblingIndex() + 1; i < tiles.childCount; i++)
        {
            var tile = tiles.GetChild(i).GetComponent<Tile>();
            if (tile.GetTileType() == Tile.Type.Normal) break;
            var trap = tile.transform.FindChild(tile.GetTileType().ToString());
            if (trap != null && trap.gameObject.activeSelf && trap.GetComponent<Animator>().enabled) return true;
        }
        return false;
    }
}
