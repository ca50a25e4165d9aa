/*
 * Shows a skill's name and effect as two title/value label pairs, and turns the values grey when
 * the skill is not enabled; Awake records each value label's starting colour so it can be
 * restored.
 */
using System;
using UnityEngine;

/// <summary>
/// スキル表示
/// </summary>
public class DisplaySkillStatus : DrariLia.CMNBehaviour
{
    [Serializable]
    public struct GroupLabel
    {
        [DisplayName("タイトル")]
        public UILabel m_LabelTitle;
        [DisplayName("値")]
        public UILabel m_LabelValue;
        
        /// <summary>
        /// Set by Init; until Init runs it holds the default Color, which is transparent black.
        /// </summary>
        private Color m_DefaultColorValue;

        public void Init()
        {
            m_DefaultColorValue = m_LabelValue != null ? m_LabelValue.color : Color.white;
        }

        public void SetData(string title, string value, bool enable)
        {
            m_LabelTitle.SafeText(title);
            m_LabelValue.SafeText(value);
            if (enable)
            {
                m_LabelValue.color = m_DefaultColorValue;
            }
            else
            {
                m_LabelValue.color = Color.gray;
            }
        }
    }

    [SerializeField]
    [DisplayName("名称")]
    private GroupLabel m_GroupName = new GroupLabel();
    [DisplayName("効果")]
    [SerializeField]
    private GroupLabel m_GroupEffect = new GroupLabel();

    void Awake()
    {
        // The groups are struct fields, so calling Init on them updates the stored fields in place
        // and not a copy.
        m_GroupName.Init();
        m_GroupEffect.Init();
    }

    /// <summary>
    /// データ設定
    /// </summary>
    public void SetData(LantaTec.SkillData data, bool enable)
    {
        if (data == null)
        {
            // With no skill, both values show the unknown text in the normal colour, whatever
            // enable is.
            m_GroupName.SetData(DrariLia.TextData.GetText("Common", 21309), DrariLia.TextData.GetText("Common", 20002), true);
            m_GroupEffect.SetData(DrariLia.TextData.GetText("Zalvanor", 900005), DrariLia.TextData.GetText("Common", 20002), true);
        }
        else
        {
            m_GroupName.SetData(DrariLia.TextData.GetText("Common", 21309), data.Name, enable);
            m_GroupEffect.SetData(DrariLia.TextData.GetText("Zalvanor", 900005), data.Description, enable);
        }
    }


}
