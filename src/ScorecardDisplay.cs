/*
 * Builds and fills the end-of-match scorecard. create instantiates one of two prefabs and records
 * how many set columns apply; then setScore writes labels, names, per-set games and serve
 * statistics from both players' Score and ScoreConfig, places the game-mode logo and sets up the
 * style picker. Awake must have run first, because it provides the AlphaChannel used by the alpha
 * property and the person setter, and it wires the style buttons. The chosen player style is an
 * index from 0 to 2 that is saved to the settings store after each button click.
 */
using UnityEngine;
using System;

[Serializable]
public class ScorecardDisplay : MonoBehaviour
{
    public tk2dUIItem continueButton;
    public tk2dUIItem twitterButton;
    public tk2dUIItem facebookButton;
    public tk2dUIItem screenTouchListener;
    public Transform _characterTransform;
    /// <summary>
    /// Found or added in Awake; the alpha property and the person setter both depend on it being
    /// non-null.
    /// </summary>
    private AlphaChannel _alpha;

    /// <summary>
    /// Reads and writes the shared AlphaChannel, so characters registered through person fade
    /// together with the scorecard.
    /// </summary>
    public virtual float alpha
    {
        get { return _alpha.alpha; }
        set { _alpha.alpha = value; }
    }

    /// <summary>
    /// Set only by create and read by setScore to decide which set columns show scores, dashes or
    /// nothing.
    /// </summary>
    private int numberOfSets;
    public tk2dTextMesh first;
    public tk2dTextMesh ace;
    public tk2dTextMesh fastest;
    public tk2dTextMesh winner;
    public tk2dTextMesh total;
    public tk2dTextMesh breakpoints;

    public tk2dTextMesh p1name1;
    public tk2dTextMesh p2name1;
    public tk2dTextMesh p1name2;
    public tk2dTextMesh p2name2;

    public tk2dTextMesh p1set1;
    public tk2dTextMesh p2set1;
    public tk2dTextMesh p1set2;
    public tk2dTextMesh p2set2;
    public tk2dTextMesh p1set3;
    public tk2dTextMesh p2set3;
    public tk2dTextMesh p1set4;
    public tk2dTextMesh p2set4;
    public tk2dTextMesh p1set5;
    public tk2dTextMesh p2set5;

    public tk2dTextMesh p1first;
    public tk2dTextMesh p1ace;
    public tk2dTextMesh p1fastest;
    public tk2dTextMesh p1winner;
    public tk2dTextMesh p1total;
    public tk2dTextMesh p1breakpoints;

    public tk2dTextMesh p2first;
    public tk2dTextMesh p2ace;
    public tk2dTextMesh p2fastest;
    public tk2dTextMesh p2winner;
    public tk2dTextMesh p2total;
    public tk2dTextMesh p2breakpoints;

    public tk2dTextMesh playerStyle;
    public tk2dTextMesh opponentStyle;
    public tk2dUIItem previousStyleButton;
    public tk2dUIItem nextStyleButton;

    public LogoInit logo;

    /// <summary>
    /// Picks the end-game prefab when endgame is true and the regular one otherwise, then
    /// instantiates it. For an active prefab, Awake runs during Instantiate, so _alpha already
    /// exists when numberOfSets is assigned here.
    /// </summary>
    public static ScorecardDisplay create(int numberOfSets, bool endgame)
    {
        string prefabName = endgame ? "Components/ScorecardEndFiveSet" : "Components/ScorecardFiveSet";
        GameObject prefab = (GameObject)Resources.Load(prefabName, typeof(GameObject));
        GameObject instance = (GameObject)GameObject.Instantiate(prefab);
        ScorecardDisplay scorecard = instance.GetComponent<ScorecardDisplay>();
        scorecard.numberOfSets = numberOfSets;

        return scorecard;
    }

