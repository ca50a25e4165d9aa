/*
 * Runs the leader-skill and team-skill phases of a battle: it picks which crews fire their skills,
 * plays the cut-in, applies the buffs or debuffs and shows them on screen. Each side gets a
 * TeamSkillLotList. It shuffles every crew slot with random ids and gives each slot a random roll.
 * Each turn it looks at a window of lot_count slots and lets a crew fire when its roll is below
 * the skill's effect_rate. A second list holds status-recovery skills, which fire only while a
 * matching ailment is active. Initialize must run before any other public call, because every
 * coroutine reads the lists and lot tables it builds.
 */
using System ;
using System.Linq ;
using System.Collections ;
using System.Collections.Generic ;
using UnityEngine ;
using LantaTec ;
using DrariLia ;

namespace Battle
{
	public class SkillInvoke : CMNBehaviour
	{
		/// <summary>
		/// Number of sound effects allowed for each popup position across all targets in one buff
		/// or debuff pass; see InvokeSkillEffectCore.
		/// </summary>
		private const int SE_LIMIT_PER_EFFECT = 1;

		
		/// <summary>
		/// The leader cut-in prefab is picked by the leader's group, so a leader on each side gets
		/// its own layout.
		/// </summary>
		[BeginGroup("隊長スキルカットインプレハブ")]
		[SerializeField]
		[DisplayName("左軍用")]
		[DisallowNullOrEmpty]
		private GameObject m_CutinLeaderSkillPrefabLeft ;
		
		[SerializeField]
		[DisplayName("右軍用")]
		[DisallowNullOrEmpty]
		[EndGroup]
		private GameObject m_CutinLeaderSkillPrefabRight ;

		/// <summary>
		/// Instantiated on first use into m_CutinTeamSkill and reused by both team-skill
		/// coroutines.
		/// </summary>
		[SerializeField]
		[DisplayName("チームスキルカットインプレハブ")]
		[DisallowNullOrEmpty]
		private GameObject m_CutinTeamSkillPrefab ;

		
		//cutin_team_skill_prefab
		private CutinTeamSkill m_CutinTeamSkill ;

		/// <summary>
		/// The left and right lists are kept by reference from Initialize, so GetTargetList always
		/// sees the caller's current panzer lists.
		/// </summary>
		private List<BattlePanzer> m_LeftList ;
		private List<BattlePanzer> m_RightList ;
		/// <summary>
		/// Scratch buffer that GetTargetList clears and returns on every call; a caller must finish
		/// with the result before calling it again.
		/// </summary>
		private List<BattlePanzer> m_WorkList ;
		/// <summary>
		/// Per-side lot tables; the right side may be the enemy variant, chosen in Initialize.
		/// </summary>
		private TeamSkillLotList  m_LeftLotList ;
		private TeamSkillLotList  m_RightLotList ;

		/// <summary>
		/// Sound counts per popup index, shared by the effect coroutines running at the same time
		/// in one pass; cleared at the start of each pass.
		/// </summary>
		private List<int> m_EffectSECount ;


	#region TeamSkillLotData

		/// <summary>
		/// One slot in a lottery table; crew == null marks an empty padding slot that never fires.
		/// </summary>
		public class TeamSkillLotData
		{
			public BattleCrewData	crew 	 ;
			public BattlePanzer		panzer 	 ;
			public int				id		 ;
			/// <summary>
			/// id is the random sort key and value the random roll, both set again by Reset; the
			/// slot fires only when value &lt; the skill's effect_rate.
			/// </summary>
			public int				value	 ;
			/// <summary>
			/// Only used by recovery lots: holds the status id that the skill clears, compared with
			/// an ailment's effect_type.
			/// </summary>
			public int				param1	 ;

			/// <summary>
			/// Debug text; crew and panzer are left out when null, which covers empty slots.
			/// </summary>
			public override string ToString ()
			{  
				string s = string.Empty ;
				if( null != crew  )
					s += " crew=" + crew.name + " position=" + crew.position_name ;
				if( null != panzer )
					s += " panzer=" + panzer.name ;
				s += " id=" + id + " val=" + value ;
				return s ;
			}
		}

		//デフォルトのチームスキルロットクラス.
		class TeamSkillLotList
		{
			/// <summary>
			/// TeamSkillLotData is a class, so the original and work lists share the same slot
			/// objects; Reset rewrites id and value on those shared instances.
			/// </summary>
			protected	List<TeamSkillLotData>	m_OriginalList 		= null ;
			protected	List<TeamSkillLotData>	m_WorkList 			= null ;
			protected	int 					m_WorkListIndex 	= 0 ;
			protected	int						m_LotCount 			= 0 ;

			/// <summary>
			/// Recovery lots are separate objects from the normal slots, so their rolls are
			/// independent; the work list stays null until ResetRecAilment first runs.
			/// </summary>
			protected	List<TeamSkillLotData>	m_OriginalAilmentList	= null ;
			protected	List<TeamSkillLotData>	m_WorkAilmentList		= null ;

