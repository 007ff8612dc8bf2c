/*
 * Forwards Unity pointer-down events on this object to whatever handler is assigned to
 * onPointerDown.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UIPointerEventListener : MonoBehaviour, IPointerDownHandler
{
    public UnityAction<PointerEventData> onPointerDown;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onPointerDown != null)
        {
            onPointerDown(eventData);
        }
    }
}
