/*
 * Clicks do nothing here; the search only finishes when another script calls LocationComplete,
 * which notifies ApartmentSearchManager and then hides Holder.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ItemSearchLocationComplete : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject Holder;
    public ApartmentSearchManager ApartmentSearchManager;

    void Start()
    {
        SetGazedAt(false);
    }

    public void SetGazedAt(bool gazedAt)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SetGazedAt(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SetGazedAt(false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }


    public void LocationComplete()
    {
        ApartmentSearchManager.LocationComplete();

        // The holder is hidden only after the manager has been told.
        Holder.SetActive(false);
    }
}
