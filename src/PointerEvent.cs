/*
 * Tracks whether the object is held down and passes each press to onDown, which has to be assigned
 * before the first press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PointerEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool pressed;
    public System.Action<GameObject> onDown;

    public void OnPointerDown(PointerEventData data)
    {
        pressed = true;
        onDown(gameObject);
    }

    public void OnPointerUp(PointerEventData data)
    {
        pressed = false;
    }
}
