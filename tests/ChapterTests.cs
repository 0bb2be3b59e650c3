/*
 * Tests play each chapter scene from its start and drive it with Run commands: wait for some
 * seconds, look at a named object or at "-" to look away, or call a manager method. They check the
 * video file names in Out, which objects are active, which audio plays and the current Scene. Each
 * look is held 1.6 s, which is enough to pick the item. Waits come in pairs on either side of a
 * timeout, so each pair pins when the timeout fires.
 */
using UnityEngine;
using Xunit;

public class ChapterTests : GameTest
{
    [Fact]
    public void TheOpeningPlaysIntoTheOfficeAndIsSkippedWhenSkipOpeningIsSet()
    {
        Start("SceneOpeningSequence");
        // At 31 s the first office video has been loaded; after 54 s in all, the opening scene has
        // given way to the examination.
        Run("wait 31");
        Assert.Contains("loads SCN01-360V-P01-00.mp4", Out);
        Assert.True(Find<OpeningSequenceManager>().voiceOver.isPlaying);
        Assert.True(Active("SceneOpeningSequence"));
        Run("wait 23");
        Assert.False(Active("SceneOpeningSequence"));
        Assert.True(Active("SceneExamination"));

        Start("SceneOpeningSequence");
        // SkipOpening is set after Start, and the jump still happens within 0.1 s. The flag is
        // then cleared so that it skips only one opening.
        MasterController.SkipOpening = true;
        Run("wait 0.1");
        Assert.True(Active("SceneExamination"));
        Assert.False(MasterController.SkipOpening);
        // Searching only from the last "[scene]" line ignores the SCN01 load printed by the first
        // run.
        Assert.DoesNotContain("loads SCN01", Out.Substring(Out.LastIndexOf("[scene]")));
    }

    [Fact]
    public void TheOfficeItemsBringTheBookshelfAndTheDeskAndTheDeskEndsTheScene()
    {
        Start("SceneOfficeExamination");
        // After the newspaper, the bookshelf marker appears only once about 20 s more have passed.
        Run("wait 1", "look ItemNewspaper", "wait 1.6", "look -");
        Assert.True(Find<OfficeExaminationManager>().AudioNewspaper.isPlaying);
        Assert.False(Active("bookshelfLocationMarker"));
        Run("wait 20");
        Assert.True(Active("bookshelfLocationMarker"));

        Run("call OfficeExaminationManager.StartBookshelfInteraction", "wait 0.1");
        Assert.True(Active("LocationBookshelf"));
        // The camera and then the books are picked, 20 s apart; the desk marker and the ringtone
        // come only after the last item's 20 s.
        Run("look ItemCamera", "wait 1.6", "look -", "wait 20", "look ItemBooks", "wait 1.6", "look -");
        Assert.False(Active("deskLocationMarker"));
        Run("wait 20");
        Assert.True(Active("deskLocationMarker"));
        Assert.True(Find<OfficeExaminationManager>().skypeCallRingtone.isPlaying);

        Run("call OfficeExaminationManager.StartDeskInteraction", "wait 0.5");
        Assert.Equal("SceneConversationShort", Scene);
    }

    [Fact]
    public void TheOfficeTimeoutsMoveOnToTheBookshelfTheDeskAndTheNextScene()
    {
        Start("SceneOfficeExamination");
        // The prompt plays by 5 s. The bookshelf comes by timeout between 37 s and 39 s in all,
        // along with its timeout audio. The desk marker is shown by 70 s and the scene changes by
        // 81 s.
        Run("wait 5");
        Assert.True(Find<OfficeExaminationManager>().AudioPrompt.isPlaying);
        Run("wait 32");
        Assert.False(Active("LocationBookshelf"));
        Run("wait 2");
        Assert.True(Active("LocationBookshelf"));
        Assert.True(Find<OfficeExaminationManager>().AudioTimeout.isPlaying);
        Run("wait 31");
        Assert.True(Active("deskLocationMarker"));
        Run("wait 11");
        Assert.Equal("SceneConversationShort", Scene);
    }

