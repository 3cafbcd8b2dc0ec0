using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A player's 3D figure, as the menus and end screens show it. It holds what it shows: the kit,
/// hat and racquet colours and the trophy in hand. Models are made from a CommonPlayerConfig in one
/// of the numbered poses (model3 to model7); createAsync announces them on the next frame.
/// </summary>
[Serializable]
public class CharacterModel : MonoBehaviour
{
	public const string model3 = "model3";
	public const string model4 = "model4";
	public const string model5 = "model5";
	public const string model6 = "model6";
	public const string model7 = "model7";

	/// <summary>Dispatches each model createAsync made, once it is ready.</summary>
	[NonSerialized]
	public static readonly Signal1 modelCreated = new Signal1(typeof(CharacterModel));

	/// <summary>Raised with all the models of one createAsync call for several players, in their order.</summary>
	public static event Action<CharacterModel[]> modelCreatedMultiple;

	public string modelId;
	public bool female;
	public Color shirtColor;
	public Color shortsColor;
	public Color stripesColor;
	public Color hatColor;
	public Color batHighColor;
	public Color batLowColor;
	public TrophyURL trophy;

	/// <summary>
	/// Makes the model at once, with an AnchorPoint for placing it.
	/// </summary>
	public static CharacterModel create(CommonPlayerConfig config, string modelId)
	{
		GameObject go = new GameObject("CharacterModel");
		go.AddComponent<AnchorPoint>();
		CharacterModel model = go.AddComponent<CharacterModel>();
		model.modelId = modelId;
		model.setConfig(config);
		return model;
	}

	/// <summary>
	/// Makes the model and dispatches modelCreated with it on the next frame, so callers can finish
	/// setting up first.
	/// </summary>
	public static void createAsync(CommonPlayerConfig config, string modelId)
	{
		CharacterModel model = create(config, modelId);
		model.StartCoroutine(announce(model));
	}

	/// <summary>
	/// Makes one model a config, config i in pose modelIds[i], and raises modelCreatedMultiple with
	/// them all on the next frame.
	/// </summary>
	public static void createAsync(PlayerConfig[] configs, string[] modelIds)
	{
		CharacterModel[] models = new CharacterModel[configs.Length];
		for (int i = 0; i < configs.Length; i++)
			models[i] = create(configs[i], modelIds[i]);
		if (models.Length > 0)
			models[0].StartCoroutine(announceAll(models));
	}

	private static IEnumerator announce(CharacterModel model)
	{
		yield return null;
		modelCreated.dispatch(model);
	}

	private static IEnumerator announceAll(CharacterModel[] models)
	{
		yield return null;
		Action<CharacterModel[]> handler = modelCreatedMultiple;
		if (handler != null)
			handler(models);
	}

	/// <summary>
	/// Dresses the model as the config says: shirt and hat in the kit colour, shorts and stripes in
	/// the secondary kit colour, the racquet in its two colours.
	/// </summary>
	public virtual void setConfig(CommonPlayerConfig config)
	{
		female = config.female;
		shirtColor = config.kitColour;
		shortsColor = config.kitSecondaryColour;
		stripesColor = config.kitSecondaryColour;
		hatColor = config.hatColour;
		batHighColor = config.racquetHighColour;
		batLowColor = config.racquetLowColour;
	}
}
