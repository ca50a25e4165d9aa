// Stand-in for NGUI's UIProgressBar: a value from 0 to 1 that runs onChange when it changes (and once at Start).
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	private static UIProgressBar current;

	public UIWidget foregroundWidget;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] private float mValue = 1f;
	private bool mStarted;

	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			mValue = val;
			if (mStarted) Notify();
		}
	}

	void Start()
	{
		mStarted = true;
		Notify();
	}

	private void Notify()
	{
		if (current == null)
		{
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}

	// Nothing is drawn, so there is no foreground to resize.
	public virtual void ForceUpdate() { }
}
