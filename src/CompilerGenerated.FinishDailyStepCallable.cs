using System;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// A sequence step of a daily finish (node, time) as a Boo callable; equal to another wrapping
	/// the same method on the same target, so a fresh one removes an earlier one from a signal.
	/// </summary>
	[Serializable]
	public sealed class FinishDailyStepCallable : Boo.Lang.ICallable {
		private readonly Action<FinishDailyNode, double> method;

		public FinishDailyStepCallable(Action<FinishDailyNode, double> method) {
			this.method = method;
		}

		public object Call(object[] args) {
			this.method((FinishDailyNode)args[0], RuntimeServices.UnboxDouble(args[1]));
			return null;
		}

		public override bool Equals(object obj) {
			FinishDailyStepCallable other = obj as FinishDailyStepCallable;
			return other != null && this.method.Equals(other.method);
		}

		public override int GetHashCode() {
			return this.method.GetHashCode();
		}
	}
}
