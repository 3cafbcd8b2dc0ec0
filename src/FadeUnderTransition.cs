using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Reveals the new view under the object it is added to (the splash): runs begin to its end,
/// fades for fadeTime seconds, then runs complete.
/// </summary>
[Serializable]
public class FadeUnderTransition : MonoBehaviour
{
	public IEnumerator begin;
	public IEnumerator complete;
	public float fadeTime = 0.3f;

	public virtual void transit(string fromView, string toView)
	{
		StartCoroutine(run());
	}

	private IEnumerator run()
	{
		if (begin != null)
			yield return StartCoroutine(begin);
		yield return new WaitForSeconds(fadeTime);
		if (complete != null)
			yield return StartCoroutine(complete);
	}
}
