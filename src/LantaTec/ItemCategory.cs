namespace LantaTec
{
    /// <summary>
    /// アイテムカテゴリータイプ
    /// </summary>
    public enum ItemCategory
    {
        // 無効(カテゴリ指定なし)
        eInvalid = 0,

        // ベースユーザー
        eBaseUser = 100,

        // ユーザーのパラメータ
        eGameMoney,     /// ゲームマネー
        /// <summary>
        /// Implicit values count up from 100, making eGameMoney 101 and eFriendPoint 102.
        /// </summary>
        eFriendPoint,   /// フレンドポイント

        // ストーン
        eBasseStone = 200,
        eChargeStone,
        eFreeStone,

        // 消費アイテム系
        eBaseConsume = 300,
        /// <summary>
        /// Explicit 302 leaves 301 unused, so eGachaTicket becomes 303.
        /// </summary>
        ePossession = 302,     /// 期限付所有物
        eGachaTicket,    /// ガチャチケット
        ePiece,          /// ピース(フレンドガチャで使用)

        // キャラ
        eBaseChara = 400,
        eChara,

        // パンツァー
        eBasePanzer = 500,
        ePanzerBody,
        ePartsWeapon,
        ePartsArmor,
        ePartsDrive,

        // その他
        eOther = 1000,


    }
}
