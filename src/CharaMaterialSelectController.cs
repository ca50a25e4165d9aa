/*
 * Shows a list of owned characters that can be consumed as materials for one target character,
 * either for team-skill enhancement (several picks) or for awakening (one pick with the same
 * item_id). SetData picks the mode, flags characters that sit in a party, builds the list and, in
 * skill-up mode, fetches the skill growth table and sets up the footer select menu. List clicks
 * edit m_ListSelect, which CalcPrice, CalcExp, the dialogs and the requests all read. Skill-up
 * asks the server for a preview, shows a confirm dialog and then sends the enhancement request;
 * awake opens a Yes/No dialog at once. Every request locks scene input and its response unlocks
 * it, and successful responses update m_ServerData.m_DictChara, fill m_CtrlParam and switch to a
 * movie scene.
 */
using UnityEngine;
using System.Collections.Generic;
using LantaTec;
using DrariLia;

/// <summary>
/// 強化、進化素材選択コントローラー
/// </summary>
public class CharaMaterialSelectController : AppWindowBase , IWindowController {

	/// <summary>
	/// Holds the candidate item data; CreateList fills it, the sort callback reorders it, and the
	/// display-info callback rewrites its items in place.
	/// </summary>
	[SerializeField, DisplayName("ListItemAdapter")] ListItemAdapter		m_Adapter;
	[SerializeField, DisplayName("表示情報切り替えボタン")] CycleButton		m_ButtonDispInfo;
	/// <summary>
	/// Only used in skill-up mode, where SetData copies it into m_MaxSelectNum; awake mode forces
	/// the limit to 1.
	/// </summary>
	[SerializeField, DisplayName("強化時素材選択可能な最大数")] int			m_SkillUpMaxSelectNum = 5;
	[SerializeField, DisplayName("ソートボタンラベル")] UILabel				m_LabelSortButton;
	[SerializeField, DisplayName("元素材タイトル")] UILabel					m_LabelSorce;
	[SerializeField, DisplayName("Nothing(GameObject)")] GameObject			m_ObjNothing;
	/// <summary>
	/// Found in Awake among the children of m_ObjNothing and filled with text only when the
	/// candidate list comes out empty.
	/// </summary>
	UILabel					m_LabelNothing;

	FormationScene.FormationServerData		m_ServerData;
	FormationScene.FormationCtrlParam		m_CtrlParam;
	CharaData				m_CharaData;
	/// <summary>
	/// Copied into every list item's info when the list is built and changed by the display-info
	/// cycle button.
	/// </summary>
	CharaCatalogListItem.EDispInfo	m_DispInfo;
	/// <summary>
	/// Every mode-dependent method branches on this; values other than eSkillUp and eAwake make
	/// most of them do nothing.
	/// </summary>
	CharaCatalogListItem.EDispMode	m_DispMode = CharaCatalogListItem.EDispMode.eSkillUp;
	/// <summary>
	/// Selected material card_ids in pick order; position + 1 is the selection number shown on an
	/// item. It is cleared in Close, and in awake mode it holds exactly one id.
	/// </summary>
	List<int>				m_ListSelect = new List<int>();
	/// <summary>
	/// Created on the first sort click and reused for later ones.
	/// </summary>
	CmnSortController		m_CtrlSort;

	CharaWindowSkillUpConfirmDialog	m_DialogSkillUpConfirm;					// 確認ダイアログ
	AppDialog				m_DialogAwakeConfirm;					// 確認ダイアログ
	FooterController		m_Footer;
	/// <summary>
	/// Set by ReceiveLinkPrefab and shows the target character; it has to arrive before SetData,
	/// since SetData skips it when null.
	/// </summary>
	CharaCatalogListItem	m_ListItemSource;
	/// <summary>
	/// Price captured when the skill-up request is sent, then deducted from the user's money in
	/// ResponseSkillUp.
	/// </summary>
	int						m_UseMoney;
	/// <summary>
	/// Upper bound checked by OnItemShowFunc and OnClickButtonListItem; SetData sets it per mode.
	/// </summary>
	int						m_MaxSelectNum = 5;


	// Awake
	public override void Awake() {
		base.Awake();

		// 表示情報切り替え
		if( m_ButtonDispInfo != null ) {
			// Two display entries with types 0 and 1, labelled with the numbers 1 and 2 through
			// the format text; the type is later cast to EDispInfo in OnClickButtonChangeInfo.
			int numInfo = 2;
			CycleButton.CycleData[] array = new CycleButton.CycleData[numInfo];
			for( int i=0; i<numInfo; i++ ) {
				int index = i + 1;
				array[i].type = i;
				array[i].name = CMNUtil.StrFormat( DrariLia.TextData.GetText( "Common", 20001 ), new string[]{ index.ToString() });
			}
			m_ButtonDispInfo.SetData( array );
			// SetData later selects index 1 for skill-up and index 0 for awake.
			m_ButtonDispInfo.OnChanged += OnClickButtonChangeInfo;
		}

		// Nothing
		if( m_ObjNothing != null ) {
			// Takes the first UILabel found under the Nothing object.
			m_LabelNothing = m_ObjNothing.GetComponentInChildren<UILabel>();
		}
	}

	// LinkPrefabからの情報受信
	public void ReceiveLinkPrefab( LinkPrefab.SendParam param ) {
		// Grabs the list item component from the linked prefab so the target character can be
		// drawn with the same item class as the candidates.
		m_ListItemSource = param.gmo.GetComponent<CharaCatalogListItem>();
	}

