/*
 * Checks that save points are written as chapters start, and read back by continue, new game and
 * the outro. ProgressManager is set before Start to stand for earlier play.
 */
using UnityEngine;
using Xunit;

public class SavePointTests : GameTest
{
    [Fact]
    public void EachChapterRecordsItsSavePointWhenItStarts()
    {
        Start("SceneOpeningSequence");
        // Letting the opening play for 54 s reaches the office and records its save point.
        Run("wait 54");
        Assert.Equal(SavePoints.OFFICE_SCENE, Progress);
        foreach (var chapter in new[] {
            ("SceneWalkingMontage", SavePoints.ROOFTOP_CINEMATIC), ("SceneRooftopObservation", SavePoints.ROOFTOP_SCENE),
            ("SceneWalkingMontage2", SavePoints.APPARTMENT_CINEMATIC), ("SceneApartmentSearch", SavePoints.APPARTMENT_SCENE) })
        {
            // Each Start resets the game's statics, so every chapter records its point as a first
            // scene.
            Start(chapter.Item1);
            Run("wait 0.1");
            Assert.Equal(chapter.Item2, Progress);
        }
    }

    [Fact]
    public void ContinueIn2DLoadsFromTheSavePointThroughLoading3D()
    {
        ProgressManager.SetProgress(SavePoints.APPARTMENT_CINEMATIC);
        Start("Menu2D");
        // The true argument takes the 2D path, which passes through Loading3D.
        Run("call ProgressController.LoadFromProgress true", "wait 0.1");
        Assert.Equal("Loading3D", Scene);
        Run("wait 6");
        Assert.Equal("SceneWalkingMontage2", Scene);
    }

    [Fact]
    public void ContinueIn3DLoadsTheOfficeWithoutTheOpening()
    {
        ProgressManager.SetProgress(SavePoints.OFFICE_SCENE);
        Start("Main", true);
        Run("wait 0.1", "call ProgressController.LoadFromProgress false", "wait 1.2");
        Assert.Equal("SceneOpeningSequence", Scene);
        Run("wait 0.1");
        // The office comes up inside the opening scene, with its examination part already active.
        Assert.True(Active("SceneExamination"));
        Assert.Equal(SavePoints.OFFICE_SCENE, Progress);
    }

    [Fact]
    public void ANewGameClearsTheSavePointAndTheOutroSetsCompletedAndClearsIt()
    {
        ProgressManager.SetProgress(SavePoints.ROOFTOP_SCENE);
        Start("Menu2D");
        Run("call SceneManager2D.StartOpening");
        Assert.Equal(SavePoints.NO_PROGRESS, Progress);

        ProgressManager.SetProgress(SavePoints.APPARTMENT_SCENE);
        Start("SceneOutro");
        Run("wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("Completed"));
        // After 122 s the outro returns to Main, with the save point cleared.
        Run("wait 122");
        Assert.Equal("Main", Scene);
        Assert.Equal(SavePoints.NO_PROGRESS, Progress);
    }
}