    public virtual void  setScore(Participants participants, string gameModeLogoName, string gameType)
    {
        first.text = StringsStore.Get("scorecardFirstServe");
        winner.text = StringsStore.Get("scorecardWinners");
        total.text = StringsStore.Get("scorecardTotalPointsWon");
        ace.text = StringsStore.Get("scorecardAces");
        fastest.text = StringsStore.Get("scorecardFastestServe");
        breakpoints.text = StringsStore.Get("scorecardBreakPointsConv");

        // Player 1 and player 2 stats are read side by side; several cells below combine one
        // player's numbers with the opponent's.
        Score score1 = participants.player1.score;
        Score score2 = participants.player2.score;
        ScoreConfig scoreConfig1 = participants.player1.scoreConfig;
        ScoreConfig scoreConfig2 = participants.player2.scoreConfig;

        // Each short name appears in two header rows, both upper-cased.
        p1name1.text = participants.player1.config.shortName.ToUpper();
        p2name1.text = participants.player2.config.shortName.ToUpper();
        p1name2.text = participants.player1.config.shortName.ToUpper();
        p2name2.text = participants.player2.config.shortName.ToUpper();

        // In a points game the first column shows points instead of set-1 games.
        if (gameType == "points") {
            p1set1.text = score1.points.ToString();
            p2set1.text = score2.points.ToString();
        } else {
            p1set1.text = scoreConfig1.set1.ToString();
            p2set1.text = scoreConfig2.set1.ToString();
        }

        // setsPlayed counts completed sets, plus one for the set in progress when nobody has won.
        // Example: 1-0 in sets and not won gives 2, so set 2 shows scores and set 3 shows dashes.
        // A 2-1 win gives 3.
        var won = (score1.won || score2.won);
        int setsPlayed = score1.sets + score2.sets;
        if (!won) {
            setsPlayed++;
        }

        //SET 2
        if (numberOfSets >= 3)
        {
            // Within a visible column, a set not yet reached shows "-" instead of a stale zero.
            if (setsPlayed >= 2)
            {
                p1set2.text = scoreConfig1.set2.ToString();
                p2set2.text = scoreConfig2.set2.ToString();
            }
            else
            {
                p1set2.text = "-";
                p2set2.text = "-";
            }

        }
        else
        {
            p1set2.text = string.Empty;
            p2set2.text = string.Empty;
        }
        //SET 3
        if (numberOfSets >= 3)
        {
            if (setsPlayed >= 3)
            {
                p1set3.text = scoreConfig1.set3.ToString();
                p2set3.text = scoreConfig2.set3.ToString();
            }
            else
            {
                p1set3.text = "-";
                p2set3.text = "-";
            }

        }
        else
        {
            p1set3.text = string.Empty;
            p2set3.text = string.Empty;
        }
        //SET 4
        if (numberOfSets >= 5)
        {
            if (setsPlayed >= 4)
            {
                p1set4.text = scoreConfig1.set4.ToString();
                p2set4.text = scoreConfig2.set4.ToString();
            }
            else
            {
                p1set4.text = "-";
                p2set4.text = "-";
            }

        }
        else
        {
            p1set4.text = string.Empty;
            p2set4.text = string.Empty;
        }
        //SET 5
        if (numberOfSets >= 5)
        {
            if (setsPlayed >= 5)
            {
                p1set5.text = scoreConfig1.set5.ToString();
                p2set5.text = scoreConfig2.set5.ToString();
            }
            else
            {
                p1set5.text = "-";
                p2set5.text = "-";
            }

        }
        else
        {
            p1set5.text = string.Empty;
            p2set5.text = string.Empty;
        }

        // A zero or negative serve1Total shows "-", so there is no division by zero. Example: 6 of
        // 8 first serves in gives 75 %.
        p1first.text = (scoreConfig1.serve1Total <= 0) ? "-" : (Mathf.Round((float)(100 * scoreConfig1.serve1In / scoreConfig1.serve1Total))) + " %";
        p1ace.text = scoreConfig1.aces.ToString();
        // Rounds to one decimal: 112.46 becomes 1124.6, rounds to 1125, then divides back to 112.5
        // mph.
        p1fastest.text = (Mathf.Round((float)(score1.fastestServe * 10)) / 10) + " mph";
        p1winner.text = scoreConfig1.winners.ToString();
        // Points won are the player's own serve points won plus the points the opponent lost on
        // serve.
        p1total.text = (scoreConfig1.serveWon + scoreConfig2.serveLost).ToString();
        // Player 1's break-point conversions come from player 2's record: break points lost out of
        // break points exposed, for example 2/5.
        p1breakpoints.text = scoreConfig2.breakpointsLost + "/" + scoreConfig2.breakpointsExposed;

        p2first.text = (scoreConfig2.serve1Total <= 0) ? "-" : (Mathf.Round((float)(100 * scoreConfig2.serve1In / scoreConfig2.serve1Total))) + " %";
        p2ace.text = scoreConfig2.aces.ToString();
        p2fastest.text = (Mathf.Round((float)(score2.fastestServe * 10)) / 10) + " mph";
        p2winner.text = scoreConfig2.winners.ToString();
        p2total.text = (scoreConfig2.serveWon + scoreConfig1.serveLost).ToString();
        p2breakpoints.text = scoreConfig1.breakpointsLost + "/" + scoreConfig1.breakpointsExposed;

        logo.gameMode(gameModeLogoName, true);
        // Logo scale per mode: tour 0.65, daily 0.9, exhibition 0.8, and 1.0 for any other name.
        logo.scale = gameModeLogoName == "tour" ? 0.65f : gameModeLogoName == "daily" ? 0.9f : gameModeLogoName == "exhibition" ? 0.8f : 1.0f;

        if (gameModeLogoName == "exhibition")
        {
            var pos = logo.gameObject.transform.localPosition;
            pos.y = -0.66f;
            logo.gameObject.transform.localPosition = pos;
        }
        else if (gameModeLogoName == "daily")
        {
            // For daily, x and y are set in two separate read-modify-write steps; the result is
            // both x = 3 and y = 0.5.
            var pos = logo.gameObject.transform.localPosition;
            pos.x = 3;
            logo.gameObject.transform.localPosition = pos;

            var pos2 = logo.gameObject.transform.localPosition;
            pos2.y = 0.5f;
            logo.gameObject.transform.localPosition = pos2;
        }

        // The opponent is always player 2 here, so its config decides the shown opponent style.
        setupGameplayStyle(participants.player2.config);
    }


