/*
 * Shows one tank in a scrolling list and reports taps back to its owner. The owning list adapter
 * gives each row a Data value through OnItemShow. OnItemShow caches the mode, tank and click
 * callback, then fills the status rows, protect toggle, condition label and status icon from that
 * tank. OnClickButton asks the callback whether a tap selects or deselects the tank, then rewrites
 * the Data entries held by parentAdapter so the selection order numbers stay consecutive. Data is
 * a struct, so every change is made on a copy and written back through parentAdapter or ItemData.
 * Compare orders Data values by the sort type stored in RuntimeData.
 */
#region Header
using System;
using UnityEngine;

using LantaTec;
#endregion

/// <summary>
/// 戦車編成(疑似ドッグファイト)  リストアイテム 
/// </summary>
public class PanzerCatalogListItem : ListItemGeneric<PanzerCatalogListItem.Data>
{
    #region Enum(Inner)
    /// <summary>
    /// Decides whether the row only shows a tank or takes part in selling; eSell turns off the
    /// protect toggle's collider and can disable the row button.
    /// </summary>
    public enum EDispMode
    {
        eCatalog = 0,    // 戦車図鑑

        eSell,          // 戦車売却
    }

    /// <summary>
    /// Indexes m_ObjInfoArray; ChangeDispInfo activates only the entry matching the chosen value.
    /// </summary>
    public enum EDispInfo
    {
        eInfo1 = 0,     // ランク、攻撃、装甲、機動、照準
        eInfo2,         // ランク、移動速度、装填速度

        /// <summary>
        /// Used as the count of info panels, so m_ObjInfoArray needs at least this many entries.
        /// </summary>
        eMax,
    }
    #endregion

    #region Structure(Additional)
    /// <summary>
    /// ステータスグループ
    /// </summary>
    [System.Serializable]
    public struct GroupLabelStatus
    {
        [DisplayName("タイトル")]
        public UILabel m_LabelTitle;
        [DisplayName("値")]
        public UILabel m_LabelValue;
        [DisplayName("パーツランク")]
        public UILabel m_LabelRank;

        /// <summary>
        /// The rank label's original font size, captured by the first SetData call; 0 means not yet
        /// captured. The struct is held as a class field and SetData is called on that field, so
        /// the captured value persists between calls.
        /// </summary>
        private int defaultFontSize;

        public void SetData(string title, int value, string rank)
        {
            // Integer values are only converted to text, so both overloads share the same label
            // and font handling.
            SetData(title, value.ToString(), rank);
        }

        public void SetData(string title, string value, string rank)
        {
            UILabelExtension.SafeText(m_LabelTitle, title);
            UILabelExtension.SafeText(m_LabelValue, value.ToString());
            if (m_LabelRank != null)
            {
                //valueの文字数が3文字でフォントサイズが24の場合は右寄せになることを防ぐためパーツランク項目のフォントサイズを統一する
                int currentFontSize = (m_LabelValue != null) ? m_LabelValue.fontSize : 18;
                // The first call records the prefab font size so that later calls can restore it
                // after a "-" rank has changed it.
                if (defaultFontSize == 0){ defaultFontSize = m_LabelRank.fontSize; }
                // A "-" rank borrows the value label's size, or 18 when there is no value label;
                // any other rank goes back to the captured default. For example, with a default of
                // 20 and a value label of 24, "-" gets 24 and other ranks get 20.
                m_LabelRank.fontSize = ( rank == "-" ) ? currentFontSize : defaultFontSize;
            }
            UILabelExtension.SafeText(m_LabelRank, rank);
        }
    }
    #endregion

    #region Structure
    /// <summary>
    /// Per-row state kept by the adapter; OnClickButton, SelectedItem and ChangeDispMode edit
    /// copies of it and write them back.
    /// </summary>
    public struct Data
    {
        public EDispMode	mode;			// 表示モード

        public bool			selected;		// 選択された

        /// <summary>
        /// Selection order shown on the cursor label; OnClickButton sets it to -1 on deselect and
        /// ChangeDispMode resets it to 0.
        /// </summary>
        public int			selectNumber;	// 選択された順番

        public PanzerData	data;			// 戦車情報

        // ボタンを押した時に実行
        // 戻り値は選択された順番(-1以下なら未選択、０は成功したが順番なし、１以上は選択された順番)
        public Func<int, bool, int> onClickFunction;
    }
    #endregion

    #region Variable
    /// <summary>
    /// Row index from the last OnItemShow, compared with adapter indices in SelectedItem.
    /// </summary>
    private int itemId;

    [SerializeField]
    [DisplayName("PanzerIcon")]
    private PanzerIcon m_PanzerIcon;

