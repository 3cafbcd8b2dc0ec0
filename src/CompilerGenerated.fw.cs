using System;

namespace CompilerGenerated {
	/// <summary>
	/// A parameterless method as a Boo callable; equal to another wrapping the same method on the
	/// same target, so a fresh one removes an earlier one from a signal.
	/// </summary>
	[Serializable]
	public sealed class fw : Boo.Lang.ICallable {
		private readonly Action method;

		public fw(Action method) {
			this.method = method;
		}

		public object Call(object[] args) {
			this.method();
			return null;
		}

		public override bool Equals(object obj) {
			fw other = obj as fw;
			return other != null && this.method.Equals(other.method);
		}

		public override int GetHashCode() {
			return this.method.GetHashCode();
		}
	}
}
