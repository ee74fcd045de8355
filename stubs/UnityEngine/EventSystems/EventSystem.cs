// Stand-in for UnityEngine.EventSystems: the event system, event data and the handler interfaces that the scripts implement.
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentSystem;
        public static EventSystem current { get { return currentSystem != null ? currentSystem : (currentSystem = FindObjectOfType<EventSystem>()); } set { currentSystem = value; } }
        public GameObject currentSelectedGameObject { get; private set; }
        public GameObject firstSelectedGameObject { get; set; }
        public bool sendNavigationEvents { get; set; } = true;
        /// <summary>Selects the object and sends OnDeselect and OnSelect to their handlers.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (currentSelectedGameObject == selected) return;
            var data = new BaseEventData(this);
            // Every component that implements the handler interface is called here, disabled or
            // not, whereas Unity sends these through ExecuteEvents, which skips inactive objects
            // and disabled behaviours.
            if (currentSelectedGameObject != null) foreach (var h in currentSelectedGameObject.GetComponents<IDeselectHandler>()) h.OnDeselect(data);
            currentSelectedGameObject = selected;
            if (selected != null) foreach (var h in selected.GetComponents<ISelectHandler>()) h.OnSelect(data);
        }
        /// <summary>
        /// Both overloads always return false here, whereas Unity returns true when the pointer is
        /// over an object that receives raycasts.
        /// </summary>
        public bool IsPointerOverGameObject() { return false; }
        public bool IsPointerOverGameObject(int pointerId) { return false; }
    }

    public class AbstractEventData { public bool used { get; private set; } public void Use() { used = true; } }
    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; }
        public EventSystem currentInputModule { get; }
        public GameObject selectedObject { get; set; }
    }
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public int clickCount { get; set; }
        public int pointerId { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