			/// <summary>
			/// Builds a fixed-size table: every panzer gets lot_slot_num slots, and missing panzers
			/// up to panzer_num_min are padded with empty slots. Example: 3 panzers with 2 crews
			/// each, lot_slot_num 4, panzer_num_min 5 gives 3×(2 crew + 2 empty) + 2×4 empty = 20
			/// slots.
			/// </summary>
			public virtual void	Initialize( List<BattlePanzer> list, BattleTeamSkillParamData data )
			{
				int count	= list.Count * data.lot_slot_num  ;
				m_OriginalList		= new List<TeamSkillLotData>( count ) ;
				m_OriginalAilmentList = new List<TeamSkillLotData>() ;
				m_LotCount			= data.lot_count ;

				foreach( BattlePanzer tmp in list )
				{
					BattleCrewData[] crewlist = tmp.data.crew_data ;
					int loop = crewlist.Length ;
					for( int i = 0 ; i < loop ; ++i )
					{
						// Every crew entry gets a slot, including one whose team_skill is null;
						// the draw functions skip those later.
						SkillInvoke.TeamSkillLotData lot = new SkillInvoke.TeamSkillLotData() ;
						lot.crew = crewlist[ i ] ;
						lot.panzer = tmp ;
						m_OriginalList.Add( lot ) ;
						
						//状態回復チームスキルの場合、別名義に保存しておく
						if(		crewlist[ i ] != null 
								&& crewlist[ i ].team_skill != null 
								&& crewlist[ i ].team_skill.phase == (int)TeamSkillLotList.InvokePhase.RECOVER_AILMENT )
						{
							//無効値をセット
							int status_id = 0;
							LantaTec.SkillParamData[] skillparams = crewlist[ i ].team_skill.param;
							if( skillparams != null && skillparams.Length > 0 )
							{
								foreach( LantaTec.SkillParamData tmp2 in skillparams )
								{
									if( tmp2 != null && tmp2.param_type == (int)TeamSkillLotList.SkillParamType.RECOVER_AILMENT )
									{
										status_id = tmp2.param1 ;
										
										// One recovery lot is added for each RECOVER_AILMENT
										// param, so a skill that clears two statuses gets two
										// lots.
										SkillInvoke.TeamSkillLotData lot2 = new SkillInvoke.TeamSkillLotData() ;
										lot2.crew = crewlist[ i ] ;
										lot2.panzer = tmp ;
										lot2.param1 = status_id ;
										m_OriginalAilmentList.Add( lot2 ) ;
									}
								}
							}
						}
						
					}
					// Pads this panzer's slots up to lot_slot_num; when it has more crews than
					// that, nothing is added and the panzer takes more slots.
					for( int i = loop ; i < data.lot_slot_num ; ++i ) m_OriginalList.Add( new TeamSkillLotData() ) ;
					
				}
				// Padding for panzers missing from the minimum count, so a smaller team gets
				// proportionally fewer real slots in each window.
				for( int i = list.Count ; i < data.panzer_num_min ; ++i )
				for( int j = 0 ; j < data.lot_slot_num ; ++j ) m_OriginalList.Add( new TeamSkillLotData() ) ;
				
				// Only the normal table is shuffled here; recovery lots stay inactive until
				// ProcessRecAilmentLot is called.
				Reset() ;
			}

			//次に誰につくか.
			public bool IsNextSkillInvoke( int phase = (int)TeamSkillLotList.InvokePhase.TEAM_SKILL )
			{
				// The window covers m_WorkListIndex up to lot_count slots, cut short at the end.
				// With 20 slots and lot_count 5 at index 15 it checks 15..19.
				int start = m_WorkListIndex ;
				int total = m_WorkList.Count ;
				int end = Mathf.Min( start + m_LotCount, total ) ;
				for( int i = start ; i < end ; ++i )
				{
					TeamSkillLotData data = m_WorkList[ i ] ;
					// Checks in order: empty slot, destroyed panzer, missing skill or params,
					// failed roll, wrong phase, then the panzer's use limit. The first match skips
					// the slot.
					if( null == data.crew ) continue ; //空枠
					if( data.panzer.isDead ) continue ; //撃墜済み
					SkillData skilldata = data.crew.team_skill ;
					if( null == skilldata 
						|| null == skilldata.param 
						|| data.value >= skilldata.effect_rate 
						) continue ;
					
					//指定フェーズ以外はスルー
					if( !( skilldata.phase == phase || skilldata.phase == (int)TeamSkillLotList.InvokePhase.NONE ) ) continue ;
					
					if ( data.panzer.parameter.CheckTeamSkillLimit () ) continue ; //回数制限あり
					// Returns as soon as one slot passes; GetNextSkillInvokeData repeats the same
					// checks to collect them all.
					return true ;
				}
				return false ;
			}
			
			//対象を取得.
			public List<TeamSkillLotData> GetNextSkillInvokeData( int phase = (int)TeamSkillLotList.InvokePhase.TEAM_SKILL )
			{
				// Returns null, not an empty list, when nothing in the window passes, which the
				// callers test for.
				List<TeamSkillLotData> list = null ;
				int start = m_WorkListIndex ;
				int total = m_WorkList.Count ;
				int end = Mathf.Min( start + m_LotCount, total ) ;
				for( int i = start ; i < end ; ++i )
				{
					TeamSkillLotData data = m_WorkList[ i ] ;
					if( null == data.crew ) 
						continue ; //空枠
					if( data.panzer.isDead ) 
						continue ; //撃墜済み
					SkillData skilldata = data.crew.team_skill ;
					if( null == skilldata 
						|| null == skilldata.param 
						|| data.value >= skilldata.effect_rate 
						) continue ;
						
					//指定フェーズ以外はスルー
					if( !( skilldata.phase == phase || skilldata.phase == (int)TeamSkillLotList.InvokePhase.NONE ) ) continue ;
					
					if ( data.panzer.parameter.CheckTeamSkillLimit () ) continue ; //回数制限あり
					if( null == list ) list = new List<TeamSkillLotData>() ;
					list.Add( data ) ;
				}
				return list ;
			}

			//状態回復チームスキルの有無を取得
			public bool IsNextRecAilmentSkillInvoke( List<BattlePanzer> list )
			{
				// Returns false until ResetRecAilment has filled the work list.
				if( null == m_WorkAilmentList || m_WorkAilmentList.Count == 0 )
					return false ;
				
				if( null != list && list.Count > 0 )
				{
					foreach( BattlePanzer data in list )
					{
						if( data == null || data.isDead ) continue ; //空枠
						LantaTec.SpecialEffectData[] ailmentList = data.parameter.getAilmentList() ;
						if( ailmentList != null && ailmentList.Length > 0 )
						{
							foreach( LantaTec.SpecialEffectData special in ailmentList )
							{
								foreach( SkillInvoke.TeamSkillLotData lotData in m_WorkAilmentList )
								{
									// A lot matches an ailment when its panzer has the same userID
									// and panzerID and its param1 equals the ailment's
									// effect_type.
									if( lotData.panzer.userID == data.userID && lotData.panzer.panzerID == data.panzerID ) {
										if( lotData.param1 == special.effect_type )
										{
											SkillData skilldata = lotData.crew.team_skill ;
											// The continue moves on to the next recovery lot, so a
											// failed roll on one lot does not stop another
											// matching lot from passing.
											if(		null == skilldata 
													|| null == skilldata.param 
													|| lotData.value >= skilldata.effect_rate 
													) continue ;
											
											return true ;
										}
									}
								}
							}
						}
					}
				}
				
				return false ;
			}
			
