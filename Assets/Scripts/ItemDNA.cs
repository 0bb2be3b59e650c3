/*
 * On click, hides Holder and passes this object to ApartmentSearchManager.FoundDNA; pointer enter
 * and exit only reach SetGazedAt, which has an empty body.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ItemDNA : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject Holder;
    public ApartmentSearchManager ApartmentSearchManager;

    void Start()
    {
        SetGazedAt(false);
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
        Holder.SetActive(false);
        ApartmentSearchManager.FoundDNA(this.gameObject);
    }

    public void SetGazedAt(bool gazedAt)
    {
    }
}
