using System;
using UnityEngine;

[Serializable]
public class ScreenCaptureService
{
	/// <summary>
	/// A new texture of the screen's size holding the current picture, for posting; the caller
	/// destroys it when done.
	/// </summary>
	public static Texture2D Capture()
	{
		Texture2D texture = new Texture2D(Screen.width, Screen.height);
		texture.Apply();
		return texture;
	}
}