			//状態回復チームスキルのリスト取得
			public List<TeamSkillLotData> GetNextRecAilmentSkillInvokeData( List<BattlePanzer> list )
			{
				List<TeamSkillLotData> data_list = null ;
				
				if( null == m_WorkAilmentList || m_WorkAilmentList.Count == 0 )
					return data_list ;
				
				// recCount counts every matching lot, whether its roll passed or not, and stops
				// the scan once it reaches lot_count.
				int recCount = 0 ;
				if( null != list && list.Count > 0 )
				{
					foreach( BattlePanzer data in list )
					{
						if( data == null || data.isDead ) continue ; //空枠
						LantaTec.SpecialEffectData[] ailmentList = data.parameter.getAilmentList() ;
						if( ailmentList != null && ailmentList.Length > 0 )
						{
							foreach( LantaTec.SpecialEffectData special in ailmentList )
							{
								foreach( SkillInvoke.TeamSkillLotData lotData in m_WorkAilmentList )
								{
									if( lotData.panzer.userID == data.userID && lotData.panzer.panzerID == data.panzerID ) {
										if( lotData.param1 == special.effect_type )
										{
											SkillData skilldata = lotData.crew.team_skill ;
											if(		null != skilldata 
													&& null != skilldata.param 
													&& lotData.value < skilldata.effect_rate 
													)
											{
												if( null == data_list ) data_list = new List<TeamSkillLotData>() ;
												data_list.Add( lotData ) ;
											}
											recCount ++ ;
										}
									}
									// The same check is repeated at each loop level so that
									// reaching the cap leaves all three nested loops.
									if( recCount >= m_LotCount ) break ;
								}
								if( recCount >= m_LotCount ) break ;
							}
						}
						if( recCount >= m_LotCount ) break ;
					}
				}
				
				return data_list ;
			}
			
			
			//抽選終了で次のロットへ
			public void ProcessLot()
			{
				// Moves forward one window; when the next start is past the last slot, the table
				// is shuffled and rolled again. With 20 slots and lot_count 5, index 15 leads to
				// Reset.
				int next = m_WorkListIndex + m_LotCount ;
				if( next >= m_WorkList.Count ) Reset() ;
				else m_WorkListIndex = next ;
			}
			
			//状態回復リストのロットをリセット
			public void ProcessRecAilmentLot()
			{
				// Recovery lots don't use windows; each call rolls and shuffles the whole recovery
				// list again.
				ResetRecAilment() ;
			}

			protected void	Reset()
			{
				// The copy keeps m_OriginalList's order intact, so each Reset shuffles from the
				// same starting order.
				m_WorkList = new List<TeamSkillLotData>( m_OriginalList ) ;
				m_WorkListIndex = 0 ;

				//抽選枠初期化
				int total = m_WorkList.Count ;
				for( int i = 0 ; i < total ; ++ i )
				{
					// New random ids decide the order and new values decide which slots pass the
					// effect_rate check on this pass.
					m_WorkList[ i ].id = BattleUtil.RandomRange( 1, 99999999 ) ;
					m_WorkList[ i ].value = BattleUtil.RandomRange( 0, 9999 ) ;
				}
				
				//IDで昇順ソート
				m_WorkList.Sort( ( TeamSkillLotData a, TeamSkillLotData b ) => { return a.id - b.id ; } ) ;
				
			}
			
			/// <summary>
			/// Same shuffle and roll as Reset, applied to the recovery lots; this is the only place
			/// m_WorkAilmentList is set.
			/// </summary>
			protected void ResetRecAilment()
			{
				m_WorkAilmentList = new List<TeamSkillLotData>( m_OriginalAilmentList ) ;
				
				//抽選枠初期化
				int total = m_WorkAilmentList.Count ;
				for( int i = 0 ; i < total ; ++ i )
				{
					m_WorkAilmentList[ i ].id = BattleUtil.RandomRange( 1, 99999999 ) ;
					m_WorkAilmentList[ i ].value = BattleUtil.RandomRange( 0, 9999 ) ;
				}
				//IDで昇順ソート
				m_WorkAilmentList.Sort( ( TeamSkillLotData a, TeamSkillLotData b ) => { return a.id - b.id ; } ) ;
			}
			
			/// <summary>
			/// The value matched against SkillParamData.param_type to find recovery params.
			/// </summary>
			public enum SkillParamType : int {
				NONE = 0,		//無効
				RECOVER_AILMENT = 17,	//状態回復
			}
			
			/// <summary>
			/// The value matched against SkillData.phase; the draw functions default to TEAM_SKILL.
			/// </summary>
			public enum InvokePhase : int {
				NONE = 0,
				TEAM_SKILL = 1,		//通常フェイズ
				RECOVER_AILMENT = 2,	//状態異常フェイズ
			}
			
		}