	/// <summary>
	/// Open時コール
	/// </summary>
	public void Enable() {
		gameObject.SetActive( true );
	}

	/// <summary>
	/// Close時コール
	/// </summary>
	public void Disable() {
		gameObject.SetActive( false );
	}

	/// <summary>
	/// Restores the footer menu and empties the selection so that the next SetData starts with
	/// nothing picked.
	/// </summary>
	public override void Close( bool deleteEnable=false ) {
		if( m_Footer != null ) {
			m_Footer.ChangeMenu();
		}
		if( m_ListSelect != null ) {
			m_ListSelect.Clear();
		}

		base.Close( deleteEnable );
	}


	// データ設定
	public void SetData( FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam, CharaCatalogListItem.EDispMode mode ) {
		// Stored first because every later step of SetData branches on the mode.
		m_DispMode = mode;

		m_ServerData = serverData;
		m_CtrlParam = ctrlParam;
		// With a null ctrlParam the target character stays null.
		m_CharaData = (m_CtrlParam != null) ? m_CtrlParam.m_CharaData : null;

		// タイトル
		if( m_DispMode == CharaCatalogListItem.EDispMode.eSkillUp ) {
			m_MenuData.SetTitle( "Formation", 60006 );
			m_TelopData.text = DrariLia.TextData.GetText( "Telop", 300055 );
			m_LabelSorce.SafeText( DrariLia.TextData.GetText( "Chara", 71001 ) );
			m_MaxSelectNum = m_SkillUpMaxSelectNum;
			// Sends an asynchronous request; the skill growth table lands in
			// m_ServerData.m_SkillExpTable only when ResponseSkillGrowth runs, and the footer
			// preview in OnClickButtonListItem reads that table.
			RequestSkillGrowth();
			m_ButtonDispInfo.SetIndex(1);
		}
		else if( m_DispMode == CharaCatalogListItem.EDispMode.eAwake ) {
			m_MenuData.SetTitle( "Formation", 60021 );
			m_TelopData.text = DrariLia.TextData.GetText( "Telop", 300056 );
			m_LabelSorce.SafeText( DrariLia.TextData.GetText( "Chara", 72001 ) );
			// Awakening consumes exactly one material.
			m_MaxSelectNum = 1;
			m_ButtonDispInfo.SetIndex(0);
		}

		// UI
		SettingMenu();

		// 編成情報設定 : リストに入れる前に設定
		SetAffiliationPlatoon();

		// 元素材
		if( m_ListItemSource != null ) {
			// The source item is drawn in eSource mode, while the candidates use eDestination.
			m_ListItemSource.SetData( m_CharaData, CharaCatalogListItem.EDispMode.eSource, false, null );
		}

		// リストデータ
		CreateList();

		// フッター
		if( (m_DispMode == CharaCatalogListItem.EDispMode.eSkillUp) && FrontMenu.Instance != null ) {
			m_Footer = FrontMenu.Instance.Footer;
			if( m_Footer != null ) {
				m_Footer.InitSelectMenu(
					DrariLia.TextData.GetText( "Common", 20014 ),	// 素材選択数%d/%d
					m_MaxSelectNum,
					DrariLia.TextData.GetText( "Common", 20015 ),	// 素材を選んで下さい
					OnClickButtonSelectDecide,
					OnClickButtonSelectCancel
				);
				m_Footer.SetSelectMenuButtonText(
					DrariLia.TextData.GetText( "System", 10104 ),	// 決定
					DrariLia.TextData.GetText( "System", 10108 )	// キャンセル
				);
				// Switches the footer into the select menu just configured, which Close switches
				// back.
				m_Footer.ChangeMenu();
				// Initial preview: no added cost and no added exp, with the current level and exp
				// range of the target's team skill.
				int add = 0;
				int level = m_CharaData.TeamSkill.level;
				int max_level = m_CharaData.TeamSkill.max_level;
				int exp = m_CharaData.team_skill_exp;
				int exp_add = 0;
				int from = m_CharaData.team_skill_exp_from;
				int to = m_CharaData.team_skill_exp_to;
				bool to_over = false;
				// The final false is the not-enough-money flag, which cannot apply while the price
				// is still 0.
				m_Footer.SetSelectMenu( m_ListSelect.Count, add, level, max_level, to_over, exp, exp_add, from, to, false );
			}
		}

		// UI
		m_LabelSortButton.SafeText( GetSortTypeName( (int)RuntimeData.CharaMaterialSortTypeParam ) );
	}


	// パーティー情報に登録されているキャラを編成中としてマーク
	void SetAffiliationPlatoon() {

		// リストクリア
		foreach( var chara in m_ServerData.m_DictChara ) {
			// Clears every flag first, so a character removed from all parties since the last call
			// does not keep a stale mark.
			chara.Value.IsAffiliationPlatoon = false;
		}

		// 各パーティー編成状況
		foreach( var pair in m_ServerData.m_DictPlatoon ) {
			// Any non-empty slot in any team of any platoon marks that card as in a party.
			PlatoonData platoon = pair.Value;

			// パーティー内の部隊
			foreach( TeamData team in platoon.teamArray ) {

				// 部隊内のキャラ
				foreach( TeamCharaData charaTeam in team.charaArray ) {
					if( !charaTeam.IsEmpty ) {
						int card_id = charaTeam.data.card_id;
						// Card ids missing from the character dictionary are skipped instead of
						// being added.
						if( m_ServerData.m_DictChara.ContainsKey( card_id ) ) {
							m_ServerData.m_DictChara[ card_id ].IsAffiliationPlatoon = true;
						}
					}
				}
			}
		}
	}


