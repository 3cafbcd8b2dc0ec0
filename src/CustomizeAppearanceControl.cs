/*
 * Moves a selection around a ring of dots linked by next and prev, starting at firstDot, using
 * next and previous buttons. setData, setColor and setSelection each walk the ring once. Each
 * button press moves the selection one dot, wrapping around the ring, and dispatches the new dot's
 * data.
 */
using System;
[System.Serializable]
public class CustomizeAppearanceControl : UnityEngine.MonoBehaviour {
	public tk2dUIItem nextbutton;
	public tk2dUIItem prevButton;
	public Signal1 selectionChanged;
	public CustomizeAppearanceDot firstDot;
	private CustomizeAppearanceDot _selection;
	
	public CustomizeAppearanceControl() {
		this.selectionChanged = new Signal1(typeof(object));
	}

	public virtual void Awake() {
	}

	public virtual void OnEnable() {
		this.nextbutton.OnClick += this.nextButtonClicked;
		this.prevButton.OnClick += this.prevButtonClicked;
	}

	public virtual void OnDisable() {
		this.nextbutton.OnClick -= this.nextButtonClicked;
		this.prevButton.OnClick -= this.prevButtonClicked;
	}

	private CustomizeAppearanceDot selection {
		get {
			return this._selection;
		}
		set {
			// Null and the current dot are ignored; otherwise the old dot is cleared before the
			// new one is shown as selected.
			if ((this._selection != value) && (value != null)) {
				if (this._selection != null) this._selection.selected = false;
				this._selection = value;
				this._selection.selected = true;
			}
		}
	}

	public virtual void setData(object[] data) {
		int i = 0;
		var dot = this.firstDot;
		do {
			// The array must hold at least one entry per dot, in next order from firstDot. Three
			// dots take data[0..2], and a shorter array throws.
			dot.data = data[i++];
			dot = dot.next;
		} while(dot != this.firstDot);
	}

	public virtual void setColor(UnityEngine.Color[] color) {
		int i = 0;
		var dot = this.firstDot;
		do {
			dot.color = color[i++];
			dot = dot.next;
		} while(dot != this.firstDot);
	}

	public virtual void setSelection(object data) {
		var dot = this.firstDot;
		do {
			// When no dot matches, the walk ends back at firstDot, which becomes selected. A dot
			// with null data throws here.
			if (dot.data.Equals(data)) {
				break;
			}
			dot = dot.next;
		} while(dot != this.firstDot);
		
		this.selection = dot;
	}

	private void nextButtonClicked() {
		// Needs a selection, so setSelection must run before the first press.
		var dot = this.selection.next;
		this.selection = dot;
		this.selectionChanged.dispatch(this.selection.data);
	}

	private void prevButtonClicked() {
		var dot = this.selection.prev;
		this.selection = dot;
		this.selectionChanged.dispatch(this.selection.data);
	}
}
