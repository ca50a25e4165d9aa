/*
 * Lets the player choose which character fills one seat of a team in a formation. SetData takes
 * the server character list and the edit parameters, marks each character already placed in the
 * temporary platoon, shows the seat's current character and team stats, and builds a filtered
 * list. Tapping a list item previews the stat change and enables Decide. Decide writes the choice
 * into the team, swapping with any team that already held that card, then a coroutine waits for
 * the voice to load, plays it and goes back. The sort dialog and the back button both read and
 * write the shared selection state.
 */
using System.Collections;
using System.Collections.Generic;
using DrariLia;
using UnityEngine;
using LantaTec;

public class FormationCharaCompositionController : AppWindowBase, IWindowController
{
	[DisplayName("ListItemAdapter"), SerializeField]
	private ListItemAdapter m_Adapter;

	[DisplayName("CharaIcon"), SerializeField]
	private CharaIcon m_CharaIcon;

	[DisplayName("FormationCharaCompositionInfo"), SerializeField]
	private FormationCharaCompositionInfo m_Status;

	[DisplayName("ソートボタンラベル"), SerializeField]
	private UILabel m_LabelSortButton;

	[DisplayName("決定ボタン"), SerializeField]
	private UIButton m_ButtonDecide;

	[DisplayName("Nothing(GameObject)"), SerializeField]
	private GameObject m_ObjNothing;

	/// <summary>
	/// Found in Awake among the children of m_ObjNothing; stays null when that object is not
	/// assigned.
	/// </summary>
	private UILabel m_LabelNothing;

	[DisplayName("Tip_1"), SerializeField]
	UILabel TipLabel_1;

	[DisplayName("Tip_2"), SerializeField]
	UILabel TipLabel_2;

	private FormationScene.FormationServerData m_ServerData;

	private FormationScene.FormationCtrlParam m_CtrlParam;

	private CmnSortController m_CtrlSort;

	private AppDialog m_Dialog;

	/// <summary>
	/// Only rebuilt when a character is seated, so with an empty seat SetData registers the path
	/// left by the previous call (empty on first use).
	/// </summary>
	private string m_IconCharaTexPath = string.Empty;

	/// <summary>
	/// Character currently in the seat being edited, taken from the edit parameters; null means the
	/// seat is empty, which changes the filtering, preview and decide logic below.
	/// </summary>
	private CharaData m_CharaData;

	private void InitLabels()
	{
		TipLabel_1.text =
			DrariLia.TextData.GetText("Zalvanor", 900089);
		TipLabel_2.text =
			DrariLia.TextData.GetText("Zalvanor", 900090);
	}

	public override void Awake()
	{
		base.Awake();

		if ( m_ObjNothing != null ){
			m_LabelNothing = m_ObjNothing.GetComponentInChildren<UILabel>();
		}

		InitLabels();
	}

	// 表示の有効化
	public void Enable()
	{
		gameObject.SetActive(true);
	}

	// 表示の無効化
	public void Disable()
	{
		gameObject.SetActive(false);
	}

	// 編成中のキャラを処理
	private void SetAffiliationPlatoon()
	{
		// Returning here leaves both the flags and the overlap dictionary exactly as an earlier
		// call set them.
		if (m_ServerData == null)
		{
			return;
		}
		foreach (KeyValuePair<int, CharaData> pair in m_ServerData.m_DictChara)
		{
			pair.Value.IsAffiliationPlatoon = false;
		}

		var scene = DrariLia.SceneBase.Instance as FormationScene;

		if (scene.m_CtrlParam.m_DictCharaOverlap == null)
		{
			scene.m_CtrlParam.m_DictCharaOverlap = new Dictionary<int, int>();
		}

		scene.m_CtrlParam.m_DictCharaOverlap.Clear();


		// 編成から選んだキャラをmodelで探す
		PlatoonData platoon = m_CtrlParam.m_PlatoonTempData;

		if (platoon != null)
		{
			foreach (TeamData team in platoon.teamArray){
				foreach (TeamCharaData chara in team.charaArray){
					if (!chara.IsEmpty){

						// card_idキー
						int key = chara.data.card_id;

						if (m_ServerData.m_DictChara.ContainsKey(key))
						{
							m_ServerData.m_DictChara[key].IsAffiliationPlatoon = true;

							if (scene.m_CtrlParam.m_DictCharaOverlap.ContainsKey(chara.data.character_id))
							{
								scene.m_CtrlParam.m_DictCharaOverlap[chara.data.character_id]++;
							}
							else
							{
								scene.m_CtrlParam.m_DictCharaOverlap.Add(chara.data.character_id,1);
							}

						}
					}
				}
			}
		}
	}

