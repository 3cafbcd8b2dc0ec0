using System;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// A method taking a bool as a Boo callable; equal to another wrapping the same method on the
	/// same target, so a fresh one removes an earlier one from a signal.
	/// </summary>
	[Serializable]
	public sealed class BoolCallable : Boo.Lang.ICallable {
		private readonly Action<bool> method;

		public BoolCallable(Action<bool> method) {
			this.method = method;
		}

		public object Call(object[] args) {
			this.method(RuntimeServices.UnboxBoolean(args[0]));
			return null;
		}

		public override bool Equals(object obj) {
			BoolCallable other = obj as BoolCallable;
			return other != null && this.method.Equals(other.method);
		}

		public override int GetHashCode() {
			return this.method.GetHashCode();
		}
	}
}
