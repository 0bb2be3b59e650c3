/*
 * Runs the 2D main menu. Start resets audio and lays out the buttons from saved state, and
 * StartScene plays the menu's opening tween and locks the screen to landscape. Chapter buttons set
 * Chapter and call Play, whose coroutine shows a cover, waits three seconds and loads the loading
 * scene with the target scene name stored in LoadingAnimation.nextLevel. Escape toggles the exit
 * popup, tracked by CurrentBackAction, and a hidden tap counter opens a debug menu that loads
 * scenes directly.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class SceneManager2D : MonoBehaviour
{
	public Text VersionText;
	public GameObject CoverIn;
	public GameObject CoverOut;
	public GameObject Menu;
    public GameObject ExitPopup;
	public GameObject DebugMenu;

	[Header ("Menu State Objects")]
	[Space (10)]

	public float lockedTop = -1470, lockedBottom = 720, unlockedTop = 1330, unlockedBottom = 860;
	/// <summary>
	/// Scratch vector shared by ChangeHeight, which zeroes it after each use.
	/// </summary>
	Vector2 vector2 = Vector3.zero;


	bool isTransitionInComplete = false;

	private DeviceOrientation deviceOrientation;

	private bool videoWaitingToStart = false;
	private bool videoStarted = false;

	public enum CurrentBackActions
    {
        None,
		CloseCredits,
		CloseCardboard,
		CloseExit
    };

	/// <summary>
	/// Update reads this for Escape handling; shown code only sets CloseExit and None.
	/// </summary>
	public CurrentBackActions CurrentBackAction = CurrentBackActions.None;

	public GameObject StartObj;

	public GameObject[] New_ResumeObj;
	public GameObject[] ChapterSelectObj;

	private int showDebugCount = 0;
	/// <summary>
	/// showDebugTime marks the first tap of the current burst, and taps count only within
	/// showDebugTimeOut seconds of it.
	/// </summary>
	private float showDebugTime = 0, showDebugTimeOut = 2;

	private Chapters Chapter;

	void Start ()
	{
		AudioManager.ResetAllAudio();

		InitMenu ();

		if (VersionText != null)
		{
			VersionText.text = "Version " + MainConfig.Version;
		}
	}

	public void StartScene()
	{
		StartCoroutine (StartSceneRoutine ());
	}

    private void InitMenu()
    {
        // A nonzero saved Completed flag shows chapter select and picks the unlocked offsets.
        // Objects are only activated here, never hidden, so they rely on their scene defaults.
        if (PlayerPrefs.GetInt("Completed", 0) != 0)
        {
            for (int i = 0; i < ChapterSelectObj.Length; i++)
            {
                ChapterSelectObj[i].SetActive(true);
            }

            ChangeHeight(StartObj.GetComponent<RectTransform>(), unlockedTop, unlockedBottom);

            for (int i = 0; i < New_ResumeObj.Length; i++)
            {
                ChangeHeight(New_ResumeObj[i].GetComponent<RectTransform>(), unlockedTop, unlockedBottom);
            }
        }
        else
        {
            ChangeHeight(StartObj.GetComponent<RectTransform>(), lockedTop, lockedBottom);

            for (int i = 0; i < New_ResumeObj.Length; i++)
            {
                ChangeHeight(New_ResumeObj[i].GetComponent<RectTransform>(), lockedTop, lockedBottom);
            }
        }

        // With no saved progress only Start is shown; otherwise the resume objects are shown.
        if (ProgressManager.GetProgress() == SavePoints.NO_PROGRESS)
        {
            StartObj.SetActive(true);
        }
        else
        {
            for (int i = 0; i < New_ResumeObj.Length; i++)
            {
                New_ResumeObj[i].SetActive(true);
            }
        }
    }

	/// <summary>
	/// Sets the bottom edge through offsetMin.y and the top edge through offsetMax.y, keeping both
	/// horizontal offsets. For example, the locked values give offsetMin.y 720 and offsetMax.y
	/// -1470.
	/// </summary>
	void ChangeHeight(RectTransform ObjTransform, float top, float bottom)
	{
		vector2.x = ObjTransform.offsetMin.x;
		vector2.y = bottom;
		ObjTransform.offsetMin = vector2;

		vector2 = Vector2.zero;

		vector2.x = ObjTransform.offsetMax.x;
		vector2.y = top;
		ObjTransform.offsetMax = vector2;

		vector2 = Vector2.zero;
	}

	/// <summary>
	/// Logs the menu entry, hides keyboard input, forces landscape, records the device orientation
	/// and opens the menu tween; the final yield only makes this a coroutine.
	/// </summary>
	IEnumerator StartSceneRoutine ()
	{
        CustomUnityAnalytics.LogSceneEnter("Menu2D", false);

        Debug.Log ("SceneManager StartScene");

		TouchScreenKeyboard.hideInput = true;

		Screen.orientation = ScreenOrientation.LandscapeLeft;

		deviceOrientation = Input.deviceOrientation;

		Menu.GetComponent<EasyTween> ().OpenCloseObjectAnimation();

		isTransitionInComplete = true;

		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// The popup and its BG child use a toggling tween, so Show and Hide must alternate;
	/// CurrentBackAction records the state for Escape.
	/// </summary>
	public void ShowExitPopup()
    {
        CurrentBackAction = CurrentBackActions.CloseExit;
        ExitPopup.SetActive (true);
        ExitPopup.GetComponent<EasyTween>().OpenCloseObjectAnimation();
		ExitPopup.transform.Find ("BG").GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
    }

    public void HideExitPopup()
    {
        CurrentBackAction = CurrentBackActions.None;
        ExitPopup.GetComponent<EasyTween>().OpenCloseObjectAnimation();
		ExitPopup.transform.Find ("BG").GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
    }

    public void ExitPopupConfirm()
    {
        Application.Quit();
    }

	/// <summary>
	/// Logs a link event and opens an external page.
	/// </summary>
	public void CardboardPopupNO()
	{
		CustomUnityAnalytics.LogLink ("Cardboard");
        Application.OpenURL("https://vr.google.com/cardboard/get-cardboard/");
    }

	public void ShowCredits ()
	{
		StartCoroutine (ShowCreditsRoutine ());
	}

    enum Chapters
    {
        Opening,
        Office,
        Rooftop,
        Appartment
    };

	public void StartOpening ()
	{
		// Only a new start clears saved progress; starting a chapter keeps it.
		ProgressManager.ClearProgress();

        Chapter = Chapters.Opening;

        Play ();
	}

    public void StartAppartment()
    {
        Chapter = Chapters.Appartment;

        Play();
    }

    public void StartOffice()
    {
        Chapter = Chapters.Office;

        Play();
    }

    public void StartRooftop()
    {
        Chapter = Chapters.Rooftop;

        Play();
    }

    /// <summary>
    /// Closes the menu tween if it is open, waits 0.7 seconds, then loads the credits scene.
    /// </summary>
    public IEnumerator ShowCreditsRoutine()
    {
        if (Menu.GetComponent<EasyTween>().IsObjectOpened())
        {
            Menu.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        }

        yield return new WaitForSeconds(0.7f);

        SceneManager.LoadScene("Credits2D");
    }

	/// <summary>
	/// Traced: a first tap, or any tap after two seconds, sets the count to 1, and the next four
	/// raise it to 5. A sixth tap within two seconds of the first sees 5 &gt; 4, opens the menu and
	/// resets the count. Later taps do not extend the window.
	/// </summary>
	public void ShowDebug ()
	{
		if (Time.time - showDebugTime < showDebugTimeOut)
		{
			if (showDebugCount > 4)
			{
				DebugMenu.SetActive (true);

				showDebugCount = 0;
			}
			else
				showDebugCount += 1;
		}
		else
		{
			showDebugTime = Time.time;

			showDebugCount = 1;
		}
    }

	public void HideDebug ()
    {
		DebugMenu.SetActive (false);
    }

    public void DebugOn ()
    {
		MasterController.DebugMode = true;
    }

    public void DebugOff()
    {
		MasterController.DebugMode = false;
    }

	/// <summary>
	/// Maps an index to a scene name and loads it directly, without the loading scene; values
	/// outside 0 to 7 do nothing.
	/// </summary>
	public void DebugLoadScene (int val)
	{
		switch (val)
		{
			case 0: //Opening
				SceneManager.LoadScene ("SceneOpeningSequence");
				break;
			case 1: //Office
				SceneManager.LoadScene ("SceneOfficeExamination");
				break;
			case 2: //SceneConversationShort
				SceneManager.LoadScene ("SceneConversationShort");
				break;
			case 3: //Walk
				SceneManager.LoadScene ("SceneWalkingMontage");
				break;
			case 4: //Rooftop
				SceneManager.LoadScene ("SceneRooftopObservation");
				break;
            case 5: //Walk
                SceneManager.LoadScene("SceneWalkingMontage2");
                break;
            case 6: //SceneApartmentSearch
				SceneManager.LoadScene ("SceneApartmentSearch");
				break;
            case 7: //SceneOutro
                SceneManager.LoadScene("SceneOutro");
                break;
		}
	}

    public void Play ()
    {
        StartCoroutine (PlayTransition ());
    }

    public IEnumerator PlayTransition()
    {
        CoverOut.SetActive (true);
        CoverOut.GetComponent<EasyTween>().OpenCloseObjectAnimation();

        // The three-second wait lets the cover tween play before the scene changes.
        yield return new WaitForSeconds (3f);

        if (Chapter == Chapters.Opening)
        {
            CustomUnityAnalytics.LogSceneEnter("Opening", true);
            Debug.Log("StartOpeningSequence");

            LoadingAnimation.nextLevel = "SceneOpeningSequence";

            SceneManager.LoadScene ("Loading3D");
        }
        else if (Chapter == Chapters.Office)
        {
            // Office loads the opening scene with SkipOpening set, and logs no scene entry.
            MasterController.SkipOpening = true;

            LoadingAnimation.nextLevel = "SceneOpeningSequence";

            SceneManager.LoadScene ("Loading3D");
        }
        else if (Chapter == Chapters.Rooftop)
        {
            CustomUnityAnalytics.LogSceneEnter("Rooftop", true);
            Debug.Log("StartObservation");

            LoadingAnimation.nextLevel = "SceneRooftopObservation";

            SceneManager.LoadScene ("Loading3D");
        }
        else if (Chapter == Chapters.Appartment)
        {
            CustomUnityAnalytics.LogSceneEnter("Appartment", true);
            Debug.Log("StartSearch");

            LoadingAnimation.nextLevel = "SceneApartmentSearch";

            SceneManager.LoadScene ("Loading3D");
        }
    }

	void Update ()
	{
		// Each Escape press toggles the exit popup.
		if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (CurrentBackAction == CurrentBackActions.CloseExit)
            {
                HideExitPopup();
            }
            else
            {
                ShowExitPopup();
            }
        }
	}

    // SHARE

    public void Share()
    {        
        CustomUnityAnalytics.LogShare("VR Noir");

        // Builds an ACTION_SEND intent of type text/plain, with shareTitle as subject and title
        // and shareText as body, then passes it to Unity's current activity through startActivity.
        // This path uses Android Java classes only.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), MainConfig.shareTitle);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), MainConfig.shareTitle);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), MainConfig.shareText);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
        
        Debug.Log(MainConfig.shareTitle);
        Debug.Log(MainConfig.shareText);
        Debug.Log(MainConfig.shareUrl);
    }
}
