/*
 * Forwards activate, deactivate and disable requests to the Tile component on this object's
 * parent, so a Trap must sit directly under a Tile.
 */
using UnityEngine;

public class Trap : MonoBehaviour {

    public void Activate()
    {
        transform.parent.GetComponent<Tile>().ActivateTrap();
    }

    public void Deactivate()
    {
        transform.parent.GetComponent<Tile>().DeactivateTrap();
    }

    public void Disable()
    {
        transform.parent.GetComponent<Tile>().DisableTrap();
    }
}
