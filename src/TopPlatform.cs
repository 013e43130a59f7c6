/*
 * Scrolls a platform strip left by the given amount on each call, and wraps any child whose world
 * x falls below -13 forward by 25.2 local units so the strip repeats.
 */
using UnityEngine;

public class TopPlatform : MonoBehaviour {

    public void Move(float speed)
    {
        transform.position -= new Vector3(speed, 0, 0);
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.position.x < -13f)
            {
                child.localPosition += new Vector3(25.2f, 0, 0);
            }
        }
    }
}
