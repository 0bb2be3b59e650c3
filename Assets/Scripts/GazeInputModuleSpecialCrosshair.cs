/*
 * Each frame, reads the current raycast from the sibling GazeInputModuleSpecial, picks a reticle
 * icon by the tag of the last object hit, sets that icon's alpha and its gazing or default state,
 * and eases the reticle's local z toward a target distance. The static DisplayCrosshair flag turns
 * the whole reticle on or off and can be changed from other scripts. Awake caches the input module
 * and the parent object that serves as the head, and Update depends on both.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(GazeInputModuleSpecial))]
public class GazeInputModuleSpecialCrosshair : MonoBehaviour
{
    /// <summary>
    /// Static, so one value is shared by every instance; LoadingAnimation clears it while loading
    /// and sets it again afterwards.
    /// </summary>
    public static bool DisplayCrosshair = true;

    public Transform Reticle;
    /// <summary>
    /// ReticleTags[i] pairs with Reticles[i], so Reticles needs at least as many entries as
    /// ReticleTags; Reticles[0] is the fallback when no tag matches.
    /// </summary>
    public string[] ReticleTags;
    public ReticleIconManager[] Reticles;

    public bool requireActiveZone = true;

    private GazeInputModuleSpecial gazeInputModule;

    private Color ReticleOriginalColour;
    private float ReticleOriginalZ;
    private float ReticleTargetZ;
    /// <summary>
    /// Never assigned here, so the faded alpha stays 0.
    /// </summary>
    private float Alphafaded;
    /// <summary>
    /// Each frame the z position moves one fifteenth of its remaining gap; the same value is passed
    /// to SetAlpha as its rate.
    /// </summary>
    private float TranisitionRateDivider = 15f;
    private float AlphaPartialfaded = 0.5f;
    private float AlphaNotfaded = 0.8f;
    private GameObject CameraHead;

    private void Awake()
    {
        gazeInputModule = GetComponent<GazeInputModuleSpecial>();
        // Needs a parent; distances are measured from the parent's position.
        CameraHead = gameObject.transform.parent.gameObject;
    }

    private void Start()
    {
        // Hide the reticle
        Reticle.gameObject.SetActive(false);
    }

    /// <summary>
    /// Updated only on a valid hit, so a miss keeps showing the icon chosen for the previous hit.
    /// </summary>
    private string LastHitTag = "xxxxxxxxxxxxxxx"; // arbitrary length > any tag length

    private void Update()
    {
        Reticle.gameObject.SetActive(DisplayCrosshair);

        if (DisplayCrosshair)
        {
            var result = gazeInputModule.CurrentRaycast;
            ReticleIconManager ActiveReticle = GetActivateCurrentReticle(result);

            // If we hit something, handle the reticle-related state changes.
            if (result.isValid && result.gameObject.tag == "NoReticle")
            {
                SetReticleAlpha(Alphafaded, ActiveReticle);
            }
            else if (!requireActiveZone || gazeInputModule.isLookingAtUIActiveZone || ActiveReticle.AlwaysOn)
            {
                // Hits on an object named "Cover" or on layer 10 get partial alpha instead of
                // full, unless the icon is AlwaysOn.
                if (ActiveReticle.AlwaysOn ||(result.isValid && result.gameObject.name != "Cover" && result.gameObject.layer != 10))
                {
                    SetReticleAlpha(AlphaNotfaded, ActiveReticle);
                }
                else
                {
                    SetReticleAlpha(AlphaPartialfaded, ActiveReticle);
                }
            }
            else
            {
                SetReticleAlpha(Alphafaded, ActiveReticle);
            }

            // Set distance and position of the reticle according to the raycast results
            float distanceToReticle=0;
             if (result.isValid && result.gameObject.name != "Cover" && result.gameObject.tag != "NoReticle" && ActiveReticle.FloatToTarget)
            {
              // Example: a hit 4 units from the head with DistanceToTarget 0.9 gives a target of
              // 3.6.
              distanceToReticle = Vector3.Distance(CameraHead.transform.position, gazeInputModule.CurrentRaycast.worldPosition) * ActiveReticle.DistanceToTarget;
            }
            else
            {
                distanceToReticle = ActiveReticle.DefaultDistance;
            }

            SetReticleDistance(distanceToReticle);
            
            if (result.isValid && result.gameObject.name != "Cover" && result.gameObject.layer != 10  &&  result.gameObject.tag != "NoReticle")
            {
                // The gazing state follows the same exclusions as the full-alpha case, plus the
                // NoReticle tag.
                ActiveReticle.SetGazing(gazeInputModule.GazeProgress);
            }
            else
            {
                ActiveReticle.SetDefault();
            }
        }
    }

    /// <summary>
    /// Turns off every icon that has a tag, then turns on only the match; when several tags match,
    /// the last one wins.
    /// </summary>
    ReticleIconManager GetActivateCurrentReticle(RaycastResult result)
    {
        ReticleIconManager Retic = Reticles[0];

        if (result.isValid)
        {
            LastHitTag = result.gameObject.tag;
        }

        for (int i = 0; i < ReticleTags.Length; i++)
        {
            Reticles[i].gameObject.SetActive(false);

            if (ReticleTags[i] == LastHitTag)
            {
                Retic = Reticles[i];
            }
        }

        Retic.gameObject.SetActive(true);

        return Retic;
    }

    private void SetReticleDistance(float z)
    {
        ReticleTargetZ = z;

        // Set the reticle distance. To achieve a screen-door effect on distant reticles, we gradually change their z position
        Vector3 reticlelocalpos = Reticle.localPosition;
        // Example: current z 2 and target 5 give 2 + 3 / 15 = 2.2 this frame.
        float newZVal = reticlelocalpos.z + (ReticleTargetZ - reticlelocalpos.z) / TranisitionRateDivider;
        Reticle.localPosition = new Vector3(reticlelocalpos.x , reticlelocalpos.y , newZVal);
    }

    private void SetReticleAlpha(float a, ReticleIconManager ret)
    {
        ret.SetAlpha(a, TranisitionRateDivider);
    }
}