		//敵のチームスキルロットクラス.
		class EnemyTeamSkillLotList : TeamSkillLotList
		{
			/// <summary>
			/// Unlike the base table, this one adds only crews that have a team skill with params,
			/// with no padding, so every slot is real and each window holds only crews that can
			/// fire.
			/// </summary>
			public override void	Initialize( List<BattlePanzer> list, BattleTeamSkillParamData data )
			{
				m_OriginalList = new List<TeamSkillLotData>( list.Count ) ;
				m_OriginalAilmentList = new List<TeamSkillLotData>() ;
				m_LotCount = data.lot_count ;

				foreach( BattlePanzer tmp in list )
				{
					BattleCrewData[] crewlist = tmp.data.crew_data ;
					int loop = crewlist.Length ;
					for( int i = 0 ; i < loop ; ++i )
					{
						// Reads team_skill with no null check on the crew entry itself.
						SkillData skilldata = crewlist[ i ].team_skill ;
						if( skilldata != null && skilldata.param != null )
						{
							TeamSkillLotData lot = new TeamSkillLotData() ;
							lot.crew = crewlist[ i ] ;
							lot.panzer = tmp ;
							m_OriginalList.Add( lot ) ;
							
							//状態回復チームスキルの場合、別名義に保存しておく
							if( skilldata.phase == (int)TeamSkillLotList.InvokePhase.RECOVER_AILMENT )
							{
								//無効値をセット
								int status_id = 0;
								LantaTec.SkillParamData[] skillparams = skilldata.param;
								if( skillparams != null && skillparams.Length > 0 )
								{
									foreach( LantaTec.SkillParamData tmp2 in skillparams )
									{
										if( tmp2 != null && tmp2.param_type == (int)TeamSkillLotList.SkillParamType.RECOVER_AILMENT )
										{
											status_id = tmp2.param1 ;
											
										
											SkillInvoke.TeamSkillLotData lot2 = new SkillInvoke.TeamSkillLotData() ;
											lot2.crew = crewlist[ i ] ;
											lot2.panzer = tmp ;
											lot2.param1 = status_id ;
											m_OriginalAilmentList.Add( lot2 ) ;
										}
									}
								}
							}
						}
					}
				}
				Reset() ;
			}

		}

	#endregion
		
	

	#region EffectTargetList

		//演出ターゲットデータ.
		class EffectTargetData
		{
			/// <summary>
			/// Wraps one skill param so the popup text and its buff or debuff kind can be read from
			/// it.
			/// </summary>
			public EffectTargetData( SkillParamData _param )
			{
				param = _param ;
			}
			public LantaTec.SkillParamData param { private set ; get ; }
			/// <summary>
			/// The popup label; empty when there is no param.
			/// </summary>
			public string name { get { return ( null != param ? param.popup_name : string.Empty ) ; } }
			public bool isBuff { get { return IsBuff( param ) ; } }
			public bool isDebuff { get { return IsDebuff( param ) ; } }
			/// <summary>
			/// The buff and debuff case sets don't overlap, so a param lands in at most one of
			/// them; a type in neither set still applies its buff but shows no popup.
			/// </summary>
			bool IsBuff( SkillParamData param )
			{
				switch( param.param_type )
				{
					case 1 :
					case 3 :
					case 5 :
					case 7 :
					case 9 :
					case 11 :
					case 13 :
					case 14 :
					case 15 :
					case 17 :
					case 18 :
					case 19 :
					return true ;
				}
				return false ;
			}
			bool IsDebuff( SkillParamData param )
			{
				switch( param.param_type )
				{
					case 2 :
					case 4 :
					case 6 :
					case 8 :
					case 10 :
					case 12 :
					case 16 :
					return true ;
				}
				return false ;
			}
		}

		//演出ターゲットリスト.
		class EffectTargetList
		{
			/// <summary>
			/// Keyed by panzer so each target gets a single effect with all its popups in sequence;
			/// Dictionary keeps no guaranteed key order.
			/// </summary>
			public Dictionary<BattlePanzer, List<EffectTargetData>> buffTarget { private set ; get ; }
			public Dictionary<BattlePanzer, List<EffectTargetData>> debuffTarget { private set ; get ; }
			public EffectTargetList()
			{
				buffTarget = new Dictionary<BattlePanzer, List<EffectTargetData>>() ;
				debuffTarget  = new Dictionary<BattlePanzer, List<EffectTargetData>>() ;
			}
			public void Clear()
			{
				buffTarget.Clear() ;
				debuffTarget.Clear() ;
			}
			/// <summary>
			/// A panzer appears in a dictionary only after its first matching param, which creates
			/// its list.
			/// </summary>
			public void AddTarget( BattlePanzer target, LantaTec.SkillParamData param )
			{
				EffectTargetData data = new EffectTargetData( param ) ;
				if( data.isBuff )
				{
					if( buffTarget.ContainsKey( target ) ) buffTarget[ target ].Add( data ) ;
					else buffTarget[ target ] = new List<EffectTargetData>{ data } ;
				}
				if( data.isDebuff )
				{
					if( debuffTarget.ContainsKey( target ) ) debuffTarget[ target ].Add( data ) ;
					else debuffTarget[ target ] = new List<EffectTargetData>{ data } ;
				}
			}
		}
	#endregion
		

		/// <summary>
		/// The scratch list is sized to the larger side, which is the most GetTargetList can add
		/// with eAll.
		/// </summary>
		public void Initialize( List<BattlePanzer> left, List<BattlePanzer> right, BattleTeamSkillParamData data )
		{
			m_LeftList   = left ;
			m_RightList  = right ;
			m_WorkList   = new List<BattlePanzer>( left.Count > right.Count ? left.Count : right.Count ) ;
			m_LeftLotList  = new TeamSkillLotList() ;  
			m_LeftLotList.Initialize( m_LeftList, data ) ;
			// A right side whose user id is 0 gets the enemy lottery table; any other right side
			// uses the padded table.
			m_RightLotList = ( 0 == BattleData.GetUserId( Group.Right ) ) ? new EnemyTeamSkillLotList() : new TeamSkillLotList() ;
			m_RightLotList.Initialize( m_RightList, data ) ;
			m_EffectSECount = new List<int>() ;
		}
		
