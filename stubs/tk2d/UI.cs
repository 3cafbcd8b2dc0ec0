// Stand-in for the tk2d UI toolkit: UI items and their events, toggles, text input, progress bars
// and scrollable areas. State only; a tap from the engine driver stands in for a finger.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour, UnityStandIn.ITappable
{
	public event Action OnDown, OnUp, OnClick, OnRelease;
	public event Action<tk2dUIItem> OnDownUIItem, OnUpUIItem, OnClickUIItem;

	/// <summary>A press and release on the item: down, up, click, release, each with its UIItem
	/// form. An inactive or disabled item takes no taps.</summary>
	public void Tap()
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		OnDown?.Invoke(); OnDownUIItem?.Invoke(this);
		OnUp?.Invoke(); OnUpUIItem?.Invoke(this);
		OnClick?.Invoke(); OnClickUIItem?.Invoke(this);
		OnRelease?.Invoke();
	}
}

public class tk2dUIToggleButton : MonoBehaviour, UnityStandIn.ITappable
{
	public GameObject onStateGO;
	public GameObject offStateGO;
	bool isOn;

	/// <summary>Shows the on or the off object.</summary>
	public bool IsOn
	{
		get { return isOn; }
		set
		{
			isOn = value;
			if (onStateGO != null) onStateGO.SetActive(isOn);
			if (offStateGO != null) offStateGO.SetActive(!isOn);
		}
	}

	public void Tap()
	{
		if (enabled && gameObject.activeInHierarchy) IsOn = !IsOn;
	}
}

public class tk2dUIToggleControl : tk2dUIToggleButton
{
}

public class tk2dUITextInput : MonoBehaviour, UnityStandIn.ITextInput, UnityStandIn.IShowsText
{
	/// <summary>The hint shown while the field is empty.</summary>
	public tk2dTextMesh emptyDisplayLabel;
	string text = "";
	string emptyText = "";

	public string Text
	{
		get { return text; }
		set
		{
			text = value ?? "";
			if (emptyDisplayLabel != null) emptyDisplayLabel.gameObject.SetActive(text.Length == 0);
		}
	}

	public string emptyDisplayText
	{
		get { return emptyText; }
		set { emptyText = value; if (emptyDisplayLabel != null) emptyDisplayLabel.text = value; }
	}

	public void Type(string typed) { Text = typed; }

	string UnityStandIn.IShowsText.ShownText { get { return text; } }
}

public class tk2dUIProgressBar : MonoBehaviour
{
	float value;

	/// <summary>How full the bar is, from 0 to 1.</summary>
	public float Value
	{
		get { return value; }
		set { this.value = Mathf.Clamp01(value); }
	}
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public enum Axes { XAxis, YAxis }

	public Axes scrollAxes = Axes.YAxis;
	/// <summary>The object holding the content; it moves as the area scrolls.</summary>
	public GameObject contentContainer;
	float value, contentLength, visibleAreaLength;

	public event Action<tk2dUIScrollableArea> OnScroll;

	public bool isXAxis { get { return scrollAxes == Axes.XAxis; } }

	/// <summary>The scroll position, from 0 (start) to 1 (end of the content).</summary>
	public float Value
	{
		get { return value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == this.value) return;
			this.value = v;
			Place();
			OnScroll?.Invoke(this);
		}
	}

	public float ContentLength { get { return contentLength; } set { contentLength = value; Place(); } }
	public float VisibleAreaLength { get { return visibleAreaLength; } set { visibleAreaLength = value; Place(); } }

	/// <summary>Moves the content so the part at Value is in view: left along x, up along y.</summary>
	void Place()
	{
		if (contentContainer == null) return;
		float offset = Mathf.Max(0f, contentLength - visibleAreaLength) * value;
		Vector3 p = contentContainer.transform.localPosition;
		if (isXAxis) p.x = -offset; else p.y = offset;
		contentContainer.transform.localPosition = p;
	}
}
