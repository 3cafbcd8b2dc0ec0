/*
 * Prompts the player to update; while started, the button opens the app store, and back pops the
 * view.
 */
using System;
using UnityEngine;

[Serializable]
public class UpdateGame : ViewContainer
{
	public tk2dUIItem updateButton;

	public override void prepare()
	{
		base.prepare();
	}

	public override void start()
	{
		base.start();
		// Attached in start and removed in stop, so the button only responds while the view runs.
		updateButton.OnClick += onUpdateButton;
	}

	public override void stop()
	{
		updateButton.OnClick -= onUpdateButton;
		base.stop();
	}

	public override void dispose()
	{
		base.dispose();
	}

	public override void handleBackButton()
	{
		app.popView();
	}

	private void onUpdateButton()
	{
		app.openAppStore();
	}
}
