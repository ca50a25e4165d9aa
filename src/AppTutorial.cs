/// <summary>
/// チュートリアルの種類
/// </summary>
public class AppTutorial
{
	public static class ETutorial
	{
		/// <summary>戦車修理</summary>
		public const int eFormationPanzerRepair = LantaTec.TutorialType.PANZER_REPAIR;
	}
}
