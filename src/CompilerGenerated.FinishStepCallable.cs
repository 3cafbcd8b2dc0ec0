using System;

namespace CompilerGenerated {
	/// <summary>
	/// A finish-sequence step (node, time) of the finish base, whichever node type it takes, as a
	/// Boo callable; equal to another wrapping the same method on the same target. It takes any
	/// delegate because the finish systems pass their base's steps, so its node type is not fixed
	/// here.
	/// </summary>
	[Serializable]
	public sealed class FinishStepCallable : Boo.Lang.ICallable {
		private readonly Delegate method;

		public FinishStepCallable(Delegate method) {
			this.method = method;
		}

		public object Call(object[] args) {
			this.method.DynamicInvoke(args);
			return null;
		}

		public override bool Equals(object obj) {
			FinishStepCallable other = obj as FinishStepCallable;
			return other != null && this.method.Equals(other.method);
		}

		public override int GetHashCode() {
			return this.method.GetHashCode();
		}
	}
}
