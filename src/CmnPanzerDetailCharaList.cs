/*
 * Fills a fixed row of crew icons from a panzer's crew data and toggles one shared skill-info
 * popup when an icon is clicked. Awake records each icon's X position in the scene. SetData shows
 * icons by seat number and then packs the active icons into those recorded slots, in array order.
 * OnClickCharaIcon remembers which icon opened the popup, so a second click on that same icon
 * closes it.
 */
using System.Collections.Generic;
using UnityEngine;
using LantaTec;

public class CmnPanzerDetailCharaList : DrariLia.CMNBehaviour
{
    [SerializeField, DisplayName("キャラアイコンリスト")]
    private CmnPanzerDetailCharaIcon[] m_CharaList = new CmnPanzerDetailCharaIcon[0];
    [SerializeField, DisplayName("スキル情報オブジェクト")]
    private CmnPanzerDetailSkillInfo m_SkillInfo = null;
    [SerializeField, DisplayName("スキル情報表示位置Xオフセット")]
    private float m_SkillInfoPosOffsetX = 50;

    private List<float> m_IconPosXList = null;
    private GameObject m_CurrentSkillInfoObject = null;

    private void Awake()
    {
        // The recorded X positions are the slot layout; SetData moves icons, so these positions
        // must be captured before any data is set.
        m_IconPosXList = new List<float>(m_CharaList.Length);
        foreach( var icon in m_CharaList )
        {
            m_IconPosXList.Add(icon.transform.localPosition.x);
        }
    }

    private void OnDisable()
    {
        m_SkillInfo.gameObject.SafeActive(false);
    }
    public void SetData(BattlePanzerData _panzerData)
    {
        // Clears the open-popup record, so the first click after new data opens the popup instead
        // of closing it.
        m_CurrentSkillInfoObject = null;
        var data = _panzerData;
        
        foreach( var chara in m_CharaList )
        {
            chara.gameObject.SetActive(false);
        }

        int index = 0;
        int count = m_CharaList.Length;

        foreach (var icon in data.crew_data)
        {
            if (icon == null)
            {
                continue;
            }

            // position_no is 1-based, and numbers outside 1..count are skipped. If two crew
            // entries share a number, the later entry overwrites the earlier one.
            index = icon.position_no - 1;
            if (0 <= index && index < count)
            {
                m_CharaList[index].gameObject.SetActive(true);
                m_CharaList[index].SetData(icon);
            }
        }

        // カード表示位置調整
        index = 0;
        // Example with four icons and only seats 1 and 3 filled: icon 1 keeps slot 0's X and icon
        // 3 moves to slot 1's X, closing the gap.
        foreach (var chara in m_CharaList)
        {
            if (chara.gameObject.activeSelf)
            {
                var pos = chara.transform.localPosition;
                pos.x = m_IconPosXList[index];
                chara.transform.localPosition = pos;
                ++index;
            }
        }
    }

    /// <summary>
    /// キャラアイコン押下時：スキル情報の表示切替
    /// </summary>
    /// <param name="go">押されたアイコン</param>
    public void OnClickCharaIcon(GameObject go)
    {
        // A click on the icon that opened the popup closes it.
        if( m_CurrentSkillInfoObject == go)
        {
            m_SkillInfo.Close();
            m_CurrentSkillInfoObject = null;
            return;
        }

        // データがなかったら初期値の空表示となる
        var skillData = go.GetComponent<CmnPanzerDetailCharaIcon>();
        if (null != skillData && skillData.crewData != null)
        {
            m_SkillInfo.SetData(skillData.crewData.team_skill);
        }
        else
        {
            m_SkillInfo.SetData(null);
        }

        // スキル情報表示位置の移動
        var pos = m_SkillInfo.transform.localPosition;
        // Only X follows the clicked icon; the popup keeps its own Y and Z.
        pos.x = go.transform.localPosition.x + m_SkillInfoPosOffsetX;
        m_SkillInfo.transform.localPosition = pos;

        // 表示開始
        m_SkillInfo.Open();
        // A click on a different icon while the popup is open refills it and plays the open
        // animation again without closing it first.
        m_CurrentSkillInfoObject = go;
    }
}
