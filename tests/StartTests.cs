/*
 * Follows both builds from the permission screen or preload scene to a menu, and the choice among
 * live, cached and shipped content files. Each case serves its content through Serve and writes
 * files into the test's fresh folders before Start. It then checks the log, MainController's flags
 * and the active scene.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void CardboardStartGoesFromThePermissionThroughTheVideoTestToTheMenu()
    {
        Start("AndroidPermissions");
        Run("wait 0.1");
        Assert.True(Active("PermissionPrompt"));

        // Granting the permission moves straight to PreloadCB once the Android request call is
        // made.
        Run("call AndroidPermissions.ShowPermission", "permission granted", "wait 0.1");
        Assert.Contains("requestPermission", AndroidJavaObject.Calls);
        Assert.Equal("PreloadCB", Scene);

        Run("wait 1");
        Assert.Contains("[facebook] activate app", Out);
        Assert.Contains("Loaded Base XML", Out);
        // With no clip marked undecodable, the video test reaches High within a second, and the
        // menu follows 4 s later.
        Assert.Equal(VideoTester.VideoTestModes.High, MainController.VideoTestResult);
        Run("wait 4");
        Assert.Equal("Menu2D", Scene);
    }

    [Fact]
    public void DeniedShowsThePromptAndBlockedOnceShownShowsTheBlockedPrompt()
    {
        Start("AndroidPermissions");
        Run("wait 0.1", "permission denied");
        Assert.True(Active("PermissionPrompt"));
        Assert.False(Active("PermissionPromptDenied"));

        // With the dialog marked as shown, a blocked answer switches to the blocked prompt.
        MainController.HasAndroidPermissionsBeenShown = true;
        Run("permission blocked");
        Assert.True(Active("PermissionPromptBlocked"));
        Assert.False(Active("PermissionPrompt"));

        Run("call AndroidPermissions.ShowAndroidAppSettings");
        Assert.Contains("showAppSettings", AndroidJavaObject.Calls);
        Assert.Equal("AndroidPermissions", Scene);
    }

    [Fact]
    public void ALiveContentFileWinsAndIsCachedItsListedModelPlaysTheLowClipsAndTheCachedCopyWinsOverTheBase()
    {
        SystemInfo.deviceModel = "Low Phone";
        // Serve matches the path together with its query, so the game must ask for exactly
        // content.php?v=1 to get this body.
        MainConfig.baseUrl = Serve("content.php?v=1", "<content><lowdevices><device>Low Phone</device></lowdevices></content>");
        Start("Preload3D");
        Run("wait 0.1");
        Assert.Contains("Updated Live XML", Out);
        Assert.True(MainController.DeviceIsLow);
        // A valid live file is copied to persistent storage, which the second start reads.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "content.xml")));
        UnityEngine.SceneManagement.SceneManager.LoadScene("SceneWalkingMontage");
        Run("wait 0.1");
        // The listed device model makes the montage load the clip ending in -L.
        Assert.Contains("loads SCN03-360V-P01-00-L.mp4", Out);

        // The new server answers nothing at that path, so the copy cached by the first start wins
        // over the base.
        MainConfig.baseUrl = Serve("nothing", "");
        Start("Preload3D");
        Run("wait 0.1");
        Assert.Contains("Loaded Cahced XML", Out);
        Assert.True(MainController.DeviceIsLow);
    }

    [Fact]
    public void InvalidContentFilesFallBackInTurnAndTheStartStillCompletes()
    {
        MainConfig.baseUrl = Serve("content.php?v=1", "<content><lowdevices>");
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "content.xml"), "not xml");
        Start("Preload3D");
        Run("wait 0.1");
        Assert.Contains("Invalid Live XML", Out);
        Assert.Contains("Invalid Cached XML", Out);
        Assert.Contains("Loaded Base XML", Out);

        string shipped = Application.streamingAssetsPath;
        // Pointing the shipped assets at the cache folder means the base file is not found. The
        // finally block restores the static path for later tests.
        Application.streamingAssetsPath = Application.temporaryCachePath;
        try
        {
            Start("Preload3D");
            Run("wait 7");
        }
        finally
        {
            Application.streamingAssetsPath = shipped;
        }
        Assert.Contains("Base XML not available", Out);
        Assert.False(MainController.DeviceIsLow);
        Assert.Equal("Main", Scene);
    }

    [Fact]
    public void GearVRStartShowsThe3DMenuItsCreditsAndTheDebugMode()
    {
        Start("Preload3D", true);
        Run("wait 5");
        // The GearVR preload holds for more than 5 s and hands over to Main by 7 s.
        Assert.Equal("Preload3D", Scene);
        Run("wait 2");
        Assert.Equal("Main", Scene);
        Assert.True(Active("IntroMenu"));
        Assert.Equal("Version " + MainConfig.Version, Find<IntroMenuManager>().VersionText.text);

        Run("call MasterController.OpenCredits", "wait 1.2");
        Assert.True(Active("Credits"));
        Assert.False(Active("IntroMenu"));
        Run("call MasterController.EndCredits", "wait 1.2");
        Assert.True(Active("IntroMenu"));

        // Six ShowDebug calls show the debug options. DebugOn then turns on the FPS object under
        // the VR camera.
        for (int i = 0; i < 6; i++) Run("call IntroMenuManager.ShowDebug");
        Assert.True(Active("DebugGO"));
        Run("call IntroMenuManager.DebugOn");
        Assert.True(Obj("CameraVR").transform.Find("Camera").Find("FPS").gameObject.activeInHierarchy);
    }
}
