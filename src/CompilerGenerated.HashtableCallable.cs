using System;
using System.Collections;

namespace CompilerGenerated {
	/// <summary>
	/// A method taking a Hashtable as a Boo callable; equal to another wrapping the same method on
	/// the same target, so a fresh one removes an earlier one from a signal.
	/// </summary>
	[Serializable]
	public sealed class HashtableCallable : Boo.Lang.ICallable {
		private readonly Action<Hashtable> method;

		public HashtableCallable(Action<Hashtable> method) {
			this.method = method;
		}

		public object Call(object[] args) {
			this.method((Hashtable)args[0]);
			return null;
		}

		public override bool Equals(object obj) {
			HashtableCallable other = obj as HashtableCallable;
			return other != null && this.method.Equals(other.method);
		}

		public override int GetHashCode() {
			return this.method.GetHashCode();
		}
	}
}
