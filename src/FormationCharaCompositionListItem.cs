/*
 * A reusable list row for picking a character while editing a formation: the list adapter calls
 * OnItemShow with a Data value, and the row keeps that value's platoon, character and callbacks,
 * then shows either a remove cell or the character's name, level, exp, rarity, texture and a stat
 * line chosen by the current sort type. It scans the platoon's teams to show which team and seat
 * already hold the character, and it disables selection for the row whose card matches
 * Data.card_id or for a character that would duplicate one already placed. A click first marks
 * only this row as selected in the parent adapter, then forwards to the stored click callback.
 * Compare orders Data values by the sort type held in RuntimeData.
 */
using UnityEngine;
using System;

/// <summary>
/// 編成キャラ編成のリストアイテム
/// </summary>
public class FormationCharaCompositionListItem : CmnUnloadListItem<FormationCharaCompositionListItem.Data>
{

	/// <summary>
	/// Groups the team, seat and state widgets that are shown when the character already sits in a
	/// team of the platoon.
	/// </summary>
	[Serializable]
	public class Infomation
	{
		public GameObject m_Obj;
		[DisplayName("チーム名")]
		public UILabel m_LabelTeamName;
		[DisplayName("搭乗名")]
		public UILabel m_LabelPositionName;
		[DisplayName("状態")]
		public GameObject m_ObjState;
		public UILabel m_LabelState;

		/// <summary>
		/// Write-only; when m_Obj is not assigned, setting it does nothing.
		/// </summary>
		public bool enabled
		{
			set
			{
				if(m_Obj != null)
				{
					GameObjectExtension.SafeActive(m_Obj, value);
				}
			}
		}

		public void SetTeam(string team_name, string pos_name)
		{
			UILabelExtension.SafeText(m_LabelTeamName, team_name);
			UILabelExtension.SafeText(m_LabelPositionName, pos_name);
		}

		/// <summary>
		/// Write-only. If no label is assigned, it is looked up on the state object the first time
		/// State is set. A null or empty value hides the state object; any other value shows it and
		/// writes the text.
		/// </summary>
		public string State
		{
			set
			{
				if(m_LabelState == null)
				{
					if( m_ObjState != null )
					{
						m_LabelState = m_ObjState.GetComponent<UILabel>();
					}
				}
				if(string.IsNullOrEmpty(value) == true)
				{
					GameObjectExtension.SafeActive(m_ObjState, false);
				}
				else
				{
					GameObjectExtension.SafeActive(m_ObjState, true);
					UILabelExtension.SafeText(m_LabelState, value);
				}
			}
		}
	}

	/// <summary>
	/// Data is a struct, so the adapter holds copies, and a changed field only takes effect once
	/// the copy is stored back through the adapter's indexer.
	/// </summary>
	public struct Data
	{
		/// <summary>
		/// card_id is compared with the row character's card_id. In the remove cell, the button is
		/// enabled only when it is positive. A negative value together with an indispensable seat
		/// marks the row as unnecessary.
		/// </summary>
		public int card_id;
		public LantaTec.PlatoonData platoonData;
		public LantaTec.CharaData data;
		public bool	removed;
		public bool	selected;
		public bool enable_overlap;
		
		/// <summary>
		/// Receives the row's character and false on a normal click, or null and true from the
		/// remove button.
		/// </summary>
		public System.Action<LantaTec.CharaData, bool>	onClickButton;
		public System.Action<LantaTec.CharaData>	onLongPress;
	}

	[Serializable]
	public struct LabelData
	{
		[DisplayName("RemoveButtonLabel")]
		public UILabel RemoveButton;
	}

	/// <summary>
	/// The adapter index from the last OnItemShow; SelectedItem uses it to choose which entry stays
	/// selected.
	/// </summary>
	private int 			itemId;