	// 表示情報の設定
	public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
	{
		FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;

		SettingMenu();

		// These must be assigned before SetAffiliationPlatoon and CreateList, because both read
		// them.
		m_ServerData = serverData;
		m_CtrlParam = ctrlParam;
		m_CharaData = m_CtrlParam.m_CharaData;

		// 戻るボタン用イベントの設定
		if (CMNBehaviour<FrontMenu>.Instance != null)
		{
			CMNBehaviour<FrontMenu>.Instance.Header.ButtonBackFunction = () =>
			{
				OnClickButtonBack();
			};
		}

		// Must run before CreateList, since the eAffiliationPlatoon filter reads the flags it
		// sets.
		SetAffiliationPlatoon();

		// 画像
		if (m_CharaIcon != null)
		{
			m_CharaIcon.SetData(m_CtrlParam.m_SeatData, m_CharaData, null);
			if ( null != m_CharaData ){
				m_IconCharaTexPath = AppUtil.GetPathCharaTexture(m_CharaData.resource, ECharaTextureType.eFull, m_CharaData.resource_type);
			}
			scene.RegisterUseTextureList(m_CharaIcon.IconTexture, m_IconCharaTexPath);
		}
		// ステータス
		if (m_Status != null)
		{
			m_Status.SetData(m_CharaData, m_CtrlParam.m_TeamData);
		}

		// リスト
		CreateList(m_CtrlParam.m_ClearCharaCustom);
		// The clear request is used once, so later rebuilds keep the adapter's items unless asked
		// again.
		m_CtrlParam.m_ClearCharaCustom = false;

		m_LabelSortButton.SafeText(GetSortTypeName(RuntimeData.FormationCharaSortTypeChara));

		// 決定ボタン
		if (m_ButtonDecide != null)
		{
			// Decide stays disabled until a list item is clicked, and OnClickButtonBack reads this
			// state to decide whether to confirm.
			m_ButtonDecide.SetEnableAll(false);
		}
		// 配置画面初回チュートリアル
		if (AppUtil.IsNeedTutorial(global::TutorialSystem.TYPE.kMonoSelection))
		{
			PlayTutorial(global::TutorialSystem.TYPE.kMonoSelection, "formation_chara");
		}
	}

