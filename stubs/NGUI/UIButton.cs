// Stand-in for NGUI's UIButton: a click runs its onClick handlers while it is enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	private static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	// Enabled with its collider on; a button without a collider goes by the component alone.
	public virtual bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			if (col != null) return col.enabled;
			Collider2D col2D = GetComponent<Collider2D>();
			return col2D == null || col2D.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
				SetState(value ? State.Normal : State.Disabled, false);
			}
			else
			{
				enabled = value;
			}
		}
	}

	// What a tap on the button does.
	public virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}
}
