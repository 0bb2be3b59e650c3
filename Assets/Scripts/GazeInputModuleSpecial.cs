using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// Gaze input: each frame it asks the event system what lies under the gaze, sends pointer enter
/// and exit as the gaze moves, and clicks what it rests on once the gaze has filled GazeProgress.
/// </summary>
public class GazeInputModuleSpecial : MonoBehaviour
{
    /// <summary>
    /// Seconds the gaze must rest on a clickable object before it is clicked.
    /// </summary>
    public float GazeTimeToClick = 1.5f;

    public RaycastResult CurrentRaycast;
    public float GazeProgress;
    public bool isLookingAtUIActiveZone;

    private PointerEventData pointerData;
    private List<RaycastResult> raycastResults = new List<RaycastResult>();
    private bool clicked;

    void Update()
    {
        if (pointerData == null)
            pointerData = new PointerEventData(EventSystem.current);

        raycastResults.Clear();
        EventSystem.current.RaycastAll(pointerData, raycastResults);
        RaycastResult result = raycastResults.Count > 0 ? raycastResults[0] : new RaycastResult();

        // Entering something new starts the fill again from 0.
        if (result.gameObject != pointerData.pointerEnter)
        {
            if (pointerData.pointerEnter != null && pointerData.pointerEnter.GetComponent<IPointerExitHandler>() != null)
                pointerData.pointerEnter.GetComponent<IPointerExitHandler>().OnPointerExit(pointerData);

            pointerData.pointerEnter = result.gameObject;
            GazeProgress = 0f;
            clicked = false;

            if (result.gameObject != null && result.gameObject.GetComponent<IPointerEnterHandler>() != null)
                result.gameObject.GetComponent<IPointerEnterHandler>().OnPointerEnter(pointerData);
        }
        CurrentRaycast = result;

        IPointerClickHandler clickHandler = result.gameObject != null ? result.gameObject.GetComponent<IPointerClickHandler>() : null;
        isLookingAtUIActiveZone = clickHandler != null;

        // Unscaled time, so that the pause menu can be used while the game is paused.
        if (clickHandler != null && !clicked)
        {
            GazeProgress = Mathf.Clamp01(GazeProgress + Time.unscaledDeltaTime / GazeTimeToClick);
            if (GazeProgress >= 1f)
            {
                clicked = true;
                clickHandler.OnPointerClick(pointerData);
            }
        }
    }
}
