/*
 * Groups the scene's audio sources into rooftop ambience, building ambience, spoken prompts,
 * per-window tracks and two music beds, and lets the scene manager switch between them with single
 * calls. A private ZoomLevels value records which ambient set is playing, so asking for the same
 * set again does not restart it. Music fades run as coroutines on unscaled frame time, and window
 * tracks are handed to AudioManager to follow a video player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObservationSoundManager : MonoBehaviour {
	public AudioSource RooftopBirds;
	public AudioSource RooftopTraffic;
	public AudioSource RooftopAircon;
	public AudioSource RooftopConstruction;
	public AudioSource RooftopTrafficHorn;
	public AudioSource RooftopVoiceOver;

	public AudioSource BuildingBirds;
	public AudioSource BuildingTraffic;
	public AudioSource BuildingAircon;

	public AudioSource Prompt1;
	public AudioSource Prompt2;

	public AudioSource Window1;
	public AudioSource Window2;
	public AudioSource Window3;
	public AudioSource Window4;
	public AudioSource Window4V;
	public AudioSource Window4I;

	public AudioSource BackgroundMusic;
	public AudioSource BackgroundMusicWindow4;
	private float BackgroundMusicLevel;
	private float BackgroundMusicWindow4Level;
	private float AUDIOSYNC_THRESHHOLD = 150f;

	private enum ZoomLevels{None,Rooftop,Building,Window};
	/// <summary>
	/// Starts as None, and StopAllSounds resets it to None so the next ambient request replays from
	/// the start.
	/// </summary>
	private ZoomLevels ZoomLevel;

	/// <summary>
	/// Keeps the volumes set in the inspector as the levels that fades return to.
	/// </summary>
	void Start(){
		BackgroundMusicLevel = BackgroundMusic.volume;
		BackgroundMusicWindow4Level = BackgroundMusicWindow4.volume;
	}

	/// <summary>
	/// Only sources that are playing get paused; window tracks are not touched here.
	/// </summary>
	public void PauseAllSounds(){
		if (BackgroundMusic.isPlaying) BackgroundMusic.Pause ();
		if (BackgroundMusicWindow4.isPlaying) BackgroundMusicWindow4.Pause ();

		if (RooftopBirds.isPlaying) RooftopBirds.Pause ();
		if (RooftopTraffic.isPlaying) RooftopTraffic.Pause ();
		if (RooftopAircon.isPlaying) RooftopAircon.Pause ();
		if (RooftopConstruction.isPlaying) RooftopConstruction.Pause ();
		if (RooftopTrafficHorn.isPlaying) RooftopTrafficHorn.Pause ();
		if (RooftopVoiceOver.isPlaying) RooftopVoiceOver.Pause ();

		if (BuildingBirds.isPlaying) BuildingBirds.Pause ();
		if (BuildingTraffic.isPlaying) BuildingTraffic.Pause ();
		if (BuildingAircon.isPlaying) BuildingAircon.Pause ();

		if (Prompt1.isPlaying) Prompt1.Pause ();
		if (Prompt2.isPlaying) Prompt2.Pause ();

		AudioManager.PauseSoundTrack ();
	}

	public void ResumeAllSounds(){
		BackgroundMusic.UnPause ();
		BackgroundMusicWindow4.UnPause ();

		RooftopBirds.UnPause ();
		RooftopTraffic.UnPause ();
		RooftopAircon.UnPause ();
		RooftopConstruction.UnPause ();
		RooftopTrafficHorn.UnPause ();
		RooftopVoiceOver.UnPause ();

		BuildingBirds.UnPause ();
		BuildingTraffic.UnPause ();
		BuildingAircon.UnPause ();

		Prompt1.UnPause ();
		Prompt2.UnPause ();

		AudioManager.ResumeSoundTrack ();
	}

	public void PlayBackgroundMusic(){
		BackgroundMusic.Play ();
	}

	public void FadeOutBackgroundMusic(){
		StartCoroutine(FadeOutSound(BackgroundMusic,1.0f));
	}

	/// <summary>
	/// Does nothing at full level. Otherwise the fade restarts from zero volume, not from the
	/// current value.
	/// </summary>
	public void FadeInBackgroundMusic(){
		if (BackgroundMusic.volume < BackgroundMusicLevel) {
			StartCoroutine (FadeInSound (BackgroundMusic, 1.0f, BackgroundMusicLevel));
		}
	}

	public void PlayBackgroundMusicWindow4(){
		BackgroundMusicWindow4.Play ();
	}

	/// <summary>
	/// t falls from 1 to 0 by frame time over duration. With a 1-second duration at 60 frames per
	/// second, that takes about 60 frames; the volume is then set to exactly 0.
	/// </summary>
	IEnumerator FadeOutSound(AudioSource source, float duration){
		float startVol = source.volume;
		float t = 1f;
		while(t > 0f){
			t = Mathf.Clamp01(t - unscaledClampedDT()/duration);
			source.volume = t*startVol;
			yield return new WaitForEndOfFrame();
		}
		source.volume = 0f;
		yield break;
	}

	/// <summary>
	/// Scales targetVol by t as it rises to 1, then sets it exactly, so rounding leaves no gap.
	/// </summary>
	IEnumerator FadeInSound(AudioSource source, float duration, float targetVol){
		float t = 0f;
		while(t < 1f){
			t = Mathf.Clamp01(t + unscaledClampedDT()/duration);
			source.volume = t*targetVol;
			yield return new WaitForEndOfFrame();
		}
		source.volume = targetVol;
		yield break;
	}

	/// <summary>
	/// Prompts, voice-over, window tracks and music are not stopped here.
	/// </summary>
	public void StopAllSounds(){
		RooftopBirds.Stop();
		RooftopTraffic.Stop();
		RooftopAircon.Stop();
		RooftopConstruction.Stop();
		RooftopTrafficHorn.Stop();
		BuildingBirds.Stop();
		BuildingTraffic.Stop();
		BuildingAircon.Stop();
		ZoomLevel = ZoomLevels.None;
	}

	public void PlayVO(){
		RooftopVoiceOver.Play ();
	}

	public void StopVO(){
		if(RooftopVoiceOver.isPlaying){
			RooftopVoiceOver.Stop();
		}
	}

	public void PlayPrompt1(){
		Prompt1.Play ();
	}

	public void StopPrompt1(){
		if(Prompt1.isPlaying){
			Prompt1.Stop();
		}
	}

	public void PlayPrompt2(){
		Prompt2.Play ();
	}

	public void PlayRooftopAmbientSounds(){
		if(ZoomLevel != ZoomLevels.Rooftop){
			RooftopBirds.Play();
			RooftopTraffic.Play();
			RooftopAircon.Play();
			RooftopConstruction.Play();
			RooftopTrafficHorn.Play();

			BuildingBirds.Stop();
			BuildingTraffic.Stop();
			BuildingAircon.Stop();
			ZoomLevel = ZoomLevels.Rooftop;
		}
	}

	public void PlayBuildingAmbientSounds(){
		if(ZoomLevel != ZoomLevels.Building){
			RooftopBirds.Stop();
			RooftopTraffic.Stop();
			RooftopAircon.Stop();
			RooftopConstruction.Stop();
			RooftopTrafficHorn.Stop();

			BuildingBirds.Play();
			BuildingTraffic.Play();
			BuildingAircon.Play();
			ZoomLevel = ZoomLevels.Building;
		}
	}

	/// <summary>
	/// Stops both ambient sets without starting any, so the window level is silent apart from
	/// window tracks.
	/// </summary>
	public void PlayWindowAmbientSounds(){
		if(ZoomLevel != ZoomLevels.Window){
			RooftopBirds.Stop();
			RooftopTraffic.Stop();
			RooftopAircon.Stop();
			RooftopConstruction.Stop();
			RooftopTrafficHorn.Stop();
			BuildingBirds.Stop();
			BuildingTraffic.Stop();
			BuildingAircon.Stop();
			ZoomLevel = ZoomLevels.Window;
		}
	}

	/// <summary>
	/// Window4 is left playing, so zooming out does not cut the fourth window's audio.
	/// </summary>
	public void StopWindow(){
		StopWindow1();
		StopWindow2();
		StopWindow3();
	}

	public void PlayWindow1(MediaPlayerCtrl Video){
		AudioManager.PlaySyncedAudio (Video, Window1,false);
	}

	public void StopWindow1(){
		Window1.Stop();
	}

	public void PlayWindow2(MediaPlayerCtrl Video){
		AudioManager.PlaySyncedAudio (Video, Window2,false);
	}

	public void StopWindow2(){
		Window2.Stop();
	}

	public void PlayWindow3(MediaPlayerCtrl Video){
		AudioManager.PlaySyncedAudio (Video, Window3,false);
	}

	public void StopWindow3(){
		Window3.Stop();
	}

	/// <summary>
	/// Three sources are synced to the one fourth-window video player.
	/// </summary>
	public void PlayWindow4(MediaPlayerCtrl Video){
		AudioManager.PlaySyncedAudio (Video, new AudioSource[]{Window4,Window4V,Window4I},false);
	}

	/// <summary>
	/// Unscaled time keeps fades running when the time scale is zero. The lower bound makes every
	/// frame progress; the 0.3-second cap keeps one long frame from skipping most of a fade.
	/// </summary>
	private float unscaledClampedDT(){
		return Mathf.Clamp(Time.unscaledDeltaTime,0.00001f,0.3f);
	}
}
