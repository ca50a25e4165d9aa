/*
 * Turns a bit flag into a row of aptitude icons laid out by a UIGrid. SetData first hides every
 * pooled icon. It then collects the resource names whose bit is set and reuses pooled icons in
 * order, instantiating more under the grid when the pool is short. Finally it repositions the grid
 * with the given pivot. Created icons stay in m_IconList, so the pool only grows across calls.
 */
using UnityEngine;
using System.Collections.Generic;
using DrariLia;

/// <summary>
/// 適正アイコンのリスト
/// 
/// 最大全五種
/// from 2014.7.9 Meeting
/// ・だてめん
/// ・みずぎ
/// ・ひんぬー
/// ・さやかたん
/// ・せんぱい
/// みたいな感じになる予定
/// 
/// 左上基準 間隔は「16px」
/// </summary>
public class AptitudeList : CMNBehaviour
{
    [SerializeField, DisplayName("グリッド")]
    private UIGrid m_Grid;

    [SerializeField, DisplayName("アイコンPrefab")]
    private GameObject m_IconPrefab;


    [SerializeField, DisplayName("アイコンのリソース名")]
    private string[] m_IconResourceList;
    /// <summary>
    /// 生成済みアイコン情報
    /// </summary>
    [SerializeField, DisplayName("アイコン(足りない分は自動生成される)")]
    private List<AptitudeIcon> m_IconList = new List<AptitudeIcon>();


    /// <summary>
    /// 基準値となるDepthを設定する
    /// </summary>
    public int baseDepth { get; set; }

    /// <summary>
    /// 必要に応じて、アイコンを表示する
    /// </summary>
    public bool SetData(int _aptitude_flag, UIWidget.Pivot _pivot)
    {
        //----------------------
        //非活性化

        if (m_IconList != null && m_IconList.Count > 0)
        {
            foreach (AptitudeIcon icon in m_IconList)
            {
                icon.isEnable = false;
            }
        }

        //----------------------
        //有効化しつつ、情報設定

        //表示確認リスト
        List<string> onelist = new List<string>();
        for (int i = 0; i < m_IconResourceList.Length; i++)
        {
            // Bit i selects m_IconResourceList[i]. For example, flag 5 (binary 101) picks entries
            // 0 and 2. Only as many bits as the list has entries are checked.
            bool need = (0 != (_aptitude_flag & (1 << i)));
            if (need)
            {
                onelist.Add(m_IconResourceList[i]);
            }
        }

        //更新・生産
        for (int i = 0; i < onelist.Count; i++)
        {
            string iconres = onelist[i];
            AptitudeIcon icon = null;
            // The i-th shown icon reuses the i-th pooled one. Past the pool's count, a new icon is
            // instantiated and added.
            if (m_IconList.Count > i)
            {
                icon = m_IconList[i];
            }
            else
            {
                // The new object is named "index_resource", the same pattern AptitudeIcon.SetData
                // gives its sprite's parent. It is placed under the grid so Reposition lays it
                // out.
                GameObject parentgo = CMNUtil.InstantiatePrefub(m_IconPrefab, i.ToString() + "_" + iconres, m_Grid.transform);
                parentgo.transform.localScale = Vector3.one;
                icon = parentgo.GetComponent<AptitudeIcon>();
                m_IconList.Add(icon);
            }
            icon.SetData(iconres, i, this.baseDepth);
            icon.isEnable = true;
        }

        //Grid再設定
        if (m_Grid != null)
        {
            m_Grid.pivot = _pivot;
            m_Grid.Reposition();
        }

        // Returns true when at least one set bit matched a listed resource, so the caller can tell
        // whether anything is shown.
        return (onelist.Count > 0);
    }

}
