/// <summary>
/// Inspector attribute that checks a field's value.
/// </summary>
public interface IAttributeErrorCheck
{
	bool IsError(AttributeVariable variable, bool drawing);
}
