/*
 * A list row that shows one platoon: its numbered name, total rank and cost, up to five team
 * slots, a friendly-forces toggle, an overlap icon and an AI-type cycle button. Team slot
 * components arrive through ReceiveLinkPrefab and must all be registered before OnItemShow runs,
 * since OnItemShow calls SetData on every slot. OnItemShow stores the row index, callbacks and
 * platoon data that the friend click, AI change and drag handlers use later. The team grid is
 * ordered by OnSortTeam, which compares team numbers on each Reposition.
 */
using UnityEngine;
using System;

public class FormationPlatoonCustomListItem : ListItemGeneric<FormationPlatoonCustomListItem.Data> {

    /// <summary>
    /// Per-row payload supplied by the adapter; data may be null, and the row then shows an empty
    /// platoon with a placeholder rank, cost "0" and five empty team slots.
    /// </summary>
    public struct Data {
        public string text;
        public bool selected;
        public int no;
        public LantaTec.PlatoonData data;
        public Action<int> onClickButtonFriendFunction;
        public Action<int> onClickButtonTeamFunction;
        public Action<int> onClickButtonFlagFunction;
        public Action onClickButtonChangeAIFunction;
        public Action onLongPress;
    }

    // 小隊名
    [UnityEngine.SerializeField]
    [DisplayNameAttribute("部隊名")]
    private UILabel m_LabelPlatoonName;

	// 総合ランク
	[UnityEngine.SerializeField]
	[DisplayNameAttribute("総合ランク")]
	private LantaTec.DisplayObjectGroup m_GroupTotalRank;

	// 合計コスト
	[UnityEngine.SerializeField]
	[DisplayNameAttribute("合計コスト")]
	private LantaTec.DisplayObjectGroup m_GroupTotalCost;

    [DisplayNameAttribute("友軍ボタン")]
    [UnityEngine.SerializeField]
    private GameObject m_ObjFriend;

	[UnityEngine.SerializeField]
	[DisplayNameAttribute("CycleButton")]
	private CycleButton m_CycleButton;

    [DisplayNameAttribute("チーム用UIGrid")]
    [UnityEngine.SerializeField]
    private UIGrid m_GirdTeam;

    [UnityEngine.SerializeField]
	[DisplayNameAttribute("重複アイコン")]
	private GameObject m_OverlapObj;

    private Action<int> m_ButtonFriendFunction;
    private Action m_ButtonChageAIFunction;
    private int itemId;
	private int m_PlatoonNo;
    private LantaTec.PlatoonData m_PlatoonData;

    /// <summary>
    /// Five slots indexed by team number minus one, filled through ReceiveLinkPrefab.
    /// </summary>
    FormationSimpleTeamInfo[] m_TeamInfoArray = new FormationSimpleTeamInfo[5];
    private UIButton m_ButtonFriend;
    private UIToggle m_ToggleFriend;

    public UIGrid TeamGrid { get { return m_GirdTeam; } }
    /// <summary>
    /// Chooses the number OnSortTeam compares: true uses TempTeamNumber, false uses TeamNumber.
    /// </summary>
    private bool mode = false;


	/// <summary>
	/// Raises the awake event.
	/// </summary>
	private void Awake () {
        if (m_GirdTeam != null)
        {
            // With this sort hook set, every Reposition orders the team slots through OnSortTeam.
            m_GirdTeam.onCustomSort = OnSortTeam;

        }
        if(m_ObjFriend != null){
            m_ButtonFriend = m_ObjFriend.GetComponent<UIButton>();
            m_ToggleFriend = m_ObjFriend.GetComponent<UIToggle>();
        }
		if ( m_CycleButton != null ) {
            m_CycleButton.OnChanged += OnChangeAI;

			// One cycle entry per AI type value 0 to 4; each value is cast to EPlatoonAIType to
			// fetch its display name, and OnChangeAI later writes the chosen value back to the
			// platoon.
			int num = 5;
			CycleButton.CycleData[] cycle_data = new CycleButton.CycleData[ num ];
			for ( int i = 0; i < num; ++i ) {
				cycle_data[ i ].type = i;
				cycle_data[ i ].name = AppUtil.GetPlatoonAITypeName( (LantaTec.EPlatoonAIType)i );
			}
			m_CycleButton.SetData( cycle_data );
		}
	}

