using System;

/// <summary>
/// The three outcomes of one server request: success with the answer in the form the call
/// documents, failure with a transport error's text, stFailure with the server's refusal.
/// </summary>
[Serializable]
public class JsonRequest
{
	public readonly Signal1 success = new Signal1(typeof(object));
	public readonly Signal1 failure = new Signal1(typeof(string));
	public readonly Signal1 stFailure = new Signal1(typeof(object));

	/// <summary>Drops every listener, so a late answer reaches nobody.</summary>
	public virtual void removeServiceListeners()
	{
		success.removeAll();
		failure.removeAll();
		stFailure.removeAll();
	}
}
