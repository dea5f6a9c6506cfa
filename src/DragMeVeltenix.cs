/*
 * While a pointer drags this UI image, shows a copy of its sprite under the nearest parent Canvas
 * that follows the pointer, and removes it when the drag ends. OnBeginDrag builds the icon and
 * picks a plane, OnDrag moves it through SetDraggedPosition, and OnEndDrag destroys it; the two
 * private fields carry that state between calls. Without a Canvas no icon is made and later drag
 * events do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


 
 
    
    [RequireComponent(typeof(Image))]

    public class DragMeVeltenix : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        /// <summary>
        /// When true, the icon is projected onto, and rotated with, whatever RectTransform the
        /// pointer is over; when false, onto the canvas.
        /// </summary>
        public bool dragOnSurfaces = true;
         
        private GameObject m_DraggingIcon;
        private RectTransform m_DraggingPlane;
 
        #region Events
 
        public void OnBeginDrag(PointerEventData eventData)
        {
            var canvas = FindInParents<Canvas>(gameObject);
            if (canvas == null)
                return;
     
            // We have clicked something that can be dragged.
            // What we want to do is create an icon for this.
            m_DraggingIcon = new GameObject("icon");

            m_DraggingIcon.transform.SetParent(canvas.transform, false);
            // As last sibling it is drawn after the other canvas children, so it appears on top.
            m_DraggingIcon.transform.SetAsLastSibling();
     
            var image = m_DraggingIcon.AddComponent<Image>();
            m_DraggingIcon.AddComponent<IgnoreRaycast>();
            image.sprite = GetComponent<Image>().sprite;
            // Sized to the sprite's own pixel dimensions rather than this image's rect.
            image.SetNativeSize();
     
            if (dragOnSurfaces)
                m_DraggingPlane = transform as RectTransform;
            else
                m_DraggingPlane = canvas.transform as RectTransform;

            SetDraggedPosition(eventData);
        }
 
        public void OnDrag(PointerEventData data)
        {
            if (m_DraggingIcon != null)
                SetDraggedPosition(data);
        }
 
        private void SetDraggedPosition(PointerEventData data)
        {
            // Re-chosen on every move so the icon follows surfaces under the pointer; targets
            // without a RectTransform keep the previous plane.
            if (dragOnSurfaces && data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
                m_DraggingPlane = data.pointerEnter.transform as RectTransform;

            var rt = m_DraggingIcon.GetComponent<RectTransform>();
            Vector3 globalMousePos;
            
            // If the screen point can't be projected onto the plane, the icon keeps its last
            // position.
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, data.pressEventCamera, out globalMousePos))
            {
                rt.position = globalMousePos;
                rt.rotation = m_DraggingPlane.rotation;
            }
        }
 
        public void OnEndDrag(PointerEventData eventData)
        {
            if (m_DraggingIcon != null)
                Destroy(m_DraggingIcon);
        }
        #endregion
 
    /// <summary>
    /// Checks go itself, then each ancestor upward, returning the first T found, or null when none
    /// exists or go is null.
    /// </summary>
    static public T FindInParents<T>(GameObject go) where T : Component
        {
            if (go == null) return null;
            var comp = go.GetComponent<T>();


            if (comp != null)
                return comp;

            Transform t = go.transform.parent;

            while (t != null && comp == null)
            {
                comp = t.gameObject.GetComponent<T>();
                t = t.parent;
            }
            return comp;
        }
    }
