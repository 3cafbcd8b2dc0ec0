using System;

/// <summary>
/// A small spinner shown while something loads in the background; the screen stays usable.
/// </summary>
[Serializable]
public class AsyncActivityIndicator : ActivityIndicator
{
	public static new AsyncActivityIndicator create()
	{
		return create<AsyncActivityIndicator>("Components/AsyncActivityIndicator");
	}
}
