using System;

/// <summary>
/// The "FriendsScene" scene: the search for friends by e-mail, whose results come in the friends
/// table it opens.
/// </summary>
[Serializable]
public class FriendsSceneController : ViewContainer
{
	private SearchFriendsPopup searchFriends;

	public override void prepare()
	{
		base.prepare();
		searchFriends = SearchFriendsPopup.create();
	}

	public override void start()
	{
		base.start();
		searchFriends.show();
	}

	public override void stop()
	{
		base.stop();
		searchFriends.hide();
	}

	public override void handleBackButton()
	{
		app.popView();
	}
}
