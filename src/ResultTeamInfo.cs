using UnityEngine;
using System.Collections.Generic;
using DrariLia;

/// <summary>
/// ReusultSceneでの獲得チーム情報
/// </summary>
public class ResultTeamInfo : CMNBehaviour
{
	[DisplayName("隊長車") , SerializeField , BeginGroup("チーム")] bool m_IsLeader;
	[DisplayName("チーム名表示用ラベル") , SerializeField] UILabel m_TeamNameLabel;
	[DisplayName("チーム番号") , EndGroup , SerializeField] int m_TeamNum;
	[DisplayName("戦車情報") , SerializeField , BeginGroup("戦車"), EndGroup] PanzerIcon m_Panzer;
	[DisplayName("レベルアップ") , SerializeField , BeginGroup("キャラ"), EndGroup]ResultLevelUpIcon m_LevelUp;
	[DisplayName("チームあり") , SerializeField , BeginGroup("表示切替関連")] GameObject m_ExistObj;
	[DisplayName("チームなし") , SerializeField] GameObject m_NothingObj;
	[DisplayName("隊長車") , SerializeField] GameObject m_LeaderObj;
	[DisplayName("隊長車以外") , EndGroup , SerializeField] GameObject m_OtherObj;

	/// <summary>
	/// チームの有無
	/// </summary>
	private bool m_TeamEnable;

	/// <summary>
	/// 戦闘前のチーム
	/// </summary>
	private LantaTec.TeamData m_beforeTeam = null;
	/// <summary>
	/// 戦闘後のチーム
	/// </summary>
	private LantaTec.TeamData m_afterTeam = null;

	/// <summary>
	/// レベルアップ予定配列
	/// </summary>
	private List<LantaTec.TeamCharaData> m_LevelUpCharaList;
	
	/// <summary>
	/// レベルアップのイテレーター
	/// </summary>
	private int m_LevelUpIndex = 0;

	public System.Action<LantaTec.TeamData, LantaTec.TeamData> m_ClickFunc;
	
	/// <summary>
	/// チーム番号
	/// </summary>
	/// <value>The team no.</value>
	public int TeamNo { get { return m_TeamNum; } }

	/// <summary>
	/// レベルアップ再生待ち
	/// </summary>
	/// <value><c>true</c> if this instance is level up ready; otherwise, <c>false</c>.</value>
	public bool IsLevelUpReady{get{return m_TeamEnable == false || m_LevelUp == null || m_LevelUp.IsPlaying == false;}}
	
	/// <summary>
	/// レベルアップ再生中
	/// </summary>
	/// <value><c>true</c> if this instance is level up playing; otherwise, <c>false</c>.</value>
	public bool IsLevelUpPlaying{get{return m_TeamEnable == true && m_LevelUp != null && m_LevelUp.IsPlaying == true;}}

	/// <summary>
	/// レベルアップ終了
	/// </summary>
	/// <value><c>true</c> if this instance is level up end; otherwise, <c>false</c>.</value>
	public bool IsLevelUpEnd{get{return m_TeamEnable == false || m_LevelUpCharaList.Count <= m_LevelUpIndex;}}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		
	}

	/// <summary>
	/// データの整計
	/// </summary>
	/// <param name="_beforeTeam">Before team.</param>
	/// <param name="_afterTeam">After team.</param>
	public void SetData(LantaTec.TeamData _beforeTeam, LantaTec.TeamData _afterTeam , LantaTec.StageData _stage ,bool _leader)
	{
		m_IsLeader = _leader;
		m_beforeTeam = _beforeTeam;
		m_afterTeam = _afterTeam;
		
		m_TeamNum = _afterTeam.team_no;        
        AppUtil.DispTeamName(m_TeamNameLabel, m_TeamNum);
		
	    m_LeaderObj.SetActive(m_IsLeader);
	    m_OtherObj.SetActive(!m_IsLeader);

		// Eligibility is judged on the pre-battle team; a disabled team shows the empty view and
		// skips all level-up setup.
		m_TeamEnable = StageSelectUtil.CheckTeam(m_beforeTeam, true,  _stage);
		m_ExistObj.SetActive(m_TeamEnable);
		m_NothingObj.SetActive(!m_TeamEnable);
		
		if (m_TeamEnable == false)
		{
			return;
		}
		
		m_Panzer.SetData(m_afterTeam.panzer.data, EPanzerTextureType.eFullLD);

		if(_stage != null)
		{
			m_Panzer.SetActivePanzerTexture(StageSelectUtil.CheckTeam(m_afterTeam , true , _stage));
		}
		
		m_LevelUp.SetData();

		//レベルアップ予定のキャラクターを記憶する。
		if (m_beforeTeam != null && m_afterTeam != null)
		{
			m_LevelUpCharaList = new List<LantaTec.TeamCharaData>();
			// Loops to the longer array length, so both chara arrays must be the same length or
			// indexing the shorter one throws.
			int max = System.Math.Max (m_beforeTeam.charaArray.Length, m_afterTeam.charaArray.Length);
			for (int val=0;val<max;val++)
			{
				// ２つのレベルが変わっている時は、レベルアップ対象
				if (m_beforeTeam.charaArray[val] != null &&
					m_afterTeam.charaArray[val] != null &&
					m_beforeTeam.charaArray[val].data != null &&
					m_afterTeam.charaArray[val].data != null &&
					m_beforeTeam.charaArray[val].data.Level < m_afterTeam.charaArray[val].data.Level
				   )
				{
					// The post-battle entry is stored, so the animation shows the new level.
					m_LevelUpCharaList.Add(m_afterTeam.charaArray[val]);
				}
			}
		}
	}

	public LantaTec.TeamCharaData PlayAnim()
	{
		if (m_LevelUpCharaList == null ||
			m_LevelUpCharaList.Count <= m_LevelUpIndex ||
			m_LevelUp == null)
		{
			return null;
		}
		LantaTec.TeamCharaData chara = m_LevelUpCharaList[m_LevelUpIndex];
		// Finds the seat whose position_no matches the character's seat_type; seat is null when no
		// seat matches.
		LantaTec.SeatData seat = System.Array.Find<LantaTec.SeatData> (m_afterTeam.panzer.data.SeatArray, x => x.position_no == chara.seat_type);
		m_LevelUp.PlayAnim(chara,seat);
		
		return m_LevelUpCharaList[m_LevelUpIndex];
	}

	public void NextAnim()
	{
		// The caller advances explicitly after each animation; PlayAnim returns null once the
		// index passes the list.
		m_LevelUpIndex ++;
	}

	/// <summary>
	/// Raises the click event.
	/// </summary>
	private void OnClick()
	{
		if(m_TeamEnable == false)
		{
			return;
		}
		
		if(m_ClickFunc != null)
		{
			m_ClickFunc(m_beforeTeam , m_afterTeam);
		}
	}
}
