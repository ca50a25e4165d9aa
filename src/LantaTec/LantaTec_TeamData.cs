/*
 * Models one team as a panzer slot plus six crew slots (charaArray); each slot holds a character
 * and the seat_type of the seat it fills. Combat stats are worked out on each read: the panzer's
 * value plus, for each crewed slot, the character's value times the ratio of the first
 * panzer.data.crew seat whose position_no equals that slot's seat_type. The TakeOnBoard overloads
 * fill slots, TakeDown and AllTakeDown clear them, and SetPanzer empties slots whose seat_type the
 * new panzer's SeatArray lacks. The seat queries compare crew seats against occupied slots.
 * SwitchInfoData is a separate serializable pair of an app_id and a flag.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LantaTec
{
	[System.Serializable]
	public class TeamData: System.Object
	{
		public int team_no;
		public int order_no;
		public int platoon_no;
		public TeamPanzerData panzer;
		public TeamCharaData[] charaArray;
		public int rank;
		public bool flag;
		// リーダーおすすめルールでの搭乗をロックする
		public bool lock_recommend;

		public TeamData() {
			team_no = 0;
			panzer = new TeamPanzerData();
			
			// Both constructors fill all six slots with new TeamCharaData, so other methods can
			// index charaArray directly.
			int length = 6;
			charaArray = new TeamCharaData[length];
			for (int i = 0; i < length; ++i) {
				charaArray[i] = new TeamCharaData();
			}
			
			flag = false;
		}
		
		/// <summary>
		/// Matches the default constructor except that it sets team_no; order_no stays 0 here,
		/// unlike with the No setter.
		/// </summary>
		public TeamData(int _no) {
			team_no = _no;
			panzer = new TeamPanzerData();
			
			int length = 6;
			charaArray = new TeamCharaData[length];
			for (int i = 0; i < length; ++i) {
				charaArray[i] = new TeamCharaData();
			}
			
			flag = false;
		}
		
		public int PlatoonNo {
			get {
				return platoon_no;
			}
			set {
				platoon_no = value;
			}
		}
		
		public int No {
			get {
				return team_no;
			}
			set {
				team_no = value;
				// Setting No keeps order_no in step, so No = 3 gives order_no 3; writing team_no
				// directly skips this.
				order_no = team_no;
			}
		}
		
		public bool Flag {
			get {
				return flag;
			}
			set {
				flag = value;
			}
		}
		
		public bool IsEmpty {
			get {
				return panzer.IsEmpty;
			}
		}
		
		public bool IsLeader {
			get {
				// Only team number 1 counts as the leader team.
				return team_no == 1;
			}
		}
		
		// チームランク
		public int Rank {
			get {
				int value = 0;
				
				// With no panzer the rank is 0. Otherwise a panzer rank is built from the weapon,
				// armor and drive part rarities and combined with the characters of the non-empty
				// slots.
				if (!panzer.IsEmpty) {
					int panzerRank = AppUtil.CalcPanzerRank(
						panzer.data.parts_weapon.rarity,
						panzer.data.parts_armor.rarity,
						panzer.data.parts_drive.rarity);
					
					List<ItemData> charaList = new List<ItemData>();
					foreach (TeamCharaData d in charaArray) {
						if (!d.IsEmpty) {
							charaList.Add(d.data);
						}
					}
					
					value = AppUtil.CalcTeamRank(panzerRank, charaList.ToArray());
				}
				
				return value;
			}
		}
		
		// 発進コスト
		public int Cost {
			get {
				return ((panzer.data != null) ? panzer.data.Cost : 0);
			}
		}
		
		// ＨＰ
		public int Hp {
			get {
				return ((panzer.data != null) ? panzer.data.Hp : 0);
			}
		}
		
		public int MaxHp {
			get {
				return ((panzer.data != null) ? panzer.data.MaxHp : 0);
			}
		}
		
		// 攻撃力
		public int Attack {
			get {
				int value = 0;
				
				// Example: a panzer Attack of 100 and one character with Attack 45 in a seat whose
				// RatioAttack is 0.5 gives 100 + floor(22.5) = 122. A slot whose seat_type matches
				// no crew seat adds 0, and only the first matching seat counts.
				if (panzer.data != null) {
					value = panzer.data.Attack;
					
					foreach (TeamCharaData d in charaArray) {
						if (d.data != null) {
							float ratio = 0f;
							foreach (SeatData s in panzer.data.crew) {
								if ((s != null) && (s.position_no == d.seat_type)) {
									ratio = s.RatioAttack;
									break;
								}
							}
							
							value += Mathf.FloorToInt(d.data.Attack * ratio);
						}
					}
				}
				
				return value;
			}
		}
		
		// 回避力
		public int Evade {
			get {
				int value = 0;
				
				// Same summation as Attack, using each character's Evade and the seat's
				// RatioEvade.
				if (panzer.data != null) {
					value = panzer.data.Evade;
					
					foreach (TeamCharaData d in charaArray) {
						if (d.data != null) {
							float ratio = 0f;
							foreach (SeatData s in panzer.data.crew) {
								if ((s != null) && (s.position_no == d.seat_type)) {
									ratio = s.RatioEvade;
									break;
								}
							}
							
							value += Mathf.FloorToInt(d.data.Evade * ratio);
						}
					}
				}
				
				return value;
			}
		}
		
		// 命中力
		public int Hit {
			get {
				int value = 0;
				
				// Same summation as Attack, using Hit and RatioHit.
				if (panzer.data != null) {
					value = panzer.data.Hit;
					
					foreach (TeamCharaData d in charaArray) {
						if (d.data != null) {
							float ratio = 0f;
							foreach (SeatData s in panzer.data.crew) {
								if ((s != null) && (s.position_no == d.seat_type)) {
									ratio = s.RatioHit;
									break;
								}
							}
							
							value += Mathf.FloorToInt(d.data.Hit * ratio);
						}
					}
				}
				
				return value;
			}
		}
		
		// 防御力
		public int Defense {
			get {
				int value = 0;
				
				// Same summation as Attack, using Defense and RatioDefense.
				if (panzer.data != null) {
					value = panzer.data.Defense;
					
					foreach (TeamCharaData d in charaArray) {
						if (d.data != null) {
							float ratio = 0f;
							foreach (SeatData s in panzer.data.crew) {
								if ((s != null) && (s.position_no == d.seat_type)) {
									ratio = s.RatioDefense;
									break;
								}
							}
							
							value += Mathf.FloorToInt(d.data.Defense * ratio);
						}
					}
				}
				
				return value;
			}
		}
		
		// 装填速度
		public int LoadSpeed {
			get {
				int value = 0;
				
				// Same summation as Attack, using LoadSpeed and RatioLoadSpeed.
				if (panzer.data != null) {
					value = panzer.data.LoadSpeed;
					
					foreach (TeamCharaData d in charaArray) {
						if (d.data != null) {
							float ratio = 0f;
							foreach (SeatData s in panzer.data.crew) {
								if ((s != null) && (s.position_no == d.seat_type)) {
									ratio = s.RatioLoadSpeed;
									break;
								}
							}
							
							value += Mathf.FloorToInt(d.data.LoadSpeed * ratio);
						}
					}
				}
				
				return value;
			}
		}
		
		// 移動力
		public int Move {
			get {
				return ((panzer.data != null) ? panzer.data.Move : 0);
			}
		}
		
		// 適正地形
		public int Aptitude {
			get {
				return ((panzer.data != null) ? panzer.data.Aptitude : 0);
			}
		}
		
		// リーダースキル
		public SkillData LeaderSkill {
			get {
				foreach (TeamCharaData d in charaArray) {
					// The first slot with seat_type 1 that holds a character supplies the skill;
					// returns null if no such slot exists.
					if (d.seat_type == 1) {
						if (d.data != null) {
							return d.data.LeaderSkill;
						}
					}
				}
				
				return null;
			}
		}
		
		// 攻撃レンジ
		public string AttackRange {
			get {
				return (panzer.data != null) ? panzer.data.AttackRange : string.Empty;
			}
		}
		
		// 搭乗
		public bool TakeOnBoard(int index, CharaData data, int seat_type) {
			// index must be 0 to 5. Assigning null to an occupied slot empties it and resets
			// seat_type to 0; otherwise seat_type takes the given value.
			this.charaArray[index].seat_type = seat_type;
			if(this.charaArray[index].data != null && data == null){
				this.charaArray[index].seat_type = 0;
			}
			this.charaArray[index].data = data;
			
			return true;
		}
		
		// 搭乗
		public bool TakeOnBoard(CharaData data, int seat_type) {
			foreach (TeamCharaData d in charaArray) {
				// Fills the first slot that reports IsEmpty; returns false when every slot is
				// taken.
				if ((d != null) && d.IsEmpty) {
					d.seat_type = seat_type;
					if (d.data != null && data == null)
					{
						d.seat_type = 0;
					}
					d.data = data;
					return true;
				}
			}
			
			return false;
		}
		
		// 搭乗(おすすめ情報を残したいときに使用するメソッド
		public bool TakeOnBoard(CharaData data, int seat_type, bool lock_recommend) {
			foreach (TeamCharaData d in charaArray) {
				
				if ((d != null) && d.IsEmpty) {
					d.seat_type = seat_type;
					if (d.data != null && data == null)
					{
						d.seat_type = 0;
					}
					d.data = data;
					// Same as the two-argument overload, but also records lock_recommend on the
					// slot it fills.
					d.lock_recommend = lock_recommend;
					return true;
				}
			}
			
			return false;
		}
		
		// 下船
		public void TakeDown (int card_id) {
			int length = charaArray.Length;
			for (int i = 0; i < length; ++i) {
				// Only the first slot holding that card_id is cleared, even if the card appears
				// more than once.
				if ((charaArray[i].data != null) && (charaArray[i].data.card_id == card_id)) {
					
					charaArray[i].seat_type = 0;
					charaArray[i].data = null;
					break;
				}
			}
		}
		
		// 全下船
		public void AllTakeDown() {
			int length = charaArray.Length;
			for (int i = 0; i < length; ++i) {
				if (charaArray[i].data != null) {
					
					charaArray[i].seat_type = 0;
					charaArray[i].data = null;
				}
			}
		}
		
		// 解放
		public void BreakUp() {
			// Clears every crew slot and the panzer and resets flag; team_no, order_no and
			// platoon_no are kept.
			AllTakeDown();
			
			this.panzer.data = null;
			
			this.flag = false;
		}
		
		// パンツァー設定
		public void SetPanzer(PanzerData data) {
			// The crew check only runs when a panzer was already set, so crew boarded before the
			// first panzer keep their seat_type. After that, each crewed slot whose seat_type is
			// not a position_no in the new panzer's SeatArray is emptied.
			if (this.panzer.data != null) {
				// 乗員の検査
				int charaNum = this.charaArray.Length;
				for (int i = 0; i < charaNum; ++i) {
					if (this.charaArray[i].data != null) {
						bool chk = false;
						
						// 搭乗位置の検査
						foreach (SeatData d in data.SeatArray) {
							if ((d != null) && (d.position_no == this.charaArray[i].seat_type)) {
								chk = true;
								break;
							}
						}
						
						// お払い箱
						if (!chk) {
							this.charaArray[i].seat_type = 0;
							this.charaArray[i].data = null;
						}
						
					}
				}
			}

			this.panzer.data = data;
		}
		
		// パンツァー設定(おすすめ情報を残したいときに使用するメソッド
		public void SetPanzer(PanzerData data, bool lock_recommend) {
			// Replaces the panzer without the crew check that the one-argument overload performs,
			// and stores the lock flag on the panzer slot.
			this.panzer.data = data;
			this.panzer.lock_recommend = lock_recommend;
		}
		
		// チーム情報をコピーする
		public void Copy(TeamData data) {
			// Takes over panzer.data and each slot's data and seat_type from the source; flag,
			// team_no and the lock_recommend values are not copied. The source needs at least as
			// many slots as this team.
			this.panzer.data = data.panzer.data;

			int length = this.charaArray.Length;

			for (int i = 0; i < length; ++i) {
				this.charaArray[i].data = data.charaArray[i].data;
				this.charaArray[i].seat_type = data.charaArray[i].seat_type;
			}
		}
		
		// 空き席を検査
		public bool CheckEmptySeat(bool indispensable) {
			// パンツァー未収納
			if (panzer.IsEmpty)	{
				return false;
			}
			
			if (panzer.data != null) {
				// パンツァー搭乗席数が乗員数
				foreach (SeatData seat in panzer.data.crew) {
					// 必須搭乗席のみ
					if (indispensable && !seat.indispensable) {
						continue;
					}
					
					// 搭乗なし、乗員なしか否か
					bool exist = false;
					foreach (TeamCharaData chara in charaArray) {
						if ((seat.position_no == chara.seat_type) && (chara != null) && !chara.IsEmpty) {
							exist = true;
							break;
						}
					}
					
					if (!exist) {
						return true;
					}
				}
			}
			
			return false;
		}
		
		// 空き席データ取得
		public SeatData[] GetEmptySeatArray(bool indispensable) {
			if (panzer.IsEmpty)	{
				return null;
			}
			
			List<SeatData> list = new List<SeatData>();
			if (panzer.data != null) {
				// パンツァー搭乗席数が乗員数
				foreach (SeatData seat in panzer.data.crew) {
					// 必須搭乗席のみ
					if (indispensable && !seat.indispensable) {
						continue;
					}
					
					// 搭乗なし、乗員なしか否か
					bool exist = false;
					foreach (TeamCharaData chara in charaArray) {
						if ((seat.position_no == chara.seat_type) && (chara != null) && !chara.IsEmpty) {
							exist = true;
							break;
						}
					}
					
					if (!exist) {
						list.Add(seat);
					}
				}
			}
			
			// Returns null instead of an empty array when every checked seat is filled or the
			// panzer has no data.
			return (list.Count > 0) ? list.ToArray() : null;
		}
	}
	
	[System.Serializable]
	public class SwitchInfoData
	{
		public int app_id;
		public int flag;
		
		public SwitchInfoData() {
		}
	}
}
