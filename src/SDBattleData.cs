/*
 * Holds a battle snapshot for resuming later. It keeps the battle id, the current turn, the leader
 * skill gauges, the app version and a panzer list for each side. Each PanzerData and
 * ResumeEffectData is filled by assigning a battle object to its write-only data property, which
 * copies the needed values out of it.
 */
using System.Collections.Generic;
using UnityEngine;
using Battle;
using LantaTec;

/// <summary>
/// バトルセーブデータ
/// </summary>
public class SDBattleData : SaveDataBase {

    public class ResumeEffectData
    {
        public int effect_id;
        public int current_num;
        public int current_turn;
        /// <summary>
        /// The setter only copies values; the effect is stored by its effect id plus its current
        /// count and turn.
        /// </summary>
        public Battle.EffectiveSpecialEffectData data
        {
            set
            {
                effect_id = value.data.effect_id;
                current_num = value.current_num;
                current_turn = value.current_turn;
            }
        }
    }
    public class PanzerData
    {
        public uint user_id;
        public int panzer_id;
        public Vector2i current_pos;
        public int current_dir;
        public int current_hp;
        
        public int defeat_turn;
        public int defeat_frame;
        public int defeat_count;

        public int attack_frame;

        public ResumeEffectData[] effect_list;
        public ResumeEffectData[] ailment_list;

        /// <summary>
        /// The setter copies position, direction, HP, defeat count, last attack frame and the
        /// effect and ailment lists. defeat_turn and defeat_frame are not touched here.
        /// </summary>
        public Battle.BattlePanzer data
        {
            set
            {
                user_id = value.userID;
                panzer_id = value.panzerID;
                current_pos = value.currentPos;
                // The direction is stored as its integer value.
                current_dir = (int)value.currentDirection;
                current_hp = value.parameter.currentLife;
                defeat_count = value.defeatNum;
                attack_frame = value.lastAttackFrame;

                // The list stays null, not empty, when there are no active effects; for example,
                // two active effects give an array of two entries.
                effect_list = null;
                var _effects = value.parameter.getEffectiveEffectList();
                if (_effects != null && _effects.Length > 0)
                {
                    effect_list = new ResumeEffectData[_effects.Length];
                    for (int i = 0; i < _effects.Length; i++)
                    {
                        effect_list[i] = new ResumeEffectData();
                        effect_list[i].data = _effects[i];
                    }
                }

                // Ailments follow the same rule as effects: null when there are none.
                ailment_list = null;
                var _ailments = value.parameter.getEffectiveAilmentList();
                if (_ailments != null && _ailments.Length > 0)
                {
                    ailment_list = new ResumeEffectData[_ailments.Length];
                    for (int i = 0; i < _ailments.Length; i++)
                    {
                        ailment_list[i] = new ResumeEffectData();
                        ailment_list[i].data = _ailments[i];
                    }
                }
            }
        }
    }

    public bool isContinue = false;
    public int battleId = 0;
    public int currentTurn = 0;
    public int leaderSkillGaugeCount = 0;
    public int npcLeaderSkillGaugeCount = 0;
    public string appVersion = string.Empty;
    public List<PanzerData> leftPanzerList = new List<PanzerData>();
    public List<PanzerData> rightPanzerList = new List<PanzerData>();
}
