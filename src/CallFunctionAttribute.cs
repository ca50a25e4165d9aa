/*
 * Attribute, usable on classes as well as members, that names a function and its arguments to draw
 * in place of the member. With elementOnly set, IsReplace is true only for variables whose
 * isGeneric flag is false; otherwise it always replaces.
 */
using System;

[AttributeUsage(AttributeTargets.Field|AttributeTargets.Property|AttributeTargets.Class)]
public class CallFunctionAttribute : Attribute, IAttributeReplaceDrawing
{
	public string functionName = string.Empty;
	public object[] arguments;
	public bool elementOnly = false;

	public CallFunctionAttribute(string functionName, bool elementOnly = false)
	{
		this.functionName = functionName;
		this.arguments = new object[0];
		this.elementOnly = elementOnly;
	}

	public CallFunctionAttribute(string functionName, bool elementOnly, params object[] arguments)
	{
		this.functionName = functionName;
		this.arguments = arguments;
		this.elementOnly = elementOnly;
	}
	
	public bool IsReplace(AttributeVariable variable)
	{
		if (this.elementOnly)
		{
			// For example, elementOnly true on a variable with isGeneric true gives false.
			return !variable.isGeneric;
		}
		return true;
	}

	public void DrawReplace(AttributeVariable variable)
	{
	}
}
