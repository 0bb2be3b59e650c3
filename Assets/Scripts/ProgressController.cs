using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Class <c> ProgressController </c> 
/// Wrapper for load the actual player progress scene in the right 
/// version : mono or stereo .
/// The progress is saved in the PlayerPrefs of the device.
/// </summary>
public class ProgressController : MonoBehaviour {
	/// <private> Method to load the scene that we need in  function of the player progress in SceneManager </private>
	/// <param name="is2DMenu"> If the player is in the 2D menu Canvas </param>
	public void LoadFromProgress(bool is2DMenu){
		// Unknown values fall into default and load nothing.
		SavePoints progress = ProgressManager.GetProgress();

		switch (progress)
		{
			// Each save point either goes through Loading3D from the 2D menu, or switches sections
			// inside the running VR scene.
			case SavePoints.OFFICE_SCENE : LoadOfficeScene(is2DMenu); break;
			case SavePoints.ROOFTOP_CINEMATIC : LoadRooftopCinematic(is2DMenu); break;
			case SavePoints.ROOFTOP_SCENE : LoadRooftopScene(is2DMenu); break;
			case SavePoints.APPARTMENT_CINEMATIC : LoadAppartmentCinematic(is2DMenu); break;
			case SavePoints.APPARTMENT_SCENE : LoadAppartmentScene(is2DMenu); break;
			default : break;
		}
	}
	
	/// <select> SavePoint.0 </select> 
	/// <private> Method for loading the Office scene generation script in SceneManager </private>
	/// <param name="is2d"> 
	/// If the player is playing in the 2D menu Canvas </param>
	private void LoadOfficeScene(bool is2d) {
        CustomUnityAnalytics.LogSceneEnter("Office", true);
        // Set before either path, so the opening is skipped however the office scene is reached.
        MasterController.SkipOpening = true;



		if(is2d) {
			Debug.Log("ProgressController LoadOfficeScene is2d: "+is2d);

            // LoadingAnimation reads nextLevel after Loading3D opens, so it must be set before
            // LoadScene.
            LoadingAnimation.nextLevel = "SceneOpeningSequence";

            SceneManager.LoadScene("Loading3D");
		}
		else {
			Debug.Log("ProgressController LoadOfficeScene is2d: "+is2d);

			MasterController.Instance.EndIntroMenu(false);
		}
	}
	
	/// <select> SavePoint.1 </select> 
	/// <private> Method for loading the Cinematic scene generation script in SceneManager </private>
	/// <param name="is2d"> 
	/// If the player is playing in the 2D menu Canvas </param>
	private void LoadRooftopCinematic(bool is2d) {
		if(is2d) {
			Debug.Log("ProgressController LoadRooftopCinematic is2d: "+is2d);

            // The cinematic paths log analytics only from the 2D menu, unlike the scene paths that
            // log for both.
            CustomUnityAnalytics.LogSceneEnter("Montage1", true);

            LoadingAnimation.nextLevel = "SceneWalkingMontage";
            SceneManager.LoadScene("Loading3D");
        } else {
			Debug.Log("ProgressController LoadRooftopCinematic is2d: "+is2d);
            // The soundtrack fades out while the screen goes black; the section only starts once
            // the fade completes.
            AudioManager.FadeOutSoundTrack(1, 0); 

            TransitionManager.FadeToBlack(()=>{
				MasterController.Instance.StartWalkingMontage();
			}, 1);
		}
	}
	
	/// <select> SavePoint.2 </select> 
	/// <private> Method for loading the Rooftop Observation script in SceneManager </private>
	/// <param name="is2d"> 
	/// If the player is playing in the 2D menu Canvas </param>
	private void LoadRooftopScene(bool is2d) {
        CustomUnityAnalytics.LogSceneEnter("Rooftop", true);
		if(is2d) {
			Debug.Log("ProgressController LoadRooftopScene is2d: "+is2d);

            LoadingAnimation.nextLevel = "SceneRooftopObservation";
            SceneManager.LoadScene("Loading3D");
        } else {
			Debug.Log("ProgressController LoadRooftopScene is2d: "+is2d);
            
            AudioManager.FadeOutSoundTrack(1, 0);
            
            TransitionManager.FadeToBlack(()=>{
				MasterController.Instance.StartObservation();
			}, 1);

		}
	}
	
	/// <select> SavePoint.3 </select> 
	/// <private> Method for loading the Appartment Intro script in SceneManager </private>
	/// <param name="is2d"> 
	/// If the player is playing in the 2D menu Canvas </param>
	private void LoadAppartmentCinematic(bool is2d) {
		if(is2d) {
			Debug.Log("ProgressController LoadAppartmentCinematic is2d: "+is2d);

            CustomUnityAnalytics.LogSceneEnter("Montage2", true);

            LoadingAnimation.nextLevel = "SceneWalkingMontage2";
            SceneManager.LoadScene("Loading3D");
		}
		else {
			Debug.Log("ProgressController LoadAppartmentCinematic is2d: "+is2d);

			// This path does not fade out the soundtrack, unlike the others.
			TransitionManager.FadeToBlack(()=>{
				MasterController.Instance.StartWalkingMontage2();
			}, 1);
		}
	}
	
	/// <select> SavePoint.4 </select> 
	/// <private> Method for loading the Apartment Search script in SceneManager </private>
	/// <param name="is2d"> 
	/// If the player is playing in the 2D menu Canvas </param>
	private void LoadAppartmentScene(bool is2d) {
        CustomUnityAnalytics.LogSceneEnter("Appartment", true);
		if(is2d) {
			Debug.Log("ProgressController LoadAppartmentScene is2d: "+is2d);

            LoadingAnimation.nextLevel = "SceneApartmentSearch";
            SceneManager.LoadScene("Loading3D");
		}
		else {
			Debug.Log("ProgressController LoadAppartmentScene is2d: "+is2d);

            AudioManager.FadeOutSoundTrack(1f, 0f);

            TransitionManager.FadeToBlack(()=>{
				MasterController.Instance.StartSearch();
			}, 1);
		}
	}
}
