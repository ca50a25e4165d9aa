/// <summary>
/// Inspector attribute that draws something after a field.
/// </summary>
public interface IAttributeAfterDrawing
{
	void DrawAfter(AttributeVariable variable);
}
