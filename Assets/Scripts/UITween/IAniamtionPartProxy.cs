/*
 * An animated part's open or closed status, which ChangeStatus toggles, plus paired setters and
 * getters for its in and out durations and delays.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UITween
{
	public interface IAniamtionPartProxy
	{	
		bool IsObjectOpened();
		void ChangeStatus();
		
		void SetAniamtionDurationIn(float duration);
		float GetAnimationDurationIn();
		
		void SetAniamtionDurationOut(float duration);
		float GetAnimationDurationOut();
		
		void SetDelayIn(float delay);
		float GetDelayIn();
		
		void SetDelayOut(float delay);
		float GetDelayOut();
	}
}
