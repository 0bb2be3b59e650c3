// Stand-in for Unity's event system: the pointer interfaces and the raycast that a gaze input
// module asks. It answers with the object that the host says the headset points at.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class PointerEventData
    {
        public GameObject pointerEnter;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector3 worldPosition;
        public bool isValid { get { return gameObject != null; } }
    }

    public class EventSystem
    {
        public static EventSystem current = new EventSystem();

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            GameObject target = Host.LookTarget;
            if (target == null || !target.activeInHierarchy) return;
            raycastResults.Add(new RaycastResult { gameObject = target, worldPosition = target.transform.position });
        }
    }
}