	[SerializeField]
	[DisplayName("Chara")]
	private GameObject		m_ObjChara;
	[SerializeField]
	[DisplayName("Remove")]
	private GameObject		m_ObjRemove;
	/// <summary>
	/// Looked up on m_ObjRemove in Awake instead of being serialized.
	/// </summary>
	private UIButton		m_ButtonRemove;
	[SerializeField]
	[DisplayName("キャラテクスチャ")]
	private UITexture		m_TexChara;
	[SerializeField]
	[DisplayName("キャラ名")]
	private UILabel			m_LabelName;
	[SerializeField]
	[DisplayName("Lv")]
	private LantaTec.DisplayObjectGroup	m_GroupLevel;
	[SerializeField]
	[DisplayName("Exp")]
	private LantaTec.DisplayObjectGroup	m_GroupExp;
	[SerializeField]
	[DisplayName("Rarity")]
	private CharaRarity		m_Rariry;
	[SerializeField]
	[DisplayName("SortParam")]
	private UILabel			m_LabelParam;
	[DisplayName("選択中表示オブジェクト")]
	[SerializeField]
	private GameObject		m_ObjSelect;
	[DisplayName("選択ボタン")]
	[SerializeField]
	public UIButton		m_ButtonSelect;
	[SerializeField]
	[DisplayName("重複アイコン")]
	private GameObject		m_OverlapObj;
	[SerializeField]
	[DisplayName("練度回収済みアイコン")]
	private GameObject m_LevelMaxObj;

	[DisplayName("情報")]
	[SerializeField]
	private Infomation	m_Info;


	[SerializeField]
	[DisplayName("Labels")]
	private LabelData m_Labels = new LabelData();

	/// <summary>
	/// Cached from the last Data shown, so the click handlers pass the character currently
	/// displayed in this reused row.
	/// </summary>
	private	LantaTec.PlatoonData	m_PlatoonData;
	private	LantaTec.CharaData	m_CharaData;
	private	System.Action<LantaTec.CharaData, bool>	m_FuncClickButton;
	private System.Action<LantaTec.CharaData>	m_FuncLongPress;

	/// <summary>
	/// RemoveButton is written without a null check, so it must be assigned in the inspector.
	/// </summary>
	private void	InitLabel()
	{
		m_Labels.RemoveButton.text = DrariLia.TextData.GetText("Zalvanor", 900100);
	}


	protected override void	Awake()
	{
		if( m_ObjRemove != null )
		{
			m_ButtonRemove = m_ObjRemove.GetComponent<UIButton>();
		}
		GameObjectExtension.SafeActive(m_ObjRemove, false);

		// Assigned before base.Awake runs, so the character texture is already in place during the
		// base Awake.
		m_MainTexture = m_TexChara;
		base.Awake();

		InitLabel();
	}

	/// <summary>
	/// Fills the stat label with the field that matches the current sort type. For example, an
	/// attack sort with Attack 120 shows the attack text followed by ":120". Date, level and any
	/// type without a case leave the label empty.
	/// </summary>
	private void ChangeSortParam()
	{
		var type = (LantaTec.ESortTypeChara)LantaTec.RuntimeData.FormationCharaSortTypeChara;

		string text = string.Empty;
		
		switch (type)
		{
			case LantaTec.ESortTypeChara.eDate:
				break;
			case LantaTec.ESortTypeChara.eLevel:
				break;
			case LantaTec.ESortTypeChara.eCost:
				// The cost sort shows expert_level, the same field Compare uses for eCost.
				text = DrariLia.TextData.GetText("Common", 21306) + ":" + m_CharaData.expert_level;
				break;
			case LantaTec.ESortTypeChara.eAttack:
				text = DrariLia.TextData.GetText("Common", 21300) + ":" + m_CharaData.Attack;
				break;
			case LantaTec.ESortTypeChara.eEvade:
				text = DrariLia.TextData.GetText("Common", 21301) + ":" + m_CharaData.Evade;
				break;
			case LantaTec.ESortTypeChara.eHit:
				text = DrariLia.TextData.GetText("Common", 21302) + ":" + m_CharaData.Hit;
				break;
			case LantaTec.ESortTypeChara.eDefense:
				text = DrariLia.TextData.GetText("Common", 21304) + ":" + m_CharaData.Defense;
				break;
			case LantaTec.ESortTypeChara.eLoadSpeed:
				text = DrariLia.TextData.GetText("Common", 21303) + ":" + m_CharaData.LoadSpeed;
				break;
			case LantaTec.ESortTypeChara.eLeaderSkill:

				// The skill sorts append あり or なし depending on whether the skill is non-null.
				text = DrariLia.TextData.GetText("Formation", 60740) + (m_CharaData.LeaderSkill != null ? "あり" : "なし");

				break;
			case LantaTec.ESortTypeChara.eTeamSkill:
				text = DrariLia.TextData.GetText("Formation", 60741) + (m_CharaData.TeamSkill != null ? "あり" : "なし");
				break;
		}

		UILabelExtension.SafeText(m_LabelParam, text);
	}

