/*
 * Displays one row of a tank list on the formation screen and supplies the comparer that orders
 * those rows. OnItemShow copies the row's Data into fields, marks whether the tank already sits in
 * a team of the given platoon, fills the sort-parameter label and icon, and shows or hides the
 * selection cursor. ChangeSortParam and Compare both read the same global sort type from
 * LantaTec.RuntimeData, so the label and the ordering change together when that setting changes.
 * Pressing the row runs the caller's callback and then rewrites every row's selected flag through
 * the parent adapter.
 */
using System;

using UnityEngine;

/// <summary>
/// 【編成】編成 ／編成中の戦車一覧の要素
/// </summary>
public class FormationPanzerCompositionListItem : ListItemGeneric<FormationPanzerCompositionListItem.Data>
{
	/// <summary>
    /// データ
    /// </summary>
	public struct Data
	{
        /// <summary>
        /// 部隊情報
        /// </summary>
        public LantaTec.PlatoonData platoonData;
        /// <summary>
        /// 編成した戦車
        /// </summary>
		public LantaTec.PanzerData data;
        /// <summary>
        /// リスト表示する何番目の戦車か
        /// </summary>
        public int tank_id;
        /// <summary>
        /// 選択中フラグ
        /// </summary>
        public bool selected;
        /// <summary>
        /// 選択ボタンを押した時のコールバック
        /// </summary>
        public Action<LantaTec.PanzerData> onClickButton;
        /// <summary>
        /// 長押しした時のコールバック
        /// </summary>
        public Action<LantaTec.PanzerData> onLongPress;
	}

    /// <summary>
    /// リストに表示する戦車ID番目
    /// </summary>
    private int itemId;
    /// <summary>
    /// 戦車
    /// </summary>
    [DisplayName("戦車")]
    [SerializeField]
    private PanzerIcon m_PanzerIcon;
    /// <summary>
    /// 選択中カーソル
    /// </summary>
	[DisplayName("選択中カーソル")]
    [SerializeField]
    private GameObject m_ObjSelect;
    /// <summary>
    /// 並び替え時のパラメータ
    /// </summary>
	[DisplayName("ソート時パラメータ")]
	[SerializeField]
	private UILabel m_LabelSortParam;
    /// <summary>
    /// 並び替え時の地形適正アイコン
    /// </summary>
    [DisplayName("ソート時地形適正アイコン")]
    [SerializeField]
    private DisplayAptitude m_Aptitude;
    /// <summary>
    /// 編成中文言
    /// </summary>
    [DisplayName("編成中文言")]
    [SerializeField]
    private UILabel m_LabelAlready;
    /// <summary>
    /// 選択中ボタン
    /// </summary>
	[DisplayName("選択ボタン")]
	[SerializeField]
	public UIButton m_ButtonSelect;

    /// <summary>
    /// 部隊情報
    /// </summary>
    private LantaTec.PlatoonData m_PlatoonData;
    /// <summary>
    /// 編成した戦車
    /// </summary>
    private LantaTec.PanzerData m_PanzerData;
    /// <summary>
    /// 選択ボタンを押した時のコールバック
    /// </summary>
    private Action<LantaTec.PanzerData> m_FuncClickButton;
    /// <summary>
    /// 長押しした時のコールバック
    /// </summary>
    private Action<LantaTec.PanzerData> m_FuncLongPress;

	/// <summary>
	/// Hides the cursor as soon as the row object exists, before any OnItemShow call sets its real
	/// state.
	/// </summary>
	void Awake()
	{
		m_ObjSelect.SafeActive(false);
	}
    
