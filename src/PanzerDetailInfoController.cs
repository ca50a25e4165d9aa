/*
 * A Unity window shows one tank's stats, product info and equipped parts, and runs the actions
 * offered from that screen: switching between detail and remodel layouts, equipping recommended
 * parts, removing all parts, starting or finishing repairs, and opening the attack range view.
 * Awake builds the info cycle button. Either SetData overload is the entry point: it refreshes the
 * captions, resets the countdown timer, applies the layout through SetDispMode and fills every
 * widget from a PanzerData. Button handlers open AppDialogs, and their callbacks send HTTP
 * requests. Each Request method locks scene input and its matching Response unlocks it, edits the
 * shared m_ServerData dictionaries and garage array in place, then calls SetData again or opens a
 * result dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DrariLia;
using LantaTec;

/// <summary>
/// 戦車詳細情報.
/// </summary>
public class PanzerDetailInfoController : AppWindowBase, IWindowController
{
	/// <summary>
	/// 表示モード.
	/// </summary>
	public enum EDispMode {
		/// <summary>
		/// Members keep their implicit values 0 to 3. The two-argument SetData casts
		/// FormationCtrlParam.m_DetailPanzerDispMode to this enum, and OnClickButtonChangeParts
		/// writes the int back, so reordering the members changes which layout a stored value
		/// selects.
		/// </summary>
		eDetail,			// 編成詳細モード.
		eRemodel,			// 編成改造モード.
		eGacha,				// ガチャモード.
		eBrowse,			// 乗り換えモード.
	}

	/// <summary>
	/// 表示情報.
	/// </summary>
	enum EDispInfo {
		/// <summary>
		/// Awake makes one cycle-button entry per member before eMax, with type equal to the
		/// member's value. OnClickButtonChangeInfo casts that type back: eInfo1 shows m_ObjStatus
		/// and uses the texture's original alpha, while eInfo2 hides it and draws the tank image
		/// fully opaque.
		/// </summary>
		eInfo1,				// 情報周りの表示.
		eInfo2,				// 情報２.

		/// <summary>
		/// A count, not a selectable page. Awake uses it as the array length, so with two pages the
		/// button gets entries of type 0 and 1.
		/// </summary>
		eMax,
	}

	/// <summary>
	/// グループラベル情報.
	/// </summary>
	[System.Serializable]
	public struct GroupLabelStatus {
		[DisplayName("タイトル")]
		public UILabel			m_LabelTitle;
		[DisplayName("値")]
		public UILabel			m_LabelValue;

		/// <summary>
		/// The number is written with plain int.ToString, so a cost of 1200 appears as "1200", with
		/// no grouping.
		/// </summary>
		public void SetData( string title, int value ) {
			m_LabelTitle.SafeText( title );
			m_LabelValue.SafeText( value.ToString() );
		}

		/// <summary>
		/// The string overload is used for values already converted to text, such as the rank or
		/// the maker's country.
		/// </summary>
		public void SetData( string title, string value ) {
			m_LabelTitle.SafeText( title );
			m_LabelValue.SafeText( value );
		}
	}

	/// <summary>
	/// グループラベル部品情報.
	/// </summary>
	[System.Serializable]
	public struct GroupLabelParts {
		[DisplayName("タイトル")]
		public UILabel			m_LabelTitle;
		[DisplayName("ランク")]
		public UILabel			m_LabelRank;
		[DisplayName("値")]
		public UILabel			m_LabelValue;

		public void SetData( string title, PanzerPartsData data ) {
			m_LabelTitle.SafeText( title );

			// A null part means the slot is empty. Both the rank label and the name label then
			// show the same Common text entry instead of a rank and a name.
			if( data == null ) {
				m_LabelRank.SafeText( DrariLia.TextData.GetText("Common", 20002) );
				m_LabelValue.SafeText( DrariLia.TextData.GetText("Common", 20002) );
			}
			else {
				// Parts go through the same AppUtil.ConvertRankPanzer as the tank's own rank in
				// SetData, so both ranks display in one format.
				m_LabelRank.SafeText( AppUtil.ConvertRankPanzer( data.Rank ) );
				m_LabelValue.SafeText( data.Name );
			}
		}
	}

	/// <summary>
	/// ラベルデータ.
	/// </summary>
	[System.Serializable]
	public struct LabelData {
		/// <summary>
		/// These captions are filled in code by InitLabel, and each field is written there without
		/// a null check, so every label must be assigned in the inspector.
		/// </summary>
		[DisplayNameAttribute("AttackRangeButtonLabel")]
		public UILabel				AttackRangeButton;
		[DisplayNameAttribute("PartsChangeArmorButtonLabel")]
		public UILabel				PartsChangeArmorButton;
		[DisplayNameAttribute("PartsChangeDriveButtonLabel")]
		public UILabel				PartsChangeDriveButton;
		[DisplayNameAttribute("PartsChangeWeaponButtonLabel")]
		public UILabel				PartsChangeWeaponButton;
		[DisplayNameAttribute("PartsChangeRecommendButtonLabel")]
		public UILabel				PartsChangeRecommendButton;
		[DisplayNameAttribute("PartsChangeAnalyzeButtonLabel")]
		public UILabel				PartsChangeAnalyzeButton;
		[DisplayNameAttribute("ButtonDismantle")]
		public UILabel				ButtonDismantle;
		[DisplayNameAttribute("ButtonGoGacha")]
		public UILabel				ButtonGoGacha;
		[DisplayNameAttribute("ButtonOneMore")]
		public UILabel				ButtonOneMore;
	}
	//---------------------------------------------------
	// Labels
	//---------------------------------------------------
	/// <summary>
	/// ラベルの初期設定.
	/// </summary>
	private void InitLabel()
	{
		//モデル詳細情報表示
		m_Labels.AttackRangeButton.text = DrariLia.TextData.GetText("Common", 21119);
		//カスタマイズ
		m_Labels.PartsChangeArmorButton.text = DrariLia.TextData.GetText("System", 10116);
		// Weapon, armor and drive buttons share one System text entry; only the recommend and
		// analyze buttons get their own Panzer entries. InitLabel runs at the start of every
		// SetData, so the captions are rewritten on each refresh.
		m_Labels.PartsChangeDriveButton.text = DrariLia.TextData.GetText("System", 10116);
		m_Labels.PartsChangeWeaponButton.text = DrariLia.TextData.GetText("System", 10116);
		m_Labels.PartsChangeRecommendButton.text = DrariLia.TextData.GetText("Panzer", 81100);
		m_Labels.PartsChangeAnalyzeButton.text = DrariLia.TextData.GetText("Panzer", 81101);
		//OutFitDetail
		m_Labels.ButtonDismantle.text = DrariLia.TextData.GetText("Zalvanor", 900087);
		//OutFitGacha
		m_Labels.ButtonGoGacha.text = DrariLia.TextData.GetText("Gacha", 170101);
		m_Labels.ButtonOneMore.text = DrariLia.TextData.GetText("Gacha", 170100);
	}
	//---------------------------------------------------
	// プロパティ.
	//---------------------------------------------------
	/// <summary>
	/// ガチャ結果用デリゲートプロパティ.
	/// </summary>
	public EventDelegate.Callback ButtonGachaRetryFunc {
		// NGUI's EventDelegate.Set replaces the onClick list with this single callback. Assigning
		// twice therefore leaves only the latest handler, and with no button assigned the setter
		// does nothing.
		set {
			if( m_ButtonGachaRetry != null ) {
				EventDelegate.Set( m_ButtonGachaRetry.onClick, value );
			}
		}
	}
	/// <summary>
	/// Write-only switch; the value is passed straight to SetEnableAll when the button exists.
	/// </summary>
	public bool ButtonGachaRetryIsEnable {
		set {
			if( m_ButtonGachaRetry != null ) {
				m_ButtonGachaRetry.SetEnableAll( value );
			}
		}
	}
	/// <summary>
	/// Same replace-not-append behaviour as the retry setter, applied to the return-to-gacha
	/// button.
	/// </summary>
	public EventDelegate.Callback ButtonGachaReturnFunc {
		set {
			if( m_ButtonGachaReturn != null ) {
				EventDelegate.Set( m_ButtonGachaReturn.onClick, value );
			}
		}
	}
	public bool ButtonGachaReturnIsEnable {
		set {
			if( m_ButtonGachaReturn != null ) {
				m_ButtonGachaReturn.SetEnableAll( value );
			}
		}
	}

	//----------------------------------------------------
	// メンバ変数.
	//----------------------------------------------------

	[DisplayName("戦車名")][SerializeField] private UILabel m_LabelName;
	[DisplayName("戦車画像")][SerializeField] private UITexture m_TexPanzer;
	[DisplayName("情報切り替えボタン")][SerializeField] private CycleButton m_ButtonDispInfo;
	[DisplayName("表示情報(GameObject)")][SerializeField] private GameObject m_ObjStatus;
	[DisplayName("戦車のステータスアイコン")] [SerializeField] private UISprite m_StatusIconSprite;
	[DisplayName("保護ボタン")][SerializeField] private ProtectButton m_Protect;
	[DisplayName("攻撃範囲ボタン")][SerializeField] private UIButton m_ButtonAttackRange;
	//ガチャ
	[DisplayName("ガチャ結果用ボタン")] [SerializeField] private GameObject m_ObjGroupGacha;
	//戦車詳細
	[DisplayName("詳細表示用ボタン")] [SerializeField] private GameObject m_ObjGroupDetail;
	[DisplayName("改造用ボタン")][SerializeField] private GameObject m_ObjRemodel;
	[DisplayName("修理用ボタン")][SerializeField] private GameObject m_ObjRepair;
	[DisplayName("高速修理ボタン")][SerializeField] private UIButton m_ButtonQuickRepair;
	//戦車改造
	[DisplayName("パーツ切り替え用ボタン")] [SerializeField] private GameObject m_ObjPartsChange;

	// ガチャ
	[DisplayName("もう一度引くボタン")] [SerializeField] private UIButton m_ButtonGachaRetry;
	[DisplayName("ガチャへボタン")] [SerializeField] private UIButton m_ButtonGachaReturn;

	[DisplayName("改造時パーツ情報")][SerializeField] private GameObject m_ObjGroupParts;
	[DisplayName("製品情報")][SerializeField] private GameObject m_ObjGroupProduct;

	[DisplayName("分解ボタン")][SerializeField] private UIButton m_ButtonRemovePartsAll;

	[BeginGroup("パラメータ")]
	[DisplayName("ランク")][SerializeField] private GroupLabelStatus m_GroupRank;
	[DisplayName("コスト")][SerializeField] private GroupLabelStatus m_GroupCost;
	[DisplayName("搭乗可能数")][SerializeField] private GroupLabelStatus m_GroupSeat;
	/// <summary>
	/// Unlike the other parameters, this is a DisplayObjectGroup. SetData passes it the title, max
	/// HP and current HP, then overwrites Value with a "current/max" string.
	/// </summary>
	[DisplayName("耐久力")] [SerializeField] private DisplayObjectGroup m_GroupHp;
	[DisplayName("攻撃")][SerializeField] private GroupLabelStatus m_GroupAttack;
	[DisplayName("照準")][SerializeField] private GroupLabelStatus m_GroupHit;
	[DisplayName("装甲")][SerializeField] private GroupLabelStatus m_GroupDefense;
	[DisplayName("機動")][SerializeField] private GroupLabelStatus m_GroupEvade;
	[DisplayName("装填")][SerializeField] private GroupLabelStatus m_GroupLoadSpeed;
	[EndGroup]
	[DisplayName("移動")][SerializeField] private GroupLabelStatus m_GroupMove;
	/// <summary>
	/// The only parameter widget that SetData checks for null before filling.
	/// </summary>
	[DisplayName("地形適正")][SerializeField] private DisplayAptitude m_Aptitude;

	[BeginGroup("Product")]
	[DisplayName("略称")][SerializeField] private GroupLabelStatus m_GroupShortName;
	[EndGroup]
	[DisplayName("車種")][SerializeField] private GroupLabelStatus m_GroupKind;
	[DisplayName("生産国")][SerializeField] private GroupLabelStatus m_GroupMadeIn;

	[BeginGroup("装備パーツ")]
	[DisplayName("タイトル")][SerializeField] private UILabel m_LabelTitleParts;
	[DisplayName("武装")][SerializeField] private GroupLabelParts m_GroupWeaponParts;
	[DisplayName("装甲")][SerializeField] private GroupLabelParts m_GroupArmorParts;
	[EndGroup]
	[DisplayName("駆動")][SerializeField] private GroupLabelParts m_GroupDriveParts;

	/// <summary>
	/// Shown when the tank's IsOrganization is false; SetPartsData toggles it after every parts
	/// refresh.
	/// </summary>
	[DisplayName("パーツ不足アイコン")][SerializeField] private GameObject m_PartsStatusIcon;

	[DisplayName("Labels")] [SerializeField]
	private LabelData m_Labels;
	
	/// <summary>
	/// Written only by SetDispMode. Response handlers and dialog callbacks read it to decide what
	/// to redisplay or where to return.
	/// </summary>
	EDispMode										m_DispMode = EDispMode.eDetail;
	EDispInfo										m_DispInfo = EDispInfo.eInfo1;
	/// <summary>
	/// Assigned only by the two-argument SetData. The response handlers look tanks and parts up in
	/// its dictionaries and edit those entries and its garage array in place.
	/// </summary>
	FormationScene.FormationServerData				m_ServerData;
	/// <summary>
	/// Filled with the tank, the mode and the part context before each OpenMenuAnimWait, so the
	/// next menu receives what this window was showing.
	/// </summary>
	FormationScene.FormationCtrlParam				m_CtrlParam;
	PanzerData										m_PanzerData;
	/// <summary>
	/// The first garage found by OpenDialogRepir that is non-null, unlocked and empty, or null if
	/// none qualified. OnClickDialogButtonRepair uses it to choose between starting a repair and
	/// opening the repair menu.
	/// </summary>
	GarageData										m_GarageData;
	/// <summary>
	/// Texture colour captured in Awake. Only its alpha is reused, when switching back to eInfo1.
	/// </summary>
	Color											m_DefaultColor;
	/// <summary>
	/// Part list items delivered by ReceiveLinkPrefab, with number 0 for weapon, 1 for armor and 2
	/// for drive. SetPartsData calls all three, so they must arrive first.
	/// </summary>
	PanzerPartsCatalogListItem						m_PartsWeapon;
	PanzerPartsCatalogListItem						m_PartsArmor;
	PanzerPartsCatalogListItem						m_PartsDrive;
	ShopListController								m_ShopCtrlList;
	/// <summary>
	/// In gacha mode this is created once from a link prefab and then reused. In the other modes it
	/// is overwritten with whatever FormationScene.OpenAttackRange returns.
	/// </summary>
	CmnPanzerAttackRangeController					m_CtrlAtkRange;

	//各ダイアログ.
	AppDialog										m_DialogCaution;
	/// <summary>
	/// Shared by the normal repair dialog and the quick repair dialog. Whichever opens last sets
	/// its text and ButtonFunction, and the name passed to CreateDialog is the one from whichever
	/// path created it first.
	/// </summary>
	AppDialog										m_DialogRepair;
	private AppDialog m_DialogNowRepair;
	private AppDialog m_DialogDismantle;
	/// <summary>
	/// Shared by the quick-repair result and the dismantle result; each opener rewrites its
	/// messages before opening.
	/// </summary>
	private AppDialog m_DialogResult;
	/// <summary>
	/// Added to this GameObject on the first SetData. Each tick refreshes the open now-repairing
	/// dialog, and the end event disables the quick repair button.
	/// </summary>
	CountDownTimer									m_Timer;
	
	#region Initialize
	/**
	 * 初期化.
	 */
	public override void Awake () {
		// The base setup runs before the cycle button is built.
		base.Awake();

		// 情報切り替えボタン.
		if( m_ButtonDispInfo != null ) {
			// With max = 2, entries get type 0 and 1, and their names are formatted from the same
			// Common text with "1" and "2". The shown numbers are one-based while type stays
			// zero-based.
			int max = (int)EDispInfo.eMax;
			CycleButton.CycleData[] data = new CycleButton.CycleData[max];
			for( int i = 0; i < max; i++ ) {
				int num = i+1;
				data[i].type = i;
				data[i].name = CMNUtil.StrFormat( DrariLia.TextData.GetText( "Common", 20001 ), new string[]{ num.ToString() } );
			}
			m_ButtonDispInfo.SetData( data );
			// Awake runs once per component, so this handler is added only once.
			m_ButtonDispInfo.OnChanged += OnClickButtonChangeInfo;
		
		}

		// 戦車画像の設定.
		if( m_TexPanzer != null ) {
			// Captured before any page switch changes the alpha, so there is always an original
			// value to restore.
			m_DefaultColor = m_TexPanzer.color;
		}
	}
	#endregion

	// ================================================================================ //
	// Window	
	#region Window
	/**
	*  パーツのリンクプレハブの受信.
	**/
	public void ReceiveLinkPrefab( LinkPrefab.SendParam param ) {
		// GetComponent returns null when the object has no PanzerPartsCatalogListItem, and that
		// null is stored in the slot. A number other than 0, 1 or 2 matches no case, and the
		// component is dropped.
		PanzerPartsCatalogListItem parts = param.gmo.GetComponent<PanzerPartsCatalogListItem>();
		switch( param.number ) {
		case 0:
			m_PartsWeapon = parts;
			break;
		case 1:
			m_PartsArmor = parts;
			break;
		case 2:
			m_PartsDrive = parts;
			break;
		}
	}
	
	/**
	* 有効化設定.
	**/
	public void Enable() {
		// Only toggles activation; the shown content changes only when SetData runs.
		gameObject.SetActive(true);
	}
	
	/**
	* 無効化設定.
	**/
	public void Disable() {
		gameObject.SetActive(false);
	}
	#endregion


	/// <summary>
	/// Records the mode, then sets the menu title (and for detail and remodel the telop), runs
	/// SettingMenu and shows or hides the button groups. eDetail clears the header back callback,
	/// eRemodel installs its own, and eGacha and eBrowse leave whatever was there.
	/// </summary>
	private void SetDispMode( EDispMode mode ) {
		m_DispMode = mode;
		switch( m_DispMode ) {
		case EDispMode.eDetail:
			//真っ黒画面で注意喚起するようにする
			m_TelopData.textType = "Telop";
			m_TelopData.textID = 300024;
			
			m_MenuData.SetTitle( "Formation", 60002 );//戦車情報
		
			SettingMenu();
			m_ObjGroupDetail.SafeActive( true );
			m_ObjGroupGacha.SafeActive( false );
			m_ObjGroupParts.SafeActive( false );
			m_ObjGroupProduct.SafeActive( true );
			m_ObjPartsChange.SafeActive( false );

			if( m_Protect != null ) { m_Protect.Enable(); }		// 保護のボタン.

			// With no callback, the header back button falls back to its default handling and no
			// longer routes into remodel.
			FrontMenu.Instance.Header.ButtonBackFunction = null;
			break;
		case EDispMode.eRemodel:
			//真っ黒画面で注意喚起するようにする
			m_TelopData.textType = "Telop";
			m_TelopData.textID = 300023;
			
			m_MenuData.SetTitle( "Formation", 60002 );
			
			SettingMenu();
			m_ObjGroupDetail.SafeActive( true );
			m_ObjGroupGacha.SafeActive( false );
			m_ObjGroupParts.SafeActive( true );
			m_ObjGroupProduct.SafeActive( false );
			// Remodel hides both the remodel and the repair groups here. In eDetail they are left
			// untouched because SetData picks one of them afterwards from the tank's failure and
			// repair state.
			m_ObjRemodel.SafeActive( false );
			m_ObjRepair.SafeActive( false );
			m_ObjPartsChange.SafeActive( true );

			if( m_Protect != null ) { m_Protect.Disable(); }	// 保護のボタン.

			// Back from remodel calls SetData with eDetail, which rebuilds the whole view rather
			// than just swapping groups.
			FrontMenu.Instance.Header.ButtonBackFunction = OnClickButtonBackModeRemodel;
			break;
		case EDispMode.eGacha:
			m_MenuData.SetTitle( "Formation", 60002 );
			
			SettingMenu();
			m_ObjGroupDetail.SafeActive( false );
			m_ObjGroupGacha.SafeActive( true );
			m_ObjGroupParts.SafeActive( true );
			m_ObjGroupProduct.SafeActive( false );
			m_ObjPartsChange.SafeActive( false );

			if( m_Protect != null ) { m_Protect.Disable(); }	// 保護のボタン.
			break;
		case EDispMode.eBrowse:
			m_MenuData.SetTitle( "Formation", 60032 );
			
			SettingMenu();
			m_ObjGroupDetail.SafeActive( false );
			m_ObjGroupGacha.SafeActive( false );
			m_ObjGroupParts.SafeActive( false );
			m_ObjGroupProduct.SafeActive( true );
			m_ObjPartsChange.SafeActive( false );

			if( m_Protect != null ) { m_Protect.Disable(); }	// 保護のボタン.
			break;
		}
	}

	#region Response

	/// <summary>
	/// データを設定する.
	/// </summary>
	/// <param name="serverData">Server data.</param>
	/// <param name="ctrlParam">Ctrl param.</param>
	public void SetData( FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam ) {
		// SettingMenu runs here and again inside SetDispMode once the nested SetData sets the
		// title.
		SettingMenu();

		m_ServerData = serverData;
		m_CtrlParam = ctrlParam;
		// The tank comes from m_DetailPanzer and the layout from the stored int, cast to
		// EDispMode.
		SetData( m_CtrlParam.m_DetailPanzer, (EDispMode)m_CtrlParam.m_DetailPanzerDispMode );
	}

	/// <summary>
	/// 戦車詳細情報を設定.
	/// </summary>
	/// <param name="data">Data.</param>
	public void SetData( PanzerData data, EDispMode mode, bool _enableRetry = false ) {
		// InitLabel, the timer reset and SetDispMode all run before the null check. A null tank
		// therefore still gets the mode layout and captions; only the content fill is skipped.
		InitLabel();
		
		// The timer and its two event subscriptions are created once, so repeated SetData calls do
		// not stack handlers.
		if( m_Timer == null ) {
			m_Timer = gameObject.AddComponent<CountDownTimer>();
			m_Timer.m_CountEvent += CountEvent;
			m_Timer.m_EndEvent += CountEnd;
		}

		// Reset before each refresh. SetCount is applied again at the end only when the tank's
		// Status is eRepair, so for other tanks the timer stays reset.
		m_Timer.Reset();
		
		m_PanzerData = data;

		SetDispMode( mode );

		if( m_PanzerData == null ) {
			return;
		}
		{
			m_LabelName.SafeText( m_PanzerData.ShortName );
			AppUtil.ChangePanzerTexture( m_TexPanzer, m_PanzerData.resource, EPanzerTextureType.eFullLD );

			// パラメータ情報.
			m_GroupRank.SetData( DrariLia.TextData.GetText("Common", 21110), AppUtil.ConvertRankPanzer( m_PanzerData.Rank) );
			m_GroupCost.SetData( DrariLia.TextData.GetText("Common", 21111), m_PanzerData.Cost );
			m_GroupSeat.SetData( DrariLia.TextData.GetText("Common", 21112), m_PanzerData.SeatCount );
			m_GroupHp.SetTitleMaxValue( DrariLia.TextData.GetText("Common", 21106), m_PanzerData.MaxHp, m_PanzerData.Hp );
			// Overrides the group's value text with current over max; Hp 350 with MaxHp 500 shows
			// "350/500".
			m_GroupHp.Value = m_PanzerData.Hp.ToString() + "/" + m_PanzerData.MaxHp.ToString();
			
			m_GroupAttack.SetData( DrariLia.TextData.GetText("Common", 21100), m_PanzerData.Attack );
			m_GroupHit.SetData( DrariLia.TextData.GetText("Common", 21103), m_PanzerData.Hit );
			m_GroupDefense.SetData( DrariLia.TextData.GetText("Common", 21101), m_PanzerData.Defense );
			m_GroupEvade.SetData( DrariLia.TextData.GetText("Common", 21102), m_PanzerData.Evade );
			m_GroupLoadSpeed.SetData( DrariLia.TextData.GetText("Common", 21105), m_PanzerData.LoadSpeed );
			m_GroupMove.SetData( DrariLia.TextData.GetText("Common", 21104), m_PanzerData.Move );
			if( m_Aptitude != null ) {
				m_Aptitude.SetData( m_PanzerData.Aptitude, true );
			}

			// 製品情報.
			m_GroupShortName.SetData( DrariLia.TextData.GetText("Common", 21113), m_PanzerData.Name );
			m_GroupKind.SetData( DrariLia.TextData.GetText("Common", 21114), m_PanzerData.FrameName );
			m_GroupMadeIn.SetData( DrariLia.TextData.GetText("Common", 21115), m_PanzerData.MadeIn );

			// ステータス表示.
			bool isTeam = m_PanzerData.IsAffiliationPlatoon;
			m_StatusIconSprite.gameObject.SafeActive( isTeam );

			// 分解ボタンが押せるのは小隊に所属せず、パーツを装備している時のみ.
			bool isPartsAll = m_PanzerData.parts_weapon == null &&
				m_PanzerData.parts_armor == null &&
				m_PanzerData.parts_drive == null;

			// Examples: a tank in a platoon gives a disabled button. A tank outside a platoon with
			// only a weapon gives isPartsAll false, so the button is enabled. A tank with no parts
			// at all gives a disabled button.
			m_ButtonRemovePartsAll.isEnabled = ( !isTeam && !isPartsAll );

			// パーツ情報.
			SetPartsData( m_PanzerData.parts_weapon, m_PanzerData.parts_armor, m_PanzerData.parts_drive );
			if( m_ButtonAttackRange != null ) {
				// An empty or null AttackRange string disables the tank's attack range button.
				m_ButtonAttackRange.isEnabled = !string.IsNullOrEmpty( m_PanzerData.AttackRange );
			}
		}

		// 戦車表示のみ.
		switch( m_DispMode ) {
		// Only detail mode has per-tank group logic; the other modes keep the visibility
		// SetDispMode just set.
		case EDispMode.eDetail:
		{
			// 改造 or 修理.
			if( m_PanzerData.IsFailure || m_PanzerData.IsRepair ) {
				m_ObjRemodel.SafeActive( false );
				m_ObjRepair.SafeActive( true );
				if( m_ButtonQuickRepair != null ) {
					// 修理中の場合は特別処理.
					if( m_PanzerData.IsRepair ) {
						// While a repair is running, quick repair stays available until
						// IsCompleteRepair turns true. A failed tank that is not yet in repair
						// always gets it enabled.
						m_ButtonQuickRepair.isEnabled = !m_PanzerData.IsCompleteRepair;
					}
					else {
						m_ButtonQuickRepair.isEnabled = true;
					}
				}
			}
			else {
				m_ObjRemodel.SafeActive( true );
				m_ObjRepair.SafeActive( false );
			}
		}
		break;
		}

		// 保護.
		if( m_Protect != null ) {
			// Value is set before SetData hands over OnToggleChangeLock, which only writes the
			// flag back into m_PanzerData.
			m_Protect.Value = m_PanzerData.IsProtect;
			m_Protect.SetData( m_PanzerData.category, m_PanzerData.tank_id, OnToggleChangeLock );
		}

		// The countdown starts from RepairTime only for tanks whose Status is eRepair.
		if( m_PanzerData.Status == PanzerStatus.eRepair && m_Timer != null ) {
			m_Timer.SetCount( m_PanzerData.RepairTime );
		}
	}

	/// <summary>
	/// データを設定する.
	/// </summary>
	/// <param name="weapon">Weapon.</param>
	/// <param name="armor">Armor.</param>
	/// <param name="drive">Drive.</param>
	public void SetPartsData( PanzerPartsData weapon, PanzerPartsData armor, PanzerPartsData drive ) {
		// Fills the parts labels and the three list items from the given parts. It reads
		// m_PanzerData for the shortage icon, so the current tank must already be stored.
		m_LabelTitleParts.SafeText( DrariLia.TextData.GetText("Common", 21120) );

		m_GroupWeaponParts.SetData( DrariLia.TextData.GetText("Common", 21116), weapon );
		m_GroupArmorParts.SetData( DrariLia.TextData.GetText("Common", 21117), armor );
		m_GroupDriveParts.SetData( DrariLia.TextData.GetText("Common", 21118), drive );
		
		// Each list item gets OpenAttackRange as its callback, so a part's range opens in the same
		// viewer as the tank's.
		m_PartsWeapon.SetData( weapon, PanzerPartsCatalogListItem.EDispMode.eDetail, OpenAttackRange );
		m_PartsArmor.SetData( armor, PanzerPartsCatalogListItem.EDispMode.eDetail, OpenAttackRange );
		m_PartsDrive.SetData( drive, PanzerPartsCatalogListItem.EDispMode.eDetail, OpenAttackRange );

		// パーツ不足表示.
		m_PartsStatusIcon.SafeActive( !m_PanzerData.IsOrganization );
	}
	#endregion

	//---------------------------------------------------------

	/// <summary>
	/// 表示状態を切り替える.
	/// </summary>
	/// <param name="data">Data.</param>
	private void OnClickButtonChangeInfo( CycleButton.CycleData data ) {
		// The cycle entry's type is the EDispInfo value set in Awake.
		m_DispInfo = (EDispInfo)data.type;

		m_ObjStatus.SafeActive( m_DispInfo == EDispInfo.eInfo1 );

		if( m_TexPanzer != null ) {
			Color color = m_TexPanzer.color;

			// Example: if the prefab alpha were 0.6, eInfo1 puts 0.6 back and eInfo2 sets 1.0. The
			// RGB channels are kept from the current colour either way.
			if( m_DispInfo == EDispInfo.eInfo1 ) {
				color.a = m_DefaultColor.a;
			}
			else {
				color.a = 1.0f;
			}

			m_TexPanzer.color = color;
		}
	}

	/// <summary>
	/// 攻撃範囲ボタンクリック.
	/// </summary>
	public void OnClickButtonAttackRange() {
		// Uses the tank's own range and model; parts pass theirs through the list item callback.
		if( m_PanzerData != null ) {
			OpenAttackRange( m_PanzerData.AttackRange, m_PanzerData.ModelResource );
		}
	}

	private void OpenAttackRange( string attack_range, string model_resource ) {
		// Gacha mode shows the range view as a full-screen object; every other mode asks
		// FormationScene to open it as a popup.
		if( m_DispMode == EDispMode.eGacha ) {
			// ポップアップではない.
			GameObject obj = null;
			if( m_CtrlAtkRange == null ) {
				// The link prefab is instantiated only on first use. Later calls reuse the same
				// controller object.
				AppScene scene = SceneBase.Instance as AppScene;
				LinkPrefab link = scene.GetLinkPrefab( "CmnPanzerAttackRange" );
				obj = link.Create();
				m_CtrlAtkRange = obj.GetComponent<CmnPanzerAttackRangeController>();
			} else {
				obj = m_CtrlAtkRange.gameObject;
			}
			m_CtrlAtkRange.SetData( attack_range, model_resource );

			// Each call assigns a freshly created black background at half alpha before opening.
			m_CtrlAtkRange.BackGround = AppUtil.CreateBackGround( new Color( 0.0f, 0.0f, 0.0f, 0.5f ), null );
			m_CtrlAtkRange.Open();
		} else {
			// ポップアップでの使用になる.
			FormationScene scene = SceneBase.Instance as FormationScene;
			// The cast assumes the current scene is a FormationScene outside gacha mode.
			m_CtrlAtkRange = scene.OpenAttackRange(attack_range, model_resource );
		}
	}
	
	/// <summary>
	/// 改造ボタンクリック
	/// </summary>
	public void OnClickButtonRemodel() {
		// Switching to remodel goes through SetData so captions, timer, groups and values are all
		// rebuilt.
		SetData( m_PanzerData, EDispMode.eRemodel );
	}

	/// <summary>
	/// 戻るボタンのデリゲート.
	/// </summary>
	public void OnClickButtonBackModeRemodel() {
		SetData( m_PanzerData, EDispMode.eDetail );
	}

	/// <summary>
	/// 修理ボタンクリック.
	/// </summary>
	public void OnClickButtonRepair() {
		OpenDialogRepir();
	}

	/// <summary>
	/// クイック修理ボタンクリック.
	/// </summary>
	public void OnClickButtonQuickRepair() {
		OpenDialogQuickRepair();
	}

	/// <summary>
	/// 推奨パーツ装備ボタンクリック.
	/// </summary>
	public void OnClickButtonChangePartsRecommend() {
		// Asks the scene for the recommended part in each of the three categories for this tank.
		// If any is null, or all three match what is already equipped, only the caution dialog
		// opens.
		FormationScene scene = SceneBase.Instance as FormationScene;
		if( scene != null ) {
			PanzerPartsData weapon = scene.RecommendParts( m_PanzerData.model_id, m_PanzerData.tank_id, ItemCategory.ePartsWeapon );
			PanzerPartsData armor = scene.RecommendParts( m_PanzerData.model_id, m_PanzerData.tank_id, ItemCategory.ePartsArmor );
			PanzerPartsData drive = scene.RecommendParts( m_PanzerData.model_id, m_PanzerData.tank_id, ItemCategory.ePartsDrive );

			if( weapon != null && armor != null && drive != null ) {
				// 既に推奨パーツを装備している.
				if( m_PanzerData.parts_id_weapon == weapon.parts_id &&
					m_PanzerData.parts_id_armor == armor.parts_id &&
					m_PanzerData.parts_id_drive == drive.parts_id ) {
					OpenDialogCaution();
				}
				else {
					// 変更があるパーツのみ装備.
					List<int> partsIDList = new List<int>();
					// Only differing slots are sent. Example: if just the weapon id differs, the
					// request array holds that single weapon part id.
					if( m_PanzerData.parts_id_weapon != weapon.parts_id ) {
						partsIDList.Add( weapon.parts_id );
					}
					if( m_PanzerData.parts_id_armor != armor.parts_id ) {
						partsIDList.Add( armor.parts_id );
					}
					if( m_PanzerData.parts_id_drive != drive.parts_id ) {
						partsIDList.Add( drive.parts_id );
					}
					RequestEquipParts( m_PanzerData.tank_id, partsIDList.ToArray() );
				}
			}
			else {
				OpenDialogCaution();
			}
		}
	}

	/// <summary>
	/// パーツ付け替えボタンクリック.
	/// </summary>
	private void OnClickButtonChangeParts( ItemCategory category, PanzerPartsData data ) {
		// The current tank, the mode as an int, the category and the part now in that slot are
		// stored before menu 15 opens, so that menu starts from this tank's context.
		m_CtrlParam.m_PanzerData = m_PanzerData;
		m_CtrlParam.m_DetailPanzerDispMode = (int)m_DispMode;
		m_CtrlParam.m_ItemCategory = category;
		m_CtrlParam.m_PartsData = data;

		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.OpenMenuAnimWait( 15, m_CtrlParam, true, true );
	}

	/// <summary>
	/// パーツ付け替えボタンクリック(武装).
	/// </summary>
	public void OnClickButtonChangePartsWeapon() {
		OnClickButtonChangeParts( ItemCategory.ePartsWeapon, m_PanzerData.parts_weapon );
	}

	/// <summary>
	/// パーツ付け替えボタンクリック(装甲).
	/// </summary>
	public void OnClickButtonChangePartsArmor() {
		OnClickButtonChangeParts( ItemCategory.ePartsArmor, m_PanzerData.parts_armor );
	}

	/// <summary>
	/// パーツ付け替えボタンクリック(駆動).
	/// </summary>
	public void OnClickButtonChangePartsDrive() {
		OnClickButtonChangeParts( ItemCategory.ePartsDrive, m_PanzerData.parts_drive );
	}

	/// <summary>
	/// パーツを全て外すボタンをクリック.
	/// </summary>
	public void OnClickButtonDismantle() {
		OpenDialogDismantle();
	}

	#region Toggle
	/// <summary>
	/// ロック状態を変更.
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	public void OnToggleChangeLock( bool value ) {
		// Only the local flag changes; no request is sent from this handler.
		if( m_PanzerData != null ) {
			m_PanzerData.IsProtect = value;
		}
	}
	#endregion 
	
	private void CountEvent() {
		// Runs on each timer tick but only rewrites the second message while the now-repairing
		// dialog is open.
		if( m_DialogNowRepair != null && m_DialogNowRepair.IsOpen ) {
			m_DialogNowRepair.Message2 = CMNUtil.StrFormat( DrariLia.TextData.GetText( "Panzer", 84014 ), m_Timer.GetCountString() );
		}
	}
	
	private void CountEnd() {
		// When the countdown ends the repair is treated as finished, so quick repair is disabled.
		if( m_ButtonQuickRepair != null ) {
			m_ButtonQuickRepair.isEnabled = false;
		}
	}
	
	#region Dialog
	/// <summary>
	/// ダイアログをセット.
	/// </summary>
	private void OpenDialogCaution() {
		// Dialogs are created lazily under the UI camera's "Panel" child, or with a null parent
		// when there is no UI camera.
		if( m_DialogCaution == null ) {
			Camera camera = SceneBase.Instance.UICamera();
			m_DialogCaution = AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogCaution", camera != null ? camera.transform.Find( "Panel" ) : null );
		}
		
		string title = TextData.GetText( "Panzer", 81100 );
		string message1 = TextData.GetText( "Panzer", 81104 );
		string message2 = TextData.GetText( "Panzer", 81105 );
		
		m_DialogCaution.SetData( title, message1, message2 );
		
		m_DialogCaution.SetButtonText( DrariLia.TextData.GetText("System", 10101) );
		// A null callback means the OK button only dismisses the dialog.
		m_DialogCaution.ButtonFunction = null;
		m_DialogCaution.Open();
	}

	/// <summary>
	/// ダイアログを開く.
	/// </summary>
	private void OpenDialogRepir() {
		if( m_PanzerData == null ) {
			return;
		}

		// 空いているパネルを探す.
		m_GarageData = null;

		// m_GarageData is reset just above, so a garage found on an earlier open is never reused.
		// It ends as the first non-null, unlocked, empty garage, or stays null if none qualifies
		// or there is no server data.
		if( m_ServerData != null ) {
			foreach( GarageData data in m_ServerData.m_GarageArray ) {
				if( data == null ) {
					continue;
				}
				if( data.IsLock || !data.IsEmpty ) {
					continue;
				}
				m_GarageData = data;
				break;
			}
		}
		
		string title = TextData.GetText( "Panzer", 84009 );
		string message1;
		string message2;

		// 修理中.
		if( m_PanzerData.IsRepair ) {
			// A tank already in repair shows the live remaining time from m_Timer, and choosing
			// yes opens menu 17 through OnClickDialogButtonRepair.
			message1 = DrariLia.TextData.GetText( "Panzer", 84010 );
			message2 = CMNUtil.StrFormat( DrariLia.TextData.GetText( "Panzer", 84014 ), m_Timer.GetCountString() );

			if( m_DialogNowRepair == null ) {
				Camera camera = SceneBase.Instance.UICamera();
				m_DialogNowRepair = AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogNowRepair", camera != null ? camera.transform.Find( "Panel" ) : null );
			}
			
			m_DialogNowRepair.SetData( title, message1, message2 );
			m_DialogNowRepair.ButtonFunction = OnClickDialogButtonRepair;
		
			m_DialogNowRepair.SetButtonText( DrariLia.TextData.GetText("System", 10101),
			                                DrariLia.TextData.GetText( "System", 10102 ) );
			m_DialogNowRepair.Open();
		}
		// 修理していない.
		else {
			// With a free garage, the estimated repair time from CalcRepairTime is formatted as
			// hours, minutes and seconds. Without one, the dialog shows other messages, and yes
			// leads to menu 17 instead of a repair request.
			if( m_GarageData != null ) {
				message1 = TextData.GetText( "Panzer", 84011 );
				message2 = CMNUtil.StrFormat( DrariLia.TextData.GetText( "Panzer", 84014 ), CMNUtil.StrTimeCountHMS( m_PanzerData.CalcRepairTime() ) );
			} else {
				message1 = TextData.GetText( "Panzer", 84012 );
				message2 = TextData.GetText( "Panzer", 84013 );
			}
			
			if( m_DialogRepair == null ) {
				Camera camera = SceneBase.Instance.UICamera();
				m_DialogRepair = AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogRepair", camera != null ? camera.transform.Find( "Panel" ) : null );
			}
			
			m_DialogRepair.SetData( title, message1, message2 );
			m_DialogRepair.ButtonFunction = OnClickDialogButtonRepair;
			
			m_DialogRepair.SetButtonText( DrariLia.TextData.GetText("System", 10101),
			                             DrariLia.TextData.GetText( "System", 10102 ) );
			m_DialogRepair.Open();
		}
	}

	/// <summary>
	/// ショップへアイテム購入を促す.
	/// </summary>
	/// <returns>The shop list.</returns>
	public WindowBase CreateShopList() {
		// The shop controller is created once from a link prefab and reopened in QUEST mode on
		// each call. The return value is null if the prefab has no ShopListController.
		if( m_ShopCtrlList == null ) {
			AppScene scene = SceneBase.Instance as AppScene;
			GameObject obj = scene.CreateLinkPrefab( "CmnShopPanzerSoul" );
			m_ShopCtrlList = obj.GetComponent<ShopListController>();
		}
		
		if( m_ShopCtrlList != null ) {
			m_ShopCtrlList.SetData( ShopListController.SHOP_MODE.QUEST, ShopListEnd );
			m_ShopCtrlList.Open();
		}
		
		return m_ShopCtrlList;
	}

	/// <summary>
	/// ショップリストを開いた終了
	/// </summary>
	public void ShopListEnd() {
	}

	/// <summary>
	/// 修理ダイアログのボタンコールバック.
	/// </summary>
	/// <param name="result">Result.</param>
	private void OnClickDialogButtonRepair( int result ) {
		// Dialog results are 1 for yes and 0 for no. IsRepair is checked first, so a tank already
		// in repair goes to menu 17 even when a free garage was found.
		if( result == 1 ) {
			// はい.
			m_CtrlParam.m_PanzerData = m_PanzerData;

			FormationScene scene = SceneBase.Instance as FormationScene;


			if( m_PanzerData.IsRepair ) {
				scene.OpenMenuAnimWait( 17, m_CtrlParam, true, true );
			} else if( m_GarageData != null ) {
				RequestRepairStart( m_GarageData.slot_no, m_PanzerData.tank_id );
			} else {
				scene.OpenMenuAnimWait( 17, m_CtrlParam, true, true );
			}
		}
		else if( result == 0 ) {
			// いいえ.
		}
	}

	/// <summary>
	/// クイック修理のダイアログを開く.
	/// </summary>
	private void OpenDialogQuickRepair() {
		if( m_PanzerData == null ) {
			return;
		}

		if( m_DialogRepair == null ) {
			Camera camera = SceneBase.Instance.UICamera();
			m_DialogRepair = AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogQuickRepair", camera != null ? camera.transform.Find( "Panel" ) : null );
		}
		
		string title, message1, message2, message3;
		UserParamData param = FrontMenu.GetUserParam();
		// real_money counts as 0 when no user parameters are available, which sends the dialog
		// down the error branch.
		int realMoney = param != null ? param.real_money : 0;

		title = DrariLia.TextData.GetText( "Panzer", 84015 );

		// Both branches show the same first two messages with the current balance. Only the third
		// message and the yes callback differ: a positive balance confirms the quick repair, and
		// otherwise yes opens the shop.
		if( realMoney > 0 ) {
			message1 = DrariLia.TextData.GetText( "Panzer", 84016 );
			message2 = CMNUtil.StrFormat( DrariLia.TextData.GetText( "Common", 20006 ), realMoney.ToString() );

			// メッセージ3は使用しない.
			message3 = string.Empty;

			m_DialogRepair.ButtonFunction = OnClickDialogButtonQuickRepair;
		}
		else {
			message1 = DrariLia.TextData.GetText( "Panzer", 84016 );
			message2 = CMNUtil.StrFormat( DrariLia.TextData.GetText( "Common", 20006 ), realMoney.ToString() );
			message3 = DrariLia.TextData.GetText( "Panzer", 84017 );

			m_DialogRepair.ButtonFunction = OnClickDialogButtonQuickRepairError;
		}

		m_DialogRepair.SetButtonText( DrariLia.TextData.GetText("System", 10101),
		                             DrariLia.TextData.GetText( "System", 10102 ) );
		m_DialogRepair.SetDataNotice( title, message1, message2, message3 );
		m_DialogRepair.Open();
	}

	/// <summary>
	/// クイック修理のコールバック.
	/// </summary>
	/// <param name="result">Result.</param>
	private void OnClickDialogButtonQuickRepair( int result ) {
		if( result == 1 ) {
			// A tank already in repair is finished by completing its garage slot with use_item
			// true. Any other tank gets a quick repair request by tank id.
			if( m_PanzerData.IsRepair ) {
				int slot_no = 0;

				// 修理キューから取得.
				foreach( GarageData data in m_ServerData.m_GarageArray ) {
					// Finds the garage whose tank_id matches. If none does, slot_no stays 0.
					if( data == null ) continue;
					if( data.tank_id == m_PanzerData.tank_id ) {
						slot_no = data.slot_no;
						break;
					}
				}
				RequestRepairComplete( slot_no, true );
			}
			else {
				RequestQuickRepair( m_PanzerData.tank_id );
			}
		}
		else if( result == 0 ) {
			// いいえ.
		}
	}

	/// <summary>
	/// クイック修理のコールバック.
	/// </summary>
	/// <param name="result">Result.</param>
	private void OnClickDialogButtonQuickRepairError( int result ) {
		// Yes from the shortage dialog opens the shop list; no only closes.
		if( result == 1 ) {
			CreateShopList();
		}
		else if( result == 0 ) {
			// とじる.
		}
	}

	/// <summary>
	/// クイック修理完了.
	/// </summary>
	private void OpenDialogQuickRepairResult() {
		// The result dialog's messages are rewritten here, but ButtonFunction and button text keep
		// whatever was last assigned to this shared dialog.
		if( m_DialogResult == null ) {
			Camera camera = SceneBase.Instance.UICamera();
			m_DialogResult = AppDialog.CreateDialog( AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "DialogResult", camera != null ? camera.transform.Find( "Panel" ) : null );
		}
		
		string message1 = DrariLia.TextData.GetText( "Panzer", 84020 );
		string message2 = DrariLia.TextData.GetText( "Panzer", 84021 );

		m_DialogResult.SetData( message1, message2 );
		m_DialogResult.Open();
	}

	/// <summary>
	/// 分解ダイアログを開く.
	/// </summary>
	private void OpenDialogDismantle() {
		if( m_DialogDismantle == null ) {
			Camera camera = SceneBase.Instance.UICamera();
			m_DialogDismantle = AppDialog.CreateDialog( AppDialog.EDialogSize.eM, AppDialog.EDialogType.eYesNo, "DialogDismantle", camera != null ? camera.transform.Find( "Panel" ) : null );
		}
		
		string title = DrariLia.TextData.GetText( "Panzer", 81101 );
		string message = DrariLia.TextData.GetText( "Panzer", 81102 );

		m_DialogDismantle.SetData( title, message );
		m_DialogDismantle.SetButtonText( DrariLia.TextData.GetText("System", 10109),
		                               DrariLia.TextData.GetText("System", 10108) );
		m_DialogDismantle.ButtonFunction = OnClickDialogButtonDismantle;
		m_DialogDismantle.Open();
	}

	/// <summary>
	/// 分解ダイアログのボタンコールバック.
	/// </summary>
	/// <param name="result">Result.</param>
	private void OnClickDialogButtonDismantle( int result ) {
		// Yes sends the remove-all request for the current tank; the outcome is handled in
		// ResponseRemovePartsAll.
		if( result == 1 ) {
			// はい.
			CMNDebug.Log( "YES" );
			RequestRemovePartsAll( m_PanzerData.tank_id );
		}
		else if( result == 0 ) {
			CMNDebug.Log( "NO" );
		}
	}

	/// <summary>
	/// 分解完了ダイアログを開く.
	/// </summary>
	private void OpenDialogDismantleResult() {
		if( m_DialogResult == null ) {
			Camera camera = SceneBase.Instance.UICamera();
			m_DialogResult = AppDialog.CreateDialog( AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "DialogResult", camera != null ? camera.transform.Find( "Panel" ) : null );
		}
		
		string message1 = DrariLia.TextData.GetText( "Panzer", 84018 );
		string message2 = DrariLia.TextData.GetText( "Panzer", 84019 );
		
		m_DialogResult.SetData( message1, message2 );
		m_DialogResult.ButtonFunction = OnClickDialogButtonDismantleResult;
		m_DialogResult.SetButtonText( DrariLia.TextData.GetText("System", 10104) );
		m_DialogResult.Open();
	}

	/// <summary>
	/// ダイアログを閉じるボタンのコールバック.
	/// </summary>
	/// <param name="result">Result.</param>
	private void OnClickDialogButtonDismantleResult( int result ) {
		// After the dismantle result, gacha mode returns to gacha menu 0 and closes this window,
		// and remodel mode rebuilds the remodel view. Detail and browse modes do nothing further.
		if( m_DispMode == EDispMode.eGacha ) {
			// ガチャシーンにもどる.
			GachaScene scene = SceneBase.Instance as GachaScene;
			scene.OpenMenuAnimWait( 0, null, false, true );

			Close();
		}
		else if( m_DispMode == EDispMode.eRemodel ) {
			// パーツ切り替えリストに戻る.
			SetData( m_PanzerData, EDispMode.eRemodel );
		}
	}
	#endregion

	#region Http

	/// <summary>
	/// パーツを装備.
	/// </summary>
	/// <param name="tank_id">Tank i.</param>
	/// <param name="partsIDArray">Parts ID array.</param>
	private void RequestEquipParts( int tank_id, int[] partsIDArray ) {
		// Input stays locked until ResponseEquipParts runs; the response unlocks it before
		// checking for success, so a failed request also releases input.
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.LockInput();
		
		RequestData_FormationEquipParts request = new RequestData_FormationEquipParts();
		request.tank_id = tank_id;
		request.partsIDArray = partsIDArray;
		HttpRequestManager.Request( HttpRequestDefine.FORMATION_EQUIP_PARTS, request, this.ResponseEquipParts );
	} 

	/// <summary>
	/// パーツを装備.
	/// </summary>
	/// <param name="response">Response.</param>
	private void ResponseEquipParts( HttpMsgPackRequest response ) {
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.UnLockInput();
		
		if( response.isSuccess == true )
		{
			ResponseData_FormationEquipParts responseData = response.GetResponseData<ResponseData_FormationEquipParts>();
			if( responseData != null && responseData.isSuccess == true ) {
				// 戦車情報取得.
				PanzerData panzerData = null;
				PanzerData beforePanzerData = null;

				// The tank is looked up by the id the server returned rather than m_PanzerData, so
				// the local entry in m_DictPanzer is the one updated.
				if( m_ServerData.m_DictPanzer.ContainsKey( responseData.tank_id ) ) {
					panzerData = m_ServerData.m_DictPanzer[responseData.tank_id];
				}
				
				if( panzerData != null ) {
					// For each returned part id: the tank that held the part is remembered, the
					// part is equipped here, and the part it displaced is moved onto that tank.
					// Example: part P moves from tank B to tank A, and A's old part Q ends up on
					// B.
					foreach( int partsID in responseData.partsIDArray ) {
						beforePanzerData = null;
						// パーツ情報.
						PanzerPartsData partsData = null;
						if( m_ServerData.m_DictParts.ContainsKey( partsID ) ) {
							partsData = m_ServerData.m_DictParts[partsID];
						}

						// パーツを装備
						if( partsData != null ) {
							// 乗り換え元の戦車があるかチェック.
							if( partsData.IsEquip && m_ServerData.m_DictPanzer.ContainsKey( partsData.equip_tank_id ) ) {
								// Only parts already equipped on a tank known to the dictionary
								// have a source tank; otherwise a displaced part is just
								// unequipped.
								beforePanzerData = m_ServerData.m_DictPanzer[partsData.equip_tank_id];
							}

							// パーツ装備.
							partsData.Equip( responseData.tank_id );

							// 以前装備していたパーツがあるなら外す
							PanzerPartsData beforePartsData = panzerData.EquipParts( partsData );
							// EquipParts returns the part previously in the same slot, or null
							// when the slot was empty.
							if( beforePartsData != null ) {
								beforePartsData.UnEquip();
								
								// 乗り換え元の戦車があるなら使う
								if( beforePanzerData != null ) {
									beforePartsData.Equip( beforePanzerData.tank_id );
									beforePanzerData.EquipParts( beforePartsData );
								}
							}
						}
					}

					// Redisplays the updated tank in the current mode, which also replaces
					// m_PanzerData.
					SetData( panzerData, m_DispMode );
				}

				// 初期武器状態.
				SetPartsData( panzerData.parts_weapon, panzerData.parts_armor, panzerData.parts_drive );
			}
		}
	}

	/// <summary>
	/// パーツを全て外す.
	/// </summary>
	private void RequestRemovePartsAll( int tank_id ) {
		// Uses AppScene rather than FormationScene because the dismantle path is also reached from
		// gacha mode.
		AppScene scene = SceneBase.Instance as AppScene;
		scene.LockInput();
		
		RequestData_FormationRemovePartsAll request = new RequestData_FormationRemovePartsAll();
		request.tank_id = tank_id;
		HttpRequestManager.Request( HttpRequestDefine.FORMATION_REMOVE_PARTS_ALL, request, this.ResponseRemovePartsAll );
	}

	/// <summary>
	/// パーツを全て外す.
	/// </summary>
	/// <param name="response">Response.</param>
	private void ResponseRemovePartsAll( HttpMsgPackRequest response ) {
		AppScene scene = SceneBase.Instance as AppScene;
		scene.UnLockInput();
		
		if( response.isSuccess == true )
		{
			ResponseData_FormationRemovePartsAll responseData = response.GetResponseData<ResponseData_FormationRemovePartsAll>();
			if( responseData != null && responseData.isSuccess == true ) {
				// Local part data is cleared only in remodel mode. In other modes the server
				// change is not mirrored here, though the result dialog still opens.
				if( m_DispMode == EDispMode.eRemodel ) {
					if( m_PanzerData.parts_weapon != null ) {
						m_PanzerData.parts_weapon.UnEquip();
						m_PanzerData.UnEquipParts( ItemCategory.ePartsWeapon );
					}
					if( m_PanzerData.parts_armor != null ) {
						m_PanzerData.parts_armor.UnEquip();
						m_PanzerData.UnEquipParts( ItemCategory.ePartsArmor );
					}
					if( m_PanzerData.parts_drive != null ) {
						m_PanzerData.parts_drive.UnEquip();
						m_PanzerData.UnEquipParts( ItemCategory.ePartsDrive );
					}
				}
				// The result dialog's close callback decides where to go next according to
				// m_DispMode.
				OpenDialogDismantleResult();
			}
		}
	}

	/// <summary>
	/// 修理開始.
	/// </summary>
	/// <param name="slot_no">Slot no.</param>
	/// <param name="tank_id">Tank i.</param>
	private void RequestRepairStart( int slot_no, int tank_id ) {
		// Sent from OnClickDialogButtonRepair with the free garage's slot number.
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.LockInput();
		
		RequestData_FormationRepairStart request = new RequestData_FormationRepairStart();
		request.slot_no = slot_no;
		request.tank_id = tank_id;
		HttpRequestManager.Request( HttpRequestDefine.FORMATION_REPAIR_START, request, this.ResponseRepairStart );
	}
	
	/// <summary>
	/// 修理開始.
	/// </summary>
	/// <param name="response">Response.</param>
	private void ResponseRepairStart( HttpMsgPackRequest response ) {
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.UnLockInput();
		
		if( response.isSuccess == true )
		{
			ResponseData_FormationRepairStart responseData = response.GetResponseData<ResponseData_FormationRepairStart>();
			if( responseData != null && responseData.isSuccess == true ) {
				PanzerData panzerData;

				// 戦車情報取得.
				{
					// The garage whose slot matches the response takes the tank and the completion
					// seconds, with its date cleared before Init recomputes its state.
					foreach( GarageData data in m_ServerData.m_GarageArray ) {
						if( data == null ) continue;
						if( data.slot_no == responseData.slot_no ) {
							data.tank_id = responseData.tank_id;
							data.complete_date = string.Empty;
							data.complete_sec = responseData.complete_sec;
							data.Init();
							break;
						}
					}

					// Falls back to the shown tank when the response's tank id is not in the
					// dictionary.
					panzerData = m_PanzerData;
					
					if( m_ServerData.m_DictPanzer.ContainsKey( responseData.tank_id ) ) {
						panzerData = m_ServerData.m_DictPanzer[responseData.tank_id];
					}
					
					if( panzerData != null ) {
						panzerData.Init();
						// The tank is marked as in the warehouse, with the server's completion
						// seconds as its repair time.
						panzerData.repair_time = responseData.complete_sec;
						panzerData.in_warehouse = true;
					}
				}

				m_CtrlParam.m_PanzerData = panzerData;

				// フッターバッジ表示設定.
				bool isDamage = false;

				// Stops at the first tank outside the warehouse with hp_current below hp_max.
				// Example: a tank at 200/300 not in the warehouse turns the badge on, while the
				// same tank in the warehouse does not count.
				foreach( PanzerData data in m_ServerData.m_DictPanzer.Values ) {
					isDamage = ( data.in_warehouse == false && data.hp_current < data.hp_max );
					if( isDamage == true ) { break; }
				}
				
				FooterBadgeController footer = FrontMenu.GetFooterBadgeController();
				footer.SetFormationDamage( isDamage );

				// After starting a repair the window moves on to menu 17 instead of redisplaying
				// itself.
				scene.OpenMenuAnimWait( 17, m_CtrlParam, true, true );
			}
		}
	}

	/// <summary>
	/// クイック修理.
	/// </summary>
	/// <param name="tank_id">Tank i.</param>
	private void RequestQuickRepair( int tank_id ) {
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.LockInput();
		
		RequestData_FormationRepairQuick request = new RequestData_FormationRepairQuick();
		request.tank_id = tank_id;
		HttpRequestManager.Request( HttpRequestDefine.FORMATION_REPAIR_QUICK, request, this.ResponseQucikRepair );
	}

	/// <summary>
	/// クイック修理.
	/// </summary>
	/// <param name="response">Response.</param>
	private void ResponseQucikRepair( HttpMsgPackRequest response ) {
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.UnLockInput();
		
		if( response.isSuccess == true )
		{
			ResponseData_FormationRepairQuick responseData = response.GetResponseData<ResponseData_FormationRepairQuick>();
			if( responseData != null && responseData.isSuccess == true ) {
				// 戦車情報取得.
				PanzerData panzerData = null;
				
				if( m_ServerData.m_DictPanzer.ContainsKey( responseData.tank_id ) ) {
					panzerData = m_ServerData.m_DictPanzer[responseData.tank_id];
				}
				
				// A quick repair restores full HP, takes the tank out of the warehouse and zeroes
				// its repair time.
				if( panzerData != null ) {
					panzerData.hp_current = panzerData.hp_max;
					panzerData.in_warehouse = false;
					panzerData.repair_time = 0; 
				}

				// 戦車のソウル減算.
				UserInfoController userInfoCtrl = FrontMenu.GetUserParamController();
				if( userInfoCtrl != null ) {
					// Quick repair always uses one soul from the user's count.
					userInfoCtrl.UsePanzerSoul( 1, true );
				}

				// 情報の再表示.
				SetData( panzerData, m_DispMode );

				// ダイアログを開く.
				OpenDialogQuickRepairResult();
			}
		}
	}

	/// <summary>
	/// 修理完了.
	/// </summary>
	/// <param name="slot_no">Slot no.</param>
	/// <param name="use_item">If set to <c>true</c> use item.</param>
	private void RequestRepairComplete( int slot_no, bool use_item ) {
		// use_item is sent with the slot, and the response echoes it to decide whether a soul is
		// used.
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.LockInput();
		
		RequestData_FormationRepairComplete request = new RequestData_FormationRepairComplete();
		request.slot_no = slot_no;
		request.use_item = use_item;
		HttpRequestManager.Request( HttpRequestDefine.FORMATION_REPAIR_COMPLETE, request, this.ResponseRepairComplete );
	}

	/// <summary>
	/// 修理完了.
	/// </summary>
	/// <param name="response">Response.</param>
	private void ResponseRepairComplete( HttpMsgPackRequest response ) {
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.UnLockInput();
		
		if( response.isSuccess == true )
		{
			ResponseData_FormationRepairComplete responseData = response.GetResponseData<ResponseData_FormationRepairComplete>();
			if( responseData != null && responseData.isSuccess == true ) {
				PanzerData panzerData = null;

				// Takes the tank from the matching garage slot and then clears the slot by setting
				// its tank_id to 0.
				foreach( GarageData data in m_ServerData.m_GarageArray ) {
					if( data == null ) continue;
					if( data.slot_no == responseData.slot_no ) {
						if( m_ServerData.m_DictPanzer.ContainsKey( data.tank_id ) ) {
							panzerData = m_ServerData.m_DictPanzer[data.tank_id];
						}
						
						data.tank_id = 0;
						break;
					}
				}
				
				// Same restoration as quick repair: full HP, out of the warehouse, repair time 0.
				if( panzerData != null ) {
					panzerData.hp_current = panzerData.hp_max;
					panzerData.in_warehouse = false;
					panzerData.repair_time = 0;
				}
				
				// 戦車のソウル減算.
				if( responseData.use_item == true ) {
					// A soul is used only when the server's response reports use_item true.
					UserInfoController userInfoCtrl = FrontMenu.GetUserParamController();
					if( userInfoCtrl != null ) {
						userInfoCtrl.UsePanzerSoul( 1, true );
					}
				}
				
				// 情報の再表示.
				SetData( panzerData, m_DispMode );
				
				// ダイアログを開く.
				OpenDialogQuickRepairResult();
			}
		}
	}
	#endregion
}
