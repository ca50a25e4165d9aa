/// <summary>
/// Inspector attribute that draws something before a field.
/// </summary>
public interface IAttributeBeforeDrawing
{
	void DrawBefore(AttributeVariable variable);
}
