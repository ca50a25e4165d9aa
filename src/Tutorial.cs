/// <summary>
/// チュートリアルの種類
/// </summary>
public class Tutorial
{
	/// <summary>2回目のチュートリアルバトルのリザルト</summary>
	public const int RESULT_BATTLE = LantaTec.TutorialType.RESULT_SECOND;
}
