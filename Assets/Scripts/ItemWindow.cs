using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Rooftop window. A confirmed gaze zooms the binoculars into this window and its clip.
/// </summary>
public class ItemWindow : MonoBehaviour, IPointerClickHandler
{
    public ObservationMananger ObservationMananger;
    public string Video;

    public void OnPointerClick(PointerEventData eventData)
    {
        ObservationMananger.ZoomToWindow(Video, this.gameObject);
    }
}
