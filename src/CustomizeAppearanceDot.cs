/*
 * One dot of the appearance ring. It holds its data and its next and prev neighbours, shows
 * selection through its Selected child, and takes its color through the sprite on its Dot child.
 */
using System;
[System.Serializable]
public class CustomizeAppearanceDot : UnityEngine.MonoBehaviour {
	private UnityEngine.GameObject selectedGO;
	private tk2dSprite dotSprite;
	public CustomizeAppearanceDot next;
	public CustomizeAppearanceDot prev;
	public object data;
	
	public CustomizeAppearanceDot() {
	}

	public virtual void Awake() {
		// Missing links are only logged, although the ring walks in CustomizeAppearanceControl
		// need both.
		if (this.prev == null || this.next == null) UnityEngine.Debug.LogError("next or prev of the customize control is not set");
		this.setSelectedObject();
		this.setDotSprite();
	}

	public virtual bool selected {
		get {
			// Children are looked up on first use, so these properties work even if they are
			// called before Awake.
			this.setSelectedObject();
			return this.selectedGO.active;
		}
		set {
			this.setSelectedObject();
			this.selectedGO.SetActive(value);
		}
	}

	public virtual object color {
		set {
			this.setDotSprite();
			// value must be a UnityEngine.Color; any other type throws on the cast.
			this.dotSprite.color = (UnityEngine.Color)value;
		}
	}

	private void setSelectedObject() {
		if (this.selectedGO == null) this.selectedGO = this.gameObject.transform.FindChild("Selected").gameObject;
	}

	private void setDotSprite() {
		if (this.dotSprite == null) this.dotSprite = this.gameObject.transform.FindChild("Dot").GetComponent<tk2dSprite>();
	}
}
