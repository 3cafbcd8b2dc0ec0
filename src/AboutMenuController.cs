using System;
using System.Collections;

/// <summary>
/// The "AboutMenu" scene: the credits when the settings pushed it with "isCreditsScene" true, else
/// the disclaimer. Back goes to the settings.
/// </summary>
[Serializable]
public class AboutMenuController : ViewContainer
{
	public tk2dTextMesh aboutText;

	public override void prepare()
	{
		base.prepare();
		aboutText.text = StringsStore.Get((bool)((Hashtable)viewData)["isCreditsScene"] ? "creditsMessage" : "disclaimerMessage");
	}

	public override void handleBackButton()
	{
		app.popView();
	}
}
