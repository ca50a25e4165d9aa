/// <summary>
/// チュートリアルの種類
/// </summary>
public class TutorialSystem
{
	public static class TYPE
	{
		/// <summary>編成のキャラ選択</summary>
		public const int kMonoSelection = LantaTec.TutorialType.FORMATION_CHARA;
	}
}
