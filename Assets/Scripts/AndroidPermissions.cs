/*
 * Checks the write-external-storage permission through the current Android activity and shows one
 * of three prompt objects, or starts the OBB check once permission is granted. Start and every
 * regain of focus call CheckPermission, which routes the activity's result string to a prompt or
 * to requestPermissionsCallback. ShowPermission and ShowAndroidAppSettings hand control to the
 * activity, and the next focus regain checks again. The static
 * MainController.HasAndroidPermissionsBeenShown flag, set in the callback, decides whether a
 * blocked-or-never-asked result shows the blocked prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidPermissions : MonoBehaviour
{
    /// <summary>
    /// The int value of each member is the permission code passed to the activity's checkPermission
    /// and requestPermission.
    /// </summary>
    public enum AndroidPermission : int
    {
        WRITE_EXTERNAL_STORAGE = 0,
    }

    //////////////////////////  Construct for the Java Library ///////////////////////
    private const string WRITE_EXTERNAL_STORAGE = "WRITE_EXTERNAL_STORAGE";

    /// <summary>
    /// Compared against the activity's checkPermission result and against the callback message.
    /// </summary>
    private const string PERMISSION_GRANTED = "PERMISSION_GRANTED";
    private const string PERMISSION_DENIED = "PERMISSION_DENIED";
    private const string PERMISSION_BLOCKED_OR_NEVER_ASKED = "PERMISSION_BLOCKED_OR_NEVER_ASKED";
    ////////////////////////////////////////////////////////////////////////////////////

    public GameObject PermissionPrompt;
    public GameObject PermissionPromptDenied;
    public GameObject PermissionPromptBlocked;
    public PreloadOBBCheck PreloadOBBCheck;

    void Start()
    {
        CheckPermission();
    }

    /// <summary>
    /// Every show path calls this first, so at most one prompt is active at a time.
    /// </summary>
    private void ResetPrompts()
    {
        PermissionPrompt.SetActive(false);
        PermissionPromptDenied.SetActive(false);
        PermissionPromptBlocked.SetActive(false);
    }

    public void CheckPermission()
    {
        Debug.Log("AndroidPermissions CheckPermission");

        ResetPrompts();

        AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        string permissionResult = currentActivity.Call<string>("checkPermission", currentActivity, (int)AndroidPermission.WRITE_EXTERNAL_STORAGE);

        Debug.Log("AndroidPermissions CheckPermission " + permissionResult);

        if(permissionResult == PERMISSION_GRANTED) {
            requestPermissionsCallback(PERMISSION_GRANTED);
        }
        else if(permissionResult == PERMISSION_BLOCKED_OR_NEVER_ASKED && MainController.HasAndroidPermissionsBeenShown) {
            ShowPermissionsBlockedPrompt();
        }
        else {
            ShowPermissionPrompt();
        }
    }

    public void ShowPermissionPrompt()
    {
        Debug.Log("AndroidPermissions ShowPermissionPrompt");

        ResetPrompts();
        PermissionPrompt.SetActive(true);
    }

    public void ShowPermission()
    {
        Debug.Log("AndroidPermissions ShowPermission");

        ResetPrompts();

        AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("requestPermission", currentActivity, (int)AndroidPermission.WRITE_EXTERNAL_STORAGE);
    }

    /// <summary>
    /// Within this file it is called only with PERMISSION_GRANTED, from CheckPermission.
    /// </summary>
    void requestPermissionsCallback(string message)
    {   
        Debug.Log("AndroidPermissions requestPermissionsCallback " + message);

        ResetPrompts();

        // Set on every result, including granted, so later blocked-or-never-asked checks show the
        // blocked prompt.
        MainController.HasAndroidPermissionsBeenShown = true;

        if(message == PERMISSION_GRANTED) {
            this.PreloadOBBCheck.CheckOBB();
        }
        else if(message == PERMISSION_DENIED) {
            ShowPermissionDeniedPrompt();
        }
        else {
            ShowPermissionsBlockedPrompt();
        }
    }

    private void ShowPermissionDeniedPrompt()
    {
        Debug.Log("AndroidPermissions ShowPermissionDeniedPrompt");

        ResetPrompts();
        PermissionPromptDenied.SetActive(true);
    }

    private void ShowPermissionsBlockedPrompt() 
    {
        Debug.Log("AndroidPermissions ShowAndroidAppSettingsPrompt");

        ResetPrompts();
        PermissionPromptBlocked.SetActive(true);
    }

    public void ShowAndroidAppSettings() 
    {
        Debug.Log("AndroidPermissions ShowAndroidAppSettings");

        ResetPrompts();

        AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("showAppSettings", currentActivity);
    }

    private void OnApplicationFocus(bool focusState) {
        // called when the app regains focus -- including after showing the android permission dialog
        if(focusState) {
            // Returning from the permission dialog or settings re-runs the check, so a newly
            // granted permission continues to CheckOBB.
            CheckPermission();
        }
    }
}
