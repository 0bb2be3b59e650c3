/*
 * On pointer enter, calls HitItem on the office manager; on click, passes this component to
 * FoundItem so the manager can read Item and isFound.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ItemOffice : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public OfficeExaminationManager officeExaminationManager;
    public GameObject Holder;
    public OfficeExaminationManager.Items Item;

    public bool isFound;


    void Start()
    {
    }

    public void SetGazedAt(bool gazedAt)
    {

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SetGazedAt(true);
        officeExaminationManager.HitItem();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SetGazedAt(true);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        officeExaminationManager.FoundItem(this);
    }
}
