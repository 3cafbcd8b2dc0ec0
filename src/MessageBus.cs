using System;

/// <summary>
/// The match engine's inner event bus: signals its systems dispatch while a point is played, and
/// the pause and resume requests sent to the engine.
/// </summary>
[Serializable]
public class MessageBus {
	public Signal0 blurCourt;
	public Signal0 partialCleanup;
	public Signal0 pause;
	public Signal0 resume;
	// The key of the overlay text to show, e.g. "overlayFault".
	public Signal1 notifyMessage;
	public Signal0 serveLost;
	public Signal0 stopPoint;

	public MessageBus() {
		this.blurCourt = new Signal0();
		this.partialCleanup = new Signal0();
		this.pause = new Signal0();
		this.resume = new Signal0();
		this.notifyMessage = new Signal1(typeof(string));
		this.serveLost = new Signal0();
		this.stopPoint = new Signal0();
	}
}