    /// <summary>
    /// コンバートしたPrefabが送られてくる
    /// </summary>
    /// <param name="param"></param>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        FormationSimpleTeamInfo obj = param.gmo.GetComponent<FormationSimpleTeamInfo>();
        // param.number is 1-based, so number 1 fills slot 0; numbers outside 1 to 5 fall outside
        // the array.
        int idx = param.number-1;
        m_TeamInfoArray[idx] = obj;

    }

	/// <summary>
	/// Raises the item show event.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="item">Item.</param>
	protected override void OnItemShow ( int index, Data item ) {
        itemId = index;
		m_ButtonFriendFunction = item.onClickButtonFriendFunction;
        m_ButtonChageAIFunction = item.onClickButtonChangeAIFunction;

		m_PlatoonNo = item.no;

		// The 1-based platoon number is formatted into a localized name template.
		m_LabelPlatoonName.SafeText( DrariLia.TextData.GetText( "Formation", 60100 ).StrFormat( m_PlatoonNo.ToString() ) );

        m_PlatoonData = item.data;

		// Without platoon data, rank shows a common placeholder text and cost shows "0".
		if ( m_PlatoonData == null ) {
			m_GroupTotalRank.SetTitleValue( DrariLia.TextData.GetText( "Formation", 60101 ), DrariLia.TextData.GetText( "Common", 20002 ) );
			m_GroupTotalCost.SetTitleValue( DrariLia.TextData.GetText( "Formation", 60102 ), "0" );

        }else{
            m_LabelPlatoonName.SafeText(DrariLia.TextData.GetText("Formation", 60100).StrFormat(m_PlatoonNo.ToString()));
            m_GroupTotalRank.SetTitleValue( DrariLia.TextData.GetText( "Formation", 60101 ), AppUtil.ConvertRankPlatoon( m_PlatoonData.Rank ) );
            m_GroupTotalCost.SetTitleValue( DrariLia.TextData.GetText( "Formation", 60102 ), m_PlatoonData.Cost );
        }

        LantaTec.TeamData[] array;
        if (m_PlatoonData != null){
            array = m_PlatoonData.teamArray;
        }else{
            array = null;
        }

		// For each slot number 1 to 5, the team array is searched for a team whose No matches; for
		// example, slot index 2 looks for No 3. Null entries are skipped and the first match wins.
		for ( int i = 0, num = m_TeamInfoArray.Length; i < num; ++i ) {
			int no = i + 1;
            bool found = false;
            if (array != null) {
                // チームデータの数だけ回して
			    foreach (LantaTec.TeamData data in array)
			    {
                    if (data == null)
                    {
                        continue;
                    }
                    // チーム番号がItemのindexの場合はそのデータを渡す
                    if (data.No == no)
                    {
                        found = true;
                        m_TeamInfoArray[i].SetData(data, false, item.onClickButtonTeamFunction, item.onClickButtonFlagFunction, item.onLongPress);
                        m_TeamInfoArray[i].m_FuncDrag = OnDragSort;
                   
                        break;
                    }
                }
            }
            // A slot with no matching team gets only its number, so it shows empty but keeps the
            // same click, flag and long-press callbacks.
            if (!found) {
                m_TeamInfoArray[i].SetData( no, false, item.onClickButtonTeamFunction, item.onClickButtonFlagFunction, item.onLongPress );
                m_TeamInfoArray[i].m_FuncDrag = OnDragSort;
            }
        }
        
        if(m_GirdTeam != null)
        {
            // Repositioning after every slot is set lets the grid sort on the fresh team numbers.
            m_GirdTeam.Reposition();
        }

        // The toggle mirrors the friendly flag, and the button is disabled while this platoon is
        // the friendly one, so it cannot be clicked again.
        if (m_ToggleFriend != null && m_ButtonFriend != null && m_PlatoonData != null ){
            m_ToggleFriend.value = m_PlatoonData.FriendlyForces;
            m_ButtonFriend.isEnabled = !m_PlatoonData.FriendlyForces;
        }
        if (m_OverlapObj != null) {
            m_OverlapObj.SafeActive(m_PlatoonData != null && m_PlatoonData.OverlapChara);
        }
    }

	/// <summary>
	/// Raises the item hide event.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="item">Item.</param>
	protected override void OnItemHide ( int index, Data item ) { }

	/// <summary>
	/// Raises the item release event.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="item">Item.</param>
	protected override void OnItemRelease ( int index, Data item ) { }

	private void OnClick () { }

	public void OnClickButtonFriend () {

		if ( m_ButtonFriendFunction != null ) {
            m_ButtonFriendFunction(itemId);
		}

		// 各部隊データの友軍フラグの最新化
		for ( int i = 0, num = this.parentAdapter.ItemCount; i < num; ++i ) {
			// Data is a struct, so each row is copied, edited and written back through the
			// indexer; the clicked row becomes the only one flagged friendly, e.g. clicking row 2
			// sets row 2 true and clears any other row that was true.
			Data temp = (Data)this.parentAdapter[ i ];

            if(i==itemId){
                temp.data.FriendlyForces = true;
            }else if(temp.data.FriendlyForces)
            {
                temp.data.FriendlyForces = false;
            }
			this.parentAdapter[ i ] = temp;
		}
	}

    public int OnSortTeam(Transform a, Transform b)
    {
        var ta = a.GetComponent<FormationSimpleTeamInfo>();
        var tb = b.GetComponent<FormationSimpleTeamInfo>();

        // If either transform lacks a team component, ordering falls back to instance IDs so the
        // comparison still gives a fixed order.
        if (ta == null || tb == null)
        {
            if (a.GetInstanceID() > b.GetInstanceID())
            {
                return 1;
            }

            return -1;
        }

        // ↑の方が優先順位高
        int ta_no = ta.TempTeamNumber;
        int tb_no = tb.TempTeamNumber;

        // Example: with mode false, a slot with TeamNumber 1 sorts before one with TeamNumber 3.
        if (!this.mode)
        {
            ta_no = ta.TeamNumber;
            tb_no = tb.TeamNumber;


        }
        if (ta_no > tb_no)
        {
            return 1;
        }
        if (ta_no < tb_no)
        {
            return -1;
        }

        return 0;
    }

    private void ChangeMode(bool flag)
    {
        mode = flag;
    }

    private void ExecuteSort(bool flag)
    {
        // Switches back to permanent team numbers before repositioning, so the grid returns to
        // TeamNumber order.
        ChangeMode(false);
        if (m_GirdTeam != null)
        {
            m_GirdTeam.Reposition();
        }
    }


	public void OnChangeAI(CycleButton.CycleData data )
	{
        // The chosen cycle type goes straight into the platoon data and then the owner is
        // notified; this needs OnItemShow to have set non-null platoon data.
        m_PlatoonData.pvp_ai_type = data.type;

        if(m_ButtonChageAIFunction != null)
        {
            m_ButtonChageAIFunction();
        }
	}

    /// <summary>
    /// Given to each slot as its drag callback; any drag calls ChangeBG(true) on every registered
    /// slot.
    /// </summary>
    private void OnDragSort()
    {
        foreach (FormationSimpleTeamInfo item in m_TeamInfoArray)
        {
            if (item != null)
            {
                item.ChangeBG(true);
            }
        }
    }

}
