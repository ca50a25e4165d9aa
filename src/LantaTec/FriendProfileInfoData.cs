/*
 * Adds to FriendProfileData a flag telling whether the user is already a friend.
 */
using System;

namespace LantaTec
{
	/// <summary>
	/// フレンド検索・リザルトのユーザー情報(フレンドかどうか付き)
	/// </summary>
	[Serializable]
	public class FriendProfileInfoData : FriendProfileData
	{
		public bool		is_friend;		// すでにフレンドかどうか.
	}
}
