// Stands in for the engine (Unity): UnityEngine.EventSystems — UIBehaviour, EventSystem, pointer event data, raycast results and the pointer handler interfaces.
// EventSystem.RaycastAll hit-tests the active UI graphics (raycastTarget on, under an active Canvas) against their RectTransform's screen rectangle;
// each frame it also sends the left mouse button (from Input) as pointer down/drag/up/click events, as the engine's input module does.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

	public class BaseEventData
	{
		protected readonly EventSystem m_EventSystem;
		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public InputButton button { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public bool dragging { get; set; }
		public int clickCount { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
		public float distance;
		public int depth;
		public int sortingOrder;
		public Vector2 screenPosition;
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_Systems = new List<EventSystem>();
		public static EventSystem current
		{
			get { return s_Systems.Count > 0 ? s_Systems[0] : null; }
			set { s_Systems.Remove(value); if (value != null) s_Systems.Insert(0, value); }
		}

		public int pixelDragThreshold = 10;
		public GameObject currentSelectedGameObject { get; private set; }

		protected override void OnEnable() { base.OnEnable(); if (!s_Systems.Contains(this)) s_Systems.Add(this); }
		protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }

		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

		// True when a UI graphic lies under the mouse (pointerId -1) or under the touch whose fingerId is pointerId.
		public bool IsPointerOverGameObject(int pointerId = -1)
		{
			Vector2 pos = Input.mousePosition;
			if (pointerId >= 0)
			{
				int i = 0;
				while (i < Input.touchCount && Input.GetTouch(i).fingerId != pointerId) i++;
				if (i == Input.touchCount) return false;
				pos = Input.GetTouch(i).position;
			}
			List<RaycastResult> hits = new List<RaycastResult>();
			RaycastAll(new PointerEventData(this) { position = pos }, hits);
			return hits.Count > 0;
		}

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			// Only UI graphics are hit-tested here, whereas Unity asks every active raycaster in
			// the scene, physics raycasters included, and merges their sorted results.
			UI.Graphic.RaycastGraphics(eventData.position, raycastResults);
		}

		// The engine's input module, folded in: each frame the mouse's left button (as Input holds it) is sent as pointer
		// down / drag / up / click events to the handlers on the top UI object under the pointer, or on its nearest parent that has one.
		[System.NonSerialized] PointerEventData m_Pointer;
		[System.NonSerialized] GameObject m_DownHandler, m_ClickHandler, m_DragHandler;

		/// <summary>
		/// Only the left mouse button is handled here, with no touches and no right or middle
		/// buttons, which Unity's standalone input module also turns into pointer events.
		/// </summary>
		void Update()
		{
			Vector2 pos = Input.mousePosition;
			if (Input.GetMouseButtonDown(0))
			{
				var hits = new List<RaycastResult>();
				m_Pointer = new PointerEventData(this) { position = pos, pressPosition = pos, button = PointerEventData.InputButton.Left, pointerId = -1 };
				RaycastAll(m_Pointer, hits);
				GameObject hit = hits.Count > 0 ? hits[0].gameObject : null;
				if (hits.Count > 0) m_Pointer.pointerCurrentRaycast = hits[0];
				m_DownHandler = Send<IPointerDownHandler>(hit, h => h.OnPointerDown(m_Pointer));
				m_ClickHandler = FindHandler<IPointerClickHandler>(hit);
				m_DragHandler = FindHandler<IDragHandler>(hit);
				m_Pointer.pointerPress = m_ClickHandler ?? m_DownHandler;
				m_Pointer.pointerDrag = m_DragHandler;
				// This is always 1 here, whereas Unity adds to the count when presses come within
				// a short interval, so double clicks show as 2.
				m_Pointer.clickCount = 1;
				if (m_Pointer.pointerPress != null) SetSelectedGameObject(m_Pointer.pointerPress);
			}
			else if (m_Pointer != null && Input.GetMouseButton(0))
			{
				m_Pointer.delta = pos - m_Pointer.position;
				m_Pointer.position = pos;
				if (!m_Pointer.dragging && (pos - m_Pointer.pressPosition).sqrMagnitude >= pixelDragThreshold * pixelDragThreshold) m_Pointer.dragging = true;
				if (m_Pointer.dragging && m_DragHandler != null && m_Pointer.delta != Vector2.zero) Send<IDragHandler>(m_DragHandler, h => h.OnDrag(m_Pointer));
			}
			if (m_Pointer != null && Input.GetMouseButtonUp(0))
			{
				m_Pointer.delta = pos - m_Pointer.position;
				m_Pointer.position = pos;
				if (m_DownHandler != null) Send<IPointerUpHandler>(m_DownHandler, h => h.OnPointerUp(m_Pointer));
				var hits = new List<RaycastResult>();
				RaycastAll(m_Pointer, hits);
				GameObject under = hits.Count > 0 ? FindHandler<IPointerClickHandler>(hits[0].gameObject) : null;
				if (m_ClickHandler != null && under == m_ClickHandler && !m_Pointer.dragging) Send<IPointerClickHandler>(m_ClickHandler, h => h.OnPointerClick(m_Pointer));
				m_Pointer = null;
				m_DownHandler = m_ClickHandler = m_DragHandler = null;
			}
		}

		static GameObject FindHandler<T>(GameObject go) where T : class, IEventSystemHandler
		{
			for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
				foreach (T h in t.gameObject.GetComponents<T>())
					if (!(h is Behaviour) || ((Behaviour)(object)h).isActiveAndEnabled) return t.gameObject;
			return null;
		}

		static GameObject Send<T>(GameObject go, System.Action<T> call) where T : class, IEventSystemHandler
		{
			GameObject target = FindHandler<T>(go);
			if (target == null) return null;
			foreach (T h in target.GetComponents<T>())
				if (!(h is Behaviour) || ((Behaviour)(object)h).isActiveAndEnabled) call(h);
			return target;
		}
	}
}
