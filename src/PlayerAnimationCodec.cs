using System;
using SimpleJSON;

/// <summary>
/// Saves a player's animation by the pose it holds while waiting. A restored player starts in
/// that pose: the animation of the moment the match was saved (a swing, a run) is not resumed.
/// </summary>
[Serializable]
public class PlayerAnimationCodec : ObjectCodec
{
	public virtual JSONNode encode(object value)
	{
		JSONClass data = new JSONClass();
		data.Add("waitLabel", new JSONData(((PlayerAnimation)value).waitLabel));
		return data;
	}

	public virtual object decode(JSONNode data, Type type, object current)
	{
		PlayerAnimation animation = (PlayerAnimation)current;
		if (data["waitLabel"] != null)
			animation.waitLabel = data["waitLabel"].Value;
		animation.label = animation.waitLabel;
		return current;
	}
}
