// Stand-in for NGUI's UIToggle: an on/off value that runs onChange when it changes; in a group, turning one on turns the others off.
using System.Collections.Generic;

public class UIToggle : UIWidgetContainer
{
	private static readonly List<UIToggle> list = new List<UIToggle>();

	// The toggle whose onChange is running.
	public static UIToggle current;

	public int group;
	public bool startsActive;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	private bool mIsActive = true;
	private bool mStarted;

	// Before Start the value is only remembered; Start applies it.
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	// What a tap on the toggle does.
	public void OnClick()
	{
		if (enabled) value = !value;
	}

	private void Set(bool state)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			return;
		}
		if (mIsActive == state) return;
		if (group != 0 && state)
		{
			foreach (UIToggle tog in list.ToArray())
			{
				if (tog != null && tog != this && tog.group == group) tog.Set(false);
			}
		}
		mIsActive = state;
		if (current == null)
		{
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}
}
