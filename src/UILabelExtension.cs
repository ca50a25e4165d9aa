/*
 * Sets a UILabel's text and does nothing when the label is null.
 */
using UnityEngine;

public static class UILabelExtension
{

	public static void SafeText( this UILabel self , string value )
	{
		if( self != null )
		{
			self.text = value;
		}
	}
}