	protected override void OnItemShow(int index, FormationCharaCompositionListItem.Data item)
	{
		itemId = index;
		m_PlatoonData = item.platoonData;
		m_CharaData = item.data;
		m_FuncClickButton = item.onClickButton;
		m_FuncLongPress = item.onLongPress;
		// The remove cell hides the character view and shows the remove object in its place.
		if (item.removed == true)
		{
			// 解除
			GameObjectExtension.SafeActive(m_ObjRemove, true);
			GameObjectExtension.SafeActive(m_ObjChara, false);
			if (m_ButtonRemove != null)
			{
				m_ButtonRemove.isEnabled = item.card_id > 0;
			}
		}
		else
		{
			// This branch dereferences scene, so it needs the active scene to be a FormationScene.
			var scene = DrariLia.SceneBase.Instance as FormationScene;
			if( m_ButtonSelect != null )
			{
				m_ButtonSelect.isEnabled = true;
			}
			GameObjectExtension.SafeActive(m_ObjRemove, false);
			GameObjectExtension.SafeActive(m_ObjChara, true);
			UILabelExtension.SafeText(m_LabelName, m_CharaData.name);
			// m_GroupLevel, m_GroupExp and m_Rariry are used without null checks and must be
			// assigned.
			m_GroupLevel.SetTitleValue("Lv.", m_CharaData.Level);
			m_GroupExp.SetMaxValue(m_CharaData.ExpNextLevel, m_CharaData.Exp);
			m_Rariry.SetRarity(m_CharaData.rarity);
			ChangeSortParam();

			if(m_LevelMaxObj != null)
			{
				GameObjectExtension.SafeActive(m_LevelMaxObj, scene.m_ServerData.CheckAlreadyLevelMax(m_CharaData));
			}

			string path_tex = AppUtil.GetPathCharaTexture(m_CharaData.resource, LantaTec.ECharaTextureType.eFull, m_CharaData.resource_type);
			OnItemShowFunc(path_tex);

			// Cleared first so a reused row does not keep the state text of the item it showed
			// before.
			m_Info.State = string.Empty;

			// 不必要な搭乗確認
			bool is_unnecessary = false;
			// 編成に登録されているかどうか
			bool is_registered = false;
			// Looks for the first team whose charaArray holds a character with this card id. The
			// inner break leaves the character loop, and the check after it leaves the team loop.
			// The leader team gets one fixed name; other teams get a text followed by team.No.
			foreach( var team in m_PlatoonData.teamArray )
			{
				if( team != null )
				{
					if( team.charaArray != null )
					{
						var tank = team.panzer.data;
						foreach( var col in team.charaArray )
						{
							if( col != null )
							{
								if( col.data != null )
								{
									// The seat is resolved from the team's tank by seat_type. It
									// stays null when the team has no tank data, and then the
									// position name falls back to a fixed text.
									var seat = (tank != null) ? tank.GetSeatData(col.seat_type) : null;
									if( col.data.card_id == m_CharaData.card_id )
									{
										is_registered = true;
										string name = string.Empty;
										if( team.IsLeader == true )
										{
											name = DrariLia.TextData.GetText("Common", 21500);
										}
										else
										{
											name = DrariLia.TextData.GetText("Formation", 60104) + team.No;
										}
										// Only on a leader or flag team, and only for an
										// indispensable seat, does a negative Data.card_id make
										// the row unnecessary.
										if(team.IsLeader == true || team.Flag == true)
										{
											if( seat != null )
											{
												if( seat.indispensable == true )
												{
													is_unnecessary = item.card_id < 0;
												}
											}
										}
										m_Info.SetTeam(name, (seat != null) ? seat.position_name : DrariLia.TextData.GetText("Zalvanor", 900017));
										break;
									}
								}
							}
						}
					}
				}
				if(is_registered == true)
				{
					break;
				}
			}

			// Rows whose card differs from Data.card_id are candidates; the row for Data.card_id
			// itself takes the else branch.
			if( item.card_id != m_CharaData.card_id )
			{
				// When overlap is disabled and the character is not seated yet, another platoon
				// member with the same character_id makes it unnecessary. The exception is when
				// that character_id matches m_CtrlParam.m_CharaData.
				if( scene.m_ServerData.overlap_enable == false )
				{
					if( is_registered == false )
					{
                        // 同キャラの排除
                        if (AppUtil.FindPlatoonCharacterID(m_PlatoonData, m_CharaData.character_id) != null)
						{
							is_unnecessary = true;
							if( scene.m_CtrlParam.m_CharaData != null )
							{
								if( scene.m_CtrlParam.m_CharaData.character_id == m_CharaData.character_id )
								{
									is_unnecessary = false;
								}
							}
						}
					}
				}
				if( is_unnecessary == true )
				{
					m_Info.State = DrariLia.TextData.GetText("Zalvanor", 900018);
					if( m_ButtonSelect != null )
					{
						m_ButtonSelect.isEnabled = false;
					}
				}

				// The team and seat info is visible only for characters already placed in a team.
				m_Info.enabled = is_registered;

				// 重複アイコン
				if(m_OverlapObj != null )
				{
					// The count comes from m_DictCharaOverlap. A count of 1 shows the icon unless
					// the character matches m_CtrlParam.m_CharaData or has affiliationPlatoon set.
					// A count above 1 always shows it. A missing key, zero, or overlap being
					// disabled hides it.
					bool enable_overlap = false;

					if (scene.m_ServerData.overlap_enable == true)
					{
						if (m_CharaData != null && scene.m_CtrlParam.m_DictCharaOverlap != null && scene.m_CtrlParam.m_DictCharaOverlap.ContainsKey(m_CharaData.character_id))
						{
							int count = scene.m_CtrlParam.m_DictCharaOverlap[m_CharaData.character_id];

							if (count == 1)
							{
								if (scene.m_CtrlParam.m_CharaData != null && scene.m_CtrlParam.m_CharaData.character_id == m_CharaData.character_id)
								{
									enable_overlap = false;
								}
								else if (m_CharaData.affiliationPlatoon)
								{
									enable_overlap = false;
								}
								else
								{
									enable_overlap = true;
								}
							}
							else if (count > 1)
							{
								enable_overlap = true;
							}
						}
					}

					GameObjectExtension.SafeActive(m_OverlapObj, enable_overlap);
				}
			}
			else
			{
				// The row for Data.card_id always shows its info with a fixed state text and
				// cannot be selected.
				m_Info.enabled = true;
				m_Info.State = DrariLia.TextData.GetText("Common", 20010);
				if( m_ButtonSelect != null )
				{
					m_ButtonSelect.isEnabled = false;
				}

                if (m_OverlapObj != null)
                {
                    GameObjectExtension.SafeActive(m_OverlapObj, false);
                }
            }
		}

		// Applied in both branches, so the remove cell also shows the selection highlight.
		GameObjectExtension.SafeActive(m_ObjSelect, item.selected);
	}

