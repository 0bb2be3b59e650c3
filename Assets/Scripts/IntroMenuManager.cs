/*
 * Sets up the start menu. StartScene lays out and shows buttons from saved state, fades in and
 * prints the version. A completion flag in PlayerPrefs unlocks Chapter and sets Start and
 * Continue_Resume to unlockedHeight. ProgressManager decides whether Start or Continue_Resume is
 * shown. ShowDebug reveals the debug panel after repeated calls, and DebugOn and DebugOff set the
 * global debug flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroMenuManager : MonoBehaviour, ISceneBehavior
{

    public GameObject DebugGO;
    public Text VersionText;

    [Header("Menu State Objects")]
    public float lockedHeight = -.5f;
    public float unlockedHeight = -.25f;
    public GameObject Start;
    public GameObject Continue_Resume;
    public GameObject Chapter;


    private Vector3 vector3 = Vector3.zero;

    private int showDebugCount = 0;
    private float showDebugTime = 0;
    private float showDebugTimeOut = 2;

    public void StartScene()
    {
		Debug.Log ("IntroMenuManager");
        InitMenu();
        TransitionManager.FadeFromBlack(0.5f, 1f);

        VersionText.text = "Version " + MainConfig.Version;
    }


    private void InitMenu()
    {
        // Any nonzero Completed value counts as completed, and a missing key reads as 0.
        if (PlayerPrefs.GetInt("Completed", 0) != 0)
        {
           Chapter.SetActive(true);
           ChangeHeight(Start.transform, unlockedHeight);
           ChangeHeight(Continue_Resume.transform, unlockedHeight);
        }
        else
        {
            ChangeHeight(Start.transform, lockedHeight);
            ChangeHeight(Continue_Resume.transform, lockedHeight);
        }

        if (ProgressManager.GetProgress() == SavePoints.NO_PROGRESS) //start
        {
            Start.SetActive(true);
        }
        else
        {
            Continue_Resume.SetActive(true);
        }
    }


    /// <summary>
    /// Copies localPosition, changes only y and assigns it back, since Transform.localPosition
    /// returns a struct copy.
    /// </summary>
    private void ChangeHeight(Transform ObjTransform, float height)
    {
        vector3 = ObjTransform.localPosition;
        vector3.y = height;
        ObjTransform.localPosition = vector3;
        vector3 = Vector3.zero;
    }


    /// <summary>
    /// Counts calls within showDebugTimeOut (2 s) of the first call in a window. The first call
    /// sets the count to 1 and the next four raise it to 5. The sixth call within the window finds
    /// it above 4, shows DebugGO and resets the count. A call after the window has passed restarts
    /// counting at 1.
    /// </summary>
    public void ShowDebug()
    {
        if (Time.time - showDebugTime < showDebugTimeOut)
        {
            if (showDebugCount > 4)
            {
                DebugGO.SetActive(true);
                showDebugCount = 0;
            }
            else
            {
                showDebugCount++;
            }
        }
        else
        {
            showDebugTime = Time.time;
            showDebugCount = 1;
        }
    }

    public void DebugOn()
    {
        MasterController.DebugMode = true;
    }

    public void DebugOff()
    {
        MasterController.DebugMode = false;
    }

    public void OnPauseHandler()
    {
        AudioManager.PauseSoundTrack();
    }

    public void OnResumeHandler()
    {
        AudioManager.ResumeSoundTrack();
    }

    public PauseScene GetPauseHandler()
    {
        return null;
    }
}
