/// <summary>
/// Menu ids that a result screen opens in the next scene.
/// </summary>
public static class E
{
	/// <summary>Quest scene: the area list.</summary>
	public const int QUEST_MENU_WINDOW = (int)QuestScene.EMenu.eArea;
	/// <summary>Formation scene: the platoon choice.</summary>
	public const int FORMATION_SELECT_WINDOW = (int)FormationScene.EMenu.ePlatoonCustom;
}