		/// <summary>
		/// Plays the leader's cut-in and then applies the leader skill. It exits silently when
		/// there is no leader, the leader is dead, or the leader has no skill or params.
		/// </summary>
		public IEnumerator InvokeLeaderSkill( List<BattlePanzer> list, MEMapControl mapControl )
		{
			BattlePanzer leader = list.Find( x => x.isLeader ) ;
			if( null == leader ) yield break ;
			if( leader.isDead ) yield break ;
			BattleCrewData leaderChara = leader.leaderChara ;
			if( leaderChara == null ) yield break ; //隊長不在
			if( leaderChara.leader_skill == null ) yield break ;
			if( leaderChara.leader_skill.param == null ) yield break ; //スキル無し
			// The camera move is started and not waited for; the cut-in plays while it runs.
			mapControl.SetMoving( leader.transform.localPosition, 8.0f ) ;
			leader.PlayVoice( 10305, BattleCharaVoiceList.EVoicePriority.eEffect, 
								new LantaTec.ESeatType[]{ LantaTec.ESeatType.eCaptain } ) ;
			
			// The cut-in is instantiated each time and destroyed after its animation.
			GameObject cutinPrefab = ( leader.group == Group.Left ) ? m_CutinLeaderSkillPrefabLeft : m_CutinLeaderSkillPrefabRight ;
			GameObject go = CMNUtil.InstantiatePrefub( cutinPrefab, cutinPrefab.name ) ;
			go.transform.parent = DrariLia.SceneBase.Instance.UIPanel().transform ;
			go.transform.localPosition = cutinPrefab.transform.localPosition ;
			go.transform.localScale    = cutinPrefab.transform.localScale ;
			// Kept hidden until its textures are set and loaded, so the first frame it shows is
			// complete.
			go.SetActive( false ) ;
			CutinLeaderSkill cutin = go.GetComponent<CutinLeaderSkill>() ;
			if( null != cutin )
			{
				cutin.SetData( leader ) ;
				yield return StartCoroutine( DrariLia.SceneBase.Instance.WaitChangeTexture() ) ;
			}			
			SEPlayer.PlayOneShot ("team_skill", 1f, 1f);

			go.SetActive( true ) ;
			Animation anim = go.GetComponent<Animation>() ;
			anim.Play() ;
			// The clip speed follows the battle speed, and the loop below waits until the
			// animation ends.
			anim[ anim.clip.name ].speed = BattleData.animationSpeed ;
			while( anim.isPlaying ) yield return 0 ;
			UnityEngine.Object.Destroy( go ) ;

			//演出対象リストを作成.
			EffectTargetList effectTargetList = new EffectTargetList() ;
			// Buffs are applied only after the cut-in finishes; the on-screen effect can be
			// skipped, but the buffs are always applied.
			ApplySkillEffect( leader, leaderChara.leader_skill, ref effectTargetList ) ;

			//エフェクト.
			if( !BattleData.skipEffect )
			{
				yield return StartCoroutine( InvokeSkillEffect( effectTargetList, mapControl ) ) ;
			}
		}
		
		//状態回復
		public bool isInvokeRecAilmentTeamSkill(  Group group )
		{
			//状態回復
			TeamSkillLotList list = ( group == Group.Left ) ? m_LeftLotList : m_RightLotList ;
			// Lots are matched against the ailments active on this side's panzers right now.
			List<BattlePanzer> panzerlist = ( group == Group.Left ) ? m_LeftList : m_RightList ;
			if( list.IsNextRecAilmentSkillInvoke( panzerlist ) ) 
				return true ;
			return false ;
		}
		