	// リスト作成
	void CreateList() {

		// リストクリア
		if( m_Adapter != null ) {
			// Old items are dropped because the list is rebuilt from scratch on every call.
			m_Adapter.Clear();
		}

		// 素材選択時に編成中素材を出さない設定
		int sort_refine_type = RuntimeData.CharaMaterialSortTypeRefine;

		// 変異素材リスト
		List<CharaData> list = new List<CharaData>();
		foreach( var pair in m_ServerData.m_DictChara ) {
			CharaData chara = pair.Value;

			// 強化対象のキャラは素材にしない
			if( m_CharaData.card_id == chara.card_id ) {
				continue;
			}

			// リスト追加
			if( m_DispMode == CharaCatalogListItem.EDispMode.eSkillUp ) {		// 技能強化
				if( sort_refine_type == 1 ) {	// 編成中、保護素材を除く
					if( !chara.IsAffiliationPlatoon && !chara.IsProtect ) {
						list.Add( chara );
					}
				}
				else {
					list.Add( chara );
				}
			}
			else if( m_DispMode == CharaCatalogListItem.EDispMode.eAwake ) {	// 覚醒
				// Awake candidates must share the target's item_id, and no party or protection
				// filter applies here.
				if( m_CharaData.item_id == chara.item_id ) {	// アイテムIDが一致
					list.Add( chara );
				}
			}
		}

		// 候補
		int num = list.Count;
		if( num > 0 ) {
			// CharaCatalogListItem.Data is a value type here, since its fields are written
			// directly into a freshly allocated array.
			CharaCatalogListItem.Data[] dataList = new CharaCatalogListItem.Data[ num ];
			for( int i=0; i<num; i++ ) {
				// Candidates are drawn in eDestination mode.
				dataList[i].mode = CharaCatalogListItem.EDispMode.eDestination;
				dataList[i].data = list[i];
				dataList[i].onClickFunction = OnClickButtonListItem;
				dataList[i].selected = false;
				dataList[i].selectNumber = 0;
				dataList[i].info = m_DispInfo;

				// 技能強化時のみ表示、操作可能判定を行う
				if( m_DispMode == CharaCatalogListItem.EDispMode.eSkillUp ) {
					// Only skill-up items get the show callback that can disable them once the
					// selection is full.
					dataList[i].onItemShowFuction = OnItemShowFunc;
				}
				else {
					dataList[i].onItemShowFuction = null;
				}

				// Restores the selection marks after a rebuild; for example, with m_ListSelect =
				// [30, 12], the item with card_id 12 gets selected = true and selectNumber = 2.
				for( int j=0; j<m_ListSelect.Count; j++ ) {
					if( m_ListSelect[ j ] == list[i].card_id ) {
						dataList[i].selected = true;
						dataList[i].selectNumber = j + 1;
						break;
					}
				}
			}
			// Items are ordered by CompareMaterial; OnClickButtonSortDecide reuses the same
			// comparer.
			m_Adapter.Create<CharaCatalogListItem.Data>( dataList, CharaCatalogListItem.CompareMaterial );

			m_ObjNothing.SafeActive(false);
		}
		// Nothing
		else
		{
			// Shows the Nothing object with its message and leaves the adapter empty.
			m_ObjNothing.SafeActive(true);
			m_LabelNothing.SafeText( DrariLia.TextData.GetText( "Chara", 71002 ) );
			m_Adapter.Clear();
		}
	}

	// コスト計算
	int CalcPrice() {
		// 選択済みの素材リストを作る
		List<CharaData> list = new List<CharaData>();
		// Selected ids no longer in the dictionary, or mapping to null, are left out of the cost.
		foreach( int card_id in m_ListSelect ) {
			if( m_ServerData.m_DictChara.ContainsKey( card_id ) ) {
				CharaData data = m_ServerData.m_DictChara[ card_id ];
				if( data != null ) {
					list.Add( data );
				}
			}
		}

		// 金額を計算
		int price = 0;
		if( m_DispMode == CharaCatalogListItem.EDispMode.eSkillUp ) {
			// Flat cost per material; for example, a SkillPowerUpCost of 100 with 3 materials
			// gives 300.
			price = m_CharaData.SkillPowerUpCost * list.Count;
		}
		else if( m_DispMode == CharaCatalogListItem.EDispMode.eAwake ) {
			// The awake cost is worked out by AppUtil from the selected material data.
			price = AppUtil.CalcAwakeCost( list.ToArray() );
		}

		return price;
	}

	// 技能強化経験値計算
	int CalcExp( int character_id ) {
		// 選択済みの素材リストを作る
		List<CharaData> list = new List<CharaData>();
		foreach( int card_id in m_ListSelect ) {
			if( m_ServerData.m_DictChara.ContainsKey( card_id ) ) {
				CharaData data = m_ServerData.m_DictChara[ card_id ];
				if( data != null ) {
					list.Add( data );
				}
			}
		}
		// The target's character_id and the same-character ratio are passed so AppUtil can weigh
		// materials that match the target.
		return AppUtil.CalcSkillPowerUpExp( list.ToArray(), character_id, m_ServerData.SkillExpSameCharaRatio );
	}


