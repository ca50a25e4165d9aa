/// <summary>
/// Names of the quest scene's menus (the ids of QuestScene.EMenu).
/// </summary>
public class QuestMenuController
{
	public enum Menu
	{
		StageSelect = (int)QuestScene.EMenu.eStage,
	}
}
