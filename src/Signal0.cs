using System;

/// <summary>A signal dispatching no value to its listeners.</summary>
[Serializable]
public class Signal0 : SignalBase {
	public Signal0() : base() {
	}

	public virtual void dispatch() {
		this.dispatchValues();
	}

	/// <summary>Callers also listen with += and -=, as to an event.</summary>
	public static Signal0 operator +(Signal0 signal, Delegate listener) {
		signal.add(listener);
		return signal;
	}

	public static Signal0 operator -(Signal0 signal, Delegate listener) {
		signal.remove(listener);
		return signal;
	}
}
