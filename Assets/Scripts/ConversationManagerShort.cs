/*
 * Runs a branching video scene as a step counter with two entry points: Update, which watches the
 * playback position and opens a choice once it passes a threshold, and ContinueSequence, which is
 * called by a choice button or by the player's end-of-video callback. StartScene must run first;
 * it builds a two-entry choice tree of videos, synced audio and soundtracks, loads the intro video
 * and sets Step to 0. Each ContinueSequence call stops the previous clip's audio, loads the next
 * video and increments Step. Steps 0 and 1 play the picked branch, step 2 plays a finale chosen
 * from both picks, and step 3 fades out and ends the scene.
 */
using Facebook.Unity;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

////////////////////////////////////////////////////////////////////////////////
/// <summary>
///   Short scene manager
/// </summary> 
/// <remarks>
///   This scene plays the intro video and then lets the player make two
///   choices in sequence. Each choice plays its own video, audio and
///   soundtrack, and the two choices together lead to one of three final
///   videos. If no selection is made before a video ends, the first option
///   is taken for the player.
/// </remarks>
////////////////////////////////////////////////////////////////////////////////

public class ConversationManagerShort : MonoBehaviour, ISceneBehavior
{
    [SerializeField] 
    public SceneEvent OnSceneEnd;

    // VIDEO OBJECTS
    //
    public GameObject VideoSphere;

    // AUDIO
    //
    [Range(0, 1)]
    public float SoundTrackVolume = 1f;
    [Range(0, 1)]
    public float SoundTrack1AVolume = 1f;
    [Range(0, 1)]
    public float SoundTrack1BVolume = 1f;
    [Range(0, 1)]
    public float SoundTrack3AVolume = 1f;
    [Range(0, 1)]
    public float SoundTrack3BVolume = 1f;
    [Range(0, 1)]
    public float SoundTrack15SecVolume = 1f;
    [Range(0, 1)]
    public float SoundTrackEndVolume = 1f;

    public AudioClip soundTrack;
    public AudioClip soundTrack1A;
    public AudioClip soundTrack1B;
    public AudioClip soundTrack3A;
    public AudioClip soundTrack3B;
    public AudioClip soundTrack15Sec;
    public AudioClip soundTrackEnd;

    public AudioSource[] DeskSounds;
    public AudioSource Intro_door;
    public AudioSource Intro_callfx;
    public AudioSource Intro_I;
    public AudioSource Intro_V;
    public AudioSource Intro_A;
    public AudioSource Intro_buzzer;
    public AudioSource Choice1A_I;
    public AudioSource Choice1A_V;
    public AudioSource Choice1B_I;
    public AudioSource Choice1B_V;
    public AudioSource Choice3A_I;
    public AudioSource Choice3A_V;
    public AudioSource Choice3A_VO;
    public AudioSource Choice3B_I;
    public AudioSource Choice3B_V;
    public AudioSource Choice3B_VO;
    public AudioSource ChoiceResultA;
    public AudioSource ChoiceResultB;
    public AudioSource ChoiceResultC;

    /// <summary>
    /// Both controllers come from VideoSphere in StartScene; MediaPlayer is the one that loads,
    /// reports position and pauses.
    /// </summary>
    private MediaPlayerController MediaPlayerController;
    private MediaPlayerCtrl MediaPlayer;

    public GameObject Cover;
    public GameObject ChoiceHolder;
    public GameObject Choice1A;
    public GameObject Choice1B;
    public GameObject Choice3A;
    public GameObject Choice3B;
    public GameObject Progress;
    public GameObject DebugGO;
    public AudioSource EndVO;

    private bool onInitComplete = false;
    private bool unpausedInCurrentUpdate = false;
    private bool paused = true;
    private float maxDeltaTime = 0.03f;

    /// <summary>
    /// Passed as the third Soundtrack argument for the intro soundtrack, where the choice
    /// soundtracks pass 0.
    /// </summary>
    private const float INTRO_SOUNDTRACK_DELAY = 47f;