    /// <summary>
    /// Write-only. value must be a MonoBehaviour whose GameObject has an AnchorPoint; otherwise the
    /// lines below have nothing to operate on.
    /// </summary>
    public virtual object person
    {
        set
        {
            MonoBehaviour mb = value as MonoBehaviour;
            STUtils.AddChild(_characterTransform,mb );
            mb.transform.localPosition = Vector3.zero;
            mb.transform.localScale = Vector3.one;
            // Anchors the character at bottom centre, so it stands on the origin of
            // _characterTransform.
            mb.gameObject.GetComponent<AnchorPoint>().anchor = new Vector2(0.5f, 0);
            // Gives the character an AlphaChannel if it lacks one, then registers it with the
            // scorecard's channel so both fade together.
            _alpha.add(STUtils.AddComponentIfNotAdded(mb.gameObject, typeof(AlphaChannel)) as AlphaChannel);
        }
    }

    public virtual void Awake()
    {
        _alpha = gameObject.GetComponent<AlphaChannel>();
        if (_alpha == null)
            _alpha = gameObject.AddComponent<AlphaChannel>();
        // Without a previous-style button no click handlers are attached. When previousStyleButton
        // is assigned, nextStyleButton must be too.
        if (previousStyleButton == null)
            return;
        previousStyleButton.OnClick += onPreviousStyleClicked;
        nextStyleButton.OnClick += onNextStyleClicked;
    }

    /// <summary>
    /// Style index kept in the range 0 to 2 by the click handlers and persisted under
    /// "aiConfigStyle".
    /// </summary>
    int m_selectedStyle;

    void setupGameplayStyle(PlayerConfig opponentPlayerConfig)
    {
        // A scorecard without an opponentStyle text skips style setup. playerStyle is then used
        // only if a click handler runs.
        if (opponentStyle == null) return;
        // The opponent's style name is derived from its net approach probability, mapped to a
        // style and then to a string key.
        opponentStyle.text = StringsStore.Get(AIConfig.getNameForStyle(AIConfig.getStyleForNetProbability(opponentPlayerConfig.netApproachProbability)));
        // Restores the saved selection, so the picker opens on the last chosen style.
        m_selectedStyle = (int) App.Instance().storeManager.settingsStore.retrieve("aiConfigStyle");
        updatePlayerStyleName();
    }

    void updatePlayerStyleName()
    {
        playerStyle.text = StringsStore.Get(AIConfig.getNameForStyle((AIConfigStyle) m_selectedStyle));
    }

    void saveStyleAndUpdateName()
    {
        // Saves the index as a double before refreshing the label, so the displayed style is the
        // stored one.
        App.Instance().storeManager.settingsStore.store("aiConfigStyle", (double) m_selectedStyle);
        updatePlayerStyleName();
    }

    void onPreviousStyleClicked()
    {
        // Steps back and wraps from 0 to 2.
        if (m_selectedStyle > 0)
        {
            --m_selectedStyle;
        }
        else
        {
            m_selectedStyle = 2;
        }
        saveStyleAndUpdateName();
    }

    void onNextStyleClicked()
    {
        // Steps forward and wraps from 2 back to 0, mirroring onPreviousStyleClicked.
        if (m_selectedStyle == 2)
        {
            m_selectedStyle = 0;
        }
        else
        {
            ++m_selectedStyle;
        }
        saveStyleAndUpdateName();
    }
}
