// Stand-in for the Unity engine's built-in components and assets: Camera, AudioSource, AudioClip,
// Sprite, Texture2D, TextAsset, SpriteRenderer, Canvas, CanvasGroup, Animator and AnimationClip.
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Texture2D : Object { }
    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public byte[] bytes;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;

        /// <summary>The running scene's camera. Like the engine, refuses a call from a MonoBehaviour's
        /// constructor or field initializer.</summary>
        public static Camera main
        {
            get
            {
                if (Engine.constructing)
                    throw new System.InvalidOperationException("Camera.main is not allowed in a MonoBehaviour constructor or field initializer; call it in Awake or Start");
                foreach (var go in Engine.SceneObjects())
                {
                    var camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled) return camera;
                }
                return null;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public float volume = 1f;
        public float pitch = 1f;
        public bool isPlaying;

        public void Play() { isPlaying = true; }

        /// <summary>The host prints each sound played.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Engine.Log("sound " + (clip == null ? "(no clip)" : clip.name));
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public int sortingOrder;
        public Color color = Color.white;
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    /// <summary>
    /// While enabled, plays its clip's events in time order, sending each to the behaviours on its
    /// object; the clip starts over each time the animator is enabled.
    /// </summary>
    public class Animator : Behaviour
    {
        public AnimationClip clip;
        private float clipTime;
        private int nextEvent;

        internal override void EnabledChanged()
        {
            clipTime = 0f;
            nextEvent = 0;
        }

        private void Update()
        {
            if (clip == null) return;
            clipTime += Time.deltaTime;
            while (enabled && nextEvent < clip.events.Length && clip.events[nextEvent].time <= clipTime + 1e-4f)
            {
                var name = clip.events[nextEvent++].functionName;
                foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray()) Engine.Send(behaviour, name);
            }
        }
    }
}
