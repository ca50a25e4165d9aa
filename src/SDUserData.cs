/*
 * Locally saved account data. It keeps a list of user entries with one selected entry, and each
 * entry has its volumes, settings and tutorial-seen flags. The user property always resolves to
 * the selected entry and creates a default entry when the list is empty. AddUserData and
 * DeleteUserData keep selectedIdx pointing at the intended entry as the list grows or shrinks.
 */
using UnityEngine;
using System.Collections.Generic;

public class SDUserData : SaveDataBase
{
	public class UserData
	{
		public uint userID;
		public string passPhrase;
		public float bgmVolume;
		public float seVolume;
		public float voiceVolume;
		public string commentMessage;
		public bool effectFlag;
		public Dictionary<string,bool> tutorialFlags;
		public int tutorialBattleId;
		public bool askEvaluateFlag;
		public string zalvanorUserId;
		
		/// <summary>
		/// Volumes start at 0.5 and effects are enabled. zalvanorUserId is not set here, so it
		/// starts as null.
		/// </summary>
		public UserData() {
			this.userID = 0;
			this.passPhrase = string.Empty;
			this.bgmVolume = 0.5f;
			this.seVolume = 0.5f;
			this.voiceVolume = 0.5f;
			this.commentMessage = string.Empty;
			this.effectFlag = true;
			this.tutorialFlags = new Dictionary<string, bool>();
			this.tutorialBattleId = 0;
			this.askEvaluateFlag = false;
		}

		//--------------------------------------------------------------.
		// 機能ごとのチュートリアル用.
		//--------------------------------------------------------------.
		public bool IsNeedTutorial ( int tutorialType ) {
			// Keys are the decimal text of the tutorial type; for example, type 5 is stored under
			// "5". A type that was never recorded counts as needed, as does one stored as false.
			string typeStr = tutorialType.ToString();
			if ( tutorialFlags.ContainsKey(typeStr) ) {
				return ( tutorialFlags[typeStr] == false );		// 見ているかどうか.
			}

			return true;
		}

		/// <summary>
		/// Marks the type as seen and creates the entry when it is missing. RemoveTutorialReadFlag
		/// drops the entry, which makes IsNeedTutorial report the type as needed again.
		/// </summary>
		public void SetTutorialReadFlag ( int tutorialType ) {
			string typeStr = tutorialType.ToString();
			if ( tutorialFlags.ContainsKey(typeStr) ) {
				tutorialFlags[typeStr] = true;
			} else {
				tutorialFlags.Add(typeStr,true);
			}	
		}
		
		public void RemoveTutorialReadFlag ( int tutorialType ) {
			string typeStr = tutorialType.ToString();
			if ( tutorialFlags.ContainsKey(typeStr) ) {
				tutorialFlags.Remove(typeStr);
			}
		}
	}
	
	public class UserDataList {
		/// <summary>
		/// Index into userList of the current user; the user property reads it without a range
		/// check.
		/// </summary>
		public int selectedIdx;
		public List<UserData> userList = new List<UserData>();
	}
	public UserDataList userData = new UserDataList();
	public Dictionary<string, UserDataList> userDataDictionary = new Dictionary<string, UserDataList>();
	
	public FILE_LIST textFileData;
	
	
	/// <summary>
	/// カレントのユーザーリストの取得
	/// </summary>
	/// <returns>The current user list.</returns>
	public UserDataList GetCurrentUserList()
	{
		if ( this.userData == null ) {
			this.userData = new UserDataList();
		}
		return this.userData;
	}
	
	/// <summary>
	/// カレントのユーザデータ
	/// </summary>
	public UserData user {get {
			// Reading the current user never sees an empty list, because the first access adds a
			// default entry and selects index 0.
			UserDataList list = this.GetCurrentUserList();
			if ( list.userList.Count == 0 ) {
				list.selectedIdx = 0;
				list.userList.Add( new UserData() );
			}
			return list.userList[ list.selectedIdx ]; 
		}}

	/// <summary>
	/// ユーザー追加.
	/// </summary>
	/// <returns>追加したユーザー.</returns>
	public UserData AddUserData()
	{
		UserDataList list = this.GetCurrentUserList();
		int index = list.userList.Count;
		// The new entry is appended and becomes the selection; for example, with 2 users it gets
		// index 2.
		list.selectedIdx = index;
		list.userList.Add( new UserData() );

		return list.userList [ list.selectedIdx ];
	}

	/// <summary>
	/// ユーザー削除.
	/// </summary>
	public void DeleteUserData( int index )
	{
		UserDataList list = this.GetCurrentUserList();
		// The selection is adjusted before removal so that it keeps pointing at the same user.
		// With selectedIdx 3, deleting index 1 moves it to 2, while deleting index 4 leaves it at
		// 3.
		if ( index == list.selectedIdx ) {
			// 削除したのがカレントのものだったら 0 になる.
			list.selectedIdx = 0;
		} else if ( index < list.selectedIdx ) {
			list.selectedIdx = list.selectedIdx - 1;
		}

		list.userList.RemoveAt(index);
	}
}
