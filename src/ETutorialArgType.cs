/// <summary>
/// チュートリアルID
/// </summary>
/// <remarks>
/// Tutorial ids as saved in SDUserData and sent by the server in tutorial_state. The forced steps
/// are the LantaTec.TutorialType ids; the others take free ids after the tab tutorials.
/// </remarks>
public enum ETutorialArgType
{
    eForcedHomeToCommon = LantaTec.TutorialType.FORCED_MYPAGE,              // ホームから共通
    eForcedMypageToCharaGacha = LantaTec.TutorialType.FORCED_GACHA_CHARA,   // マイページからキャラガチャ
    eForcedMypageToMaking = LantaTec.TutorialType.FORCED_FORMATION,         // マイページから編成
    eForcedMypageToQuestSelect = LantaTec.TutorialType.FORCED_QUEST,        // マイページからクエスト
    eForcedMypageToPanzerGacha = LantaTec.TutorialType.FORCED_GACHA_PANZER, // マイページから戦車ガチャ
    eAll = LantaTec.TutorialType.FORCED_FINISH_ALL,                         // 強制チュートリアル全完了

    eFellow = 110,              // フェロー紹介
    ePanzerChange = 111,        // ユニット換装
    ePanzerLevelUp = 112,       // ユニット強化
    ePanzerRankUp = 113,        // ユニットランクアップ
    eNinjaChallenge = 114,      // 忍チャレンジ
}