	// 表示内容のセット関数
	CharaCatalogListItem.SettingData OnItemShowFunc( int index, CharaData chara ) {

		// 技能強化
		if( m_DispMode == CharaCatalogListItem.EDispMode.eSkillUp ) {
			// The first value is true only while fewer than m_MaxSelectNum materials are picked;
			// with a limit of 5, it turns false once 5 are chosen.
			return new CharaCatalogListItem.SettingData( (m_ListSelect.Count < m_MaxSelectNum), string.Empty );
		}

		return null;
	}

	// リストボタンコールバック
	int OnClickButtonListItem( int card_id, bool select ) {

		// 選択番号
		int number = 0;

		// 技能強化
		if( m_DispMode == CharaCatalogListItem.EDispMode.eSkillUp ) {

			// 選択
			if( select ) {
				// An added pick gets the new count as its selection number; for example, the third
				// pick returns 3.
				if( m_ListSelect.Count < m_MaxSelectNum ) {
					m_ListSelect.Add( card_id );
					number = m_ListSelect.Count;
				}
				else {
					// Once the limit is reached, nothing is added and number stays 0.
					CMNDebug.Log( "Over Select: " + m_ListSelect.Count );
				}
			}
			// キャンセル
			else {
				if( m_ListSelect.Contains( card_id ) ) {
					m_ListSelect.Remove( card_id );
				}
				// A deselect always returns -1, even if the id was not in the list.
				number = -1;
			}

			// プレビュー
			UserParamData userData = FrontMenu.GetUserParam();
			// The whole preview is recomputed from the current selection on every click.
			int price = CalcPrice();
			int level_now = m_CharaData.TeamSkill.level;					// レベル
			int level_max = m_CharaData.TeamSkill.max_level;				// 最大レベル
			int exp = m_CharaData.team_skill_exp;							// 技能経験値
			int exp_add = CalcExp( m_CharaData.character_id );				// 追加経験値
			int from = m_CharaData.team_skill_exp_from;						// 経験値from
			int to = m_CharaData.team_skill_exp_to;							// 経験値to
			// Compares the total exp with the exp_to of the table row at index level_now. If it is
			// exceeded, the first row whose exp_to covers the total, or whose exp_to is 0,
			// supplies the previewed level and exp range. For example, exp 80 + add 50 = 130
			// against a row exp_to of 100 sets to_over, and the first later row with exp_to ≥ 130
			// is used.
			bool to_over = (m_ServerData.m_SkillExpTable[level_now].exp_to < exp + exp_add);
			if( to_over ) {
				foreach( var table in m_ServerData.m_SkillExpTable ) {
					if( table.exp_to >= exp + exp_add || table.exp_to == 0 ) {
						level_now = table.level;
						from = table.exp_from;
						to = table.exp_to;
						break;
					}
				}
			}

			// The last argument is true when the user's game money is below the computed price.
			m_Footer.SetSelectMenu( m_ListSelect.Count, price, level_now, level_max, to_over, exp, exp_add, from, to, (userData.game_money < price) );
		}
		// 限界突破
		else if( m_DispMode == CharaCatalogListItem.EDispMode.eAwake ) {
			// Awake keeps a single material, so each click replaces the selection and asks for
			// confirmation right away.
			m_ListSelect.Clear();
			m_ListSelect.Add( card_id );
			OpenDialogAwakeConfirm();
		}

		// リスト更新
		m_Adapter.Refresh();

		// A positive value is the selection number, -1 means deselected, and 0 means nothing was
		// added or the window is in awake mode.
		return number;
	}


	// ソートボタンコールバック
	public void OnClickButtonSort() {

		// ソートウィンドウ作成
		GameObject objSort = null;
		// The sort window is made from the CmnSort link prefab the first time and reused
		// afterwards. Its parent hosts the half-transparent background, and SetData preselects the
		// saved refine and sort types.
		if( m_CtrlSort == null ) {
			FormationScene formation = FormationScene.Instance as FormationScene;
			objSort = formation.CreateLinkPrefab( "CmnSort" );
			m_CtrlSort = objSort.GetComponent<CmnSortController>();
		}
		else {
			objSort = m_CtrlSort.gameObject;
		}
		GameObject parent = objSort.transform.parent.gameObject;

		// データ設定
		m_CtrlSort.SetData(
			GetSortParamCheckBox( (int)RuntimeData.CharaMaterialSortTypeRefine ),
			GetSortParamButton( (int)RuntimeData.CharaMaterialSortTypeParam ),
			OnClickButtonSortDecide
		);

		// 背景生成
		m_CtrlSort.BackGround = AppUtil.CreateBackGround( new Color(0.0f, 0.0f, 0.0f, 0.5f), parent );

		// ウィンドウ開く
		m_CtrlSort.Open();
	}

	// ソートボタンコールバック
	void OnClickButtonSortDecide( int refine_type, int sort_type ) {
		// The old values are kept so the method can tell which setting actually changed.
		int refine_type_tmp = RuntimeData.CharaMaterialSortTypeRefine;
		int sort_type_tmp = RuntimeData.CharaMaterialSortTypeParam;

		// Saved in RuntimeData, where CreateList reads the refine type and SetData reads the sort
		// type for the label.
		RuntimeData.CharaMaterialSortTypeRefine = refine_type;
		RuntimeData.CharaMaterialSortTypeParam = sort_type;

		// 再生成
		if( refine_type_tmp != refine_type ) {
			// A changed filter needs a full rebuild, which also applies the new order through
			// CompareMaterial.
			CreateList();
		}
		// リストソート
		else if( (sort_type_tmp != sort_type) && m_Adapter != null ) {
			// When only the order changed, the existing items are re-sorted in place.
			m_Adapter.Sort<CharaCatalogListItem.Data>( CharaCatalogListItem.CompareMaterial );
		}

		// UI
		m_LabelSortButton.SafeText( GetSortTypeName( (int)RuntimeData.CharaMaterialSortTypeParam ) );
	}


