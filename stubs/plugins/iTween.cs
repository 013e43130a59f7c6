// Stand-in for the iTween tweening library: the calls the scripts make, as real linear tweens over
// their time on the frame clock. Keys other than position, scale, rotation and time are ignored.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    private string kind;
    private float duration;
    private float elapsed;
    private System.Action<float> apply;

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Vector3 from = target.transform.position;
        Begin(target, "move", time, t => target.transform.position = Vector3.Lerp(from, position, t));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        MoveTo(target, (Vector3)args["position"], TimeOf(args));
    }

    public static void MoveBy(GameObject target, Vector3 amount, float time)
    {
        MoveTo(target, target.transform.position + amount, time);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Vector3 from = target.transform.localScale;
        Begin(target, "scale", time, t => target.transform.localScale = Vector3.Lerp(from, scale, t));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        ScaleTo(target, (Vector3)args["scale"], TimeOf(args));
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        // Angles are blended one axis at a time with no wrap, so going from 350 to 10 turns back
        // through 180; iTween takes the short way round.
        Vector3 from = target.transform.localEulerAngles, to = (Vector3)args["rotation"];
        Begin(target, "rotate", TimeOf(args), t => target.transform.localEulerAngles = Vector3.Lerp(from, to, t));
    }

    /// <summary>Sets the alpha of what the object draws, then tweens it back.</summary>
    public static void FadeFrom(GameObject target, float alpha, float time)
    {
        float to = GetAlpha(target);
        SetAlpha(target, alpha);
        Begin(target, "fade", time, t => SetAlpha(target, alpha + (to - alpha) * t));
    }

    public static void FadeTo(GameObject target, float alpha, float time)
    {
        float from = GetAlpha(target);
        Begin(target, "fade", time, t => SetAlpha(target, from + (alpha - from) * t));
    }

    public static void AudioTo(GameObject target, float volume, float pitch, float time)
    {
        var source = target.GetComponent<AudioSource>();
        float fromVolume = source.volume, fromPitch = source.pitch;
        Begin(target, "audio", time, t =>
        {
            source.volume = fromVolume + (volume - fromVolume) * t;
            source.pitch = fromPitch + (pitch - fromPitch) * t;
        });
    }

    private static float TimeOf(Hashtable args)
    {
        return args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
    }

    private static float GetAlpha(GameObject target)
    {
        var graphic = target.GetComponent<Graphic>();
        return graphic != null ? graphic.color.a : target.GetComponent<SpriteRenderer>().color.a;
    }

    /// <summary>
    /// Only the object's own Graphic and SpriteRenderer change, whereas iTween's fades include
    /// child objects by default.
    /// </summary>
    private static void SetAlpha(GameObject target, float alpha)
    {
        var graphic = target.GetComponent<Graphic>();
        if (graphic != null) graphic.color.a = alpha;
        var renderer = target.GetComponent<SpriteRenderer>();
        if (renderer != null) renderer.color.a = alpha;
    }

    /// <summary>A new tween of a kind replaces the one of that kind already running on the object.</summary>
    private static void Begin(GameObject target, string kind, float time, System.Action<float> apply)
    {
        foreach (var component in target.components.ToArray())
        {
            if (component is iTween running && running.kind == kind)
            {
                running.apply = null;
                Destroy(running);
            }
        }
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.duration = time;
        tween.apply = apply;
    }

    private void Update()
    {
        if (apply == null) return;
        elapsed += Time.deltaTime;
        float t = duration <= 0f ? 1f : System.Math.Min(1f, elapsed / duration);
        apply(t);
        if (t >= 1f)
        {
            apply = null;
            Destroy(this);
        }
    }
}
