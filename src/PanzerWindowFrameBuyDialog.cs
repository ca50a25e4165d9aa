/*
 * Shows a tank frame's image, name and stats in one of three panels: buy, error or result. SetData
 * picks the buy panel only when money covers the price and all three parts flags are true;
 * otherwise it picks the error panel, which explains what is short. SetResultData switches to the
 * result panel after a purchase. Both buttons pass 1 or 0, with the stored price, to the decide
 * callback and then close the dialog. The panel classes share show and hide, plus setters for the
 * button and message labels, and GroupLabel pairs a title label with a value label.
 */
using UnityEngine;

using DrariLia;

public class PanzerWindowFrameBuyDialog : WindowBase {

    [SerializeField, DisplayName("タイトル")]
    private UILabel m_LabelTitle;

    [BeginGroup("戦車"),SerializeField, DisplayName("画像")]
    private UITexture m_TexPanzer = null;
    
	[SerializeField, DisplayName("名前"), EndGroup]
	private UILabel m_LabelPanzerName;

	[SerializeField, DisplayName("購入時情報")]
	private BuyInformation m_InfoBuy;

	[SerializeField, DisplayName("購入結果時情報")]
	private DisplayInformation m_InfoResult;

    [SerializeField, DisplayName("エラー情報")]
	private ErrorInformation m_InfoError;

	private LantaTec.PanzerFrameData m_FrameData;

    private System.Action<int, int> m_DecideButtonFunction;

    /// <summary>
    /// Set only by SetData from pay_item.num; calling only SetResultData leaves the previous value,
    /// which the buttons still report.
    /// </summary>
    private int m_Price;

    public System.Action<int, int> DecideButtonFunction
    {
        set { m_DecideButtonFunction = value; }
    }

    public void SetData(LantaTec.FrameShopGoodsData data, int game_money, bool isPartsWeapon, bool isPartsArmor, bool isPartsDrive)
    {
        // A null argument returns before any panel is touched, so the dialog keeps whatever it
        // showed before.
        if (data == null)
        {
            return;
        }

		m_FrameData = data.tank_item;

		// The result panel is hidden on every SetData, so only the buy or the error panel ends up
		// visible.
		m_InfoResult.Disable();

        m_Price = data.pay_item.num;
        
        m_LabelTitle.SafeText(TextData.GetText("Panzer", 83000));
		// Example: 500 money, price 300, weapon and drive parts present but armor missing, so the
		// error panel is shown even though the money suffices.
		if (game_money >= m_Price && (isPartsWeapon == true && isPartsArmor == true && isPartsDrive == true)) {

			m_InfoBuy.Enable();
			m_InfoError.Disable();

			m_InfoBuy.SetButtonLabel(TextData.GetText("System", 10101), TextData.GetText("System", 10102));
			m_InfoBuy.SetAttentionLabel(TextData.GetText("Formation", 60600)); 

            // The length of the crew array is shown as the seat count.
            m_InfoBuy.SetData(m_FrameData.crew.Length, m_FrameData.cost, m_FrameData.hp, m_Price, game_money);
		}
		else {
			m_InfoBuy.Disable();
			m_InfoError.Enable();

			// The error panel gets a decide label only; its cancel label is set to an empty
			// string.
			m_InfoError.SetButtonLabel(TextData.GetText("System", 10105), string.Empty);
			m_InfoError.SetAttentionLabel(TextData.GetText("Formation", 60602));

            m_InfoError.SetData(m_FrameData.crew.Length, m_FrameData.cost, m_FrameData.hp, m_Price, game_money, isPartsWeapon, isPartsArmor, isPartsDrive);
		}

        // Image and name are set in both branches, after the panel choice.
        AppUtil.ChangePanzerTexture(m_TexPanzer, m_FrameData.resource, LantaTec.EPanzerTextureType.eFullLD);
		m_LabelPanzerName.SafeText(m_FrameData.name);
    }

	public void SetResultData(LantaTec.PanzerFrameData data)
	{
        if (data == null)
        {
            return;
        }

		m_FrameData = data;

		// The labels are set before the panel is enabled, and the other two panels are hidden.
		m_InfoResult.SetButtonLabel(TextData.GetText("System", 10114), TextData.GetText("System", 10115));
		m_InfoResult.SetAttentionLabel(TextData.GetText("Formation", 60601)); 
        
		m_InfoResult.Enable();
		m_InfoError.Disable();
		m_InfoBuy.Disable();

        AppUtil.ChangePanzerTexture(m_TexPanzer, m_FrameData.resource, LantaTec.EPanzerTextureType.eFullLD);
		m_LabelPanzerName.SafeText(m_FrameData.name);
	}

    /// <summary>
    /// The callback, when set, runs before Close with 1 and the stored price.
    /// </summary>
    public void OnClickButtonDecide()
    {
        if (m_DecideButtonFunction != null)
        {
            m_DecideButtonFunction(1, m_Price);
        }

        Close();
    }

    public void OnClickButtonCancel()
    {
		// Cancel reports 0 with the same stored price; the dialog closes even when no callback is
		// set.
		if (m_DecideButtonFunction != null) {
			m_DecideButtonFunction(0, m_Price);
		}

        Close();
    }

	/// <summary>
	/// Serializable, so the two label references can be assigned in the inspector; the int overload
	/// converts the value with ToString.
	/// </summary>
	[System.Serializable]
	public struct GroupLabel
	{
		public UILabel m_LabelTitle;

