/*
 * Switches a gaze reticle between its default rings and a gaze progress fill, and fades the
 * default rings toward a target alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReticleIconManager : MonoBehaviour {
	public bool AlwaysOn = false;


	public GameObject DefaultOuter;
	public GameObject DefaultInner;
	public GameObject GazeBG;
	public GameObject GazeFG;

	public Color DefaultOuterColour;
	public Color DefaultInnerColour;

	public bool FloatToTarget = true;

	public float DefaultDistance = 0.2f;
	public float DistanceToTarget = 0.98f;

	private float TargetAlpha;
	// Use this for initialization
	void Start () {

	}
	public void SetDefault()
	{
		DefaultOuter.SetActive(true);
		DefaultInner.SetActive(true);
		GazeBG.SetActive(false);
		GazeFG.SetActive(false);
	}
	public void SetGazing(float progress)
	{
		DefaultOuter.SetActive(false);
		DefaultInner.SetActive(false);
		GazeBG.SetActive(true);
		GazeFG.SetActive(true);
		// progress is the fill fraction of the foreground image, where 0 is empty and 1 is full.
		GazeFG.GetComponent<Image>().fillAmount = progress;
	}

	public void SetAlpha(float a, float TranisitionRateDivider)
	{
		// Each call moves TargetAlpha one divider-th of the way toward a, so repeated calls ease
		// in. Going from 0 toward 1 with a divider of 4 gives 0.25, then 0.4375. A divider of 1
		// jumps straight to a.
		TargetAlpha = TargetAlpha + (a-TargetAlpha)/ TranisitionRateDivider;
		DefaultOuter.GetComponent<Image>().color = new Color(DefaultOuterColour.r,DefaultOuterColour.g,DefaultOuterColour.b,DefaultOuterColour.a*TargetAlpha);
		DefaultInner.GetComponent<Image>().color = new Color(DefaultInnerColour.r,DefaultInnerColour.g,DefaultInnerColour.b,DefaultInnerColour.a*TargetAlpha);
	}
}