	/// <summary>
	/// Builds the candidate list from the server characters and the current refine type. Characters
	/// with forbidden_formation are always dropped. The refine rules only differ from "show
	/// everything" when a character is seated, except for eAffiliationPlatoon. Every Data entry
	/// gets the same platoon, the seated card_id (or -1) and the click and long-press handlers.
	/// </summary>
	private void CreateList(bool clear)
	{
		if (m_Adapter != null)
		{
			PlatoonData platoon = m_CtrlParam.m_PlatoonTempData;
			
			if (clear)
			{
				m_Adapter.Clear();
			}

			List<CharaData> list = new List<CharaData>();
			int refine = RuntimeData.FormationCharaSortTypeRefine;
			foreach (KeyValuePair<int, CharaData> pair in m_ServerData.m_DictChara)
			{
				CharaData c = pair.Value;
				if (c != null && !c.forbidden_formation)
				{
					bool flag = true;

					// With a seated character, a card of another character is hidden when its card
					// is not in the platoon but another card of the same character is and overlap
					// is disabled. Among cards of the seated character, only the seated card
					// itself is hidden.
					if (refine == (int)ESortTypeRefine.eUnusedChara)
					{
						if (m_CharaData != null && m_CharaData.character_id != c.character_id)
						{
							bool isOverlap = false;

							if (AppUtil.FindPlatoonCardID(platoon, c.card_id) == null)
							{
								if ( !m_ServerData.overlap_enable &&
									 AppUtil.FindPlatoonCharacterID(platoon, c.character_id) != null)
								{
									isOverlap = true;
								}
							}

							if (isOverlap)
							{
								flag = false;
							}
						}
						else
						if (m_CharaData != null && m_CharaData.card_id == c.card_id)
						{
							flag = false;
						}
					}
					else
					if (refine == (int)ESortTypeRefine.eAffiliationPlatoon)
					{
						// Keeps only characters that SetAffiliationPlatoon did not mark as placed.
						flag = !c.IsAffiliationPlatoon;
					}
					else
					if (refine == (int)ESortTypeRefine.eOtherPlatoonChara)
					{

						// Same rule as eUnusedChara, except that the overlap_enable setting is
						// ignored here.
						if (m_CharaData != null && m_CharaData.character_id != c.character_id)
						{
							bool isOverlap = false;

							if (AppUtil.FindPlatoonCardID(platoon, c.card_id) == null)
							{
								if (AppUtil.FindPlatoonCharacterID(platoon, c.character_id) != null)
								{
									isOverlap = true;
								}
							}

							if (isOverlap)
							{
								flag = false;
							}
						}
						else
						if (m_CharaData != null && m_CharaData.card_id == c.card_id)
						{
							flag = false;
						}
					}

					if (flag) // 条件を通ったら追加する
					{
						list.Add(c);
					}
				}
			}

			// A null entry is put first as the "remove" item unless the seat is indispensable on a
			// leader or flagged team. Only in that case can the list be empty.
			if ((m_CtrlParam.m_TeamData.IsLeader || m_CtrlParam.m_TeamData.Flag) && m_CtrlParam.m_SeatData.indispensable)
			{
			}else{
				list.Insert(0,null);
			}

			int len = list.Count;
			if (len > 0)
			{
				FormationCharaCompositionListItem.Data[] array = new FormationCharaCompositionListItem.Data[len];
				for (int i = 0; i < len; i++)
				{
					CharaData data = list[i];

					{
					    // The null entry becomes the removal item; OnClickButtonListItem and
					    // OnClickButtonDecide treat null data as taking the seated character off.
					    if (null == data)
						{
							array[i].removed = true;
						} else {
							array[i].removed = false;
						}

						array[i].platoonData = m_CtrlParam.m_PlatoonTempData;
						array[i].data = data;
						array[i].card_id = m_CharaData?.card_id ?? -1;
						array[i].selected = false;
						array[i].onClickButton = OnClickButtonListItem;
						array[i].onLongPress = OnLongPress;
					}
				}

				// Items are ordered by FormationCharaCompositionListItem.Compare.
				m_Adapter.Create<FormationCharaCompositionListItem.Data>(array, FormationCharaCompositionListItem.Compare);
				m_ObjNothing.SafeActive(false);
			}
			else
			{
				m_ObjNothing.SafeActive(true);
				m_LabelNothing.SafeText(DrariLia.TextData.GetText("Formation", 60501));
				m_Adapter.Clear();
			}
		}
	}

	/// <summary>
	/// Previews the selection without changing the real team: it copies the team twice, changes
	/// only "after", and lets m_Status show before → after. If the chosen card already sits in this
	/// team, the seated character moves to that card's seat before the chosen card takes the edited
	/// seat. For example, when A is seated and B sits at seat type 2, A goes to seat 2 and B to the
	/// edited seat. When no character is seated, the chosen card is only lifted from its old seat.
	/// </summary>
	private void OnClickButtonListItem(CharaData data, bool remove)
	{
		if (m_Status != null)
		{
			TeamData before = new TeamData();
			before.Copy(m_CtrlParam.m_TeamData);

			TeamData after = new TeamData();
			after.Copy(m_CtrlParam.m_TeamData);

			if (data != null)
			{
				TeamCharaData findChara = null;
				if (data != null && after != null && after.charaArray != null && after.charaArray.Length > 0)
				{
					findChara = System.Array.Find<TeamCharaData>(after.charaArray, x => x.data != null && x.data.card_id == data.card_id);
				}

				if (m_CharaData != null)
				{
					after.TakeDown(m_CharaData.card_id);

					if (findChara != null)
					{
						int iSeatType = findChara.seat_type;
						after.TakeDown(findChara.data.card_id);
						after.TakeOnBoard(m_CharaData, iSeatType);
					}
				}
				else
				{
					if (findChara != null)
					{
						after.TakeDown(findChara.data.card_id);
					}
				}

				after.TakeOnBoard(data, (int)m_CtrlParam.m_SeatType);
			}
			else
			{
				// Null data is the removal item, so the preview just takes the seated character
				// down.
				if (m_CharaData != null)
				{
					after.TakeDown(m_CharaData.card_id);
				}
			}

			m_Status.SetData(m_CharaData, before, after);
		}

		// Decide is enabled even when m_Status is missing.
		if (m_ButtonDecide != null && !m_ButtonDecide.isEnabled)
		{
			m_ButtonDecide.SetEnableAll(true);
		}
	}

