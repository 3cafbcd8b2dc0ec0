using System;

namespace CompilerGenerated {
	/// <summary>
	/// A method taking a string as a Boo callable; equal to another wrapping the same method on the
	/// same target, so a fresh one removes an earlier one from a signal.
	/// </summary>
	[Serializable]
	public sealed class StringCallable : Boo.Lang.ICallable {
		private readonly Action<string> method;

		public StringCallable(Action<string> method) {
			this.method = method;
		}

		public object Call(object[] args) {
			this.method((string)args[0]);
			return null;
		}

		public override bool Equals(object obj) {
			StringCallable other = obj as StringCallable;
			return other != null && this.method.Equals(other.method);
		}

		public override int GetHashCode() {
			return this.method.GetHashCode();
		}
	}
}
