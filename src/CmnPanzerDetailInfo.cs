/**
 * 戦線、集結戦車の詳細情報制御スクリプト
 */
using Battle;
using System;
using UnityEngine;
using LantaTec;

/// <summary>
/// Fills one panzer detail panel from either a live battle panzer or static panzer data. The battle
/// overload shows totals next to current values, damage state, flag mark and the first effect and
/// ailment; the data overload hides the battle-only parts.
/// </summary>
public class CmnPanzerDetailInfo : DrariLia.CMNBehaviour
{
    [DisplayName("戦車テクスチャ")] [SerializeField]
    private UITexture m_PanzerTexture = null;

    [DisplayName("戦車名"), SerializeField]
    private UILabel m_PanzerNameLabel = null;
    [DisplayName("隊長車名ラベル"), SerializeField]
    private UILabel m_LeaderNameLabel = null;

    [BeginGroup("フラッグ車マーク"),DisplayName("表示切替オブジェクト"), SerializeField]
    private GameObject m_FlagObject = null;
    [DisplayName("スプライト"), SerializeField]
    private UISprite m_FlagSprite = null;
    /// <summary>
    /// The ally sprite is used when panzer.group is 0; any other group gets the enemy sprite.
    /// </summary>
    [DisplayName("味方用スプライト名"), SerializeField, CallFunction("DrawSelectSpriteName", false)]
    private string m_AllyFlagSpriteName;
    [DisplayName("敵用スプライト名"), EndGroup, SerializeField, CallFunction("DrawSelectSpriteName", false)]
    private string m_EnemyFlagSpriteName;

    /// <summary>
    /// Shown only when the HP ratio falls into one of the damage bands.
    /// </summary>
    [BeginGroup("大破状態"), DisplayName("表示切替オブジェクト"), SerializeField]
    private GameObject m_StateObject = null;
    [DisplayName("ラベル"), EndGroup, SerializeField]
    private UILabel m_StateLabel = null;

    [BeginGroup("Parameter"),DisplayName("HPゲージ"), SerializeField]
    private UISlider m_HpGauge = null;
    [DisplayName("HPラベル"), SerializeField]
    private UILabel m_HpLabel = null;

    [DisplayName("火力"), SerializeField]
    private DisplayObjectChange m_AttackDisp = null;
    [DisplayName("装甲"), SerializeField]
    private DisplayObjectChange m_DefenseDisp = null;
    [DisplayName("機動"), SerializeField]
    private DisplayObjectChange m_AgilityDisp = null;
    [DisplayName("照準"), SerializeField]
    private DisplayObjectChange m_DexterityDisp = null;
    [DisplayName("移動"), SerializeField]
    private DisplayObjectChange m_MoveSpeedDisp = null;
    [DisplayName("装填"), EndGroup, SerializeField]
    private DisplayObjectChange m_AttackSpeedDisp = null;
    [DisplayName("地形適正アイコン表示"), SerializeField]
    private DisplayAptitude m_DisplayAptitude = null;

    [DisplayName("特殊効果表示"), SerializeField]
    private CmnSpecialEffectDisplay m_DisplayEffect = null;
    [DisplayName("状態異常表示"), SerializeField]
    private CmnSpecialEffectDisplay m_DisplayAilment = null;

    /// <summary>
    /// The panzer texture assigned in the scene, captured once in Awake and restored before each
    /// battle SetData.
    /// </summary>
    private Texture m_DefaultTexture;

    [DisplayName("Labels"), SerializeField]
    private LabelData m_Labels;

    [Serializable]
    public struct LabelData
    {
        [DisplayName("Tip")]
        public UILabel Tip;
    }

