using UnityEngine;

public class AnimEvent : MonoBehaviour {

    public AudioClip shot;

    // Use this for initialization
    void Start () {
   
    }

    // Update is called once per frame
    void Update () {
    }

    /// <summary>
    /// Animation events call this by name, so renaming it breaks the event.
    /// </summary>
    public void TriggerShotAudio() {

        AudioSource source = GetComponent<AudioSource>();

        // Does nothing if the clip or AudioSource is missing.
        if(shot != null && source != null) {
            // see https://docs.unity3d.com/ScriptReference/AudioSource.PlayOneShot.html
            source.PlayOneShot(shot);
        }
    }
}
