using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Owns the soundtrack's AudioSource, the audio that plays in step with a video, and the fades.
/// One is placed in each 3D scene; the static methods use the newest instance, as TransitionManager
/// does.
/// </summary>
public class AudioManager : MonoBehaviour
{
    static AudioManager Instance;

    AudioSource SoundTrackSource;
    Coroutine SoundTrackRoutine;
    Soundtrack QueuedSoundTrack;
    bool SoundTrackStarted;
    bool SoundTrackPaused;

    /// <summary>
    /// Synced sources waiting for their video to start, and every synced source started so far.
    /// </summary>
    List<KeyValuePair<MediaPlayerCtrl, AudioSource>> PendingSyncedAudio = new List<KeyValuePair<MediaPlayerCtrl, AudioSource>>();
    List<AudioSource> ContinuingAudio = new List<AudioSource>();

    /// <summary>
    /// The volume each source had before its first fade, which FadeIn brings it back up to.
    /// </summary>
    Dictionary<AudioSource, float> SourceVolumes = new Dictionary<AudioSource, float>();

    void Awake()
    {
        SoundTrackSource = gameObject.AddComponent<AudioSource>();
        Instance = this;
    }

    public static void PlaySoundTrack(Soundtrack soundtrack)
    {
        PlaySoundTrack(soundtrack, null);
    }

    /// <summary>
    /// With a video, the soundtrack's delay counts on the video's clock instead of game time.
    /// </summary>
    public static void PlaySoundTrack(Soundtrack soundtrack, MediaPlayerCtrl video)
    {
        Instance.StopSoundTrackRoutine();
        Instance.SoundTrackSource.Stop();
        Instance.QueuedSoundTrack = null;
        Instance.SoundTrackRoutine = Instance.StartCoroutine(Instance.DoPlaySoundTrack(soundtrack, video));
    }

    IEnumerator DoPlaySoundTrack(Soundtrack soundtrack, MediaPlayerCtrl video)
    {
        SoundTrackStarted = false;
        SoundTrackPaused = false;

        if (video != null)
        {
            while (video.GetSeekPosition() < soundtrack.delay * 1000f)
                yield return null;
        }
        else if (soundtrack.delay > 0f)
        {
            yield return new WaitForSeconds(soundtrack.delay);
        }

        Debug.Log("AudioManager PlaySoundTrack " + soundtrack.clip.name);
        SoundTrackSource.clip = soundtrack.clip;
        SoundTrackSource.loop = soundtrack.loop;
        SoundTrackSource.volume = soundtrack.fadeIn > 0f ? 0f : soundtrack.volume;
        SoundTrackSource.Play();
        SoundTrackStarted = true;

        yield return DoFade(SoundTrackSource, soundtrack.volume, soundtrack.fadeIn);
    }

    public static void PauseSoundTrack()
    {
        Instance.SoundTrackPaused = true;
        Instance.SoundTrackSource.Pause();
    }

    public static void ResumeSoundTrack()
    {
        Instance.SoundTrackPaused = false;
        Instance.SoundTrackSource.UnPause();
    }

    public static void StopSoundTrack()
    {
        Instance.StopSoundTrackRoutine();
        Instance.QueuedSoundTrack = null;
        Instance.SoundTrackSource.Stop();
    }

    public static void FadeOutSoundTrack(float duration, float delay = 0f)
    {
        Instance.StopSoundTrackRoutine();
        Instance.QueuedSoundTrack = null;
        Instance.SoundTrackRoutine = Instance.StartCoroutine(Instance.DoFadeOut(Instance.SoundTrackSource, duration, delay));
    }

    /// <summary>
    /// Played when the current soundtrack reaches its end.
    /// </summary>
    public static void QueueSoundTrack(AudioClip clip, float volume, bool loop)
    {
        Instance.QueuedSoundTrack = new Soundtrack(clip, volume, 0f, loop);
    }

    public static void ResetAllAudio()
    {
        // The 2D menu has no AudioManager of its own; a previous scene's is gone with its scene.
        if (Instance == null)
            return;

        Instance.StopAllSyncedAudio();
        StopSoundTrack();
    }

    void StopSoundTrackRoutine()
    {
        if (SoundTrackRoutine != null)
            StopCoroutine(SoundTrackRoutine);
        SoundTrackRoutine = null;
    }

    void StopAllSyncedAudio()
    {
        foreach (AudioSource source in ContinuingAudio)
        {
            source.Stop();
        }
        ContinuingAudio.Clear();
        PendingSyncedAudio.Clear();
    }