    [Theory]
    [InlineData("A", "A", "01B", "03A", "BB")]
    [InlineData("B", "B", "01A", "03B", "AA")]
    [InlineData("B", "A", "01A", "03A", "AB")]
    [InlineData("-", "-", "01B", "03A", "BB")]
    public void TheTwoChoicesLeadToTheirClipsAndOneOfTheThreeFinales(string first, string second, string clip1, string clip3, string finale)
    {
        Start("SceneConversationShort");
        Run("wait 105");
        Assert.True(Active("Choice1A"));
        // The first choice times out within 16 s; the second waits 77 s.
        Run(first == "-" ? "wait 16" : "call ConversationManagerShort.OnChoice" + first);
        Assert.Contains("loads SCN02-360V-P03-" + clip1 + ".mp4", Out);
        // The logged event is named for the choice taken, or Choice1Timeout when none was made.
        Assert.Contains(first == "-" ? "Special name=Choice1Timeout" : "Special name=Choice1" + first, Out);
        Run("wait 44");
        Assert.True(Active("Choice3A"));
        Run(second == "-" ? "wait 77" : "call ConversationManagerShort.OnChoice" + second);
        Assert.Contains("loads SCN02-360V-P03-" + clip3 + ".mp4", Out);
        Run("wait 121");
        Assert.Contains("loads SCN02-360V-P03-04-" + finale + ".mp4", Out);
        Run("wait 122");
        Assert.Equal("SceneWalkingMontage", Scene);
    }

    [Fact]
    public void BothMontagesEndWithTheirVideo()
    {
        Start("SceneWalkingMontage");
        // The first montage ends between 120 s and 122 s.
        Run("wait 120");
        Assert.Equal("SceneWalkingMontage", Scene);
        Run("wait 2");
        Assert.Equal("SceneRooftopObservation", Scene);

        Start("SceneWalkingMontage2");
        Run("wait 122");
        Assert.Contains("loads SCN10-360V-P01-00.mp4", Out);
        Assert.Equal("SceneApartmentSearch", Scene);
    }

    [Fact]
    public void RooftopBinocularsBuildingAndWindowsLeadToTheCorrectWindowAndItsEnd()
    {
        Start("SceneRooftopObservation");
        Run("wait 0.1");
        Assert.True(Find<ObservationSoundManager>().RooftopVoiceOver.isPlaying);
        // Showing the binoculars hides the item and starts zoom level 0.
        Run("call ObservationMananger.ShowBinoculars");
        Assert.True(Active("Zoom0"));
        Assert.False(Active("BinocularsItem"));

        Run("call ObservationMananger.ZoomToBuilding");
        Assert.True(Active("Zoom1"));
        // The building zoom sets the field of view to 55, and a window view narrows it to 40.
        Assert.Equal(55f, Obj("Main Camera").GetComponent<Camera>().fieldOfView);
        Run("look window (1)", "wait 1.6", "look -");
        Assert.True(Active("WindowView1"));
        Assert.Equal(40f, Obj("Main Camera").GetComponent<Camera>().fieldOfView);
        Assert.False(Active("window (4)"));
        // Looking at the background leaves the window view and goes back to the row of windows.
        Run("call ObservationMananger.OnBackgroundLook");
        Assert.True(Active("Windows"));
        Assert.False(Active("WindowView1"));

        Run("look window (2)", "wait 1.6", "look -");
        Assert.Contains("loads SCN07-2DV-P01-00.mp4", Out);
        // Window (4) becomes available only after another window's clip has played, here for 121
        // s.
        Run("wait 121");
        Assert.True(Active("Windows"));
        Assert.True(Active("window (4)"));
        Run("look window (4)", "wait 1.6", "look -");
        Assert.True(Find<ObservationMananger>().CorrectWindowPlaying);
        Run("wait 121");
        Assert.Equal("SceneWalkingMontage2", Scene);
    }

