using System;

namespace CompilerGenerated {
	/// <summary>
	/// A method taking downloaded bytes as a Boo callable; equal to another wrapping the same
	/// method on the same target, so a fresh one removes an earlier one from a signal.
	/// </summary>
	[Serializable]
	public sealed class BytesCallable : Boo.Lang.ICallable {
		private readonly Action<byte[]> method;

		public BytesCallable(Action<byte[]> method) {
			this.method = method;
		}

		public object Call(object[] args) {
			this.method((byte[])args[0]);
			return null;
		}

		public override bool Equals(object obj) {
			BytesCallable other = obj as BytesCallable;
			return other != null && this.method.Equals(other.method);
		}

		public override int GetHashCode() {
			return this.method.GetHashCode();
		}
	}
}
