/*
 * Extension helpers that switch a UIButton's input on or off together with its collider.
 */
using UnityEngine;

public static class UIButtonExtension
{

	/// <summary>
	/// A null button is ignored. When disabling, the component is turned off before the collider;
	/// when enabling, it is turned on only after the collider is set. A Collider2D is touched only
	/// when no 3D Collider exists.
	/// </summary>
	public static void EnabledCollider(this UIButton self , bool value )
	{
		if (self != null)
		{
			if (!value )
			{
				self.enabled = value;
			}
			var col = self.GetComponent<Collider>();
			if ( col != null )
			{
				col.enabled = value;
			}
			else
			{
				var col2D = self.GetComponent<Collider2D>();
				if (col2D != null)
				{
					col2D.enabled = value;
				}
			}
				
			if ( value )
			{
				self.enabled = value;
			}
		}
	}

	/// <summary>
	/// Does nothing unless a 3D Collider is present. Then every UIButton on the object is set to
	/// Normal or Disabled, with false as the second SetState argument.
	/// </summary>
	public static void SetEnableAll(this UIButton self, bool value)
	{
		var col = self.gameObject.GetComponent<Collider>();
		var buttons = self.gameObject.GetComponents<UIButton>();
		if (col != null)
		{
			col.enabled = value;
			if (buttons != null && buttons.Length > 0)
			{
				foreach (var but in buttons)
				{
					but.SetState(value ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled , false);
				}
			}
		}
		
	}
}