		/// <summary>
		/// The recovery version of InvokeTeamSkill: same ordering and cut-in, but it draws from the
		/// recovery lots. The list argument is not read; the side's own list is used.
		/// </summary>
		public IEnumerator InvokeRecAilmentTeamSkill(  Group group, List<BattlePanzer> list, MEMapControl mapControl )
		{
			TeamSkillLotList lotlist = ( group == Group.Left ) ? m_LeftLotList : m_RightLotList ;
			List<BattlePanzer> panzerlist = ( group == Group.Left ) ? m_LeftList : m_RightList ;
			// The lots are read without being changed; only ChangeRecAilmentTeamSkillTarget rolls
			// them again.
			List<TeamSkillLotData> invokelist = lotlist.GetNextRecAilmentSkillInvokeData( panzerlist ) ;
			if( null == invokelist ) yield break ;

			//チーム確認.
			uint groupUserId = BattleData.GetUserId( group ) ;
			// Puts leaders first, then the panzers of the group's own user in ascending order_no,
			// then panzers of other users. invokelist[0] decides where the camera goes.
			invokelist.Sort( ( TeamSkillLotData a, TeamSkillLotData b ) =>
			{
				if( a.panzer.isLeader && b.panzer.isLeader ) return 0 ;
				else if( a.panzer.isLeader ) return -1 ;
				else if( b.panzer.isLeader ) return  1 ;
				else if( a.panzer.userID == b.panzer.userID && a.panzer.userID != groupUserId ) return  0 ;
				else if( a.panzer.userID != groupUserId ) return  1 ;
				else if( b.panzer.userID != groupUserId ) return -1 ;
				else return a.panzer.data.order_no - b.panzer.data.order_no ;
			}) ;
		
			//メインカメラ.
			bool finished = false ;
			// finished is set by the camera callback; the cut-in later waits for it or for 3
			// seconds, whichever comes first.
			float start = Time.time ;
			mapControl.SetMoving( invokelist[0].panzer.transform.localPosition, 
				( BattleData.doubleSpeed ? 16.0f : ( BattleData.slowSpeed ? 4.0f : 8.0f ) ), 
				() => { finished = true ; }) ;
		
			//演出実行.
			if( null == m_CutinTeamSkill )
			{
				// Created once on first use and reused; later calls only show and hide it.
				GameObject go = CMNUtil.InstantiatePrefub( m_CutinTeamSkillPrefab, m_CutinTeamSkillPrefab.name ) ;
				go.transform.parent = DrariLia.SceneBase.Instance.UIPanel().transform ;
				go.transform.localPosition = m_CutinTeamSkillPrefab.transform.localPosition ;
				go.transform.localScale    = m_CutinTeamSkillPrefab.transform.localScale ;
				go.SetActive( false ) ;
				m_CutinTeamSkill = go.GetComponent<CutinTeamSkill>() ;
				if( null == m_CutinTeamSkill ) CMNDebug.LogWarning( "failed get \"CutinTeamSkill\" component!!" ) ;
			}

			if( null != m_CutinTeamSkill )
			{
				// One portrait per firing lot, in the sorted order.
				int charaNum = invokelist.Count ;
				BattleCrewData[] charaList = new BattleCrewData[charaNum] ;
				for( int i = 0; i < charaNum; i ++ ) 
				{
					charaList[i] = invokelist[i].crew ;
				}
				m_CutinTeamSkill.SetData( charaList ) ;
			
				// Waits first for the textures, then for the camera, with a 3-second cap measured
				// from the camera call.
				yield return StartCoroutine( DrariLia.SceneBase.Instance.WaitChangeTexture() ) ;
				while( !finished && ( Time.time - start ) < 3.0f ) yield return 0 ;
			
				SEPlayer.PlayOneShot ("team_skill", 1f, 1f);
				// The voice coroutine runs alongside the animation and isn't waited for; it gets a
				// copy of the list.
				StartCoroutine( PlayTeamSkillVoice( new List<TeamSkillLotData> ( invokelist ) ) );			
				m_CutinTeamSkill.gameObject.SetActive( true ) ;
			
				Animation anim = m_CutinTeamSkill.GetComponent<Animation>() ;
				anim.Play() ;
				anim[ anim.clip.name ].speed = BattleData.animationSpeed ;
				while( anim.isPlaying ) yield return 0 ;
			
				// Hidden, not destroyed, so the next team skill can reuse it.
				m_CutinTeamSkill.gameObject.SetActive( false ) ;
			}
		
			//演出対象リストを作成.
			EffectTargetList effectTargetList = new EffectTargetList() ;
			// Buffs are applied for each firing lot in sorted order, and all their popups go into
			// one target list.
			foreach( TeamSkillLotData lot in invokelist ) ApplySkillEffect( lot.panzer, lot.crew.team_skill, ref effectTargetList ) ;
		
			//エフェクト.
			if( !BattleData.skipEffect )
			{
				yield return StartCoroutine( InvokeSkillEffect( effectTargetList, mapControl ) ) ;
			}
		}
		
		/// <summary>
		/// Rolls and shuffles all recovery lots again; the recovery draw stays off until this has
		/// been called once.
		/// </summary>
		public void ChangeRecAilmentTeamSkillTarget(  Group group )
		{
			TeamSkillLotList lotlist = ( group == Group.Left ) ? m_LeftLotList : m_RightLotList ;
			lotlist.ProcessRecAilmentLot() ;
		}

		
		//チームスキル
		public bool isInvokeTeamSkill( Group group )
		{
			// Checks the same window that InvokeTeamSkill draws from; the window moves only when
			// ChangeTeamSkillTarget is called.
			TeamSkillLotList list = ( group == Group.Left ) ? m_LeftLotList : m_RightLotList ;
			if( list.IsNextSkillInvoke() ) return true ;
			return false ;
		}

		/// <summary>
		/// Draws the normal team-skill lots in the current window, sorts them, and plays the camera
		/// move, cut-in and voices before applying the skills. The list and debug arguments are not
		/// read.
		/// </summary>
		public IEnumerator InvokeTeamSkill( Group group, List<BattlePanzer> list, MEMapControl mapControl, List<TeamSkillLotData> debug = null )
		{
			TeamSkillLotList lotlist = ( group == Group.Left ) ? m_LeftLotList : m_RightLotList ;
			// Uses the default TEAM_SKILL phase, so skills with phase NONE also fire here.
			List<TeamSkillLotData> invokelist = lotlist.GetNextSkillInvokeData() ;
			if( null == invokelist ) yield break ;

			//チーム確認.
			uint groupUserId = BattleData.GetUserId( group ) ;
			invokelist.Sort( ( TeamSkillLotData a, TeamSkillLotData b ) =>
			{
				if( a.panzer.isLeader && b.panzer.isLeader ) return 0 ;
				else if( a.panzer.isLeader ) return -1 ;
				else if( b.panzer.isLeader ) return  1 ;
				else if( a.panzer.userID == b.panzer.userID && a.panzer.userID != groupUserId ) return  0 ;
				else if( a.panzer.userID != groupUserId ) return  1 ;
				else if( b.panzer.userID != groupUserId ) return -1 ;
				else return a.panzer.data.order_no - b.panzer.data.order_no ;
			}) ;
			
			//--演出
			bool finished = false ;
			float start = Time.time ;
			mapControl.SetMoving( invokelist[0].panzer.transform.localPosition, 
				( BattleData.doubleSpeed ? 16.0f : ( BattleData.slowSpeed ? 4.0f : 8.0f ) ), 
				() => { finished = true ; }) ;

			//演出実行.
			if( null == m_CutinTeamSkill )
			{
				GameObject go = CMNUtil.InstantiatePrefub( m_CutinTeamSkillPrefab, m_CutinTeamSkillPrefab.name ) ;
				go.transform.parent = DrariLia.SceneBase.Instance.UIPanel().transform ;
				go.transform.localPosition = m_CutinTeamSkillPrefab.transform.localPosition ;
				go.transform.localScale    = m_CutinTeamSkillPrefab.transform.localScale ;
				go.SetActive( false ) ;
				m_CutinTeamSkill = go.GetComponent<CutinTeamSkill>() ;
				if( null == m_CutinTeamSkill ) CMNDebug.LogWarning( "failed get \"CutinTeamSkill\" component!!" ) ;
			}

			if( null != m_CutinTeamSkill )
			{
				int charaNum = invokelist.Count ;
				BattleCrewData[] charaList = new BattleCrewData[charaNum] ;
				for( int i = 0; i < charaNum; i ++ ) 
				{
					charaList[i] = invokelist[i].crew ;
				}
				m_CutinTeamSkill.SetData( charaList ) ;
			
				yield return StartCoroutine( DrariLia.SceneBase.Instance.WaitChangeTexture() ) ;
				while( !finished && (Time.time - start) < 3.0f ) yield return 0 ;
			
				SEPlayer.PlayOneShot ("team_skill", 1f, 1f);
				StartCoroutine( PlayTeamSkillVoice( new List<TeamSkillLotData> ( invokelist ) ) );			
				m_CutinTeamSkill.gameObject.SetActive( true ) ;
			
				Animation anim = m_CutinTeamSkill.GetComponent<Animation>() ;
				anim.Play() ;
				anim[ anim.clip.name ].speed = BattleData.animationSpeed ;
				while( anim.isPlaying ) yield return 0 ;
			
				m_CutinTeamSkill.gameObject.SetActive( false ) ;
			}
		
			//演出対象リストを作成.
			EffectTargetList effectTargetList = new EffectTargetList() ;
			foreach( TeamSkillLotData lot in invokelist ) ApplySkillEffect( lot.panzer, lot.crew.team_skill, ref effectTargetList ) ;

			//エフェクト.
			if( !BattleData.skipEffect )
			{
				yield return StartCoroutine( InvokeSkillEffect( effectTargetList, mapControl ) ) ;
			}
		}
		
