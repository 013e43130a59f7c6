/*
 * One ground tile whose type sets its look and hazard. Thorn and Stomper tiles show a trap child
 * whose animator is switched on at startingTime and then every interval, with a warning icon added
 * above thorns. A Bridge tile plays its own animation when reached, then after 0.8 seconds marks
 * itself as an active trap and drops 4 units. Terrain.HitTrap reads the trapActive flag through
 * TrapIsActive. The public ActivateTrap, DeactivateTrap and DisableTrap switch that flag and the
 * trap animator.
 */
using UnityEngine;

public class Tile : MonoBehaviour
{
    public enum Type
    {
        Normal,
        Thorn,
        Stomper,
        Bridge,
        Empty
    }

    public GameObject iconWarningPrefab;
    private Type type;
    private GameObject trap;
    private bool trapActive;

    void Awake()
    {
        trapActive = false;
        // Both trap children start hidden and the tile animator starts off, so a Normal tile needs
        // no more setup.
        transform.FindChild("Thorn").gameObject.SetActive(false);
        transform.FindChild("Stomper").gameObject.SetActive(false);
        GetComponent<Animator>().enabled = false;
    }

    void OnDisable()
    {
        // Stops the trap timers when the tile is disabled or destroyed.
        CancelInvoke("EnableTrap");
        CancelInvoke("DisableTrap");
        CancelInvoke("ActivateTrap");
        CancelInvoke("DeactivateTrap");
    }

    public void Set(Type type, float startingTime = 0, float interval = 0)
    {
        this.type = type;
        if (type == Type.Normal) {
            transform.FindChild("Thorn").gameObject.SetActive(false);
            transform.FindChild("Stomper").gameObject.SetActive(false);
        } else if (type == Type.Thorn) {
            transform.FindChild("Thorn").gameObject.SetActive(true);
            transform.FindChild("Stomper").gameObject.SetActive(false);
            trap = transform.FindChild("Thorn").gameObject;
            trap.GetComponent<Animator>().enabled = false;
            // Repeats from startingTime on. Each call only turns the animator on; DisableTrap is
            // what turns it off.
            InvokeRepeating("EnableTrap", startingTime, interval);
        } else if (type == Type.Stomper) {
            transform.FindChild("Thorn").gameObject.SetActive(false);
            transform.FindChild("Stomper").gameObject.SetActive(true);
            trap = transform.FindChild("Stomper").gameObject;
            trap.GetComponent<Animator>().enabled = false;
            InvokeRepeating("EnableTrap", startingTime, interval);
        } else if (type == Type.Bridge) {
            GetComponent<MultiSprite>().SetSprite(2);
        } else if (type == Type.Empty) {
            // Index -1 makes MultiSprite clear the sprite, leaving nothing drawn for this tile.
            GetComponent<MultiSprite>().SetSprite(-1);
        }
    }

    public void SetSortOrder(int order)
    {
        GetComponent<SpriteRenderer>().sortingOrder = order;
        // This reads type, so Set must run first for the trap child to get the same order.
        if (type == Type.Thorn) {
            transform.FindChild("Thorn").GetComponent<SpriteRenderer>().sortingOrder = order;
        } else if (type == Type.Stomper) {
            transform.FindChild("Stomper").GetComponent<SpriteRenderer>().sortingOrder = order;
        }
    }

    private void EnableTrap()
    {
        trap.GetComponent<Animator>().enabled = true;
        if (type == Type.Thorn) {
            // The icon sits 1.5 right of and 4.4 above the tile's origin, and it removes itself
            // after 0.8 seconds.
            AddIconWarning(new Vector3(1.5f, 4.4f, 0f));
        }
    }

    public void DisableTrap()
    {
        trap.GetComponent<Animator>().enabled = false;
    }

    public void ActivateTrap()
    {
        trapActive = true;
    }

    public void DeactivateTrap()
    {
        trapActive = false;
    }

    public bool TrapIsActive()
    {
        return trapActive;
    }

    public void ActivateBridge()
    {
        GetComponent<Animator>().enabled = true;
        Invoke("CollapseBridge", 0.8f);
    }

    private void CollapseBridge()
    {
        CancelInvoke("CollapseBridge");
        // From here on TrapIsActive returns true, so Terrain.HitTrap reports a hit for this tile.
        ActivateTrap();
        GetComponent<Animator>().enabled = false;
        iTween.MoveBy(gameObject, new Vector3(0f, -4), 0.5f);
    }

    public Type GetTileType()
    {
        return type;
    }

    private void AddIconWarning(Vector3 position)
    {
        var tile = Instantiate(iconWarningPrefab);
        tile.transform.parent = transform;
        tile.transform.localPosition = position;
    }
}
