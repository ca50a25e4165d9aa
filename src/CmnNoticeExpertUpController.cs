/*
 * A window that announces, one at a time, characters whose expertise level rose. The array SetData
 * keeps only characters whose level rose from above 0 to above 1, dropping repeated character ids.
 * It opens on the first one, or disables the window if none qualify. Each button press shows the
 * next character. After the last one, it runs m_FuncButton when set and closes. The
 * single-character SetData fills the texture and labels and passes the character to the show
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 錬度アップ通知の管理クラス
/// </summary>
public class CmnNoticeExpertUpController : WindowBase, IWindowController
{
    [DisplayName("生徒画像")]
    [SerializeField]
    private UITexture m_TexChara;
    [DisplayName("タイトル")]
    [SerializeField]
    private UILabel m_LabelTitle;

    [DisplayName("メッセージ")]
    [SerializeField]
    private UILabel m_LabelMessage;
    [SerializeField,DisplayName("メッセージ(下地)")]
    private UILabel m_LabelMessageShadow;

    [SerializeField, DisplayName("錬度Lv")]
    private UILabel m_LabelExpert;
    [SerializeField, DisplayName("錬度Lv(値)")]
    private UILabel m_LabelExpertValue;
    [SerializeField, DisplayName("固定文言")]
    private UILabel m_LabelFixedText;

    [DisplayName("ボタン文言")]
    [SerializeField]
    private UILabel m_LabelButton;
    /// <summary>
    /// Runs just before Close once the list is exhausted, when it is set.
    /// </summary>
    private Action m_FuncButton = null;

    /// <summary>
    /// Index of the next character to show. It has already moved past the one on screen.
    /// </summary>
    private int m_Index = 0;
    private List<LantaTec.CharaData> m_CharaList = new List<LantaTec.CharaData>();

    private Action<LantaTec.CharaData> m_CharaShowFunc = null;

    public void Enable()
    {
        this.gameObject.SetActive(true);
    }

    public void Disable()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 個別のデータを設定する
    /// </summary>
    public void SetData(LantaTec.CharaData data)
    {
        AppUtil.ChangeCharaTexture(m_TexChara, data.expert_resource, LantaTec.ECharaTextureType.eFull, data.expert_resource_type);
        m_LabelTitle.SafeText(DrariLia.TextData.GetText("Common", 25008));

        string message = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 25009), data.expert_name);
        m_LabelMessage.SafeText(message);
        m_LabelMessageShadow.SafeText(message);

        m_LabelExpert.SafeText(DrariLia.TextData.GetText("Common", 25010));

        string expert = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 25011), data.expert_level.ToString(), data.expert_level_max.ToString());
        m_LabelExpertValue.SafeText(expert);

        m_LabelFixedText.SafeText(DrariLia.TextData.GetText("Common", 25012));


        // Because m_Index is already past the shown character, reaching Count means this is the
        // last one. The button then gets a different text entry from the one used while more
        // remain.
        if (m_Index >= m_CharaList.Count)
        {
            m_LabelButton.SafeText(DrariLia.TextData.GetText("System", 10105));
        }
        else
        {
            m_LabelButton.SafeText(DrariLia.TextData.GetText("Result", 59065));
        }

        if (m_CharaShowFunc != null)
        {
            m_CharaShowFunc.Invoke(data);
        }
    }

    /// <summary>
    /// キャラデータを設定する
    /// </summary>
    public void SetData(LantaTec.CharaData[] array, Action<LantaTec.CharaData> _func)
    {

        m_CharaShowFunc = _func;

        Dictionary<int, LantaTec.CharaData> distinct = new Dictionary<int,LantaTec.CharaData>();
        m_CharaList.Clear();

        int max = (array != null) ? array.Length : 0;
        for (int i = 0; i < max; ++i)
        {
            // Example: a rise from 1 to 3 qualifies; a previous level of 0, or a current level of
            // 1, does not.
            if (array[i].expert_level > array[i].expert_level_before
                && array[i].expert_level > 1 && array[i].expert_level_before > 0
                && distinct.ContainsKey(array[i].character_id) == false)
            {
                // The dictionary only tracks which character ids were seen. The first occurrence
                // wins, and m_CharaList keeps the input order.
                distinct.Add(array[i].character_id, array[i]);
                m_CharaList.Add(array[i]);
            }
        }
        distinct.Clear();

        m_Index = 0;
        // The post-increment leaves m_Index at 1 before SetData runs, so a single qualifying
        // character gets the last-character button text.
        LantaTec.CharaData charaData = (m_CharaList.Count > 0) ? m_CharaList[m_Index++] : null;
        if (charaData != null )
        {
            SetData(charaData);
            Open();
        }
        else
        {
            Disable();
        }
    }

    /// <summary>
    /// ボタンを押した際の動作
    /// </summary>
    public void OnClickButtonClose()
    {
        LantaTec.CharaData charaData = null;
        if (0 < m_CharaList.Count && m_Index < m_CharaList.Count)
        {
            // Advances to the next qualifying character. When none remain, charaData stays null
            // and the window closes.
            charaData = m_CharaList[m_Index++];
        }

        if (charaData != null)
        {
            SetData(charaData);
        }
        else
        {

            // Once the list is exhausted, the optional callback runs before the window closes.
            if (m_FuncButton != null)
            {
                m_FuncButton();
            }
            Close();
        }
    }
}
