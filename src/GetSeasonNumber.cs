/// <summary>
/// On Start, writes the current season id, or the current year when the id is 0, with a space after
/// each character: 12 becomes "1 2 ". Nothing is written when text is null.
/// </summary>
[System.Serializable]
public class GetSeasonNumber : UnityEngine.MonoBehaviour {
    public CCText text;

    public virtual void Start() {
        if (text != null) {
            double seasonId = App.Instance().storeManager.tourService.getCurrentSeasonId();
            string seasonText = seasonId != 0 ? seasonId.ToString() : System.DateTime.Now.ToString("yyyy");
            System.Text.StringBuilder spaced = new System.Text.StringBuilder();
            for (int i = 0; i < seasonText.Length; i++) {
                spaced.Append(seasonText[i] + " ");
            }
            text.Text = spaced.ToString();
        }
    }
}
