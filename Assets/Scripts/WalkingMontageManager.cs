/*
 * Plays the first walking montage: a 360° stereo video (the low-end variant on weaker devices),
 * the soundtrack with no delay, and the voice-over, all started together. When the video reports
 * its end, the soundtrack fades out and the screen fades to black before OnSceneEnd is raised.
 * Pausing and resuming stop and restart the video, voice-over and soundtrack together.
 */
using UnityEngine;

public class WalkingMontageManager : MonoBehaviour, ISceneBehavior {
	[SerializeField]
	public SceneEvent OnSceneEnd;

	public AudioClip soundTrack;
	[Range(0F, 1F)]
	public float SoundTrackVolume = 1f;

	public AudioSource VO;

	public GameObject VideoSphere;
	MediaPlayerController MediaPlayerController;
	MediaPlayerCtrl MediaPlayer;

    PauseScene handlePause;
    public PauseScene GetPauseHandler(){ return handlePause; }
    public void StartScene()
	{
		TransitionManager.FadeFromBlack (0.5f);

		MediaPlayerController = VideoSphere.GetComponent<MediaPlayerController>();
		MediaPlayer = VideoSphere.GetComponent<MediaPlayerCtrl>();

		MediaPlayer.OnEnd = OnVideoComplete;

		MediaPlayerController.SetStereo ();

        handlePause = GetComponent<PauseScene>();

        if (MainController.DeviceIsLow) {
            MediaPlayer.Load ("SCN03-360V-P01-00-L.mp4");
        } else {
            MediaPlayer.Load ("SCN03-360V-P01-00.mp4");
        }

        AudioManager.PlaySoundTrack(new Soundtrack(soundTrack,SoundTrackVolume,0f,false,0f));

		VO.Play ();


		Zendeto.DataCollector.ContextOverride = "Montage1";
        Zendeto.DataCollector.Active = true;
    }

    void OnVideoComplete()
	{
		// Cleared first, so the end callback triggers the fade only once.
		MediaPlayer.OnEnd = null;

		AudioManager.FadeOutSoundTrack (1f, 0f);

		TransitionManager.FadeToBlack (()=>{ EndScene(); }, 1f);
	}

	public void EndScene()
	{
		OnSceneEnd.Invoke ();
	}
    public  void OnPauseHandler()
    {
        MediaPlayer.Pause();
        // The voice-over is paused only if it is playing.
        if (VO.isPlaying)
            VO.Pause();
        AudioManager.PauseSoundTrack();
    }
    public void OnResumeHandler()
    {
        MediaPlayer.Play();
        VO.UnPause();
        AudioManager.ResumeSoundTrack();
    }
}
