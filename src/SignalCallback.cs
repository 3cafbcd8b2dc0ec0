public sealed class SignalCallback : Boo.Lang.ICallable {
    private readonly System.Delegate handler;

    public SignalCallback(System.Delegate handler) {
        this.handler = handler;
    }

    public object Call(object[] args) {
        return handler.DynamicInvoke(args);
    }

    /// <summary>
    /// Equality goes by the wrapped delegate, so a fresh wrapper around the same method matches an
    /// earlier one and remove calls can find it.
    /// </summary>
    public override bool Equals(object obj) {
        SignalCallback other = obj as SignalCallback;
        return other != null && handler.Equals(other.handler);
    }

    public override int GetHashCode() {
        return handler.GetHashCode();
    }
}
