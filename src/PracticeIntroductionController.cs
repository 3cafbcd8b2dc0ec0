using System;

/// <summary>
/// The "PracticeIntroduction" scene: the introduction of the practice match the pushing code passes
/// (MainMenu's practice tile, the coach's training message); continuing plays it, in the scene
/// GameViewFactory picks, as the player the account holds now (as MainMenu's own panel does). The
/// match takes this view's place, so its end goes back to where the practice was chosen.
/// </summary>
[Serializable]
public class PracticeIntroductionController : ViewContainer
{
	private MatchConfig match;
	private PracticeIntroduction introduction;

	public override void prepare()
	{
		base.prepare();
		match = (MatchConfig)viewData;
		introduction = PracticeIntroduction.createForMainMenu(match);
		introduction.continued.add(new Action(play));
	}

	private void play()
	{
		introduction.continued.remove(new Action(play));
		match.player = app.storeManager.accountStore.playerAccount.toPlayerConfig();
		app.replaceView(GameViewFactory.GameView(match), match);
	}

	public override void handleBackButton()
	{
		app.popView();
	}
}
