/// <summary>
/// Inspector attribute that prepares a field when its variable is built.
/// </summary>
public interface IAttributeInitialize
{
	void Initialize(AttributeVariable variable);
}
