/*
 * Scrolls a background layer left by speed each call and recycles children so it loops.
 */
using UnityEngine;

public class Background1 : MonoBehaviour
{
	public void Move(float speed)
	{
		transform.position -= new Vector3 (speed,0,0);
		for (int i = 0; i < transform.childCount; i++)
		{
			// Once a child passes world x -19.2 (32 × 0.6), it jumps 38.4 (32 × 1.2) ahead.
			if (transform.GetChild (i).position.x < -32*0.6f){
				transform.GetChild (i).localPosition += new Vector3 (32*1.2f,0,0);
			}
		}
}
}
