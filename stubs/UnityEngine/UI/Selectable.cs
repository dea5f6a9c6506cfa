// Stands in for Unity's API: UnityEngine.UI Selectable, Button, Toggle, Slider and ScrollRect (state and events, nothing is drawn).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>Base of UI controls that take input.</summary>
	public class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		/// <summary>interactable, and no CanvasGroup on this object or above it (up to one that ignores parent groups) says otherwise.</summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent) {
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null) {
					if (!g.interactable) return false;
					if (g.ignoreParentGroups) break;
				}
			}
			return true;
		}
	}

	/// <summary>A push button: a click on an active, interactable button invokes onClick.</summary>
	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		/// <summary>The click event; the setter shares another button's event object.</summary>
		public ButtonClickedEvent onClick
		{
			get { return m_OnClick ?? (m_OnClick = new ButtonClickedEvent()); }
			set { m_OnClick = value; }
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) return;
			onClick.Invoke();
		}
	}

	/// <summary>An on/off switch; isOn raises onValueChanged when it changes, a click flips it.</summary>
	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();

		[SerializeField] bool m_IsOn;

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				(onValueChanged ?? (onValueChanged = new ToggleEvent())).Invoke(value);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}
	}

	/// <summary>
	/// A value between minValue and maxValue (rounded when wholeNumbers); a change raises
	/// onValueChanged. Changing the limits clamps the value again.
	/// </summary>
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] float m_MinValue = 0f;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged ?? (m_OnValueChanged = new SliderEvent()); }
			set { m_OnValueChanged = value; }
		}

		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }
		public float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value); } }

		void Set(float input)
		{
			float v = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			onValueChanged.Invoke(v);
		}
	}

	/// <summary>A scroll view; holds its content and normalized positions, raising onValueChanged when they change.</summary>
	public class ScrollRect : UIBehaviour
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] RectTransform m_Content;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		[NonSerialized] Vector2 m_Normalized;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public Vector2 velocity { get; set; }

		public ScrollRectEvent onValueChanged
		{
			get { return m_OnValueChanged ?? (m_OnValueChanged = new ScrollRectEvent()); }
			set { m_OnValueChanged = value; }
		}

		public Vector2 normalizedPosition
		{
			get { return m_Normalized; }
			set
			{
				if (m_Normalized.x == value.x && m_Normalized.y == value.y) return;
				m_Normalized = value;
				onValueChanged.Invoke(value);
			}
		}

		public float horizontalNormalizedPosition { get { return m_Normalized.x; } set { normalizedPosition = new Vector2(value, m_Normalized.y); } }
		public float verticalNormalizedPosition { get { return m_Normalized.y; } set { normalizedPosition = new Vector2(m_Normalized.x, value); } }
	}
}
