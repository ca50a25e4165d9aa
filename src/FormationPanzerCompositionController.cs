/*
 * A controller for the screen that picks a panzer for one team of the formation being edited.
 * SetData must run first: it keeps the server data and control parameters, marks which panzers
 * already sit in the temporary platoon, builds the list from organized panzers filtered by the
 * refine type and sorted by FormationPanzerCompositionListItem.Compare, and routes the header back
 * button here. Tapping a row shows a status comparison and enables the decide button. Decide
 * writes the selected panzer into the edited team, swapping it with any team that held it, marks
 * the team as edited and returns to the previous screen. The sort dialog stores the refine and
 * sort types in RuntimeData and then rebuilds or resorts the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 編成パンツァー編成画面のコントローラクラス
/// </summary>
public class FormationPanzerCompositionController : AppWindowBase, IWindowController
{
	[SerializeField]
	[DisplayName("ListItemAdapter")]
	private ListItemAdapter	m_Adapter;

	[SerializeField]
	[DisplayName("チーム名")]
	private UILabel 			m_LabelTeamName;
	[SerializeField]
	[DisplayName("フラッグ")]
	private GameObject			m_ObjFlag;
	[SerializeField]
	[DisplayName("DisplayPanzerStatus")]
	private DisplayPanzerStatus	m_Status;
	[SerializeField]
	[DisplayName("ソートボタンラベル")]
	private UILabel				m_LabelSortButton;
	[SerializeField]
	[DisplayName("決定ボタン")]
	private UIButton			m_ButtonDecide;
	[SerializeField]
	[DisplayName("Nothing(GameObject)")]
	private GameObject		m_ObjNothing;
	/// <summary>
	/// Found among the children of m_ObjNothing in Awake; it stays null when that object is not
	/// assigned.
	/// </summary>
	private UILabel				m_LabelNothing;
	[SerializeField]
	[DisplayName("Tip")]
	private UILabel TipLabel;
	/// <summary>
	/// TipLabel is written without a null check, so it must be assigned in the inspector.
	/// </summary>
	private void InitLabels()
	{
		TipLabel.text = DrariLia.TextData.GetText("Zalvanor", 900088);
	}
	/// <summary>
	/// Both are set in SetData, and most handlers dereference m_CtrlParam, so they rely on SetData
	/// having run.
	/// </summary>
	private FormationScene.FormationServerData	m_ServerData;
	private FormationScene.FormationCtrlParam	m_CtrlParam;
	/// <summary>
	/// Created on the first sort click and reused by later ones.
	/// </summary>
	private CmnSortController	m_CtrlSort;
	/// <summary>
	/// The edited team's panzer as of SetData, or null when the team has none. Decide uses it as
	/// the old panzer, and it is the left side of the status comparison.
	/// </summary>
	private LantaTec.PanzerData 		m_PanzerData;
	/// <summary>
	/// Created on the first confirmation and reused after that.
	/// </summary>
	private AppDialog	m_Dialog;

	/// <summary> Awake(). 初回アクティブ化(一度のみ)の際にコール </summary>
	public override void	Awake()
	{
		base.Awake();
		if(m_ObjNothing != null)
		{
			m_LabelNothing = m_ObjNothing.GetComponentInChildren<UILabel>();
		}
		InitLabels();
	}

	/// <summary> 有効化 </summary>
	public void	Enable()
	{
		gameObject.SetActive(true);
	}
	/// <summary> 無効化 </summary>
	public void	Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Clears IsAffiliationPlatoon on every panzer, then sets it for each tank id held by a
	/// non-empty team in the temporary platoon. Ids missing from the dictionary are skipped. The
	/// team entries are used without null checks. It must run before CreateList because the
	/// eAffiliation filter reads this flag.
	/// </summary>
	private void	SetAffiliationPlatoon()
	{
		if(m_ServerData == null || m_CtrlParam == null)
		{
			return;
		}
		foreach(var pair in m_ServerData.m_DictPanzer)
		{
			pair.Value.IsAffiliationPlatoon = false;
		}
		LantaTec.PlatoonData platoonData = m_CtrlParam.m_PlatoonTempData;
		if(platoonData != null)
		{
			LantaTec.TeamData[] teamArray = platoonData.teamArray;
			foreach(var data in teamArray)
			{
				if(data.panzer.IsEmpty == false)
				{
					int tank_id = data.panzer.TankId;
					if (m_ServerData.m_DictPanzer.ContainsKey(tank_id))
					{
						m_ServerData.m_DictPanzer[tank_id].IsAffiliationPlatoon = true;
					}
				}
			}
		}
	}

	/// <summary>	初期設定 </summary>
	public void	SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
	{
		SettingMenu();

		if (DrariLia.CMNBehaviour<FrontMenu>.Instance != null)
		{
			// The decide path and both back paths set this back to null before leaving.
			DrariLia.CMNBehaviour<FrontMenu>.Instance.Header.ButtonBackFunction = OnClickButtonBack;
		}

		m_ServerData = serverData;
		m_CtrlParam = ctrlParam;

		SetAffiliationPlatoon();

		int team_no = m_CtrlParam != null ? m_CtrlParam.m_TeamNo : 0;
		LantaTec.TeamData team_data = m_CtrlParam != null ? m_CtrlParam.m_TeamData : null;

		AppUtil.DispTeamName(m_LabelTeamName, team_no);
		GameObjectExtension.SafeActive(m_ObjFlag, team_data != null ? team_data.Flag : false);
		m_PanzerData = team_data != null ? team_data.panzer.data : null;

		if( m_Status != null )
		{
			m_Status.SetData(m_PanzerData, null);
		}

		// m_ClearPanzerCustom decides whether the adapter is cleared before the rebuild. It is
		// reset to false right after, so only one SetData call acts on it.
		CreateList(m_CtrlParam.m_ClearPanzerCustom);

		// 強制クリア
		m_CtrlParam.m_ClearPanzerCustom = false;

		UILabelExtension.SafeText(m_LabelSortButton, GetSortTypeName(LantaTec.RuntimeData.FormationPanzerSortTypePanzer));

		// 決定ボタンを最初は消しておく
		if( m_ButtonDecide != null )
		{
			// The decide button stays off until a row is tapped; OnClickButtonListItem turns it
			// back on.
			m_ButtonDecide.SetEnableAll(false);
		}

		if( AppUtil.IsNeedTutorial(74) == true )
		{
			PlayTutorial(74, "formation_panzer");
		}
	}

	/// <summary> リスト作る</summary>
	private void	CreateList(bool clear)
	{
		// Only IsOrganization panzers are listed. eMaxHp drops panzers marked IsFailure,
		// eAffiliation drops those in the temporary platoon, and every other refine type,
		// including eDeckModel, keeps all of them. For example, 5 organized panzers with 2 failed
		// give 3 rows under eMaxHp.
		if (m_Adapter != null)
		{
			if(clear == true)
			{
				m_Adapter.Clear();
			}
			int refine_type = LantaTec.RuntimeData.FormationPanzerSortTypeRefine;
			var panzerList = new List<LantaTec.PanzerData>();
			// 組織済みのパンツァーだけ表示する。
			foreach (var pair in m_ServerData.m_DictPanzer)
			{
				var value = pair.Value;
				if(value.IsOrganization == true)
				{
					switch ((LantaTec.ESortTypeRefine)refine_type)
					{
						case LantaTec.ESortTypeRefine.eMaxHp:
							if (value.IsFailure == false)
							{ // 大破していないものだけ表示
								panzerList.Add(value);
							}
							break;
						case LantaTec.ESortTypeRefine.eAffiliation:
							if(value.IsAffiliationPlatoon == false)
							{
								panzerList.Add(value);
							}
							break;
						default:
							panzerList.Add(value);
							break;
					}
				}
			}

			int count = panzerList.Count;
			if(count > 0)
			{
				FormationPanzerCompositionListItem.Data[] item_array = new FormationPanzerCompositionListItem.Data[count];
				int index = 0;
				foreach (var panzer in panzerList)
				{
					// The array elements are structs, so they are filled in place by index.
					// tank_id is the edited team's current panzer id, or 0 when the team has none.
					item_array[index].platoonData = m_CtrlParam.m_PlatoonTempData;
					item_array[index].data = panzer;
					item_array[index].onClickButton = OnClickButtonListItem;
					item_array[index].onLongPress = OnLongPressListItem;
					item_array[index].tank_id = (m_PanzerData != null) ? m_PanzerData.tank_id : 0;
					item_array[index].selected = false;
					++index;
				}

				m_Adapter.Create(item_array, FormationPanzerCompositionListItem.Compare);
				GameObjectExtension.SafeActive(m_ObjNothing, false);
			}
			else
			{
				GameObjectExtension.SafeActive(m_ObjNothing, true);
				UILabelExtension.SafeText(m_LabelNothing, DrariLia.TextData.GetText("Formation", 60500));
				// An empty result shows the "nothing" message and clears the adapter even when
				// clear is false.
				m_Adapter.Clear();
			}
		}
	}

	/// <summary> クリックしたボタン：決定 </summary>
	public void OnClickButtonDecide()
	{
		// 選択されているパンツァーを取得
		LantaTec.PanzerData new_panzer_data = null;
		// Takes the first selected adapter entry and marks it as affiliated. If the edited team
		// had a panzer, the team that held the chosen one receives the old panzer. For example,
		// team 1 holds A, team 2 holds B, and choosing B for team 1 leaves team 2 with A. If the
		// edited team is empty, the other holder is broken up instead.
		LantaTec.PanzerData old_panzer_data = m_PanzerData;
		for (int i = 0, count = m_Adapter.ItemCount; i < count; ++i)
		{
			var item = (FormationPanzerCompositionListItem.Data)m_Adapter[i];
			if(item.selected == true)
			{
				new_panzer_data = item.data;
				new_panzer_data.IsAffiliationPlatoon = true;
				break;
			}
		}

		LantaTec.TeamData team_data = m_CtrlParam.m_TeamData;
		LantaTec.TeamData old_team_data = null;
        LantaTec.PlatoonData platoon_data = m_CtrlParam.m_PlatoonTempData;
        if (new_panzer_data != null)
		{
            foreach (LantaTec.TeamData data in platoon_data.teamArray)
            {
                if (data != null && data.panzer != null && data.panzer.data != null)
                {
                    if (data.panzer.data.tank_id == new_panzer_data.tank_id)
                    {
                        old_team_data = data;
                        break;
                    }
                }
            }
        }

        if ( old_panzer_data != null )
		{
            if (old_team_data != null)
            {
                // パンツァー交換
                old_team_data.SetPanzer(old_panzer_data);
            }
			team_data.SetPanzer(new_panzer_data);
		}
		else
		{
			if(team_data.panzer.IsEmpty == true)
			{
                if (old_team_data != null)
                {
                    // 処理的に無いと思うが
                    old_team_data.BreakUp();
                }
                team_data.SetPanzer(new_panzer_data);
			}
		}

		// Marks the team as edited and releases the header back handler before changing screens.
		m_CtrlParam.m_EditTeamFlag = true;

        DrariLia.CMNBehaviour<FrontMenu>.Instance.Header.ButtonBackFunction = null;
        var scene = DrariLia.SceneBase.Instance as FormationScene;
        scene.ChangeBackHistory(true);
    }

	public void	OnClickButtonSort()
	{
		// Each open refills the options from RuntimeData and creates a new half-transparent black
		// background under the sort object's parent.
		GameObject cmnSort = null;
		if(m_CtrlSort == null)
		{
			var scene  = DrariLia.SceneBase.Instance as FormationScene;
			cmnSort = scene.CreateLinkPrefab("CmnSort");
			m_CtrlSort = cmnSort.GetComponent<CmnSortController>();
		}
		else
		{
			cmnSort = m_CtrlSort.gameObject;
		}

		// ボタンで検索した時の背景を作る。
		var parentSelecter = cmnSort.transform.parent.gameObject;

		m_CtrlSort.SetData(GetSortParamCheckBox(LantaTec.RuntimeData.FormationPanzerSortTypeRefine), GetSortParamButton(LantaTec.RuntimeData.FormationPanzerSortTypePanzer) ,OnClickButtonSortDecide);
		m_CtrlSort.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f), parentSelecter);

		m_CtrlSort.Open();
	}

	/// <summary> 検索が押されたらここに来る </summary>
	private void	OnClickButtonSortDecide(int refine_type, int sort_type)
	{
		// A changed refine type rebuilds the list from scratch, because the filter changed, and
		// re-sorts it through Create. A change to the sort type alone only resorts the adapter.
		// With neither changed, only the label is refreshed.
		int old_refine_type = LantaTec.RuntimeData.FormationPanzerSortTypeRefine;
		int old_sort_type = LantaTec.RuntimeData.FormationPanzerSortTypePanzer;
		LantaTec.RuntimeData.FormationPanzerSortTypeRefine = refine_type;
		LantaTec.RuntimeData.FormationPanzerSortTypePanzer = sort_type;

		if (old_refine_type != refine_type)
		{ // リフレーのタイプが変更になったら、リストを作り普す。
			CreateList(true);
		}
		else if (old_sort_type != sort_type)
		{
			if (m_Adapter != null)
			{
				m_Adapter.Sort(FormationPanzerCompositionListItem.Compare);
			}
		}
		UILabelExtension.SafeText(m_LabelSortButton, GetSortTypeName(LantaTec.RuntimeData.FormationPanzerSortTypePanzer));
	}

	public void OnClickButtonListItem(LantaTec.PanzerData data)
	{
		// Compares the team's current panzer with the tapped one, and enables decide on the first
		// tap.
		if( m_Status != null )
		{
			m_Status.SetData(m_PanzerData, data);
		}

		if( m_ButtonDecide != null )
		{
			if(m_ButtonDecide.isEnabled == false)
			{
				m_ButtonDecide.SetEnableAll(true);
			}
		}
	}

	private void OnLongPressListItem(LantaTec.PanzerData data)
	{
		// Stores the pressed panzer through SetDetailPanzer, then asks the scene to open another
		// menu with m_CtrlParam.
		m_CtrlParam.SetDetailPanzer(data, 3);
		var scene = DrariLia.SceneBase.Instance as FormationScene;
		scene.OpenMenuAnimWait(13, m_CtrlParam, true, true);
	}

	private void OnClickButtonBack()
	{
		// An enabled decide button means a row was tapped but not confirmed, so a yes/no dialog is
		// shown first. The dialog is placed under the front camera's "Panel" when one is found.
		if (m_ButtonDecide != null && m_ButtonDecide.isEnabled)
		{ // 決定ボタンがアクティブだったら確認画面だす
			if (m_Dialog == null)
			{
				var frontCamera = DrariLia.SceneBase.Instance.FrontCamera();
				m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eYesNo, "DialogWindowYesNo", frontCamera != null ? frontCamera.transform.Find("Panel") : null);
			}

			string title = DrariLia.TextData.GetText("Formation", 60310);
			string message = DrariLia.TextData.GetText("Formation", 60311);
			m_Dialog.SetData(title, message);

			m_Dialog.ButtonFunction = OnClickDialogButtonBack;
			m_Dialog.SetButtonText(
				DrariLia.TextData.GetText("System", 10104),
				DrariLia.TextData.GetText("System", 10103));
			m_Dialog.Open();
		}
		else
		{ // 普通に前の画面に戻る
			DrariLia.CMNBehaviour<FrontMenu>.Instance.Header.ButtonBackFunction = null;
			DrariLia.SceneBase.Instance.ChangeBackHistory(true);
		}
	}

	private void OnClickDialogButtonBack(int result)
	{
		// Result 1 leaves the screen exactly as the plain back path does; 0 or any other value
		// keeps the screen open.
		if (result == 1)
		{
			DrariLia.CMNBehaviour<FrontMenu>.Instance.Header.ButtonBackFunction = null;
			DrariLia.SceneBase.Instance.ChangeBackHistory(true);
		}
		else if (result == 0)
		{
		}
	}


	public LantaTec.SortParam[] GetSortParamCheckBox(int type)
	{
		// Builds the three refine options and marks the first one whose type equals the argument;
		// a value that matches none leaves every option unselected.
		int length = 3;
		LantaTec.SortParam[] param = new LantaTec.SortParam[length];

		param[0] = new LantaTec.SortParam((int)LantaTec.ESortTypeRefine.eMaxHp, DrariLia.TextData.GetText("Common", 23000)); // HPに問題なし
		param[1] = new LantaTec.SortParam((int)LantaTec.ESortTypeRefine.eDeckModel, DrariLia.TextData.GetText("Common", 23015)); // デッキ未所属のみ
		param[2] = new LantaTec.SortParam((int)LantaTec.ESortTypeRefine.eAffiliation, DrariLia.TextData.GetText("Common", 23016)); // 他編成未所属のみ

		for (int i = 0; i < length; ++i)
		{
			if (param[i].type == type)
			{
				param[i].select = true;
				break;
			}
		}
		return param;
	}

	public static LantaTec.SortParam[] GetSortParamButton(int type)
	{
		// Builds the eleven sort options, marking the selected one by the same rule as
		// GetSortParamCheckBox.
		int length = 11;
		LantaTec.SortParam[] param = new LantaTec.SortParam[length];

		param[0] = new LantaTec.SortParam((int)LantaTec.ESortTypePanzer.eDate, DrariLia.TextData.GetText("Common", 23100));			// 所持時間順
		param[1] = new LantaTec.SortParam((int)LantaTec.ESortTypePanzer.eRank, DrariLia.TextData.GetText("Common", 23110));			// Lv順
		param[2] = new LantaTec.SortParam((int)LantaTec.ESortTypePanzer.eCost, DrariLia.TextData.GetText("Common", 23111));			// コスト順
		param[3] = new LantaTec.SortParam((int)LantaTec.ESortTypePanzer.eHp, DrariLia.TextData.GetText("Common", 23112));			// HP順
		param[4] = new LantaTec.SortParam((int)LantaTec.ESortTypePanzer.eAttack, DrariLia.TextData.GetText("Common", 23113));		// 火力順
		param[5] = new LantaTec.SortParam((int)LantaTec.ESortTypePanzer.eDefense, DrariLia.TextData.GetText("Common", 23114));		// 装甲順
		param[6] = new LantaTec.SortParam((int)LantaTec.ESortTypePanzer.eLoadSpeed, DrariLia.TextData.GetText("Common", 23115));	// 装填速度順
		param[7] = new LantaTec.SortParam((int)LantaTec.ESortTypePanzer.eEvade, DrariLia.TextData.GetText("Common", 23116));		// 回避順
		param[8] = new LantaTec.SortParam((int)LantaTec.ESortTypePanzer.eMove, DrariLia.TextData.GetText("Common", 23117));		// 移動力順
		param[9] = new LantaTec.SortParam((int)LantaTec.ESortTypePanzer.eAptitude, DrariLia.TextData.GetText("Common", 23138));		// 図鑑番号順
		param[10] = new LantaTec.SortParam((int)LantaTec.ESortTypePanzer.eModelID, DrariLia.TextData.GetText("Common", 23136));		// 車体IDでまとめる

		for (int i = 0; i < length; ++i)
		{
			if (param[i].type == type)
			{
				param[i].select = true;
				break;
			}
		}
		return param;
	}


	public static string GetSortTypeName(int type)
	{
		// Gives the sort button's label for a type; a type with no case returns an empty string.
		// eAptitude uses the same text id as its entry in GetSortParamButton.
		string name = string.Empty;
		switch ((LantaTec.ESortTypePanzer)type)
		{
			case LantaTec.ESortTypePanzer.eDate:
				name = DrariLia.TextData.GetText("Common", 23300);
				break;
			case LantaTec.ESortTypePanzer.eRank:
				name = DrariLia.TextData.GetText("Common", 23310);
				break;
			case LantaTec.ESortTypePanzer.eCost:
				name = DrariLia.TextData.GetText("Common", 23311);
				break;
			case LantaTec.ESortTypePanzer.eHp:
				name = DrariLia.TextData.GetText("Common", 23312);
				break;
			case LantaTec.ESortTypePanzer.eAttack:
				name = DrariLia.TextData.GetText("Common", 23313);
				break;
			case LantaTec.ESortTypePanzer.eDefense:
				name = DrariLia.TextData.GetText("Common", 23314);
				break;
			case LantaTec.ESortTypePanzer.eLoadSpeed:
				name = DrariLia.TextData.GetText("Common", 23315);
				break;
			case LantaTec.ESortTypePanzer.eEvade:
				name = DrariLia.TextData.GetText("Common", 23316);
				break;
			case LantaTec.ESortTypePanzer.eMove:
				name = DrariLia.TextData.GetText("Common", 23317);
				break;
			case LantaTec.ESortTypePanzer.eAptitude:
				name = DrariLia.TextData.GetText("Common", 23138);
				break;
			case LantaTec.ESortTypePanzer.eModelID:
				name = DrariLia.TextData.GetText("Common", 23343);
				break;
		}
		return name;
	}
}
