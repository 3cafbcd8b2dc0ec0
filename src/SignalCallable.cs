/*
 * Wraps a delegate for signals. Equality and hash follow the wrapped delegate, so a new wrapper
 * around the same method of the same object matches the one added earlier.
 */
using System;

public sealed class SignalCallable : Boo.Lang.ICallable {
	private readonly Delegate handler;

	public SignalCallable(Delegate handler) {
		this.handler = handler;
	}

	public object Call(object[] args) {
		// The arguments must match the delegate's parameters, or DynamicInvoke throws.
		return this.handler.DynamicInvoke(args);
	}

	public override bool Equals(object obj) {
		SignalCallable other = obj as SignalCallable;
		return other != null && this.handler.Equals(other.handler);
	}

	public override int GetHashCode() {
		return this.handler.GetHashCode();
	}
}
