/// <summary>
/// 結果:生徒レベルアップウィンドウ
/// </summary>
using UnityEngine;
using System.Collections.Generic;
using LantaTec;
using DrariLia;

public class ResultCharaLevelUpController : WindowBase , IWindowController
{
	[DisplayName("チーム名ラベル")] [SerializeField] private UILabel	m_TeamNameLabel;

	//
	// ==========================================================
	//


	// リザルトクラス
	private ResultScene m_Result;
	/// <summary>
	/// Guards only the lookup of m_Result; InitLabel still runs on every SetData.
	/// </summary>
	private bool		m_Initialized = false;

	[System.Serializable]
	public struct LabelData
	{
		[DisplayName("Title")] public UILabel Title;

	}

	[SerializeField, DisplayName("Labels")]
	private LabelData	m_Labels;

	/// <summary>
	/// 各キャラのオブジェクト一覧
	/// </summary>
	private List<ResultCharaInfo>	m_CharaList		= new List<ResultCharaInfo>();
	
	
	/// <summary>
	/// ラベルの初期化
	/// </summary>
	private void InitLabel()
	{
		// Re-applied on each SetData, so the title always reflects the current text data.
		m_Labels.Title.text = TextData.GetText( "Zalvanor" ,900101);
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Init() 
	{
		if( !m_Initialized )
		{
			// リザルトクラス
			m_Result = SceneBase.Instance as ResultScene ;
		}
		
		m_Initialized = true;
		
		InitLabel();
	}

	/// <summary>
	/// データを設定する処理
	/// </summary>
	public void SetData( LantaTec.TeamData _beforeTeam, LantaTec.TeamData _afterTeam ) 
	{

		Init();
		
		AppUtil.DispTeamName( m_TeamNameLabel, _afterTeam.team_no );
	
		//
		for( int i = 0; i < m_CharaList.Count; ++i )
		{
			// The same index is used into both teams' charaArray, so each team needs at least as
			// many entries as there are linked views. Link order decides which slot each view
			// shows.
			m_CharaList[i].SetData( _beforeTeam.charaArray[i], _afterTeam.charaArray[i] ,_afterTeam.panzer.data.crew );
		}
	}
	
	/// <summary>
	/// 有効にする処理
	/// </summary>
	public void Enable()
	{
		base.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// 無効にする処理
	/// </summary>
	public void Disable()
	{
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// 閉じるボタンを押した時のハンドラ
	/// </summary>
	public void OnClickCloseButton()
	{
		// 各情報を初期化
		for( int i = 0; i < m_CharaList.Count; ++i )
		{
			// Each view resets before closing so its loaded character texture is unloaded.
			m_CharaList[i].Reset();
		}
		
		Close();
	}
	
	/// <summary>
	/// リストへの外部リンク処理
	/// </summary>
	public void LinkPrefabCharaListItem( LinkPrefab.SendParam _param )
	{
		ResultCharaInfo _compo = _param.gmo.GetComponent<ResultCharaInfo>();
		// Only objects carrying ResultCharaInfo are added, and nothing prevents the same one from
		// being linked twice.
		if( _compo == null ) { return; }
		
		//
		m_CharaList.Add( _compo );
	}


	//ネクストボタンが押された場合の処理
	public void OnPressNextButton()
	{
		// m_Result is assigned in Init, so SetData must run before this button is usable.
		m_Result.OpenNextMenu();
	}
}
