/*
 * Shows the intro screen for a daily match challenge, with its title, its description and the
 * player's character model, and fires enter when continue is pressed. create subscribes to the
 * shared model signal before requesting the model, then fills the texts. start and stop attach and
 * detach the button handler, and dispose clears the listeners of enter.
 */
using System;
[System.Serializable]
public class DailyIntroduction : UnityEngine.MonoBehaviour {
	public readonly Signal0 enter;
	public tk2dUIItem continueButton;
	public tk2dTextMesh description;
	public tk2dTextMesh title;
	public UnityEngine.Transform characterTransform;
	
	private DailyMatchChallenge data;
	private MatchConfig matchConfig;

	public DailyIntroduction() {
		this.enter = new Signal0();
	}

	public static DailyIntroduction create(DailyMatchChallenge dailyChallenge, MatchConfig matchConfig) {
		var intro = STUtils.createObject("Components/DailyIntroduction", typeof (DailyIntroduction)) as DailyIntroduction;
		// Subscribed before createAsync, so a model that arrives at once is not missed.
		CharacterModel.modelCreated.add(new SignalCallable(new Action<CharacterModel>(intro.characterLoaded)));
		CharacterModel.createAsync(matchConfig.player, CharacterModel.model7);
		intro.prepare(dailyChallenge, matchConfig);
		return intro;
	}

	private void characterLoaded(CharacterModel character) {
		// Unsubscribes at once, so later models from the static signal are not attached here.
		CharacterModel.modelCreated.remove(new SignalCallable(new Action<CharacterModel>(this.characterLoaded)));
		STUtils.AddChild(this.characterTransform, character);
		character.transform.localPosition = UnityEngine.Vector3.zero;
		character.transform.localScale = UnityEngine.Vector3.one;
		character.gameObject.GetComponent<AnchorPoint>().anchor = new UnityEngine.Vector2(0.5f, 0f);
	}

	public virtual void prepare(DailyMatchChallenge dailyChallenge, MatchConfig matchConfig) {
		this.data = dailyChallenge;
		this.matchConfig = matchConfig;
		this.title.text = this.data.title;
		// A null description keeps the prefab's text.
		if (this.data.description != null) this.description.text = this.data.description;
	}

	public virtual void start() {
		this.continueButton.OnClick += this.onContinueClicked;
	}

	public virtual void stop() {
		this.continueButton.OnClick -= this.onContinueClicked;
	}

	private void onContinueClicked() {
		this.enter.dispatch();
	}

	public virtual void dispose() {
		if (this.enter != null) this.enter.removeAll();
	}
}
