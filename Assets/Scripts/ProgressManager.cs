using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Class <c> ProgressManager </c>
/// Wrapper for access/modify the current player progress.
/// Usefull to skip already played parts of the story.
/// The progress is saved in the PlayerPrefs of the device.
/// </summary>
public static class ProgressManager {
    /// <summary> Access the current player progress from it's PlayerPref. </summary>
    /// <return> The current progress phase points in an Enum of type SavePoints </return>
    public static SavePoints GetProgress()
    {
        Debug.Log("ProgressManager GetProgress");
        // A missing key reads as 0, the first save point.
        return (SavePoints) PlayerPrefs.GetInt("Progress", 0);
    }

    /// <summary> Modify the current player progress. </summary>
    /// <param name="progress"> The new progress </param>
    public static void SetProgress(SavePoints progress)
    {
        Debug.Log("ProgressManager SetProgress value: " + progress);
        // The value is written to PlayerPrefs but not saved explicitly here.
        PlayerPrefs.SetInt("Progress", (int) progress);
    }
    
    /// <summary> Destroy the key to default (Enum.Zero i.e. SavePoints.OFFICE_SCENE ) the player progress. </summary>
    public static void ClearProgress()
    {
        Debug.Log("ProgressManager ClearProgress");
        // After deletion, GetProgress returns save point 0.
        PlayerPrefs.DeleteKey("Progress");
    }
}
