/*
 * Shows the player's tank parts from the formation server data as a scrollable list with two
 * modes. In catalog mode, tapping a part opens the gears menu for its model. In sell mode, taps
 * build an ordered selection of up to m_MaxSelectNum parts. SetData must run first: it rebuilds
 * equip and platoon flags, sets up the footer and builds the list, and later choices from the sort
 * panel either rebuild or only re-sort it. Selling goes through a confirmation dialog and an HTTP
 * request with input locked; on success the sold parts leave the shared parts dictionary and the
 * list, selection, money and a result dialog are refreshed.
 */
using System.Collections.Generic;
using UnityEngine;
using DrariLia;

/// <summary>
/// 機械化車両目録機能.
/// </summary>
public class PanzerPartsCatalogController : AppWindowBase
	, IWindowController
{
	/// <summary>
	/// 各ラベルのDef.
	/// </summary>
	[System.Serializable]
	public struct LabelData
	{
		[DisplayName("SellButtonLabel")]
		public UILabel SellButton;
	}

	[SerializeField][DisplayName("ListItemAdapter")]
	ListItemAdapter m_Adapter;

	[SerializeField]	
	[DisplayName("リストアイテム数")]
	UILabel m_LabelListItemCount;

	[SerializeField]
	[DisplayName("売却ボタン[GameObject]")]
	GameObject m_ObjSell;

	[SerializeField]
	[DisplayName("表示情報切り替えボタン")]
	CycleButton m_ButtonDispInfo;

	[SerializeField]
	[DisplayName("ソートボタンラベル")]
	UILabel m_LabelSortButton;
	
	[SerializeField]
	[DisplayName("売却時に選択可能な最大数")]
	int m_MaxSelectNum = 10;	//!< 売却時に選択可能な最大数.

	[SerializeField]
	[DisplayName("Nothing(GameObject)")]
	GameObject m_ObjNothing;
	/// <summary>
	/// Found in Awake among the children of m_ObjNothing; used for the message shown when the
	/// filtered list is empty.
	/// </summary>
	UILabel m_LabelNothing;

	FormationScene.FormationServerData m_ServerData;
	FormationScene.FormationCtrlParam m_CtrlParam;

	CmnSortController m_CtrlSort;
	FooterController m_Footer;

	PanzerPartsCatalogListItem.EDispMode m_DispMode;	//!< 表示モード.
	/// <summary>
	/// Part ids in the order they were tapped; index + 1 is the number shown on a selected item.
	/// Cleared when leaving sell mode and after a successful sale.
	/// </summary>
	List<int> m_ListSelect = new List<int>();	//!< 選択リスト.

	AppDialog m_DialogConfirmation;
	AppDialog m_DialogResult;


	[SerializeField]
	[DisplayName("Labels")]
	LabelData m_Labels;

	void InitLabel()
	{
		m_Labels.SellButton.text = TextData.GetText("Panzer" , 81007);
	}	

	// ============ //
	// IController //
	// ============ //

	public override void Awake()
	{
		base.Awake();

		// 表示情報切り替えボタン.
		if(m_ButtonDispInfo != null)
		{
			// Builds three entries with types 0, 1 and 2, named by formatting the numbers 1 to 3.
			// OnClickButtonChangeInfo later casts the type to EDispInfo.
			int num = 3;
			CycleButton.CycleData[] data = new CycleButton.CycleData[num];
			for(int i = 0; i < num; i++)
			{
				int no = i + 1;
				data[i].type = i;
				data[i].name = CMNUtil.StrFormat( TextData.GetText("Common", 20001) , new string[]{no.ToString()} );
			}
			m_ButtonDispInfo.SetData(data);
			m_ButtonDispInfo.OnChanged += OnClickButtonChangeInfo;
		}

		// Nothing.
		if(m_ObjNothing != null)
		{
			m_LabelNothing = m_ObjNothing.GetComponentInChildren<UILabel>();
		}

		InitLabel();
	}

	/// <summary>
	/// 表示.
	/// </summary>
	public void Enable()
	{
		this.gameObject.SetActive(true);
	}

	/// <summary>
	/// 非表示.
	/// </summary>
	public void Disable()
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// 閉じる.
	/// </summary>
	override public void Close(bool deleteEnable = false)
	{
		// Closing while in sell mode first toggles back to catalog mode, which switches the footer
		// menu, resets item modes and clears the selection.
		if (m_DispMode == PanzerPartsCatalogListItem.EDispMode.eSell)
		{
			// 売却モードだった場合は切り替える.
			OnClickButtonChangeMode();
		}

		base.Close(deleteEnable);
	}

	/// <summary>
	/// 装備.
	/// </summary>
	private void Equip()
	{
		// Every part is unequipped first, then each tank re-equips the parts its weapon, armor and
		// drive slots name. Ids missing from the parts dictionary are skipped, so a tank with an
		// empty or stale slot is ignored.
		foreach (var item in m_ServerData.m_DictParts)
		{
			item.Value.UnEquip();
		}

		foreach (var item in m_ServerData.m_DictPanzer)
		{
			LantaTec.PanzerData data = item.Value;

			// 火力.
			if(m_ServerData.m_DictParts.ContainsKey(data.parts_id_weapon))
			{
				m_ServerData.m_DictParts[data.parts_id_weapon].Equip(data.tank_id);
			}

			// 装甲.
			if(m_ServerData.m_DictParts.ContainsKey(data.parts_id_armor))
			{
				m_ServerData.m_DictParts[data.parts_id_armor].Equip(data.tank_id);
			}

			// 運動.
			if(m_ServerData.m_DictParts.ContainsKey(data.parts_id_drive))
			{
				m_ServerData.m_DictParts[data.parts_id_drive].Equip(data.tank_id);
			}
		}
	}

	/// <summary>
	/// サーバーデータの設定.
	/// </summary>
	public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
	{
		SettingMenu();
		// Equip, SetAffiliationPlatoon and CreateList all read m_ServerData, so the assignment has
		// to come before them.
		m_ServerData = serverData;
		m_CtrlParam = ctrlParam;

		Equip();

		// フッター.
		m_Footer = CMNBehaviour<FrontMenu>.Instance.Footer;
		m_Footer.InitSelectMenu( TextData.GetText("Common" , 20003) , m_MaxSelectNum , TextData.GetText("Common" , 20004) , OnClickButtonDecideSell , OnClickButtonChangeMode);
		m_Footer.SetSelectMenuButtonText( TextData.GetText("System" , 10104) ,  TextData.GetText("System" , 10108) );

		// Each SetData starts in catalog mode; the footer is in its initial menu from
		// InitSelectMenu.
		m_DispMode = PanzerPartsCatalogListItem.EDispMode.eCatalog;

		// ソートリセットボタンラベル.
		m_LabelSortButton.SafeText(GetSortTypeName(LantaTec.RuntimeData.PartsCatalogSortTypeParam));

		// 小隊所属設定.
		SetAffiliationPlatoon();

		// リスト作成.
		CreateList(m_CtrlParam.m_ClearPartsCatalog);
		// The clear request is consumed once, so the next SetData keeps the adapter's contents
		// unless the control param is set to true again.
		m_CtrlParam.m_ClearPartsCatalog = false;

		if( AppUtil.IsNeedTutorial(100) )
		{
			PlayTutorial(100, "panzer_parts_list");
		}
	}

	/// <summary>
	/// リスト作成.
	/// </summary>
	/// <param name="clear">リストデータ情報を含めてリセットする.</param>
	private void CreateList(bool clear)
	{
		CMNDebug.Log("CreateList DisplayMode: " + m_DispMode);

		if(m_Adapter != null)
		{
			// リストクリア.
			if(clear)
			{
				m_Adapter.Clear();
			}
			
			
			List<LantaTec.PanzerPartsData> listParts = new List<LantaTec.PanzerPartsData>();
			
			// The refine value chosen in the sort panel; its options (0, 3, 4, 5, 8) come from
			// GetSortParamCheckBox.
			int type = LantaTec.RuntimeData.PartsCatalogSortTypeRefine;

			foreach (var item in m_ServerData.m_DictParts)
			{
				LantaTec.PanzerPartsData data = item.Value;
				
				int category = 0;

				bool isAdd = true;

				// Example: refine 4 gives category 503, so only parts whose category is 503 are
				// added. Refine 8 keeps category 0, so any category passes, but only parts that
				// are neither equipped nor protected. Refine 0 or any other value keeps every
				// part.
				switch(type)
				{
				case 3: category = 502; break;		// 火力.
				case 4: category = 503; break;		// 装甲.
				case 5: category = 504; break;		// 運動.
				case 8:	// 未装備.
					isAdd = !data.IsEquip && !data.IsProtect;
					break;

				}


				if( isAdd )
				{
					if (category == 0 || category == data.category)
					{
						listParts.Add (data);
					}
				}
				
			}
			
			// c counts only the parts that passed the filter; the same value is shown against
			// LimitParts below.
			int c = listParts.Count;
			if(c > 0)
			{
				PanzerPartsCatalogListItem.Data[] data_list = new PanzerPartsCatalogListItem.Data[c];
				for(int j = 0 ; j < c ; j++ )
				{
					data_list[j].mode = m_DispMode;
					data_list[j].data = listParts[j];
					data_list[j].isAffiliation = CheckAffiliation(listParts[j]);  // 装備している機械化車両が、小隊に登録されているか判定する.
					data_list[j].onClickFunction = OnClickButtonListItem;
					data_list[j].onClickFunctionAttackRange = OnClickButtonAttackRange;

					data_list[j].selected = false;
					data_list[j].selectNumber = 0;
					// A linear scan restores the selection state across rebuilds; a part found at
					// index 2 of m_ListSelect is shown as selected number 3.
					for(int i = 0; i < m_ListSelect.Count; i++)
					{
						if(m_ListSelect[i] == listParts[j].parts_id)
						{
							data_list[j].selected = true;
							data_list[j].selectNumber = i + 1;
							break;
						}
					}
					
				}
				// The temporary sort param is copied from the catalog sort param right before the
				// adapter sorts with PanzerPartsCatalogListItem.Compare; OnClickButtonSortDecide
				// repeats the same pairing.
				LantaTec.RuntimeData.PartsTmpSortTypeParam = LantaTec.RuntimeData.PartsCatalogSortTypeParam;
				m_Adapter.Create<PanzerPartsCatalogListItem.Data>(data_list , PanzerPartsCatalogListItem.Compare);
				
				m_ObjNothing.SafeActive(false);
			}
			else
			{
				// With no matching parts, the empty message is shown and the adapter is cleared
				// even when clear was false.
				m_ObjNothing.SafeActive(true);
				m_LabelNothing.SafeText( TextData.GetText("Panzer" , 82002) );
				m_Adapter.Clear();
			}
			
			// When the adapter was not cleared first, for example after a sale, the scroll limits
			// are recalculated for the new item count.
			if(!clear)
			{
				// スクロール制限再計算.
				m_Adapter.ReCalcScrollLimit();
			}
			
			string num = c.ToString();
			// Example: with LimitParts 100 and 100 parts shown, the count gets colour tags.
			// Because c is the filtered count, a narrow filter can stay below the limit even when
			// the full inventory is at it.
			if(c >= m_ServerData.LimitParts)
			{
				num = "[FF0000]" + num + "[FFFFFF]";
			}
			m_LabelListItemCount.SafeText( CMNUtil.StrFormat( TextData.GetText("Panzer" , 82001) , new string[]{ num , m_ServerData.LimitParts.ToString()} ) );
		}
	}
	
	/// <summary>
	/// 小隊に所属しているかを判定する.
	/// </summary>
	/// <returns><c>true</c>, if affiliation was checked, <c>false</c> otherwise.</returns>
	/// <param name="_parts">Parts.</param>
	private bool CheckAffiliation(LantaTec.PanzerPartsData _parts)
	{
		// Returns true only when the part is equipped, its equip_tank_id exists in the tank
		// dictionary of the current FormationScene, and that tank's IsAffiliationPlatoon flag, set
		// by SetAffiliationPlatoon, is true.
		if(_parts == null)
		{
			return false;
		}

		// 機械化車両を装備しているかを判定する.
		if(_parts.IsEquip)
		{
			FormationScene formation = DrariLia.SceneBase.Instance as FormationScene;
			if(formation.m_ServerData.m_DictPanzer.ContainsKey(_parts.equip_tank_id))
			{
				LantaTec.PanzerData tank = formation.m_ServerData.m_DictPanzer[_parts.equip_tank_id];

				// 合流した機械化車両を判定する.
				return tank.IsAffiliationPlatoon;
			}
			else
			{
				return false;
			}
		}

		return false;
	}

	/// <summary>
	/// 現在選択している個数に対する売却価格を算出する.
	/// </summary>
	/// <returns>The sell price.</returns>
	private int CalcSellPrice()
	{
		// Sums sell_price over the selected ids that are still in the parts dictionary; for two
		// parts priced 300 and 150 it returns 450, and an empty selection gives 0.
		int price = 0;
		
		foreach(int id in m_ListSelect)
		{
			if(m_ServerData.m_DictParts.ContainsKey(id))
			{
				price += m_ServerData.m_DictParts[id].sell_price;
			}
		}
		
		return price;
	}

	/// <summary>
	/// 小隊所属設定.
	/// </summary>
	private void SetAffiliationPlatoon()
	{
		// All tanks are cleared first so tanks removed from platoons lose the flag. Each non-empty
		// team slot in any platoon then marks its tank; a tank in several teams simply stays true,
		// and unknown tank ids are ignored.
		foreach (var item in m_ServerData.m_DictPanzer)
		{
			LantaTec.PanzerData data = item.Value;
			data.IsAffiliationPlatoon = false;
		}

		foreach (var item in m_ServerData.m_DictPlatoon)
		{
			LantaTec.PlatoonData data = item.Value;

			foreach (LantaTec.TeamData team in data.teamArray)
			{
				if (!team.panzer.IsEmpty)
				{
					if (m_ServerData.m_DictPanzer.ContainsKey(team.panzer.TankId))
					{
						m_ServerData.m_DictPanzer[team.panzer.TankId].IsAffiliationPlatoon = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// アイテム選択時コールバック.
	/// </summary>
	private	int OnClickButtonListItem(int parts_id , bool select)
	{
		// Returns the selection number for the tapped item. Catalog mode always returns 0. In sell
		// mode, selecting returns the new count (its 1-based position), or 0 when the limit is
		// reached; deselecting always returns -1.
		int number = 0;

		if (m_DispMode == PanzerPartsCatalogListItem.EDispMode.eCatalog)
		{
			// カタログ.

			FormationScene formation = DrariLia.SceneBase.Instance as FormationScene;
			if(m_ServerData.m_DictParts.ContainsKey(parts_id))
			{
				// The model id is passed through the shared control param before the gears menu
				// opens, with its catalog flagged for clearing.
				m_CtrlParam.m_ClearPanzerCatalog = true;
				m_CtrlParam.m_TargetModelID = m_ServerData.m_DictParts[parts_id].model_id;
				formation.OpenMenuAnimWait(FormationScene.FormationMenu.ePanzerGears);
			}
			return 0;
		}

		// 売却.
		if(select)
		{
			if(m_ListSelect.Count < m_MaxSelectNum)
			{
				m_ListSelect.Add(parts_id);
				number = m_ListSelect.Count;
			}
			else
			{
				// 選択できない.
				CMNDebug.Log("Over Select: " + m_ListSelect.Count);
			}
		}
		else
		{
			if(m_ListSelect.Contains(parts_id))
			{
				// Remove takes out the first matching id; a missing id leaves the list unchanged.
				m_ListSelect.Remove(parts_id);
			}
			number = -1;
		}

		// Only sell mode reaches this, so the footer count and price track every selection change.
		m_Footer.SetSelectMenu(m_ListSelect.Count , CalcSellPrice());
		
		return number;
	}


	/// <summary>
	/// ソートボタン.
	/// </summary>
	public void OnClickButtonSort()
	{
		GameObject obj = null;
		// The sort panel is created from the prefab once through the scene and reused on later
		// opens.
		if(m_CtrlSort == null)
		{
			FormationScene formation = DrariLia.SceneBase.Instance as FormationScene;
			obj = formation.CreateLinkPrefab("CmnSort");
			m_CtrlSort = obj.GetComponent<CmnSortController>();
		}
		else
		{
			obj = m_CtrlSort.gameObject;
		}
		
		// 機械化車両ソートパネルのページを表示するため、コンテンツ配下を引き渡す.
		var contents = obj.transform.parent.gameObject;
		
		m_CtrlSort.SetData( GetSortParamCheckBox(LantaTec.RuntimeData.PartsCatalogSortTypeRefine) , GetSortParamButton(LantaTec.RuntimeData.PartsCatalogSortTypeParam) , OnClickButtonSortDecide);

		// Each open creates a new black background at half alpha and assigns it to the sort
		// controller.
		m_CtrlSort.BackGround = AppUtil.CreateBackGround(new Color(0f / 255f, 0f / 255f, 0f / 255f, 0.5f) , contents);
		
		m_CtrlSort.Open();
	}

	/// <summary>
	/// ソートボタン決定.
	/// </summary>
	private void OnClickButtonSortDecide(int refine_type , int sort_type)
	{
		// A changed refine value rebuilds the list with clearing, which also applies the new sort
		// param. A change to the sort param alone re-sorts in place. If neither changed, only the
		// label is refreshed.
		int prev = LantaTec.RuntimeData.PartsCatalogSortTypeRefine;
		int prevParam = LantaTec.RuntimeData.PartsCatalogSortTypeParam;

		LantaTec.RuntimeData.PartsCatalogSortTypeRefine = refine_type;
		LantaTec.RuntimeData.PartsCatalogSortTypeParam = sort_type;

		if(prev != refine_type)
		{
			// カテゴリ変更.
			CreateList(true);
		}
		else if(prevParam != sort_type)
		{
			// 範囲内ならソートだけ実行.
			if(m_Adapter != null)
			{
				LantaTec.RuntimeData.PartsTmpSortTypeParam = LantaTec.RuntimeData.PartsCatalogSortTypeParam;
				m_Adapter.Sort<PanzerPartsCatalogListItem.Data>(PanzerPartsCatalogListItem.Compare);
			}
		}

		// ソートリセットボタンラベル.
		m_LabelSortButton.SafeText(GetSortTypeName(LantaTec.RuntimeData.PartsCatalogSortTypeParam));
	}

	/// <summary>
	/// 表示情報切り替え.
	/// </summary>
	private void OnClickButtonChangeInfo(CycleButton.CycleData data)
	{
		// Sends the new info type to every component on this object and its children;
		// DontRequireReceiver avoids an error when none handles it.
		this.gameObject.BroadcastMessage("ChangeDispInfo" , (PanzerPartsCatalogListItem.EDispInfo)data.type , SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// 表示変更ボタンタップ.
	/// </summary>
	public void OnClickButtonChangeMode()
	{
		// Toggles between the two modes. Entering sell mode zeroes the footer count and price and
		// hides the sell button. Leaving it shows the button again and clears the selection. Both
		// directions switch the footer menu, tell the list items the new mode and update the telop
		// text.
		switch( m_DispMode)
		{
		case PanzerPartsCatalogListItem.EDispMode.eCatalog: // カタログモードの場合、売却モードに変更
			m_Footer.ChangeMenu();
			m_Footer.SetSelectMenu(0 , 0);
			
			m_DispMode = PanzerPartsCatalogListItem.EDispMode.eSell;
			this.gameObject.BroadcastMessage("ChangeDispMode" , PanzerPartsCatalogListItem.EDispMode.eSell , SendMessageOptions.DontRequireReceiver);

			m_ObjSell.SafeActive(false);
			
			m_TelopData.text = TextData.GetText("Telop", 300029);
			
			if(CMNBehaviour<FrontMenu>.Instance.Footer.Telop != null)
			{
				CMNBehaviour<FrontMenu>.Instance.Footer.Telop.SetText(m_TelopData.Text);
			}
			break;
		case PanzerPartsCatalogListItem.EDispMode.eSell:	// 売却モードの場合、カタログモードに変更
			m_Footer.ChangeMenu();
			m_DispMode = PanzerPartsCatalogListItem.EDispMode.eCatalog;
			this.gameObject.BroadcastMessage("ChangeDispMode" , PanzerPartsCatalogListItem.EDispMode.eCatalog , SendMessageOptions.DontRequireReceiver);

			m_ObjSell.SafeActive(true);

			if(m_ListSelect != null)
			{
				m_ListSelect.Clear();
			}

			m_TelopData.text = TextData.GetText("Telop", 300028);
		
			if(CMNBehaviour<FrontMenu>.Instance.Footer.Telop != null)
			{
				CMNBehaviour<FrontMenu>.Instance.Footer.Telop.SetText(m_TelopData.Text);
			}
			break;
		}
	}
	
	/// <summary>
	/// 売却ボタン.
	/// </summary>
	public void OnClickButtonDecideSell()
	{
		// Stops at the first selected part with rarity 4 or more; only that flag decides whether
		// the dialog adds the warning line.
		bool isRarity = false;

		foreach(int id in m_ListSelect)
		{
			// 選択部品の中にRareの部品が含まれていたら警告表示.
			if(m_ServerData.m_DictParts.ContainsKey(id))
			{
				if(m_ServerData.m_DictParts[id].rarity >= 4)
				{
					isRarity = true;
					break;
				}
			}
		}

		// 売却確認ダイアログ表示.
		OpenDialogConfirmation(m_ListSelect.Count , CalcSellPrice() , isRarity);
	}

	/// <summary>
	/// 攻撃範囲ボタン.
	/// </summary>
	private void OnClickButtonAttackRange(string attack_range, string model_resource)
	{
		FormationScene formation = DrariLia.SceneBase.Instance as FormationScene;
		formation.OpenAttackRange( attack_range , model_resource );
	}

	/// <summary>
	/// カテゴリのソート情報を取得する.
	/// </summary>
	/// <returns>The sort param.</returns>
	/// <param name="type">Type.</param>
	private LantaTec.SortParam[] GetSortParamCheckBox(int type)
	{
		// The type values 0, 3, 4, 5 and 8 match the cases CreateList filters on. The first entry
		// matching the current type is marked selected; if none matches, nothing is marked.
		int max = 5;
		LantaTec.SortParam[] data = new LantaTec.SortParam[max];
		
		data[0] = new LantaTec.SortParam(0, TextData.GetText("Common" , 23000));
		data[1] = new LantaTec.SortParam(3, TextData.GetText("Common" , 23004));
		data[2] = new LantaTec.SortParam(4, TextData.GetText("Common" , 23005));
		data[3] = new LantaTec.SortParam(5, TextData.GetText("Common" , 23006));
		data[4] = new LantaTec.SortParam(8, TextData.GetText("Common" , 23017));


		for(int i = 0; i < max; i++)
		{
			if(data[i].type == type)
			{
				data[i].select = true;
				break;
			}
		}
		
		return data;
	}

	/// <summary>
	/// ソートタイプごとのソート情報を取得する.
	/// </summary>
	/// <returns>The sort param.</returns>
	/// <param name="type">Type.</param>
	private LantaTec.SortParam[] GetSortParamButton(int type)
	{
		// Fourteen sort options whose type values are not in ascending order; selection marking
		// works as in GetSortParamCheckBox.
		int max = 14;
		LantaTec.SortParam[] data = new LantaTec.SortParam[max];

		data[0] = new LantaTec.SortParam(0, TextData.GetText("Common" , 23122));
		data[1] = new LantaTec.SortParam(1, TextData.GetText("Common" , 23123));
		data[2] = new LantaTec.SortParam(2, TextData.GetText("Common" , 23133));
		data[3] = new LantaTec.SortParam(3, TextData.GetText("Common" , 23134));
		data[4] = new LantaTec.SortParam(16, TextData.GetText("Common" , 23136));
		data[5] = new LantaTec.SortParam(19, TextData.GetText("Common" , 23137));
		data[6] = new LantaTec.SortParam(26, TextData.GetText("Common" , 23138));
		data[7] = new LantaTec.SortParam(7, TextData.GetText("Common", 23113));
		data[8] = new LantaTec.SortParam(11, TextData.GetText("Common", 23139));
		data[9] = new LantaTec.SortParam(15, TextData.GetText("Common", 23115));
		data[10] = new LantaTec.SortParam(29, TextData.GetText("Common", 23112));
		data[11] = new LantaTec.SortParam(13, TextData.GetText("Common", 23114));
		data[12] = new LantaTec.SortParam(9, TextData.GetText("Common", 23116));
		data[13] = new LantaTec.SortParam(31, TextData.GetText("Common", 23117));

		for(int i = 0; i < max; i++)
		{
			if(data[i].type == type)
			{
				data[i].select = true;
				break;
			}
		}
		
		return data;
	}

	/// <summary>
	/// ソートタイプごとの名前を取得する.
	/// </summary>
	/// <returns>The sort param.</returns>
	/// <param name="type">Type.</param>
	private string GetSortTypeName(int type)
	{
		// Maps the current sort type to the sort button label; a type not listed leaves the empty
		// string.
		string name = string.Empty;

		switch((LantaTec.ESortTypeParam)type)
		{
		case LantaTec.ESortTypeParam.eDateUp: 		name = TextData.GetText("Common" , 23322);	break;
		case LantaTec.ESortTypeParam.eDateDown:		name = TextData.GetText("Common" , 23323);	break;
		case LantaTec.ESortTypeParam.eRankUp:			name = TextData.GetText("Common" , 23340);	break;
		case LantaTec.ESortTypeParam.eRankDown:		name = TextData.GetText("Common" , 23341);	break;
		case LantaTec.ESortTypeParam.eUniqueIDUp:		name = TextData.GetText("Common" , 23136);	break;
		case LantaTec.ESortTypeParam.ePriceDown:		name = TextData.GetText("Common" , 23137);	break;
		case LantaTec.ESortTypeParam.eAptitudeUp:		name = TextData.GetText("Common" , 23138);	break;
		case LantaTec.ESortTypeParam.eAttackDown:		name = TextData.GetText("Common" , 23313);	break;
		case LantaTec.ESortTypeParam.eHitDown:		name = TextData.GetText("Common" , 23346);	break;
		case LantaTec.ESortTypeParam.eLoadSpeedDown:	name = TextData.GetText("Common" , 23315);	break;
		case LantaTec.ESortTypeParam.eHpDown: 		name = TextData.GetText("Common" , 23312);	break;
		case LantaTec.ESortTypeParam.eDefenseDown:	name = TextData.GetText("Common" , 23314);	break;
		case LantaTec.ESortTypeParam.eEvadeDown: 		name = TextData.GetText("Common" , 23316);	break;
		case LantaTec.ESortTypeParam.eMoveDown: 		name = TextData.GetText("Common" , 23317);	break;

		}

		return name;
	}


	/// <summary>
	/// 売却ダイアログ表示.
	/// </summary>
	private void OpenDialogConfirmation(int count , int price , bool isRarity)
	{
		// The dialog is created once, under the UI camera's "Panel" child, or with no parent when
		// there is no camera. Later calls reuse it with new text.
		if(m_DialogConfirmation == null)
		{
			Camera cam = DrariLia.SceneBase.Instance.UICamera();
			m_DialogConfirmation = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogWindowYesNo", cam != null ? cam.transform.Find("Panel") : null);
		}
		
		string title 	= TextData.GetText("Panzer" , 82100);
		string num 		= CMNUtil.StrFormat( TextData.GetText("Panzer" , 82101) , new string[]{count.ToString()} );
		string price_str = CMNUtil.StrFormat( TextData.GetText("Panzer" , 82102) , new string[]{price.ToString()} );
		string rarity = string.Empty;
		if(isRarity)
		{
			rarity = TextData.GetText("Panzer" , 82103);
		}
		m_DialogConfirmation.SetDataNotice(title , num , price_str , rarity , null);
		
		m_DialogConfirmation.ButtonFunction = OnClickDialogButtonConfirmation;
		m_DialogConfirmation.SetButtonText( TextData.GetText("System" , 10101) , TextData.GetText("System" , 10102) );
		m_DialogConfirmation.Open();
	}
	
	/// <summary>
	/// 売却ダイアログボタン結果受取.
	/// </summary>
	private void OnClickDialogButtonConfirmation( int result )
	{
		// Result 1 sends a copy of the current selection. Result 0 closes without change, so the
		// selection and sell mode stay as they were.
		if (result == 1)
		{
			// 売却通信開始.
			RequestSellParts( m_ListSelect.ToArray() );
		}
		else if (result == 0)
		{
			// 戻る.
		}
	}

	/// <summary>
	/// 売却ダイアログ表示.
	/// </summary>
	private void OpenDialogResult(int price)
	{
		if(m_DialogResult == null)
		{
			Camera cam = DrariLia.SceneBase.Instance.UICamera();
			m_DialogResult = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "Result", cam != null ? cam.transform.Find("Panel") : null);
		}
		
		string title 	= TextData.GetText("Panzer" , 82111);
		string price_str = CMNUtil.StrFormat( TextData.GetText("Panzer" , 82110) , new string[]{price.ToString()} );
		m_DialogResult.SetData( title , price_str , null);
		
		m_DialogResult.Open();
	}

	/// <summary>
	/// 部品売却.
	/// </summary>
	private void RequestSellParts(int[] array)
	{
		// 操作を抑制する.
		FormationScene formation = DrariLia.SceneBase.Instance as FormationScene;
		// Input stays locked until ResponseSellParts unlocks it, which it does first on every
		// response.
		formation.LockInput();
		
		RequestData_FormationSellParts requestData = new RequestData_FormationSellParts();
		
		requestData.partsIDArray = array;
		
		// 通信開始.
		HttpRequestManager.Request( HttpRequestDefine.FORMATION_SELL_PARTS , requestData , ResponseSellParts);
	}
	
	/// <summary>
	/// Only a response that succeeds at both the transport and data level changes state. Sold ids
	/// are removed from the shared parts dictionary, and the list is rebuilt without clearing. Then
	/// the selection and footer are reset, money is updated and the server's sell_price is shown.
	/// Any failure only unlocks input and leaves the list and selection unchanged.
	/// </summary>
	private void ResponseSellParts(HttpMsgPackRequest response)
	{
		FormationScene formation = DrariLia.SceneBase.Instance as FormationScene;
		
		// 操作を開放する.
		formation.UnLockInput();
		
		if(response.isSuccess)
		{
			ResponseData_FormationSellParts responseData = response.GetResponseData<ResponseData_FormationSellParts>();
			
			if(responseData != null)
			{
				if(responseData.isSuccess )
				{
					if(responseData.partsIDArray != null)
					{
						foreach(int parts_id in responseData.partsIDArray)
						{
							m_ServerData.m_DictParts.Remove(parts_id);
						}

						CreateList(false);
					}
					// The selection is cleared even when the response carries no id array, in
					// which case the list is not rebuilt.
					m_ListSelect.Clear();

					// フッター.
					m_Footer.SetSelectMenu(m_ListSelect.Count , 0);

					// ユーザー情報.
					UserInfoController uc = FrontMenu.GetUserParamController();
					if(uc != null)
					{
						uc.SetMoney( responseData.game_money );
					}


					// ダイアログ表示.
					OpenDialogResult(responseData.sell_price);
				}
			}
		}

	}


}
