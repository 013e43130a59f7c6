/*
 * Plays a named clip from the Resources Audio folder at the main camera unless effects are muted.
 */
using UnityEngine;

public class Audio {

	static public bool muteBgm = false;
	static public bool muteSfx = false;
	static public AudioSource activeBgm = null;

	static public void PlaySfx(string audioName){
		AudioClip clip = Resources.Load("Audio/"+audioName) as AudioClip;
		if (!muteSfx) {
			AudioSource.PlayClipAtPoint (clip, Camera.main.transform.position);
		}
	}
}
