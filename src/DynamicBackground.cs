/*
 * Keeps a single background sprite alive across scene loads and lets it be recoloured or
 * reskinned. Awake makes the first instance the shared one. Any later copy passes its sprite to
 * the shared one if it is marked static, and then destroys itself. setBackgroundColour shows the
 * background and fades it to a new colour over 0.2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

[RequireComponent(typeof(tk2dSprite))]
[System.Serializable]
[ExecuteInEditMode]
public class DynamicBackground : MonoBehaviour {
	public tk2dSprite sprite;
	public bool staticBg = false;
	public ColourConfig.Presets colourPreset = ColourConfig.Presets.None;
	[NonSerialized] static DynamicBackground instance = null;
	
	/// <summary>
	/// With ExecuteInEditMode this runs in the editor too, so a chosen preset colour is applied
	/// every frame in the editor only.
	/// </summary>
	public virtual void Update() {
		if(Application.isEditor && colourPreset != ColourConfig.Presets.None) {
			sprite.color = ColourConfig.presetToColour(colourPreset);
		}
	}
	
	public virtual void hide() {
		gameObject.SetActive(false);		
	}
	
	public virtual void show() {
		gameObject.SetActive(true);
	}

	void removeChild() {
		if(transform.childCount > 0) {
			Destroy(transform.GetChild(0).gameObject);
		}
	}

	public virtual void setBackgroundColour(Color colour) {
		show();
		StartCoroutine(changeBackgroundColour(colour));
	}

	/// <summary>
	/// For example, with frames of 0.05 seconds, t goes 0.25, 0.5, 0.75, 1.0. The last step may
	/// overshoot, so the exact target colour is set after the loop.
	/// </summary>
	private IEnumerator changeBackgroundColour(Color newColour) {
		Color oldColour = sprite.color;
		float duration = 0.2f;
		float elapsedTime = 0.0f;
		while(elapsedTime <= duration) {
			elapsedTime += Time.deltaTime;
			sprite.color = Color.Lerp (oldColour, newColour, elapsedTime/duration);
			yield return null;
		}
		sprite.color = newColour;
	}
	
	/// <summary>
	/// Uses the cached instance, or else one found in the scene, or else a new one made from the
	/// prefab.
	/// </summary>
	public static DynamicBackground Instance() {
		if (instance == null) {
			instance = FindObjectOfType(typeof(DynamicBackground)) as DynamicBackground;
			if (instance == null) {
				instance = (DynamicBackground)STUtils.createObject("Backgrounds/DynamicBackground", typeof(DynamicBackground));
			}
		}
		
		return instance;
	}
	
	/// <summary>
	/// The first instance is placed at z 50 and kept across loads only while playing. Later ones
	/// copy their sprite and colour onto it if staticBg is set, and then destroy themselves.
	/// </summary>
	public virtual void Awake() {
		if(instance == null){
			instance = this;
			
			instance.transform.localPosition = new Vector3(0, 0, 50);
			instance.sprite = gameObject.GetComponent<tk2dSprite>();
			
			if(Application.isPlaying)
				DontDestroyOnLoad(gameObject);
		} else if(instance != this) {
			if(staticBg) {
				sprite = gameObject.GetComponent<tk2dSprite>();
				instance.sprite.SetSprite(sprite.Collection, sprite.GetCurrentSpriteDef().name);
				instance.sprite.color = sprite.color;
				instance.show();
			}
			Destroy(gameObject);
		}
	}
	
	public virtual void Main() {}
	
}
