/// <summary>
/// アプリの定義値
/// </summary>
public class AppDefine
{
	/// <summary>
	/// チュートリアルの種類（LantaTec.TutorialType の値）
	/// </summary>
	public static class TUTORIAL_TYPE
	{
		/// <summary>小隊編成の強制チュートリアル</summary>
		public const int FORMATION_TEAM = LantaTec.TutorialType.FORCED_FORMATION;
	}
}