    /// <summary>
    /// The current phase: 0 is the intro or first choice, 1 the first branch or second choice, 2
    /// the second branch, and 3 the finale. ContinueSequence increments it after each transition,
    /// and for steps 0 and 1 it also indexes ChoiceTree.
    /// </summary>
    private int Step;
    private Text ProgressText;
    private Text DebugText;
    /// <summary>
    /// Set five seconds after the first branch video is loaded (see EnableStep1); Update ignores
    /// step 1 until then.
    /// </summary>
    private bool Step1Started;
    private PauseScene handlePause;
    /// <summary>
    /// Gates Update; true from StartScene until the finale video ends.
    /// </summary>
    private bool isActive;

    /// <summary>
    /// One choice point. It holds the two videos, their synced audio sets and soundtracks, Choice
    /// (0 none yet, 1 for A, 2 for B), and ChoiceInit, which lets the choice open only once.
    /// ChoiceDelayA and ChoiceDelayB are filled only on entry 0 and give, in seconds, how far into
    /// the first branch video the second choice opens.
    /// </summary>
    struct ChoiceTreeComponent
    {
        public float ChoiceDelayA;
        public float ChoiceDelayB;
        public string ChoiceVideoA;
        public string ChoiceVideoB;
        public bool ChoiceInit;
        public int Choice;
        public AudioSource[] ChoiceAudioA;
        public AudioSource[] ChoiceAudioB;
        public Soundtrack SoundtrackA;
        public Soundtrack SoundtrackB;
    }
    private ChoiceTreeComponent[] ChoiceTree;

    /// <summary>
    /// Seconds into the intro video at which the first choice opens; Update compares it against the
    /// seek position converted from milliseconds.
    /// </summary>
    private float InitialChoiceDelay;

    /// <summary>
    /// Holds the PauseScene found in StartScene, so this returns null before StartScene has run.
    /// </summary>
    public PauseScene GetPauseHandler()
    {
        return handlePause;
    }

