// Stand-in for NGUI: buttons (UIButtonColor, UIButton), UIEventListener, and UICamera's tap, the host's way to click.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	protected State mState;

	public virtual void SetState(State state, bool instant) { mState = state; }
}

public class UIButton : UIButtonColor
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string hoverSprite, pressedSprite, disabledSprite;
	string mNormalSprite;
	internal bool colliderOn = true;

	public string normalSprite
	{
		get { return mNormalSprite; }
		set { mNormalSprite = value; if (mState == State.Normal) SetSprite(value); }
	}

	// A disabled button's collider is off: no tap reaches it.
	public bool isEnabled
	{
		get { return enabled && colliderOn; }
		set { if (isEnabled != value) { colliderOn = value; SetState(value ? State.Normal : State.Disabled, false); } }
	}

	public override void SetState(State state, bool instant)
	{
		if (mNormalSprite == null) mNormalSprite = GetComponent<UISprite>()?.spriteName;
		base.SetState(state, instant);
		SetSprite(state == State.Normal ? mNormalSprite : state == State.Hover ? hoverSprite : state == State.Pressed ? pressedSprite : disabledSprite);
	}

	void SetSprite(string sp)
	{
		UISprite s = GetComponent<UISprite>();
		if (s != null && !string.IsNullOrEmpty(sp)) s.spriteName = sp;
	}

	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void BoolDelegate(GameObject go, bool state);

	public object parameter;
	public BoolDelegate onPress;

	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener l = go.GetComponent<UIEventListener>();
		return l != null ? l : go.AddComponent<UIEventListener>();
	}
}

public class UICamera : MonoBehaviour
{
	public static GameObject selectedObject;

	// The host's tap on an object, as NGUI's touch delivers it: selection moves to it, then OnPress(true), OnPress(false), OnClick.
	// Only an active object is reached, and not one whose button's isEnabled is off (that turns its collider off). A world object (off the UI layer) is the device's touch too.
	public static void Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return;
		foreach (UIButton b in go.GetComponents<UIButton>()) if (!b.colliderOn) return;
		if (go.layer != LayerMask.NameToLayer("UI")) Input.Tap(go);
		if (selectedObject != go)
		{
			if (selectedObject != null && selectedObject.activeInHierarchy) selectedObject.SendMessage("OnSelect", false);
			selectedObject = go;
			go.SendMessage("OnSelect", true);
		}
		go.SendMessage("OnPress", true);
		go.SendMessage("OnPress", false);
		go.SendMessage("OnClick");
	}
}
