/*
 * Tests AudioManager on an empty scene, moving time forward with Host.Run and checking isPlaying,
 * volume and time on the sources, plus the PlaySoundTrack lines in Out.
 */
using UnityEngine;
using Xunit;

/// <summary>AudioManager's rules: fades, the soundtrack's delay and queue, and synced audio.</summary>
public class AudioManagerTests : GameTest
{
    /// <summary>
    /// Each source is on its own new object, with a clip of the given length (10 s by default); its
    /// starting volume is the level a fade-in rises to.
    /// </summary>
    static AudioSource Source(string name, float volume, float length = 10f)
    {
        AudioSource source = new GameObject(name).AddComponent<AudioSource>();
        source.clip = new AudioClip(name, length);
        source.volume = volume;
        return source;
    }

    /// <summary>
    /// xUnit runs this before each test; the 0.05 s run lets the AudioManager start before the test
    /// uses it.
    /// </summary>
    public AudioManagerTests()
    {
        StartEmpty();
        new GameObject("AudioManager").AddComponent<AudioManager>();
        Host.Run(0.05f);
    }

    [Fact]
    public void FadeInStartsAfterItsDelayUpToTheOwnVolumeAndFadeOutStops()
    {
        AudioSource source = Source("ambience", 0.8f);
        // This starts playing after a 0.5 s delay and fades over 1 s. At 1.0 s it is halfway, near
        // 0.4 of the 0.8 target, and by 2.0 s it is at 0.8.
        AudioManager.FadeIn(source, 1f, 0.5f);
        Host.Run(0.4f);
        Assert.False(source.isPlaying);
        Host.Run(0.6f);
        Assert.True(source.isPlaying);
        Assert.InRange(source.volume, 0.3f, 0.6f);
        Host.Run(1f);
        Assert.Equal(0.8f, source.volume);

        AudioManager.FadeOut(source, 0.5f);
        Host.Run(0.6f);
        Assert.False(source.isPlaying);
        Assert.Equal(0f, source.volume);
        // The fade-in goes back to 0.8 rather than 0, so the target volume survives the fade-out
        // that left the source at 0.
        AudioManager.FadeIn(source, 0.2f);
        Host.Run(0.3f);
        Assert.Equal(0.8f, source.volume);
    }

    [Fact]
    public void TheQueuedSoundtrackFollowsOnlyASoundtrackThatPlayedToItsEnd()
    {
        AudioManager.PlaySoundTrack(new Soundtrack(new AudioClip("intro", 2f), 1f, 1f, false));
        AudioManager.QueueSoundTrack(new AudioClip("office", 5f), 0.5f, true);
        Host.Run(1.5f);
        Assert.Contains("PlaySoundTrack intro", Out);
        // The 2 s intro has run 1.5 s. The 3 s spent paused does not count toward its end, so the
        // queued track waits. The 2 s after resuming cover the 0.5 s that remain.
        AudioManager.PauseSoundTrack();
        Host.Run(3f);
        Assert.DoesNotContain("PlaySoundTrack office", Out);
        AudioManager.ResumeSoundTrack();
        Host.Run(2f);
        Assert.Contains("PlaySoundTrack office", Out);

        AudioManager.PlaySoundTrack(new Soundtrack(new AudioClip("loop", 2f), 1f));
        AudioManager.QueueSoundTrack(new AudioClip("never", 5f), 0.5f, true);
        // Fading the soundtrack out ends it before its clip finishes, so the queued track is
        // dropped.
        AudioManager.FadeOutSoundTrack(0.5f);
        Host.Run(3f);
        Assert.DoesNotContain("PlaySoundTrack never", Out);
    }

    [Fact]
    public void SyncedAudioWaitsForAJustLoadedClipOrFollowsAPlayingOneAndPausesWithTheScene()
    {
        MediaPlayerCtrl video = new GameObject("Video").AddComponent<MediaPlayerCtrl>();
        AudioSource voice = Source("voice", 1f, 60f), score = Source("score", 1f, 60f);
        video.Load("scene.mp4");
        AudioManager.PlaySyncedAudio(video, voice, false);
        // The video was only just loaded, so the synced voice waits. After 0.2 s it plays about
        // 0.1 s behind the video's seek position, which is given in milliseconds.
        Host.Run(0.1f);
        Assert.False(voice.isPlaying);
        Host.Run(0.1f);
        Assert.True(voice.isPlaying);
        Assert.InRange(voice.time, video.GetSeekPosition() / 1000f - 0.12f, video.GetSeekPosition() / 1000f - 0.08f);

        Host.Run(1f);
        // The video is already playing, so this source starts at once at exactly the video's
        // position.
        AudioManager.PlaySyncedAudio(video, new[] { score }, true);
        Assert.True(score.isPlaying);
        Assert.Equal(video.GetSeekPosition() / 1000f, score.time);

        AudioManager.PauseContinuingAudio();
        Assert.False(voice.isPlaying);
        Assert.False(score.isPlaying);
        AudioManager.ResumeContinuingAudio();
        Assert.True(voice.isPlaying);
        // ResetAllAudio stops the score as well, which PauseContinuingAudio also covered.
        AudioManager.ResetAllAudio();
        Assert.False(score.isPlaying);
    }
}
