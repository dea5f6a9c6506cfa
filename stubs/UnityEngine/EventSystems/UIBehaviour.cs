// Stands in for Unity's API: UnityEngine.EventSystems.UIBehaviour, base of every UI component.
namespace UnityEngine.EventSystems
{
	/// <summary>Base of UI components; a UI object always has a RectTransform.</summary>
	[RequireComponent(typeof(RectTransform))]
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }

		/// <summary>Enabled and on an object active in the hierarchy.</summary>
		public virtual bool IsActive() { return enabled && gameObject != null && gameObject.activeInHierarchy; }
	}
}
