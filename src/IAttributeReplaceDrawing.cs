/// <summary>
/// Inspector attribute that draws a field in place of the default drawing.
/// </summary>
public interface IAttributeReplaceDrawing
{
	bool IsReplace(AttributeVariable variable);
	void DrawReplace(AttributeVariable variable);
}
