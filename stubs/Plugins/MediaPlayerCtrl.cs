// Stand-in for the video player plug-in's MediaPlayerCtrl: it decodes and renders nothing, but
// keeps a clip's state and position as time passes.
using System.Collections.Generic;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }

    /// <summary>Seconds that a clip lasts, unless Lengths names it.</summary>
    public static float DefaultLength = 120f;
    public static readonly Dictionary<string, float> Lengths = new Dictionary<string, float>();
    /// <summary>Files that the device can't decode: they go to ERROR.</summary>
    public static readonly HashSet<string> Undecodable = new HashSet<string>();

    public bool m_bLoop;
    public PlaybackAsyncCallback OnEnd;
    [System.NonSerialized]
    public AudioSource AudioSource;

    MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
    string file;
    float position, length;
    bool starting;

    void Awake() { AudioSource = GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>(); }

    /// <summary>The clip starts on the next frame.</summary>
    public void Load(string fileName)
    {
        System.Console.WriteLine("[video] " + name + " loads " + fileName);
        file = fileName;
        position = 0f;
        state = MEDIAPLAYER_STATE.NOT_READY;
        starting = true;
        if (!Lengths.TryGetValue(fileName, out length)) length = DefaultLength;
    }

    public void Play()
    {
        if (state != MEDIAPLAYER_STATE.PAUSED && state != MEDIAPLAYER_STATE.STOPPED) return;
        System.Console.WriteLine("[video] " + name + " plays");
        state = MEDIAPLAYER_STATE.PLAYING;
    }

    public void Pause()
    {
        if (state != MEDIAPLAYER_STATE.PLAYING) return;
        System.Console.WriteLine("[video] " + name + " pauses");
        state = MEDIAPLAYER_STATE.PAUSED;
    }

    public void Stop() { state = MEDIAPLAYER_STATE.STOPPED; position = 0f; }

    public MEDIAPLAYER_STATE GetCurrentState() { return state; }

    /// <summary>In milliseconds.</summary>
    public int GetSeekPosition() { return (int)(position * 1000f); }

    public int GetVideoWidth() { return HasPicture() ? 3840 : 0; }

    public int GetVideoHeight() { return HasPicture() ? 2160 : 0; }

    bool HasPicture() { return state != MEDIAPLAYER_STATE.NOT_READY && state != MEDIAPLAYER_STATE.ERROR; }

    void Update()
    {
        if (starting)
        {
            starting = false;
            state = Undecodable.Contains(file) ? MEDIAPLAYER_STATE.ERROR : MEDIAPLAYER_STATE.PLAYING;
            return;
        }
        if (state != MEDIAPLAYER_STATE.PLAYING) return;
        position += Time.unscaledDeltaTime;
        if (position < length) return;
        if (m_bLoop) { position -= length; return; }
        position = length;
        state = MEDIAPLAYER_STATE.END;
        System.Console.WriteLine("[video] " + name + " ends " + file);
        if (OnEnd != null) OnEnd();
    }
}
