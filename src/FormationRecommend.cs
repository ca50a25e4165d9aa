/*
 * Picks a panzer and crew for each team of a platoon automatically, scoring candidates by the one
 * stat chosen in a config that is stored per platoon number in a static dictionary shared by every
 * caller. RecommendPlatoon copies the platoon, runs RecommendTeam on its teams in ascending
 * team-number order, and writes the results back to the caller's platoon. RecommendTeam either
 * keeps the crew and chooses only a panzer (CHARA lock), or chooses a panzer through SearchPanzer
 * and then fills its seats. Each seat gets its own ranked candidate list, and AggregateSeatRanking
 * moves seats down those lists until no two seats hold the same card, or the same character when
 * overlap is off. Teams already handled are flagged lock_recommend, so later teams cannot take
 * their panzer or crew.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LantaTec;

/// <summary>
/// おまかせ編成管理クラス
/// </summary>
public class FormationRecommend
{

	/// <summary>
	/// おまかせ編成固定区分
	/// </summary>
	public enum RecommendLockType {
		/// <summary>なし</summary>
		NONE = 0,
		/// <summary>パンツァー</summary>
		PANZER = 1,
		/// <summary>キャラクター</summary>
		CHARA = 2
	}
	
	/// <summary>
	/// おまかせ編成設定ステータス
	/// </summary>
	public enum RecommendParamType {
		/// <summary>なし</summary>
		NONE = 0,
		/// <summary>攻撃力</summary>
		ATTACK = 1,
		/// <summary>防御力</summary>
		DEFENSE = 2,
		/// <summary>回避力</summary>
		EVADE = 3,
		/// <summary>命中率</summary>
		HIT = 4,
		/// <summary>移動力</summary>
		MOVE = 5,
		/// <summary>自動発射</summary>
		LOAD_SPEED = 6,
		
	}
	
	/// <summary>
	/// おまかせ編成設定用クラス
	/// </summary>
	public class RecommendConfigData {
	
		/// <summary>固定区分</summary>
		public RecommendLockType lock_type;
		
		/// <summary>設定ステータス</summary>
		public RecommendParamType param_type;

		/// <summary>キャラクター重複フラグ</summary>
		public bool enable_overlap;

		/// <summary>コンストラクタ</summary>
		/// <param name="_lock_type">固定区分</param>
		/// <param name="_param_type">設定ステータス</param>
		/// <param name="_enable_overlap">キャラクター重複フラグ</param>
		public	RecommendConfigData(RecommendLockType _lock_type, RecommendParamType _param_type, bool _enable_overlap) {
			this.lock_type = _lock_type;
			this.param_type = _param_type;
			this.enable_overlap = _enable_overlap;
		}
		/// <summary>
		/// Default config: no lock, ATTACK stat, overlap allowed. GetConfigData and
		/// RecommendPlatoon fall back to it when no config exists.
		/// </summary>
		public	RecommendConfigData() {
			this.lock_type = RecommendLockType.NONE;
			this.param_type = RecommendParamType.ATTACK;
			this.enable_overlap = true;
		}
	}


	/// <summary>
	/// おまかせ編成設定保持用
	/// </summary>
	private static Dictionary<int, RecommendConfigData> m_DictConfig = new Dictionary<int, RecommendConfigData>();

	/// <summary>
	/// おまかせ編成初期設定取得
	/// </summary>
	/// <param name="_platoon_no">部隊番号</param>
	/// <returns>おまかせ編成初期設定</returns>
	public static RecommendConfigData GetConfigData(int _platoon_no) {

		RecommendConfigData config = null;

		// The first request for a platoon number creates a default config and stores it, so later
		// calls return that same instance and changes made through it persist.
		if (m_DictConfig.ContainsKey(_platoon_no)) {
			config = m_DictConfig[_platoon_no];
		}

		// SetConfigData never stores null, so this branch is reached only when the key is missing.
		if (config == null) {
			config = new RecommendConfigData();
			SetConfigData(_platoon_no, config);
		}

		return config;
	}

	/// <summary>
	/// おまかせ編成初期設定登録
	/// </summary>
	/// <param name="_platoon_no">部隊番号</param>
	/// <param name="_config">おまかせ編成初期設定</param>
	public static void SetConfigData(int _platoon_no, RecommendConfigData _config) {
		// A null config is ignored, leaving any earlier entry for that platoon in place.
		if (_config == null) {
			return;
		}

		// Replaces an existing entry instead of calling Add, which would throw on a duplicate key.
		if (m_DictConfig.ContainsKey(_platoon_no)) {
			m_DictConfig[_platoon_no] = _config;
		} else {
			m_DictConfig.Add(_platoon_no, _config);
		}
	}




	/// <summary>おまかせ編成 分隊ごと</summary>
	/// <param name="_platoonData">部隊データ</param>
	/// <param name="_panzerArray">パンツァー配列</param>
	/// <param name="_charaArray">キャラクター配列</param>
	/// <param name="_config">おまかせ編成初期設定</param>
	/// <returns>1:成功, -1:エリート配置失敗, -2:キャラクター配置失敗, -3:エリート設定不足</returns>
	public static int RecommendPlatoon(ref PlatoonData _platoonData, PanzerData[] _panzerArray, CharaData[] _charaArray, RecommendConfigData _config) {

		// Stays 1 unless a team reports a failure that stops the run; a -1 from any team other
		// than team 1 is tolerated and the loop continues.
		int flag = 1;
		int max_team = _platoonData.teamArray.Length;

		CMNDebug.Log("Team " + max_team);

		RecommendConfigData config = _config == null ? new RecommendConfigData() : _config;
		
		// All work is done on this copy, and RecommendTeam mutates its teams (taking crew off
		// them, breaking them up); the caller's teams are replaced only in the final loop.
		PlatoonData tmp_platoon = CMNUtil.Copy(_platoonData);		
		
		// The outer loop walks team numbers from 1 to max_team and the inner loop finds the slot
		// holding that number, so order follows team numbers, not array order. Example: slots
		// numbered [3,1,2] are processed as slot 1, slot 2, slot 0.
		for (int team_no = 1; team_no <= max_team; team_no++) {
			for (int i = 0; i < max_team; i++) {
				if (tmp_platoon.teamArray[i].No == team_no) {
					int result = RecommendTeam(tmp_platoon, _panzerArray, _charaArray, ref tmp_platoon.teamArray[i], config);
					if (result < 0) {
						// -1 aborts only for team 1; a later team with -1 falls through and is
						// still marked handled.
						if (result == -1) {
							if (team_no == 1) {
								flag = -1;
								break;
							}
						} else if (result == -2) {
							flag = -2;
							break;
						} else if (result == -3) {
							flag = -3;
							break;
						}
					}

					// SearchPanzer, CreateCharaList and RecommendTeam's take-down loop all skip
					// teams with this flag, so later teams leave this one's panzer and crew alone.
					// A failing team breaks out before this and stays unmarked.
					tmp_platoon.teamArray[i].lock_recommend = true;
				}
			}

			// The breaks above leave only the inner loop, so this check also stops the team-number
			// loop.
			if (flag < 0) {
				break;
			}
		}

		// Leader and flag slots are read from the caller's teams before those teams are replaced;
		// both default to slot 0 when no team matches.
		int leader_team_no = 0;
		int flag_team_no = 0;
		for (int i = 0; i < max_team; i++) {
			// After a failure, every team left unmarked (the failing one and those never reached)
			// is broken up. The flag is then cleared on all teams so it does not carry into later
			// calls.
			if (tmp_platoon.teamArray[i].lock_recommend is false) {
				if (flag < 0) {
					tmp_platoon.teamArray[i].BreakUp();
				}
			}

			tmp_platoon.teamArray[i].lock_recommend = false;

			if (_platoonData.teamArray[i].IsLeader) {
				leader_team_no = i;
			}
			if (_platoonData.teamArray[i].Flag) {
				flag_team_no = i;
			}

			// The caller's old team is broken up before its slot takes the recommended team.
			_platoonData.teamArray[i].BreakUp();
			_platoonData.teamArray[i] = tmp_platoon.teamArray[i];
		}

		// The flag returns to its original slot unless that team ended up empty, in which case it
		// goes to the leader's slot.
		if (_platoonData.teamArray[flag_team_no].IsEmpty) {
			_platoonData.teamArray[leader_team_no].Flag = true;
		} else {
			_platoonData.teamArray[flag_team_no].Flag = true;
		}
		
		return flag;

	}

	/// <summary>おまかせ編成 チーム</summary>
	/// <param name="_panzerArray">パンツァー配列</param>
	/// <param name="_charaArray">キャラクター配列</param>
	/// <param name="_teamData">チームデータ</param>
	/// <param name="_config">おまかせ編成初期設定</param>
	/// <param name="_isLockEdit">編集時固定フラグ</param>
	/// <returns>1:成功, -1:エリート配置失敗, -2:キャラクター配置失敗, -3:エリート設定不足</returns>
	public static int RecommendTeam(PlatoonData _platoonData, PanzerData[] _panzerArray, CharaData[] _charaArray, ref TeamData _teamData, RecommendConfigData _config, bool _isLockEdit = false) {

		// The result is assembled here and copied into _teamData only on the success path at the
		// end.
		TeamData recommend_data = new TeamData();

		// With CHARA lock, the existing crew is kept and only the panzer is chosen; no character
		// array is passed, so SearchPanzer compares panzers as empty teams.
		if (_config.lock_type == RecommendLockType.CHARA) {

			// キャラクター固定

			// エリートの決定
			PanzerData recommend_panzer = GetPanzer(_platoonData, _panzerArray, null, _teamData, _config, _isLockEdit);
			// An empty team outside edit mode has no crew to keep, so finding no panzer counts as
			// success and the team is left untouched.
			if (recommend_panzer is null && _teamData != null && _teamData.IsEmpty && !_isLockEdit) {
				return 1;
			}
			
			if (recommend_panzer is null) {
				return -1;
			}

			// Copies the existing crew, then swaps in the chosen panzer.
			if (_teamData != null && (_teamData.IsEmpty is false || _isLockEdit)) {
				recommend_data.Copy(_teamData);
				recommend_data.SetPanzer(recommend_panzer);
			}
			
		} else {

			// キャラクター固定なし

			if (_config.lock_type == RecommendLockType.PANZER && _isLockEdit) {
				// Editing with a PANZER lock on an empty team gives -3, because there is no panzer
				// to keep.
				if (_teamData.IsEmpty) {
					return -3;
				}
			}


			// 対象キャラクター
			CMNDebug.Log("Chara Array Length: " + _charaArray.Length);
			// !IsLeader is passed as isLockLeader, so a non-leader team cannot take crew that sits
			// in the leader team.
			List<CharaData> chara_list = CreateCharaList(_charaArray, _platoonData, !_teamData.IsLeader, _isLockEdit, _config.enable_overlap);

			// SearchPanzer receives a stat-sorted clone of all characters, not the filtered list,
			// and seats the top one or two in each candidate panzer's key seat for scoring.
			// Cloning keeps the caller's array order intact.
			int max_seat_type = GetImportanceSeatType(_config);
			CharaData[] impotance_chara_array = (CharaData[])_charaArray.Clone();
			Array.Sort(impotance_chara_array, GetCharaComparison(max_seat_type));

			// パンツァーの決定
			PanzerData recommend_panzer = GetPanzer(_platoonData, _panzerArray, impotance_chara_array, _teamData, _config, _isLockEdit);
			
			if (recommend_panzer is null) {
				return -1;
			}

			// 必要な席数とキャラクターの数を比較
			int indispensable_seat_count = 0;
			// Every seat is kept and the indispensable ones are counted. The sort puts the
			// config's favoured seat first, then indispensable seats, then the rest, each group by
			// position_no.
			List<SeatData> seat_list = new List<SeatData>();
			foreach (SeatData seat in recommend_panzer.SeatArray) {
				if (seat.indispensable) {
					indispensable_seat_count++;
				}
				seat_list.Add(seat);
			}

			seat_list.Sort(GetSeatComparison(_config));
			
			int chara_count = chara_list.Count;

			CMNDebug.Log("Chara " + chara_count + "/" + indispensable_seat_count);

			// There are too few eligible characters for the required seats. Example: 3 characters
			// and 4 indispensable seats return -2.
			if (chara_count < indispensable_seat_count) {
				return -2;
			}

			// 搭乗者ランキング
			List<RankingData> rankingList = CreateSeatRanking(seat_list, indispensable_seat_count, chara_list);

			// ランキングを集計し搭乗者を決定
			int aggregate_result = AggregateSeatRanking(rankingList, _config);
			// -2 comes back when two required seats clash and neither has a fallback candidate.
			if (aggregate_result < 0) {
				return aggregate_result;
			}

			recommend_data.SetPanzer(recommend_panzer);
			
			for (int i = 0; i < rankingList.Count; i++) {
				// Without overlap, LastCheck may move the seat back to the highest-ranked earlier
				// candidate that shares the current pick's character_id.
				if (_config.enable_overlap is false) {
					rankingList[i].LastCheck();
				}

				CharaData chara = rankingList[i].Chara;
				// A seat whose candidates ran out is left empty.
				if (chara is null) {
					continue;
				}

				// 他のチームからこのキャラクターを外す
				foreach (TeamData _a in _platoonData.teamArray) {
					if (_a is null) {
						continue;
					}
					if (_a.lock_recommend is false) {
						_a.TakeDown(chara.card_id);
					}
				}

				recommend_data.TakeOnBoard(chara, rankingList[i].seat_type);
			}

			// The old crew is removed before recommend_data is copied over the team.
			_teamData.AllTakeDown();

		}
		
		_teamData.Copy(recommend_data);

		return 1;
	}

	/// <summary>シートランキング作成</summary>
	/// <param name="_seatList">シート配列</param>
	/// <param name="_indispensable_count">必要なシート数</param>
	/// <param name="_charaList">キャラクター一覧</param>
	/// <returns>シートランキング</returns>
	private static List<RankingData> CreateSeatRanking(List<SeatData> _seatList, int _indispensable_count, List<CharaData> _charaList) {
		// Builds one RankingData per seat, following seat_list's priority order, so lower ranking
		// indexes are higher-priority seats.
		int seat_count = _seatList.Count;

		int chara_count = _charaList.Count;
		int indispensable_seat_count = _indispensable_count;

		List<RankingData> rankingList = new List<RankingData>();
		for (int i = 0; i < seat_count; i++) {
			// Optional seats are skipped only when the characters exactly fill the required seats;
			// the caller has already rejected fewer. Example: 5 seats, 3 required, 4 characters
			// give 5 rankings, while 3 characters give only the 3 required.
			if (!_seatList[i].indispensable) {
				if (chara_count == indispensable_seat_count) {	// キャラクターが足りている
					continue;
				}
			}

			RankingData rankingData = new RankingData();
			rankingData.index = 0;
			rankingData.seat_type = _seatList[i].position_no;
			rankingData.indispensable = _seatList[i].indispensable;

			// The shared list is re-sorted for each seat and copied to an array, so every ranking
			// keeps its own order.
			_charaList.Sort(GetCharaComparison(rankingData.seat_type));
			rankingData.charaArray = (CharaData[])_charaList.ToArray().Clone();

			rankingList.Add(rankingData);
		}

		return rankingList;
	}

	/// <summary>シートランキングを集計し搭乗者を決定</summary>
	/// <param name="_rankingList">ランキング</param>
	/// <param name="_config">おまかせ編成初期設定</param>
	/// <returns>1:成功, -2:キャラクター配置失敗</returns>
	private static int AggregateSeatRanking(List<RankingData> _rankingList, RecommendConfigData _config) {
		// Each ranking's pick is charaArray[index + fixIndex]. Every seat i is compared with every
		// other seat, and on a clash one side steps down. Next() moves index temporarily (Reset
		// clears it), while FixNext() moves fixIndex permanently and restarts the scan from seat
		// 0.
		int max = _rankingList.Count;
		int i = 0;
		int j = 0;

		while (i < max) {
			bool is_chk_start = false;
			
			for (j = 0; j < max; j++) {
				if (i == j) {
					continue;
				}

				RankingData a = null;
				RankingData b = null;

				// a is always the lower-indexed ranking, which is the higher-priority seat because
				// of the seat sort.
				if (i < j) {
					a = _rankingList[i];
					b = _rankingList[j];
				} else {
					a = _rankingList[j];
					b = _rankingList[i];
				}

				if (a.Chara is null || b.Chara is null) {
					continue;
				}

				if (a.Chara.card_id == b.Chara.card_id) {			// カード重複

					// Both sides have a fallback. The config-favoured seat keeps its pick;
					// otherwise the side that would lose more stat keeps it, and ties keep a.
					// Example: a.Diff 20 and b.Diff 5 make b step down.
					if (a.NextChara != null && b.NextChara != null) {
						if (CheckSeatPriority(a.seat_type, _config) && !CheckSeatPriority(b.seat_type, _config)) {
							b.Next();
						} else if (!CheckSeatPriority(a.seat_type, _config) && CheckSeatPriority(b.seat_type, _config)) {
							// When a must give way, the step is permanent and the scan restarts,
							// because a's earlier comparisons no longer hold.
							a.FixNext();
							is_chk_start = true;
							break;
						} else {
							if (a.Diff > b.Diff) {
								b.Next();
							} else if (a.Diff < b.Diff) {
								a.FixNext();
								is_chk_start = true;
								break;
							} else {
								b.Next();
							}
						}
					} else if (a.NextChara != null && b.NextChara is null) {
						a.Next();
					} else if (a.NextChara is null && b.NextChara != null) {
						b.Next();
					} else {
						// Neither side has a fallback. Two required seats cannot both be filled,
						// so the method returns -2; otherwise the optional seat steps past its
						// last candidate and ends up with a null pick.
						if (a.indispensable && b.indispensable) {
							return -2;
						} else if (a.indispensable && !b.indispensable) {
							b.Next();
							// b's pick may now be null, so the character_id check below is
							// skipped.
							continue;
						} else if (!a.indispensable && b.indispensable) {
							a.FixNext();
							is_chk_start = true;
							break;
						} else {
							b.Next();
							continue;
						}
					}
				}

				// Without overlap, different cards of the same character_id clash under the same
				// rules.
				if (_config.enable_overlap is false) {	// キャラクター重複チェック

					if (a.Chara.character_id == b.Chara.character_id) {		// キャラクター番号重複

						if (a.NextChara != null && b.NextChara != null) {
							if (CheckSeatPriority(a.seat_type, _config) && !CheckSeatPriority(b.seat_type, _config)) {
								b.Next();
							} else if (!CheckSeatPriority(a.seat_type, _config) && CheckSeatPriority(b.seat_type, _config)) {
								a.FixNext();
								is_chk_start = true;
								break;
							} else {
								if (a.Diff > b.Diff) {
									b.Next();
								} else if (a.Diff < b.Diff) {
									a.FixNext();
									is_chk_start = true;
									break;
								} else {
									b.Next();
								}
							}
						} else if (a.NextChara != null && b.NextChara is null) {
							a.Next();
						} else if (a.NextChara is null && b.NextChara != null) {
							b.Next();
						} else {
							if (a.indispensable && b.indispensable) {
								return -2;
							} else if (a.indispensable && !b.indispensable) {
								b.Next();
							} else if (!a.indispensable && b.indispensable) {
								a.FixNext();
								is_chk_start = true;
								break;
							} else {
								b.Next();
							}
						}
					}

				}

			}

			// A restart sets i back to 0 and clears every temporary index, keeping only fixIndex.
			i++;

			if (is_chk_start) {

				i = 0;

				for (j = 0; j < max; j++) {
					_rankingList[j].Reset();
				}

			} else if (i == max) {

				bool is_loop_start = false;
				
				for (int n = 0; n < max; n++) {
					for (int m = 0; m < max; m++) {
						if (n == m) {
							continue;
						}

						if (_rankingList[n].Chara is null || _rankingList[m].Chara is null) {
							continue;
						}

						if (_rankingList[n].Chara.card_id == _rankingList[m].Chara.card_id) {
							is_loop_start = true;
							break;
						} else if (!_config.enable_overlap) {
							if (_rankingList[n].Chara.character_id == _rankingList[m].Chara.character_id) {
								is_loop_start = true;
								break;
							}
						}
					}
				}

				if (is_loop_start) {
					i = 0;
				}
			}
		}

		return 1;
	}

	/// <summary>シートを優先するかチェック</summary>
	/// <param name="_position_no">シート番号</param>
	/// <param name="_config">おまかせ編成初期設定</param>
	/// <returns>設定上で優先するシートはtrue</returns>
	private static bool CheckSeatPriority(int _position_no, RecommendConfigData _config) {
		// Favoured seat positions per stat: HIT favours both 3 and 6, and MOVE favours none.
		switch (_config.param_type) {
		case RecommendParamType.ATTACK:
			return _position_no == 1 ? true : false;
		case RecommendParamType.DEFENSE:
			return _position_no == 5 ? true : false;
		case RecommendParamType.EVADE:
			return _position_no == 2 ? true : false;
		case RecommendParamType.HIT:
			return (_position_no == 3 || _position_no == 6) ? true : false;
		case RecommendParamType.MOVE:
			return false;
		case RecommendParamType.LOAD_SPEED:
			return _position_no == 4 ? true : false;
		}

		return false;
	}

	/// <summary>設定上で重視するシートを取得</summary>
	/// <param name="_config">おまかせ編成初期設定</param>
	/// <returns>設定上で重視するシートは最も上手いキャラクターを設置する</returns>
	private static int GetImportanceSeatType(RecommendConfigData _config) {
		// Gives one key seat per stat. HIT maps only to 3, because SearchPanzer adds seat 6
		// itself; MOVE and NONE give 0, which makes GetCharaComparison fall back to card_id order.
		switch (_config.param_type) {
		case RecommendParamType.ATTACK:
			return 1;
		case RecommendParamType.DEFENSE:
			return 5;
		case RecommendParamType.EVADE:
			return 2;
		case RecommendParamType.HIT:
			return 3;
		case RecommendParamType.MOVE:
			break;
		case RecommendParamType.LOAD_SPEED:
			return 4;
		}

		return 0;
	}

	/// <summary>
	/// NONE and unknown stats use the plain CompareSeatPosition order.
	/// </summary>
	private static Comparison<SeatData> GetSeatComparison(RecommendConfigData _config) {
		switch (_config.param_type) {
		case RecommendParamType.ATTACK:
			return new Comparison<SeatData>(CompareSeatPositionAttack);
		case RecommendParamType.DEFENSE:
			return new Comparison<SeatData>(CompareSeatPositionDefense);
		case RecommendParamType.EVADE:
			return new Comparison<SeatData>(CompareSeatPositionEvade);
		case RecommendParamType.HIT:
			return new Comparison<SeatData>(CompareSeatPositionHit);
		case RecommendParamType.MOVE:
			return new Comparison<SeatData>(CompareSeatPositionMove);
		case RecommendParamType.LOAD_SPEED:
			return new Comparison<SeatData>(CompareSeatPositionLoadSpeed);
		}

		return new Comparison<SeatData>(CompareSeatPosition);
	}

	/// <summary>
	/// The favoured seat sorts ahead of all others; the remaining seats use CompareSeatPosition.
	/// </summary>
	private static int CompareSeatPositionAttack(SeatData _a, SeatData _b) {
		if (_a.position_no == 1 && _b.position_no != 1) {
			return -1;
		} else if (_a.position_no != 1 && _b.position_no == 1) {
			return 1;
		}

		return CompareSeatPosition(_a, _b);
	}

	private static int CompareSeatPositionDefense(SeatData _a, SeatData _b) {
		if (_a.position_no == 5 && _b.position_no != 5) {
			return -1;
		} else if (_a.position_no != 5 && _b.position_no == 5) {
			return 1;
		}

		return CompareSeatPosition(_a, _b);
	}

	private static int CompareSeatPositionEvade(SeatData _a, SeatData _b) {
		if (_a.position_no == 2 && _b.position_no != 2) {
			return -1;
		} else if (_a.position_no != 2 && _b.position_no == 2) {
			return 1;
		}

		return CompareSeatPosition(_a, _b);
	}

	/// <summary>
	/// Seat 3 comes first, then seat 6, then the rest by CompareSeatPosition.
	/// </summary>
	private static int CompareSeatPositionHit(SeatData _a, SeatData _b) {
		if (_a.position_no == 3 && _b.position_no != 3) {
			return -1;
		} else if (_a.position_no != 3 && _b.position_no == 3) {
			return 1;
		}

		if (_a.position_no == 6 && _b.position_no != 6) {
			return -1;
		} else if (_a.position_no != 6 && _b.position_no == 6) {
			return 1;
		}


		return CompareSeatPosition(_a, _b);
	}

	private static int CompareSeatPositionMove(SeatData _a, SeatData _b) {
		return CompareSeatPosition(_a, _b);
	}

	private static int CompareSeatPositionLoadSpeed(SeatData _a, SeatData _b) {
		if (_a.position_no == 4 && _b.position_no != 4) {
			return -1;
		} else if (_a.position_no != 4 && _b.position_no == 4) {
			return 1;
		}

		return CompareSeatPosition(_a, _b);
	}

	/// <summary>
	/// Indispensable seats come before optional ones, each group by ascending position_no; equal
	/// positions compare as 1.
	/// </summary>
	private static int CompareSeatPosition(SeatData _a, SeatData _b) {
		if (_a.indispensable && _b.indispensable) {
			if (_a.position_no < _b.position_no) {
				return -1;
			}
			return 1;
		} else if (_a.indispensable && !_b.indispensable) {
			return -1;
		} else if (!_a.indispensable && _b.indispensable) {
			return 1;
		} else {
			if (_a.position_no < _b.position_no) {
				return -1;
			}
			return 1;
		}
	}


	/// <summary>
	/// パンツァーの決定
	/// </summary>
	/// <param name="_panzerArray">パンツァー配列</param>
	/// <param name="_charaArray">キャラクター配列</param>
	/// <param name="_teamData">チームデータ</param>
	/// <param name="_config">おまかせ編成初期設定</param>
	/// <param name="_isLockEdit">編集時固定フラグ</param>
	/// <returns>パンツァーデータ</returns>
	private static PanzerData GetPanzer(PlatoonData _platoonData, PanzerData[] _panzerArray, CharaData[] _charaArray, TeamData _teamData, RecommendConfigData _config, bool _isLockEdit) {
		// A PANZER lock keeps the team's current panzer. A CHARA lock searches only when the team
		// has crew or in edit mode, and returns null otherwise. Any other lock type always
		// searches.
		PanzerData recommend_panzer = null;
		if (_config.lock_type == RecommendLockType.PANZER) { // エリート固定
			recommend_panzer = _teamData.panzer.data;					
		} else if (_config.lock_type == RecommendLockType.CHARA) { // キャラクター固定
			if (_teamData != null && !_teamData.IsEmpty) {
				recommend_panzer = SearchPanzer(_panzerArray, _charaArray, _platoonData, _config, !_teamData.IsLeader, _isLockEdit);
			} else if (_isLockEdit) {
				recommend_panzer = SearchPanzer(_panzerArray, _charaArray, _platoonData, _config, !_teamData.IsLeader, _isLockEdit);
			}
		} else { // 固定なし
			recommend_panzer = SearchPanzer(_panzerArray, _charaArray, _platoonData, _config, !_teamData.IsLeader, _isLockEdit);
		}

		return recommend_panzer;
	}


	/// <summary>
	/// おすすめエリートを探す
	/// </summary>
	/// <param name="_panzerArray">パンツァー配列</param>
	/// <param name="_charaArray">キャラクター配列</param>
	/// <param name="_platoonData">部隊データ</param>
	/// <param name="_config">おまかせ編成初期設定</param>
	/// <returns>パンツァーデータ</returns>
	private static PanzerData SearchPanzer(PanzerData[] _panzerArray, CharaData[] _charaArray, PlatoonData _platoonData, RecommendConfigData _config, bool _isLockLeader, bool _isLockEdit) {
		
		// tank_id順でソートして配列に格納
		List<PanzerData> list_panzer = new List<PanzerData>();
		// Copies the panzers and sorts them by ascending tank_id, so the candidates are met in
		// tank_id order.
		foreach (var panzer in _panzerArray) {
			list_panzer.Add(panzer);			
		}
		list_panzer.Sort(new Comparison<PanzerData>( (PanzerData a, PanzerData b) => {
			return (a.tank_id > b.tank_id) ? 1 : -1;
		} ));

		// リストに格納
		List<PanzerData> found_panzer_list = new List<PanzerData>();
		// Keeps panzers with IsOrganization set. It skips any panzer already on a team that is
		// handled, is the leader while isLockLeader is set, or has a locked panzer, and when
		// editing it skips one on any team.
		foreach (var panzer in list_panzer) {
			if (panzer != null && panzer.IsOrganization) {
				// 他部隊に含まれていないかチェック
				if (_platoonData != null) {
					bool flg = false;
					foreach (TeamData team in _platoonData.teamArray) {
						if (team != null && team.panzer.TankId == panzer.tank_id) {
							if (_isLockEdit || team.lock_recommend || ((_isLockLeader && team.IsLeader || team.panzer.lock_recommend))) {
								flg = true;
								break;
							}
						}
					}
					if (flg) {
						continue;
					}
				}
				
				found_panzer_list.Add(panzer);
			}
		}

		// ステータスの計算
		List<TeamData> team_list = new List<TeamData>();
		foreach (PanzerData panzer in found_panzer_list) {
			if (panzer is null) {
				continue;
			}

			// Each candidate is scored as a trial team. When characters are given, the top-ranked
			// one sits in the key seat, and for HIT the second one also takes seat 6 if the panzer
			// has it.
			TeamData team = new TeamData();
			team.SetPanzer(panzer);

			if (_charaArray != null && _charaArray.Length > 0) {

				int seat_type = GetImportanceSeatType(_config);
				if (panzer.SeatArray != null && panzer.SeatArray.Length > 0 && Array.Find(panzer.SeatArray, x => x.position_no == seat_type) != null) {
					team.TakeOnBoard(_charaArray[0], seat_type);

					if (panzer.SeatArray.Length >= 2 && seat_type == 3 && _charaArray.Length >= 2) {
						const int SECOND_GUNNER =  6;
						if (Array.Find(panzer.SeatArray, x => x.position_no == SECOND_GUNNER) != null) {
							team.TakeOnBoard(_charaArray[1], SECOND_GUNNER);
						}
					}
				}
			}

			team_list.Add(team);

		}

		// 配列に格納
		PanzerData recommend_panzer = null;
		if (found_panzer_list.Count > 0) {

			// The best team goes first: highest config stat, then higher Rank, then lower tank_id.
			team_list.Sort(GetTeamComparison(_config.param_type));

			recommend_panzer = team_list[0].panzer.data;
		}
		
		// Outside a CHARA lock, the first team already holding the chosen panzer is broken up so
		// the panzer can move. This may be the team being filled when it already had this panzer.
		if (_config.lock_type != RecommendLockType.CHARA && recommend_panzer != null && _platoonData != null) {
			// 登録済みパンツァー削除
			foreach (TeamData team in _platoonData.teamArray) {
				if (team != null && team.panzer.TankId == recommend_panzer.tank_id) {
					team.BreakUp();
					break;
				}
			}
		}

		// 後片づけ
		list_panzer.Clear();
		found_panzer_list.Clear();

		return recommend_panzer;
	}

	/// <summary>チーム比較メソッドの取得</summary>
	/// <param name="_type">比較優先対象</param>
	/// <returns>比較メソッド</returns>
	private static Comparison<TeamData> GetTeamComparison(RecommendParamType _type) {

		// NONE and unknown stats compare by Rank alone.
		switch (_type) {
		case RecommendParamType.NONE:
			return new Comparison<TeamData>(CompareRecommendTeamRank);
		case RecommendParamType.ATTACK:
			return new Comparison<TeamData>(CompareRecommendTeamAttack);
		case RecommendParamType.DEFENSE:
			return new Comparison<TeamData>(CompareRecommendTeamDefense);
		case RecommendParamType.EVADE:
			return new Comparison<TeamData>(CompareRecommendTeamEvade);
		case RecommendParamType.HIT:
			return new Comparison<TeamData>(CompareRecommendTeamHit);
		case RecommendParamType.MOVE:
			return new Comparison<TeamData>(CompareRecommendTeamMove);
		case RecommendParamType.LOAD_SPEED:
			return new Comparison<TeamData>(CompareRecommendTeamLoadSpeed);
		}

		return new Comparison<TeamData>(CompareRecommendTeamRank);
	}

	/// <summary>
	/// Higher Rank goes first; ties go to the lower tank_id, and equal ids compare as 1.
	/// </summary>
	private static int CompareRecommendTeamRank(TeamData _a, TeamData _b) {
		if (_a.Rank > _b.Rank) {
			return -1;
		} else if (_a.Rank < _b.Rank) {
			return 1;
		} else {
			if (_a.panzer.data.tank_id < _b.panzer.data.tank_id) {
				return -1;
			}
			
			return 1;
		}
	}

	/// <summary>
	/// Higher stat goes first, and ties use the Rank comparison; the comparers below follow the
	/// same pattern for their stat.
	/// </summary>
	private static int CompareRecommendTeamAttack(TeamData _a, TeamData _b) {
		if (_a.Attack > _b.Attack) {
			return -1;
		} else if (_a.Attack < _b.Attack) {
			return 1;
		} else {
			return CompareRecommendTeamRank(_a, _b);
		}
	}

	private static int CompareRecommendTeamDefense(TeamData _a, TeamData _b) {
		if (_a.Defense > _b.Defense) {
			return -1;
		} else if (_a.Defense < _b.Defense) {
			return 1;
		} else {
			return CompareRecommendTeamRank(_a, _b);
		}
	}

	private static int CompareRecommendTeamEvade(TeamData _a, TeamData _b) {
		if (_a.Evade > _b.Evade) {
			return -1;
		} else if (_a.Evade < _b.Evade) {
			return 1;
		} else {
			return CompareRecommendTeamRank(_a, _b);
		}
	}

	private static int CompareRecommendTeamHit(TeamData _a, TeamData _b) {
		if (_a.Hit > _b.Hit) {
			return -1;
		} else if (_a.Hit < _b.Hit) {
			return 1;
		} else {
			return CompareRecommendTeamRank(_a, _b);
		}
	}

	private static int CompareRecommendTeamMove(TeamData _a, TeamData _b) {
		if (_a.Move > _b.Move) {
			return -1;
		} else if (_a.Move < _b.Move) {
			return 1;
		} else {
			return CompareRecommendTeamRank(_a, _b);
		}
	}

	private static int CompareRecommendTeamLoadSpeed(TeamData _a, TeamData _b) {
		if (_a.LoadSpeed > _b.LoadSpeed) {
			return -1;
		} else if (_a.LoadSpeed < _b.LoadSpeed) {
			return 1;
		} else {
			return CompareRecommendTeamRank(_a, _b);
		}
	}

	/// <summary>
	/// キャラクターリスト作成
	/// </summary>
	/// <param name="charaArray">キャラクター配列</param>
	/// <param name="platoonData">部隊データ</param>
	/// <param name="isLockLeader">リーダー固定フラグ</param>
	/// <param name="isLockEdit">編集固定フラグ</param>
	/// <param name="isEnableOverlap">キャラクター重複フラグ</param>
	/// <returns>キャラクターリスト</returns>
	private static List<CharaData> CreateCharaList(CharaData[] charaArray, PlatoonData platoonData, bool isLockLeader = true, bool isLockEdit = false, bool isEnableOverlap = false) {
		List<CharaData> list_chara = new List<CharaData>();

		// 重複無しの場合、代表キャラクターのみ抽出
		CharaData[] chara_data_array = null;
		// Without overlap, only the first character met for each item_id is kept. Hashtable gives
		// its values in no set order, but both callers sort the list afterwards.
		if (isEnableOverlap) {
			chara_data_array = charaArray;
		} else {
			Hashtable hash = new Hashtable();
			
			foreach (CharaData chara in charaArray) {				
				if (!hash.ContainsKey(chara.item_id)) {
					hash.Add(chara.item_id, chara);
				}
			}

			chara_data_array = new CharaData[hash.Values.Count];
			hash.Values.CopyTo(chara_data_array, 0);
		}

		foreach (CharaData chara_data in chara_data_array) {
			// Null entries and characters flagged forbidden_formation are never candidates.
			if (chara_data is null || chara_data.forbidden_formation) {
				continue;
			}

			if (platoonData != null) {
				bool flg = false;
				foreach (TeamData team_data in platoonData.teamArray) {
					if (team_data is null) {
						continue;
					}

					foreach (TeamCharaData team_chara in team_data.charaArray) {
						if (team_chara is null || team_chara.IsEmpty) {
							continue;
						}

						bool is_same = false;
						// With overlap, matching is by card_id; without it, by character_id, so
						// every card of a character seated elsewhere is checked.
						if (isEnableOverlap) {
							is_same = chara_data.card_id == team_chara.data.card_id;
						} else {
							is_same = chara_data.character_id == team_chara.data.character_id;
						}

						if (is_same) {
							// A seated match blocks the character only when editing, when its team
							// is handled, when its seat is locked, or when its team is the leader
							// while isLockLeader is set. Otherwise it stays available and
							// RecommendTeam later takes it off that team.
							if (isLockEdit || team_data.lock_recommend || (team_chara.lock_recommend || (isLockLeader && team_data.IsLeader))) {
								flg = true;
								break;
							}
						}
					}
				}

				if (flg) {
					continue;
				}
			}

			list_chara.Add(chara_data);
		}

		return list_chara;
	}


	/// <summary>キャラクター比較メソッドの取得</summary>
	/// <param name="_seat_type">優先シート</param>
	/// <returns>比較メソッド</returns>
	private static Comparison<CharaData> GetCharaComparison(int _seat_type) {
		
		// Maps seat positions to stats in the same way as RankingData.Diff; seats 3 and 6 both use
		// Hit.
		switch (_seat_type) {
		case 1:
			return new Comparison<CharaData>(CompareRecommendCharaAttack);
		case 2:
			return new Comparison<CharaData>(CompareRecommendCharaEvade);
		case 3:
		case 6:
			return new Comparison<CharaData>(CompareRecommendCharaHit);
		case 4:
			return new Comparison<CharaData>(CompareRecommendCharaLoadSpeed);
		case 5:
			return new Comparison<CharaData>(CompareRecommendCharaDefense);
		}

		return new Comparison<CharaData>(CompareRecommendCharaCardId);
	}

	/// <summary>
	/// Sorts by ascending card_id; equal ids compare as 1.
	/// </summary>
	private static int CompareRecommendCharaCardId(CharaData _a, CharaData _b) {
		if (_a.card_id < _b.card_id) {
			return -1;
		} else {
			return 1;
		}
	}

	/// <summary>
	/// Higher stat goes first, and ties use card_id; the comparers below follow the same pattern.
	/// </summary>
	private static int CompareRecommendCharaAttack(CharaData _a, CharaData _b) {
		if (_a.Attack > _b.Attack) {
			return -1;
		} else if (_a.Attack < _b.Attack) {
			return 1;
		} else {
			return CompareRecommendCharaCardId(_a, _b);
		}
	}

	private static int CompareRecommendCharaDefense(CharaData _a, CharaData _b) {
		if (_a.Defense > _b.Defense) {
			return -1;
		} else if (_a.Defense < _b.Defense) {
			return 1;
		} else {
			return CompareRecommendCharaCardId(_a, _b);
		}
	}

	private static int CompareRecommendCharaEvade(CharaData _a, CharaData _b) {
		if (_a.Evade > _b.Evade) {
			return -1;
		} else if (_a.Evade < _b.Evade) {
			return 1;
		} else {
			return CompareRecommendCharaCardId(_a, _b);
		}
	}

	private static int CompareRecommendCharaHit(CharaData _a, CharaData _b) {
		if (_a.Hit > _b.Hit) {
			return -1;
		} else if (_a.Hit < _b.Hit) {
			return 1;
		} else {
			return CompareRecommendCharaCardId(_a, _b);
		}
	}

	private static int CompareRecommendCharaLoadSpeed(CharaData _a, CharaData _b) {
		if (_a.LoadSpeed > _b.LoadSpeed) {
			return -1;
		} else if (_a.LoadSpeed < _b.LoadSpeed) {
			return 1;
		} else {
			return CompareRecommendCharaCardId(_a, _b);
		}
	}

	/// <summary>シート内ランキング用クラス</summary>
	public class RankingData
	{

		/// <summary>シートタイプ(1:車長,2:操縦手,3:射撃手,...,6:車載機銃)</summary>
		public int seat_type;
		
		/// <summary>是が非が必要なシート</summary>
		public bool indispensable;

		/// <summary>キャラクター配列</summary>
		public CharaData[] charaArray;

		/// <summary>インデックス</summary>
		public int index;

		/// <summary>(何度も使用された時に行う)固定インデックス</summary>
		public int fixIndex;

		///  コンストラクタ
		 public RankingData() {}

		/// <summary>現在のキャラクター</summary>
		public CharaData Chara {
			get {
				// When index + fixIndex runs past the end, no candidate is left, so the getter
				// returns null.
				int i = this.index + this.fixIndex;
				if (i >= charaArray.Length) {
					return null;
				}
				return charaArray[this.index + this.fixIndex];
			}
		}

		/// <summary>次位のキャラクター</summary>
		public CharaData NextChara {
			get {				
				int i = this.index + this.fixIndex;
				// Returns null when no lower-ranked candidate follows the current pick.
				if (charaArray is null || i + 1 >= charaArray.Length) {
					return null;
				}
				return charaArray[this.index + this.fixIndex + 1];
			}
		}

		/// <summary>現在と次位のキャラクターのステータスの差分</summary>
		public int Diff {
			get {
				// Gives the stat lost if this seat moved to its next candidate, using Attack for
				// unknown seat types. It reads i + 1, so callers use it only when NextChara
				// exists. Example: Hit values 80 then 65 in seat 3 give 15.
				int i = this.index + this.fixIndex;
				int diff = 0;
				switch (seat_type) {
				case 1:
					diff = charaArray[i].Attack - charaArray[i + 1].Attack;
					break;
				case 2:
					diff = charaArray[i].Evade - charaArray[i + 1].Evade;
					break;
				case 3:
				case 6:
					diff = charaArray[i].Hit - charaArray[i + 1].Hit;
					break;
				case 4:
					diff = charaArray[i].LoadSpeed - charaArray[i + 1].LoadSpeed;
					break;
				case 5:
					diff = charaArray[i].Defense - charaArray[i + 1].Defense;
					break;
				default:
					diff = charaArray[i].Attack - charaArray[i + 1].Attack;
					break;
				}
				return diff;
			}
		}

		/// <summary>次のキャラクターへ移る</summary>
		public void Next() {
			// A temporary step that Reset undoes.
			this.index++;
		}

		/// <summary>次のキャラクターへ覚える</summary>
		public void FixNext() {
			// A permanent offset that survives Reset, so a seat that gave way keeps its lower
			// position after a restart.
			this.fixIndex++;
		}

		/// <summary>インデックスをリセットする</summary>
		public void Reset() {
			// Clears only the temporary step; fixIndex is kept.
			this.index = 0;
		}

		/// <summary>更新した時、再度被らないか調べる</summary>
		public void LastCheck() {
			// Scans the candidates ranked above the current pick. The first one sharing its
			// character_id becomes the pick, with fixIndex set to its position and index set to 0.
			CharaData chara = Chara;
			if (chara != null) {
				int chara_len = charaArray != null ? charaArray.Length : 0;
				for (int i = 0; i < chara_len && i < (this.index + fixIndex); i++) {
					if (chara.character_id == charaArray[i].character_id) {
						this.fixIndex = i;
						this.index = 0;
						break;
					}
				}
			}
		}
	}
}