    /// <summary>
    /// videoPlaying: true when the video already plays, so the sources start at once at its
    /// position; false when it was just loaded, so they wait until the new clip has passed 110 ms,
    /// as MediaPlayerController.PlayAudioSync does.
    /// </summary>
    public static void PlaySyncedAudio(MediaPlayerCtrl video, AudioSource source, bool videoPlaying)
    {
        if (videoPlaying)
            Instance.StartSyncedAudio(video, source, 0f);
        else
            Instance.PendingSyncedAudio.Add(new KeyValuePair<MediaPlayerCtrl, AudioSource>(video, source));
    }

    public static void PlaySyncedAudio(MediaPlayerCtrl video, AudioSource[] sources, bool videoPlaying)
    {
        foreach (AudioSource source in sources)
        {
            PlaySyncedAudio(video, source, videoPlaying);
        }
    }

    public static void PlaySyncedAudioContinue(MediaPlayerCtrl video, AudioSource source)
    {
        PlaySyncedAudio(video, source, false);
    }

    void StartSyncedAudio(MediaPlayerCtrl video, AudioSource source, float offset)
    {
        source.Play();
        source.time = Mathf.Max(video.GetSeekPosition() / 1000.0f - offset, 0f);
        if (!ContinuingAudio.Contains(source))
            ContinuingAudio.Add(source);
    }

    /// <summary>
    /// Synced audio pauses and resumes with its scene, so that it stays in step with the video.
    /// </summary>
    public static void PauseContinuingAudio()
    {
        PauseAudio(Instance.ContinuingAudio.ToArray());
    }

    public static void ResumeContinuingAudio()
    {
        ResumeAudio(Instance.ContinuingAudio.ToArray());
    }

    public static void PauseAudio(AudioSource[] sources)
    {
        foreach (AudioSource source in sources)
        {
            if (source.isPlaying)
                source.Pause();
        }
    }

    public static void ResumeAudio(AudioSource[] sources)
    {
        foreach (AudioSource source in sources)
        {
            source.UnPause();
        }
    }

    /// <summary>
    /// Starts a stopped source after the delay and brings it up to its own volume.
    /// </summary>
    public static void FadeIn(AudioSource source, float duration, float delay = 0f)
    {
        Instance.StartCoroutine(Instance.DoFadeIn(source, duration, delay));
    }

    public static void FadeIn(AudioSource[] sources, float duration, float delay = 0f)
    {
        foreach (AudioSource source in sources)
        {
            FadeIn(source, duration, delay);
        }
    }

    /// <summary>
    /// Takes the source down to 0 after the delay, then stops it.
    /// </summary>
    public static void FadeOut(AudioSource source, float duration, float delay = 0f)
    {
        Instance.StartCoroutine(Instance.DoFadeOut(source, duration, delay));
    }

    public static void FadeOut(AudioSource[] sources, float duration, float delay = 0f)
    {
        foreach (AudioSource source in sources)
        {
            FadeOut(source, duration, delay);
        }
    }

    float OwnVolume(AudioSource source)
    {
        if (!SourceVolumes.ContainsKey(source))
            SourceVolumes[source] = source.volume;
        return SourceVolumes[source];
    }

    IEnumerator DoFadeIn(AudioSource source, float duration, float delay)
    {
        float volume = OwnVolume(source);
        source.volume = 0f;

        yield return new WaitForSeconds(delay);

        if (!source.isPlaying)
            source.Play();

        yield return DoFade(source, volume, duration);
    }

    IEnumerator DoFadeOut(AudioSource source, float duration, float delay)
    {
        OwnVolume(source);

        yield return new WaitForSeconds(delay);

        yield return DoFade(source, 0f, duration);

        source.Stop();
    }

    /// <summary>
    /// Moves the volume to the target over the duration in unscaled, clamped time, as the
    /// transitions do.
    /// </summary>
    IEnumerator DoFade(AudioSource source, float target, float duration)
    {
        float start = source.volume;
        float t = 0f;
        while (t < 1f && duration > 0f)
        {
            yield return new WaitForEndOfFrame();
            t = Mathf.Clamp01(t + Mathf.Clamp(Time.unscaledDeltaTime, 0.00001f, 0.3f) / duration);
            source.volume = Mathf.Lerp(start, target, t);
        }
        source.volume = target;
    }

    void Update()
    {
        for (int i = PendingSyncedAudio.Count - 1; i >= 0; i--)
        {
            MediaPlayerCtrl video = PendingSyncedAudio[i].Key;
            if (video.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING && video.GetSeekPosition() > 110)
            {
                StartSyncedAudio(video, PendingSyncedAudio[i].Value, 0.1f);
                PendingSyncedAudio.RemoveAt(i);
            }
        }

        // The queued soundtrack follows only a soundtrack that played to its end, not one that is
        // paused or waiting for its delay.
        if (QueuedSoundTrack != null && SoundTrackStarted && !SoundTrackPaused && !SoundTrackSource.isPlaying)
        {
            Soundtrack next = QueuedSoundTrack;
            QueuedSoundTrack = null;
            PlaySoundTrack(next);
        }
    }
}
