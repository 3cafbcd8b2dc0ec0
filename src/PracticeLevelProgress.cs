using System;
using UnityEngine;

/// <summary>
/// The training level reached, shown after a practice; alpha fades it, the OK button dispatches
/// ok.
/// </summary>
[Serializable]
public class PracticeLevelProgress : MonoBehaviour
{
	public tk2dUIItem okButton;

	public readonly Signal0 ok = new Signal0();

	public virtual void Awake()
	{
		okButton.OnClick += ok.dispatch;
	}

	public virtual float alpha
	{
		get { return channel.alpha; }
		set { channel.alpha = value; }
	}

	private AlphaChannel channel
	{
		get { return (AlphaChannel)STUtils.AddComponentIfNotAdded(gameObject, typeof(AlphaChannel)); }
	}

	public virtual void OnDestroy()
	{
		if (okButton)
			okButton.OnClick -= ok.dispatch;
	}
}
