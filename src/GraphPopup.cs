/// <summary>
/// Draws a season's tournament results as two polylines of LineRenderer segments: the current
/// season in green and the previous one in grey. The popup switches between a rank view and a
/// points view. create loads the line prefabs and wires the buttons. tournamentResults holds the
/// current list under key 0 and the previous list under key 1. Each mode switch clears the old
/// segments and redraws them through setUpGraph.
/// </summary>
[System.Serializable]
public class GraphPopup : UnityEngine.MonoBehaviour {
    public tk2dTextMesh title;
    public bool isRankingGraph;
    public UnityEngine.GameObject pointsAxesLabel;
    public UnityEngine.GameObject rankAxesLabel;
    public UnityEngine.GameObject pointsAxesNumbering;
    public UnityEngine.GameObject rankAxesNumbering;
    public UnityEngine.GameObject greenLine;
    public UnityEngine.GameObject greyLine;
    public UnityEngine.GameObject greyLegend;
    public UnityEngine.GameObject greenLegend;
    private UnityEngine.GameObject greenLinePrefab;
    private UnityEngine.GameObject greyLinePrefab;
    public tk2dUIItem rankButton;
    public tk2dUIItem pointButton;
    public tk2dUIItem scheduleButton;
    public tk2dUIItem helpButton;
    public System.Collections.Generic.Dictionary<int, object> tournamentResults;
    public tk2dTextMesh greyLineLegendText;
    public tk2dTextMesh greenLineLegendText;
    public Signal2 helpButtonPressed = new Signal2(typeof(string), typeof(string));
    public tk2dUIItem facebookButton;
    public tk2dUIItem twitterButton;
    /// <summary>
    /// The graph origin; each polyline starts its first segment here.
    /// </summary>
    private UnityEngine.Vector3 zeroPoint = new UnityEngine.Vector3(-19.5f, -8.9f, 0f);
    private RankingSceneController rankingScene;

    public static GraphPopup create(bool isRankingGraph, System.Collections.Generic.Dictionary<int, object> tournamentResults, int currentSeasonId) {
        GraphPopup popup = (GraphPopup)STUtils.createObject("Components/GraphPopup", typeof(GraphPopup));
        popup.gameObject.name = "GraphPopup";
        popup.isRankingGraph = isRankingGraph;
        popup.tournamentResults = tournamentResults;
        popup.title.text = currentSeasonId != 0 ? currentSeasonId.ToString() : string.Empty;
        popup.greenLinePrefab = (UnityEngine.GameObject)UnityEngine.Resources.Load("Entity/BlueLine", typeof(UnityEngine.GameObject));
        popup.greyLinePrefab = (UnityEngine.GameObject)UnityEngine.Resources.Load("Entity/GreyLine", typeof(UnityEngine.GameObject));
        // Needs an object named RankingSceneController in the scene; if Find returns null, this
        // line throws.
        popup.rankingScene = UnityEngine.GameObject.Find("RankingSceneController").GetComponent<RankingSceneController>();
        popup.setUpGraph();
        popup.rankButton.OnClick += popup.onRankGraphSelected;
        popup.pointButton.OnClick += popup.onPointsGraphSelected;
        popup.scheduleButton.OnClick += popup.onScheduleButtonPressed;
        popup.helpButton.OnClick += popup.onHelpButtonPressed;
        return popup;
    }

    private void onRankGraphSelected() {
        // Selecting the mode already shown does not redraw.
        if (isRankingGraph) {
            return;
        }
        isRankingGraph = true;
        setUpGraph();
    }

    private void onPointsGraphSelected() {
        if (!isRankingGraph) {
            return;
        }
        isRankingGraph = false;
        setUpGraph();
    }

    private void onHelpButtonPressed() {
        string titleKey = isRankingGraph ? "ranksGraphHelpTitle" : "pointsGraphHelpTitle";
        string descriptionKey = isRankingGraph ? "ranksGraphHelpDescription" : "pointsGraphHelpDescription";
        // Listeners get string keys, not resolved text.
        helpButtonPressed.dispatch(titleKey, descriptionKey);
    }

    private void onScheduleButtonPressed() {
        App.Instance().pushView("TourScheduleMenu");
    }

