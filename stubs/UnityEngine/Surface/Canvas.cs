// Stands in for Unity's API: Canvas, CanvasGroup, ICanvasRaycastFilter and RectTransformUtility (simple plane maths, nothing is drawn).
using System;

namespace UnityEngine
{
	/// <summary>Lets a component accept or refuse a raycast at a screen point.</summary>
	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	/// <summary>Root of a UI tree.</summary>
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour { }

	/// <summary>Alpha and input switches for a UI object and its children (Selectable.IsInteractable reads them).</summary>
	public sealed class CanvasGroup : Component, ICanvasRaycastFilter
	{
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] bool m_BlocksRaycasts = true;
		[SerializeField] bool m_IgnoreParentGroups;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp(value, 0f, 1f); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
		public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }

		public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return m_BlocksRaycasts; }
	}

	/// <summary>
	/// Screen points onto a RectTransform's plane. With no camera (overlay canvas) the screen point is
	/// the world x/y; with a camera the ray goes from the camera through the point.
	/// </summary>
	public static class RectTransformUtility
	{
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = new Vector3(0f, 0f, 0f);
			if (rect == null) return false;
			Vector3 origin, dir;
			if (cam == null) {
				origin = new Vector3(screenPoint.x, screenPoint.y, -1000f);
				dir = new Vector3(0f, 0f, 1f);
			} else {
				origin = cam.transform.position;
				Vector3 far = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 1f));
				dir = new Vector3(far.x - origin.x, far.y - origin.y, far.z - origin.z);
			}
			Vector3 n = rect.rotation * new Vector3(0f, 0f, -1f);
			Vector3 p = rect.position;
			float denom = n.x * dir.x + n.y * dir.y + n.z * dir.z;
			if (Math.Abs(denom) < 1e-6f) return false;
			float t = (n.x * (p.x - origin.x) + n.y * (p.y - origin.y) + n.z * (p.z - origin.z)) / denom;
			worldPoint = new Vector3(origin.x + dir.x * t, origin.y + dir.y * t, origin.z + dir.z * t);
			return true;
		}

		/// <summary>The point in rect's local space (relative to its pivot), as Transform.InverseTransformPoint.</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = new Vector2(0f, 0f);
			Vector3 world;
			if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
			Quaternion r = rect.rotation;
			Vector3 d = new Quaternion(-r.x, -r.y, -r.z, r.w) * new Vector3(world.x - rect.position.x, world.y - rect.position.y, world.z - rect.position.z);
			float sx = 1f, sy = 1f;
			for (Transform t = rect; t != null; t = t.parent) { sx *= t.localScale.x; sy *= t.localScale.y; }
			localPoint = new Vector2(sx != 0f ? d.x / sx : 0f, sy != 0f ? d.y / sy : 0f);
			return true;
		}
	}
}
