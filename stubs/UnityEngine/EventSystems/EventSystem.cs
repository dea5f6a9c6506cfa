// Stands in for Unity's API: EventSystem, the event data classes, the handler interfaces and ExecuteEvents (no raycasting; taps are delivered by code).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	/// <summary>The scene's event system; the first one enabled becomes current.</summary>
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		protected override void OnEnable()
		{
			base.OnEnable();
			if (current == null) current = this;
		}

		protected override void OnDisable()
		{
			if (current == this) current = null;
			base.OnDisable();
		}

		/// <summary>Nothing is drawn, so the pointer is never over a UI object.</summary>
		public bool IsPointerOverGameObject() { return false; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }

		public bool used { get; private set; }
		public void Use() { used = true; }
	}

	/// <summary>One pointer (touch or mouse) event.</summary>
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		/// <summary>Camera of the canvas pressed; null for an overlay canvas.</summary>
		public Camera pressEventCamera { get; set; }
		public bool dragging { get; set; }
		public int clickCount { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	/// <summary>Sends an event to the handlers on an object, as the event system does after its raycast.</summary>
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, d) => h.OnPointerClick((PointerEventData)d); } }
		public static EventFunction<IBeginDragHandler> beginDragHandler { get { return (h, d) => h.OnBeginDrag((PointerEventData)d); } }
		public static EventFunction<IDragHandler> dragHandler { get { return (h, d) => h.OnDrag((PointerEventData)d); } }
		public static EventFunction<IEndDragHandler> endDragHandler { get { return (h, d) => h.OnEndDrag((PointerEventData)d); } }

		static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
		{
			var list = new List<T>();
			if (target == null || !target.activeInHierarchy) return list;
			foreach (Component c in target.m_Components.ToArray()) {
				if (c != null && c is T h && (!(c is Behaviour b) || b.enabled)) list.Add(h);
			}
			return list;
		}

		/// <summary>Calls functor on every enabled T of target (active in hierarchy); true if there was one.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = Handlers<T>(target);
			foreach (T h in handlers) functor(h, eventData);
			return handlers.Count > 0;
		}

		/// <summary>The object itself or its nearest parent that handles T, or null.</summary>
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (Transform t = root == null ? null : root.transform; t != null; t = t.parent) {
				if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
			}
			return null;
		}

		/// <summary>Executes on the object or its nearest handling parent; returns the object that handled it.</summary>
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			GameObject target = GetEventHandler<T>(root);
			if (target != null) Execute(target, eventData, callbackFunction);
			return target;
		}
	}
}
