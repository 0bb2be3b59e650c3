/*
 * Exercises the smaller components one at a time, either built in an empty scene or found in a
 * started scene. Frames are advanced with Host.Run, and file loads run as coroutines on a runner
 * object.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The small scripts, on objects made in an empty scene or in the game's scenes.</summary>
public class ScriptTests : GameTest
{
    /// <summary>
    /// Any MonoBehaviour can run coroutines, so a LocalController on a new object serves as the
    /// runner.
    /// </summary>
    static MonoBehaviour EmptyScene()
    {
        StartEmpty();
        return new GameObject("Runner").AddComponent<LocalController>();
    }

    static WWWFile Load(WWWFile file, string name, string live, MonoBehaviour runner)
    {
        // The cache path is passed with a trailing slash. 0.1 s of frames is given for the
        // coroutine to finish before the file is returned.
        runner.StartCoroutine(file.Load(name, live, Application.temporaryCachePath + "/", runner));
        Host.Run(0.1f);
        return file;
    }

    [Fact]
    public void WWWFileLoadsFromBaseLiveAndCacheAndCachesWhatItLoaded()
    {
        MonoBehaviour runner = EmptyScene();
        string live = Serve("live.txt", "from live");

        // The server only serves live.txt, so content.xml has to come from the base, and is then
        // written to the cache.
        WWWFile fromBase = Load(new WWWFile(), "content.xml", live, runner);
        Assert.True(fromBase.Downloaded);
        Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, "content.xml")));
        Assert.Contains("content.xml Loaded From Base", Out);

        WWWFile fromLive = Load(new WWWFile(), "live.txt", live, runner);
        Assert.Equal("from live", File.ReadAllText(Path.Combine(Application.temporaryCachePath, "live.txt")));

        // The second load of live.txt finds the cached copy and does not download again.
        WWWFile fromCache = Load(new WWWFile(), "live.txt", live, runner);
        Assert.False(fromCache.Downloaded);
        Assert.Contains("live.txt Loaded From Cache", Out);

        // A name that is neither served nor cached leaves the file invalid.
        WWWFile missing = Load(new WWWFile(), "missing.txt", live, runner);
        Assert.False(missing.IsValid);

        // In PNG's header, width and height are big-endian at bytes 16 and 20. Setting bytes 19
        // and 23 therefore gives a 4 by 2 image, which the loader reads from the cache.
        byte[] png = new byte[24];
        new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }.CopyTo(png, 0);
        png[19] = 4;
        png[23] = 2;
        File.WriteAllBytes(Path.Combine(Application.temporaryCachePath, "image.png"), png);
        WWWFileImage image = (WWWFileImage)Load(new WWWFileImage(), "image.png", live, runner);
        Assert.Equal(4f, image.sprite.rect.width);
        Assert.Equal(2f, image.sprite.rect.height);
    }

    [Fact]
    public void AnimEventPlaysItsShotAndClearPrefsEditorClearsThePrefs()
    {
        StartEmpty();
        GameObject go = new GameObject("Shot");
        AudioSource source = go.AddComponent<AudioSource>();
        AnimEvent anim = go.AddComponent<AnimEvent>();
        anim.shot = new AudioClip("shot", 1f);
        anim.TriggerShotAudio();
        Assert.True(source.isPlaying);

        PlayerPrefs.SetInt("Progress", 40);
        ClearPrefsEditor clear = go.AddComponent<ClearPrefsEditor>();
        clear.ClearPlayerPrefs = true;
        // One frame with the flag set clears the prefs and turns the flag back off.
        Host.Run(0.1f);
        Assert.Equal(0, PlayerPrefs.GetInt("Progress"));
        Assert.False(clear.ClearPlayerPrefs);
    }

    [Fact]
    public void MediaPlayerControllerShowsStereoOrMonoAndStartsItsAudioInStep()
    {
        Start("SceneWalkingMontage");
        Run("wait 0.1");
        // The scene starts in stereo. SetMono swaps to the single sphere and hides both L spheres.
        Assert.True(Active("SphereLFlipped"));
        Assert.False(Active("Sphere"));

        MediaPlayerController sphere = Find<MediaPlayerController>();
        sphere.SetMono();
        Assert.True(Active("Sphere"));
        Assert.False(Active("SphereLFlipped"));
        Assert.False(Active("SphereL"));

        Find<MediaPlayerCtrl>().Load("clip.mp4");
        sphere.PlayAudioSync(new AudioClip("sync", 60f));
        // The synced audio has not started after 0.1 s but is playing after 0.2 s, only slightly
        // in. So it starts after a delay, and from near its beginning.
        Run("wait 0.1");
        Assert.False(sphere.AudioSourceSync.isPlaying);
        Run("wait 0.1");
        Assert.True(sphere.AudioSourceSync.isPlaying);
        Assert.InRange(sphere.AudioSourceSync.time, 0.01f, 0.1f);
    }

    [Fact]
    public void StereoCGVisualSyncKeepsItsObjectsWhereTheyStandAndMovesThemWithTheHead()
    {
        StartEmpty();
        GameObject head = new GameObject("Head");
        head.transform.position = new Vector3(0f, 1.5f, 0f);
        GameObject item = new GameObject("Item");
        item.transform.position = new Vector3(0f, 0f, 5f);
        StereoCGVisualSync sync = new GameObject("Sync").AddComponent<StereoCGVisualSync>();
        sync.CameraHeadCB = head;
        sync.CameraHeadVR = head;
        sync.SyncObjects = new[] { item };
        // The item keeps its place on the first frame. Moving the head 1 along x then moves the
        // item by the same 1.
        Host.Run(0.1f);
        Assert.Equal(new Vector3(0f, 0f, 5f), item.transform.position);
        head.transform.position = new Vector3(1f, 1.5f, 0f);
        Host.Run(0.1f);
        Assert.Equal(new Vector3(1f, 0f, 5f), item.transform.position);
    }

    [Fact]
    public void FPSDisplayAndFPSGraphShowTheRate()
    {
        Start("Main", true);
        Run("wait 0.1", "call IntroMenuManager.DebugOn", "wait 0.5");
        // The FPS text must match 60 to one decimal place.
        Assert.Equal(60f, float.Parse(Find<FPSDisplay>().Text.text), 1);
        FPSGraph graph = Find<FPSGraph>();
        Assert.Equal("60", graph.Text.text);
        Assert.Contains("CPU: " + OVRPlugin.cpuLevel, graph.ExtraText.text);
        Texture2D texture = (Texture2D)graph.GraphImage.texture;
        // Half a second in, the rightmost column at row 50 is green, while the leftmost is still
        // clear.
        Assert.Equal(Color.green, texture.GetPixel(199, 50));
        Assert.Equal(Color.clear, texture.GetPixel(0, 50));
    }
}