    [SerializeField]
    [DisplayName("選択カーソル")]
    private GameObject m_ObjSelect;
    /// <summary>
    /// Found among m_ObjSelect's children in Awake; stays null when that object is not assigned.
    /// </summary>
    private UILabel m_LabelSelect;

    [DisplayName("ListItemボタン")]
    [SerializeField]
    private UIButton m_ButtonListItem;

    [BeginGroup("ステータス")]
    [DisplayName("ランク")]
    [SerializeField]
    private UILabel m_LabelRank;

    [DisplayName("攻撃")]
    [SerializeField]
    private GroupLabelStatus m_GroupAttack;

    [SerializeField]
    [DisplayName("装甲")]
    private GroupLabelStatus m_GroupDefence;

    [DisplayName("機動")]
    [SerializeField]
    private GroupLabelStatus m_GroupEvade;

    [SerializeField]
    [DisplayName("照準")]
    private GroupLabelStatus m_GroupHit;

    [SerializeField]
    [DisplayName("装填速度")]
    private GroupLabelStatus m_GroupLoadSpeed;

    [DisplayName("移動速度")]
    [SerializeField]
    private GroupLabelStatus m_GroupMoveSpeed;

    [SerializeField]
    [DisplayName("コスト")]
    private GroupLabelStatus m_GroupCost;

    [SerializeField]
    [DisplayName("搭乗可能数")]
    private GroupLabelStatus m_GroupSeatCount;

    [EndGroup]
    [SerializeField]
    [DisplayName("地形適正")]
    private DisplayAptitude m_Aptitude;

    [SerializeField]
    [DisplayName("状態")]
    private GameObject m_ObjCondition;
    /// <summary>
    /// Looked up under m_ObjCondition in Awake; OnItemShow writes the protect or platoon text into
    /// it.
    /// </summary>
    private UILabel m_LabelCondition;

    [SerializeField]
    [DisplayName("状態アイコン")]
    private GameObject m_ObjStatusIcon;
    /// <summary>
    /// Looked up under m_ObjStatusIcon in Awake; OnItemShow only updates the icon when this was
    /// found.
    /// </summary>
    private UISprite m_SpriteStatusIcon;

    [DisplayName("保護ボタン")]
    [SerializeField]
    private ProtectButton m_Protect;

    // 表示モード
    private EDispMode m_DispMode;

    // 戦車情報
    private PanzerData m_PanzerData;

    // ボタンを押した時に実行する処理
    private Func<int, bool, int> m_ClickButtonFunction;

    /// <summary>
    /// Sized for the two EDispInfo panels; the serialized array replaces this default, and
    /// ChangeDispInfo reads two entries whatever its length.
    /// </summary>
    [SerializeField]
    [DisplayName("表示情報(GameObject)")]
    private GameObject[] m_ObjInfoArray = new GameObject[2];
    #endregion

    #region Accessor

    #endregion


    #region Properties

    #endregion

    #region Method
    /// <summary>
    /// 起動
    /// </summary>
    void Awake()
    {
        //戦車図鑑ではラベルがゲームオブジェクトに含まれないのでNULLチェック
        if( m_ObjSelect != null ){
            // The lookup must happen before OnItemShow, which writes the selection number through
            // m_LabelSelect.
            m_LabelSelect = m_ObjSelect.GetComponentInChildren<UILabel>();
        }
        
        // Starts every row on the eInfo1 panel.
        ChangeDispInfo(0);

        if (m_ObjCondition != null)
        {
            m_LabelCondition = m_ObjCondition.GetComponentInChildren<UILabel>();
        }
        if (m_ObjStatusIcon != null)
        {
            m_SpriteStatusIcon = m_ObjStatusIcon.GetComponentInChildren<UISprite>();
        }
    }

