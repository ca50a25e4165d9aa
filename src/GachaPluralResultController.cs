/*
 * Displays a multi-draw gacha result as a grid of GachaGetItemIcon components with retry and
 * return buttons. Icons arrive through ReceiveLinkPrefab carrying their link number as index.
 * SetData sorts them by that index, fills one icon per result in order, hides the rest, then
 * repositions the grid using a name comparison that orders embedded numbers by value. The owner
 * installs button handlers and enabled states through write-only properties, each ignored when its
 * button is unassigned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DrariLia;
using LantaTec;

public class GachaPluralResultController : WindowBase, IWindowController
{
    [DisplayName("Grid")]
    [SerializeField]
    private UIGrid m_Grid;

    /// <summary>
    /// もう一度引くボタン
    /// </summary>
    [SerializeField]
    [DisplayName("もう一度引くボタン")]    
    private UIButton m_ButtonGachaRetry;
    /// <summary>
    /// ガチャへボタン
    /// </summary>
    [DisplayName("ガチャへボタン")]
    [SerializeField]
    private UIButton m_ButtonGachaReturn;

    [Serializable]
    public struct LabelData
    {
        /// <summary>
        /// もう一度
        /// </summary>
        [DisplayName("Again")]
        public UILabel Again;
        /// <summary>
        /// ガチャへ
        /// </summary>
        [DisplayName("Back")]
        public UILabel Back;
    }

    [DisplayName("Labels")]
    [SerializeField]
    private LabelData m_Labels;

    /// <summary>
    /// Filled by ReceiveLinkPrefab; the order here is only fixed once SetData sorts it.
    /// </summary>
    private List<GachaGetItemIcon> m_ListItemIcon = new List<GachaGetItemIcon>();

    void InitLabel()
    {
        m_Labels.Again.text = TextData.GetText("Gacha", 170100);
        m_Labels.Back.text = TextData.GetText("Gacha", 170101);
    }

    /// <summary>
    /// もう一度引く処理をセット
    /// </summary>
    public EventDelegate.Callback ButtonGachaRetryFunc
    {
        set
        {
            if (m_ButtonGachaRetry != null)
            {
                // NGUI's EventDelegate.Set replaces the existing onClick handlers, so assigning
                // again does not stack callbacks.
                EventDelegate.Set(m_ButtonGachaRetry.onClick, value);
            }
        }
    }

    public bool ButtonGachaRetryIsEnable
    {
        set
        {
            if (m_ButtonGachaRetry != null)
            {
                m_ButtonGachaRetry.SetEnableAll(value);
            }
        }
    }

    /// <summary>
    /// ガチャへ戻る処理をセット
    /// </summary>
    public EventDelegate.Callback ButtonGachaReturnFunc
    {
        set
        {
            if (m_ButtonGachaReturn != null)
            {
                EventDelegate.Set(m_ButtonGachaReturn.onClick, value);
            }
        }
    }

    public bool ButtonGachaReturnIsEnable
    {
        set
        {
            if (m_ButtonGachaReturn != null)
            {
                m_ButtonGachaReturn.SetEnableAll(value);
            }
        }
    }

	public void Enable ()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        GachaGetItemIcon icon = param.gmo.GetComponent<GachaGetItemIcon>();
        if (icon != null)
        {
            // The link number becomes the icon's display position.
            icon.index = (param.number);
            m_ListItemIcon.Add(icon);
        }
    }

    public void SetData(GachaResultData[] dataArray , Action<CharaData> function)
    {
        InitLabel();
        // Sorting by index fills icons in link-number order no matter which order they were linked
        // in.
        m_ListItemIcon.Sort((a, b) => { return a.index - b.index; } );
        int min = 0;
        int dateCount = dataArray != null ? dataArray.Length : 0;
        int itemMax = m_ListItemIcon.Count;
        // Fills up to the smaller of result count and icon count: with 3 results and 10 icons,
        // icons 0 to 2 get data and the next loop disables 3 to 9. A null array counts as zero
        // results and hides every icon.
        for (min = 0; min < dateCount && min < itemMax; min++)
        {
            m_ListItemIcon[min].Enable();
            m_ListItemIcon[min].SetData(dataArray[min], function);
        }
        for (; min < itemMax; min++)
        {
            m_ListItemIcon[min].Disable();
        }
        if (m_Grid != null)
        {
            // With Custom sorting the grid orders its children by CustomCompare on their transform
            // names before laying them out.
            m_Grid.sorting = UIGrid.Sorting.Custom;
            m_Grid.onCustomSort = CustomCompare;
            m_Grid.Reposition();
        }
    }

    int CustomCompare(Transform x , Transform y)
    {
        return NameComparison(x.name, y.name);
    }

    int NameComparison(string a, string b)
    {
        bool isUseNumbreic = true;
        // Group 1 lazily takes the text before the first run of digits and group 2 takes that run;
        // anything after is ignored. For "Icon10b" the prefix is "Icon" and the number is 10.
        string pattern = @"^(.*?)([0-9]+).*?$";
        Regex reg = new Regex(pattern);

        string origin_a = a;
        string origin_b = b;

        // 同一名
        if (a == b)
        {
            return 0;
        }
        // A null here means the name contained no digits.
        int? _anum = null;
        int? _bnum = null;
        if (isUseNumbreic)
        {
            Match mA = reg.Match(a);
            if (mA.Success)
            {
                a = mA.Groups[1].Value;
                _anum = Convert.ToInt32(mA.Groups[2].Value);
            }
            Match mB = reg.Match(b);
            if (mB.Success)
            {
                b = mB.Groups[1].Value;
                _bnum = Convert.ToInt32(mB.Groups[2].Value);
            }
        }
        // Only the prefixes are compared, so "Icon2" comes before "Icon10" because 2 is less than
        // 10, while a plain string compare would put "Icon10" first.
        int ret = string.Compare(a, b);
        // 文字部分が一致
        if (isUseNumbreic && ret == 0)
        {
            // 片方数値なし
            if (!_anum.HasValue && _bnum.HasValue)
            {
                // Same prefix, but only b has a number: the name without digits sorts first.
                ret = -1;
            }
            else if (_anum.HasValue && !_bnum.HasValue)
            {
                ret = +1;
            }
            // どっちも数値がない
            else if (!_anum.HasValue && !_bnum.HasValue)
            {
                // アルファベット分で一致していない文字列で比較
                // origin__で比較を行う
                ret = string.Compare(origin_a, origin_b);
            }
            else
            {
                // Both have numbers: the sign of the difference decides, e.g. 2 and 10 give -8.
                // Equal numbers fall back to comparing the full original names.
                int? diff = _anum.HasValue && _bnum.HasValue ? (int?)(_anum.Value - _bnum.Value) : null;
                ret = diff.Value;
                if (ret == 0)
                {
                    // 変えていない文字と、数値が一致しているということ
                    // ということは、文字列だけで比較できる状態ということ
                    ret = string.Compare(origin_a, origin_b);
                }
            }
        }
        return ret;
    }
}
