using System;

/// <summary>A signal dispatching two values to its listeners.</summary>
[Serializable]
public class Signal2 : SignalBase {
	public Signal2(Type type1, Type type2) : base(type1, type2) {
	}

	public virtual void dispatch(object value1, object value2) {
		this.dispatchValues(value1, value2);
	}

	/// <summary>Callers also listen with += and -=, as to an event.</summary>
	public static Signal2 operator +(Signal2 signal, Delegate listener) {
		signal.add(listener);
		return signal;
	}

	public static Signal2 operator -(Signal2 signal, Delegate listener) {
		signal.remove(listener);
		return signal;
	}
}
