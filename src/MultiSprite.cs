/*
 * Holds a sprite list and applies the entry at a chosen index to the object's Image and
 * SpriteRenderer, whichever are present. A negative index clears both, and GetSprite returns the
 * last index set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiSprite : MonoBehaviour
{
    public Sprite[] sprites;
    private int index;

    void Start()
    {
    	index = 0;
    }

    public void SetSprite(int index)
    {
    	this.index = index;
    	if (index < 0) {
    		if (GetComponent<Image>() != null) {
    			GetComponent<Image>().sprite = null;
    		}
    		if (GetComponent<SpriteRenderer>() != null) {
    			GetComponent<SpriteRenderer>().sprite = null;
    		}
    	} else {
    		if (GetComponent<Image>() != null) {
    			// A non-negative index must be below sprites.Length, or the array access throws.
    			GetComponent<Image>().sprite = sprites[index];
    		}
    		if (GetComponent<SpriteRenderer>() != null) {
    			GetComponent<SpriteRenderer>().sprite = sprites[index];
    		}
    	}
    }

    public int GetSprite()
    {
    	return index;
    }
}
