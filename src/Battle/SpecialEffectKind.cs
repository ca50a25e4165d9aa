using UnityEngine;

namespace Battle
{
    // 効果内容
    public class SpecialEffectKind
    {
        //好調(攻撃力UP)
        public const int ATTACK_UP = 1;

        //不調(攻撃力DOWN)
        public const int ATTACK_DOWN = 2;

        //好調(防御力UP)
        public const int DEFENSE_UP = 3;

        //不調(防御力DOWN)
        public const int DEFENSE_DOWN = 4;

        //好調(素早さ)
        public const int AGILITY_UP = 5;

        //不調(素早さ)
        public const int AGILITY_DOWN = 6;

        //好調(器用さ)
        public const int DEXTERITY_UP = 7;

        //不調(器用さ)
        public const int DEXTERITY_DOWN = 8;

        //好調(SPEED_UP移動速度)
        public const int MOVE_SPEED_UP = 9;

        //不調(SPEED_DOWN移動速度)
        public const int MOVE_SPEED_DOWN = 10;

        //好調(攻撃速度UP)
        public const int ATTACK_SPEED_UP = 11;

        //不調(攻撃速度DOWN)
        public const int ATTACK_SPEED_DOWN = 12;

        //好調(ダメージ付与（値）)
        public const int SLIP_DAMAGE_VALUE = 13;

        //好調(ダメージ付与（割合）)
        public const int SLIP_DAMAGE_RATE = 14;

        //好調（上限値からの回復（値）)
        public const int SLIP_RECOVER_VALUE = 15;

        //好調（上限値からの回復（割合）)
        public const int SLIP_RECOVER_RATE = 16;

        //加算型属性
        public const int ADD_ATTRIBUTE = 17;

        //命中補正
        public const int ATTACK_FIX = 18;

        //回避補正
        public const int EVASION_FIX = 19;

        //攻撃禁止
        public const int ATTACK_LIMIT = 20;

        //移動禁止
        public const int MOVE_LIMIT = 21;

        //リーダースキル禁止
        public const int LEADER_SKILL_LIMIT = 22;

        //チームスキル禁止
        public const int TEAM_SKILL_LIMIT = 23;

        //スクール自キャラ魔法ダメージ上昇
        public const int SCHOOL_DAMAGE_UP = 24;
        
        //スクール敵キャラ魔法ダメージ下降
        public const int SCHOOL_DAMAGE_DOWN = 25;

        //スクール自キャラ素早さ上昇
        public const int SCHOOL_AGILITY_UP = 26;

        //スクール自キャラ器用さ上昇
        public const int SCHOOL_DEXTERITY_UP = 27;
    }
}
