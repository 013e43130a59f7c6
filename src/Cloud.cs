/*
 * Scrolls a strip of cloud children to the left and wraps each one back to the right when it
 * leaves the view. Update drifts the strip every frame, and Move adds the game's scrolling speed
 * on top. Each wrapped child gets a new random flip and height.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    private Transform child;

    /// <summary>
    /// Randomises every cloud once so the strip does not start out in its prefab layout.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            child = transform.GetChild(i);
            SetTransform(child);
        }
    }

    private void Update()
    {
        transform.position -= new Vector3(0.01f, 0, 0);

        for (int i = 0; i < transform.childCount; i++)
        {
            child = transform.GetChild(i);

            // A child whose world x drops below -14.4 moves 38.4 units right. For example, -14.5
            // becomes 23.9, so it reappears beyond the right side.
            if (child.position.x < -14.4f)
            {
                child.localPosition += new Vector3(38.4f, 0, 0);
                SetTransform(child);
            }
        }
    }

    public void Move(float speed)
    {
        transform.position -= new Vector3(speed, 0, 0);

        for (int i = 0; i < transform.childCount; i++)
        {
            child = transform.GetChild(i);

            if (child.position.x < -14.4f)
            {
                child.localPosition += new Vector3(38.4f, 0, 0);
                SetTransform(child);
            }
        }
    }

    private void SetTransform(Transform child)
    {
        // The value from RandomModule.Direction becomes the x scale, so a negative value mirrors
        // the cloud. Height is redrawn between -0.5 and 0.5.
        child.transform.localScale = 
            new Vector3(RandomModule.Direction(), 1, 1);
        child.transform.localPosition = 
            new Vector3(child.transform.localPosition.x, 
            RandomModule.Range(-0.5f, 0.5f), 0);
    }
}
