// Stand-in for the Unity engine's UI: UnityEngine.UI (Image, Text, Button), UnityEngine.Events
// (UnityAction, UnityEvent) and UnityEngine.EventSystems (pointer handlers and their data).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        /// <summary>
        /// A field here, so its alpha can be set in place; in Unity color is a property, and a
        /// changed copy must be assigned back.
        /// </summary>
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
    }
}
