/*
 * Shows a full-screen waiting popup with a character model, and a text whose trailing dots cycle
 * once a second. create subscribes to the shared model signal before asking for the model, so the
 * model is attached under characterTransform when it arrives. hidePopup unsubscribes and destroys
 * the popup object.
 */
using System.Collections.Generic;
using System;
[System.Serializable]
public class CreateTour : UnityEngine.MonoBehaviour {
	public tk2dTextMesh pleaseWaitText;
	public UnityEngine.Transform characterTransform;
	public PopUp popUp;
	public int maximumNumberOfDots;
	
	private string textStr;
	private int currentNumberOfDots;
	
	public CreateTour() {
		this.maximumNumberOfDots = 4;
	}

	public static CreateTour create(PlayerConfig playerConfig) {
		var createTour = STUtils.createObject("Components/CreateTour", typeof (CreateTour)) as CreateTour;
		createTour.popUp = (PopUp)STUtils.AddComponentIfNotAdded(createTour.gameObject, typeof(PopUp));
		createTour.popUp.intensity = PopUp.Intensity.FULL;
		// Subscribed before createAsync, so a model that is created at once still reaches
		// characterLoaded.
		CharacterModel.modelCreated.add(new SignalCallable(new Action<CharacterModel>(createTour.characterLoaded)));
		CharacterModel.createAsync(playerConfig, CharacterModel.model4);
		createTour.popUp.show();
		createTour.start();
		return createTour;
	}

	private void characterLoaded(CharacterModel character) {
		var scaleFactor = 0.6f;
		// The signal is static, so staying subscribed would let later models reach this instance.
		CharacterModel.modelCreated.remove(new SignalCallable(new Action<CharacterModel>(this.characterLoaded)));
		STUtils.AddChild(this.characterTransform, character);
		// The model is scaled to 60% and offset inside characterTransform.
		character.transform.localScale = new UnityEngine.Vector3(scaleFactor, scaleFactor, scaleFactor);
		var pos = character.transform.localPosition;
		pos.x = -10.51f;
		character.transform.localPosition = pos;
		pos = character.transform.localPosition;
		pos.y = -9.63f;
		character.transform.localPosition = pos;
		pos = character.transform.localPosition;
		pos.z = -10.75f;
		character.transform.localPosition = pos;
		character.gameObject.GetComponent<AnchorPoint>().anchor = new UnityEngine.Vector2(0.5f, 0f);
	}

	public virtual void start() {
		// The original text is cached, so the dots are added to it rather than piling up.
		this.textStr = this.pleaseWaitText.text;
		this.currentNumberOfDots = 0;
		this.StartCoroutine(this.addDotsInText());
	}

	public virtual System.Collections.IEnumerator addDotsInText() {
		while(true) {
			var dotsStr = new System.Text.StringBuilder();
			// With the maximum of 4, the count cycles 1, 2, 3, 0, so at most three dots are shown.
			this.currentNumberOfDots = (this.currentNumberOfDots + 1) % this.maximumNumberOfDots;
			for (int i = 0; i < this.currentNumberOfDots; i++) dotsStr.Append(".");
			this.pleaseWaitText.text = this.textStr + dotsStr.ToString();
			yield return new UnityEngine.WaitForSeconds(1f);
		}
	}

	public virtual void hidePopup() {
		this.StopCoroutine(this.addDotsInText());
		// Also removes the model listener in case the model never arrived.
		CharacterModel.modelCreated.remove(new SignalCallable(new Action<CharacterModel>(this.characterLoaded)));
		UnityEngine.Object.Destroy(this.gameObject);
	}
}