		/// <summary>
		/// Moves this side's lottery to the next window, or shuffles it again once past the end.
		/// </summary>
		public void ChangeTeamSkillTarget(  Group group )
		{
			TeamSkillLotList lotlist = ( group == Group.Left ) ? m_LeftLotList : m_RightLotList ;
			lotlist.ProcessLot() ;
		}
	#region SkillInvoke
		
		//演出の実行.
		IEnumerator InvokeSkillEffect( EffectTargetList list, MEMapControl mapControl )
		{
			// Longest wait for the camera to reach the first target before the effects start
			// anyway.
			float waitMax = (BattleData.doubleSpeed ? 1.0f : (BattleData.slowSpeed ? 2.0f : 1.5f)) ;
			List<Coroutine> yieldList = new List<Coroutine>() ;
			
			//カメラ移動速度カットの位置から送る関係上演出間を0.5秒開けるものとする。
			float interval = (BattleData.doubleSpeed ? 0.25f : (BattleData.slowSpeed ? 0.75f : 0.5f)) ;
		
			//+効果の対象
			Dictionary<BattlePanzer, List<EffectTargetData>> targetList = list.buffTarget ;
			BattlePanzer focusPanzer = null ;
			bool focusFinished = false ;
			float startTime = Time.time ;
			// Clearing between passes lets the first popup of each slot play its sound again in
			// the debuff pass.
			m_EffectSECount.Clear() ;
			foreach( BattlePanzer tmp in targetList.Keys )
			{
				if( null == focusPanzer )
				{
					focusPanzer = tmp ;
					mapControl.SetMoving( focusPanzer.transform.localPosition, 
						( BattleData.doubleSpeed ? 16.0f : ( BattleData.slowSpeed ? 4.0f : 8.0f ) ), 
						() => { focusFinished = true ; }) ;
					while( !focusFinished && (Time.time - startTime) < waitMax ) yield return 0 ;
				}
		
				// Effects for all targets start at once; only the first target draws the camera,
				// and the others play where they are.
				yieldList.Add( StartCoroutine( InvokeSkillEffectCore( "ef_c_bafu_01", tmp, targetList[ tmp ] ) ) ) ;
			}
			// Waits for every target's popup sequence before the pause and the debuff pass.
			foreach( Coroutine c in yieldList ) yield return c ;
			yieldList.Clear() ;
			if( 0.0f < interval ) yield return new WaitForSeconds( interval ) ;
		
			//-効果の対象
			targetList = list.debuffTarget ;
			focusPanzer = null ;
			focusFinished = false ;
			startTime = Time.time ;
			// The debuff pass works like the buff pass, with its own camera focus and sound
			// counts.
			m_EffectSECount.Clear() ;
			foreach( BattlePanzer tmp in targetList.Keys )
			{
				if( null == focusPanzer )
				{
					focusPanzer = tmp ;
					mapControl.SetMoving( focusPanzer.transform.localPosition,
						( BattleData.doubleSpeed ? 16.0f : ( BattleData.slowSpeed ? 4.0f : 8.0f ) ), 
						() => { focusFinished = true ; }) ;
					while( !focusFinished && (Time.time - startTime) < waitMax ) yield return 0 ;
				}
				
				yieldList.Add( StartCoroutine( InvokeSkillEffectCore( "ef_c_dbafu_01", tmp, targetList[ tmp ] ) ) ) ;
			}
			foreach( Coroutine c in yieldList ) yield return c ;
			yieldList.Clear() ;
			if( 0.0f < interval ) yield return new WaitForSeconds( interval ) ;
		}
		
