/*
 * Hides the crosshair, fades the black cover from opaque to clear, opens the loading object and
 * fills the progress bar over about 4.1 seconds, closes it, then loads the scene named in the
 * static nextLevel. Another script must set nextLevel before this scene starts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingAnimation : MonoBehaviour
{
    [Header("Cover")]
    public Image BlackCover;

    [Header("Loading Animation")]
    public EasyTween Loading3D;
    public Image LoadingProgress;

    public float fadeTime = 0.15f;

    private Color color = Color.black;

    private float maxDeltaTime = 0.03f;

    public static string nextLevel = string.Empty;

    void Start()
    {
        GazeInputModuleSpecialCrosshair.DisplayCrosshair = false;
        StartCoroutine(PlayLoadingAnimation());
    }

    System.Collections.IEnumerator PlayLoadingAnimation()
    {
        float t = fadeTime;

        while (t > 0f)
        {
            color.a = t / fadeTime;
            BlackCover.color = color;

            // The clamp caps each step at 0.03 s, so a long frame cannot skip the fade; 0.15 s
            // takes at least 5 frames.
            t -= Mathf.Clamp(Time.unscaledDeltaTime, 0f, maxDeltaTime);

            yield return null;
        }

        Loading3D.OpenCloseObjectAnimation();
        
        yield return new WaitForSeconds(.25f);

        t = 0;
        while (t < 4.1f) {
            yield return null;
            t += Mathf.Clamp(Time.unscaledDeltaTime, 0f, maxDeltaTime);
            LoadingProgress.fillAmount = t / 4.1f;
        }

        yield return new WaitForSeconds(.6f);
        Loading3D.OpenCloseObjectAnimation();
        yield return new WaitForSeconds(.6f);
        SceneManager.LoadScene(nextLevel);

        // LoadScene finishes on the next frame, so these lines still run before this object is
        // destroyed.
        GazeInputModuleSpecialCrosshair.DisplayCrosshair = true;
        nextLevel = string.Empty;
    }
}
