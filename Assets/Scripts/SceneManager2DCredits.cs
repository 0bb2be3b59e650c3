/*
 * Shows the credits with an opening tween and returns to the 2D menu on Escape or BackToMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class SceneManager2DCredits : MonoBehaviour
{
	public GameObject Credits;

	bool leaving;

	public void StartScene()
	{
		StartCoroutine (StartSceneRoutine ());
	}

	IEnumerator StartSceneRoutine ()
	{
		CustomUnityAnalytics.LogSceneEnter("Credits2D", false);

		Debug.Log ("SceneManager StartScene");

		Credits.GetComponent<EasyTween> ().OpenCloseObjectAnimation();

		yield return new WaitForEndOfFrame();
	}

	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
        {
			BackToMenu ();
        }
	}

	public void BackToMenu ()
	{
		// Only the first press leaves; a second one would toggle the tween open again.
		if (leaving)
			return;
		leaving = true;
		StartCoroutine (BackToMenuRoutine ());
	}

	/// <summary>
	/// Toggles the credits tween closed and loads the menu 0.7 seconds later.
	/// </summary>
	IEnumerator BackToMenuRoutine ()
	{
		Credits.GetComponent<EasyTween> ().OpenCloseObjectAnimation();

		yield return new WaitForSeconds (0.7f);

		SceneManager.LoadScene ("Menu2D");
	}
}