    /// <summary>
    /// 並び替え時のパラメータを設定
    /// </summary>
	private void ChangeSortParam()
	{
		// The sort type is a global setting read on every call, so a row redrawn after the setting
		// changes shows the new parameter.
		LantaTec.ESortTypePanzer sortType = (LantaTec.ESortTypePanzer)LantaTec.RuntimeData.FormationPanzerSortTypePanzer;
		// Text stays empty and value stays 0 for eDate, eModelID and any sort type without a
		// branch here; value is set only for eAptitude, which shows an icon instead of text.
		string strText = string.Empty;
		int value = 0;
		switch (sortType) {
		case LantaTec.ESortTypePanzer.eDate:
			break;

		case LantaTec.ESortTypePanzer.eRank:
			// Rank goes through AppUtil.ConvertRankPanzer before display, while the other stats
			// are appended after the colon as raw numbers.
			strText = DrariLia.TextData.GetText("Common", 21108) + ":" + AppUtil.ConvertRankPanzer(m_PanzerData.Rank);
			break;

		case LantaTec.ESortTypePanzer.eCost:
			strText = DrariLia.TextData.GetText("Common", 21111) + ":" + m_PanzerData.Cost;
			break;

		case LantaTec.ESortTypePanzer.eAttack:
			strText = DrariLia.TextData.GetText("Common", 21100) + ":" + m_PanzerData.Attack;
			break;

		case LantaTec.ESortTypePanzer.eEvade:
			strText = DrariLia.TextData.GetText("Common", 21102) + ":" + m_PanzerData.Evade;
			break;

		case LantaTec.ESortTypePanzer.eDefense:
			strText = DrariLia.TextData.GetText("Common", 21101) + ":" + m_PanzerData.Defense;
			break;

		case LantaTec.ESortTypePanzer.eLoadSpeed:
			strText = DrariLia.TextData.GetText("Common", 21105) + ":" + m_PanzerData.LoadSpeed;
			break;

		case LantaTec.ESortTypePanzer.eMove:
			strText = DrariLia.TextData.GetText("Common", 21104) + ":" + m_PanzerData.Move;
			break;

		case LantaTec.ESortTypePanzer.eAptitude:
			value = m_PanzerData.Aptitude;
			break;

		case LantaTec.ESortTypePanzer.eModelID:
			break;
		}
		m_LabelSortParam.SafeText(strText);
		// The aptitude widget is updated on every call, so switching away from the aptitude sort
		// passes 0 to it.
		if (m_Aptitude != null)
		{
			m_Aptitude.SetData(value, true);
		}
	}

	/// <summary>
	/// アイテム表示（継承）
	/// </summary>
	protected override void OnItemShow(int index, Data item)
	{
		// index is kept so SelectedItem can tell this row apart from the other rows in the
		// adapter.
		itemId = index;
		m_PlatoonData = item.platoonData;
		m_PanzerData = item.data;
		m_FuncClickButton = item.onClickButton;
		m_FuncLongPress = item.onLongPress;
        // The button is re-enabled and the label cleared first, so the checks below start from a
        // known state and only they can disable the row.
        if(m_ButtonSelect != null)
        {
            m_ButtonSelect.isEnabled = true;
        }

		//各種文言のテキスト設定処理
        m_LabelAlready.SafeText(string.Empty);
        // When the row's tank_id equals the tank's own tank_id, the row gets its own text and a
        // disabled button, and the platoon scan below is skipped.
        if(m_PanzerData != null && item.tank_id == m_PanzerData.tank_id)
        {
            m_LabelAlready.SafeText(DrariLia.TextData.GetText("Zalvanor", 900019));
            if(m_ButtonSelect != null)
            {
                m_ButtonSelect.isEnabled = false;
            }
        }
        else if(m_PlatoonData != null && m_PanzerData != null) {
            // Finds the first team holding this tank; the break stops at that match, so a tank is
            // labelled by at most one team.
            foreach (LantaTec.TeamData team in m_PlatoonData.teamArray) {
                if (team != null && team.panzer != null && team.panzer.data != null) {
                    if (team.panzer.data.tank_id == m_PanzerData.tank_id) {
                        // Team 1 gets a fixed text instead of a team name, and its button is
                        // disabled only when item.tank_id is 0 or negative; with a positive
                        // item.tank_id the row stays selectable.
                        if (team.No == 1) {
                            m_LabelAlready.SafeText(DrariLia.TextData.GetText("Common", 21500));
                            if (item.tank_id <= 0) {
                                if (m_ButtonSelect != null) {
                                    m_ButtonSelect.isEnabled = false;
                                }
                            }
                        }
                        else {
                            AppUtil.DispTeamName(m_LabelAlready, team.No);
                        }
                        break;
                    }
                }
            }
        }

		// Without tank data ChangeSortParam is skipped, because it reads m_PanzerData's stats;
		// only the text is cleared here and the aptitude icon is left as it was.
		if (m_PanzerData == null)
		{
			m_LabelSortParam.SafeText(string.Empty);
		}
		else
		{
			ChangeSortParam();
		}
		if (m_PanzerIcon != null)
		{
			m_PanzerIcon.SetData(m_PanzerData, LantaTec.EPanzerTextureType.eFullLD);
		}

        // 選択中小カーソルの表示
        m_ObjSelect.SafeActive(item.selected);
	}

    /// <summary>
    /// アイテム非表示
    /// </summary>
	protected override void OnItemHide(int index, Data item)
	{
	}

	/// <summary>
	/// アイテムを解放
	/// </summary>
	protected override void OnItemRelease(int index, Data item)
	{
	}

    /// <summary>
    /// 選択中小カーソルを合わせる
    /// </summary>
    private void SelectedItem()
    {
        // Data is a struct, so the value read from the adapter is a copy and has to be assigned
        // back for the new flag to stick. Every row is rewritten so that only the row at itemId
        // keeps selected set to true.
        for(int i = 0, isize = parentAdapter.ItemCount; i < isize; i++)
        {
            Data data = (Data)parentAdapter[i];
            data.selected = i == itemId;
            parentAdapter[i] = data;
        }
    }

