namespace LantaTec
{
	/// <summary>
	/// メニュー・ウィンドウのコントローラーを示す印（インターフェース経由で呼ばれるメンバーは無い）
	/// </summary>
	public interface IWindowController
	{
	}
}
