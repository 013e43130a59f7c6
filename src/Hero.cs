/*
 * Drives a character's look by switching among three child objects found under the names Idle,
 * Move and Die. A string state tracks which one is shown, and other code reads it through
 * GetState. Idle and Move only swap the active child. Die also starts a rotation tween and a
 * falling arc that FixedUpdate advances each physics step. SetSortOrder stores a base sorting
 * order, which Die raises by one for the dying sprite.
 */
using UnityEngine;
using System.Collections;

public class Hero : MonoBehaviour
{
    private string state;
    private GameObject idleAnimation;
    private GameObject moveAnimation;
    private GameObject dieAnimation;
    private Vector3 position;
    private Vector3 positionIncrement;
    private Vector3 rotation;
    private Vector3 rotaionIncrement;
    private int order;

    void Start()
    {
    	state = string.Empty;
    	idleAnimation = transform.FindChild("Idle").gameObject;
    	moveAnimation = transform.FindChild("Move").gameObject;
    	dieAnimation = transform.FindChild("Die").gameObject;
        // state starts empty, so this call passes the guard and activates the idle child.
        Idle();
    }

    public void Idle()
    {
    	if (state != "idle") {
    		state = "idle";
    		idleAnimation.SetActive(true);
    		moveAnimation.SetActive(false);
    		dieAnimation.SetActive(false);
    	}
    }

    public void Move()
    {
    	if (state != "move") {
    		state = "move";
    		idleAnimation.SetActive(false);
    		moveAnimation.SetActive(true);
    		dieAnimation.SetActive(false);
    	}
    }

    public void Die()
    {
    	if (state != "die") {
    		position = transform.position;
    		// The hero rises while this vertical step stays positive. The steps 0.4, 0.35 and so
    		// on down to 0.05 add 1.8 units over eight FixedUpdates, then the step turns negative
    		// and the hero falls ever faster.
    		positionIncrement = new Vector3(-0f, 0.4f, 0f);
    		iTween.RotateTo(gameObject, new Hashtable() { {
    				"rotation", new Vector3(0f, 0f, 90f)
                }, {
    				"time", 0.3f
                }, {
    				"easeType", iTween.EaseType.linear
                } });
    		state = "die";
    		idleAnimation.SetActive(false);
    		moveAnimation.SetActive(false);
    		dieAnimation.SetActive(true);
    		dieAnimation.GetComponent<SpriteRenderer>().sortingOrder = order + 1;
    	}
    }

    void FixedUpdate()
    {
        if (state == "die") {
            position += positionIncrement;
            positionIncrement -= new Vector3(0f, 0.05f, 0f);
            // The cached position is written back each step, so any other movement of this
            // transform during the fall is overwritten.
            transform.position = position;
        }
    }

    public void SetSortOrder(int order)
    {
    	this.order = order;
    	// Only the active child gets the new order; an inactive one keeps whatever order it had
    	// before.
    	if (idleAnimation.activeSelf) {
    		idleAnimation.GetComponent<SpriteRenderer>().sortingOrder = order;
    	}
    	if (moveAnimation.activeSelf) {
    		moveAnimation.GetComponent<SpriteRenderer>().sortingOrder = order;
    	}
    	if (dieAnimation.activeSelf) {
    		dieAnimation.GetComponent<SpriteRenderer>().sortingOrder = order;
    	}
    }

    public string GetState()
    {
    	return state;
    }
}
