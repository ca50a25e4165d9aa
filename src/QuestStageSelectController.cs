/*
 * Lists the stages of the scene's selected area as list items, and shows the area name and a
 * warning telop for limited stages. Picking a stage stores its ID in the scene parameters and asks
 * the scene to open menu 3.
 */
using UnityEngine;

/// <summary>
/// クエストシーンのステージ選択ウィンドウのコントローラ
/// </summary>
public class QuestStageSelectController : AppWindowBase ,  IWindowController
{
	#region プライベート変数
	private QuestScene			m_Quest;
	private ListItemAdapter		m_ListItem;
	private bool				m_Initialized	= false;
	#endregion
	
	#region 初期化
	/// <summary>
	/// Runs once and caches the list adapter and the scene. Both SetData and OnStageItemSelect call
	/// it, so neither has to run first.
	/// </summary>
	private void Init()
	{
		if (m_Initialized)
			return;

		m_ListItem = gameObject.GetComponentInChildren<ListItemAdapter>();
		m_Quest = (  DrariLia.SceneBase.Instance as QuestScene );

		m_Initialized = true;
	}
	#endregion

	#region データのセット
	/// <summary>
	/// マップ名の表示をセットする
	/// </summary>
	public void SetData()
	{
		Init();
		// Without a list adapter in the children, nothing is filled in.
		if (m_ListItem == null) return;
		m_ListItem.Clear();

		QuestScene scene = (  DrariLia.SceneBase.Instance as QuestScene );

		// マップ名の更新を行う
		m_MenuData.text = scene.SelectArea.area_name;

		// 特別ステージでは警告を出す 
		if (scene.m_SceneParam.limited)
		{
			m_TelopData.textType = "Telop";
			m_TelopData.textID = 300033;
		}

		// 設定メニューがあれば適用する
		SettingMenu();

		// ステージリストを更新する
		LantaTec.StageData[] stageArray = m_Quest.SelectArea.stageArray;
		int stageArrayNum = stageArray.Length;

		// リストアイテムを生成
		QuestStageSelectItem.Data[] itemArray = new QuestStageSelectItem.Data[stageArrayNum];
		// Every item starts unselected and shares the same click callback.
		for (int i = 0; i < stageArrayNum; i++)
		{
			LantaTec.StageData item = stageArray[i];
			QuestStageSelectItem.Data d;
			d.stage = item;
			d.clickFunc = OnStageItemSelect;
			d.selected = false;
			itemArray[i] = d;
		}

		// リストアイテムをListItemCreateに渡す
		m_ListItem.Create<QuestStageSelectItem.Data>(itemArray, null);

		//初回チュートリアル
		if (!scene.m_SceneParam.IsNumOrver && AppUtil.IsNeedTutorial(9999) && AppUtil.IsNeedTutorial(1070) && m_ListItem.ItemCount > 0)
		{
			PlayForcedTutorial("forced_quest_stage", m_ListItem.GetObject(0).gameObject, TutorialTapArrow.EType.eLeft);
		}
	}

	/// <summary>
	/// ステージ項目が選択されたとき
	/// </summary>
	/// <param name="_stage">_stage.</param>
	private void OnStageItemSelect( LantaTec.StageData _stage )
	{
		if (m_Closing || m_Opening)
			return;

		Init();
		if (  m_Quest == null ) return;
		
		// Only the stage ID is kept in the scene parameters; the stage data itself is not stored
		// here.
		m_Quest.m_SceneParam.selectStageID = _stage.stage_id;
		CMNDebug.Log( "stage:" + _stage.stage_name + " ID:" + _stage.stage_id );
		
		m_Quest.OpenMenuAnimWait( 3 , true );
	}
	#endregion

	#region Windowの有効化 / 無効化	
	public void Enable()
	{
		gameObject.SetActive(true);
	}
	
	public void Disable()
	{
		gameObject.SetActive(false);
	}
	#endregion
}
