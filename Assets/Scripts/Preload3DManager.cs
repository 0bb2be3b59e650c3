using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Preload3DManager : MonoBehaviour 
{
    private float startTime;
    private float minPreloadDuration = 5.0f;

	public void Init()
	{
        StartCoroutine(PreloadComplete());
	}

    IEnumerator PreloadComplete()
    {
        startTime = Time.time;
        // Wait until minimum load time is reached
        yield return new WaitForSeconds(Mathf.Max(minPreloadDuration - (Time.time - startTime), 0));

        // Fade to Main
        TransitionManager.FadeToBlack(() => {EndInit();}, 1.5f);
    }
        
    /// <summary>
    /// Called by the fade once the screen is black, so the scene switch is not visible.
    /// </summary>
    public void EndInit()
    {
        // Go to the main scene (Tablet)
        SceneManager.LoadScene("Main");
    }
}
