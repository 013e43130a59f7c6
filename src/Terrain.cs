/*
 * Builds and scrolls the ground as a row of Tile children. Start and Move add tiles 2.1 units
 * apart until the last one reaches x 10, and Move also destroys tiles past x -20. A current-tile
 * pointer advanced by NextTile lets callers test passage and traps. Tile types are chosen one tile
 * ahead, so each new tile's sprite can depend on both neighbours.
 */
using UnityEngine;

public class Terrain : MonoBehaviour
{
    public GameObject tilePrefab;
    private Transform lastTile;
    private Tile currentTile;
    private Tile.Type previousType;
    private Tile.Type currentType;
    private Tile.Type nextType;

    void Start()
    {
        previousType = Tile.Type.Normal;
        currentType = Tile.Type.Normal;
        nextType = Tile.Type.Normal;
        lastTile = transform.GetChild(transform.childCount - 1);
        // Needs at least two tiles already placed as children; the second becomes the first
        // current tile.
        currentTile = transform.GetChild(1).GetComponent<Tile>();
        while (lastTile.position.x < 10) {
            AddTile();
        }
    }

    public void Move(float speed)
    {
        transform.position -= new Vector3(speed, 0f, 0f);
        for (int x = 0; x < transform.childCount; x++) {
            if (transform.GetChild(x).position.x < -20) {
                // Destroy takes effect at frame end, so childCount and the indices stay stable
                // during this loop.
                Destroy(transform.GetChild(x).gameObject);
            }
        }
        if (lastTile.position.x < 10) {
            AddTile();
        }
    }

    private void AddTile()
    {
        var tile = Instantiate(tilePrefab);
        previousType = currentType;
        currentType = nextType;
        if (GameStats.IsSafeTile()) {
            nextType = Tile.Type.Normal;
        } else {
            // The inclusive range 1 to 3 maps to Thorn, Stomper or Bridge, so Empty is never
            // chosen here.
            nextType = (Tile.Type)RandomModule.Range(1, 3);
        }
        tile.GetComponent<Tile>().Set(currentType, GameStats.GetStartingTime(), GameStats.GetInterval());
        tile.transform.parent = transform;
        tile.transform.localPosition = lastTile.localPosition + new Vector3(2.1f, 0f, 0f);
        // Each tile draws one order above the one before it, so later tiles overlap earlier ones.
        tile.GetComponent<Tile>().SetSortOrder(lastTile.GetComponent<SpriteRenderer>().sortingOrder + 1);
        lastTile = tile.transform;
        if (currentType != Tile.Type.Bridge) {
            // A tile right after a bridge or empty tile gets sprite 0, and one right before such a
            // tile gets sprite 1; bridge tiles keep the sprite Set gave them.
            if (previousType == Tile.Type.Bridge || previousType == Tile.Type.Empty) {
                tile.GetComponent<MultiSprite>().SetSprite(0);
            } else if (nextType == Tile.Type.Bridge || nextType == Tile.Type.Empty) {
                tile.GetComponent<MultiSprite>().SetSprite(1);
            }
        }
        GameStats.NextTile();
    }

    public bool PassCurrentTile(Transform obj)
    {
        if (obj.position.x > currentTile.transform.position.x + 2.5f) {
            return true;
        }
        return false;
    }

    public void NextTile()
    {
        // Relies on sibling order matching tile order, which holds because tiles are only
        // appended.
        currentTile = transform.GetChild(currentTile.transform.GetSiblingIndex() + 1).GetComponent<Tile>();
        if (currentTile.GetTileType() == Tile.Type.Bridge) {
            currentTile.ActivateBridge();
        }
    }

    public Tile GetCurrentTile()
    {
        return currentTile;
    }

    public bool HitTrap()
    {
        return currentTile.GetComponent<Tile>().TrapIsActive();
    }
}
