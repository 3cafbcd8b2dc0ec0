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
	}

	public override void stop()
	{
		base.stop();
	}

	public override void dispose()
	{
		base.dispose();
	}

	public override void handleBackButton()
	{
		// Back closes only this prompt and does not open the store.
		app.popView();
	}

	private void onUpdateButton()
	{
		app.openAppStore();
	}
}
