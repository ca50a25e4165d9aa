/// <summary>
/// Inspector attribute that decides whether a field is shown.
/// </summary>
public interface IAttributeVisible
{
	bool IsVisible(AttributeVariable variable, bool drawing);
}
