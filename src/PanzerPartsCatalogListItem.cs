/*
 * A scrollable list row shows one tank part: its rank, name, type, image and stats, or a remove
 * row when the part data is null. The list adapter calls OnItemShow with a Data entry, and
 * OnItemShow passes it through SetData, which resets the indicators, fills the labels and picks
 * one of three stat panels by item category. Clicks run the row's callback. Depending on the
 * display mode, they then rewrite the selected flags and select numbers of rows held in the parent
 * adapter. Compare orders rows by the sort type stored in
 * LantaTec.RuntimeData.PartsTmpSortTypeParam, so the order depends on that global value at sort
 * time.
 */
using UnityEngine;

public class PanzerPartsCatalogListItem
	: ListItemGeneric<PanzerPartsCatalogListItem.Data>
{
	/// <summary>
	/// One row's content. onClickFunction gets the part's parts_id (-1 for a null part) and a
	/// selection flag, and returns a select number; selectNumber is -1 after a deselect and 0 after
	/// ChangeDispMode; remove and remove_active are read only when the mode is eSell and data is
	/// null.
	/// </summary>
	public struct Data
	{
		public EDispMode			mode;
		public LantaTec.PanzerPartsData	data;
		public bool					isAffiliation;
		public System.Func<int, bool, int> onClickFunction;
		public System.Action<string, string> onClickFunctionAttackRange;
		public bool					selected;
		public int					selectNumber;

		public bool					remove;
		public bool					remove_active;
	};

	public enum EDispMode
	{
		eCatalog = 0,
		eSell,
		eDetail,
		eRemodel,
	};

	[DisplayName("表示情報(GameObject)")]
	[SerializeField] GameObject[]	m_ObjInfoArray = new GameObject[3];

	[SerializeField, DisplayName("選択カーソル")]
	protected GameObject			m_ObjSelect;

	[SerializeField, DisplayName("BoxCollider[スクロール専用]")]
	protected BoxCollider			m_ColliderListItem;
	[SerializeField, DisplayName("アイテム選択ボタン")]
	protected UIButton				m_ButtonListItem;

	[SerializeField, BeginGroup("パーツ[Parts]"), DisplayName("パーツ(GameObject)")]
	protected GameObject			m_ObjParts;
	[SerializeField, DisplayName("パーツランク")]
	protected UILabel				m_LabelRank;
	[SerializeField, DisplayName("パーツ名")]
	protected UILabel				m_LabelName;
	[SerializeField, DisplayName("パーツタイプ名")]
	protected UILabel				m_LabelType;
	[SerializeField, EndGroup, DisplayName("パーツ画像")]
	protected UITexture				m_TexParts;

	[System.Serializable]
	public struct GroupLabelStatus
	{
		[DisplayName("タイトル")]
		public UILabel				m_LabelTitle;
		[DisplayName("値")]
		public UILabel				m_LabelValue;

		public void SetData(string title, int value)
		{
			m_LabelTitle.SafeText(title);
			m_LabelValue.SafeText( value.ToString() );
		}
		public void SetData(string title, string value)
		{
			m_LabelTitle.SafeText(title);
			m_LabelValue.SafeText( value );
		}
	};

	[SerializeField, BeginGroup("武装パーツ"), DisplayName("攻撃")]
	protected GroupLabelStatus		m_GroupAttack;
	[SerializeField, DisplayName("攻撃範囲")]
	protected UIButton				m_ButtonAttackRange;
	[SerializeField, DisplayName("照準")]
	protected GroupLabelStatus		m_GroupHit;
	[SerializeField, DisplayName("装填速度")]
	protected GroupLabelStatus		m_GroupLoadSpeed;

	[SerializeField, EndGroup, BeginGroup("装甲パーツ"), DisplayName("耐久")]
	protected GroupLabelStatus		m_GroupHp;
	[SerializeField, DisplayName("装甲")]
	protected GroupLabelStatus		m_GroupDefence;

	[SerializeField, EndGroup, BeginGroup("駆動パーツ"), DisplayName("機動")]
	protected GroupLabelStatus		m_GroupEvade;
	[SerializeField, DisplayName("移動速度")]
	protected GroupLabelStatus		m_GroupMoveSpeed;

	[SerializeField, DisplayName("地形適正")]
	protected DisplayAptitude		m_Aptitude;

	[SerializeField, EndGroup, DisplayName("保護ボタン")]
	protected ProtectButton			m_Protect;

	[SerializeField, DisplayName("売却時装備状態")]
	protected GameObject			m_ObjSellCondition;

	/// <summary>
	/// Found in Awake as the first UILabel under m_ObjSellCondition.
	/// </summary>
	protected UILabel				m_LabelSellCondition;

	[SerializeField, DisplayName("通常時装備状態")]
	protected GameObject			m_ObjCondition;

	[SerializeField, DisplayName("編成状態")]
	protected GameObject			m_ObjFormationIcon;

	[SerializeField, BeginGroup("外す[Remove]"), DisplayName("外す(GameObject)")]
	private GameObject				m_ObjRemove;
	[SerializeField, DisplayName("外す(UILabel)")]
	private UILabel					m_LabelRemove;
	[SerializeField, EndGroup, DisplayName("外すボタン(GameObject)")]
	private GameObject				m_ObjRemoveButton;

	[System.Serializable]
	public struct LabelData
	{
		[DisplayName("AttackRangeButtonLabel")]
		public UILabel AttackRangeButton;
	}
	[SerializeField, DisplayName("Labels")] private LabelData				m_Labels;

	/// <summary>
	/// Found in Awake as the first UIButton under m_ObjRemoveButton; it stays null if that object
	/// is not assigned.
	/// </summary>
	protected UIButton					m_ButtonRemove;
	protected EDispMode					m_DispMode;
	protected LantaTec.PanzerPartsData	m_PartsData;
	protected System.Func<int, bool, int>	m_FuncSelectItem;
	protected System.Action<string, string> m_FuncAttackRange;

	/// <summary>
	/// Found in Awake under m_ObjSelect, and written in OnItemShow with the formatted select
	/// number.
	/// </summary>
	protected UILabel					m_LabelSelectNumber;

	public enum EDispInfo
	{
		eInfo1	= 0,
		eInfo2,
		eInfo3,
		eMax,
	};

	/// <summary>
	/// Starts at eMax, which matches no panel, so the first ChangeDispInfo call always passes its
	/// early return and sets every panel.
	/// </summary>
	protected EDispInfo					m_DispInfo = EDispInfo.eMax;

	// ラベルの初期化
	void InitLabel()
	{
		m_Labels.AttackRangeButton.text = DrariLia.TextData.GetText("Common", 21119);
	}

	// ----------------------------------------------------
	void Awake()
	{
		// m_PartsData is still null here, so this call only switches the panels and leaves the
		// attack range button alone.
		ChangeDispInfo(EDispInfo.eInfo1);

		if(m_ObjSelect != null)
		{
			m_LabelSelectNumber = m_ObjSelect.GetComponentInChildren<UILabel>();
		}
		if(m_ObjSellCondition != null)
		{
			m_LabelSellCondition = m_ObjSellCondition.GetComponentInChildren<UILabel>();
		}
		if(m_ObjRemoveButton != null)
		{
			m_ButtonRemove = m_ObjRemoveButton.GetComponentInChildren<UIButton>();
		}

		// ラベルの初期化
		InitLabel();
	}

	// ----------------------------------------------------
	public void SetData(LantaTec.PanzerPartsData data, EDispMode mode, System.Action<string, string> func = null)
	{
		// The mode is stored before the reset below because the null branch and the protect button
		// both branch on m_DispMode.
		m_PartsData = data;
		m_DispMode = mode;

		m_FuncAttackRange = func;

		//表示リセット
		GameObjectExtension.SafeActive(m_ObjSelect, false);
		GameObjectExtension.SafeActive(m_ObjSellCondition, false);
		GameObjectExtension.SafeActive(m_ObjCondition, false);
		GameObjectExtension.SafeActive(m_ObjFormationIcon, false);

		if(data == null)
		{
			GameObjectExtension.SafeActive(m_ObjParts, false);
			GameObjectExtension.SafeActive(m_ObjRemove, true);
			//詳細画面表示では、identifier(81103)無しの文言になっている
			if(m_DispMode == EDispMode.eDetail)
			{
				m_LabelRemove.SafeText( DrariLia.TextData.GetText("Panzer", 81103) );
				GameObjectExtension.SafeActive(m_ObjRemoveButton, false);
			}
			else
			{
				m_LabelRemove.SafeText( DrariLia.TextData.GetText("Common", 20013) );
				GameObjectExtension.SafeActive(m_ObjRemoveButton, true);
			}
		}
		else
		{
			GameObjectExtension.SafeActive(m_ObjParts, true);
			GameObjectExtension.SafeActive(m_ObjRemove, false);

			m_LabelRank.SafeText( AppUtil.ConvertRankPanzer(data.Rank) );
			m_LabelName.SafeText( data.ShortName );

				 // Any other PartsType leaves the label's earlier text unchanged.
				 if(data.PartsType == (int)LantaTec.PartsType.A_UNED)	{m_LabelType.SafeText( DrariLia.TextData.GetText("Common", 21200) );} // 武装
			else if(data.PartsType == (int)LantaTec.PartsType.A_ARMOR){m_LabelType.SafeText( DrariLia.TextData.GetText("Common", 21201) );} // 装甲
			else if(data.PartsType == (int)LantaTec.PartsType.A_STEP)	{m_LabelType.SafeText( DrariLia.TextData.GetText("Common", 21202) );} // 足回り(駆動パーツ)

			if (m_TexParts != null)
			{
				AppUtil.ChangePanzerPartsTexture(m_TexParts, data.category, data.Rank);
				m_TexParts.MakePixelPerfect();
			}

			m_GroupAttack.SetData(		DrariLia.TextData.GetText("Common", 21203),		data.Attack);
			m_GroupHit.SetData(			DrariLia.TextData.GetText("Common", 21206),		data.Hit);
			m_GroupLoadSpeed.SetData(	DrariLia.TextData.GetText("Common", 21208),		data.LoadSpeed);

			m_GroupHp.SetData(			DrariLia.TextData.GetText("Common", 21209),		data.Hp);
			m_GroupDefence.SetData(		DrariLia.TextData.GetText("Common", 21204),		data.Defense);

			m_GroupEvade.SetData(		DrariLia.TextData.GetText("Common", 21205),		data.Evade);
			m_GroupMoveSpeed.SetData(	DrariLia.TextData.GetText("Common", 21207),		data.MovingForce);

			if(m_Aptitude != null)
			{
				m_Aptitude.SetData(data.aptitude_flag, true);
			}

			// The category picks the stat panel: weapon gives eInfo1, armor gives eInfo2, drive
			// gives eInfo3. Any other category keeps the panel that was shown before.
			switch((LantaTec.ItemCategory)data.category)
			{
				case LantaTec.ItemCategory.ePartsWeapon:	ChangeDispInfo(EDispInfo.eInfo1);	break;
				case LantaTec.ItemCategory.ePartsArmor:	ChangeDispInfo(EDispInfo.eInfo2);	break;
				case LantaTec.ItemCategory.ePartsDrive:	ChangeDispInfo(EDispInfo.eInfo3);	break;
			}
		}

		if(m_Protect != null)
		{
			// The protect toggle is hidden in detail and remodel modes. In sell mode it is shown
			// with its collider turned off, so it cannot be clicked; in catalog mode it can be
			// clicked.
			if(m_DispMode == EDispMode.eDetail || m_DispMode == EDispMode.eRemodel)
			{
				m_Protect.Disable();
			}
			else
			{
				m_Protect.Enable();

				if(m_DispMode == EDispMode.eSell)
				{
					m_Protect.ColliderEnabled = false;
				}
				else
				{
					m_Protect.ColliderEnabled = true;
				}
			}
			if(data != null)
			{
				// The value is set before SetData hands over OnToggleValueChange, which writes
				// changes back into this part's IsProtect.
				m_Protect.Value = data.IsProtect;
				m_Protect.SetData(data.category, data.parts_id, OnToggleValueChange);
			}
		}
	}

	// ----------------------------------------------------
	int itemId;
	/// <summary>
	/// itemId holds the adapter index of the row shown last; SelectedItem compares each row's index
	/// against it.
	/// </summary>
	protected override void OnItemShow(int index, PanzerPartsCatalogListItem.Data item)
	{
		itemId = index; //ItemDataが取れなかった場合のITEM_IDが格納された時に備える
		m_FuncSelectItem = item.onClickFunction;
		SetData(item.data, item.mode, item.onClickFunctionAttackRange);

		GameObjectExtension.SafeActive(m_ObjFormationIcon, item.isAffiliation);
		// In remodel mode the number text is this format filled with an empty string. In every
		// other mode it is filled with selectNumber, for example 2.
		string number = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 20007), string.Empty);
		GameObjectExtension.SafeActive(m_ObjSelect, item.selected);
		if(m_DispMode != PanzerPartsCatalogListItem.EDispMode.eRemodel)
		{
			number = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 20007), item.selectNumber.ToString() );
		}
		m_LabelSelectNumber.SafeText(number);

		
		// 状態処理
		if(m_ColliderListItem != null && m_ButtonListItem != null)
		{
			// The button starts enabled on every show; only the sell-mode case below can turn it
			// off again.
			m_ButtonListItem.isEnabled = true;

			// In catalog mode the equipped marker follows IsEquip. The scroll collider stays off,
			// so the button takes the touches.
			if(m_DispMode == EDispMode.eCatalog)
			{
				m_ColliderListItem.enabled = false;
				GameObjectExtension.SafeActive(m_ObjCondition, m_PartsData.IsEquip);
			}
			else
			{
				m_ColliderListItem.enabled = false;

				// 売却時のみ機能する
				if(m_DispMode == EDispMode.eSell)
				{
					if(m_PartsData != null)
					{
						// In sell mode a part that is protected or equipped cannot be picked. The
						// button is disabled and the scroll collider is turned on, so the row can
						// still be dragged.
						if(m_PartsData.IsEquip || m_PartsData.IsProtect)
						{
							m_ButtonListItem.isEnabled = false;
							m_ColliderListItem.enabled = true;

                            // 保護優先
							if(m_PartsData.IsProtect)
							{
								GameObjectExtension.SafeActive(m_ObjSellCondition, true);
								m_LabelSellCondition.SafeText(DrariLia.TextData.GetText("Common", 20008));
							}
							else if(m_PartsData.IsEquip)
							{
                                // 装備中の処理
								GameObjectExtension.SafeActive(m_ObjSellCondition, true);
								m_LabelSellCondition.SafeText(DrariLia.TextData.GetText("Common", 20009));

								// 売却不可のグレーでの表示を眼鏡枠を表示に変更
								// 再編成の際に装備変更石を選択するため無効化解除する
								if(m_DispMode == EDispMode.eRemodel)
								{
									m_ButtonListItem.isEnabled = true;
									m_ColliderListItem.enabled = false;
								}
								else if(m_DispMode == EDispMode.eSell)
								{
									GameObjectExtension.SafeActive(m_ObjCondition, false);
								}
							}
						}
					}
					// 外すが選択できるかどうかの指定
					else if(item.remove && m_ButtonRemove != null)
					{
						m_ButtonRemove.isEnabled = item.remove_active;
					}
				}
			}
		}
	}

	// ----------------------------------------------------
	protected override void OnItemHide(int index, PanzerPartsCatalogListItem.Data item)
	{
	}

	// ----------------------------------------------------
	protected override void OnItemRelease(int index, PanzerPartsCatalogListItem.Data item)
	{
	}

	// ----------------------------------------------------
	// 先に通知無しで選択状態の更新
	private void SelectedItem()
	{
		// Only the clicked row ends up with selected set; every other row in the adapter is
		// cleared, and each changed entry is written back.
		int count = parentAdapter.ItemCount;
		
		for(int i = 0;i < count;++i)
		{
			PanzerPartsCatalogListItem.Data item = (PanzerPartsCatalogListItem.Data)parentAdapter[i];

			item.selected = (i == itemId);

			parentAdapter[i] = item;
		}
	}

	// ----------------------------------------------------
	public void OnClickButton()
	{
		// 再編成のみ表示モードによって更新準備部分が違うので注意
		if(m_DispMode == EDispMode.eRemodel)
		{
			// In remodel mode the selection flags are rewritten first, with no notice, and then
			// the callback receives the current selected flag.
			SelectedItem();

			int id = (ItemData.data != null) ? ItemData.data.parts_id : -1;
			if(m_FuncSelectItem != null){ m_FuncSelectItem(id, ItemData.selected); }
		}
		else if(m_DispMode == EDispMode.eCatalog)
		{
			int id = (ItemData.data != null) ? ItemData.data.parts_id : -1;
			if(m_FuncSelectItem != null){ m_FuncSelectItem(id, ItemData.selected); }
		}
		else
		{
			if(m_FuncSelectItem != null)
			{
				int id = (ItemData.data != null) ? ItemData.data.parts_id : -1;
				// The callback receives the toggled flag and returns a number: below 0 means
				// deselect, above 0 is this row's new select number, and 0 changes nothing.
				int selectNumber = m_FuncSelectItem(id, !ItemData.selected);
				{
					// 選択情報と全体の表示順の更新
					PanzerPartsCatalogListItem.Data item = this.ItemData;

					// 選択数が0以下で選択解除処理
					if(selectNumber < 0)
					{
						// Rows selected after this one move down by one. For example, with rows
						// numbered 1, 2 and 3, deselecting 2 turns 3 into 2, so the numbers stay
						// without gaps.
						int count = parentAdapter.ItemCount;
						
						for(int i = 0;i < count;++i)
						{
							PanzerPartsCatalogListItem.Data tmp = (PanzerPartsCatalogListItem.Data)parentAdapter[i];

							if(tmp.selected == true && tmp.selectNumber > item.selectNumber)
							{
								tmp.selectNumber--;

								parentAdapter[i] = tmp;
							}
						}
						item.selected = false;
						item.selectNumber = -1;
						this.ItemData = item;
					}						
					// それ以外は選択
					else if(selectNumber > 0)
					{
						// The selected flag flips, and the returned number is stored as this row's
						// order.
						item.selected = !item.selected;
						item.selectNumber = selectNumber;

						this.ItemData = item;
					}
				}
			}
		}
	}
	
	// ----------------------------------------------------
	public void OnClickButtonRemove()
	{
		// The remove row uses the same path as a normal click; for it, ItemData.data is null, so
		// the callback gets -1.
		OnClickButton();
	}

	// ----------------------------------------------------
	public void OnClickButtonAttackRange()
	{
		if(m_FuncAttackRange != null && m_PartsData != null)
		{
			// Both values come from the stored part and are passed to the callback that was set in
			// SetData.
			m_FuncAttackRange(m_PartsData.AttackRange, m_PartsData.ModelResource);
		}
	}

	// ----------------------------------------------------
	public static int Compare(PanzerPartsCatalogListItem.Data x, PanzerPartsCatalogListItem.Data y)
	{
		// Null parts compare as less than real parts and equal to each other, so the remove row
		// sorts first.
		if(x.data == null && y.data == null){ return 0; }
		if(x.data == null){ return -1; }
		if(y.data == null){ return 1; }

		int xOrder = 0, yOrder = 0;
		// The sort key and direction are read from global runtime data on every comparison. The
		// sort should not run while that value changes.
		LantaTec.ESortTypeParam type = (LantaTec.ESortTypeParam)LantaTec.RuntimeData.PartsTmpSortTypeParam;
		bool asc = true;

		switch(type)
		{
			case LantaTec.ESortTypeParam.eDateUp:
			case LantaTec.ESortTypeParam.eDateDown:
			{
				xOrder = x.data.parts_id;
				yOrder = y.data.parts_id;

				// Here eDateDown sorts ascending by parts_id, and eDateUp sorts descending.
				asc = (type == LantaTec.ESortTypeParam.eDateDown);
  				break;
			}
			case LantaTec.ESortTypeParam.eRankUp:
			case LantaTec.ESortTypeParam.eRankDown:
			{
				xOrder = (int)x.data.Rank;
				yOrder = (int)y.data.Rank;

				asc = (type == LantaTec.ESortTypeParam.eRankDown);
				break;
			}
			case LantaTec.ESortTypeParam.ePriceUp:
			case LantaTec.ESortTypeParam.ePriceDown:
			{
				xOrder = x.data.sell_price;
				yOrder = y.data.sell_price;

				asc = (type == LantaTec.ESortTypeParam.ePriceUp);
				break;
			}
			case LantaTec.ESortTypeParam.eAptitudeUp:
			case LantaTec.ESortTypeParam.eAptitudeDown:
			{
				xOrder = x.data.aptitude_flag;
				// An aptitude_flag of 0 becomes int.MaxValue, so parts with no flag go last in an
				// ascending sort. The comparison below uses < and >, not subtraction, so this
				// cannot overflow.
				if(xOrder == 0)
				{
					xOrder = int.MaxValue;
				}
				yOrder = y.data.aptitude_flag;
				if(yOrder == 0)
				{
					yOrder = int.MaxValue;
				}

				asc = (type == LantaTec.ESortTypeParam.eAptitudeUp);
				break;
			}
			case LantaTec.ESortTypeParam.eUniqueIDUp:
			case LantaTec.ESortTypeParam.eUniqueIDDown:
			{
				xOrder = x.data.model_id;
				yOrder = y.data.model_id;

				asc = (type == LantaTec.ESortTypeParam.eUniqueIDUp);
				break;
			}
			case LantaTec.ESortTypeParam.eAttackUp:
			case LantaTec.ESortTypeParam.eAttackDown:
			{
				xOrder = x.data.Attack;
				yOrder = y.data.Attack;

				asc = (type == LantaTec.ESortTypeParam.eAttackUp);
				break;
			}
			case LantaTec.ESortTypeParam.eHitUp:
			case LantaTec.ESortTypeParam.eHitDown:
			{
				xOrder = x.data.Hit;
				yOrder = y.data.Hit;

				asc = (type == LantaTec.ESortTypeParam.eHitUp);
				break;
			}
			case LantaTec.ESortTypeParam.eLoadSpeedUp:
			case LantaTec.ESortTypeParam.eLoadSpeedDown:
			{
				xOrder = x.data.LoadSpeed;
				yOrder = y.data.LoadSpeed;

				asc = (type == LantaTec.ESortTypeParam.eLoadSpeedUp);
				break;
			}
			case LantaTec.ESortTypeParam.eDefenseUp:
			case LantaTec.ESortTypeParam.eDefenseDown:
			{
				xOrder = x.data.Defense;
				yOrder = y.data.Defense;

				asc = (type == LantaTec.ESortTypeParam.eDefenseUp);
				break;
			}
			case LantaTec.ESortTypeParam.eEvadeUp:
			case LantaTec.ESortTypeParam.eEvadeDown:
			{
				xOrder = x.data.evade;
				yOrder = y.data.evade;

				asc = (type == LantaTec.ESortTypeParam.eEvadeUp);
				break;
			}
			case LantaTec.ESortTypeParam.eMoveUp:
			case LantaTec.ESortTypeParam.eMoveDown:
			{
				xOrder = x.data.MovingForce;
				yOrder = y.data.MovingForce;

				asc = (type == LantaTec.ESortTypeParam.eMoveUp);
				break;
			}
			case LantaTec.ESortTypeParam.eHpUp:
			case LantaTec.ESortTypeParam.eHpDown:
			{
				xOrder = x.data.Hp;
				yOrder = y.data.Hp;

				asc = (type == LantaTec.ESortTypeParam.eHpUp);
				break;
			}
		}

		// ソートに影響が無い場合のみ特殊な安定ソート
		if(xOrder == yOrder)
		{
			// 重複したユニークIDが存在した場合は、item_idで判定
			xOrder = x.data.item_id;
			yOrder = y.data.item_id;
			// それでも重複した場合は、parts_idで判定
			if(xOrder == yOrder)
			{
				xOrder = x.data.parts_id;
				yOrder = y.data.parts_id;
	        }
	    }

		if(asc == true)
		{
			// For example, with eAttackDown asc is false. If x has Attack 50 and y has 30, this
			// returns -1, so x comes first.
			if(xOrder < yOrder){ return -1; }
			else if(xOrder > yOrder){ return 1; }
		}
		else
		{
			if(xOrder < yOrder){ return 1; }
			else if(xOrder > yOrder){ return -1; }
		}
		return 0;
	}

	// ----------------------------------------------------
	protected void ChangeDispMode(EDispMode mode)
	{
		// Nothing is done when the mode is the same, so existing selections survive. A real change
		// clears selected and sets selectNumber to 0 on every row in the adapter.
		if(m_DispMode == mode)
		{
			return;
		}
		m_DispMode = mode;

		int count = parentAdapter.ItemCount;
		
		for(int i = 0;i < count;++i)
		{
			PanzerPartsCatalogListItem.Data item = (PanzerPartsCatalogListItem.Data)parentAdapter[i];

			item.mode           = mode;
			item.selected       = false;
			item.selectNumber   = 0;

			parentAdapter[i] = item;
		}
	}

	// ----------------------------------------------------
	protected void ChangeDispInfo(EDispInfo info)
	{
		// The attack range button is only rechecked when the panel index changes, so it keeps its
		// state when a new part uses the same panel.
		if(m_DispInfo == info)
		{
			return;
		}
		m_DispInfo = info;

		if(m_ObjInfoArray != null)
		{
			for(int i = 0;i < (int)EDispInfo.eMax;++i)
			{
				// Exactly one of the three panels stays active: the one whose index equals info.
				m_ObjInfoArray[i].SafeActive(i == (int)info);
			}
		}

		// 攻撃範囲Label
		if(m_ButtonAttackRange != null && m_PartsData != null)
		{
			//武器で有ればボタンを表示する
			if(m_PartsData.PartsType == (int)LantaTec.PartsType.A_UNED && m_DispInfo == EDispInfo.eInfo1)
			{
				m_ButtonAttackRange.isEnabled = true;
			}
			else
			{
				m_ButtonAttackRange.isEnabled = false;
			}
		}
	}

	// ----------------------------------------------------
	// 毎回毎回各アイテムの保護状態を送信していたら
	// 解放時に一つづつしか送信していなかったJavaのときと同じ
	// 通信負荷が高い気がするので、ここでは直接更新だけしておく、
	// SendDataで送信しているのでOK
	public void OnToggleValueChange(bool value)
	{
		if(m_PartsData != null)
		{
			// Only the in-memory part is updated; the toggle sends no request from here.
			m_PartsData.IsProtect = value;
		}
	}
};
