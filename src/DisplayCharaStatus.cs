
/// <summary>
/// キャラクターステータスの表示
/// </summary>
public class DisplayCharaStatus : DrariLia.CMNBehaviour
{
    /// <summary>
    /// フルネーム
    /// </summary>
    public UILabel m_FullName = null;
    /// <summary>
    /// Lv
    /// </summary>
    public LantaTec.DisplayObjectGroup m_GroupLevel = null;
    /// <summary>
    /// 戦車長スキルレベル
    /// </summary>
    public LantaTec.DisplayObjectChange m_LabelCaptain = null;
    /// <summary>
    /// 通信士スキルレベル
    /// </summary>
    public LantaTec.DisplayObjectChange m_LabelOperator = null;
    /// <summary>
    /// 砲手スキルレベル
    /// </summary>
    public LantaTec.DisplayObjectChange m_LabelGunner = null;
    /// <summary>
    /// 装填手スキルレベル
    /// </summary>
    public LantaTec.DisplayObjectChange m_LabelCharger = null;
    /// <summary>
    /// 操縦手スキルレベル
    /// </summary>
    public LantaTec.DisplayObjectChange m_LabelDriver = null;

    /// <summary>
    /// 随伴ならスキルレベル
    /// </summary>
    public LantaTec.DisplayObjectChange m_LabelOther = null;

    /// <summary>
    /// Fills the name, the level and six role skill labels from one character, or shows a
    /// before-to-after change when after is given; a null before puts the unknown text in place of
    /// every before value.
    /// </summary>
    public void SetData(LantaTec.CharaData before, LantaTec.CharaData after=null)
    {
        // All label titles are fetched once here and shared by every branch below.
        string unknown_name = DrariLia.TextData.GetText("Common", 20002);
        string label_captain = DrariLia.TextData.GetText("Common", 21300);
        string label_operator = DrariLia.TextData.GetText("Common", 21301);
        string label_gunner = DrariLia.TextData.GetText("Common", 21302);
        string label_charger = DrariLia.TextData.GetText("Common", 21303);
        string label_driver = DrariLia.TextData.GetText("Common", 21304);
        string label_other = DrariLia.TextData.GetText("Common", 21305);

        // Four cases: each of before and after may be null or not; before chooses real or unknown
        // current values, and after chooses a plain or a change display.
        if (before == null)
        {
            m_FullName.SafeText(unknown_name);
            // The level shows the unknown text, the same as the name, instead of a number.
            m_GroupLevel.SetTitleValue(DrariLia.TextData.GetText("Common", 20017) + ".", unknown_name);

            // When after is set, each role shows a change from the unknown text to the after
            // value, using the same stat pairing as the branches below.
            if (after == null)
            {
                // Neither character is known, so every role shows its title with the unknown text.
                m_LabelCaptain.SetTitleValue(label_captain, unknown_name);
                m_LabelOperator.SetTitleValue(label_operator, unknown_name);
                m_LabelGunner.SetTitleValue(label_gunner, unknown_name);
                m_LabelCharger.SetTitleValue(label_charger, unknown_name);
                m_LabelDriver.SetTitleValue(label_driver, unknown_name);
                m_LabelOther.SetTitleValue(label_other, unknown_name);
            }
            else
            {
                // 戦車長
                m_LabelCaptain.SetTitleChangeValue(label_captain, unknown_name, after.Attack);
                // 通信士
                m_LabelOperator.SetTitleChangeValue(label_operator, unknown_name, after.Evade);
                // 砲手
                m_LabelGunner.SetTitleChangeValue(label_gunner, unknown_name, after.Hit);
                // 装填手
                m_LabelCharger.SetTitleChangeValue(label_charger, unknown_name, after.LoadSpeed);
                // 操縦手
                m_LabelDriver.SetTitleChangeValue(label_driver, unknown_name, after.Defense);
                // 随伴歩兵
                m_LabelOther.SetTitleChangeValue(label_other, unknown_name, after.Hit);
            }
        }
        else
        {
            m_FullName.SafeText(before.name);
            // In both branches the level title is the same text followed by a period.
            m_GroupLevel.SetTitleValue(DrariLia.TextData.GetText("Common", 20017) + ".", before.level);

            // Role values come from combat stats: captain Attack, operator Evade, gunner Hit,
            // charger LoadSpeed, driver Defense, and the last label also Hit; the change branch
            // uses the same pairing.
            if (after == null)
            {
                // 戦車長
                m_LabelCaptain.SetTitleValue(label_captain, before.Attack);
                // 通信士
                m_LabelOperator.SetTitleValue(label_operator, before.Evade);
                // 砲手
                m_LabelGunner.SetTitleValue(label_gunner, before.Hit);
                // 装填手
                m_LabelCharger.SetTitleValue(label_charger, before.LoadSpeed);
                // 操縦手
                m_LabelDriver.SetTitleValue(label_driver, before.Defense);
                // 随伴歩兵
                m_LabelOther.SetTitleValue(label_other, before.Hit);
            }
            else
            {
                // 戦車長
                m_LabelCaptain.SetTitleChangeValue(label_captain, before.Attack, after.Attack);
                // 通信士
                m_LabelOperator.SetTitleChangeValue(label_operator, before.Evade, after.Evade);
                // 砲手
                m_LabelGunner.SetTitleChangeValue(label_gunner, before.Hit, after.Hit);
                // 装填手
                m_LabelCharger.SetTitleChangeValue(label_charger, before.LoadSpeed, after.LoadSpeed);
                // 操縦手
                m_LabelDriver.SetTitleChangeValue(label_driver, before.Defense, after.Defense);
                // 随伴歩兵
                m_LabelOther.SetTitleChangeValue(label_other, before.Hit, after.Hit);
            }
        }
    }
}
