/*
 * Integer IDs for tutorial kinds, kept as plain int constants rather than an enum so they compare
 * and store as numbers. IDs from 40 to 103 belong to the per-tab tutorial markers, and IDs from
 * 1000 up belong to the forced tutorial group. FORCED_FINISH_ALL at 9999 sits above every other
 * ID.
 */
using UnityEngine;

namespace LantaTec
{
    /* チュートリアルの種類列挙
     */
    public class TutorialType
    {
        //■ 各タブのTUTORIATL-NEW表示のやつ
        public const int MYPAGE                     = 40;
        public const int PVP_TOP                    = 60;
        public const int PVP_TRAINING               = 61;
        public const int PVP_CONDITION_SELECT       = 62;
        public const int FORMATION_TOP              = 72;
        public const int FORMATION_TOP_REPAIR       = 73;
        public const int FORMATION_PANZER           = 74;
        public const int FORMATION_CHARA            = 75;
        public const int CHARACTER_LIST             = 80;
        public const int CHARACTER_SKILL_UP         = 81;
        public const int CHARACTER_AWAKE            = 82;
        public const int CHARACTER_ALBUM            = 83;
        public const int PANZER_LIST                = 90;
        public const int PANZER_BUY                 = 91;
        public const int PANZER_REPAIR              = 92;
        public const int PANZER_PARTS_LIST          = 100;
        public const int PVS_OFFICIAL_COMPETITION   = 101;
        public const int SHOP_TOP                   = 102;
        public const int QUEST_EVENT                = 103;


        //■　強制チュートリアル関連
        public const int BATTLE_DEMO                = 1000;
        public const int STARTUP                    = 1010;
        public const int BATTLE_FIRST               = 1020;
        public const int FORCED_MYPAGE              = 1040;
        public const int FORCED_GACHA_CHARA         = 1050;
        public const int FORCED_FORMATION           = 1060;
        public const int FORCED_QUEST               = 1070;
        public const int BATTLE_SECOND              = 1080;
        public const int RESULT_SECOND              = 1090;
        public const int FORCED_GACHA_PANZER        = 1100;
        public const int FORCED_FINISH_ALL          = 9999;
    }
}