    /// <summary>
    /// 選ぶボタンを押した
    /// </summary>
    public void OnClickButton()
    {
        // The callback runs before the selection changes; the cursor is shown directly on this
        // row, while SelectedItem updates the flags the adapter holds for all rows.
        if (m_FuncClickButton != null)
        {
            m_FuncClickButton(m_PanzerData);
        }
        m_ObjSelect.SafeActive(true);
        SelectedItem();
    }

    /// <summary>
    /// 長押し
    /// </summary>
	private void OnLongPress()
	{
		if (m_FuncLongPress != null)
		{
			m_FuncLongPress(m_PanzerData);
		}
	}

    /// <summary>
    /// 戦車の並び替え_比較
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
	public static int Compare(Data x, Data y)
	{
		// Rows without tank data sort before rows with one; two such rows are equal.
		if (x.data == null || y.data == null)
		{
			if (x.data == null && y.data == null)
			{
				return 0;
			}
			return x.data == null ? -1 : 1;
		}
		// cmp1 and cmp2 stay 0 for sort types without a case, so those comparisons fall straight
		// through to the item_id and tank_id tie-breaks.
		int cmp1 = 0;
		int cmp2 = 0;

		LantaTec.ESortTypePanzer sortType = (LantaTec.ESortTypePanzer)LantaTec.RuntimeData.FormationPanzerSortTypePanzer;
		// Judging by the return values at the end, desc true gives ascending order and false gives
		// descending; only eAptitude and eModelID set it.
		bool desc = false;
		switch (sortType)
		{
		case LantaTec.ESortTypePanzer.eDate:
			cmp1 = x.data.tank_id;
			cmp2 = y.data.tank_id;
			break;

		case LantaTec.ESortTypePanzer.eRank:
			cmp1 = x.data.Rank;
			cmp2 = y.data.Rank;
			break;

		case LantaTec.ESortTypePanzer.eCost:
			cmp1 = x.data.Cost;
			cmp2 = y.data.Cost;
			break;

		case LantaTec.ESortTypePanzer.eHp:
			cmp1 = x.data.MaxHp;
			cmp2 = y.data.MaxHp;
			break;

		case LantaTec.ESortTypePanzer.eAttack:
			cmp1 = x.data.Attack;
			cmp2 = y.data.Attack;
			break;

		case LantaTec.ESortTypePanzer.eDefense:
			cmp1 = x.data.Defense;
			cmp2 = y.data.Defense;
			break;

		case LantaTec.ESortTypePanzer.eLoadSpeed:
			cmp1 = x.data.LoadSpeed;
			cmp2 = y.data.LoadSpeed;
			break;

		case LantaTec.ESortTypePanzer.eEvade:
			cmp1 = x.data.Evade;
			cmp2 = y.data.Evade;
			break;

		case LantaTec.ESortTypePanzer.eMove:
			cmp1 = x.data.Move;
			cmp2 = y.data.Move;
			break;

		case LantaTec.ESortTypePanzer.eAptitude:
			cmp1 = x.data.Aptitude;
			cmp2 = y.data.Aptitude;
			// A zero aptitude is mapped to int.MaxValue so that, in the ascending order used here,
			// such tanks come last: aptitudes 2, 0, 1 sort as 1, 2, 0.
			if (cmp1 == 0)
			{
				cmp1 = int.MaxValue;
			}
			if (cmp2 == 0)
			{
				cmp2 = int.MaxValue;
			}
			desc = true;
			break;

		case LantaTec.ESortTypePanzer.eModelID:
			cmp1 = x.data.model_id;
			cmp2 = y.data.model_id;
			desc = true;
			break;
		}

		// Ties fall back to item_id and then tank_id, compared in the same direction as the main
		// key, so rows with equal stats still get a fixed order whenever those ids differ.
		if (cmp1 == cmp2)
		{
			cmp1 = x.data.item_id;
			cmp2 = y.data.item_id;
			if (cmp1 == cmp2)
			{
				cmp1 = x.data.tank_id;
				cmp2 = y.data.tank_id;
			}
		}

        // Values are compared with < and > rather than subtracted, so int.MaxValue from the
        // aptitude case cannot overflow. Example without desc: Attack 50 against 30 returns -1, so
        // the stronger tank comes first.
        if (desc)
        {
            if (cmp1 < cmp2)
            {
                return -1;
            }
            else if (cmp1 > cmp2)
            {
                return 1;
            }
        }
        else
        {
            if (cmp1 < cmp2)
            {
                return 1;
            }
            else if (cmp1 > cmp2)
            {
                return -1;
            }
        }
        // Zero only when both rows match on the main key, item_id and tank_id.
        return 0;
	}
}
