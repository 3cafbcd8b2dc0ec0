using System;

namespace CompilerGenerated {
	/// <summary>
	/// A method taking a purchase state and an item id as a Boo callable; equal to another wrapping
	/// the same method on the same target, so a fresh one removes an earlier one from a signal.
	/// </summary>
	[Serializable]
	public sealed class PurchaseStateCallable : Boo.Lang.ICallable {
		private readonly Action<PurchaseManager.PurchaseState, string> method;

		public PurchaseStateCallable(Action<PurchaseManager.PurchaseState, string> method) {
			this.method = method;
		}

		public object Call(object[] args) {
			this.method((PurchaseManager.PurchaseState)args[0], (string)args[1]);
			return null;
		}

		public override bool Equals(object obj) {
			PurchaseStateCallable other = obj as PurchaseStateCallable;
			return other != null && this.method.Equals(other.method);
		}

		public override int GetHashCode() {
			return this.method.GetHashCode();
		}
	}
}
