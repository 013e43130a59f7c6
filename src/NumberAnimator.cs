/*
 * Counts a Text display from a start value to a final value, with a prefix and suffix, after a
 * delay. It steps every 0.02 seconds while a coin sound plays every 0.03 seconds. The last step
 * writes the exact final value and runs the optional callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberAnimator : MonoBehaviour
{
    private Text textfield;
    private string prefix;
    private string suffix;
    private int finalValue;
    private float value;
    private float updateValue;
    private int updateCount;
    private int totalUpdateCount;
    private System.Action onComplete;

    public void Initialize(int value, int finalValue, float delay, float time, string prefix = "", string suffix = "", System.Action onComplete = null)
    {
        this.value = value;
        this.finalValue = finalValue;
        this.prefix = prefix;
        this.suffix = suffix;
        this.onComplete = onComplete;
        updateCount = 0;
        // With time 0.5 this gives 25 steps, and the exact write in TimerComplete removes any
        // float drift from the repeated additions. With time under 0.02 the count is 0, so the
        // first tick ends the run.
        totalUpdateCount = (int)(time / 0.02f);
        updateValue = (float)(finalValue - value) / totalUpdateCount;
        textfield = GetComponent<Text>();
        Debug.Log(updateValue);
        InvokeRepeating("TimerUpdate", delay, 0.02f);
        InvokeRepeating("SfxUpdate", delay, 0.03f);
    }

    private void TimerUpdate()
    {
        value += updateValue;
        // The cast truncates toward zero, so during a count-up a shown value can sit one below the
        // running total.
        textfield.text = prefix + ((int)value).ToString() + suffix;
        if (++updateCount >= totalUpdateCount) {
            TimerComplete();
        }
    }

    private void TimerComplete()
    {
        CancelInvoke("TimerUpdate");
        CancelInvoke("SfxUpdate");
        textfield.text = prefix + finalValue.ToString() + suffix;
        if (onComplete != null) {
            onComplete();
        }
    }

    private void SfxUpdate()
    {
        Audio.PlaySfx("SfxCoin");
    }
}
