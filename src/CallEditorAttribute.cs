/*
 * Attribute that replaces a field's or property's drawing with a named editor function and its
 * arguments. IsReplace returns true for every variable.
 */
using System;

[AttributeUsage(AttributeTargets.Field|AttributeTargets.Property)]
public class CallEditorAttribute : Attribute, IAttributeReplaceDrawing
{
	public string functionName = string.Empty;
	public object[] arguments;

	public CallEditorAttribute(string functionName)
	{
		this.functionName = functionName;
		// Empty array, not null, when no arguments are given.
		this.arguments = new object[0];
	}

	public CallEditorAttribute(string functionName, params object[] arguments)
	{
		this.functionName = functionName;
		this.arguments = arguments;
	}
	
	public bool IsReplace(AttributeVariable variable)
	{
		return true;
	}

	public void DrawReplace(AttributeVariable variable)
	{
	}
}