	// 表示情報切り替えボタンコールバック
	void OnClickButtonChangeInfo( CycleButton.CycleData data ) {
		// The cycle button's type 0 or 1 becomes the display-info enum.
		m_DispInfo = (CharaCatalogListItem.EDispInfo)data.type;

		// 元素材表示情報切り替え
		if( m_ListItemSource != null ) {
			m_ListItemSource.ChangeDispInfo( (int)m_DispInfo );
		}

		// リストの情報切り替え
		int count = m_Adapter.ItemCount;
		for( int i=0; i<count; i++ ) {
			// Items are value copies, so each one is read, changed and written back through the
			// indexer; skipping the write-back would leave the list unchanged.
			CharaCatalogListItem.Data item = (CharaCatalogListItem.Data)m_Adapter[i];
			item.info = m_DispInfo;
			m_Adapter[i] = item;
		}
	}


	// 素材選択決定ボタンコールバック
	void OnClickButtonSelectDecide() {

		// 技能強化: 確認ダイアログ
		if( m_DispMode == CharaCatalogListItem.EDispMode.eSkillUp ) {
			// The total exp after enhancement is sent for a server preview, and the confirm dialog
			// only opens in that response.
			int skill_id = m_CharaData.TeamSkill.skill_id;
			int skill_exp = m_CharaData.team_skill_exp + CalcExp( m_CharaData.character_id );
			RequestSkillUpPreview( skill_id, skill_exp );
		}
		// 限界突破 : 確認ダイアログ
		else if( m_DispMode == CharaCatalogListItem.EDispMode.eAwake ) {
			// Awake reopens the same confirm dialog shown on the list click.
			OpenDialogAwakeConfirm();
		}
	}

	// 素材選択キャンセルボタンコールバック
	void OnClickButtonSelectCancel() {

		// Cancel goes back through the scene history.
		DrariLia.SceneBase.Instance.ChangeBackHistory( true );
	}


	// 技能強化確認ダイアログを開く
	void OpenDialogSkillUpConfirm( LevelData level_data, string new_description )
	{
		GameObject objDialog = null;
		// The dialog is made from a link prefab once, and its parent hosts the dimmed background.
		if( m_DialogSkillUpConfirm == null ) {
			FormationScene formation = FormationScene.Instance as FormationScene;
			objDialog = formation.CreateLinkPrefab( "CharaWindowSkillUpConfirm" );
			m_DialogSkillUpConfirm = objDialog.GetComponent<CharaWindowSkillUpConfirmDialog>();
		}
		else {
			objDialog = m_DialogSkillUpConfirm.gameObject;
		}
		GameObject parent = objDialog.transform.parent.gameObject;

		// 素材リスト
		List<CharaData> addArray = new List<CharaData>();
		// Material ids no longer in the dictionary are left out of the dialog's list.
		foreach( int card_id in m_ListSelect ) {
			if( m_ServerData.m_DictChara.ContainsKey( card_id ) ) {
				addArray.Add( m_ServerData.m_DictChara[ card_id ] );
			}
		}

		// データ設定
		m_DialogSkillUpConfirm.SetData( m_CharaData, addArray.ToArray(), level_data, CalcPrice(), CalcExp( m_CharaData.character_id ), new_description );

		// ボタンコールバック
		m_DialogSkillUpConfirm.ButtonFunction = OnClickDialogButtonSkillUpConfirm;

		// 背景生成
		m_DialogSkillUpConfirm.BackGround = AppUtil.CreateBackGround( new Color(0.0f, 0.0f, 0.0f, 0.5f), parent );

		// ダイアログ開く
		m_DialogSkillUpConfirm.Open();
	}

	// 技能強化確認ダイアログボタンコールバック
	void OnClickDialogButtonSkillUpConfirm( int result ) {
		// Yes
		if( result == (int)AppDialog.EButtonResult.eYes ) {
			// 強化リクエスト
			int srcCardID = m_CharaData.card_id;
			// Sends the materials in pick order with a freshly computed price; a No answer does
			// nothing.
			int[] array = m_ListSelect.ToArray();
			RequestSkillUp( srcCardID, array, CalcPrice() );
		}
		// No
		else if( result == (int)AppDialog.EButtonResult.eNo ) {
		}
	}

