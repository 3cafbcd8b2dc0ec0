using System;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
	/// <summary>
	/// A sequence step of a training finish (node, time) as a Boo callable; equal to another
	/// wrapping the same method on the same target, so a fresh one removes an earlier one from a
	/// signal.
	/// </summary>
	[Serializable]
	public sealed class FinishTrainingStepCallable : Boo.Lang.ICallable {
		private readonly Action<FinishTrainingNode, double> method;

		public FinishTrainingStepCallable(Action<FinishTrainingNode, double> method) {
			this.method = method;
		}

		public object Call(object[] args) {
			this.method((FinishTrainingNode)args[0], RuntimeServices.UnboxDouble(args[1]));
			return null;
		}

		public override bool Equals(object obj) {
			FinishTrainingStepCallable other = obj as FinishTrainingStepCallable;
			return other != null && this.method.Equals(other.method);
		}

		public override int GetHashCode() {
			return this.method.GetHashCode();
		}
	}
}