	/// <summary>
	/// Passes the same texture path as OnItemShow so the base class can release it; this is skipped
	/// when the data is null.
	/// </summary>
	protected override void	OnItemHide(int index, FormationCharaCompositionListItem.Data item)
	{
		if( item.data != null )
		{
			string path_tex = AppUtil.GetPathCharaTexture(item.data.resource, LantaTec.ECharaTextureType.eFull, item.data.resource_type);
			OnItemHideFunc(path_tex);
		}
	}

	protected override void OnItemRelease(int index, FormationCharaCompositionListItem.Data item)
	{
	}

	/// <summary>
	/// Rewrites every adapter entry so that only the one at itemId is selected. Each copy must be
	/// assigned back because Data is a struct.
	/// </summary>
	private void SelectedItem()
	{
		int count = parentAdapter.ItemCount;
		for( int i = 0; i < count; ++i )
		{
			var item = (FormationCharaCompositionListItem.Data)parentAdapter[i];
			item.selected = i == itemId;
			parentAdapter[i] = item;
		}
	}

	public void	OnClickButton()
	{
		SelectedItem();
		if( m_FuncClickButton != null )
		{
			m_FuncClickButton(m_CharaData, false);
		}
	}
	public void OnClickButtonRemove()
	{
		SelectedItem();
        if (m_FuncClickButton != null)
        {
            m_FuncClickButton(null, true);
        }
    }