	// 確認ダイアログを開く（限界突破）
	void OpenDialogAwakeConfirm() {
		// Without a target there is nothing to confirm, so no dialog is opened.
		if( m_CharaData == null ) {
			return;
		}

		// ダイアログ作成
		if( m_DialogAwakeConfirm == null ) {
			var sceneBase = DrariLia.SceneBase.Instance;
			var uiCam = sceneBase.UICamera();
			// Created once as a medium Yes/No dialog under the UI camera's Panel child, or with a
			// null parent when no UI camera exists.
			m_DialogAwakeConfirm = AppDialog.CreateDialog( AppDialog.EDialogSize.eM, AppDialog.EDialogType.eYesNo, "AwakeConfirmDialog", uiCam != null ? uiCam.transform.Find("Panel") : null );
		}

		// ダイアログデータ設定
		if( m_DialogAwakeConfirm != null ) {
			string title = DrariLia.TextData.GetText( "Chara", 72002 );		// 「限界突破開始」
			string content = CMNUtil.StrFormat( DrariLia.TextData.GetText( "Chara", 72003 ), new string[] { m_CharaData.name } );		// 「%sは限界突破できるようになっていません\n限界突破しますか？」

			// Title, message and button texts are reset every time, and the message includes the
			// target's name.
			m_DialogAwakeConfirm.SetData( title, content, (Transform)null );
			m_DialogAwakeConfirm.ButtonFunction = OnClickDialogButtonAwakeConfirm;
			m_DialogAwakeConfirm.SetButtonText(
				DrariLia.TextData.GetText( "System", 10104 ),	// 決定
				DrariLia.TextData.GetText( "System", 10103 )	// キャンセル
			);
			m_DialogAwakeConfirm.Open();
		}
	}

	// 確認ダイアログボタンコールバック
	void OnClickDialogButtonAwakeConfirm( int result ) {
		// Yes
		if( result == (int)AppDialog.EButtonResult.eYes ) {
			// 限界突破リクエスト
			RequestAwake( m_CharaData.card_id, m_ListSelect[0] );
		}
		// No
		else if( result == (int)AppDialog.EButtonResult.eNo ) {
		}
	}

	// ソート情報を返す
	LantaTec.SortParam[] GetSortParamCheckBox( int type ) {

		// In awake mode no check box entries are built, so null is returned.
		int num = 0;
		LantaTec.SortParam[] dataArray = null;

		if( m_DispMode == CharaCatalogListItem.EDispMode.eSkillUp ) {	// 技能強化
			num = 2;
			dataArray = new LantaTec.SortParam[ num ];
			dataArray[ 0 ] = new LantaTec.SortParam( (int)LantaTec.ESortTypeRefine.eNone, DrariLia.TextData.GetText( "Common", 23000 ) );			// 素材選択制限なし
			dataArray[ 1 ] = new LantaTec.SortParam( (int)LantaTec.ESortTypeRefine.eFormationEtcLock, DrariLia.TextData.GetText( "Common", 23007 ) );	// 保護キャラ・編成中キャラ以外

		}
		else if( m_DispMode == CharaCatalogListItem.EDispMode.eAwake ) {	// 進化
		}

		// 選択項目
		for( int i=0; i<num; i++ ) {
			// Marks the first entry whose type equals the saved refine type.
			if( dataArray[ i ].type == type ) {
				dataArray[ i ].select = true;
				break;
			}
		}

		return dataArray;
	}

