/*
 * Switches between a single mono sphere and a flipped left/right sphere pair, and starts an audio
 * clip in step with the video on the MediaPlayerCtrl of the same object. PlayAudioSync only queues
 * the clip, and Update starts it once the player's seek position passes 110.
 */
using UnityEngine;

public class MediaPlayerController : MonoBehaviour 
{
	public AudioSource AudioSourceSync;

	public GameObject Sphere;
	public GameObject SphereL;
	public GameObject SphereR;
    public GameObject SphereLFlipped;
    public GameObject SphereRFlipped; 

    private MediaPlayerCtrl MediaPlayer;
    private bool AudioQueued = false;

	// Use this for initialization
	void Start () {
        MediaPlayer = this.GetComponent<MediaPlayerCtrl>();
	}

	public void SetStereo () {
		Sphere.SetActive(false);
        SphereLFlipped.SetActive(true);
        SphereRFlipped.SetActive(true);
        SphereL.SetActive(false);
        SphereR.SetActive(false);
	}

    public void SetMono () {
        SphereLFlipped.SetActive(false);
        SphereRFlipped.SetActive(false);
        SphereL.SetActive(false);
        SphereR.SetActive(false);
        Sphere.SetActive(true);
    }

	public void PlayAudioSync (AudioClip clip)
    {
		AudioSourceSync.clip = clip;
        AudioQueued = true;
	}
	
	void Update ()
    {
        if (AudioQueued && MediaPlayer.GetSeekPosition() > 110)
        {
            AudioSourceSync.Play();
            // Starts the clip a tenth of a second behind the video position; a seek position of
            // 2000 gives a clip time of 1.9.
            AudioSourceSync.time = MediaPlayer.GetSeekPosition() / 1000.0f - 0.1f;
            
            AudioQueued = false;
        }
	}
}
