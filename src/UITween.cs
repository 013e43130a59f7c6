/*
 * Fades a CanvasGroup's alpha in fixed steps. FadeFrom jumps to a given alpha and tweens back to
 * the alpha it had, while FadeTo tweens from the current alpha to a given one. Both set the step
 * size and direction, and FixedUpdate applies one step per physics tick until the target is
 * reached or passed, then clamps to it. A new call replaces any tween in progress.
 */
using UnityEngine;

public class UITween : MonoBehaviour {

    private CanvasGroup canvasGroup;
    private float alpha;
    private float targetAlpha;
    private float alphaUpdate;
    private bool reverse;
    private bool onTween;

    public void FadeFrom(float alpha, float time)
    {
        canvasGroup = GetComponent<CanvasGroup>();
        targetAlpha = canvasGroup.alpha;
        canvasGroup.alpha = this.alpha = alpha;
        // The step per tick is the distance divided by the number of fixed ticks in time; going
        // from 0 to 1 over 0.5 s with a 0.02 s fixed step gives 25 ticks of 0.04.
        alphaUpdate = (Mathf.Abs(targetAlpha - this.alpha) / (time / Time.fixedDeltaTime));
        reverse = (targetAlpha < this.alpha);
        onTween = true;
    }

    public void FadeTo(float alpha, float time)
    {
        canvasGroup = GetComponent<CanvasGroup>();
        this.alpha = canvasGroup.alpha;
        targetAlpha = alpha;
        alphaUpdate = (Mathf.Abs(targetAlpha - this.alpha) / (time / Time.fixedDeltaTime));
        reverse = (targetAlpha < this.alpha);
        onTween = true;
    }

    void FixedUpdate()
    {
        if(onTween)
        {
            // When start equals target the step is 0 and reverse is false, so the first tick ends
            // the tween at once.
            if (!reverse)
            {
                alpha += alphaUpdate;
                if (alpha >= targetAlpha)
                {
                    alpha = targetAlpha;
                    onTween = false;
                }
                canvasGroup.alpha = alpha;
            }
            else
            {
                alpha -= alphaUpdate;
                if (alpha <= targetAlpha)
                {
                    alpha = targetAlpha;
                    onTween = false;
                }
                canvasGroup.alpha = alpha;
            }
        }
    }
}
