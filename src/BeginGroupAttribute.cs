/*
 * Marks a field or property that opens a group, with optional heading text.
 */
using System;

[AttributeUsage(AttributeTargets.Field|AttributeTargets.Property)]
public class BeginGroupAttribute : Attribute
{
	public string text;
	public BeginGroupAttribute(string text = null)
	{
		this.text = text;
	}
}
