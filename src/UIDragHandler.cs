/*
 * Forwards EventSystem pointer down, pointer up and drag events to callbacks set by SetHanders,
 * adding the GameObject this component sits on, so one handler can serve many objects. An event
 * whose callback was never set does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIDragHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler  {

    
    Action<PointerEventData,GameObject> m_OnPointerDown = null;
    Action<PointerEventData, GameObject> m_OnPointerUp = null;
    Action<PointerEventData, GameObject> m_OnDrag = null;
    
    /// <summary>
    /// Each call replaces all three callbacks. Passing null for one turns that event off.
    /// </summary>
    public void SetHanders(Action<PointerEventData, GameObject> _OnPointerDown , Action<PointerEventData, GameObject> _OnPointerUp, Action<PointerEventData, GameObject> _OnDrag) 
    {
        m_OnPointerDown = _OnPointerDown;
        m_OnPointerUp = _OnPointerUp;
        m_OnDrag = _OnDrag;
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        if (m_OnPointerDown != null)
        {
            m_OnPointerDown(eventData, this.gameObject);
        }
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        if (m_OnPointerUp != null)
        {
            m_OnPointerUp(eventData, this.gameObject);
        }
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        if (m_OnDrag != null)
        {
            m_OnDrag(eventData, this.gameObject);
        }
    }
    
}
