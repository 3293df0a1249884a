// Stand-in for NGUI: the value controls (UIProgressBar, UISlider, UIScrollBar, UIToggle, UIInput, UIPopupList, UITextList);
// a change sets `current` and runs the control's EventDelegates, as NGUI does.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			// onChange runs even when the control is inactive, unlike NGUI, which fires it only
			// while the control is active.
			if (current == null) { current = this; EventDelegate.Execute(onChange); current = null; }
		}
	}
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider { }

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			if (current == null) { current = this; EventDelegate.Execute(onChange); current = null; }
		}
	}

	void OnClick() { if (enabled) value = !value; }
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public string value = "", defaultText = "";

	// The host's Enter key: runs onSubmit with `current` set.
	public void Submit()
	{
		if (isActiveAndEnabled && current == null) { current = this; EventDelegate.Execute(onSubmit); current = null; }
	}
}

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mSelected;

	public string value
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			mSelected = value;
			if (value != null && current != this) { UIPopupList old = current; current = this; EventDelegate.Execute(onChange); current = old; }
		}
	}
}

public class UITextList : MonoBehaviour
{
	public List<string> paragraphs = new List<string>();
	public float scrollValue;

	public void Add(string text)
	{
		paragraphs.Add(text);
		if (paragraphs.Count > 100) paragraphs.RemoveAt(0);
	}

	public void Clear() { paragraphs.Clear(); }
}
