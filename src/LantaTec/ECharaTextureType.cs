namespace LantaTec
{
    /// <summary>
    /// キャラ画像の種別
    /// </summary>
    public enum ECharaTextureType
    {
        eFull,          // 全身
        eFIconL,        // 顔アイコン(左向き)
        eFIconR,        // 顔アイコン(右向き)
        eCutInL,        // カットイン(左向き)
        eCutInR,        // カットイン(右向き)
        Left,           // 戦闘カットイン(左側)
        Right,          // 戦闘カットイン(右側)
    }
}
