/*
 * A confirmation dialog shown after the player declines to continue. Open counts the battle's drop
 * items by rarity into three labels, refills its texts from the text table, and then opens. Either
 * button records the choice in clickButtonYes and closes. BattleContinueDialogController waits
 * until this dialog is neither open nor closing, then reads clickButtonYes to choose between
 * cancelling the continue and reopening itself.
 */
using UnityEngine;

public class BattleContinueCancelDialogController : WindowBase , IWindowController
{

	[BeginGroup("ドロップアイテム")]
    [SerializeField]
    [DisplayName("ドロップアイテムラベルA")]
	UILabel m_LabelItemNumA;

    [SerializeField]
    [DisplayName("ドロップアイテムラベルB")]
    UILabel m_LabelItemNumB;

    [SerializeField]
    [DisplayName("ドロップアイテムラベルC")]
    [EndGroup]
    UILabel m_LabelItemNumC;

    [SerializeField]
    [DisplayName("Labels")]
	LabelData m_Labels;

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
		[DisplayName("Attention")]
		public UILabel Attention;
		[DisplayName("Message")]
		public UILabel Message;
	}

	void InitLabel()
	{
		m_Labels.Yes.text  = DrariLia.TextData.GetText("System", 10101);
		m_Labels.No.text  = DrariLia.TextData.GetText("System", 10102);

		m_Labels.GetItemTitle.text  = DrariLia.TextData.GetText("Zalvanor", 900063);
		m_Labels.GetItemTitleShadow.text  = DrariLia.TextData.GetText("Zalvanor", 900063);

		m_Labels.Attention.text  = DrariLia.TextData.GetText("Zalvanor", 900068);
		m_Labels.Message.text  = DrariLia.TextData.GetText("Zalvanor", 900069);
	}

	/// <summary>
	/// Keeps its last value between openings; the caller treats true as confirming the cancel.
	/// </summary>
	public bool clickButtonYes {
		get; private set;
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}
	
	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public override void Open ()
	{
		int num_a = 0;
		int num_b = 0;
		int num_c = 0;
		foreach (var item in BattleData.getDropItems)
		{
			// Rarity 3 counts toward A and 2 toward B; every other value, including 1, counts
			// toward C. Rarities 3, 1 and 5 give 1, 0 and 2.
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
		// The texts are filled on every Open, after the counts.
		InitLabel();

		base.Open();
	}
	
	
	/// <summary>
	/// Callback:OnClickButtonYes
	/// </summary>
	public void OnClickButtonYes()
	{
		clickButtonYes = true;

		Close();
	}

	/// <summary>
	/// Callback:OnClickButtonNo
	/// </summary>
	public void OnClickButtonNo()
	{
		clickButtonYes = false;

		Close();
	}

}
