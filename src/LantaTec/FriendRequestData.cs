using System;

namespace LantaTec
{
	/// <summary>
	/// 送信したフレンド申請
	/// </summary>
	[Serializable]
	public class FriendRequestData
	{
	}
}