    /// <summary>
    /// データ設定
    /// </summary>
    /// <param name="item"></param>
    void SetData(Data item)
    {
        // SetData reads the cached m_PanzerData rather than its argument, so OnItemShow must
        // assign m_PanzerData before calling it.
        if (m_PanzerIcon != null)
        {
            m_PanzerIcon.SetData(m_PanzerData, EPanzerTextureType.eFullLD, false);
        }

        UILabelExtension.SafeText(m_LabelRank, AppUtil.ConvertRankPanzer(m_PanzerData.Rank));

        // パーツが無い場合の表示
        string none = DrariLia.TextData.GetText("Common", 20002);

        // 攻撃
        if (m_PanzerData.parts_weapon == null)
        {
            // Attack, hit and load speed all depend on the weapon part, so a missing weapon part
            // fills all three rows with the placeholder text for both value and rank.
            m_GroupAttack.SetData(DrariLia.TextData.GetText("Common", 21100), none, none);
        }
        else
        {
            m_GroupAttack.SetData(DrariLia.TextData.GetText("Common", 21100), m_PanzerData.Attack, AppUtil.ConvertRankPanzer(m_PanzerData.parts_weapon.Rank));
        }

        // 装甲
        if (m_PanzerData.parts_armor == null)
        {
            m_GroupDefence.SetData(DrariLia.TextData.GetText("Common", 21101), none, none);
        }
        else
        {
            // Defence is the only row tied to the armor part's rank.
            m_GroupDefence.SetData(DrariLia.TextData.GetText("Common", 21101), m_PanzerData.Defense, AppUtil.ConvertRankPanzer(m_PanzerData.parts_armor.Rank));
        }

        // 機動
        if (m_PanzerData.parts_drive == null)
        {
            m_GroupEvade.SetData(DrariLia.TextData.GetText("Common", 21102), none, none);
        }
        else
        {
            // Evade and move speed both show the drive part's rank.
            m_GroupEvade.SetData(DrariLia.TextData.GetText("Common", 21102), m_PanzerData.Evade, AppUtil.ConvertRankPanzer(m_PanzerData.parts_drive.Rank));
        }

        // 照準
        if (m_PanzerData.parts_weapon == null)
        {
            m_GroupHit.SetData(DrariLia.TextData.GetText("Common", 21103), none, none);
        }
        else
        {
            m_GroupHit.SetData(DrariLia.TextData.GetText("Common", 21103), m_PanzerData.Hit, AppUtil.ConvertRankPanzer(m_PanzerData.parts_weapon.Rank));
        }

        // 装填速度
        if (m_PanzerData.parts_weapon == null)
        {
            m_GroupLoadSpeed.SetData(DrariLia.TextData.GetText("Common", 21105), none, none);
        }
        else
        {
            m_GroupLoadSpeed.SetData(DrariLia.TextData.GetText("Common", 21105), m_PanzerData.LoadSpeed, AppUtil.ConvertRankPanzer(m_PanzerData.parts_weapon.Rank));
        }

        // 移動速度
        if (m_PanzerData.parts_drive == null)
        {
            m_GroupMoveSpeed.SetData(DrariLia.TextData.GetText("Common", 21104), none, none);
        }
        else
        {
            m_GroupMoveSpeed.SetData(DrariLia.TextData.GetText("Common", 21104), m_PanzerData.Move, AppUtil.ConvertRankPanzer(m_PanzerData.parts_drive.Rank));
        }

        // コスト、搭乗可能数
        m_GroupCost.SetData(DrariLia.TextData.GetText("Common", 21111), m_PanzerData.Cost, string.Empty);
        // Cost and seat count pass an empty rank, so their rank labels show no text and keep the
        // captured default size.
        m_GroupSeatCount.SetData(DrariLia.TextData.GetText("Common", 21112), m_PanzerData.SeatCount, string.Empty);

        // 地形適正
        if (m_Aptitude != null)
        {
            m_Aptitude.SetData(m_PanzerData.Aptitude, true);
        }
    }

