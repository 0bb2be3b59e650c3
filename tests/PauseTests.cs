/*
 * Checks the pause paths: taking the headset off, the pause calls and the back key. For each, it
 * checks the paused flag, the time scale, the pause menu, the video and the voice. Headset cases
 * start the GearVR build.
 */
using UnityEngine;
using Xunit;

public class PauseTests : GameTest
{
    [Fact]
    public void HeadsetOffPausesTheSceneAndItsMenuStaysUntilAManualResume()
    {
        Start("SceneWalkingMontage", true);
        Run("wait 1", "headset off", "wait 0.1");
        Assert.True(MasterController.IsPaused);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("PauseMenu3D"));
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, Find<MediaPlayerCtrl>().GetCurrentState());
        Assert.False(Find<WalkingMontageManager>().VO.isPlaying);

        // Putting the headset back on does not resume while the pause menu shows. Only ResumeScene
        // resumes, and it also sets the video playing again.
        Run("headset on", "wait 0.1");
        Assert.True(MasterController.IsPaused);
        Run("call MasterController.ResumeScene", "wait 0.1");
        Assert.False(MasterController.IsPaused);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Active("PauseMenu3D"));
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, Find<MediaPlayerCtrl>().GetCurrentState());
    }

    [Fact]
    public void HeadsetOnResumesAScenePausedWithoutAMenu()
    {
        Start("Main", true);
        Run("wait 0.5", "headset off", "wait 0.1");
        Assert.True(MasterController.IsPaused);
        // In Main, which shows no pause menu, putting the headset on resumes by itself.
        Run("headset on", "wait 0.1");
        Assert.False(MasterController.IsPaused);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ManualPauseResumeAndRestartThroughBlank()
    {
        Start("SceneRooftopObservation");
        Run("wait 0.1", "call MasterController.PauseScene");
        Assert.True(MasterController.IsPaused);
        Assert.True(Find<ObservationMananger>().ShowingPause);
        Assert.True(Find<PauseScene>().Restart3D.interactable);
        // The cover is hidden while paused and shows again after the resume.
        Assert.False(Find<PauseScene>().Cover[0].activeSelf);
        Run("call MasterController.ResumeScene");
        Assert.False(MasterController.IsPaused);
        Assert.False(Find<ObservationMananger>().ShowingPause);
        Assert.True(Find<PauseScene>().Cover[0].activeSelf);

        Run("call MasterController.PauseScene", "call MasterController.RestartScene", "wait 1.2");
        // Restart passes through the Blank scene before reloading the same scene, and leaves time
        // running.
        Assert.Contains("[scene] Blank\n[scene] SceneRooftopObservation", Out);
        Assert.Equal(1f, Time.timeScale);

        Start("SceneOutro");
        Run("wait 0.1", "call MasterController.RestartScene", "wait 1.2");
        // Restarting from the outro goes to the apartment search scene, not back to the outro.
        Assert.Equal("SceneApartmentSearch", Scene);
    }

    [Fact]
    public void TheCardboardBackButtonAndTheBackKeyLeaveForTheMenu()
    {
        Start("SceneWalkingMontage");
        Run("wait 0.1", "back", "wait 0.1");
        Assert.Equal("Menu2D", Scene);

        Start("SceneApartmentSearch");
        // Escape while paused leaves for the menu, and the time scale must be back at 1.
        Run("wait 0.1", "call MasterController.PauseScene", "key escape", "wait 0.1");
        Assert.Equal("Menu2D", Scene);
        Assert.Equal(1f, Time.timeScale);
    }
}
