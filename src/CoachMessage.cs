using System;

/// <summary>
/// A coach e-mail: id is also the strings key of its text, action what its button does (an
/// EmailActions name), forced whether it must be shown, closeButton whether it can be dismissed.
/// </summary>
[Serializable]
public class CoachMessage
{
	public string id;

	public string action;

	public bool forced;

	public bool closeButton;

	public CoachMessage()
	{
	}

	public CoachMessage(DataRow row)
	{
		id = DBScript.toStr(row["id"]);
		action = DBScript.toStr(row["action"]);
		forced = DBScript.toBool(row["forced"]);
		closeButton = DBScript.toBool(row["closeButton"]);
	}
}
