/*
 * Pulses the alpha of two window images together after a random start delay. It moves t back and
 * forth between 0 and PulseSpeed, then maps t/PulseSpeed through PulseCurve onto the range
 * MinAlpha..1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PulsingWindowEffect : MonoBehaviour {
	public Image WindowLeftCanvas;
	public Image WindowRightCanvas;

	public float MinAlpha = 0.5f;
	private float minAlpha;

	public float MinDelay = 0.05f;
	public float MaxDelay = 0.35f;
	private float delay;

	public float PulseSpeed = 1;
	public AnimationCurve PulseCurve;

	private float t;
	private bool forward;

	private Color color = Color.white;

	private bool init;

	private Coroutine pulseRoutine;

	// Use this for initialization
	void Awake () {
		minAlpha = MinAlpha;
		delay = UnityEngine.Random.Range(MinDelay, MaxDelay);
		// t starts at PulseSpeed and counts down, so the first pulse begins at the curve's end
		// value.
		t = PulseSpeed;
		forward = false;

		init = true;
	}

	void OnEnable () {
		if(init)
		{
			// Each enable restarts the routine, which waits the same delay again but keeps the t
			// and forward values it had before.
			pulseRoutine = StartCoroutine(PulseImage());
		}
	}

	void OnDisable () {
		if(pulseRoutine != null)
		{
			StopCoroutine(pulseRoutine);
			pulseRoutine = null;
		}
	}
	
	private IEnumerator PulseImage () {
		yield return new WaitForSeconds(delay);
		while(true)
		{
			// With MinAlpha at 0.5 and a curve value of 0.5, the alpha is 0.75.
			color.a = Mathf.Lerp(minAlpha, 1f, PulseCurve.Evaluate(t/PulseSpeed));

			if(forward)
			{
				if(t < PulseSpeed)
				{
					t += Time.deltaTime;
				}
				else
				{
					t = PulseSpeed;
					forward = false;
				}
			}
			else
			{
				if(t > 0)
				{
					t -= Time.deltaTime;
				}
				else
				{
					t = 0;
					forward = true;
				}
			}
			
			WindowLeftCanvas.color = WindowRightCanvas.color = color;
			yield return null;
		}
	}
}
