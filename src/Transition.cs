/*
 * Plays a fade overlay that survives scene loads. Play fades it in, calls handler at 1.2 times the
 * fade time, waits loadingTime, then fades out and destroys itself; with the default 0.5 s,
 * handler runs at 0.6 s, fade-out at 1.1 s and destruction at 1.6 s.
 */
using UnityEngine;

public class Transition : MonoBehaviour {

    private float time;
    private float loadingTime;
    public System.Action handler;

	public void Play(float time = 0.5f)
    {
        DontDestroyOnLoad(this.gameObject);
        this.time = time;
        this.loadingTime = time;
        iTween.FadeFrom(this.gameObject, 0, time);
        Invoke("Trigger", time * 1.2f);
    }

    private void Trigger()
    {
        CancelInvoke("Trigger");
        // handler is called without a null check, so it must be assigned before Trigger runs.
        handler();

        Invoke("Complete", loadingTime);
    }

    private void Complete()
    {
        iTween.FadeTo(this.gameObject, 0, time);
        Invoke("Destroy", time);
    }

    private void Destroy()
    {
        Destroy(this.gameObject);
    }
}