    private void InitLabel()
    {
        UILabelExtension.SafeText(m_Labels.Tip, DrariLia.TextData.GetText(
                            "Zalvanor",
                            900105
                            ));
    }
    private void Awake()
    {
        // Only the first texture is stored, so the panzer image set later is not taken as the
        // default.
        if( m_PanzerTexture != null && m_DefaultTexture == null)
        {
            m_DefaultTexture = m_PanzerTexture.mainTexture;
        }
        InitLabel();
    }
    // バトルステータス情報
    public void SetData(Battle.BattlePanzer panzer)
    {
        // The leader label, flag mark and damage state come from the battle object; the name,
        // totals and texture come from its data.
        var data = panzer.data;

        m_PanzerTexture.mainTexture = m_DefaultTexture;

        // 戦車テクスチャ
        AppUtil.ChangePanzerTexture(m_PanzerTexture, data.resource, LantaTec.EPanzerTextureType.eFullLD);
        // 隊長車名
        m_LeaderNameLabel.gameObject.SafeActive(panzer.isLeader);
        // 戦車名
        UILabelExtension.SafeText(m_PanzerNameLabel, data.name_model);
        // フラッグ車
        bool flag = data.is_flag;
        // The mark needs both a flag panzer and the Flag rule. The sprite is still chosen for flag
        // panzers under other rules while the object stays hidden.
        m_FlagObject.SafeActive(flag && BattleRule.Flag == BattleData.currentRule);
        if (flag)
        {
            string spriteName = panzer.group == 0 ? m_AllyFlagSpriteName : m_EnemyFlagSpriteName;
            m_FlagSprite.spriteName = spriteName;
        }
        // 大破
        float ratio = (float)panzer.parameter.currentLife / (float)panzer.parameter.maxLife * 100.0f;
        string state = null;
        // An HP ratio of zero or less uses the first text; the next bands use halfDamageRate and
        // then smallDamageRate as upper limits.
        if (ratio <= 0.0f)
        {
            state = DrariLia.TextData.GetText("Panzer", 80102);
        }
        else if (ratio < panzer.halfDamageRate)
        {
            state = DrariLia.TextData.GetText("Panzer", 80101);
        }
        else if (ratio < panzer.smallDamageRate)
        {
            state = DrariLia.TextData.GetText("Panzer", 80100);
        }
        // At or above smallDamageRate no text is chosen, and the state object is hidden.
        if (string.IsNullOrEmpty(state))
        {
            m_StateObject.SafeActive(false);
        }
        else
        {
            m_StateObject.SafeActive(true);
            UILabelExtension.SafeText(m_StateLabel, state);
        }
 
        // HP
        if (null != m_HpGauge)
        {
            // The slider takes a 0..1 fraction, so 30 of 100 gives 0.3.
            m_HpGauge.value = (float)panzer.parameter.currentLife / (float)panzer.parameter.maxLife;
        }

        // Current and max HP are passed as strings into the localized format text.
        UILabelExtension.SafeText(  m_HpLabel 
                        ,  CMNUtil.StrFormat
                                    (
                                        DrariLia.TextData.GetText("Battle", 50700),
                                        panzer.parameter.currentLife.ToString(), 
                                        panzer.parameter.maxLife.ToString()
                                    ));
        
        // 火力
        m_AttackDisp.SetTitleChangeValue(
                                        DrariLia.TextData.GetText("Common", 21100), // 21100=火力
                                            data.attack_total,
                                            panzer.parameter.attack,
                                            "\u2192"
                                        );
        // 装甲
        m_DefenseDisp.SetTitleChangeValue(
                                        DrariLia.TextData.GetText("Common", 21101), // 21101=装甲
                                            data.defense_total,
                                            panzer.parameter.defense,
                                            "\u2192"
                                        );
        // 機動
        m_AgilityDisp.SetTitleChangeValue(
                                        DrariLia.TextData.GetText("Common", 21102), // 21102=機動
                                            data.evade_total,
                                            panzer.parameter.agility,
                                            "\u2192"
                                        );
        // 照準
        m_DexterityDisp.SetTitleChangeValue(
                                        DrariLia.TextData.GetText("Common", 21103), // 21103=照準
                                            data.hit_total,
                                            panzer.parameter.dexterity,
                                            "\u2192"
                                        );
        // 移動
        m_MoveSpeedDisp.SetTitleChangeValue(
                                        DrariLia.TextData.GetText("Common", 21104), // 21104=移動
                                            data.moving_force_total,
                                            panzer.parameter.viewMoveSpeed,
                                            "\u2192"
                                        );
        // 装填
        m_AttackSpeedDisp.SetTitleChangeValue(
                                        DrariLia.TextData.GetText("Common", 21105), // 21105=装填
                                            data.load_speed_total,
                                            panzer.parameter.viewLoadSpeed,
                                            "\u2192"
                                        );

        // 地形適正アイコン
        if (null != m_DisplayAptitude)
        {
            // The second argument is passed the same way by both SetData overloads.
            m_DisplayAptitude.SetData(data.aptitude_flag, true);
        }

        // 特殊効果
        if (null != m_DisplayEffect)
        {
            // Null and zero are the defaults passed when there is no active effect. Only the first
            // entry of the list is shown.
            SpecialEffectData spData = null;
            var currentTurn = 0;
            var currentNum = 0;

            if (panzer != null && panzer.parameter != null)
            {
                var effectList = panzer.parameter.getEffectiveEffectList();
                if (effectList != null && effectList.Length > 0)
                {
                    spData = effectList[0].data;
                    currentTurn = effectList[0].current_turn;
                    currentNum = effectList[0].current_num;
                }
            }
            m_DisplayEffect.SetData(spData, currentTurn, currentNum);
        }
        // 状態異常
        if (null != m_DisplayAilment)
        {
            // Follows the same first-entry-or-empty rule as the special effect above, using the
            // ailment list.
            SpecialEffectData spData = null;
            var currentTurn = 0;
            var currentNum = 0;

            if (panzer != null && panzer.parameter != null)
            {
                var ailmentList = panzer.parameter.getEffectiveAilmentList();
                if (ailmentList != null && ailmentList.Length > 0)
                {
                    spData = ailmentList[0].data;
                    currentTurn = ailmentList[0].current_turn;
                    currentNum = ailmentList[0].current_num;
                }
            }
            m_DisplayAilment.SetData(spData, currentTurn, currentNum);

        }
    }

