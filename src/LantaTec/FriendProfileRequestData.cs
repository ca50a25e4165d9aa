using System;

namespace LantaTec
{
	/// <summary>
	/// フレンド申請のユーザー情報
	/// </summary>
	[Serializable]
	public class FriendProfileRequestData : FriendProfileData
	{
		public int		valid_to_sec;	// 申請の有効期限までの秒数.
	}
}
