/*
 * Forces landscape orientation and shows the version text. On Init it waits out a minimum preload
 * time, plays the Intro tween, and loads Menu2D 0.6 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GoogleVR.Demos;

public class PreloadCBManager : MonoBehaviour 
{

    public GameObject Intro;
    public Text VersionText;

    private float startTime;
    private float minPreloadDuration = 3.5f;

    private void Start()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;

        if (VersionText != null)
        {
            VersionText.text = "Version " + MainConfig.Version;
        }
    }

    public void Init()
    {
        startTime = Time.time;
        // Ensure that we meet the minimum loading time
        StartCoroutine(PreloadComplete());
    }

    IEnumerator PreloadComplete()
    {
        
        // Init sets startTime just before the first step of this coroutine runs in the same frame,
        // so the elapsed time is 0 and the wait is the full 3.5 seconds.
        yield return new WaitForSeconds(Mathf.Max(minPreloadDuration - (Time.time - startTime), 0));

        Intro.GetComponent<EasyTween>().OpenCloseObjectAnimation();

        yield return new WaitForSeconds(0.6f);
        SceneManager.LoadScene("Menu2D");
    }
}
