/*
 * Forwards pointer enter and exit on this UI element to an inspector-wired UnityEvent as true and
 * false, so listeners can react to hovering.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UIHoverEvent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [System.Serializable]
    public class Hovered : UnityEvent<bool>
    {

    }
    public Hovered hovered;

    public void OnPointerEnter(PointerEventData eventData)
    {
        hovered.Invoke(true);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        hovered.Invoke(false);
    }
}