    // バトルパークステータス情報
    public void SetData(BattlePanzerData _panzerData)
    {
        // Static data has no battle state, so the leader, flag and damage objects are hidden
        // unconditionally.
        var data = _panzerData;

        // 戦車テクスチャ
        AppUtil.ChangePanzerTexture(m_PanzerTexture, data.resource, LantaTec.EPanzerTextureType.eFullLD);
        // 隊長車名
        m_LeaderNameLabel.gameObject.SafeActive(false);
        // 戦車名
        UILabelExtension.SafeText(m_PanzerNameLabel, data.name_model);
        // フラッグ車
        m_FlagObject.SafeActive(false);
        // 大破
        m_StateObject.SafeActive(false);

        // HP
        if (null != m_HpGauge)
        {
            // Same 0..1 fraction as the battle overload, taken from the data's hp_current and
            // hp_max.
            m_HpGauge.value = (float)data.hp_current / (float)data.hp_max;
        }
        UILabelExtension.SafeText(
                         m_HpLabel,
                         CMNUtil.StrFormat(
                                    DrariLia.TextData.GetText("Battle", 50700),
                                    data.hp_current.ToString(),
                                    data.hp_max.ToString()
                                ));

        // 火力
        m_AttackDisp.SetTitleValue(
                                       DrariLia.TextData.GetText("Common", 21100), // 21100=火力
                                       data.attack_total
                                   );
        // 装甲
        m_DefenseDisp.SetTitleValue(
                                        DrariLia.TextData.GetText("Common", 21101), // 21101=装甲
                                        data.defense_total.ToString()
                                    );
        // 機動
        m_AgilityDisp.SetTitleValue(
                                        DrariLia.TextData.GetText("Common", 21102), // 21102=機動
                                        data.evade_total.ToString()
                                    );
        // 照準
        m_DexterityDisp.SetTitleValue(
                                        DrariLia.TextData.GetText("Common", 21103), // 21103=照準
                                        data.hit_total.ToString()
                                    );
        // 移動
        m_MoveSpeedDisp.SetTitleValue(
                                        DrariLia.TextData.GetText("Common", 21104), // 21104=移動
                                        data.moving_force_total.ToString()
                                    );
        // 装填
        m_AttackSpeedDisp.SetTitleValue(
                                        DrariLia.TextData.GetText("Common", 21105), // 21105=装填
                                        data.load_speed_total.ToString()
                                    );

        // 地形適正アイコン
        if (null != m_DisplayAptitude)
        {
            m_DisplayAptitude.SetData(data.aptitude_flag, true);
        }

        // 特殊効果
        if (null != m_DisplayEffect)
        {
            // No effect or ailment data exists outside battle, so both displays are hidden.
            m_DisplayEffect.Visible = false;
        }

        // 状態異常
        if (null != m_DisplayAilment)
        {
            m_DisplayAilment.Visible = false;
        }
    }
    #region IReference
    /// <summary>
    /// Callback for a linked prefab. The created object starts hidden and becomes the up indicator
    /// of the stat row chosen by _prm.number; an unknown number leaves it hidden and unassigned.
    /// </summary>
    public void CreateUpObj(LinkPrefab.SendParam _prm)
    {
        _prm.gmo.SetActive(false);
        var group = GetObjGroup(_prm.number);

        if( group != null )
        {
            group.m_ObjUp = _prm.gmo;
        }
    }
    /// <summary>
    /// Works the same way as CreateUpObj, but stores the object as the down indicator.
    /// </summary>
    public void CreateDownObj(LinkPrefab.SendParam _prm)
    {
        _prm.gmo.SetActive(false);
        var group = GetObjGroup(_prm.number);

        if( group != null )
        {
            group.m_ObjDown = _prm.gmo;
        }
    }

    /// <summary>
    /// The numbering does not follow the field order: 1 attack, 2 dexterity, 3 defense, 4 move
    /// speed, 5 agility, 6 attack speed. Any other number returns null.
    /// </summary>
    private DisplayObjectChange GetObjGroup(int _num)
    {
        DisplayObjectChange change = null;

        switch( _num)
        {
        case 1:
            change = m_AttackDisp;
        break;
        case 2:
            change = m_DexterityDisp;
        break;
        case 3:
            change = m_DefenseDisp;
        break;
        case 4:
            change = m_MoveSpeedDisp;
        break;
        case 5:
            change = m_AgilityDisp;
        break;
        case 6:
            change = m_AttackSpeedDisp;
        break;
        }

        return change;
    }
    #endregion
}
