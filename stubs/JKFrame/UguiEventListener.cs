// Stand-in for JKFrame's UguiEventListener: pointer down/up handlers for a UI object.
using UnityEngine;
using UnityEngine.EventSystems;

namespace JKFrame
{
    public class UguiEventListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public delegate void VoidDelegate(GameObject go);

        public VoidDelegate onDown;
        public VoidDelegate onUp;

        /// <summary>
        /// Gets the object's listener, adding one if it has none.
        /// </summary>
        public static UguiEventListener Get(GameObject go)
        {
            UguiEventListener listener = go.GetComponent<UguiEventListener>();
            if (listener == null)
                listener = go.AddComponent<UguiEventListener>();
            return listener;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (onDown != null)
                onDown(gameObject);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (onUp != null)
                onUp(gameObject);
        }
    }
}
