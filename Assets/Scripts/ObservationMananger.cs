/*
 * Runs a rooftop observation scene in which the viewer moves between three zoom levels (rooftop,
 * building, single window) with binoculars, and each level swaps which spheres, window videos and
 * gaze hit areas are active. StartScene picks the camera rig and caches the players; the public
 * zoom and look handlers then move the scene between levels, with the current level in
 * CurrentZoomLevel. Playing windows raises a counter that reveals a fourth window. When that
 * window's video ends, the scene fades to black and ends. Two timers push things along: binoculars
 * appear after 20 seconds, and the fourth window starts by itself after 90.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ObservationMananger : MonoBehaviour, ISceneBehavior {
	[SerializeField]
	public SceneEvent OnSceneEnd;

	public GameObject VideoSphere;
	private MediaPlayerCtrl MediaPlayer1;
	private MediaPlayerCtrl MediaPlayer2;
	private MediaPlayerCtrl MediaPlayer3;
	private MediaPlayerCtrl MediaPlayer4;
	public delegate void AfterZoom();
	public AfterZoom afterZoom;

	public ObservationSoundManager ObservationSoundManager;

	public GameObject CameraCB;
	public GameObject CameraVR;

	public GameObject CameraCBHead;
	public GameObject CameraCBHeadR;
	public GameObject CameraCBHeadL;

	public GameObject CameraVRHead;
	public GameObject CameraVRHeadL;
	public GameObject CameraVRHeadR;

	public GameObject binocularsCB;
	public GameObject binocularsVR;

	public GameObject correctWindow;

	public GameObject BackgroundHitArea;
	public GameObject Window1ExitHitArea;
	public GameObject Window2ExitHitArea;
	public GameObject Window3ExitHitArea;
	public GameObject Window4ExitHitArea;

	public GameObject buildingHitArea;
	public GameObject Windows;

	public GameObject RooftopSphere;
	public GameObject BuildingSphere;
	public GameObject WindowView1;
	public GameObject WindowView2;
	public GameObject WindowView3;
	public GameObject WindowView4;

	private GameObject CameraGO;
	private GameObject CameraHead;
	private GameObject CameraHeadL;
	private GameObject CameraHeadR;
	public GameObject Window1;
	public GameObject Window2;
	public GameObject Window3;
	public GameObject Window4;

	private GameObject Binoculars;
	public GameObject BinocularsItem;
	private BinocularsManager BinocularsManager;
	public AnimationCurve BinocularLimitEase;

	public enum ZoomLevel {Rooftop,Building,Window}; 
	/// <summary>
	/// Field of view read from the active head camera in StartScene; ZoomToRooftop and EndScene
	/// restore it.
	/// </summary>
	private float OriginalFOV;

	/// <summary>
	/// Narrower angles magnify the view: 55 at building zoom and 40 at window zoom, against the
	/// camera's own starting value.
	/// </summary>
	private float BuildingZoomFOV = 55f;
	private float WindowZoomFOV = 40f;

	/// <summary>
	/// Raised on every window entry, revisits included, and never lowered except by the timeout,
	/// which sets it to 4.
	/// </summary>
	private int NumberOfwindowsChecked;
	private ZoomLevel CurrentZoomLevel;
	[HideInInspector]public bool ShowingPause;
	/// <summary>
	/// Set once the fourth window's video has been loaded; from then on zooms leave videos, music
	/// and tracking context alone, and Update's timeout stops checking.
	/// </summary>
	public bool CorrectWindowPlaying;

	private float ZoomRatio = 0.4f;
	private Vector3 VidScaleOrig;
	private Vector3 VidPosOrig;

	private float BuildingFirstAngle = 12f;
	private float BuildingMaxAngle = 16f;
	private float WindowFirstAngle = 9f;
	private float WindowMaxAngle = 11f;

	/// <summary>
	/// Seconds before ShowBinoculars is called for the viewer.
	/// </summary>
	private float InitialInteractionTimeout = 20f;
	private bool hasCompletedInitialInteraction = false;
	/// <summary>
	/// Measured from StartTime, not from the last interaction.
	/// </summary>
	private float NoInteractionTimeout = 90f;
	private float StartTime;

	public ZoomLevel GetZoomLevel(){
		return CurrentZoomLevel;
	}

	public void SetZoomLevel(ZoomLevel zoom){
		CurrentZoomLevel = zoom;
	}

	/// <summary>
	/// Assigned in StartScene, so GetPauseHandler returns null until then.
	/// </summary>
	private PauseScene handlePause;
	public PauseScene GetPauseHandler(){
		return handlePause;
	}

	public void StartScene(){
		StartTime = Time.time;

		// The players are read while the views are still active, before the lines below disable
		// them.
		MediaPlayer1 = WindowView1.GetComponent<MediaPlayerCtrl>();
		MediaPlayer2 = WindowView2.GetComponent<MediaPlayerCtrl>();
		MediaPlayer3 = WindowView3.GetComponent<MediaPlayerCtrl>();
		MediaPlayer4 = WindowView4.GetComponent<MediaPlayerCtrl>();

		// Videos 1 to 3 return the viewer to building zoom when they end; video 4 ends the whole
		// scene.
		MediaPlayer1.OnEnd += WindowVideoComplete;
		MediaPlayer2.OnEnd += WindowVideoComplete;
		MediaPlayer3.OnEnd += WindowVideoComplete;
		MediaPlayer4.OnEnd += CorrectWindowVideoCompelte;

		CorrectWindowPlaying = false;

		TransitionManager.FadeFromBlack(0.5f);

		CurrentZoomLevel = ZoomLevel.Rooftop;
		buildingHitArea.SetActive(false);

		RooftopSphere.SetActive(true);
		BuildingSphere.SetActive(false);
		Windows.SetActive(false);
		WindowView1.SetActive(false);
		WindowView2.SetActive(false);
		WindowView3.SetActive(false);
		WindowView4.SetActive(false);

		BackgroundHitArea.SetActive(false);
		Window1ExitHitArea.SetActive(false);
		Window2ExitHitArea.SetActive(false);
		Window3ExitHitArea.SetActive(false);
		Window4ExitHitArea.SetActive(false);

		// The cardboard rig is used if it is active in the hierarchy, otherwise the VR rig; SetFOV
		// repeats this check.
		if (CameraCB.activeInHierarchy) {
			Binoculars = binocularsCB;
			CameraGO = CameraCB;
			CameraHead = CameraCBHead;
			CameraHeadL = CameraCBHeadL;
			CameraHeadR = CameraCBHeadR;
			OriginalFOV = CameraHead.GetComponent<Camera>().fieldOfView;
		} else {
			Binoculars = binocularsVR;
			CameraGO = CameraVR;
			CameraHead = CameraVRHead;
			CameraHeadL = CameraVRHeadL;
			CameraHeadR = CameraVRHeadR;
			OriginalFOV = CameraHead.GetComponent<Camera>().fieldOfView;
		}

		BinocularsManager = Binoculars.GetComponent<BinocularsManager>();

		ObservationSoundManager.PlayRooftopAmbientSounds();
		ObservationSoundManager.PlayVO();
		ObservationSoundManager.PlayBackgroundMusic();
		handlePause = GetComponent<PauseScene>();

		AudioManager.StopSoundTrack();

		// Starts the 20-second wait after which binoculars are shown even without input.
		StartCoroutine(CheckInitialInteractionTimout());
		Zendeto.DataCollector.ContextOverride = "RooftopIntro";
		Zendeto.DataCollector.Active = true;
	}

	/// <summary>
	/// Sounds stop and the FOV and views are reset before OnSceneEnd fires, so listeners see the
	/// scene already torn down.
	/// </summary>
	public void EndScene(){
		ObservationSoundManager.StopAllSounds();
		SetFOV(OriginalFOV);
		BinocularsManager.DisableBinoculars();
		WindowView1.SetActive(false);
		WindowView2.SetActive(false);
		WindowView3.SetActive(false);
		WindowView4.SetActive(false);

		OnSceneEnd.Invoke();
	}

	/// <summary>
	/// Marks the first interaction so the initial timeout does nothing, and enables the building
	/// hit area to allow the first zoom.
	/// </summary>
	public void ShowBinoculars(){

		hasCompletedInitialInteraction = true;

		buildingHitArea.SetActive(true);
		BinocularsManager.ShowBinocularsZoom0();
		BinocularsItem.SetActive(false);
		ObservationSoundManager.PlayBuildingAmbientSounds();
		ObservationSoundManager.PlayPrompt1();
	}

	/// <summary>
	/// At window zoom, looking away from a side window acts like its video ending. With the fourth
	/// window playing, the view goes to the rooftop instead; WindowView4 stays active, so its video
	/// keeps running and its end still closes the scene.
	/// </summary>
	public void OnBackgroundLook(){
		if(CurrentZoomLevel == ZoomLevel.Window){
			if(!CorrectWindowPlaying){
				WindowVideoComplete();
			}else{
				ZoomToRooftopWithCorrectVideo();
			}
		}else{
			ZoomToRooftop();
		}
	}

	/// <summary>
	/// The check on the current level means repeated gaze triggers do nothing. This method does not
	/// touch WindowView4.
	/// </summary>
	public void ZoomToRooftop(){
		if(CurrentZoomLevel != ZoomLevel.Rooftop){
			// The second prompt is pending after the first window visit and plays on the next zoom
			// out, unless the pause menu is showing.
			if(NeedsPrompt2 && !ShowingPause){
				PlayPrompt2();
			}
			Debug.Log("ZoomToRooftop");
			BinocularsManager.ShowBinocularsZoom0();
			buildingHitArea.SetActive(true);
			RooftopSphere.SetActive(true);
			BuildingSphere.SetActive(false);
			Windows.SetActive(false);
			WindowView1.SetActive(false);
			WindowView2.SetActive(false);
			WindowView3.SetActive(false);
			BackgroundHitArea.SetActive(false);
			Window1ExitHitArea.SetActive(false);
			Window2ExitHitArea.SetActive(false);
			Window3ExitHitArea.SetActive(false);
			Window4ExitHitArea.SetActive(false);
			CurrentZoomLevel = ZoomLevel.Rooftop;
			SetFOV(OriginalFOV);
			ObservationSoundManager.PlayBuildingAmbientSounds();
			ObservationSoundManager.StopWindow();
			// After the fourth window starts, its own music keeps playing and the main music stays
			// faded out.
			if(!CorrectWindowPlaying){
				ObservationSoundManager.FadeInBackgroundMusic();
			}
			if(!CorrectWindowPlaying){
				Zendeto.DataCollector.ContextOverride = "Rooftop";
				Zendeto.DataCollector.Active = true;
			}
		}
	}

	/// <summary>
	/// Plays the role of the viewer's first action if they have not acted within 20 seconds.
	/// </summary>
	private IEnumerator CheckInitialInteractionTimout(){
		yield return new WaitForSeconds(InitialInteractionTimeout);
		if(!hasCompletedInitialInteraction){
			hasCompletedInitialInteraction = true;
			ShowBinoculars();
		}
	}

	private void ZoomToRooftopWithCorrectVideo(){
		ZoomToRooftop();
	}

	public void ZoomToRooftopAction(){
		Debug.Log("ZoomToRooftopAction");
	}

	/// <summary>
	/// Ignored at building zoom. The side window views are hidden only while the fourth video is
	/// not playing.
	/// </summary>
	public void ZoomToBuilding(){
		if(CurrentZoomLevel != ZoomLevel.Building){
			Debug.Log("ZoomToBuilding");
			if (NeedsPrompt2 && !ShowingPause) {
				PlayPrompt2 ();
			}
			BinocularsManager.ShowBinocularsZoom1();
			buildingHitArea.SetActive(false);
			CurrentZoomLevel = ZoomLevel.Building;
			RooftopSphere.SetActive(false);
			BuildingSphere.SetActive(true);
			Windows.SetActive(true);
			BackgroundHitArea.SetActive(true);
			Window1ExitHitArea.SetActive(false);
			Window2ExitHitArea.SetActive(false);
			Window3ExitHitArea.SetActive(false);
			Window4ExitHitArea.SetActive(false);
			if(!CorrectWindowPlaying){
				WindowView1.SetActive(false);
				WindowView2.SetActive(false);
				WindowView3.SetActive(false);
			}
			SetFOV(BuildingZoomFOV);
			ObservationSoundManager.PlayBuildingAmbientSounds();
			ObservationSoundManager.StopWindow();
			if(!CorrectWindowPlaying){
				ObservationSoundManager.FadeInBackgroundMusic();
			}
			if(!CorrectWindowPlaying){
				Zendeto.DataCollector.ContextOverride = "RooftopBuilding";
				Zendeto.DataCollector.Active = true;
			}

		}	
	}

	public void ZoomToBuildingAction(){
		Debug.Log("ZoomToBuildingAction");
	}

	/// <summary>
	/// Set by the first window visit and cleared by PlayPrompt2, so prompt 2 plays at most once per
	/// pending request.
	/// </summary>
	public bool NeedsPrompt2 = false;
	private void PlayPrompt2(){
		ObservationSoundManager.StopPrompt1();
		NeedsPrompt2 = false;
		ObservationSoundManager.PlayPrompt2 ();
	}
		
	/// <summary>
	/// Does nothing at window zoom. The window object is matched by its exact name; the file to
	/// load depends on that name and on MainController.DeviceIsLow.
	/// </summary>
	public void ZoomToWindow(string video, GameObject window){
		if(CurrentZoomLevel != ZoomLevel.Window){
			Debug.Log("ZoomToWindow");
			window.SetActive(false);
			// Example: the first visit sets the count to 1 and queues prompt 2; the second visit,
			// even to the same window, makes it 2 and shows the fourth window.
			NumberOfwindowsChecked++;
			if(NumberOfwindowsChecked == 1){
				NeedsPrompt2 = true;
			}
			if(NumberOfwindowsChecked >= 2){
				ActivateCorrectWindow();
			}
			RooftopSphere.SetActive(false);
			BuildingSphere.SetActive(false);
			Windows.SetActive(false);
			BackgroundHitArea.SetActive(false);
			// Once the fourth video is playing, side windows show their view and exit area but
			// load no video and start no audio.
			if(window.name == "window (1)"){
				WindowView1.SetActive(true);
				if(MainController.DeviceIsLow){
					video = "SCN06-2DV-P01-00-L.mp4";
				}else{
					video = "SCN06-2DV-P01-00.mp4";
				}
				Window1ExitHitArea.SetActive(true);
				if(!CorrectWindowPlaying){
					MediaPlayer1.Load(video);
					ObservationSoundManager.PlayWindow1(MediaPlayer1);
					ObservationSoundManager.FadeOutBackgroundMusic();
					CustomUnityAnalytics.LogSpecial("BuldingWindow1");
				}

			}else if(window.name == "window (2)"){
				WindowView2.SetActive(true);
				if(MainController.DeviceIsLow){
					video = "SCN07-2DV-P01-00-L.mp4";
				}else{
					video = "SCN07-2DV-P01-00.mp4";
				}
				Window2ExitHitArea.SetActive(true);
				if(!CorrectWindowPlaying){
					MediaPlayer2.Load(video);
					ObservationSoundManager.PlayWindow2(MediaPlayer2);
					ObservationSoundManager.FadeOutBackgroundMusic();
					CustomUnityAnalytics.LogSpecial("BuldingWindow2");
				}
			}else if(window.name == "window (3)"){
				WindowView3.SetActive(true);
				if(MainController.DeviceIsLow){
					video = "SCN08-2DV-P01-00-L.mp4";
				}else{
					video = "SCN08-2DV-P01-00.mp4";
				}
				Window3ExitHitArea.SetActive(true);
				if(!CorrectWindowPlaying){
					MediaPlayer3.Load(video);
					ObservationSoundManager.PlayWindow3(MediaPlayer3);
					ObservationSoundManager.FadeOutBackgroundMusic();
					CustomUnityAnalytics.LogSpecial("BuldingWindow3");
				}
			}else if(window.name == "window (4)"){
				WindowView4.SetActive(true);
				if(MainController.DeviceIsLow){
					video = "SCN09-2DV-P01-00-L.mp4";
				}else{
					video = "SCN09-2DV-P01-00.mp4";
				}
				Window4ExitHitArea.SetActive(true);
				// The first entry into the fourth window restores its hotspot, hides the other
				// three and starts its video.
				if(!CorrectWindowPlaying){
					window.SetActive(true);
					CorrectWindowPlaying = true;
					MediaPlayer4.Load(video);
					ObservationSoundManager.PlayWindow4(MediaPlayer4);
					ObservationSoundManager.FadeOutBackgroundMusic();
					ObservationSoundManager.PlayBackgroundMusicWindow4();
					Window1.SetActive(false);
					Window2.SetActive(false);
					Window3.SetActive(false);
					CustomUnityAnalytics.LogSpecial("BuldingWindow4");
				}
			}
			CurrentZoomLevel = ZoomLevel.Window;
			SetFOV(WindowZoomFOV);
			if (window.name == "window (1)") {
				Zendeto.DataCollector.ContextOverride = "RooftopWindowSCN06";
				Zendeto.DataCollector.Active = true;
			} else if (window.name == "window (2)") {
				Zendeto.DataCollector.ContextOverride = "RooftopWindowSCN07";
				Zendeto.DataCollector.Active = true;
			} else if (window.name == "window (3)") {
				Zendeto.DataCollector.ContextOverride = "RooftopWindowSCN08";
				Zendeto.DataCollector.Active = true;
			} else if (window.name == "window (4)" && Zendeto.DataCollector.ContextOverride != "RooftopWindowSCN09") {
				Zendeto.DataCollector.ContextOverride = "RooftopWindowSCN09";
				Zendeto.DataCollector.Active = true;
			}
		}	
	}

	/// <summary>
	/// Fades to black over one second and ends the scene in the fade's callback.
	/// </summary>
	public void CorrectWindowVideoCompelte(){
		TransitionManager.FadeToBlack(()=>{
			EndScene();
		}, 1f);
	}
	/// <summary>
	/// Stops every side video, even ones not playing. It goes back to building zoom, or to the
	/// rooftop while the pause menu is showing.
	/// </summary>
	public void WindowVideoComplete(){
		MediaPlayer1.Stop();
		MediaPlayer2.Stop();
		MediaPlayer3.Stop();
		if (!ShowingPause) {
			ZoomToBuilding ();
		} else {
			ZoomToRooftop ();
		}
	}

	/// <summary>
	/// Holds whether pausing actually stopped video 4, so resuming does not start a video that was
	/// not running.
	/// </summary>
	bool MediaPlayer4Paused = false;

	public void OnPauseHandler(){
		MediaPlayer4Paused = false;
		ObservationSoundManager.PauseAllSounds();
		if (MediaPlayer4.GetCurrentState () == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING) {
			MediaPlayer4.Pause ();
			MediaPlayer4Paused = true;
		} 
	}

	public void OnResumeHandler(){
		ObservationSoundManager.ResumeAllSounds();
		if (MediaPlayer4Paused) {
			MediaPlayer4.Play ();
		}
		MediaPlayer4Paused = false;
	}

	public void ActivateCorrectWindow(){
		Window4.SetActive(true);
	}

	/// <summary>
	/// Starts the fourth window where the viewer is looking from, without changing the zoom level.
	/// The count of 4 keeps ZoomToWindow revealing the window on any later visit.
	/// </summary>
	private void PlayCorrectWindowFromTimeout(){
		CorrectWindowPlaying= true;
		WindowView4.SetActive(true);
		if(MainController.DeviceIsLow){
			MediaPlayer4.Load("SCN09-2DV-P01-00-L.mp4");
		}else{
			MediaPlayer4.Load("SCN09-2DV-P01-00.mp4");
		}
		ObservationSoundManager.PlayWindow4(MediaPlayer4);
		ObservationSoundManager.FadeOutBackgroundMusic();
		ObservationSoundManager.PlayBackgroundMusicWindow4();
		Window1.SetActive(false);
		Window2.SetActive(false);
		Window3.SetActive(false);
		Window4.SetActive(true);
		NumberOfwindowsChecked = 4;
		CustomUnityAnalytics.LogSpecial("BuldingTimeout");
	}

	/// <summary>
	/// Runs every frame. Once 90 seconds have passed since StartScene, it fires the first frame the
	/// viewer is not at window zoom; setting CorrectWindowPlaying makes it fire only once.
	/// </summary>
	void Update(){
		if(!CorrectWindowPlaying && CurrentZoomLevel != ZoomLevel.Window){
			if(Time.time - StartTime > NoInteractionTimeout){
				PlayCorrectWindowFromTimeout();
			}
		}
	}
		
	/// <summary>
	/// The cardboard rig changes only its head camera. The VR rig changes its left and right eye
	/// cameras as well, so all views match.
	/// </summary>
	private void SetFOV(float fov){
		if(CameraCB.activeInHierarchy){
			CameraHead.GetComponent<Camera>().fieldOfView = fov;
		}else{
			CameraHead.GetComponent<Camera>().fieldOfView = fov;
			CameraHeadL.GetComponent<Camera>().fieldOfView = fov;
			CameraHeadR.GetComponent<Camera>().fieldOfView = fov;
		}
	}
}
