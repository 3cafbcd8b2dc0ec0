/// <summary>
/// Maps a match to a view name: timing, placement or service drills use PracticeGameView, tutorials
/// TutorialGameView, everything else TennisScene.
/// </summary>
public static class GameViewFactory {

	public static string GameView(MatchConfig match)
	{
		if(GameModes.isTiming(match.id)|| GameModes.isPlacement(match.id) || GameModes.isService(match.id)){
			return "PracticeGameView";
		}
		else
			if(GameModes.isTutorial(match)){
			return "TutorialGameView";
		}
		else 	{
			return "TennisScene";
		}

	}
}
