/// <summary>
/// Inspector attribute that gives a field's tooltip.
/// </summary>
public interface IAttributeTooltip
{
	string GetTooltip(AttributeVariable variable);
}
