using System;
using Boo.Lang;

/// <summary>
/// One step of an end-of-match sequence: it starts when the finish system's timer passes time and
/// is called with the node and the seconds since that time. A repeating step is called every frame
/// until the next step's time (fades); any other step is called once.
/// </summary>
[Serializable]
public class SequenceState
{
	public double time;
	public ICallable step;
	public bool repeat;
	public bool done;

	public SequenceState(double time, ICallable step, bool repeat)
	{
		this.time = time;
		this.step = step;
		this.repeat = repeat;
	}
}
