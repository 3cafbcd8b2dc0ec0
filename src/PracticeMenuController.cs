using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The "PracticeMenu" scene, the training menu: a row for each of the player's drills in level
/// order (as the main menu finds them), named after the drill and showing its best result. A drill
/// is open once every drill before it is passed: those passed and the first one not passed (the
/// main menu's current training match). A tap on an open drill opens its introduction, readied as
/// the main menu readies it; any other is refused. The rows show the results again when the
/// training progress is fetched. Back goes to the main menu.
/// </summary>
[Serializable]
public class PracticeMenuController : ViewContainer
{
	private List<MatchConfig> drills;
	private readonly List<tk2dUIItem> rows = new List<tk2dUIItem>();

	public override void prepare()
	{
		base.prepare();
		STPlayer storePlayer = (STPlayer)app.storeManager.accountStore.retrievePlayer();
		drills = app.storeManager.playersStore.retrieveModePlayer("practice", !storePlayer.avatar.female ? "youMale" : "youFemale");
		foreach (MatchConfig drill in drills)
		{
			GameObject row = new GameObject(drill.id);
			row.transform.SetParent(transform, false);
			rows.Add(row.AddComponent<tk2dUIItem>());
			row.AddComponent<tk2dTextMesh>();
		}
		showResults(true);
	}

	public override void start()
	{
		base.start();
		app.storeManager.trainingService.progressFetch.add(new Action<bool>(showResults));
		foreach (tk2dUIItem row in rows)
			row.OnClickUIItem += drillSelected;
	}

	public override void stop()
	{
		base.stop();
		app.storeManager.trainingService.progressFetch.remove(new Action<bool>(showResults));
		foreach (tk2dUIItem row in rows)
			row.OnClickUIItem -= drillSelected;
	}

	private void showResults(bool success)
	{
		for (int i = 0; i < drills.Count; i++)
		{
			BestResultPractice result = app.storeManager.progressStore.retrievePractice(drills[i].id);
			rows[i].GetComponent<tk2dTextMesh>().text = result == null ? "not played"
				: (result.complete ? "complete" : "not passed") + ", attempts: " + result.attempts;
		}
	}

	private void drillSelected(tk2dUIItem row)
	{
		int index = rows.IndexOf(row);
		for (int i = 0; i < index; i++)
		{
			BestResultPractice result = app.storeManager.progressStore.retrievePractice(drills[i].id);
			if (result == null || !result.complete)
			{
				Debug.Log("PracticeMenu: " + drills[index].id + " waits for " + drills[i].id);
				return;
			}
		}
		MainMenu.configureTrainingMatch(app, drills[index]);
		app.pushView("PracticeIntroduction", drills[index]);
	}

	public override void handleBackButton()
	{
		app.replaceView("MainMenu");
	}
}