	/// <summary>
	/// Creates the sort prefab the first time and reuses it afterwards. A half-transparent black
	/// background is created on its parent panel each time the dialog opens.
	/// </summary>
	public void OnClickButtonSort()
	{
		GameObject obj = null;
		if (m_CtrlSort == null)
		{
			FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
			obj = scene.CreateLinkPrefab("CmnSort");
			m_CtrlSort = obj.GetComponent<CmnSortController>();
		}
		else
		{
			obj = m_CtrlSort.gameObject;
		}

		GameObject panel = obj.transform.parent.gameObject;

		m_CtrlSort.SetData( GetSortParamCheckBox(RuntimeData.FormationCharaSortTypeRefine), GetSortParamButton(RuntimeData.FormationCharaSortTypeChara), OnClickButtonSortDecide);
		m_CtrlSort.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f), panel);
		m_CtrlSort.Open();
	}

	/// <summary>
	/// Stores the new choices in RuntimeData. A change of refine type rebuilds the list, clearing
	/// the adapter, and disables Decide because the earlier selection is gone. A change to the sort
	/// key alone re-sorts the existing items in place.
	/// </summary>
	private void OnClickButtonSortDecide(int refine_type, int sort_type)
	{
		int iRefine = RuntimeData.FormationCharaSortTypeRefine;
		int iSort 	= RuntimeData.FormationCharaSortTypeChara;

		RuntimeData.FormationCharaSortTypeRefine 	= refine_type;
		RuntimeData.FormationCharaSortTypeChara 	= sort_type;

		if (iRefine != refine_type){
			CreateList(clear: true);
			if (m_ButtonDecide != null)
			{
				m_ButtonDecide.SetEnableAll(false);
			}
		}
		else if (iSort != sort_type && m_Adapter != null){
			m_Adapter.Sort<FormationCharaCompositionListItem.Data>( FormationCharaCompositionListItem.Compare );
		}

		m_LabelSortButton.SafeText(GetSortTypeName(RuntimeData.FormationCharaSortTypeChara));
	}

	/// <summary>
	/// Takes the first selected list item. When nothing is selected, or the removal item is
	/// selected, data stays null and null is placed in the seat.
	/// </summary>
	public void OnClickButtonDecide()
	{
		CharaData data = null;

		for (int i = 0, max = m_Adapter.ItemCount; i < max; i++)
		{
			FormationCharaCompositionListItem.Data tmp = (FormationCharaCompositionListItem.Data)m_Adapter[i];
			if (tmp.selected)
			{
				data = tmp.data;
				break;
			}
		}

		PlatoonData platoon = m_CtrlParam.m_PlatoonTempData;
		TeamData teamData = m_CtrlParam.m_TeamData;

		TeamData overlapTeamData = null;
		TeamCharaData overlapCharaData = null;
		// Finds the team and seat entry in the platoon that already hold the chosen card, stopping
		// at the first match.
		if (null != data )
		{
			foreach (var team in platoon.teamArray)
			{
				if (team != null && team.charaArray != null)
				{
					foreach (var chara in team.charaArray)
					{
						if (chara != null && chara.data != null)
						{
							if (chara.data.card_id == data.card_id)
							{
								overlapCharaData = chara;
								overlapTeamData = team;
								break;
							}
						}
					}
				}

				if (overlapCharaData != null && overlapTeamData != null)
				{
					break;
				}
			}
		}
		var arrayCount = teamData.charaArray.Length;
		for (var i = 0; i < arrayCount; i++)
		{
			// With a seated character, the entry at the edited seat type is replaced. Any team
			// that held the chosen card gets the seated character in that card's seat, so the two
			// swap places.
			if (m_CharaData != null)
			{
				if (teamData.charaArray[i].data != null){
					if (teamData.charaArray[i].seat_type == (int)m_CtrlParam.m_SeatType)
					{
						if (overlapTeamData != null && overlapCharaData != null)
						{
							foreach (var chara in overlapTeamData.charaArray)
							{
								if (chara != null && !chara.IsEmpty)
								{
									if (chara.seat_type == overlapCharaData.seat_type)
									{
										chara.data = m_CharaData;
										break;
									}
								}
							}
						}
						teamData.TakeOnBoard(i, data, (int)m_CtrlParam.m_SeatType);
						break;
					}
				}
			}
			else
			{
				// With an empty seat, the chosen card goes into the first empty entry and is taken
				// off the team it came from, since there is no character to give back.
				if (teamData.charaArray[i].IsEmpty)
				{
					if (overlapTeamData != null && overlapCharaData != null)
					{
						overlapTeamData.TakeDown(overlapCharaData.data.card_id);
					}

					teamData.TakeOnBoard(i, data, (int)m_CtrlParam.m_SeatType);
					break;
				}
			}
		}

		// Marks the team as edited for the rest of the formation scene.
		m_CtrlParam.m_EditTeamFlag = true;

		// ボイス読込確認と監視コルーチンを通す
		var scene = DrariLia.SceneBase.Instance as FormationScene;
		// Started on the scene, not on this window, so it keeps running even if Disable
		// deactivates this GameObject.
		scene.StartCoroutine(yieldWaitLoadVoice(data));
	}
	/// <summary>
	/// If the custom voice is not ready but a load is pending, input is locked and a loading
	/// indicator is shown while it waits on both pending loads. After that it plays the chosen
	/// character's voice for the seat. It then goes back in history in every case, including
	/// removal.
	/// </summary>
	IEnumerator yieldWaitLoadVoice(CharaData _chara)
	{
		var scene = DrariLia.SceneBase.Instance as FormationScene;

		if( null != _chara ){
			if ( m_CtrlParam.m_CustomVoice == null ){
				if( m_CtrlParam.m_WaitLoadCustomVoice != null || m_CtrlParam.m_LoadCustomVoice != null ){
					scene.LockInput();
					CMNBehaviour<AppSystem>.Instance.ShowLoading(false);

					yield return m_CtrlParam.m_WaitLoadCustomVoice;
					yield return m_CtrlParam.m_LoadCustomVoice;
					// Cleared so a later decide does not wait on a load that has already finished.
					m_CtrlParam.m_LoadCustomVoice = null;

					CMNBehaviour<AppSystem>.Instance.HideLoading(false);
					scene.UnLockInput();
				}
			}
			if ( m_CtrlParam.m_CustomVoice != null ){
				FormationCharaVoiceList voice = m_CtrlParam.m_CustomVoice.GetVoiceList(_chara.voice_resource);
				if (voice != null){
					voice.Play(m_CtrlParam.m_SeatType, -1, true, 1f);
				}
			}
		}

		scene.ChangeBackHistory(true);
	}
	/// <summary>
	/// Sets the long-pressed character as the detail target and opens the detail menu with the same
	/// edit parameters.
	/// </summary>
	private void OnLongPress(CharaData data)
	{
		m_CtrlParam.SetDetailChara(data, false);
		FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
		scene.OpenMenuAnimWait(FormationScene.ECreateMenuType.eFormationCharaDetail, m_CtrlParam);
	}

	// 戻るボタン
	private void OnClickButtonBack()
	{
		// An enabled Decide button means a selection was made but not confirmed, so leaving asks
		// for confirmation first. Without a selection it goes straight back.
		if (m_ButtonDecide != null && m_ButtonDecide.isEnabled)
		{
			// The dialog is created once and reused. It is placed under the front camera's "Panel"
			// child when a front camera exists.
			if (m_Dialog == null)
			{
				Camera trunCamera = DrariLia.SceneBase.Instance.FrontCamera();
				m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eYesNo, "DialogWindowYesNo", (trunCamera==null)? null : trunCamera.transform.Find("Panel"));
			}

			string title 	= DrariLia.TextData.GetText("Formation", 60310);
			string message 	= DrariLia.TextData.GetText("Formation", 60311);

			m_Dialog.SetData(title, message);
			m_Dialog.ButtonFunction = OnClickDialogButtonBack;
			m_Dialog.SetButtonText(
				DrariLia.TextData.GetText("System", 10104),
				DrariLia.TextData.GetText("System", 10103)
			);

			m_Dialog.Open();
		}
		else
		{
			DrariLia.SceneBase.Instance.ChangeBackHistory(true);
		}
	}
	/// <summary>
	/// Only result 1 leaves; any other result keeps the window open with its selection.
	/// </summary>
	private void OnClickDialogButtonBack(int result)
	{
		if (result == 1)
		{
			DrariLia.SceneBase.Instance.ChangeBackHistory(true);
		}
	}

	// ソートリストデータ取得
	public SortParam[] GetSortParamCheckBox(int type)
	{
		int max = 3;
		SortParam[] array = new SortParam[max];
		array[0] = new SortParam( (int)ESortTypeRefine.eAllChara, 	 DrariLia.TextData.GetText("Common", 23000));
		array[1] = new SortParam( (int)ESortTypeRefine.eUnusedChara, DrariLia.TextData.GetText("Common", 23001));
		array[2] = new SortParam( (int)ESortTypeRefine.eAffiliationPlatoon, DrariLia.TextData.GetText("Common", 23016));

		for (int i = 0; i < max; i++)
		{
			if (array[i].type == type)
			{
				array[i].select = true;
				break;
			}
		}
		return array;
	}
	/// <summary>
	/// Offers twelve sort keys and marks the entry equal to type. If none matches, none is
	/// selected.
	/// </summary>
	public SortParam[] GetSortParamButton(int type)
	{
		int max = 12;
		SortParam[] array = new SortParam[max];
		array[0] = new SortParam( (int)ESortTypeChara.eDate, 		DrariLia.TextData.GetText("Common", 23100)); // "取得日"
		array[1] = new SortParam( (int)ESortTypeChara.eLevel, 		DrariLia.TextData.GetText("Common", 23101)); // "レベル"
		array[2] = new SortParam( (int)ESortTypeChara.eCost, 		DrariLia.TextData.GetText("Common", 23102)); // "コスト"
		array[3] = new SortParam( (int)ESortTypeChara.eLeaderSkill, DrariLia.TextData.GetText("Common", 23103)); // "リーダースキルLv"
		array[4] = new SortParam( (int)ESortTypeChara.eTeamSkill, 	DrariLia.TextData.GetText("Common", 23104)); // "中隊スキルLv"
		array[5] = new SortParam( (int)ESortTypeChara.eAttack, 		DrariLia.TextData.GetText("Common", 23105)); // "攻撃力"
		array[6] = new SortParam( (int)ESortTypeChara.eEvade, 		DrariLia.TextData.GetText("Common", 23106)); // "回避力"
		array[7] = new SortParam( (int)ESortTypeChara.eHit, 		DrariLia.TextData.GetText("Common", 23107)); // "命中力"
		array[8] = new SortParam( (int)ESortTypeChara.eDefense,		DrariLia.TextData.GetText("Common", 23109)); // "装甲力"
		array[9] = new SortParam( (int)ESortTypeChara.eLoadSpeed, 	DrariLia.TextData.GetText("Common", 23108)); // "装填速度"
		array[10] = new SortParam( (int)ESortTypeChara.eUniqueIDUp,	DrariLia.TextData.GetText("Common", 23135)); // "確定打開Lv"
		array[11] = new SortParam( (int)ESortTypeChara.eRankDown, 	DrariLia.TextData.GetText("Common", 23140)); // "最大解放階級"
		
		for (int i = 0; i < max; i++)
		{
			if (array[i].type == type)
			{
				array[i].select = true;
				break;
			}
		}
		return array;
	}

	/// <summary>
	/// Returns an empty string for a type that is not among the twelve cases.
	/// </summary>
	public string GetSortTypeName(int type)
	{
		string name = string.Empty;
		switch (type)
		{
			case (int)ESortTypeChara.eDate:	name = DrariLia.TextData.GetText("Common", 23300); break; // "取得日";
			case (int)ESortTypeChara.eLevel:		name = DrariLia.TextData.GetText("Common", 23301); break; // "レベル";
			case (int)ESortTypeChara.eCost:		name = DrariLia.TextData.GetText("Common", 23302); break; // "コスト";
			case (int)ESortTypeChara.eLeaderSkill:		name = DrariLia.TextData.GetText("Common", 23303); break; // "リーダースキルLv";
			case (int)ESortTypeChara.eTeamSkill:	name = DrariLia.TextData.GetText("Common", 23304); break; // "中隊スキルLv";
			case (int)ESortTypeChara.eAttack:		name = DrariLia.TextData.GetText("Common", 23305); break; // "攻撃力";
			case (int)ESortTypeChara.eEvade:		name = DrariLia.TextData.GetText("Common", 23306); break; // "回避力";
			case (int)ESortTypeChara.eHit:			name = DrariLia.TextData.GetText("Common", 23307); break; // "命中力";
			case (int)ESortTypeChara.eDefense:		name = DrariLia.TextData.GetText("Common", 23308); break; // "装甲力";
			case (int)ESortTypeChara.eLoadSpeed:	name = DrariLia.TextData.GetText("Common", 23309); break; // "装填速度";
			case (int)ESortTypeChara.eUniqueIDUp:	name = DrariLia.TextData.GetText("Common", 23342); break; // "確定打開Lv";
			case (int)ESortTypeChara.eRankDown:		name = DrariLia.TextData.GetText("Common", 23347); break; // "最大解放階級";
		}
		return name;
	}
}
