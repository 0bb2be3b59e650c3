/*
 * Plays the closing 360° stereo video. If the static playAudio flag is set, each OutroAudio source
 * is also faded in and synced to the video. When the video ends, OnVideoComplete fades the
 * soundtrack and the screen to black, and then raises OnSceneEnd.
 */
using UnityEngine;

public class OutroManager : MonoBehaviour, ISceneBehavior {

	public GameObject audioManager;

	[SerializeField]
	public SceneEvent OnSceneEnd;

	public GameObject VideoSphere;
	MediaPlayerController MediaPlayerController;
	MediaPlayerCtrl MediaPlayer;
	public AudioSource[] OutroAudio;
    PauseScene handlePause;
    /// <summary>
    /// Static, so every instance shares it. It must already be true when StartScene runs for the
    /// outro audio to play.
    /// </summary>
    public static bool playAudio = false;
    public PauseScene GetPauseHandler(){ return handlePause; }
    public void StartScene()
	{
        handlePause = GetComponent<PauseScene>();

        MediaPlayerController = VideoSphere.GetComponent<MediaPlayerController>();
		MediaPlayer = VideoSphere.GetComponent<MediaPlayerCtrl>();

		MediaPlayerController.SetStereo ();

		MediaPlayer.OnEnd = OnVideoComplete;

        if (MainController.DeviceIsLow) {
            MediaPlayer.Load ("SCN12-360V-P01-00-L.mp4");
        } else {
            MediaPlayer.Load ("SCN12-360V-P01-00.mp4");
        }

        if (playAudio) {
			for (int i = 0; i < OutroAudio.Length; i++) {
                    AudioManager.FadeIn(OutroAudio[i], 3f, 0f);
                    AudioManager.PlaySyncedAudio(MediaPlayer, OutroAudio[i], false);
			}
		}

		// A zero delay, so the fade from black starts at once.
		TransitionManager.FadeFromBlack(0f);

        Zendeto.DataCollector.ContextOverride = "Ending";
        Zendeto.DataCollector.Active = true;
    }

    void OnVideoComplete()
	{
		// Unhooked first, so a repeated end event cannot start a second fade or a second
		// OnSceneEnd.
		MediaPlayer.OnEnd = null;

		TransitionManager.FadeToBlack (()=>{ EndScene(); }, 1f);
		AudioManager.FadeOutSoundTrack (1f, 0f);
	}

	public void EndScene()
	{
		OnSceneEnd.Invoke ();
	}
    public  void OnPauseHandler()
    {
        MediaPlayer.Pause();
        AudioManager.PauseSoundTrack();
        AudioManager.PauseContinuingAudio();
    }
    public void OnResumeHandler()
    {
        MediaPlayer.Play();
        AudioManager.ResumeSoundTrack();
        AudioManager.ResumeContinuingAudio();
    }

}
