/*
 * Defines battle buff and debuff kinds as integer constants. Codes 1 to 14 pair each stat, with
 * odd values as the increase and even values as the decrease; 15 to 19 cover attribute, ailment
 * and extra-effect kinds.
 */
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// Codes 1 to 12 match SpecialEffectKind, but from 13 on the same numbers mean different kinds.
    /// </summary>
    public class BuffKind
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

        //好調(ダメージUP)
        public const int DAMAGE_UP = 13;

        //不調(ダメージDOWN)
        public const int DAMAGE_DOWN = 14;

        //好調(加算型属性)
        public const int ADD_ATTRIBUTE = 15;

        //好調・不調(状態異常付与)
        public const int ADD_AILMENT = 16;

        //好調・不調(状態異常回復)
        public const int REC_AILMENT = 17;

        //不調(状態異常付与(通常攻撃))
        public const int ADD_AILMENT_ATTACK = 18;

        //好調・不調(追加効果)
        public const int ADD_EFFECT = 19;
    }
}
