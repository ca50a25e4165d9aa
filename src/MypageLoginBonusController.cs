/*
 * Shows the reward for the current login-bonus day. SetData reads the login bonus data held by the
 * current MypageScene and takes the first reward of the stamp entry for the current stamp number.
 * It writes that reward into the item name label and the reward icon, then fills the title and
 * notice texts. The icon can be replaced through OnCreateRewardIcon when its linked prefab is
 * created, and SetData draws into whichever icon was registered last.
 */
using UnityEngine;

/* ==========================================================================
 * ログインボーナスウィンドウ
 * ========================================================================== */
public class MypageLoginBonusController : WindowBase, IWindowController
{
    #region プロパティ
	#region SerializeField
	[SerializeField, DisplayName("報酬アイコン")] private RewardIcon m_RewardIcon = null;
	[SerializeField, DisplayName("タイトルラベル")] private UILabel m_TitleLabel = null;
	[SerializeField, DisplayName("アイテム名ラベル")] private UILabel m_ItemNameLabel = null;
	[SerializeField, DisplayName("注意文言ラベル")] private UILabel m_MessageLabel = null;
	
	#endregion
	#region メンバ
	private MypageScene m_Mypage = null;
	private bool m_Initialized = false;
	
	#endregion
	#endregion

	#region メソッド
	/// <summary>
	/// Called when a linked prefab is created. It sets the first UILabel found under the created
	/// object to System text 10104 and does nothing if there is no such label.
	/// </summary>
	public void OnCreateButton(LinkPrefab.SendParam _param)
	{
		var label = _param.gmo.GetComponentInChildren<UILabel>();
		if (label != null) {
			label.text = DrariLia.TextData.GetText("System", 10104);
		}
	}
	
	/// <summary>
	/// Caches the scene only on the first call. Because of the "as" cast, the cached value is null
	/// when the current scene is not a MypageScene.
	/// </summary>
	private void Init()
	{
		if (m_Initialized == false) {
			m_Mypage = DrariLia.SceneBase.Instance as MypageScene;
		}

		m_Initialized = true;
	}
	
	public void SetData()
	{
		Init();
		
		if (m_Mypage.loginBonusData == null || m_Mypage.loginBonusData.login_stamp_list == null) {
			return;
		}

		// login_stamp_num is used as a 1-based position. With login_stamp_num 3, entry 2 of
		// login_stamp_list is read, and only its first reward is shown.
		var index = m_Mypage.loginBonusData.login_stamp_num;
		var item = m_Mypage.loginBonusData.login_stamp_list[index - 1].reward[0];
		if (item == null) {
			return;
		}
			
		if (m_ItemNameLabel != null) {
			m_ItemNameLabel.SafeText(AppUtil.CreateGetItemText(item));
		}
		
		if (m_RewardIcon != null) {
			m_RewardIcon.SetData(item);
		}
		
		m_TitleLabel.SafeText(DrariLia.TextData.GetText("Mypage", 30301));
		m_MessageLabel.SafeText(DrariLia.TextData.GetText("Mypage", 30302));
	}
	
	public void Enable()
	{
		base.gameObject.SetActive(true);
	}
	
	public void Disable()
	{
		base.gameObject.SetActive(false);
	}
	
	public void OnClickOKButton()
	{
		Close();
	}
	
	public void OnCreateRewardIcon(LinkPrefab.SendParam _param)
	{
		m_RewardIcon = _param.gmo.GetComponent<RewardIcon>();
	}
    #endregion
}
