/*
 * Plays the opening 360° stereo video with its synced sound effects, a delayed voice-over and the
 * first soundtrack. The scene ends with a fade to black that starts once the video position
 * reaches FADEOUT_DELAY. If MasterController.SkipOpening is set, StartScene ends the scene at once
 * and clears the flag, so only one start is skipped.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class OpeningSequenceManager : MonoBehaviour, ISceneBehavior {

    public GameObject DebugGO;
    Text DebugText;
    float StartTime;

    [SerializeField]
    public SceneEvent OnSceneEnd;

    [SerializeField]
    public SceneEvent OnIntroSoundTrackComplete;

    public GameObject VideoSphere;
    MediaPlayerController MediaPlayerController;
    MediaPlayerCtrl MediaPlayer;

    public AudioSource voiceOver;
    public AudioSource blindSFX;

    public AudioClip soundTrack;
    public AudioClip soundTrackOffice;
    [Range(0F, 1F)]
    public float SoundTrackVolume = 1f;
    [Range(0F, 1F)]
    public float SoundTrackVolumeOffice = 1f;

    /// <summary>
    /// Times in seconds. The voice-over starts 30 s after PlayVoiceOver begins, the soundtrack is
    /// handed a 13.1 s delay, and the fade begins at 51.75 s of video.
    /// </summary>
    float VOICEOVER_DELAY = 30f;
    float SOUNDTRACK_DELAY = 13.1f;
    float FADEOUT_DELAY = 51.75f;

    PauseScene handlePause;
    public PauseScene GetPauseHandler(){ return handlePause; }
    public void StartScene()
	{
        StartTime = Time.time;

		TransitionManager.FadeFromBlack (0.5f);

		DebugText = DebugGO.transform.FindChild ("Text").GetComponent<Text> ();

		MediaPlayerController = VideoSphere.GetComponent<MediaPlayerController>();
		MediaPlayer = VideoSphere.GetComponent<MediaPlayerCtrl>();
		MediaPlayerController.SetStereo ();
		
		VideoSphere.SetActive (true);

        handlePause = GetComponent<PauseScene>();

		if (MasterController.SkipOpening) {
			// EndScene stops the video and raises OnSceneEnd straight away, before the flag is
			// cleared.
			EndScene ();

			MasterController.SkipOpening = false;
		} else {

			StartCoroutine (PlayOpeningCredits ());

            Zendeto.DataCollector.ContextOverride = "Opening";
            Zendeto.DataCollector.Active = true;
        }
	}

	public IEnumerator PlayOpeningCredits()
	{
		yield return new WaitForSeconds (0.5f);

        // Low-end devices load the -L variant of the same video.
        if (MainController.DeviceIsLow) {
            MediaPlayer.Load ("SCN01-360V-P01-00-L.mp4");
        } else {
            MediaPlayer.Load ("SCN01-360V-P01-00.mp4");
        }



        AudioManager.PlaySyncedAudioContinue (MediaPlayer, blindSFX);

		StartCoroutine (PlayVoiceOver ());

		// The fade waits on the video's seek position rather than on wall time, so a paused video
		// also holds back the fade.
		TransitionManager.FadeToBlack (1f, () => { EndScene(); }, MediaPlayer, FADEOUT_DELAY);

        
        AudioManager.PlaySoundTrack(new Soundtrack(soundTrack, SoundTrackVolume, SOUNDTRACK_DELAY, false, 0f));
		  AudioManager.QueueSoundTrack (soundTrackOffice, SoundTrackVolumeOffice, true);
	}

	IEnumerator PlayVoiceOver()
	{
		yield return new WaitForSeconds (VOICEOVER_DELAY);
		voiceOver.Play ();
	}

	IEnumerator PlayLoadingAnimation()
	{
		yield return null;
	}

	public void EndScene()
	{
		MediaPlayer.Stop ();
		VideoSphere.SetActive (false);

		OnSceneEnd.Invoke ();
	}
    public  void OnPauseHandler()
    {
        MediaPlayer.Pause();
        AudioManager.PauseSoundTrack();
      // The voice-over is paused only if it is playing.
      if(voiceOver.isPlaying)
        voiceOver.Pause();
    }
    public void OnResumeHandler()
    {
        MediaPlayer.Play();
        AudioManager.ResumeSoundTrack();
        voiceOver.UnPause();
    }
}