    // sets up the choice tree, loads the intro video and starts its audio
    public void StartScene()
    {
        VideoSphere.SetActive(true);
        TransitionManager.FadeFromBlack(0.3F, 1f);
        MediaPlayerController = VideoSphere.GetComponent<MediaPlayerController>();

        MediaPlayer = VideoSphere.GetComponent<MediaPlayerCtrl>();

        MediaPlayerController.SetMono();

        ProgressText = Progress.transform.FindChild("Text").GetComponent<Text>();
        DebugText = DebugGO.transform.FindChild("Text").GetComponent<Text>();

        ChoiceTree = new ChoiceTreeComponent[2];

        InitialChoiceDelay = 104f;

        // Update uses these for step 1. If the first pick was 1, the second choice opens 31 s into
        // that branch video; otherwise it opens 43 s in.
        ChoiceTree[0].ChoiceDelayB = 43f;
        ChoiceTree[0].ChoiceDelayA = 31f;

        // Pick 1 (A) loads the file suffixed 01B and pick 2 (B) the one suffixed 01A. The audio
        // arrays and soundtracks below are crossed the same way, so each pick keeps its video,
        // audio and music together.
        if(MainController.DeviceIsLow) {
            ChoiceTree[0].ChoiceVideoB = "SCN02-360V-P03-01A-L.mp4";
            ChoiceTree[0].ChoiceVideoA = "SCN02-360V-P03-01B-L.mp4";
        }
        else {
            ChoiceTree[0].ChoiceVideoB = "SCN02-360V-P03-01A.mp4";
            ChoiceTree[0].ChoiceVideoA = "SCN02-360V-P03-01B.mp4";
        }

        ChoiceTree[0].ChoiceInit = false;
        ChoiceTree[0].Choice = 0;
        ChoiceTree[0].ChoiceAudioB = new AudioSource[2];
        ChoiceTree[0].ChoiceAudioB[0] = Choice1A_I;
        ChoiceTree[0].ChoiceAudioB[1] = Choice1A_V;
        ChoiceTree[0].ChoiceAudioA = new AudioSource[2];
        ChoiceTree[0].ChoiceAudioA[0] = Choice1B_I;
        ChoiceTree[0].ChoiceAudioA[1] = Choice1B_V;

        ChoiceTree[0].SoundtrackB = new Soundtrack(soundTrack1A, SoundTrack1AVolume, 0f, false, 0f);
        ChoiceTree[0].SoundtrackA = new Soundtrack(soundTrack1B, SoundTrack1BVolume, 0f, false, 0f); 


        // Unlike entry 0, entry 1 maps straight across: pick 1 loads the 03A video with Choice3A
        // audio and soundTrack3A.
        if (MainController.DeviceIsLow) {
            ChoiceTree[1].ChoiceVideoA = "SCN02-360V-P03-03A-L.mp4";
            ChoiceTree[1].ChoiceVideoB = "SCN02-360V-P03-03B-L.mp4";
        }
        else {
            ChoiceTree[1].ChoiceVideoA = "SCN02-360V-P03-03A.mp4";
            ChoiceTree[1].ChoiceVideoB = "SCN02-360V-P03-03B.mp4";
        }

        ChoiceTree[1].ChoiceInit = false;
        ChoiceTree[1].Choice = 0;
        // Both audio arrays of an entry must have the same length, because ContinueSequence stops
        // A and B in one loop bounded by the A array's length.
        ChoiceTree[1].ChoiceAudioA = new AudioSource[3];
        ChoiceTree[1].ChoiceAudioA[0] = Choice3A_I;
        ChoiceTree[1].ChoiceAudioA[1] = Choice3A_V;
        ChoiceTree[1].ChoiceAudioA[2] = Choice3A_VO;
        ChoiceTree[1].ChoiceAudioB = new AudioSource[3];
        ChoiceTree[1].ChoiceAudioB[0] = Choice3B_I;
        ChoiceTree[1].ChoiceAudioB[1] = Choice3B_V;
        ChoiceTree[1].ChoiceAudioB[2] = Choice3B_VO;

        ChoiceTree[1].SoundtrackA = new Soundtrack(soundTrack3A, SoundTrack3AVolume, 0f, false, 0f);
        ChoiceTree[1].SoundtrackB = new Soundtrack(soundTrack3B, SoundTrack3BVolume, 0f, false, 0f);

        Step = 0;

        // Any video end advances the sequence; at steps 0 and 1 this is how an unanswered choice
        // falls through to option 1.
        MediaPlayer.OnEnd = ContinueSequence;

        if(MainController.DeviceIsLow) 
            MediaPlayer.Load("SCN02-360V-P03-00-L.mp4");
        else MediaPlayer.Load("SCN02-360V-P03-00.mp4");

        // The intro sources play synced to the intro video and stay on until StopIntroAudio runs
        // at the first ContinueSequence call.
        AudioManager.PlaySyncedAudio(MediaPlayer, Intro_door, false);
        AudioManager.PlaySyncedAudio(MediaPlayer, Intro_callfx, false);
        AudioManager.PlaySyncedAudio(MediaPlayer, Intro_I,  false);
        AudioManager.PlaySyncedAudio(MediaPlayer, Intro_V,  false);
        AudioManager.PlaySyncedAudio(MediaPlayer, Intro_A,  false);
        AudioManager.PlaySyncedAudio(MediaPlayer, Intro_buzzer,  false);

        AudioManager.FadeIn(DeskSounds, 0.5F, 0.0F);

        handlePause = GetComponent<PauseScene>();
		isActive = true;

		// pre-charge the choices to open (they're currently closed)
		ChoiceHolder.GetComponent<EasyTween>().OpenCloseObjectAnimation();

        AudioManager.PlaySoundTrack(new Soundtrack(soundTrack, SoundTrackVolume, INTRO_SOUNDTRACK_DELAY, true, 1f));

        // ContextOverride sets the label DataCollector records under; each later phase sets its
        // own label and sets Active again.
        Zendeto.DataCollector.ContextOverride = "InterviewIntro";
        Zendeto.DataCollector.Active = true;
    }

