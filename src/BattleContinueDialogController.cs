/*
 * Offers to continue the battle for a price. Open compares BattleData.virtualMoney with
 * continuePrice, shows either the affordable or the unaffordable panel with both numbers, and
 * counts drop items by rarity. Yes either notifies the scene of a continue or, when the player
 * cannot pay, opens a shop. The shop's close callback copies the user's real_money into
 * virtualMoney and reopens this dialog. No starts a coroutine that closes this dialog, shows the
 * cancel confirmation, and then either notifies the scene of the cancel or reopens this dialog.
 * m_Clicked is reset on each Open, so each opening accepts at most one button press.
 */
using UnityEngine;
using System.Collections;

public class BattleContinueDialogController : WindowBase, IWindowController
{
	// コンティニュー可能テキスト表示
	[BeginGroup("コンティニュー可能時")]
	[SerializeField] [DisplayName("表示オブジェクト")]
	private GameObject m_AllowContinueObj;
	[SerializeField] [DisplayName("消費戦車魂数ラベル")]
	private UILabel m_AllowUseVMoneyLabel;
	[SerializeField] [DisplayName("所持戦車魂数ラベル")][EndGroup]
	private UILabel m_AllowHasVMoneyLabel;

	// コンティニュー不可テキスト表示
	[BeginGroup("コンティニュー不可時")]
	[SerializeField] [DisplayName("表示オブジェクト")]
	private GameObject m_DenyContinueObj;
	[SerializeField] [DisplayName("消費戦車魂数ラベル")]
	private UILabel m_DenyUseVMoneyLabel;
	[SerializeField] [DisplayName("所持戦車魂数ラベル")][EndGroup]
	private UILabel m_DenyHasVMoneyLabel;

	// 取得アイテム情報共通表示
	[BeginGroup("ドロップアイテム")]
	[SerializeField] [DisplayName("ドロップアイテムラベルA")]
	private UILabel m_LabelItemNumA;
	[SerializeField] [DisplayName("ドロップアイテムラベルB")]
	private UILabel m_LabelItemNumB;
	[SerializeField] [DisplayName("ドロップアイテムラベルC")][EndGroup]
	private UILabel m_LabelItemNumC;

	/// <summary>
	/// Created from a link prefab on the first No and reused afterward.
	/// </summary>
	private BattleContinueCancelDialogController m_CancelDialog	= null;
	private ShopListController					 m_ShopCtrlList = null;

	/// <summary>
	/// A snapshot taken in Open; Yes acts on this value, not on the current balance.
	/// </summary>
	private bool	m_EnableContinue	= false;	// コンティニューできる金があるか
	private bool	m_Clicked			= false;	// ボタン連打できないように

	[System.Serializable]
	public struct LabelData
	{
		[DisplayName("Yes")]
		public UILabel Yes;
		[DisplayName("No")]
		public UILabel No;
		[DisplayName("GetItemTitle")]
		public UILabel GetItemTitle;
		[DisplayName("GetItemTitleShadow")]
		public UILabel GetItemTitleShadow;
		[DisplayName("ContinueInfoLabel_1")]
		public UILabel ContinueInfoLabel_1;
		[DisplayName("ContinueInfoLabel_2")]
		public UILabel ContinueInfoLabel_2;
		[DisplayName("ContinueInfoLabel_4")]
		public UILabel ContinueInfoLabel_4;
		[DisplayName("PanzerSoulInfo")]
		public UILabel PanzerSoulInfo;
		[DisplayName("PanzerSoulAttention")]
		public UILabel PanzerSoulAttention;
		[DisplayName("PanzerSoulUseSoul")]
		public UILabel PanzerSoulUseSoul;
		[DisplayName("PanzerSoulPossessSoul")]
		public UILabel PanzerSoulPossessSoul;
	}
	[SerializeField]
	[DisplayName("Labels")]
	LabelData m_Labels;


	void InitLabel()
	{
		m_Labels.Yes.text  = DrariLia.TextData.GetText("System", 10101);
		m_Labels.No.text  = DrariLia.TextData.GetText("System", 10102);

		m_Labels.GetItemTitle.text  = DrariLia.TextData.GetText("Zalvanor", 900063);
		m_Labels.GetItemTitleShadow.text  = DrariLia.TextData.GetText("Zalvanor", 900063);
		m_Labels.ContinueInfoLabel_1.text  = DrariLia.TextData.GetText("Zalvanor", 900061);
		m_Labels.ContinueInfoLabel_4.text  = DrariLia.TextData.GetText("Zalvanor", 900062);

		m_Labels.ContinueInfoLabel_2.text  = DrariLia.TextData.GetText("Zalvanor", 900067);

		m_Labels.PanzerSoulInfo.text  = DrariLia.TextData.GetText("Zalvanor", 900064);
		m_Labels.PanzerSoulAttention.text  = DrariLia.TextData.GetText("Zalvanor", 900065);
		m_Labels.PanzerSoulUseSoul.text  = DrariLia.TextData.GetText("Zalvanor", 900066);
		m_Labels.PanzerSoulPossessSoul.text  = DrariLia.TextData.GetText("Zalvanor", 900067);

	}
	
	protected System.Action CloseFunction
	{
		set { m_CloseFunction = value; }
	}

	public override void Awake()
	{
		base.Awake();

		// The labels are filled once here, unlike the cancel dialog, which refills them on every
		// Open.
		InitLabel();
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}
	
	public void Disable()
	{
		gameObject.SetActive(false);
	}


