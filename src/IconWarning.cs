/*
 * Removes its own object 0.8 seconds after it wakes.
 */
using UnityEngine;

public class IconWarning : MonoBehaviour {
	void Awake()
	{
		Invoke("Destroy", 0.8f);
	}

	private void Destroy()
	{
		CancelInvoke("Destroy");
		Destroy(gameObject);
	}
}