    /// <summary>
    /// Stops and disables every intro source, so none keeps sounding once the first branch video
    /// replaces the intro.
    /// </summary>
    private void StopIntroAudio()
    {
        Intro_door.Stop();
        Intro_callfx.Stop();
        Intro_I.Stop();
        Intro_V.Stop();
        Intro_A.Stop();
        Intro_buzzer.Stop();

        Intro_door.enabled = false;
        Intro_callfx.enabled = false;
        Intro_I.enabled = false;
        Intro_V.enabled = false;
        Intro_A.enabled = false;
        Intro_buzzer.enabled = false;
    }

	/// <summary>
	/// Polls every frame while active. It only opens choices and never changes Step itself. Each
	/// check is skipped unless the player reports PLAYING, and ChoiceInit keeps a choice from
	/// opening twice.
	/// </summary>
	void Update()
	{
		if (isActive)
		{
            // advance from the first choice
            if (Step == 0)
            {
                if (MediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING &&
                    MediaPlayer.GetSeekPosition() / 1000.0f >= InitialChoiceDelay &&
                    !ChoiceTree[Step].ChoiceInit) InitChoice();
            }

            // advance from the second choice
            else if (Step1Started && Step == 1)
            {

                // The threshold depends on the first pick: 1 uses ChoiceDelayA (31 s) and anything
                // else uses ChoiceDelayB (43 s). Choice is never 0 here, because ContinueSequence
                // turns an unanswered 0 into 1 before Step reaches 1.
                if (ChoiceTree[0].Choice == 1)
                {
                    if (MediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING &&
                        MediaPlayer.GetSeekPosition() / 1000.0f >= ChoiceTree[0].ChoiceDelayA &&
                        !ChoiceTree[1].ChoiceInit) InitChoice();
                }
                else
                {
                    if (MediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING &&
                        MediaPlayer.GetSeekPosition() / 1000.0f >= ChoiceTree[0].ChoiceDelayB &&
                        !ChoiceTree[1].ChoiceInit) InitChoice();
                }
            }
		}

    }

    // this function initiates the choice, sets the variables, and shows the choice options
    // called from Update once the video reaches the choice point
    private void InitChoice()
    {
        // Starts the soundTrack15Sec soundtrack as the options appear.
        AudioManager.PlaySoundTrack(new Soundtrack(
                soundTrack15Sec,
                SoundTrack15SecVolume,
                0f,
                false,
                1f
            ));

        Debug.Log("initChoice " + Step);
        if (Step == 0)
        {
            Choice1A.SetActive(true);
            Choice1B.SetActive(true);

            Zendeto.DataCollector.ContextOverride = "InterviewChoice1";
            Zendeto.DataCollector.Active = true;
        }
        else if (Step == 1)
        {
            Choice3A.SetActive(true);
            Choice3B.SetActive(true);

            Zendeto.DataCollector.ContextOverride = "InterviewChoice2";
            Zendeto.DataCollector.Active = true;
        }

		// Marks the choice as opened, hides Cover and toggles ChoiceHolder open; ContinueSequence
		// reverses the last two.
		ChoiceTree[Step].ChoiceInit = true;
		Cover.SetActive(false);
		ChoiceHolder.GetComponent<EasyTween>().OpenCloseObjectAnimation();
    }

