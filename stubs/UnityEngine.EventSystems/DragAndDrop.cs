// Stand-in for Unity's drag and drop events (PointerEventData and the drag and drop handlers; engine not available here).
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public GameObject pointerDrag { get; set; }
    }

    public interface IDragHandler { void OnDrag(PointerEventData eventData); }

    public interface IDropHandler { void OnDrop(PointerEventData eventData); }
}
