/// <summary>
/// 画面間で共有する定義
/// </summary>
public class Parts
{
    public class Const
    {
        /// <summary>
        /// 待合室の種類(RuntimeData.CreateRoomType)
        /// </summary>
        public enum WAITINGROOM_TYPE
        {
            QUEST = 1,      // クエスト
        }
    }
}