	// ソートリストを返す
	LantaTec.SortParam[] GetSortParamButton( int type ) {

		// Fixed list of 11 sort choices offered in the sort window.
		int num = 11;
		LantaTec.SortParam[] dataArray = new LantaTec.SortParam[ num ];
		dataArray[ 0 ] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eDateUp, DrariLia.TextData.GetText( "Common", 23122 ) );						// 入手順（0→9）
		dataArray[ 1 ] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eDateDown, DrariLia.TextData.GetText( "Common", 23123 ) );					// 入手順（9→0）
		dataArray[ 2 ] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eRankDown, DrariLia.TextData.GetText( "Common", 23126 ) );					// レア度
		dataArray[ 3 ] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eLevelDown, DrariLia.TextData.GetText( "Common", 23127 ) );					// レベル（高い順）
		dataArray[ 4 ] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eAttackUp, DrariLia.TextData.GetText( "Common", 23351 ) );					// 攻撃力順
		dataArray[ 5 ] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eEvadeUp, DrariLia.TextData.GetText( "Common", 23352 ) );					// 回避力順
		dataArray[ 6 ] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eHitUp, DrariLia.TextData.GetText( "Common", 23353 ) );						// 命中力順
		dataArray[ 7 ] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eLoadSpeedUp, DrariLia.TextData.GetText( "Common", 23355 ) );					// 装填速度順
		dataArray[ 8 ] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eDefenseUp, DrariLia.TextData.GetText( "Common", 23354 ) );					// 防御力順
		dataArray[ 9 ] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eCharaTypeDown, DrariLia.TextData.GetText( "Common", 23135 ) );				// キャラクタータイプ順
		dataArray[ 10 ] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eUniqueIDUp, DrariLia.TextData.GetText( "Common", 23140 ) );					// ユニークID順

		// 選択項目
		for( int i=0; i<num; i++ ) {
			// Marks the entry matching the saved sort type; if none matches, nothing is
			// preselected.
			if( dataArray[ i ].type == type ) {
				dataArray[ i ].select = true;
				break;
			}
		}

		return dataArray;
	}

	// ソートに使用するテキストを返す
	string GetSortTypeName( int type ) {

		// Types without a case, such as eCharaTypeDown, keep the empty string.
		string name = string.Empty;
		switch( (LantaTec.ESortTypeParam)type ) {
			case LantaTec.ESortTypeParam.eDateUp:			name = DrariLia.TextData.GetText( "Common", 23322 ); break;		// 入手順（0→9）
			case LantaTec.ESortTypeParam.eDateDown:		name = DrariLia.TextData.GetText( "Common", 23323 ); break;		// 入手順（9→0）
			case LantaTec.ESortTypeParam.eLevelDown:		name = DrariLia.TextData.GetText( "Common", 23326 ); break;		// レベル（高い順）
			case LantaTec.ESortTypeParam.eLevelUp:		name = DrariLia.TextData.GetText( "Common", 23327 ); break;		// レベル（低い順）
			case LantaTec.ESortTypeParam.eAttackUp:		name = DrariLia.TextData.GetText( "Common", 23144 ); break;		// 攻撃力順
			case LantaTec.ESortTypeParam.eEvadeUp:		name = DrariLia.TextData.GetText( "Common", 23145 ); break;		// 回避力順
			case LantaTec.ESortTypeParam.eHitUp:			name = DrariLia.TextData.GetText( "Common", 23146 ); break;		// 命中力順
			case LantaTec.ESortTypeParam.eDefenseUp:		name = DrariLia.TextData.GetText( "Common", 23147 ); break;		// 防御力順
			case LantaTec.ESortTypeParam.eLoadSpeedUp:	name = DrariLia.TextData.GetText( "Common", 23148 ); break;		// 装填速度順
			case LantaTec.ESortTypeParam.eUniqueIDUp:		name = DrariLia.TextData.GetText( "Common", 23342 ); break;		// ユニークID順
			case LantaTec.ESortTypeParam.eRankDown:		name = DrariLia.TextData.GetText( "Common", 23347 ); break;		// レア度
		}

		return name;
	}

	/// <summary>
	/// 技能強化情報を取得する
	/// </summary>
	void RequestSkillUpPreview(int skill_id, int skill_exp) {
		FormationScene formation = FormationScene.Instance as FormationScene;
		// Input stays locked until ResponseSkillUpPreview runs.
		formation.LockInput ();

		// リクエストデータ生成
		RequestData_FormationSkillUpPreview req_data = new RequestData_FormationSkillUpPreview();
		req_data.skill_id = skill_id;
		req_data.skill_exp = skill_exp;

		// The reply is handled in ResponseSkillUpPreview.
		HttpRequestManager.Request(HttpRequestDefine.FORMATION_SKILLUP_PREVIEW, req_data, ResponseSkillUpPreview);
	}

	/// <summary>
	/// 技能強化情報リクエストのレスポンス受け取り
	/// </summary>
	void ResponseSkillUpPreview(HttpMsgPackRequest response) {
		FormationScene formation = FormationScene.Instance as FormationScene;
		// Unlocks before checking the result, so failed replies also release input.
		formation.UnLockInput ();

		if (response.isSuccess) {
			ResponseData_FormationSkillUpPreview res_data = response.GetResponseData<ResponseData_FormationSkillUpPreview>();
			if ((res_data != null) && (res_data.isSuccess)) {
				// A missing level result is only logged; the confirm dialog still opens with it.
				if (res_data.result == null) {
					// エラー
					CMNDebug.Log("none LevelData");
				}
				else {
					CMNDebug.Log ("level " + res_data.result.level);
					CMNDebug.Log ("exp_from " + res_data.result.exp_from);
					CMNDebug.Log ("exp_to " + res_data.result.exp_to);
				}

				// 技能強化確認ダイアログ
				OpenDialogSkillUpConfirm(res_data.result, res_data.description);
			}
		}
	}


	/// <summary>
	/// 技能強化通信
	/// </summary>
	void RequestSkillUp( int card_id, int[] array, int price ) {
		// Stored so that ResponseSkillUp deducts the same amount that was sent with the request.
		m_UseMoney = price;

		FormationScene formation = FormationScene.Instance as FormationScene;
		formation.LockInput ();

		// リクエストデータ生成
		RequestData_FormationSkillUp req_data = new RequestData_FormationSkillUp();
		req_data.srcCardID = card_id;
		req_data.dstCardIDArray = array;

		// リクエスト送信
		HttpRequestManager.Request( HttpRequestDefine.FORMATION_SKILLUP, req_data, ResponseSkillUp );
	}

	/// <summary>
	/// 技能強化リクエストのレスポンス受け取り
	/// </summary>
	void ResponseSkillUp(HttpMsgPackRequest response) {
		FormationScene formation = FormationScene.Instance as FormationScene;
		formation.UnLockInput ();

		if( response.isSuccess ) {
			ResponseData_FormationSkillUp res_data = response.GetResponseData<ResponseData_FormationSkillUp>();

			if( (res_data != null) && res_data.isSuccess ) {

				// スキルレベル・経験値
				int skill_level = 0;
				// The old level and exp are read before being overwritten, so SetSkillUpResult
				// receives the before values; they stay 0 if the target is not found.
				int skill_exp = 0;
				CharaData src_chara_data = null;
				if( m_ServerData.m_DictChara.ContainsKey( res_data.srcCardID ) ) {
					src_chara_data =  m_ServerData.m_DictChara[ res_data.srcCardID ];
				}
				if( src_chara_data != null ) {
					//キャラデータ保存
					skill_level = src_chara_data.team_skill_level;	//スキルレベル
					skill_exp = src_chara_data.team_skill_exp;		//強化経験値

					// Writes the server's new skill level, exp and description into the cached
					// target.
					src_chara_data.team_skill_level = res_data.skill_level;
					src_chara_data.team_skill_exp = res_data.skill_exp;
					src_chara_data.TeamSkill.description = res_data.description;
				}
				// The movie scene reads the result prepared here through m_CtrlParam.
				m_CtrlParam.SetSkillUpResult( src_chara_data, skill_level, skill_exp, res_data.level_data );

				// 素材キャラ
				m_CtrlParam.m_DstCharaList.Clear();
				// Consumed materials are copied into m_DstCharaList for the movie and then removed
				// from the character dictionary; removing an id that is absent has no effect.
				foreach( int card_id in res_data.dstCardIDArray ) {
					if( m_ServerData.m_DictChara.ContainsKey( card_id ) ) {
						src_chara_data = m_ServerData.m_DictChara[ card_id ];
						if( src_chara_data != null ) {
							m_CtrlParam.m_DstCharaList.Add( src_chara_data );
						}
					}
					m_ServerData.m_DictChara.Remove( card_id );
				}

				// ボイス
				if( res_data.voice != null ) {
					// The voice group is rebuilt per response, or set to null when the server
					// sends no voice.
					m_CtrlParam.m_MovieVoice = new VoiceDataGroup();
					m_CtrlParam.m_MovieVoice.voice_data = res_data.voice;
				}
				else {
					m_CtrlParam.m_MovieVoice = null;
				}

				// 資金を消費
				UserInfoController userInfoController = FrontMenu.GetUserParamController();
				if (userInfoController != null) {
					// Deducts the price saved in RequestSkillUp; the false flag is passed on to
					// UseMoney as is.
					userInfoController.UseMoney (m_UseMoney, false);
				}

				// 演出シーンへ遷移
				AppScene.SceneParam param = formation.GetSceneParam();
				param.param = m_CtrlParam;
				// Closing first resets the footer and empties the selection before the scene
				// switch.
				Close();
				formation.ChangeScene( "CharaSkillUpMovie", param, true, false );
			}
		}
	}

	/// <summary>
	/// 限界突破通信
	/// </summary>
	void RequestAwake( int src_card_id, int dst_card_id ) {
		FormationScene formation = FormationScene.Instance as FormationScene;
		// Input stays locked until ResponseAwake runs.
		formation.LockInput ();

		// リクエストデータ生成
		RequestData_FormationAwake req_data = new RequestData_FormationAwake();
		req_data.srcCardID = src_card_id;
		req_data.dstCardID = dst_card_id;

		// リクエスト送信
		HttpRequestManager.Request( HttpRequestDefine.FORMATION_AWAKE, req_data, ResponseAwake );
	}

	/// <summary>
	/// 限界突破リクエストのレスポンス受け取り
	/// </summary>
	void ResponseAwake(HttpMsgPackRequest response) {
		FormationScene formation = FormationScene.Instance as FormationScene;
		formation.UnLockInput ();

		if( response.isSuccess ) {
			ResponseData_FormationAwake res_data = response.GetResponseData<ResponseData_FormationAwake>();

			if( (res_data != null) && res_data.isSuccess ) {
				CharaData src_chara_data = null;
				if( m_ServerData.m_DictChara.ContainsKey( res_data.srcCardID ) ) {
					src_chara_data =  m_ServerData.m_DictChara[ res_data.srcCardID ];
					// The old level cap is saved for the movie before the server's new level_max
					// and awaken_step are written.
					m_CtrlParam.m_BeforeLevelMax = src_chara_data.LevelMax;
					src_chara_data.level_max = res_data.level_max;
					src_chara_data.awaken_step = res_data.awaken_step;
					CMNDebug.Log( "level " + src_chara_data.level_max + " awaken_step " + src_chara_data.awaken_step );
				}
				// The single consumed material is dropped from the character dictionary.
				m_ServerData.m_DictChara.Remove( res_data.dstCardID );

				// ボイス
				if( res_data.voice != null ) {
					m_CtrlParam.m_MovieVoice = new VoiceDataGroup();
					m_CtrlParam.m_MovieVoice.voice_data = res_data.voice;
				}
				else {
					m_CtrlParam.m_MovieVoice = null;
				}

				// 演出シーンへ遷移
				AppScene.SceneParam param = formation.GetSceneParam();
				param.param = m_CtrlParam;
				// Hands m_CtrlParam to the awake movie scene.
				formation.ChangeScene( "CharaAwakeMovie", param, true, false );
			}
		}
	}

	/// <summary>
	/// 技能強化成長テーブル取得
	/// </summary>
	void RequestSkillGrowth() {
		FormationScene formation = FormationScene.Instance as FormationScene;
		// Input stays locked until ResponseSkillGrowth runs.
		formation.LockInput ();

		// リクエストデータ生成
		RequestData_FormationSkillGrowth req_data = new RequestData_FormationSkillGrowth();
		// The table is requested for the target's item_id.
		req_data.item_id = m_CtrlParam.m_CharaData.item_id;

		// リクエスト送信
		HttpRequestManager.Request( HttpRequestDefine.FORMATION_SKILLUP_GET_LEVEL_TABLE, req_data, ResponseSkillGrowth );
	}

	/// <summary>
	/// 技能強化成長テーブル取得
	/// </summary>
	void ResponseSkillGrowth(HttpMsgPackRequest response) {
		FormationScene formation = FormationScene.Instance as FormationScene;
		formation.UnLockInput ();

		if( response.isSuccess ) {
			ResponseData_FormationSkillGrowth res_data = response.GetResponseData<ResponseData_FormationSkillGrowth>();
			if( (res_data != null) && res_data.isSuccess ) {
				// Replaces the cached growth table; a failed reply keeps whatever table was there
				// before.
				m_ServerData.m_SkillExpTable = res_data.skill_growth;
			}
		}
	}

}
