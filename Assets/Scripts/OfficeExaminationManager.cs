/*
 * Runs the office exploration as stages held in SceneProgress: 0 at the window, 1 at the
 * bookshelf, 2 with the desk marker and ringtone, and 3 while fading out to end the scene. Each
 * stage has a timer made of StartTime and TimeOut, and Update moves to the next stage when that
 * timer runs out. Finding an item plays its narration and hides the other items.
 * CheckItemSoundProgress then waits for the narration to finish before showing the items again and
 * checking whether the stage's required items are found.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

//The exploration within the office
public class OfficeExaminationManager : MonoBehaviour, ISceneBehavior {

	/// <summary>
	/// Selects which narration FoundItem plays for the item that was picked.
	/// </summary>
	public enum Items{Photo, Newspaper, Camera, Books };

	[SerializeField]
	public SceneEvent OnSceneEnd;


	public GameObject DebugGO;

	public GameObject LocationWindow;
	public GameObject LocationBookshelf;

	public AudioSource[] WindowSounds;
	public AudioSource[] BookshelfSounds;

	public ItemOffice ItemNewspaper;
	public ItemOffice ItemPhoto;
	public ItemOffice ItemCamera;
	public ItemOffice ItemBooks;

	public AudioSource AudioNewspaper;
	public AudioSource AudioPhoto;
	public AudioSource AudioCamera;
	public AudioSource AudioBooks;
	public AudioSource AudioPrompt;
	public AudioSource AudioTimeout;

	public GameObject bookshelfLocationMarker;
	public GameObject deskLocationMarker;

	public AudioSource skypeCallRingtone;

	public GameObject VideoSphere;
	MediaPlayerController MediaPlayerController;
	MediaPlayerCtrl MediaPlayer;

	public AudioClip soundTrack;
	[Range(0F, 1F)]
	public float SoundTrackVolume = 1f;

	/// <summary>
	/// Stays true until any item is hit or found. The delayed prompt plays only while it is still
	/// true.
	/// </summary>
	bool NeedsPrompt = true;

	Text DebugText;

	float StartTime;
	float TimeOut;

	GameObject CurrentLocation;
	int SceneProgress;

	int itemsCount;
	int bookshelfItemsCount;
    PauseScene handlePause;
    public PauseScene GetPauseHandler(){ return handlePause; }
    public void StartScene()
	{
		SceneProgress = 0;
		TransitionManager.FadeFromBlack (0.2f);
		MediaPlayerController = VideoSphere.GetComponent<MediaPlayerController>();
		MediaPlayer = VideoSphere.GetComponent<MediaPlayerCtrl>();
		MediaPlayerController.SetMono();

		StartWindowInteraction();

        handlePause = GetComponent<PauseScene>();


        Zendeto.DataCollector.ContextOverride = "OfficePos1";
        Zendeto.DataCollector.Active = true;
    }

    public void StartWindowInteraction()
	{
		SceneProgress = 0;

		StartTime = Time.time;
		// Gives the player 30 s at the window before Update moves on to the bookshelf. The prompt
		// and item narration extend this time.
		TimeOut = 30f;

		if (CurrentLocation != null)
			CurrentLocation.SetActive (false);

		CurrentLocation = LocationWindow;
		CurrentLocation.SetActive (true);

		bookshelfLocationMarker.SetActive (false);

		AudioManager.FadeIn (WindowSounds, 2f, 1f);

		StartCoroutine(PlayPrompt ());
	}

	IEnumerator PlayPrompt()
	{
		// After 4 s, the hint plays only if no item has been engaged and the game is not paused.
		// Items are hidden for the 8 s of the prompt, and TimeOut grows by the same 8 s so the
		// hint does not use up look time.
		yield return new WaitForSeconds (4f);

		if(NeedsPrompt && !MasterController.IsPaused)
		{
			DisableItems ();

			AudioPrompt.Play ();
			TimeOut += 8f;

			yield return new WaitForSeconds (8f);

			ReEnableItems ();
		}
	}

	public void StartBookshelfInteraction()
	{
		Zendeto.DataCollector.ContextOverride = "OfficePos2";
        Zendeto.DataCollector.Active = true;

        SceneProgress = 1;

		StartTime = Time.time;
		TimeOut = 30f;

		// Crossfades the ambient sound over 0.2 s, fading the window sounds out and the bookshelf
		// sounds in.
		AudioManager.FadeOut (WindowSounds, 0.2f, 0f);
		AudioManager.FadeIn (BookshelfSounds, 0.2f, 0.1f);

		if (CurrentLocation != null)
			CurrentLocation.SetActive (false);

		CurrentLocation = LocationBookshelf;
		CurrentLocation.SetActive (true);

		if(deskLocationMarker != null)
			deskLocationMarker.SetActive (false);
	}

	void ShowDeskLocationMarker()
	{
		SceneProgress = 2;

		StartTime = Time.time;
		// Allows only 10 s at the desk marker before Update calls StartDeskInteraction by itself.
		TimeOut = 10f;

		DisableItems ();

		deskLocationMarker.SetActive (true);

		PlaySkypeCall();
	}

	public void StartDeskInteraction()
	{
		Zendeto.DataCollector.ContextOverride = "OfficePos3";
        Zendeto.DataCollector.Active = true;
        SceneProgress = 3;

        StopSkypeCall();
		AudioManager.FadeOut (BookshelfSounds, 0.28f, 0f);

        // EndScene runs only from the fade callback, once the screen is fully black.
        TransitionManager.FadeToBlack (() => { EndScene(); }, 0.3f);
    }

    public void EndScene()
	{
		OnSceneEnd.Invoke();
	}

	public void HitItem()
	{
		NeedsPrompt = false;
	}

	public void FoundItem(ItemOffice Item)
	{
		NeedsPrompt = false;

		Item.Holder.SetActive (false);

		// Marking the item as found keeps ReEnableItems from showing it again. DisableItems then
		// hides the rest until the narration ends.
		Item.isFound = true;

		if (Item.Item == Items.Books) 
		{
			AudioBooks.Play ();
			StartCoroutine (CheckItemSoundProgress (AudioBooks));
		}
		else if (Item.Item == Items.Camera) 
		{
			AudioCamera.Play ();
			StartCoroutine (CheckItemSoundProgress (AudioCamera));
		}
		else if (Item.Item == Items.Photo) 
		{
			AudioPhoto.Play ();
			StartCoroutine (CheckItemSoundProgress (AudioPhoto));
		}
		else if (Item.Item == Items.Newspaper) 
		{
			AudioNewspaper.Play ();
			StartCoroutine(CheckItemSoundProgress(AudioNewspaper));
		}

		DisableItems ();
	}

	public IEnumerator CheckItemSoundProgress(AudioSource sound)
	{
		// Adds each frame's deltaTime to TimeOut while the narration plays or the game is paused.
		// Time.time grows by the same amount, so the time left on the stage stays fixed. For
		// example, a 12 s narration stretches a 30 s stage to 42 s.
		while ( sound.isPlaying || MasterController.IsPaused) 
		{
			TimeOut += Time.deltaTime;
			yield return null;
		}

		ReEnableItems ();

		// At the window, finding the newspaper alone shows the bookshelf marker. At the bookshelf,
		// both the camera and the books must be found before the desk marker appears.
		if (SceneProgress == 0) 
		{
			if (ItemNewspaper.isFound)
				bookshelfLocationMarker.SetActive (true);

		} 
		else if (SceneProgress == 1) 
		{
			if (ItemCamera.isFound && ItemBooks.isFound) 
				ShowDeskLocationMarker ();
		}
	}

	void DisableItems()
	{
		ItemNewspaper.Holder.SetActive (false);
		ItemCamera.Holder.SetActive (false);
		ItemBooks.Holder.SetActive (false);
	}

	/// <summary>
	/// Shows only items not yet found, so found items stay hidden.
	/// </summary>
	void ReEnableItems()
	{
		if(!ItemNewspaper.isFound)
		ItemNewspaper.Holder.SetActive (true);

		if(!ItemCamera.isFound)
			ItemCamera.Holder.SetActive (true);

		if(!ItemBooks.isFound)
			ItemBooks.Holder.SetActive (true);
	}

	void PlaySkypeCall()
	{
		skypeCallRingtone.Play ();
		// The ringtone takes over from the soundtrack, which fades out over 3 s.
		AudioManager.FadeOutSoundTrack (3f);
	}

	void StopSkypeCall()
	{
		skypeCallRingtone.Stop ();
	}

	/// <summary>
	/// Stages advance here only when their timer runs out: window to bookshelf (also playing the
	/// timeout cue), bookshelf to desk marker, and desk marker to the fade-out. Stage 3 has no
	/// timer.
	/// </summary>
	void Update()
	{
		if (SceneProgress == 0) 
		{
			if(Time.time - StartTime > TimeOut)
			{
				StartBookshelfInteraction ();

				AudioTimeout.Play ();
			}
		}
		else if (SceneProgress == 1) 
		{
			if(Time.time - StartTime > TimeOut)
			{
				ShowDeskLocationMarker();
			}
		}
		else if (SceneProgress == 2) 
		{
			if(Time.time - StartTime > TimeOut)
			{
				StartDeskInteraction();
			}
		}
	}
    public  void OnPauseHandler()
    {
        AudioManager.PauseSoundTrack();
        AudioManager.PauseAudio(WindowSounds);
        AudioManager.PauseAudio(BookshelfSounds);
        // Only sources that are currently playing get paused.
        if (AudioBooks.isPlaying)
            AudioBooks.Pause();
        if (AudioCamera.isPlaying)
            AudioCamera.Pause();
        if (AudioPhoto.isPlaying)
            AudioPhoto.Pause();
        if (AudioNewspaper.isPlaying)
            AudioNewspaper.Pause();
        if (AudioPrompt.isPlaying)
            AudioPrompt.Pause();
        if (AudioTimeout.isPlaying)
            AudioTimeout.Pause();


        if (skypeCallRingtone.isPlaying)
            skypeCallRingtone.Pause();
    }
    public void OnResumeHandler()
    {
        AudioManager.ResumeSoundTrack();
        AudioManager.ResumeAudio(WindowSounds);
        AudioManager.ResumeAudio(BookshelfSounds);
        AudioBooks.UnPause();
        AudioCamera.UnPause();
        AudioPhoto.UnPause();
        AudioNewspaper.UnPause();
        AudioPrompt.UnPause();
        AudioTimeout.UnPause();

        skypeCallRingtone.UnPause();
    }
}
