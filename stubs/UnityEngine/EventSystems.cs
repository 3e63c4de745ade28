// Stands in for UnityEngine.EventSystems: pointer handlers, PointerEventData, PhysicsRaycaster.
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }

    public class PointerEventData { }

    // world objects can be tapped (Host.TapAt) only while one of these is enabled
    public class PhysicsRaycaster : Behaviour { }
}
