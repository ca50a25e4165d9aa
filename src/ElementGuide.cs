/// <summary>
/// Names the guide page (id) and the title under which a class is described to the team.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Class)]
public class ElementGuide : System.Attribute
{
	public string id;
	public string title;

	public ElementGuide(string id, string title)
	{
		this.id = id;
		this.title = title;
	}
}
