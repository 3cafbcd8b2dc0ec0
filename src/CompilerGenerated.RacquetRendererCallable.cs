using System;

namespace CompilerGenerated {
	/// <summary>
	/// A method taking a RacquetItemRenderer as a Boo callable; equal to another wrapping the same
	/// method on the same target, so a fresh one removes an earlier one from a signal.
	/// </summary>
	[Serializable]
	public sealed class RacquetRendererCallable : Boo.Lang.ICallable {
		private readonly Action<RacquetItemRenderer> method;

		public RacquetRendererCallable(Action<RacquetItemRenderer> method) {
			this.method = method;
		}

		public object Call(object[] args) {
			this.method((RacquetItemRenderer)args[0]);
			return null;
		}

		public override bool Equals(object obj) {
			RacquetRendererCallable other = obj as RacquetRendererCallable;
			return other != null && this.method.Equals(other.method);
		}

		public override int GetHashCode() {
			return this.method.GetHashCode();
		}
	}
}
