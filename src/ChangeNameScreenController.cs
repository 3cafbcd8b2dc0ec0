using System;
using System.Collections;

/// <summary>
/// The "ChangeNameScreen" scene: the player's first and last name, as the account holds them
/// (after a reset). Done stores them on the account,
/// posts them, and goes on to the look while it is not set, else to the view that App gives after
/// the names.
/// </summary>
[Serializable]
public class ChangeNameScreenController : ViewContainer
{
	public tk2dUITextInput firstNameInput;
	public tk2dUITextInput lastNameInput;
	public tk2dUIItem doneButton;
	public tk2dTextMesh doneText;

	public override void prepare()
	{
		base.prepare();
		PlayerAccount account = app.storeManager.accountStore.isLoggedIn();
		firstNameInput.Text = account.firstName;
		lastNameInput.Text = account.lastName;
		doneText.text = StringsStore.Get("continue");
	}

	public override void start()
	{
		base.start();
		doneButton.OnClick += onDoneClick;
	}

	public override void stop()
	{
		doneButton.OnClick -= onDoneClick;
		base.stop();
	}

	// The names are asked before anything else opens: there is no way back.
	public override void handleBackButton()
	{
	}

	private void onDoneClick()
	{
		string firstName = firstNameInput.Text.Trim();
		string lastName = lastNameInput.Text.Trim();
		if (firstName.Length == 0 || lastName.Length == 0)
			return;
		app.storeManager.accountStore.updatePlayerName(firstName, lastName);
		app.storeManager.avatarService.postFirstAndLastName(firstName, lastName);
		app.storeManager.settingsStore.store("nameUpdationCompleted", 1);
		if (app.storeManager.settingsStore.retrieve("customizationCompleted") == 0)
		{
			app.replaceView("ChangeAppearanceScene");
			return;
		}
		Hashtable next = app.getPostChangeNameView();
		app.replaceView(next["view"] as string, next["data"]);
	}
}
