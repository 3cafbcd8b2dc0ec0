using System;

namespace CompilerGenerated {
	/// <summary>
	/// A method taking a CharacterModel as a Boo callable; equal to another wrapping the same
	/// method on the same target, so a fresh one removes an earlier one from a signal.
	/// </summary>
	[Serializable]
	public sealed class CharacterModelCallable : Boo.Lang.ICallable {
		private readonly Action<CharacterModel> method;

		public CharacterModelCallable(Action<CharacterModel> method) {
			this.method = method;
		}

		public object Call(object[] args) {
			this.method((CharacterModel)args[0]);
			return null;
		}

		public override bool Equals(object obj) {
			CharacterModelCallable other = obj as CharacterModelCallable;
			return other != null && this.method.Equals(other.method);
		}

		public override int GetHashCode() {
			return this.method.GetHashCode();
		}
	}
}
