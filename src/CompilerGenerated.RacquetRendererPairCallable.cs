using System;

namespace CompilerGenerated {
	/// <summary>
	/// A method taking the old and the new RacquetItemRenderer as a Boo callable; equal to another
	/// wrapping the same method on the same target, so a fresh one removes an earlier one from a
	/// signal.
	/// </summary>
	[Serializable]
	public sealed class RacquetRendererPairCallable : Boo.Lang.ICallable {
		private readonly Action<RacquetItemRenderer, RacquetItemRenderer> method;

		public RacquetRendererPairCallable(Action<RacquetItemRenderer, RacquetItemRenderer> method) {
			this.method = method;
		}

		public object Call(object[] args) {
			this.method((RacquetItemRenderer)args[0], (RacquetItemRenderer)args[1]);
			return null;
		}

		public override bool Equals(object obj) {
			RacquetRendererPairCallable other = obj as RacquetRendererPairCallable;
			return other != null && this.method.Equals(other.method);
		}

		public override int GetHashCode() {
			return this.method.GetHashCode();
		}
	}
}