    private void setUpGraph() {
        pointsAxesLabel.SetActive(!isRankingGraph);
        rankAxesLabel.SetActive(isRankingGraph);
        pointsAxesNumbering.SetActive(!isRankingGraph);
        rankAxesNumbering.SetActive(isRankingGraph);
        // Only the button for the other mode is shown.
        rankButton.gameObject.SetActive(!isRankingGraph);
        pointButton.gameObject.SetActive(isRankingGraph);

        if (tournamentResults == null || tournamentResults.Count == 0) {
            greenLegend.SetActive(false);
            return;
        }

        // Count above zero does not ensure both keys exist; a missing key 0 or 1 throws here.
        System.Collections.Generic.List<TournamentResult> currentResults = (System.Collections.Generic.List<TournamentResult>)tournamentResults[0];
        System.Collections.Generic.List<TournamentResult> previousResults = (System.Collections.Generic.List<TournamentResult>)tournamentResults[1];

        if (currentResults == null || currentResults.Count == 0) {
            greenLegend.SetActive(false);
            return;
        }

        greenLegend.SetActive(true);
        greenLineLegendText.text = currentResults[0].seasonId.ToString();
        // Old green segments are cleared before redrawing. The grey ones are cleared only when
        // previous results have data.
        deleteChildGameObjects(greenLine);
        if (previousResults != null && previousResults.Count > 0) {
            greyLegend.SetActive(true);
            greyLineLegendText.text = previousResults[0].seasonId.ToString();
            deleteChildGameObjects(greyLine);
        } else {
            greyLegend.SetActive(false);
        }

        UnityEngine.Vector3 previousPoint = zeroPoint;
        for (int i = 0; i < currentResults.Count; i++) {
            // In rank mode, rank 1 gives -8.9 + 63 × 0.28 = 8.74 and rank 64 gives -8.9. In points
            // mode, points are capped at 2000, so 2000 gives -8.9 + 50 × 0.3542 = 8.81 and 1000
            // gives -0.045.
            float y = isRankingGraph
                ? -8.9f + (64 - currentResults[i].rank) * 0.28f
                : -8.9f + UnityEngine.Mathf.Min(currentResults[i].points, 2000) / 40f * 0.3542f;
            // x grows by 1.4 per tournament id, so id 5 gives -12.5. Green points use z -1 and
            // grey points use z 0.
            UnityEngine.Vector3 point = new UnityEngine.Vector3(-19.5f + currentResults[i].tournamentId * 1.4f, y, -1f);
            UnityEngine.GameObject segment = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(greenLinePrefab);
            segment.transform.parent = greenLine.transform;
            UnityEngine.LineRenderer lineRenderer = segment.GetComponent<UnityEngine.LineRenderer>();
            lineRenderer.SetVertexCount(2);
            // Each segment joins the previous point to this one, so the points form one connected
            // line.
            lineRenderer.SetPosition(0, previousPoint);
            lineRenderer.SetPosition(1, point);
            previousPoint = point;
        }

        // A non-null but empty list draws nothing here. greyLine is activated only in rank mode;
        // in points mode its active state is left as it was.
        if (previousResults != null) {
            if (isRankingGraph) {
                greyLine.SetActive(true);
            }
            previousPoint = zeroPoint;
            for (int i = 0; i < previousResults.Count; i++) {
                float y = isRankingGraph
                    ? -8.9f + (64 - previousResults[i].rank) * 0.28f
                    : -8.9f + UnityEngine.Mathf.Min(previousResults[i].points, 2000) / 40f * 0.3542f;
                UnityEngine.Vector3 point = new UnityEngine.Vector3(-19.5f + previousResults[i].tournamentId * 1.4f, y, 0f);
                UnityEngine.GameObject segment = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(greyLinePrefab);
                segment.transform.parent = greyLine.transform;
                UnityEngine.LineRenderer lineRenderer = segment.GetComponent<UnityEngine.LineRenderer>();
                lineRenderer.SetVertexCount(2);
                lineRenderer.SetPosition(0, previousPoint);
                lineRenderer.SetPosition(1, point);
                previousPoint = point;
            }
        }
    }

    private void deleteChildGameObjects(UnityEngine.GameObject parentObject) {
        // Only children with a LineRenderer are removed. Object.Destroy takes effect at the end of
        // the frame, so old segments still exist during this frame.
        UnityEngine.LineRenderer[] lineRenderers = parentObject.GetComponentsInChildren<UnityEngine.LineRenderer>();
        for (int i = 0; i < lineRenderers.Length; i++) {
            UnityEngine.Object.Destroy(lineRenderers[i].gameObject);
        }
    }

    public virtual void Awake() {
        prepare();
    }

    public virtual void prepare() {
    }

    public virtual void show() {
        gameObject.SetActive(true);
    }

    public virtual void hide() {
        gameObject.SetActive(false);
    }
}
