/// <summary>
/// セーブデータのベーシッククラス
/// </summary>
public class SaveDataBase
{
	// 初期化
	public virtual void Initialize()
	{
	}
	
	// 復元処理
	public virtual void Restoration()
	{
	}
}
