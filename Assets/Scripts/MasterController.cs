/*
 * Runs the story as a chain of steps and handles pausing. For most steps a Start method logs
 * analytics and loads a Unity scene, an Init method starts that scene's ISceneBehavior and records
 * a save point, and an End method calls the next Start. The chain runs menu, opening, examination,
 * conversation, two montages around the rooftop observation, apartment search, outro, then Main.
 * The examination is swapped in as an object inside the opening scene rather than loaded. Pausing
 * freezes Time.timeScale on the first active object in Scenes, triggered by headset removal on
 * GearVR or by the pause calls.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using Zendeto;

/// <summary>
/// Instance is set in Start, so the static helpers (PauseScene, EnableDebugMode, IsPaused and the
/// rest) need a MasterController that has already started.
/// </summary>
public class MasterController : MonoBehaviour
{
	public static MasterController Instance = null;
	public AudioClip MenuSoundTrack;
    [Range(0, 1)]
    public float MenuSoundTrackVolume = 1;

    public GameObject[] Scenes;

    /// <summary>
    /// Selects which Init method Start calls; IntroMenu runs nothing there.
    /// </summary>
    public enum Scene { IntroMenu, Credits, OpeningSequence, Examination, Conversation, WalkingMontage, Observation, WalkingMontage2, Search, Outro };
	public Scene StartingScene = Scene.IntroMenu;

	public GameObject IntroMenu;
	public GameObject Credits;
	public GameObject SceneOpeningSequence;
	public GameObject SceneExamination;
	public GameObject SceneConversationShort;	
	public GameObject SceneWalkingMontage;
    public GameObject SceneObservation;
	public GameObject SceneWalkingMontage2;
	public GameObject SceneSearch;
	public GameObject SceneOutro;

    public GameObject weakDevicesWarning;

    public GameObject Cameras;
    /// <summary>
    /// Resolved in Start from whichever camera rig is active; the debug frame-rate display is a
    /// child named FPS under it.
    /// </summary>
    private GameObject CameraHead;

	public bool IsInMenu {
		get { return IntroMenu != null && IntroMenu.activeInHierarchy; }
	}

	public bool IsInCredits {
		get { return Credits != null && Credits.activeInHierarchy; }
	}

	/// <summary>
	/// isPaused stops a second pause or resume from running. isPauseMenuShown records that the
	/// pause handler opened its interactive menu, and while it is set the GearVR auto-resume is
	/// blocked.
	/// </summary>
	private bool isPaused;
    private bool isPauseMenuShown;

    /// <summary>
    /// Static, so both survive scene loads. skipOpening is set once the opening sequence ends, and
    /// debugMode is re-applied to each new camera rig in Start.
    /// </summary>
    private static bool skipOpening;
    private static bool debugMode;

    public static bool SkipOpening
    {
        get { return skipOpening; }
        set { skipOpening = value; }
    }

    /// <summary>
    /// Write-only: storing a value shows or hides the FPS object at once when a head camera is
    /// already known.
    /// </summary>
    public static bool DebugMode
    {
        set {
            debugMode = value;
            if (debugMode)
                EnableDebugMode();
            else
                DisableDebugMode();
        }
    }

    /// <summary>
    /// Both toggles do nothing if no head camera was found or it has no FPS child.
    /// </summary>
    public static void EnableDebugMode()
    {
        if (Instance.CameraHead != null && Instance.CameraHead.transform.Find("FPS") != null)
        {
            Instance.CameraHead.transform.Find("FPS").gameObject.SetActive(true);
        }
    }

    public static void DisableDebugMode()
    {
        if (Instance.CameraHead != null && Instance.CameraHead.transform.Find("FPS") != null)
        {
            Instance.CameraHead.transform.Find("FPS").gameObject.SetActive(false);
        }
    }

    public static bool IsPaused {
		get { return Instance.isPaused; }
	}

	/// <summary>
	/// Debug shortcuts: each starts the soundtrack fade with arguments 0.5 and 0, then calls the
	/// step's Start method directly.
	/// </summary>
	public void DebugStartOpeningSequence() {
        AudioManager.FadeOutSoundTrack(0.5f, 0);
        StartOpeningSequence();
	}

	public void DebugStartConversation() {
		AudioManager.FadeOutSoundTrack(0.5f, 0);
        StartConversation();
	}

	public void DebugStartWalkingMontage() {
		AudioManager.FadeOutSoundTrack(0.5f, 0);
        StartWalkingMontage();
	}

    public void DebugStartObservation()
    {
        AudioManager.FadeOutSoundTrack(0.5f, 0);
        StartObservation();
    }

    public void DebugStartWalkingMontage2() {
		AudioManager.FadeOutSoundTrack(0.5f, 0);
        StartWalkingMontage2();
	}

	public void DebugStartSearch() {
		AudioManager.FadeOutSoundTrack(0.5f, 0);
        StartSearch();
	}

    public void DebugStartOutro() {
        AudioManager.FadeOutSoundTrack(0.5f, 0);
        StartOutro();
    }

    /// <summary>
    /// Start is the one caller of the Init methods in this class, and it chooses among them through
    /// StartingScene.
    /// </summary>
    void Start ()
	{		
		Instance = this;

        if (Cameras != null)
        {
            // When the CameraCB rig is active, its Head/Main Camera is used; otherwise the Camera
            // under CameraVR is used.
            if (Cameras.transform.Find("CameraCB").gameObject.activeInHierarchy)
                CameraHead = Cameras.transform.Find("CameraCB").Find("Head").Find("Main Camera").gameObject;
            else
                CameraHead = Cameras.transform.Find("CameraVR").Find("Camera").gameObject;

            // Re-applies a debug mode that was switched on in an earlier scene.
            if (debugMode)
                EnableDebugMode();
        }

        // IntroMenu is a no-op here. Credits goes through StartCredits, which also logs analytics
        // and activates the object, while the other values only call their Init method.
        if (StartingScene == Scene.IntroMenu) {
		} else if (StartingScene == Scene.Credits) {
			StartCredits();
		} else if (StartingScene == Scene.OpeningSequence) {
			InitOpeningSequence();
		} else if (StartingScene == Scene.Examination) {
			InitExamination();
		} else if (StartingScene == Scene.Conversation) {
			InitConversation();
		} else if (StartingScene == Scene.WalkingMontage) {
			InitWalkingMontage();
		} else if (StartingScene == Scene.Observation) {
			InitObservation();
		} else if (StartingScene == Scene.WalkingMontage2) {
			InitWalkingMontage2();
		} else if (StartingScene == Scene.Search) {
			InitSearch();
		} else if (StartingScene == Scene.Outro) {
			InitOutro();
		}
	}

    /// <summary>
    /// Shows the warning for five seconds and then hides it; WaitForSeconds counts scaled time, so
    /// with timeScale at 0 the warning stays visible.
    /// </summary>
    private IEnumerator Notify()
    {
        weakDevicesWarning.SetActive(true);
        yield return new WaitForSeconds(5);
        weakDevicesWarning.SetActive(false);
    }

	/// <summary>
	/// Resets all audio before starting the menu soundtrack at MenuSoundTrackVolume, then turns
	/// data collection on under the Menu context.
	/// </summary>
	public void StartIntroMenu() {
        CustomUnityAnalytics.LogSceneEnter("Menu3D", false);

        Debug.Log ("StartIntroMenu");
        IntroMenu.SetActive(true);
        IntroMenu.GetComponent<ISceneBehavior>().StartScene();
		AudioManager.ResetAllAudio ();
		AudioManager.PlaySoundTrack (new Soundtrack (MenuSoundTrack, MenuSoundTrackVolume, 0, true, 0));

        Zendeto.DataCollector.ContextOverride = "Menu";
        Zendeto.DataCollector.Active = true;
    }

	/// <summary>
	/// With clear false, saved progress is kept; with true it is wiped first. The menu is hidden
	/// and the opening scene loaded only after the fade to black completes.
	/// </summary>
	public void EndIntroMenu (bool clear = true) {

        if (clear)
            ProgressManager.ClearProgress();

        Debug.Log ("EndIntroMenu");
		AudioManager.FadeOutSoundTrack (1);
		TransitionManager.FadeToBlack(() => {
			EndIntroMenuComplete();
		});
	}

	public void EndIntroMenuComplete() {
		IntroMenu.SetActive(false);
		StartOpeningSequence();
	}

	public void OpenCredits() {
		TransitionManager.FadeToBlack(() => {
			IntroMenu.SetActive(false);
			StartCredits();
		});
	}

	/// <summary>
	/// Unlike EndCreditsComplete, this turns data collection on under the Credits context.
	/// </summary>
	public void StartCredits() {
        CustomUnityAnalytics.LogSceneEnter("Credits3D", false);

        Debug.Log ("StartCredits");
		Credits.SetActive (true);
        Credits.GetComponent<ISceneBehavior>().StartScene();

        Zendeto.DataCollector.ContextOverride = "Credits";
        Zendeto.DataCollector.Active = true;
    }

	public void EndCredits() {
		Debug.Log ("EndCredits");
		TransitionManager.FadeToBlack(() => {
			EndCreditsComplete();
		});
	}

	/// <summary>
	/// Returns to the menu within the same scene: credits hidden, menu shown, time running at
	/// normal speed, then a fade back from black.
	/// </summary>
	public void EndCreditsComplete() {
		Debug.Log ("EndCreditsComplete");
		Credits.SetActive (false);
		IntroMenu.SetActive (true);
        Time.timeScale = 1;
        TransitionManager.FadeFromBlack (0.5f);
        CustomUnityAnalytics.LogSceneEnter("Menu3D", false);
    }

	/// <summary>
	/// Analytics is logged before the load. The second argument is true for every story step and
	/// false for the menu and credits.
	/// </summary>
	public void StartOpeningSequence() {
        CustomUnityAnalytics.LogSceneEnter("Opening", true);

        Debug.Log ("StartOpeningSequence");
        SceneManager.LoadScene ("SceneOpeningSequence");
	}

	public void InitOpeningSequence() {
        SceneOpeningSequence.GetComponent<ISceneBehavior>().StartScene();
    }

	/// <summary>
	/// The opening leads straight into the examination inside the same scene, so no scene load
	/// happens; SkipOpening is set first.
	/// </summary>
	public void EndOpeningSequence() {
		Debug.Log ("EndOpeningSequence");
        SkipOpening = true;
		StartExamination ();
	}	

	/// <summary>
	/// Loads the opening scene under the Office analytics name, without setting SkipOpening.
	/// </summary>
	public void StartOffice()
	{
        CustomUnityAnalytics.LogSceneEnter("Office", true);

        SceneManager.LoadScene("SceneOpeningSequence");
    }

	/// <summary>
	/// Saves the office save point, then swaps the opening object out for the examination object
	/// and starts its behaviour.
	/// </summary>
	public void StartExamination() {
        CustomUnityAnalytics.LogSceneEnter("Office", true);
        ProgressManager.SetProgress(SavePoints.OFFICE_SCENE);

        Debug.Log ("StartExamination");
		SceneOpeningSequence.SetActive (false);
		SceneExamination.SetActive (true);
        SceneExamination.GetComponent<ISceneBehavior>().StartScene();
    }

    /// <summary>
    /// Used when StartingScene is Examination; unlike StartExamination, it writes no save point and
    /// logs no analytics.
    /// </summary>
    public void InitExamination()
    {
        SceneExamination.GetComponent<ISceneBehavior>().StartScene();
    }

    public void EndExamination() {
		Debug.Log ("EndExamination");
		StartConversation ();
	}

	public void StartConversation() {
        CustomUnityAnalytics.LogSceneEnter("Interview", true);

        Debug.Log ("StartConversationShort");
		SceneManager.LoadScene ("SceneConversationShort");
	}
	
	public void InitConversation() {
		SceneConversationShort.GetComponent<ISceneBehavior>().StartScene();
	}
	
	public void EndConversation() {
		Debug.Log ("EndConversation");
		StartWalkingMontage ();
	}

	public void StartWalkingMontage() {
        CustomUnityAnalytics.LogSceneEnter("Montage1", true);

        Debug.Log ("StartWalkingMontage");
        SceneManager.LoadScene("SceneWalkingMontage");
    }
    /// <summary>
    /// From here on, each Init writes its save point before starting the scene's behaviour.
    /// </summary>
    public void InitWalkingMontage()
    {
        ProgressManager.SetProgress(SavePoints.ROOFTOP_CINEMATIC);
        SceneWalkingMontage.GetComponent<ISceneBehavior>().StartScene();
	}

	public void EndWalkingMontage() {
		Debug.Log ("EndWalkingMontage");
		StartObservation ();
	}

	public void StartObservation() {
        CustomUnityAnalytics.LogSceneEnter("Rooftop", true);

        Debug.Log ("StartObservation");
        SceneManager.LoadScene("SceneRooftopObservation");
    }

    public void InitObservation() {
        ProgressManager.SetProgress(SavePoints.ROOFTOP_SCENE);
        SceneObservation.GetComponent<ISceneBehavior>().StartScene();
    }

    public void EndObservation()
    {
        Debug.Log("EndObservation");
        StartWalkingMontage2();
    }

    public void StartWalkingMontage2() {
        CustomUnityAnalytics.LogSceneEnter("Montage2", true);

        Debug.Log ("StartWalkingMontage2");
        SceneManager.LoadScene("SceneWalkingMontage2");
    }

    public void InitWalkingMontage2() {
        ProgressManager.SetProgress(SavePoints.APPARTMENT_CINEMATIC);
        SceneWalkingMontage2.GetComponent<ISceneBehavior>().StartScene();
	}

	public void EndWalkingMontage2() {
		Debug.Log ("EndWalkingMontage2");
		StartSearch ();
	}

	public void StartSearch() {
        CustomUnityAnalytics.LogSceneEnter("Appartment", true);

        Debug.Log ("StartSearch");
        SceneManager.LoadScene("SceneApartmentSearch");
    }

    public void InitSearch()
    {
        ProgressManager.SetProgress(SavePoints.APPARTMENT_SCENE);
        SceneSearch.GetComponent<ISceneBehavior>().StartScene();
    }

    public void EndSearch() {
		Debug.Log ("EndSearch");
		StartOutro ();
	}

	public void StartOutro() {
        CustomUnityAnalytics.LogSceneEnter("Ending", true);

        Debug.Log ("StartOutro");
        SceneManager.LoadScene("SceneOutro");
    }

    /// <summary>
    /// Marks the story as completed in PlayerPrefs before the ending plays.
    /// </summary>
    public void InitOutro()
    {
        PlayerPrefs.SetInt("Completed", 1);
        SceneOutro.GetComponent<ISceneBehavior>().StartScene();
    }

    /// <summary>
    /// Wipes saved progress and then loads Main.
    /// </summary>
    public void EndOutro()
    {
        ProgressManager.ClearProgress();
        Debug.Log ("EndOutro");
        SceneManager.LoadScene ("Main");
	}

    void Update ()
	{
        if (MainController.VRPublishMode == MainController.VRPublishModes.Cardboard)
        {
            // Back on Cardboard leaves for the 2D menu immediately, with no fade or pause. Time
            // must be running again, because pausing sets timeScale to 0.
            if (Input.GetKeyDown(KeyCode.Escape) || Cardboard.SDK.BackButtonPressed)
            {
                AudioManager.FadeOutSoundTrack(1);
                Time.timeScale = 1;
                SceneManager.LoadScene("Menu2D");
            }
        }

        // userPresent is polled every frame. The pause and resume methods are guarded by isPaused,
        // so repeated calls while the state holds do nothing.
        if (MainController.VRPublishMode == MainController.VRPublishModes.GearVR)
        {
            if (OVRPlugin.userPresent)
            {
                OnAutoResume();
            }
            else
            {
                DoAutoPause();
            }
        }
    }

    public static void PauseScene()
    {
        Instance.DoManualPause();
    }

    public void ResumeScene()
    {        
        DoManualResume();
    }

    public static void ResumeSceneStatic()
    {
        Instance.DoManualResume();
    }

    /// <summary>
    /// Restarting from the outro replays the apartment search instead. The chosen scene name goes
    /// to BlankTransition.nextLevel, and after the fade the Blank scene is loaded.
    /// </summary>
    public void RestartScene()
    {
        if (SceneManager.GetActiveScene().name.Equals("SceneOutro"))
            BlankTransition.nextLevel = "SceneApartmentSearch";
        else
            BlankTransition.nextLevel = SceneManager.GetActiveScene().name;

        TransitionManager.FadeToBlack(() =>
        {
            LoadBlank();
        });
    }

    /// <summary>
    /// Time is restored because a pause leaves timeScale at 0 and loading a scene does not reset
    /// it.
    /// </summary>
    void LoadBlank()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("Blank");
    }

    public void FadeToMenu()
    {
        TransitionManager.FadeToBlack(() =>
        {
            LoadMenu();
        });
    }
        
    /// <summary>
    /// Time is restored first for the same reason as in LoadBlank.
    /// </summary>
    public void LoadMenu()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// Unlike the manual pause, this does not check IsInMenu or IsInCredits. Only the first active
    /// object in Scenes is paused. If none is active, nothing changes, isPaused stays false, and
    /// the next frame tries again. timeScale drops to 0 only after the handler calls.
    /// </summary>
    private void DoAutoPause()
    {
        if (!isPaused)
        {
            for (int i = 0; i < Scenes.Length; i++)
            {
                if (Scenes[i].activeInHierarchy)
                {
                    isPaused = true;
                    Scenes[i].GetComponent<ISceneBehavior>().OnPauseHandler();
                    PauseScene pauseHandler = Scenes[i].GetComponent<ISceneBehavior>().GetPauseHandler();
                    if (pauseHandler != null)
                    {
                        pauseHandler.Pause();
                        pauseHandler.ActivateInteractive();
                        isPauseMenuShown = true;
                    }
                    Time.timeScale = 0;
                    break;
                }
            }
        }
    }


    /// <summary>
    /// Skips while a pause menu is showing, so taking the headset off and putting it back on leaves
    /// the game paused at the menu until DoManualResume runs.
    /// </summary>
    private void OnAutoResume()
    {
        if (isPaused && !isPauseMenuShown)
        {
            for (int i = 0; i < Scenes.Length; i++)
            {
                if (Scenes[i].activeInHierarchy)
                {
                    isPaused = false;
                    Time.timeScale = 1;
                    Scenes[i].GetComponent<ISceneBehavior>().OnResumeHandler();
                    PauseScene pauseHandler = Scenes[i].GetComponent<ISceneBehavior>().GetPauseHandler();
                    if (pauseHandler != null)
                    {
                        pauseHandler.Resume();
                        pauseHandler.DisableInteractive();
                    }
                    isPauseMenuShown = false;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Ignored in the menu or credits and when already paused; otherwise it follows the same steps
    /// as the automatic pause.
    /// </summary>
    private void DoManualPause()
    {
        if (!IsInMenu && !IsInCredits && !isPaused)
        {
            for (int i = 0; i < Scenes.Length; i++)
            {
                if (Scenes[i].activeInHierarchy)
                {
                    isPaused = true;
                    Scenes[i].GetComponent<ISceneBehavior>().OnPauseHandler();
                    PauseScene pauseHandler = Scenes[i].GetComponent<ISceneBehavior>().GetPauseHandler();
                    if (pauseHandler != null)
                    {
                        pauseHandler.Pause();
                        pauseHandler.ActivateInteractive();
                        isPauseMenuShown = true;
                    }
                    Time.timeScale = 0;
                    break;
                }
            }
        }
    }


    /// <summary>
    /// Resumes any pause, automatic or manual, and clears isPauseMenuShown so the headset can
    /// auto-resume again. Time restarts before OnResumeHandler runs. If no object in Scenes is
    /// active, isPaused stays true.
    /// </summary>
    private void DoManualResume()
    {
        if (isPaused)
        {
            for (int i = 0; i < Scenes.Length; i++)
            {
                if (Scenes[i].activeInHierarchy)
                {
                    isPaused = false;
                    Time.timeScale = 1;
                    Scenes[i].GetComponent<ISceneBehavior>().OnResumeHandler();
                    PauseScene pauseHandler = Scenes[i].GetComponent<ISceneBehavior>().GetPauseHandler();
                    if (pauseHandler != null)
                    {
                        pauseHandler.Resume();
                        pauseHandler.DisableInteractive();
                    }
                    isPauseMenuShown = false;
                    break;
                }
            }
        }
    }
}