		public UILabel m_LabelValue;

		public void SetData(string title, int value)
		{
			SetData(title, value.ToString());
		}
		public void SetData(string title, string value)
		{
			m_LabelTitle.SafeText(title);
			m_LabelValue.SafeText(value);
		}
	}

	[System.Serializable]
    public class DisplayInformation
    {
		[SerializeField, DisplayName("メイン(GameObject)")]
		protected GameObject m_ObjMain;

		[SerializeField, DisplayName("メッセージ")]
		protected UILabel m_LabelAttention;

		[SerializeField, DisplayName("決定ボタン")]
		protected UILabel m_LabelDecide;

		[SerializeField, DisplayName("キャンセルボタン")]
		protected UILabel m_LabelCancel;

		
		public void Enable()
		{
			m_ObjMain.SafeActive(true);
		}

		public void Disable()
		{
			m_ObjMain.SafeActive(false);
		}
		
		public void SetButtonLabel( string decide , string cancel )
		{
			m_LabelDecide.SafeText( decide );
			m_LabelCancel.SafeText( cancel );
		}
		
		public void SetAttentionLabel( string message )
		{
			// The message label is null-checked here, so panels without one still accept this
			// call.
			if (m_LabelAttention != null) {
				m_LabelAttention.SafeText( message );
			}
		}
    }

	[System.Serializable]
    public class BuyInformation : PanzerWindowFrameBuyDialog.DisplayInformation
    {
		[SerializeField, DisplayName("搭乗人数")]
        protected GroupLabel m_GroupSeatCount;

        [SerializeField, DisplayName("コスト")]
        protected GroupLabel m_GroupCost;

        [SerializeField, DisplayName("耐久")]
        protected GroupLabel m_GroupHP;

        [SerializeField, DisplayName("購入金額")]
        protected GroupLabel m_GroupPrice;

        [SerializeField, DisplayName("所持資金")]
        protected GroupLabel m_GroupHand;

		public void SetData(int seat_count, int cost, int hp, int price, int money)
        {
            m_GroupSeatCount.SetData(TextData.GetText("Panzer", 83107), seat_count);
            m_GroupCost.SetData(TextData.GetText("Panzer", 83108), cost);
            m_GroupHP.SetData(TextData.GetText("Panzer", 83111), hp);
            m_GroupPrice.SetData(TextData.GetText("Panzer", 83109), price);
            m_GroupHand.SetData(TextData.GetText("Panzer", 83110), money);
        }
    }

    [System.Serializable]
    public class ErrorInformation : PanzerWindowFrameBuyDialog.DisplayInformation
    {
		[SerializeField, DisplayName("搭乗人数")]
        protected GroupLabel m_GroupSeatCount;

        [SerializeField, DisplayName("コスト")]
        protected GroupLabel m_GroupCost;

        [SerializeField, DisplayName("耐久")]
        protected GroupLabel m_GroupHP;

        [SerializeField, DisplayName("資金不足")]
        protected UILabel m_LabelShortageMoney;

		[SerializeField, DisplayName("購入金額")]
		protected GroupLabel m_GroupPrice;

        
        [SerializeField, DisplayName("所持資金")]
        protected GroupLabel m_GroupHand;


		[SerializeField, DisplayName("パーツ不足")]
		protected GroupLabel m_GroupShortageParts;
        
        public void SetData(int seat_count, int cost, int hp, int price, int money, bool isPartsWeapon, bool isPartsArmor, bool isPartsDrive)
        {
            // The money warning appears only when money is below the price; otherwise it is
            // cleared to an empty string.
            if (money < price)
            {
                m_LabelShortageMoney.SafeText(TextData.GetText("Panzer", 83100));
            }
            else
            {
                m_LabelShortageMoney.SafeText(string.Empty);
            }

            m_GroupSeatCount.SetData(TextData.GetText("Panzer", 83107), seat_count);
            m_GroupCost.SetData(TextData.GetText("Panzer", 83108), cost);
            m_GroupHP.SetData(TextData.GetText("Panzer", 83111), hp);
            // Price and owned money use different title texts here than in the buy panel.
            m_GroupPrice.SetData(TextData.GetText("Panzer", 83101), price);
            m_GroupHand.SetData(TextData.GetText("Panzer", 83102), money);

            // With all three parts present, both labels of the shortage row are cleared.
            // Otherwise, the title is a fixed text and the value joins the names of the missing
            // parts with commas.
            if (isPartsWeapon == true && isPartsArmor == true && isPartsDrive == true)
            {
                m_GroupShortageParts.SetData(string.Empty, string.Empty);
            }
            else 
            {
				string title = string.Empty;
				title += (isPartsWeapon == true) ? string.Empty : TextData.GetText("Panzer", 83103);
				if (string.IsNullOrEmpty(title) == false) {
					title += ",";
				}
				title += (isPartsArmor == true) ? string.Empty : TextData.GetText("Panzer", 83104);
				if (string.IsNullOrEmpty(title) == false) {
					title += ",";
				}
				title += (isPartsDrive == true) ? string.Empty : TextData.GetText("Panzer", 83105);
				m_GroupShortageParts.SetData(TextData.GetText("Panzer", 83106), title);
            }
        }
    }
}
