/*
 * Drives the 2D menu through typed calls and keys. Checks which buttons and tweened panels show,
 * which scene is active after timed waits, and what the share button logs and sends to Android.
 * Progress and the Completed pref are set before Start, so the menu sees them from its first
 * frame.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void WithoutProgressOnlyStartShowsAndAChapterGoesThroughLoading3DToItsScene()
    {
        Start("Menu2D");
        Run("wait 0.1");
        Assert.True(Active("Start"));
        Assert.False(Active("Continue"));
        Assert.False(Active("Chapters"));
        Assert.True(Tween("Menu").IsObjectOpened());

        // Starting a chapter shows Loading3D after 3.1 s, and the chapter's own scene 6 s after
        // that.
        Run("call SceneManager2D.StartRooftop", "wait 3.1");
        Assert.Equal("Loading3D", Scene);
        Run("wait 6");
        Assert.Equal("SceneRooftopObservation", Scene);
    }

    [Fact]
    public void WithProgressAndCompletedContinueAndTheChaptersShowInTheUnlockedLayout()
    {
        PlayerPrefs.SetInt("Completed", 1);
        ProgressManager.SetProgress(SavePoints.ROOFTOP_SCENE);
        Start("Menu2D");
        Run("wait 0.1");
        Assert.False(Active("Start"));
        Assert.True(Active("Continue"));
        Assert.True(Active("Chapters"));
        // Pins the Continue button's top offset in the unlocked layout.
        Assert.Equal(1330f, ((RectTransform)Obj("Continue").transform).offsetMax.y);
    }

    [Fact]
    public void EscapeTogglesTheExitPopupAndSixQuickTapsShowTheDebugMenu()
    {
        Start("Menu2D");
        Run("key escape", "wait 0.1");
        Assert.True(Tween("ExitPopup").IsObjectOpened());
        Assert.True(Tween("BG").IsObjectOpened());
        Run("key escape", "wait 0.1");
        Assert.False(Tween("ExitPopup").IsObjectOpened());
        Assert.False(Tween("BG").IsObjectOpened());

        // Five taps, a 2.1 s pause, then five more taps leave the menu hidden, so the pause drops
        // the first five. Only the sixth tap in a quick run opens it.
        for (int i = 0; i < 5; i++) Run("call SceneManager2D.ShowDebug");
        Assert.False(Active("DebugMenu"));
        Run("wait 2.1");
        for (int i = 0; i < 5; i++) Run("call SceneManager2D.ShowDebug");
        Assert.False(Active("DebugMenu"));
        Run("call SceneManager2D.ShowDebug");
        Assert.True(Active("DebugMenu"));
    }

    [Fact]
    public void CreditsOpenAndGoBackAndShareSendsTheIntent()
    {
        Start("Menu2D");
        // The credits scene is active 0.8 s after the call, and escape returns to Menu2D after the
        // same wait.
        Run("wait 0.1", "call SceneManager2D.ShowCredits", "wait 0.8");
        Assert.Equal("Credits2D", Scene);
        Run("wait 0.1");
        Assert.True(Tween("Credits").IsObjectOpened());
        Run("key escape", "wait 0.8");
        Assert.Equal("Menu2D", Scene);

        Run("call SceneManager2D.Share");
        string title = MainConfig.shareTitle;
        Assert.Contains("[analytics] Share name=" + title, Out);
        // The intent must carry the share title as both subject and title, with the extras put in
        // this order.
        Assert.Contains("startActivity android.content.Intent {setAction android.intent.action.SEND, setType text/plain, "
            + "putExtra android.intent.extra.SUBJECT=" + title + ", putExtra android.intent.extra.TITLE=" + title
            + ", putExtra android.intent.extra.TEXT=" + MainConfig.shareText + "}", AndroidJavaObject.Calls);
    }
}
