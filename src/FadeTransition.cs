/*
 * Fades an AlphaChannel on its own object from one alpha to another over a given duration, and can
 * destroy the object at the end. begin is dispatched before the first frame and complete after the
 * last. transit stores the settings and restarts the fade, stopping any fade already running.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class FadeTransition : MonoBehaviour {
	public readonly Signal0 begin = new Signal0();
	public readonly Signal0 complete = new Signal0();
	
	float defaultTransitionTime = (float) Scorecard.scorecardTransitionTime;
	float transitionTime;

	AlphaChannel alphaComponent;
	bool destroyAtEnd;
	float startAlpha;
	float endAlpha;

	public virtual IEnumerator transit(float startAlpha, float endAlpha, float duration, bool destroyAtEnd) {
		StopAllCoroutines();
		transitionTime = duration;
		defaultTransitionTime = duration;
		alphaComponent = (AlphaChannel) STUtils.AddComponentIfNotAdded(this.gameObject, typeof(AlphaChannel));
		this.destroyAtEnd = destroyAtEnd;
		this.startAlpha = startAlpha;
		this.endAlpha = endAlpha;
		StartCoroutine(start());
		return EmptyEnumerator();
	}

	IEnumerator EmptyEnumerator() {
		yield break;
	}

	public virtual void refresh() {
		if (alphaComponent) alphaComponent.refresh();
	}

	IEnumerator start() {

		begin.dispatch();

		// set alpha to start
		alphaComponent.alpha = startAlpha;
		yield return null;
		float elapsedTime = 0f;
		
		// The Lerp factor is elapsed time over duration: fading from 0 to 1 over 0.5 seconds,
		// alpha is 0.5 at 0.25 seconds. A duration of zero skips the loop and goes straight to
		// endAlpha.
		while (elapsedTime < transitionTime) {
			
			alphaComponent.alpha = Mathf.Lerp(startAlpha, endAlpha, (elapsedTime / transitionTime));
			elapsedTime += Time.deltaTime;
			
			yield return null;
		}

		// final alpha
		alphaComponent.alpha = endAlpha;
		elapsedTime = transitionTime;

		complete.dispatch();
		if (destroyAtEnd) Destroy(this.gameObject);
	}
}