	/// <summary>
	/// 開く
	/// </summary>
	public override void Open()
	{
		// コンティニューできる残機判定
		int have = BattleData.virtualMoney;	// 戦車魂所持数
		int price = BattleData.continuePrice; // 消費戦車魂

		// Equality is enough: holding 50 with a price of 50 allows the continue, while 49 shows
		// the deny panel.
		m_EnableContinue = have >= price; // OK?
		
		// オブジェクト状態変更
		if(m_EnableContinue)
		{
			m_AllowContinueObj.SafeActive(true);
			m_AllowHasVMoneyLabel.SafeText(have.ToString());
			m_AllowUseVMoneyLabel.SafeText(price.ToString());

			m_DenyContinueObj.SafeActive(false);
		}
		else // 戦車魂足りん
		{
			m_DenyContinueObj.SafeActive(true);
			m_DenyHasVMoneyLabel.SafeText(have.ToString());
			m_DenyUseVMoneyLabel.SafeText(price.ToString());

			m_AllowContinueObj.SafeActive(false);
		}

		int num_a = 0;
		int num_b = 0;
		int num_c = 0;
		foreach (var item in BattleData.getDropItems)
		{
			switch (item.rarity)
			{
			case 3:
				++num_a;
				break;
			case 2:
				++num_b;
				break;
			case 1: // 上手く行かない設定がおかしいので一緒にしました
			default:
				++num_c;
				break;
			}
		}

		m_LabelItemNumA.SafeText(num_a.ToString());
		m_LabelItemNumB.SafeText(num_b.ToString());
		m_LabelItemNumC.SafeText(num_c.ToString());


		// Reset here so the buttons work again when ShopListEnd or the coroutine reopens the
		// dialog.
		m_Clicked = false;
		base.Open();
	}
	
	
	/// <summary>
	/// Callback:OnClickButtonYes
	/// </summary>
	public void OnClickButtonYes()
	{
		if(m_Clicked)
		{
			return;
		}
		m_Clicked = true;

		// 金が足りておるならばコンティニューだぜ
		if(m_EnableContinue)
		{
			// Closes before notifying the scene, so the dialog is already closing when the
			// continue is handled.
			Close();

			BattleScene scene = DrariLia.SceneBase.Instance as BattleScene;
			scene.NotifyContinue();
		}
		else // 足りないだぜ
		{
			Close();
			CreateShopList();
		}
	}

	public WindowBase CreateShopList()
	{
		// The shop window is created once. If the prefab lacks a ShopListController, this stays
		// null, nothing opens, and null is returned.
		if(m_ShopCtrlList == null)
		{
			AppScene scene = DrariLia.SceneBase.Instance as AppScene;
			GameObject windowPrefab = scene.CreateLinkPrefab("CmnShopPanzerSoul");
			m_ShopCtrlList = windowPrefab.GetComponent<ShopListController>();
		}
		if(m_ShopCtrlList != null)
		{
			// ShopListEnd is passed as the callback, so the dialog reopens after shopping.
			m_ShopCtrlList.SetData(ShopListController.SHOP_MODE.BATTLE, ShopListEnd);
			m_ShopCtrlList.Open();
		}
		
		return m_ShopCtrlList;
	}
	
	public void ShopListEnd()
	{
		// 購入後の戦車魂をBattleDataに反映する
		var user_info_ctrl = FrontMenu.GetUserParamController();
		// The balance is updated only when the controller and its UserParam exist; otherwise Open
		// re-evaluates with the old balance.
		if ( null != user_info_ctrl && null != user_info_ctrl.UserParam ) {
			BattleData.virtualMoney = user_info_ctrl.UserParam.real_money;
		}

		// ダイアログ開きなおし
		Open();
	}


	public void OnClickButtonNo()
	{
		if(m_Clicked)
		{
			return;
		}
		m_Clicked = true;
		// Started on the scene instance so the coroutine is not tied to this window's GameObject,
		// which the coroutine closes.
		DrariLia.SceneBase.Instance.StartCoroutine(CloseAndConfirm());
	}

	private IEnumerator CloseAndConfirm()
	{
		Close();

		// Waits for the close to finish before playing the voice and showing the cancel dialog.
		while(IsClosing == true)
		{
			yield return 0;
		}

		BattleManager.Instance.PlayVoice(10317, BattleCharaVoiceList.EVoicePriority.ePhase);

		if (null == m_CancelDialog)
		{
			AppScene scene = DrariLia.SceneBase.Instance as AppScene;
			GameObject windowPrefab = scene.CreateLinkPrefab("BattleContinueCancel");
			m_CancelDialog = windowPrefab.GetComponent<BattleContinueCancelDialogController>();
		}

		if (null != m_CancelDialog)
		{
			// Puts a black background at 0.7 alpha behind the cancel dialog.
			m_CancelDialog.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.7f),null);

			m_CancelDialog.Open();
		}

		// Polls each frame until the cancel dialog has fully closed.
		while (m_CancelDialog.IsOpen || m_CancelDialog.IsClosing)
		{
			yield return 0;
		}

		// Defaults to ending the battle when no cancel dialog exists.
		bool bBattleExit = true;
		if(null != m_CancelDialog)
		{
			bBattleExit = m_CancelDialog.clickButtonYes;
		}

		// 終了
		if (true == bBattleExit)
		{
			BattleScene scene = DrariLia.SceneBase.Instance as BattleScene;
			scene.NotifyContinueCancel();
		}
		else
		{
			// Reopening runs Open again, which recomputes affordability and clears m_Clicked.
			Open();
		}

	}
}
