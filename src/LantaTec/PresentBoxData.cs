using System;

namespace LantaTec
{
	/**
	 * @class PresentBoxData
	 * @brief プレゼントボックスのメール
	 */
	[Serializable]
	public class PresentBoxData
	{
		public int							mail_id;			// メールID.
		public string						subject;			// 件名.
		public string						body;				// 本文.
		public int							sent_date;			// 送信日時(UNIX時間).
		public string						receive_limit_text;	// 受取期限の表示文字.
		public PresentAttachmentData[]		attachment;			// 添付アイテム.
	}
}
