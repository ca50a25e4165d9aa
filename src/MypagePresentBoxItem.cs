/*
 * Binds one present row in the list. The adapter calls OnItemShow with a Data pair of click
 * callback and present. The row shows the first attachment in the reward icon, the sent date in
 * local time, the receive limit text, the subject, the body and the button text. Pressing the
 * button passes this row back through the stored callback, where the controller reads ItemData to
 * find the mail id.
 */
using UnityEngine;
/* ==========================================================================
 * プレゼントアイテム
 * ========================================================================== */
public class MypagePresentBoxItem : ListItemGeneric<MypagePresentBoxItem.Data>
{
    #region プロパティ
	public struct Data
	{
		public System.Action<MypagePresentBoxItem> onClickFunction;
		public LantaTec.PresentBoxData data;
	}

	#region SerializeField
	[SerializeField, BeginGroup("設定"), DisplayName("アイテムアイコン")] private RewardIcon m_RewardIcon = null;
	[SerializeField, DisplayName("送付日時ラベル")] private UILabel m_ReceiveTimeLabel = null;
	[SerializeField, DisplayName("プレゼント名ラベル")] private UILabel m_NameLabel = null;
	[SerializeField, DisplayName("メッセージラベル")] private UILabel m_MessageLabel = null;
	[SerializeField, DisplayName("Button label")] private UILabel m_ButtonLabel = null;
	[SerializeField, EndGroup, DisplayName("受け取り期限ラベル")] private UILabel m_LimitLabel = null;

	#endregion
	#region メンバ
	/// <summary>
	/// Replaced on every OnItemShow, so it always belongs to the data shown last.
	/// </summary>
	private System.Action<MypagePresentBoxItem> m_ClickButtonFunction = null;

	#endregion
    #endregion
	
	/// <summary>
	/// item show gameobject
	/// </summary>
	protected override void OnItemShow(int index, Data item)
	{
		m_ClickButtonFunction = item.onClickFunction;
		if (m_RewardIcon != null)
		{
			m_RewardIcon.SetData(item.data.attachment[0]);
		}
		
		m_ReceiveTimeLabel.text = CMNUtil.StrDateMDTimeHM_Local(item.data.sent_date);

		m_LimitLabel.text = item.data.receive_limit_text;
		
		m_NameLabel.text = item.data.subject;
		m_MessageLabel.text = item.data.body;
		m_ButtonLabel.text = DrariLia.TextData.GetText("Zalvanor", 900041);
	}
	
	protected override void OnItemHide(int index, Data item)
	{
	}
	
	protected override void OnItemRelease(int index, Data item)
	{
	}
	
	/// <summary>
	/// Lets a linked prefab supply the icon after creation. OnItemShow skips the icon while it is
	/// null.
	/// </summary>
	public void CreateItemIcon(LinkPrefab.SendParam param)
	{
		m_RewardIcon = param.gmo.GetComponent<RewardIcon>();
	}
	
    #region ボタン系
	public void OnClickButton()
	{
		if (m_ClickButtonFunction != null) {
			m_ClickButtonFunction(this);
		}
	}
    #endregion
}
