using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how much of the apartment's clues are found, as the fill of an Image at the last clue.
/// </summary>
public class DNAProgressManager : MonoBehaviour
{
    public Image Progress;

    private bool wasShown;

    public void ShowProgress(float fraction, GameObject target)
    {
        transform.position = target.transform.position;
        Progress.fillAmount = fraction;
        Progress.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hidden while the game is paused; ResumeProgress shows it again if it was shown.
    /// </summary>
    public void PauseProgress()
    {
        wasShown = Progress.gameObject.activeSelf;
        Progress.gameObject.SetActive(false);
    }

    public void ResumeProgress()
    {
        Progress.gameObject.SetActive(wasShown);
    }
}