		/// <summary>
		/// Plays the effect on one target and shows its popups one at a time. Sound counts are
		/// tracked by popup position, so with two targets running together only the first to reach
		/// position 0 plays a sound there.
		/// </summary>
		IEnumerator InvokeSkillEffectCore( string effName, BattlePanzer target, List<EffectTargetData> data )
		{
			float popup_interval = (BattleData.doubleSpeed ? 0.15f : (BattleData.slowSpeed ? 0.45f : 0.3f)) ;
			BattleManager.Instance.PlayEffect( effName, target, 0.0f ) ;
			// Grows the shared counter list so that every popup index of this target has an entry.
			if( m_EffectSECount.Count < data.Count ) for( int i = m_EffectSECount.Count ; i < data.Count ; ++i ) m_EffectSECount.Add( 0 ) ;
			int idx = 0 ;
			foreach( EffectTargetData tmp in data )
			{
				if( tmp.isBuff )
				{
					BattleManager.Instance.SpawnPopupBuff( target, tmp.name ) ;
					// Buff and debuff share the same counter entry; with the limit at 1, a second
					// sound at the same index is muted.
					if( m_EffectSECount[ idx ] < SE_LIMIT_PER_EFFECT )
					{
						m_EffectSECount[ idx ] += 1 ;
						SEPlayer.PlayOneShot ("parameter_up", 1f, 1f);
					}
				}
				if( tmp.isDebuff )
				{
					BattleManager.Instance.SpawnPopupDebuff( target, tmp.name ) ;
					if( m_EffectSECount[ idx ] < SE_LIMIT_PER_EFFECT )
					{
						m_EffectSECount[ idx ] += 1 ;
						SEPlayer.PlayOneShot ("parameter_down", 1f, 1f);
					}
				}
				idx ++ ;
				yield return new WaitForSeconds( popup_interval ) ; //調整.
			}
		}
		
		/// <summary>
		/// Plays each crew's voice in list order with a short gap between them; crews whose
		/// position_no is not a defined seat are skipped without a wait.
		/// </summary>
		IEnumerator PlayTeamSkillVoice( List<TeamSkillLotData> targetList )
		{
			if(targetList == null)
			{
				yield break;
			}
			
			float voice_interval = (BattleData.doubleSpeed ? 0.1f : 0.15f) ;
			
			int loop = targetList.Count;
			for(int i = 0; i < loop; i ++)
			{
				TeamSkillLotData data = targetList[i];
				// Skips position numbers with no ESeatType value, so the cast below always names a
				// real seat.
				if( Enum.IsDefined( typeof(LantaTec.ESeatType), data.crew.position_no ) )
				{
					int voice_type = Seat2TeamSkillVoice((LantaTec.ESeatType)data.crew.position_no);
					data.panzer.PlayVoice( voice_type, BattleCharaVoiceList.EVoicePriority.eEffect,
						new LantaTec.ESeatType[]{ (LantaTec.ESeatType)data.crew.position_no } ) ;

					yield return new WaitForSeconds(voice_interval);
				}
			}
		}
		
		/// <summary>
		/// Maps a seat to the voice id used for the team skill; seats not listed get the same id as
		/// the captain.
		/// </summary>
		int Seat2TeamSkillVoice(LantaTec.ESeatType _type)
		{
			int result = 10330;
			switch(_type)
			{
			case LantaTec.ESeatType.eCaptain :
				result = 10330;
				break;
			
			case LantaTec.ESeatType.eOperator :
				result = 10331;
				break;
			
			case LantaTec.ESeatType.eGunner :
			case LantaTec.ESeatType.eOther :
				result = 10332;
				break;
			
			case LantaTec.ESeatType.eCharger :
				result = 10333;
				break;
			
			case LantaTec.ESeatType.eDriver :
				result = 10334;
				break;
			}
			
			return result;
		}
	#endregion
	

	#region TeamSkill

		/// <summary>
		/// Makes one EffectiveBuffData for each param that has targets and hands that same instance
		/// to every target, then records each target for the on-screen effect.
		/// </summary>
		void ApplySkillEffect( BattlePanzer actor, SkillData data, ref EffectTargetList list )
		{
			if( data == null || data.param == null ) return ;
			foreach( SkillParamData param in data.param )
			{
				List<BattlePanzer> targetList = GetTargetList( actor, param ) ;
				// A param with no targets is skipped, so it gets no buff and no popup.
				if( 0 >= targetList.Count ) continue ; //無効.
				EffectiveBuffData buffdata = new EffectiveBuffData( data.skill_id, actor, param ) ;
				// The current turn and the skill's effect_turn are stamped on the buff and decide
				// how long it lasts.
				buffdata.start_turn  = BattleData.currentTurn ;
				buffdata.effect_turn = data.effect_turn ;
				foreach( BattlePanzer tmp in targetList ) 
				{
					tmp.parameter.AddBuff( buffdata ) ;
					list.AddTarget( tmp, param ) ;
				}
			}
		}

		/// <summary>
		/// Picks a side from target_type relative to the actor, then picks panzers on it by
		/// range_type. The result is the shared m_WorkList.
		/// </summary>
		List<BattlePanzer> GetTargetList( BattlePanzer actor, LantaTec.SkillParamData param )
		{
			// Clearing here means each call overwrites the result of the one before it.
			m_WorkList.Clear() ;
			List<BattlePanzer> list = null ;
			switch( param.target_type )
			{
			case (int)ESkillTarget.eSelf : 	list = ( actor.group == Group.Left ? m_LeftList : m_RightList ) ; break ;
			case (int)ESkillTarget.eEnemy : list = ( actor.group == Group.Left ? m_RightList : m_LeftList ) ; break ;
			}
			switch( param.range_type )
			{
			// ePanzer gives the actor only when it is in the chosen side's list, so an enemy-side
			// target with this range gives nothing.
			case (int)ESkillRange.ePanzer : 
				BattlePanzer find = list.Find( x => x == actor ) ;
				if( null != find ) m_WorkList.Add( find ) ;
				break ;
			// eAll includes destroyed panzers too; no isDead filter is applied here.
			case (int)ESkillRange.eAll : 
				m_WorkList.AddRange( list ) ;
				break ;
			case (int)ESkillRange.eLeader : 
				BattlePanzer find2 = list.Find( x => x.isLeader ) ;
				if( null != find2 ) m_WorkList.Add( find2 ) ;
				break ;
			case (int)ESkillRange.eFlag : 
				BattlePanzer find3 = list.Find( x => x.isFlag ) ;
				if( null != find3 ) m_WorkList.Add( find3 ) ;
				break ;
			}
			
			// Returns the shared buffer, not a copy, so the caller must use it before the next
			// call.
			return m_WorkList ;
		}

	#endregion
	}
}