    [Fact]
    public void RooftopTimeoutsShowTheBinocularsAfter20sAndTheCorrectWindowAfter90s()
    {
        Start("SceneRooftopObservation");
        // The binoculars come by timeout between 19 s and 21 s. By 91 s the correct window is
        // shown with its clip, and the event name is spelled as the game logs it.
        Run("wait 19");
        Assert.False(Active("Zoom0"));
        Run("wait 2");
        Assert.True(Active("Zoom0"));
        Run("wait 70");
        Assert.True(Active("WindowView4"));
        Assert.Contains("Special name=BuldingTimeout", Out);
        Assert.Contains("loads SCN09-2DV-P01-00.mp4", Out);
    }

    [Fact]
    public void ApartmentCluesShowTheEndButtonsAndTheFinalSequenceEndsTheScene()
    {
        Start("SceneApartmentSearch");
        // After the 121 s intro, the progress bar is still hidden. Two clues show the entrance end
        // button and fill the bar to 0.4.
        Run("wait 121");
        Assert.False(Find<DNAProgressManager>().Progress.gameObject.activeSelf);
        Assert.True(Active("LocationEntrance"));
        Run("look DNA1", "wait 1.6", "look DNA2", "wait 1.6", "look -");
        Assert.True(Active("LocationEntranceEndButton"));
        Assert.Equal(0.4f, Find<DNAProgressManager>().Progress.fillAmount);

        Run("call ItemSearchLocationComplete.LocationComplete", "wait 0.1");
        Assert.True(Active("LocationWindow"));
        Assert.Contains("loads SCN11-360V-P02-01.mp4", Out);
        Run("wait 121");
        Assert.Contains("loads SCN11-360V-P02-02.mp4", Out);
        // The window's two clues are found after its second clip has loaded.
        Run("look DNA3", "wait 1.6", "look DNA4", "wait 1.6", "look -", "wait 0.1");
        Assert.True(Active("LocationWindowEndButton"));

        Run("call ItemSearchLocationComplete.LocationComplete", "wait 0.1");
        Assert.True(Active("LocationTable"));
        Assert.Contains("loads SCN11-360V-P03-02.mp4", Out);
        Run("wait 122");
        Assert.Equal("SceneOutro", Scene);
    }

    [Fact]
    public void ApartmentWindowCluesDuringItsIntroLeadToTheFinalSequenceWithTheVideoHeard()
    {
        Start("SceneApartmentSearch");
        // Completing the entrance through the manager mutes the video's own audio during the
        // window intro. Here the clues are found within that intro.
        Run("wait 121", "call ApartmentSearchManager.LocationComplete", "wait 0.1");
        Assert.Equal(0f, Find<MediaPlayerCtrl>().AudioSource.volume);
        Run("look DNA3", "wait 1.6", "look DNA4", "wait 1.6", "look -", "wait 29");
        Assert.True(Active("LocationWindowEndButton"));

        Run("call ItemSearchLocationComplete.LocationComplete", "wait 0.1");
        Assert.True(Active("LocationTable"));
        // Moving on to the table brings both the video audio and the synced audio back to full
        // volume.
        Assert.Equal(1f, Find<MediaPlayerCtrl>().AudioSource.volume);
        Assert.Equal(1f, Find<MediaPlayerController>().AudioSourceSync.volume);
    }

    [Fact]
    public void ApartmentLoopsTimeOutToTheNextLocation()
    {
        Start("SceneApartmentSearch");
        // The entrance times out between 149 s and 151 s, and the window 151 s after that.
        Run("wait 149");
        Assert.True(Active("LocationEntrance"));
        Run("wait 2");
        Assert.True(Active("LocationWindow"));
        Assert.Contains("Special name=ApartmentPos1Timeout", Out);
        Run("wait 151");
        Assert.True(Active("LocationTable"));
        Assert.Contains("Special name=ApartmentPos2Timeout", Out);
    }
}
