using UnityEngine;

namespace Battle
{
    //
    // エフェクトのアセットパスに汎用エフェクトのパスを設定し汎用エフェクトに差し替えを可能にする
    //
    public class EffectName
    {
        //! 汎用エフェクト 攻撃時のエフェクト
        public const string ATTACK = "ef_ba_shot_01";

        //! 汎用エフェクト ダメージ時のエフェクト
        public const string DAMAGE = "ef_c_hit_01";

        //! 汎用エフェクト 煙が上るエフェクト
        public const string SMOKE = "ef_c_smoke_01";

        //! 汎用エフェクト スキル発動時のエフェクト
        public const string BUFF_SKILL = "ef_c_bafu_01";

        //! 汎用エフェクト 効果が下がるスキル発動時のエフェクト
        public const string DEBUFF_SKILL = "ef_c_dbafu_01";
    }

    //
    // チュートリアルのステップ
    // 外部参照できるように汎用で使っている数字にはしない
    //
    public class TutorialStep
    {
        //! デモ演出開始
        public const int DEMO_START             = 1000;

        //! デモ演出 ユーザー操作1 移動してください
        public const int DEMO_OPERATION1        = 1001;

        //! デモ演出 ユーザー操作2 移動してください
        public const int DEMO_OPERATION2        = 1002;

        //! デモ演出 ユーザー操作3 移動してください
        public const int DEMO_OPERATION3        = 1003;

        //! デモ演出終了
        public const int DEMO_FINISH            = 1004;

        //! チュートリアル1戦目開始
        public const int FIRST_START               = 2000;

        //! チュートリアル1戦目 ユーザー操作1-1
        public const int FIRST_OPERATION1_1         = 2001;

        //! チュートリアル1戦目 ユーザー操作1-2
        public const int FIRST_OPERATION1_2         = 2002;

        //! チュートリアル1戦目 ユーザー操作1-3
        public const int FIRST_OPERATION1_3         = 2003;

        //! チュートリアル1戦目 ユーザー操作1回目に見るアクションの再生
        public const int FIRST_ACTION1              = 2004;

        //! チュートリアル1戦目 ユーザー操作21回目
        public const int FIRST_OPERATION2_1         = 2005;

        //! チュートリアル1戦目終了
        public const int FIRST_FINISH               = 2006;

        //! チュートリアル2戦目開始
        public const int SECOND_START               = 3000;

        //! チュートリアル2戦目 ユーザー操作1-1
        public const int SECOND_OPERATION1_1        = 3001;

        //! チュートリアル2戦目 ユーザー操作1-2
        public const int SECOND_OPERATION1_2        = 3002;

        //! チュートリアル2戦目 ユーザー操作1-3
        public const int SECOND_OPERATION1_3        = 3003;

        //! チュートリアル2戦目 ユーザー操作21回目
        public const int SECOND_OPERATION2_1        = 3004;

        //! チュートリアル2戦目 ユーザー操作2回目
        public const int SECOND_OPERATION2_2        = 3005;

        //! チュートリアル2戦目終了
        public const int FINISH              = 3006;
    }
}
