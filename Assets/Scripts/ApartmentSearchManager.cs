/*
 * Drives an interactive 360-degree video scene through three positions: an entrance intro, then a
 * looping entrance search; a window intro, then a looping window search; and a final non-looping
 * sequence that ends the scene. SceneProgress holds the current phase and is set by the Start
 * methods, and StartTime and TimeOut feed the per-frame checks in Update. A phase can advance in
 * three ways: the player's OnEnd callback, a LocationComplete call from outside, or a timeout in
 * Update. FoundDNA counts finds and can reveal each position's end button. StartScene must run
 * first, since it fetches the player components and debug text that the other methods use.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class ApartmentSearchManager : MonoBehaviour, ISceneBehavior
{
	//Object references
	public GameObject VideoSphere;

	public GameObject DebugGO;
	public GameObject LocationEntrance;
	public GameObject LocationWindow;
	public GameObject LocationTable;

	public GameObject LocationEntranceEndButton;
	public GameObject LocationWindowEndButton;
	public GameObject LocationTableEndButton;

	public GameObject CameraCB;
	public GameObject CameraVR;

	public GameObject DNAProgressCB, DNAProgressVR;

	GameObject DNAProgress;

	//Audio settings
	public AudioClip soundTrackLoop;
	public AudioClip soundTrackEnding;

	//Audio object references
	public AudioSource Timeout_Prompt;

	public AudioSource PosA_Door;
	public AudioSource PosA_Prompt;

	public AudioSource PosC_Randall;
	public AudioSource PosC_Rosemary;
	public AudioSource PosC_Killer;
	public AudioSource PosC_Gunshot;
	public AudioSource PosC_Phone;
	public AudioSource PosC_Bass;
	public AudioSource PosC_Police;
	public AudioSource PosC_Police2;
	public AudioSource PosC_voidemail;

	public AudioSource[] PosA;
	public AudioSource[] PosB;
	public AudioSource[] PosC;

	public AudioClip phoneRing;

	/// <summary>
	/// Volumes passed into the Soundtrack objects for the looping soundtrack and the ending
	/// soundtrack.
	/// </summary>
	[Range(0f, 1f)] public float SoundTrackLoopVolume = 1f;
	[Range(0f, 1f)] public float SoundTrackEndingVolume = 1f;

	//Private Variables

	private MediaPlayerController MediaPlayerController;
	private MediaPlayerCtrl MediaPlayer;

	private Text DebugText;
	private PauseScene handlePause;

	/// <summary>
	/// SceneProgress values set here are 0 entrance intro, 1 entrance search, 2 window intro, 3
	/// window search and 5 final sequence. DNAFoundCount is the running total for the scene, and
	/// DNAFoundCountPart counts finds at the current position.
	/// </summary>
	private int SceneProgress, DNAFoundCount, DNAFoundCountPart;

	private float StartTime, TimeOut;
	/// <summary>
	/// Seconds a looping search may run before Update moves on; TimeOut is set to one of these when
	/// a search phase starts.
	/// </summary>
	private float TimeOutPosA = 30, TimeOutPosB = 30, TimeOutBulletTime = 8;

	//Public Variables
	[SerializeField]
	public SceneEvent OnSceneEnd;

    string VideoEntranceSequence = "SCN11-360V-P01-01.mp4";
	string VideoEntranceInteraction = "SCN11-360V-P01-02.mp4";
	string VideoWindow = "SCN11-360V-P02-01.mp4";
	string VideoWindowInteraction = "SCN11-360V-P02-02.mp4";
	string VideoTableInteraction = "SCN11-360V-P03-01.mp4";
	string VideoFinalSequence = "SCN11-360V-P03-02.mp4";

	/// <summary>
	/// FINAL_SOUNDTRACK_DELAY minus 0.5 gives the 12.7-second delay for the ending soundtrack, and
	/// FINAL_BULLET_TIME_START is passed when fading out the PosC sources.
	/// </summary>
	float FINAL_SOUNDTRACK_DELAY = 13.2f, FINAL_BULLET_TIME_START = 18, FINAL_BULLET_TIME_END = 25;

	public void StartScene()
	{
		//Set up scene elements
		if (MainController.DeviceIsLow)
        {
            VideoEntranceSequence = "SCN11-360V-P01-01-L.mp4";
            VideoEntranceInteraction = "SCN11-360V-P01-02-L.mp4";
            VideoWindow = "SCN11-360V-P02-01-L.mp4";
            VideoWindowInteraction = "SCN11-360V-P02-02-L.mp4";
            VideoTableInteraction = "SCN11-360V-P03-01-L.mp4";
            VideoFinalSequence = "SCN11-360V-P03-02-L.mp4";
        }
        else
        {
            VideoEntranceSequence = "SCN11-360V-P01-01.mp4";
            VideoEntranceInteraction = "SCN11-360V-P01-02.mp4";
            VideoWindow = "SCN11-360V-P02-01.mp4";
            VideoWindowInteraction = "SCN11-360V-P02-02.mp4";
            VideoTableInteraction = "SCN11-360V-P03-01.mp4";
            VideoFinalSequence = "SCN11-360V-P03-02.mp4";
        }

		// The DNA progress display follows the active camera rig: the CB one if its camera is in
		// the hierarchy, otherwise the VR one.
		if (CameraCB.activeInHierarchy)
		{
			DNAProgress = DNAProgressCB;
		}
		else
		{
			DNAProgress = DNAProgressVR;
		}

        VideoSphere.SetActive(true);

        MediaPlayerController = VideoSphere.GetComponent<MediaPlayerController>();
        MediaPlayer = VideoSphere.GetComponent<MediaPlayerCtrl>();

		MediaPlayerController.SetMono ();

		// Counters are reset so that a started scene begins with no finds.
		SceneProgress = 0;
		DNAFoundCount = 0;
		DNAFoundCountPart = 0;

		DebugText = DebugGO.transform.FindChild ("Text").GetComponent<Text> ();

		handlePause = GetComponent<PauseScene>();


		StartEntranceSequence ();

		AudioManager.PlaySoundTrack (new Soundtrack (soundTrackLoop, SoundTrackLoopVolume));

		Zendeto.DataCollector.ContextOverride = "ApartmentDoor";
		Zendeto.DataCollector.Active = true;
	}

	public void StartEntranceSequence ()
	{
		// Every phase resets StartTime, so the elapsed time in Update is measured from the start
		// of the current phase.
		StartTime = Time.time;

		TransitionManager.FadeFromBlack (0.5f);

		SceneProgress = 0;

		MediaPlayer.m_bLoop = false;
		// The intro does not loop, so the player reaches its end and calls
		// OnVideoCompleteEntranceSequence, which starts the search.
		MediaPlayer.OnEnd = OnVideoCompleteEntranceSequence;

		MediaPlayer.Load (VideoEntranceSequence);

		AudioManager.PlaySyncedAudio (MediaPlayer, PosA_Door, false);
		AudioManager.FadeIn (PosA, 0.5f);

		// The prompt plays two seconds after the intro starts and does not wait for the video.
		StartCoroutine (PlayPrompt ());
	}

	IEnumerator PlayPrompt ()
	{
		yield return new WaitForSeconds (2f);

		PosA_Prompt.Play();
	}

	/// <summary>
	/// Stops and disables the door audio, then clears OnEnd before the looping entrance video
	/// loads, so the loop's ends don't call back into this method.
	/// </summary>
	void OnVideoCompleteEntranceSequence ()
	{
		PosA_Door.Stop();
		PosA_Door.enabled = false;

		MediaPlayer.OnEnd = null;

		StartEntranceInteraction ();
	}

	public void StartEntranceInteraction ()
	{
		StartTime = Time.time;

		SceneProgress = 1;

		LocationEntrance.SetActive(true);

		MediaPlayer.m_bLoop = true;
		MediaPlayer.Load (VideoEntranceInteraction);

		// With TimeOut at 30, Update leaves the entrance search 30 seconds after it began unless
		// LocationComplete comes first.
		TimeOut = TimeOutPosA;

		Zendeto.DataCollector.ContextOverride = "ApartmentSearch1";
		Zendeto.DataCollector.Active = true;
    }

	/// <summary>
	/// Reveals the button that finishes the entrance search; CheckDNASearchProgress calls it once
	/// two finds are made at progress 1.
	/// </summary>
	public void StartEntranceInteractionFinal ()
	{
		LocationEntranceEndButton.SetActive(true);
    }

	/// <summary>
	/// Reached from LocationComplete at progress 1 or from the entrance timeout. Setting
	/// SceneProgress to 2 stops the timeout branch from firing again on the next frame.
	/// </summary>
	public void StartWindowSequence ()
	{
		Debug.Log ("start window sequence");

		SceneProgress = 2;

		StartTime = Time.time;

		// When the window intro ends, the player calls StartWindowInteraction directly.
		MediaPlayer.OnEnd = StartWindowInteraction;
		MediaPlayer.m_bLoop = false;
		MediaPlayer.Load (VideoWindow);

		// The video's own audio is muted during the window intro and restored to 1 in
		// StartWindowInteraction, or in StartFinalSequence when the intro is left early.
		MediaPlayer.AudioSource.volume = 0;
		MediaPlayerController.AudioSourceSync.volume = 0;

		// The per-position count is reset, so the window needs two new finds whatever was found at
		// the entrance.
		DNAFoundCountPart = 0;

		LocationEntrance.SetActive(false);
		LocationWindow.SetActive(true);

		// Crossfades from the PosA sources to the PosB sources, with 0.15 passed as the third
		// argument of the fade-in.
		AudioManager.FadeOut (PosA, 0.3f, 0);
		AudioManager.FadeIn (PosB, 0.3f, 0.15f);

		Zendeto.DataCollector.ContextOverride = "ApartmentSearch2";
		Zendeto.DataCollector.Active = true;
	}

	/// <summary>
	/// Starts the looping window search at progress 3 with a 30-second timeout. OnEnd is cleared so
	/// the loop does not call this method again.
	/// </summary>
	public void StartWindowInteraction ()
	{
		StartTime = Time.time;

        Debug.Log(" start window interaction");

		SceneProgress = 3;

        MediaPlayer.OnEnd = null;

		MediaPlayer.AudioSource.volume = 1;
		MediaPlayerController.AudioSourceSync.volume = 1;

		MediaPlayer.m_bLoop = true;
		MediaPlayer.Load (VideoWindowInteraction);

		TimeOut = TimeOutPosB;

        Zendeto.DataCollector.ContextOverride = "ApartmentSearch3";
        Zendeto.DataCollector.Active = true;
	}

	public void StartWindowInteractionFinal ()
	{
        Debug.Log("StartWindowInteractionFinal");

        LocationWindowEndButton.SetActive(true);
	}

	/// <summary>
	/// Reached from LocationComplete at progress 2 or 3, or from the window timeout. Progress 5 has
	/// no advancing branch in Update, so from here only the end of the video moves the scene on.
	/// </summary>
	public void StartFinalSequence ()
	{
		Debug.Log ("playing final sequence");

		SceneProgress = 5;

		StartTime = Time.time;

		LocationWindow.SetActive(false);

		LocationTable.SetActive(true);

		MediaPlayer.AudioSource.volume = 1;
		MediaPlayerController.AudioSourceSync.volume = 1;

		AudioManager.FadeOut (PosB, 0.3f, 0);
		AudioManager.FadeIn (PosC, 0.3f, 0.15f);

		MediaPlayer.OnEnd = OnVideoCompleteFinalSequence;

		MediaPlayer.m_bLoop = false;
		MediaPlayer.Load (VideoFinalSequence);

		// The ending soundtrack does not loop, starts after 12.7 seconds and is handed the media
		// player.
		AudioManager.PlaySoundTrack (new Soundtrack (soundTrackEnding, SoundTrackEndingVolume, FINAL_SOUNDTRACK_DELAY - 0.5f, false), MediaPlayer);
		AudioManager.FadeOut (PosC, 0.3f, FINAL_BULLET_TIME_START);

        StartCoroutine(StartFinalSequenceAudio());
		StartCoroutine (HidePhone ());

		Zendeto.DataCollector.ContextOverride = "ApartmentFinal";
		Zendeto.DataCollector.Active = true;
	}

	/// <summary>
	/// Waits half a second after the final video is loaded, then starts all nine PosC sources
	/// synced to the player.
	/// </summary>
	IEnumerator StartFinalSequenceAudio ()
	{	
		yield return new WaitForSeconds(0.5f);

        AudioManager.PlaySyncedAudio (MediaPlayer, PosC_Randall, true);
		AudioManager.PlaySyncedAudio (MediaPlayer, PosC_Rosemary, true);
		AudioManager.PlaySyncedAudio (MediaPlayer, PosC_Killer, true);
		AudioManager.PlaySyncedAudio (MediaPlayer, PosC_Gunshot, true);
		AudioManager.PlaySyncedAudio (MediaPlayer, PosC_Phone, true);
		AudioManager.PlaySyncedAudio (MediaPlayer, PosC_Bass, true);
		AudioManager.PlaySyncedAudio (MediaPlayer, PosC_Police, true);
		AudioManager.PlaySyncedAudio (MediaPlayer, PosC_Police2, true);
		AudioManager.PlaySyncedAudio (MediaPlayer, PosC_voidemail, true);
    }

	/// <summary>
	/// Hides the table location 9.5 seconds into the final sequence.
	/// </summary>
	IEnumerator HidePhone ()
	{
		yield return new WaitForSeconds (9.5f);

		LocationTable.SetActive(false);
	}

	/// <summary>
	/// Fades out the PosC audio and clears OnEnd. The scene ends only after the fade to black
	/// completes, through its callback.
	/// </summary>
	void OnVideoCompleteFinalSequence ()
	{
        AudioManager.FadeOut(PosC, 0.3f, 0f);
		MediaPlayer.OnEnd = null;

		TransitionManager.FadeToBlack (() => {
            EndScene();
		});
    }

	/// <summary>
	/// Only the entrance phase is checked here; window finds are checked each frame in Update.
	/// </summary>
	void CheckDNASearchProgress ()
	{
		Debug.Log ("Check DNA progress for " + SceneProgress + ":" + DNAFoundCountPart);

		if (SceneProgress == 1 && DNAFoundCountPart == 2)
		{
            StartEntranceInteractionFinal ();
        }
	}

	public void FoundDNA (GameObject target)
	{
        Debug.Log ("FoundDNA: " + SceneProgress);

		DNAFoundCount += 1;
		DNAFoundCountPart += 1;

		// Progress is the scene total out of five; for example, the third find gives 3 / 5f = 0.6.
		DNAProgress.GetComponent<DNAProgressManager>().ShowProgress (DNAFoundCount / 5f, target);

		CheckDNASearchProgress ();
	}

	/// <summary>
	/// Called when a location's end is reached. It does nothing at progress 0 or 5.
	/// </summary>
	public void LocationComplete ()
	{
        Debug.Log ("LocationComplete: " + SceneProgress);

		if (SceneProgress == 1) //enterface
		{
			StartWindowSequence ();
        }
		else if (SceneProgress == 3 || SceneProgress == 2)
        {
			StartFinalSequence ();
        }
	}

	public void EndScene()
	{
		OnSceneEnd.Invoke ();
	}

	void Update()
	{
		if (SceneProgress == 0) //duration of entranc sequence only
		{
			DebugText.text = "Position A Intro\n";
        }
		else if (SceneProgress == 1) //entrance interactiion
        {
			// Shows the seconds remaining; 12.5 seconds into a 30-second timeout shows 17.5.
			DebugText.text = "Position A Loop\n" + (TimeOut - (Time.time - StartTime));
			
			// Fires once, because StartWindowSequence changes SceneProgress to 2.
			if (Time.time - StartTime > TimeOut)
            {
				Timeout_Prompt.Play ();
				StartWindowSequence();

				CustomUnityAnalytics.LogSpecial ("ApartmentPos1Timeout");
			}
        }
		else if (SceneProgress == 2) //duration of window sequence only
		{
			DebugText.text = "Position B Intro\n";

			// During the window intro, the button can appear only after 31 seconds and two finds
			// at this position. The count is then reset so the button is not shown again every
			// frame.
			if (Time.time - StartTime > 31 && DNAFoundCountPart == 2)
			{
				StartWindowInteractionFinal ();
                DNAFoundCountPart = 0;
            }
		}
		else if (SceneProgress == 3) //window interaction
        {
			DebugText.text = "Position B Loop\n" + (TimeOut - (Time.time - StartTime));

			// In the window search, two finds reveal the button at once, with the same reset.
			if (DNAFoundCountPart == 2)
            {
				StartWindowInteractionFinal ();
                DNAFoundCountPart = 0;
            }

			// After 30 seconds the final sequence starts, whether or not the button was used.
			if (Time.time - StartTime > TimeOut)
            {
				CustomUnityAnalytics.LogSpecial ("ApartmentPos2Timeout");

				StartFinalSequence();
			}
        }
        else if (SceneProgress == 4)
        { //final sequence start silence duration 
        }
        else if (SceneProgress == 5)
        { //final sequence running
			DebugText.text = "Final\n";
		}
	}

	/// <summary>
	/// Pauses the video, the soundtrack, the continuing audio, all three position groups and
	/// whichever prompts are playing. OnResumeHandler reverses each of these.
	/// </summary>
	public void OnPauseHandler ()
	{
		MediaPlayer.Pause ();

		AudioManager.PauseSoundTrack ();
		AudioManager.PauseContinuingAudio ();


		AudioManager.PauseAudio (PosA);
		AudioManager.PauseAudio (PosB);
		AudioManager.PauseAudio (PosC);

		if (PosA_Prompt.isPlaying)
			PosA_Prompt.Pause ();

        if (Timeout_Prompt.isPlaying)
            Timeout_Prompt.Pause();
	}

	public void OnResumeHandler ()
	{
		MediaPlayer.Play ();

		AudioManager.ResumeSoundTrack ();
		AudioManager.ResumeContinuingAudio ();
		
		AudioManager.ResumeAudio (PosA);
		AudioManager.ResumeAudio (PosB);
		AudioManager.ResumeAudio (PosC);

        // Both prompts are unpaused without checking whether they were paused.
        PosA_Prompt.UnPause();

        Timeout_Prompt.UnPause();
    }

    /// <summary>
    /// Returns the PauseScene component fetched in StartScene.
    /// </summary>
    public PauseScene GetPauseHandler()
    {
        return handlePause;
    }
}
