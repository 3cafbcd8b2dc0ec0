/// <summary>
/// Holds log messages and newline indices. Setting clearLogs, for example in the inspector, empties
/// both lists on the next Update and resets the flag.
/// </summary>
[System.Serializable]
public class FullScreenLog : UnityEngine.MonoBehaviour {
    [System.NonSerialized]
    public const bool isLogEnabled = false;
    public System.Collections.Generic.List<string> messages = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<int> newLines = new System.Collections.Generic.List<int>();
    public UnityEngine.Vector2 scrollPosition;
    public bool clearLogs;

    public virtual void clear() {
        messages.Clear();
        newLines.Clear();
    }

    public virtual void Update() {
        if (clearLogs) {
            clearLogs = false;
            clear();
        }
    }
}
