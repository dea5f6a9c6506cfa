// Stands in for Unity's API: UnityEngine.UI Graphic, MaskableGraphic, Image and Text (state holders, nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>Base of drawn UI elements; holds a colour (white by default).</summary>
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public virtual void SetNativeSize() { }
	}

	public abstract class MaskableGraphic : Graphic { }

	/// <summary>Shows a sprite; overrideSprite, when set, is shown instead of sprite.</summary>
	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }

		[SerializeField] Sprite m_Sprite;
		[SerializeField] Type m_Type = Type.Simple;
		[SerializeField] bool m_PreserveAspect;
		[SerializeField] float m_FillAmount = 1f;
		[System.NonSerialized] Sprite m_OverrideSprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		/// <summary>The sprite shown: the override if set, else sprite.</summary>
		public Sprite overrideSprite { get { return m_OverrideSprite == null ? m_Sprite : m_OverrideSprite; } set { m_OverrideSprite = value; } }

		public Type type { get { return m_Type; } set { m_Type = value; } }
		public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp(value, 0f, 1f); } }

		/// <summary>Sizes the rect to the shown sprite's pixel size.</summary>
		public override void SetNativeSize()
		{
			Sprite s = overrideSprite;
			RectTransform rt = rectTransform;
			if (s == null || rt == null) return;
			rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
		}
	}

	/// <summary>Shows a string.</summary>
	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = string.Empty;
		[SerializeField] int m_FontSize = 14;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
	}
}