    #region コールバック
    /// <summary>
    /// 表示
    /// </summary>
    /// <param name="index"></param>
    /// <param name="item"></param>
    protected override void OnItemShow(int index, Data item)
    {
        // Saved for SelectedItem, which marks only the row whose adapter index matches.
        itemId = index;

        m_DispMode = item.mode;
        // Must be set before the SetData call below, which reads this field.
        m_PanzerData = item.data;

        // Cursor visibility follows the selected flag; the number text is only rewritten when the
        // row is selected, so a hidden cursor can keep its old text.
        GameObjectExtension.SafeActive(m_ObjSelect, item.selected);
        if (item.selected)
        {
            //選択順番
            String str = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 20007), new String[] { item.selectNumber.ToString() });
            // For example, selectNumber 2 is formatted as "2" into the shared format text before
            // it is shown.
            UILabelExtension.SafeText(m_LabelSelect, str);
        }

        // 更新時に実行する処理を取得
        m_ClickButtonFunction = item.onClickFunction;

        SetData(item);

        // Hidden by default, and shown again only in the sell branch below for protected or
        // platoon tanks.
        GameObjectExtension.SafeActive(m_ObjCondition, false);
        if (m_Protect != null)
        {
            // The toggle starts from the tank's IsProtect flag, and OnToggleValueChange writes
            // later changes back to the same PanzerData object.
            m_Protect.Value = m_PanzerData.IsProtect;
            m_Protect.SetData(m_PanzerData.category, m_PanzerData.tank_id, OnToggleValueChange);

            // In sell mode the collider is off, so the protect state cannot be changed from this
            // row while selling.
            if (m_DispMode == EDispMode.eSell)
            {
                m_Protect.ColliderEnabled = false;
            }
            else
            {
                m_Protect.ColliderEnabled = true;
            }
        }
        if (m_ButtonListItem != null)
        {
            // Re-enabled on every show so that a row disabled for a sale does not stay disabled
            // for another tank or mode.
            m_ButtonListItem.isEnabled = true;
            // 売却表示モードの場合に機能をおこなう
            if (m_DispMode == EDispMode.eSell)
            {
                // 小隊所属、パーツ保護のいずれか状態ならボタンとして機能しないように
                if (m_PanzerData.IsAffiliationPlatoon == true ||
                    m_PanzerData.IsProtect == true ||
                    m_PanzerData.IsFailure == true ||
                    m_PanzerData.IsRepair == true)
                {
                    // Protect is checked before platoon, so when both apply only the protect text
                    // is shown.
                    if (m_PanzerData.IsProtect == true)
                    {
                        GameObjectExtension.SafeActive(m_ObjCondition, true);
                        UILabelExtension.SafeText(m_LabelCondition, DrariLia.TextData.GetText("Common", 20008));
                    }
                    else if (m_PanzerData.IsAffiliationPlatoon == true)
                    {
                        GameObjectExtension.SafeActive(m_ObjCondition, true);
                        UILabelExtension.SafeText(m_LabelCondition, DrariLia.TextData.GetText("Common", 20010));
                    }
                    else
                    {
                        //保護、小隊所属以外を飛ばしてClickButtonFunctionが呼ばれるので、故障と修理中を常に表示しないようにしておきます
                    }
                    // Any of the four flags makes the row button unusable in sell mode.
                    m_ButtonListItem.isEnabled = false;
                }
            }

        }
        if (m_SpriteStatusIcon != null)
        {
            string spriteName = string.Empty;
            // Not being organized takes precedence over platoon membership; a tank that is neither
            // gets no icon.
            if (m_PanzerData.IsOrganization == false)
            {
                spriteName = "mrk_broken";
            }
            else if (m_PanzerData.IsAffiliationPlatoon == true)
            {
                spriteName = "mrk_icon_panzer_formation";
            }

            // An empty name means no status applies, so the icon object is hidden rather than left
            // showing an earlier sprite.
            if (string.IsNullOrEmpty(spriteName))
            {
                GameObjectExtension.SafeActive(m_ObjStatusIcon, false);
            }
            else
            {
                m_SpriteStatusIcon.spriteName = spriteName;
                GameObjectExtension.SafeActive(m_ObjStatusIcon, true);
            }
        }
    }

    /// <summary>
    /// 非表示
    /// </summary>
    /// <param name="index"></param>
    /// <param name="item"></param>
    protected override void OnItemHide(int index, Data item) { }

    /// <summary>
    /// 解放
    /// </summary>
    /// <param name="index"></param>
    /// <param name="item"></param>
    protected override void OnItemRelease(int index, Data item) { }
    #endregion

    /// <summary>
    /// このアイテムのみ選択状態に
    /// </summary>
    void SelectedItem()
    {
        // Overwrites the selected flag on every row so that only this row's index is true; each
        // copy is written back because Data is a value type.
        for (int i = 0, max = parentAdapter.ItemCount; i < max; ++i)
        {
            Data item = (Data)parentAdapter[i];
            item.selected = (i == this.itemId);
            parentAdapter[i] = item;
        }
    }

    /// <summary>
    /// ボタンを押した
    /// </summary>
    public void OnClickButton()
    {
        if (m_ClickButtonFunction != null)
        {
            // With no tank data the tap is ignored, since the callback needs tank_id.
            if (ItemData.data != null)
            {
                // The callback receives the tank id and the state the tap asks for: true when the
                // row is currently unselected, false when it is selected.
                int tankID = ItemData.data.tank_id;

                // このアイテムの現在の選択状況をいれて返却
                int result = m_ClickButtonFunction(tankID, !ItemData.selected);
                // A copy of this row's Data; it is only stored back through ItemData in the
                // branches below, so a result of 0 leaves the row unchanged.
                Data item = ItemData;

                // 選択解除
                if (result < 0)
                {
                    // Closes the gap left in the order: with rows numbered 1, 2 and 3, deselecting
                    // number 2 turns 3 into 2 while 1 stays.
                    for (int i = 0, max = parentAdapter.ItemCount; i < max; ++i)
                    {
                        Data tmp = (Data)parentAdapter[i];
                        if (tmp.selected &&
                            tmp.selectNumber > item.selectNumber)
                        {
                            // こっちが抜けたので繰り上がり処理
                            tmp.selectNumber = tmp.selectNumber - 1;
                            parentAdapter[i] = tmp;
                        }
                    }
                    item.selected = false;
                    // -1 marks the row as unselected, matching the callback's negative return.
                    item.selectNumber = -1;
                    ItemData = item;
                }
                // 選択
                else if (result > 0)
                {
                    // A positive result flips the flag and stores the returned order; for example,
                    // result 3 on an unselected row selects it as third.
                    item.selected = !item.selected;
                    item.selectNumber = result;
                    ItemData = item;
                }
            }
        }
    }

    /// <summary>
    /// 比較
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    static public int Compare(Data x, Data y)
    {
        // Returns -1 whenever either side has no tank data, including when both lack it.
        if (x.data == null || y.data == null)
        { return -1; }

        int a = 0;
        int b = 0;

        // The sort type is read from RuntimeData on every comparison, so changing it affects the
        // next sort without touching the rows.
        ESortTypeParam sort = (ESortTypeParam)RuntimeData.PanzerTmpSortTypeParam;
        // An unknown sort type leaves a and b at 0, so rows fall through to item_id and then
        // tank_id in ascending order.
        bool up = true;
        switch (sort)
        {
            case ESortTypeParam.eDateUp:
            case ESortTypeParam.eDateDown:
                {
                    a = x.data.tank_id;
                    b = y.data.tank_id;
                    // eDateDown gives ascending tank_id order and eDateUp gives descending; rank
                    // follows the same pattern, while model_id and price sort ascending on their
                    // Up values.
                    up = (sort == ESortTypeParam.eDateDown);
                }
                break;
            case ESortTypeParam.eRankUp:
            case ESortTypeParam.eRankDown:
                {
                    a = x.data.Rank;
                    b = y.data.Rank;
                    up = (sort == ESortTypeParam.eRankDown);
                }
                break;
            case ESortTypeParam.eUniqueIDUp:
            case ESortTypeParam.eUniqueIDDown:
                {
                    a = x.data.model_id;
                    b = y.data.model_id;
                    up = (sort == ESortTypeParam.eUniqueIDUp);
                }
                break;
            case ESortTypeParam.ePriceUp:
            case ESortTypeParam.ePriceDown:
                {
                    a = x.data.sell_price;
                    b = y.data.sell_price;
                    up = (sort == ESortTypeParam.ePriceUp);
                }
                break;
        }

        // 値が同じ場合は、アイテムＩＤ、タンクＩＤでチェック
        if (a == b)
        {
            // アイテムＩＤ
            a = x.data.item_id;
            // Ties fall back to item_id and then tank_id, compared in the same direction as the
            // main key. For example, sorting ascending with equal ranks and item_id 10 against 12
            // returns -1.
            b = y.data.item_id;

            if (a == b)
            {
                // タンクＩＤ
                a = x.data.tank_id;
                b = y.data.tank_id;
            }
        }

        // 昇順
        if (up == true)
        {
            if (a < b)
            { return -1; }
            else if (a > b)
            { return 1; }
        }
        // 降順
        else
        {
            if (a < b)
            { return 1; }
            else if (a > b)
            { return -1; }
        }

        // Reached only when tank_id is equal as well.
        return 0;
    }

    void ChangeDispMode(EDispMode mode)
    {
        // The same mode does nothing, so existing selections survive a repeated call.
        if (m_DispMode == mode)
        { return; }

        m_DispMode = mode;

        for (int i = 0, max = parentAdapter.ItemCount; i < max; ++i)
        {
            Data item = (Data)parentAdapter[i];
            item.mode = mode;
            item.selected = false;
            // Switching mode clears every row's selection and resets its order to 0, not -1.
            item.selectNumber = 0;
            parentAdapter[i] = item;
        }
    }

    void ChangeDispInfo(int info)
    {
        if (m_ObjInfoArray != null)
        {
            // Walks exactly eMax entries, turning on the one equal to info and the rest off; an
            // out-of-range info hides all of them.
            for (int i = 0; i < (int)EDispInfo.eMax; ++i)
            {
                GameObjectExtension.SafeActive(m_ObjInfoArray[i], (i == info));
            }
        }
    }

    public void OnToggleValueChange(bool value)
    {
        if (m_PanzerData != null)
        {
            // m_PanzerData is the same object held in this row's Data, so the protect flag changes
            // wherever that object is used.
            m_PanzerData.IsProtect = value;
        }
    }   
    #endregion
}
