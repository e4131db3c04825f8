// Stands in for NGUI's input controls: UIButton, UIToggle, UIProgressBar (UISlider, UIScrollBar), UIInput.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	// The button whose onClick is running.
	public static UIButton current;

	public bool isEnabled = true;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// The click message: runs onClick when the button is enabled.
	public void OnClick()
	{
		if (current != null || !isEnabled || !enabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

// A prefab's press and release hooks: runs onPress or onRelease on the press message.
public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();

	void OnPress(bool _pressed)
	{
		current = this;
		try { EventDelegate.Execute(_pressed ? onPress : onRelease); }
		finally { current = null; }
	}
}

public class UIToggle : MonoBehaviour
{
	// Initial state, read at Start.
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	private bool mStarted;
	private bool mIsActive;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) { startsActive = value; return; }
			if (mIsActive == value) return;
			mIsActive = value;
			EventDelegate.Execute(onChange);
		}
	}

	void Start()
	{
		mIsActive = startsActive;
		mStarted = true;
	}

	// A click flips the state.
	void OnClick()
	{
		if (enabled) value = !value;
	}
}

public class UIProgressBar : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] private float mValue = 1f;

	// 0..1; a change runs onChange.
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}

	// NGUI runs onChange once as the bar starts.
	void Start()
	{
		EventDelegate.Execute(onChange);
	}
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UIProgressBar
{
	// Share of the content that is in view.
	public float barSize = 1f;
}

public class UIInput : MonoBehaviour
{
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] private string mValue = "";

	// Typed text; a change runs onChange.
	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (mValue == value) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}

	// The enter key: runs onSubmit.
	public void Submit()
	{
		EventDelegate.Execute(onSubmit);
	}
}
