/*
 * Shows a world-space pause menu in front of the viewer and hides or freezes scene elements while
 * it is open, then undoes this on Resume. Pause and Resume mirror each other: cover objects, the
 * camera overlay in the rooftop scene, the reticle progress in the apartment scene and the listed
 * objects are switched off or paused, then switched back on. MainController.VRPublishMode decides
 * which overlay or reticle is touched.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseScene : MonoBehaviour 
{
    public GameObject PauseMenuHolder;
    public GameObject PauseMenu3D;
    public GameObject PauseMenu3DCover;
    public Button Restart3D;
    public Button Continue3D;
    public Button Back3D;
    public GameObject[] Cover;

    private ObservationMananger.ZoomLevel current;

    private ObservationMananger ObservationMan;

    public GameObject CameraOverlayCB;
    public GameObject CameraOverlayGVR;

    public GameObject DNAReticelCB;
    public GameObject DNAReticelGVR;

    public GameObject[] TurnOffWhenPaused;

    /// <summary>
    /// Holds one entry per TurnOffWhenPaused object, set to 1 when Pause hid it, so Resume restores
    /// only the objects that were active before pausing.
    /// </summary>
    private int[] TurnedOffWhenPausedFlags;

    void Awake()
    {
        if(TurnOffWhenPaused != null)
        {
            TurnedOffWhenPausedFlags = new int[TurnOffWhenPaused.Length];
            for(int i = 0; i < TurnedOffWhenPausedFlags.Length; i ++)
            {
                TurnedOffWhenPausedFlags[i] = 0;
            }
        }
    }

    public void Pause()
    {
        if(Cover != null)
        {
            for(int i = 0; i < Cover.Length; i ++)
            {
                // Cover objects are hidden whatever their current state, and Resume turns every
                // one of them back on.
                Cover[i].SetActive(false);
            }   
        }

        

        if (SceneManager.GetActiveScene().name.Equals("SceneRooftopObservation"))
        {
            // ObservationMan is assigned only here, and the rooftop branch of Resume uses it, so
            // in that scene Resume depends on Pause having run first.
            ObservationMan = this.GetComponent<ObservationMananger>();
            ObservationMan.ShowingPause = true;
            ObservationMan.OnBackgroundLook();

            if (MainController.VRPublishMode == MainController.VRPublishModes.Cardboard)
            {
                CameraOverlayCB.SetActive(false);
            }

            else if(MainController.VRPublishMode == MainController.VRPublishModes.GearVR)
            {
                CameraOverlayGVR.SetActive(false);
            }
        }

        if(SceneManager.GetActiveScene().name.Equals("SceneApartmentSearch"))
        {
            if (MainController.VRPublishMode == MainController.VRPublishModes.Cardboard)
            {
                DNAReticelCB.GetComponent<DNAProgressManager>().PauseProgress();
            }

            else if(MainController.VRPublishMode == MainController.VRPublishModes.GearVR)
            {
                DNAReticelGVR.GetComponent<DNAProgressManager>().PauseProgress();
            }
        }

        if(TurnOffWhenPaused != null)
        {
            for(int i = 0; i < TurnOffWhenPaused.Length; i ++ )
            {
                if(TurnOffWhenPaused[i].activeInHierarchy)
                {
                    TurnOffWhenPaused[i].SetActive(false);
                    TurnedOffWhenPausedFlags[i] = 1;
                }
            }
        }

        // Finds the holder's yaw around the world origin in the same convention as Unity's
        // eulerAngles.y, where 0 points along +z and 90 points along +x.
        Vector3 directionFromHolder = Vector3.zero - PauseMenuHolder.transform.position;

        float angleToRotate = Mathf.Atan2(directionFromHolder.z, directionFromHolder.x) * Mathf.Rad2Deg;

        // Atan2 gives a math angle, counterclockwise from +x. Adding 180 and subtracting the
        // result from 450 turns it into a clockwise heading in 0..360. With the holder at
        // (0,0,-5), the direction is (0,0,5), atan2 gives 90, and (450-270)%360 = 180, which is
        // the heading of -z.
        angleToRotate = (450.0f - (angleToRotate + 180.0f)) % 360;
        float angleToRotateToClamp = Camera.main.transform.eulerAngles.y - angleToRotate;


        // Swings the holder around the origin by the gap between the camera's yaw and the holder's
        // heading, so the holder ends up where the camera faces. With a camera yaw of 30 and a
        // heading of 180, it turns by -150.
        PauseMenuHolder.transform.RotateAround(Vector3.zero, Vector3.up, angleToRotateToClamp);

        PauseMenu3D.SetActive(true);

        Restart3D.interactable = true;
        Continue3D.interactable = true;
        Back3D.interactable = true;

        PauseMenu3DCover.SetActive(true);
    }

    public void Resume()
    {
        if(Cover != null)
        {
            for(int i = 0; i < Cover.Length; i ++)
            {
                Cover[i].SetActive(true);
            }   
        }
        

        if (SceneManager.GetActiveScene().name.Equals("SceneRooftopObservation"))
        {
            ObservationMan.ShowingPause = false;

        
            if (MainController.VRPublishMode == MainController.VRPublishModes.Cardboard)
            {
                CameraOverlayCB.SetActive(true);
            }

            else if(MainController.VRPublishMode == MainController.VRPublishModes.GearVR)
            {
                CameraOverlayGVR.SetActive(true);
            }
        }

        if(SceneManager.GetActiveScene().name.Equals("SceneApartmentSearch"))
        {
            if (MainController.VRPublishMode == MainController.VRPublishModes.Cardboard)
            {
                DNAReticelCB.GetComponent<DNAProgressManager>().ResumeProgress();
            }

            else if(MainController.VRPublishMode == MainController.VRPublishModes.GearVR)
            {
                DNAReticelGVR.GetComponent<DNAProgressManager>().ResumeProgress();
            }
        }

        if(TurnOffWhenPaused != null)
        {
            for(int i = 0; i < TurnOffWhenPaused.Length; i ++ )
            {
                // Flags are reset here, so an object is marked only by the Pause that hid it.
                if(TurnedOffWhenPausedFlags[i] == 1)
                {
                    TurnOffWhenPaused[i].SetActive(true);
                    TurnedOffWhenPausedFlags[i] = 0;
                }
            }
        }

        PauseMenu3DCover.SetActive(false);        
        
        Restart3D.interactable = false;
        Continue3D.interactable = false;
        Back3D.interactable = false;

        PauseMenu3D.SetActive(false);
    }

    /// <summary>
    /// These two methods toggle only the three buttons and leave the menu and its cover as they
    /// are.
    /// </summary>
    public void DisableInteractive()
    {
        Restart3D.interactable = false;
        Continue3D.interactable = false;
        Back3D.interactable = false;
    }    

    public void ActivateInteractive()
    {
        Restart3D.interactable = true;
        Continue3D.interactable = true;
        Back3D.interactable = true;
    }

}