    // selects choice A and plays the first clip in sequence
    public void OnChoiceA()
    {
        // ChoiceTree is an array of structs, so the indexed assignment writes the pick into the
        // stored element. Step still names the open choice here, because ContinueSequence
        // increments it only at its end.
        ChoiceTree[Step].Choice = 1;
        ContinueSequence();
    }

    // selectes choice B and plays the first clip in sequence
    public void OnChoiceB()
    {
        ChoiceTree[Step].Choice = 2;
        ContinueSequence();
    }

    // this advances the sequence and sets all of the proper clips to execute
    private void ContinueSequence()
    {

        Debug.Log("continue sequence " + Step);

        // we're stopping the intro audio at the end of the first video to make
        // sure nothing is still running while the first choice is stuck on
        // screen.
        if (Step == 0)
        {
            StopIntroAudio();
        }

        else if (Step == 1)
        {
            // Stops and disables both branches' audio, so the loop need not know which branch was
            // picked.
            for (int i = 0; i < ChoiceTree[0].ChoiceAudioA.Length; i++)
            {
                ChoiceTree[0].ChoiceAudioA[i].Stop();
                ChoiceTree[0].ChoiceAudioB[i].Stop();

                ChoiceTree[0].ChoiceAudioA[i].enabled = false;
                ChoiceTree[0].ChoiceAudioB[i].enabled = false;
            }
        }

        else if (Step == 2)
        {
            for (int i = 0; i < ChoiceTree[1].ChoiceAudioA.Length; i++)
            {
                ChoiceTree[1].ChoiceAudioA[i].Stop();
                ChoiceTree[1].ChoiceAudioB[i].Stop();

                ChoiceTree[1].ChoiceAudioA[i].enabled = false;
                ChoiceTree[1].ChoiceAudioB[i].enabled = false;
            }
        }

        if (Step < 2)
        {
            if (Step == 0)
            {
                Choice1A.SetActive(false);
                Choice1B.SetActive(false);
                // Starts the five-second wait before Update may open the second choice.
                StartCoroutine(EnableStep1());
            }
                
            else if (Step == 1)
            {
                Choice3A.SetActive(false);
                Choice3B.SetActive(false);
            }
                

            Cover.SetActive(true);

            // The holder is open only if InitChoice ran. When a video ends before its choice
            // point, the holder is still closed, and toggling it would open it.
            if (ChoiceHolder.GetComponent<EasyTween>().IsObjectOpened())
            {
                ChoiceHolder.GetComponent<EasyTween>().OpenCloseObjectAnimation();
            }
            

            if (ChoiceTree[Step].Choice == 1)
            {
                MediaPlayer.Load(ChoiceTree[Step].ChoiceVideoA);
                AudioManager.PlaySyncedAudio(MediaPlayer, ChoiceTree[Step].ChoiceAudioA, false);
                AudioManager.PlaySoundTrack(ChoiceTree[Step].SoundtrackA);

                Zendeto.DataCollector.ContextOverride = "InterviewChoice" + (Step+1) + "A";
                Zendeto.DataCollector.Active = true;

                CustomUnityAnalytics.LogSpecial("Choice" + (Step + 1) + "A");

            }
            else if (ChoiceTree[Step].Choice == 2)
            {
                MediaPlayer.Load(ChoiceTree[Step].ChoiceVideoB);
                AudioManager.PlaySyncedAudio(MediaPlayer, ChoiceTree[Step].ChoiceAudioB, false);
                AudioManager.PlaySoundTrack(ChoiceTree[Step].SoundtrackB);

                Zendeto.DataCollector.ContextOverride = "InterviewChoice" + (Step + 1) + "B";
                Zendeto.DataCollector.Active = true;

                CustomUnityAnalytics.LogSpecial("Choice" + (Step + 1) + "B");
            }
            else
            {

                // No pick was made, so option 1 is recorded for the finale logic and analytics
                // logs Timeout instead of A. For example, a timeout on the first choice followed
                // by B on the second gives picks 1 and 2, which leads to the mixed finale.
                ChoiceTree[Step].Choice = 1;

                MediaPlayer.Load(ChoiceTree[Step].ChoiceVideoA);
                AudioManager.PlaySyncedAudio(MediaPlayer, ChoiceTree[Step].ChoiceAudioA, false);
                AudioManager.PlaySoundTrack(ChoiceTree[Step].SoundtrackA);

                Zendeto.DataCollector.ContextOverride = "InterviewChoice" + (Step + 1) + "A";
                Zendeto.DataCollector.Active = true;

                CustomUnityAnalytics.LogSpecial("Choice" + (Step + 1) + "Timeout");
            }
                
        }
        else if (Step == 2)
        {
            Debug.Log("Playing finale video");

            // The finale depends on both picks. Picks 1 and 1 load the BB file with ChoiceResultC,
            // 2 and 2 load the AA file with ChoiceResultA, and any mix loads the AB file with
            // ChoiceResultB.
            if (ChoiceTree[0].Choice == 1 && ChoiceTree[1].Choice == 1)
            {
                if(MainController.DeviceIsLow) MediaPlayer.Load("SCN02-360V-P03-04-BB-L.mp4");
                else MediaPlayer.Load("SCN02-360V-P03-04-BB.mp4");

                AudioManager.PlaySyncedAudio(MediaPlayer, ChoiceResultC, false);

                Zendeto.DataCollector.ContextOverride = "InterviewFinalBB";
                Zendeto.DataCollector.Active = true;
            }
            else if (ChoiceTree[0].Choice == 2 && ChoiceTree[1].Choice == 2)
            {
                if(MainController.DeviceIsLow) MediaPlayer.Load("SCN02-360V-P03-04-AA-L.mp4");
                else MediaPlayer.Load("SCN02-360V-P03-04-AA.mp4");

                AudioManager.PlaySyncedAudio(MediaPlayer, ChoiceResultA, false);

                Zendeto.DataCollector.ContextOverride = "InterviewFinalAA";
                Zendeto.DataCollector.Active = true;
            }
            else
            {
                if(MainController.DeviceIsLow) MediaPlayer.Load("SCN02-360V-P03-04-AB-L.mp4");
                else MediaPlayer.Load("SCN02-360V-P03-04-AB.mp4");

                AudioManager.PlaySyncedAudio(MediaPlayer, ChoiceResultB, false);

                Zendeto.DataCollector.ContextOverride = "InterviewFinalAB";
                Zendeto.DataCollector.Active = true;
            }
        }
        else
        {
            // Reached when the finale video ends. Clearing OnEnd keeps later end events from
            // re-entering, and EndScene is handed to FadeToBlack as its callback.
            isActive = false;
            MediaPlayer.OnEnd = null;
            TransitionManager.FadeToBlack(() => EndScene(), 1f);
        }

        // After step 3 this goes past 3, but by then isActive is false and OnEnd is cleared, so
        // nothing drives the sequence further.
        Step++;

    }

    // waits a moment before the second choice may be shown
    IEnumerator EnableStep1()
    {
        yield return new WaitForSeconds(5f);
        Step1Started = true;
    }

    // ends the scene
    public void EndScene()
    {
        OnSceneEnd.Invoke();
    }

    /// <summary>
    /// Pauses the video, desk ambience, soundtrack and continuing audio; OnResumeHandler resumes
    /// the same four.
    /// </summary>
    public void OnPauseHandler()
    {
        MediaPlayer.Pause();
        AudioManager.PauseAudio(DeskSounds);
        AudioManager.PauseSoundTrack();
        AudioManager.PauseContinuingAudio();
    }

    public void OnResumeHandler()
    {
        MediaPlayer.Play();
        AudioManager.ResumeAudio(DeskSounds);
        AudioManager.ResumeSoundTrack();
        AudioManager.ResumeContinuingAudio();
    }
}
