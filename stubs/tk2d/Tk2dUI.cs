// Stand-in for 2D Toolkit (tk2d) UI: tk2dUIItem, tk2dButton, tk2dUIToggleButton, tk2dUIProgressBar, tk2dUIScrollableArea, tk2dUITextInput. Presses come from the host through Simulate* calls.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour {
	[NonSerialized] public Action OnClick;
	public event Action OnDown;
	public event Action OnUp;
	public event Action<tk2dUIItem> OnClickUIItem;
	// A view without a script of its own names the object and the method a click sends as a message.
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";

	[NonSerialized] bool isPressed;

	// A disabled item or one on an inactive object takes no presses.
	bool Usable {
		get { return enabled && gameObject.activeInHierarchy; }
	}

	// Host: a tap. Returns false when the item takes no presses.
	public bool SimulateClick() {
		return SimulateDown() && SimulateUp();
	}

	// Host: finger down; a hold lasts until SimulateUp.
	public bool SimulateDown() {
		if (!Usable) {
			return false;
		}
		isPressed = true;
		if (OnDown != null) {
			OnDown();
		}
		return true;
	}

	// Host: finger up; a press still held (not ended by Exit) fires OnUp, OnClick, OnClickUIItem, then the click message.
	public bool SimulateUp() {
		if (!isPressed) {
			return false;
		}
		isPressed = false;
		if (OnUp != null) {
			OnUp();
		}
		if (OnClick != null) {
			OnClick();
		}
		if (OnClickUIItem != null) {
			OnClickUIItem(this);
		}
		if (sendMessageTarget != null && SendMessageOnClickMethodName.Length > 0) {
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this, SendMessageOptions.RequireReceiver);
		}
		return true;
	}

	// Ends the current press so that its release is not a click.
	public void Exit() {
		isPressed = false;
	}
}

public class tk2dButton : MonoBehaviour {
	public delegate void ButtonHandlerDelegate(tk2dButton source);

	public event ButtonHandlerDelegate ButtonPressedEvent;

	// Host: a tap. Returns false when the button is disabled or inactive.
	public bool SimulateClick() {
		if (!enabled || !gameObject.activeInHierarchy) {
			return false;
		}
		if (ButtonPressedEvent != null) {
			ButtonPressedEvent(this);
		}
		return true;
	}
}

public class tk2dUIToggleButton : MonoBehaviour {
	public tk2dUIItem uiItem;
	[SerializeField] bool isOn;
	[NonSerialized] bool hooked;

	public event Action<tk2dUIToggleButton> OnToggle;

	public bool IsOn {
		get { return isOn; }
		set {
			if (isOn != value) {
				isOn = value;
				if (OnToggle != null) {
					OnToggle(this);
				}
			}
		}
	}

	void Awake() {
		Hook();
	}

	void OnEnable() {
		Hook();
	}

	void Start() {
		Hook();
	}

	void Hook() {
		if (hooked) {
			return;
		}
		if (uiItem == null) {
			uiItem = GetComponent<tk2dUIItem>();
		}
		if (uiItem != null) {
			uiItem.OnClick += ButtonToggle;
			hooked = true;
		}
	}

	void ButtonToggle() {
		if (enabled) {
			IsOn = !IsOn;
		}
	}

	// Host: a tap, through the toggle's tk2dUIItem when it has one.
	public bool SimulateClick() {
		Hook();
		if (uiItem != null) {
			return uiItem.SimulateClick();
		}
		if (!enabled || !gameObject.activeInHierarchy) {
			return false;
		}
		ButtonToggle();
		return true;
	}
}

public class tk2dUIProgressBar : MonoBehaviour {
	[SerializeField] float percent;

	public float Value {
		get { return percent; }
		set { percent = Math.Clamp(value, 0f, 1f); }
	}
}

public class tk2dUIScrollableArea : MonoBehaviour {
	[SerializeField] float percent;

	public event Action<tk2dUIScrollableArea> OnScroll;

	// Scroll position 0..1; setting it (the host scrolling) raises OnScroll when it changes.
	public float Value {
		get { return percent; }
		set {
			float v = Math.Clamp(value, 0f, 1f);
			if (v != percent) {
				percent = v;
				if (OnScroll != null) {
					OnScroll(this);
				}
			}
		}
	}

	public void SetScrollPercentWithoutEvent(float percent) {
		this.percent = Math.Clamp(percent, 0f, 1f);
	}
}

public class tk2dUITextInput : MonoBehaviour {
	public GameObject unSelectedStateGO;
	public int maxCharacterLength = 25;
	[SerializeField] string text = "";

	public bool IsFocus { get; private set; }

	public string Text {
		get { return text; }
		set {
			text = value ?? "";
			if (maxCharacterLength > 0 && text.Length > maxCharacterLength) {
				text = text.Substring(0, maxCharacterLength);
			}
		}
	}

	// Host: gives or takes the keyboard focus.
	public void SetFocus(bool focus) {
		IsFocus = focus;
	}
}
