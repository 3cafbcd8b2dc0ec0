using System;
using System.Collections;
using Boo.Lang;

/// <summary>
/// The "DailyIntroductionView" scene: the introduction of the daily challenge the pushing code
/// passes ("dailyChallenge", "matchConfig"); continuing replaces it with PreMatch for that match, so
/// the match ends back where the introduction was opened.
/// </summary>
[Serializable]
public class DailyIntroductionViewController : ViewContainer
{
	private DailyMatchChallenge dailyChallenge;
	private MatchConfig matchConfig;
	private DailyIntroduction introduction;

	public override void prepare()
	{
		base.prepare();
		Hashtable data = (Hashtable)viewData;
		dailyChallenge = (DailyMatchChallenge)data["dailyChallenge"];
		matchConfig = (MatchConfig)data["matchConfig"];
		introduction = DailyIntroduction.create(dailyChallenge, matchConfig);
		introduction.enter.add(new Action(play));
	}

	public override void start()
	{
		base.start();
		introduction.start();
	}

	public override void stop()
	{
		base.stop();
		introduction.stop();
	}

	private void play()
	{
		app.replaceView("PreMatch", new Hash { { "matchConfig", matchConfig }, { "bgColour", dailyChallenge.backgroundColour } });
	}

	public override void handleBackButton()
	{
		app.popView();
	}

	public override void dispose()
	{
		base.dispose();
		introduction.dispose();
	}
}