	/// <summary>
	/// Forwards the row's cached character to the long-press callback when one is set.
	/// </summary>
	private void OnLongPress()
	{
		if( m_FuncLongPress != null )
		{
			m_FuncLongPress(m_CharaData);
		}
	}

	/// <summary>
	/// Sorts in descending order for every case except eUniqueIDUp. For example, with eAttack,
	/// x.Attack 150 and y.Attack 120 give -1, so x comes first. It returns -1 whenever either side
	/// has null data, whichever side that is. A type with no case leaves both values 0 and goes
	/// straight to the item_id tie-break in ascending order.
	/// </summary>
	public static int Compare(FormationCharaCompositionListItem.Data x, FormationCharaCompositionListItem.Data  y)
	{
		if (x.data == null || y.data == null)
		{
			return -1;
		}

		int x_value = 0;
		int y_value = 0;

		var type = (LantaTec.ESortTypeChara)LantaTec.RuntimeData.FormationCharaSortTypeChara;

		bool is_asc = true;

		switch (type)
		{
			case LantaTec.ESortTypeChara.eDate:
				x_value = x.data.card_id;
				y_value = y.data.card_id;
				is_asc = false;
				break;
			case LantaTec.ESortTypeChara.eLevel:
				x_value = x.data.Level;
				y_value = y.data.Level;
				is_asc = false;
				break;
			case LantaTec.ESortTypeChara.eCost:
				x_value = x.data.expert_level;
				y_value = y.data.expert_level;
				is_asc = false;
				break;
			case LantaTec.ESortTypeChara.eAttack:
				x_value = x.data.Attack;
				y_value = y.data.Attack;
				is_asc = false;
				break;
			case LantaTec.ESortTypeChara.eEvade:
				x_value = x.data.Evade;
				y_value = y.data.Evade;
				is_asc = false;
				break;
			case LantaTec.ESortTypeChara.eHit:
				x_value = x.data.Hit;
				y_value = y.data.Hit;
				is_asc = false;
				break;
			case LantaTec.ESortTypeChara.eDefense:
				x_value = x.data.Defense;
				y_value = y.data.Defense;
				is_asc = false;
				break;
			case LantaTec.ESortTypeChara.eLoadSpeed:
				x_value = x.data.LoadSpeed;
				y_value = y.data.LoadSpeed;
				is_asc = false;
				break;
			case LantaTec.ESortTypeChara.eLeaderSkill:
				x_value = x.data.LeaderSkill != null ? 1 : 0;
				y_value = y.data.LeaderSkill != null ? 1 : 0;
				is_asc = false;
				break;
			case LantaTec.ESortTypeChara.eTeamSkill:
				x_value = x.data.TeamSkill != null ? 1 : 0;
				y_value = y.data.TeamSkill != null ? 1 : 0;
				is_asc = false;
				break;
			case LantaTec.ESortTypeChara.eUniqueIDUp:
				x_value = x.data.character_id;
				y_value = y.data.character_id;
				is_asc = true;
				break;
			case LantaTec.ESortTypeChara.eRankDown:
				x_value = x.data.rarity;
				y_value = y.data.rarity;
				is_asc = false;
				break;
		}

		// Ties compare item_id in the current direction, then card_id in descending order. For
		// example, with eUniqueIDUp, equal ids and item_id 3 against 5 return -1.
		if (x_value == y_value)
		{ // Idを探す
			x_value = x.data.item_id;
			y_value = y.data.item_id;

			if (x_value == y_value)
			{ // カードIDで比較
				x_value = x.data.card_id;
				y_value = y.data.card_id;
				is_asc = false;
			}
		}

		if (is_asc)
		{
			if (x_value < y_value) return -1;
			if (x_value > y_value) return 1;
		}
		else
		{
			if (x_value < y_value) return 1;
			if (x_value > y_value) return -1;
		}
		return 0;
	}

}
