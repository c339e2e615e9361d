// Stand-in for Unity's UnityEngine.EventSystems: pointer handler interfaces and EventTrigger (pointer down/up events).
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        /// <summary>The object the pointer went down on.</summary>
        public GameObject pointerPress;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    /// <summary>Press-and-hold wiring: prefabs bind pointerDown and pointerUp like Button.onClick.</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public UnityEvent pointerDown = new UnityEvent();
        public UnityEvent pointerUp = new UnityEvent();

        public void OnPointerDown(PointerEventData eventData)
        {
            pointerDown.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            pointerUp.Invoke();
        }
    }
}
