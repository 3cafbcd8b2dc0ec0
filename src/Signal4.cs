using System;

/// <summary>A signal dispatching four values to its listeners.</summary>
[Serializable]
public class Signal4 : SignalBase {
	public Signal4(Type type1, Type type2, Type type3, Type type4) : base(type1, type2, type3, type4) {
	}

	public virtual void dispatch(object value1, object value2, object value3, object value4) {
		this.dispatchValues(value1, value2, value3, value4);
	}

	/// <summary>Callers also listen with += and -=, as to an event.</summary>
	public static Signal4 operator +(Signal4 signal, Delegate listener) {
		signal.add(listener);
		return signal;
	}

	public static Signal4 operator -(Signal4 signal, Delegate listener) {
		signal.remove(listener);
		return signal;
	}
}
