using UnityEngine;

/// <summary>
/// A soundtrack for AudioManager: the clip, its volume, the delay before it starts, whether it
/// loops, and how long it fades in.
/// </summary>
public class Soundtrack
{
    public AudioClip clip;
    public float volume;
    public float delay;
    public bool loop;
    public float fadeIn;

    public Soundtrack(AudioClip clip, float volume, float delay = 0f, bool loop = false, float fadeIn = 0f)
    {
        this.clip = clip;
        this.volume = volume;
        this.delay = delay;
        this.loop = loop;
        this.fadeIn = fadeIn;
    }
}
