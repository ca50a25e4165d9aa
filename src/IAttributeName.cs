/// <summary>
/// Inspector attribute that names a field, or each element of a collection when IsElement.
/// </summary>
public interface IAttributeName
{
	bool IsElement { get; }
	string GetName(AttributeVariable variable);
}
