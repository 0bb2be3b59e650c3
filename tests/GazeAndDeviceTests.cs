/*
 * Checks gaze dwell clicks and the start-up video test by typing look and wait commands, then
 * reading the gaze module, the reticle image and the log. The video case marks clip names as
 * undecodable first, which steers the result the tester reaches.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GazeAndDeviceTests : GameTest
{
    static GazeInputModuleSpecial Gaze { get { return Obj("Main Camera").transform.Find("Gaze").GetComponent<GazeInputModuleSpecial>(); } }

    [Fact]
    public void RestingOnAnItemFillsTheReticleAndClicksItOnce()
    {
        Start("SceneOfficeExamination");
        Run("wait 0.1", "look ItemNewspaper", "wait 0.75");
        // After 0.75 s on the item the progress is near half, so a full dwell takes about 1.5 s.
        // The reticle fill must match the progress exactly.
        Assert.InRange(Gaze.GazeProgress, 0.45f, 0.55f);
        Assert.True(Gaze.isLookingAtUIActiveZone);
        Assert.Equal(Gaze.GazeProgress, Obj("GazeFG").GetComponent<Image>().fillAmount);
        Assert.False(Find<OfficeExaminationManager>().ItemNewspaper.isFound);

        Run("wait 3");
        Assert.True(Find<OfficeExaminationManager>().ItemNewspaper.isFound);
        Assert.Single(Regex.Matches(Out, "AudioNewspaper plays"));
    }

    [Fact]
    public void TheGazeLeavingBeforeTheClickClicksNothingAndStartsAgain()
    {
        Start("SceneOfficeExamination");
        // Looking away after 1 s must reset the progress to zero, not hold it.
        Run("wait 0.1", "look ItemNewspaper", "wait 1", "look -", "wait 0.1");
        Assert.Equal(0f, Gaze.GazeProgress);
        Assert.False(Gaze.isLookingAtUIActiveZone);
        Run("look ItemNewspaper", "wait 1");
        Assert.False(Find<OfficeExaminationManager>().ItemNewspaper.isFound);
        // A second look of 1 s plus 0.6 s passes the dwell, but its first second alone did not. So
        // the earlier 1 s of looking counted for nothing.
        Run("wait 0.6");
        Assert.True(Find<OfficeExaminationManager>().ItemNewspaper.isFound);
    }

    [Fact]
    public void VideoTesterPassesOnTheFirstClipTheDeviceDecodesAndFailsWhenNoneDecodes()
    {
        Start("PreloadCB");
        // With only the _H clip undecodable, index 0 fails and index 1 passes, which gives Medium.
        MediaPlayerCtrl.Undecodable.Add("_H.mp4");
        Run("wait 0.5");
        Assert.Equal(VideoTester.VideoTestModes.Medium, MainController.VideoTestResult);
        Assert.Contains("VideoError index=0", Out);
        Assert.Contains("VideoOk index=1", Out);

        Start("PreloadCB");
        MediaPlayerCtrl.Undecodable.UnionWith(new[] { "_H.mp4", "_M.mp4", "_L.mp4" });
        Run("wait 0.5");
        Assert.Equal(VideoTester.VideoTestModes.None, MainController.VideoTestResult);
        Assert.Contains("[analytics] VideoFail", Out);
    }
}
