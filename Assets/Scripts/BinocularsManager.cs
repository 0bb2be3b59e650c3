using UnityEngine;

/// <summary>
/// The binoculars' overlay on the camera, one for each zoom level.
/// </summary>
public class BinocularsManager : MonoBehaviour
{
    public GameObject Zoom0;
    public GameObject Zoom1;

    public void ShowBinocularsZoom0()
    {
        Zoom0.SetActive(true);
        Zoom1.SetActive(false);
    }

    public void ShowBinocularsZoom1()
    {
        Zoom0.SetActive(false);
        Zoom1.SetActive(true);
    }

    public void DisableBinoculars()
    {
        Zoom0.SetActive(false);
        Zoom1.SetActive(false);
    }
}
