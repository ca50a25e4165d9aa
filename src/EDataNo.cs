/// <summary>
/// 演出から戻る画面の番号
/// </summary>
public enum EDataNo
{
    eInfo = (int)FormationScene.EMenu.eCharaAwakeResult,     // 限界突破結果
}
