using System;

/// <summary>A signal dispatching one value to its listeners.</summary>
[Serializable]
public class Signal1 : SignalBase {
	public Signal1(Type type1) : base(type1) {
	}

	public virtual void dispatch(object value1) {
		this.dispatchValues(value1);
	}

	/// <summary>Callers also listen with += and -=, as to an event.</summary>
	public static Signal1 operator +(Signal1 signal, Delegate listener) {
		signal.add(listener);
		return signal;
	}

	public static Signal1 operator -(Signal1 signal, Delegate listener) {
		signal.remove(listener);
		return signal;
	}
}
