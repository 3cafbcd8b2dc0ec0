using Xunit;

public class GameViewFactoryTests
{
	/// <summary>A drill plays in the practice scene, a tutorial match in the tutorial scene and
	/// anything else, a boss match included, on the full court. Match configs are made as
	/// PlayersStore makes them from the matches table: a new MatchConfig with id and gameMode.</summary>
	[Theory]
	[InlineData("timing-novice", "practice", "PracticeGameView")]
	[InlineData("tutorial2-assisted", "tutorial", "TutorialGameView")]
	[InlineData("boss-novice", "practice", "TennisScene")]
	public void PicksTheSceneForTheMatch(string id, string gameMode, string scene)
	{
		MatchConfig match = new MatchConfig();
		match.id = id;
		match.gameMode = gameMode;
		Assert.Equal(scene, GameViewFactory.GameView(match));
	}
}
