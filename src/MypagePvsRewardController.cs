/*
 * Shows the reward window for the monthly PVS result. SetData builds the title from a position
 * range and fills the fixed texts. It then hides every item slot and enables and fills one slot
 * per reward, in order. Rewards beyond the number of slots are not shown.
 */
using LantaTec;
using UnityEngine;
/*=========================================================================*/
/* PVS 1ヵ月リザルト 報酬ウィンドウ                                                          */
/*=========================================================================*/
public class MypagePvsRewardController : WindowBase, IWindowController
{
	#region プロパティ
	#region SerializeField
	[SerializeField, DisplayName("タイトル")] private UILabel m_TitleLabel = null;
	[SerializeField, DisplayName("報酬GET")] private  UILabel m_SubTitleLabel = null;
	[SerializeField, DisplayName("メッセージ1")] private UILabel m_MessageLabel_1 = null;
	[SerializeField, DisplayName("メッセージ2")] private UILabel m_MessageLabel_2 = null;
	[SerializeField, DisplayName("ボタン")] private UILabel m_ButtonLabel = null;
	[SerializeField, DisplayName("アイテム")] private MypagePvsRewardItem[] m_ItemList = null;
	#endregion
	#region メンバ
	private bool m_Initialized = false;
    #endregion
    #endregion

	#region メソッド
	private void Init()
	{
		if (m_Initialized == false) {
		}

		m_Initialized = true;
	}
	
	public void SetData(int _start, int _end, LantaTec.ItemData[] _items)
	{
		Init();

        string pos;

        // A single position uses Mypage text 30600 with one argument. A range uses 30601 with the
        // start and end, for example 1 and 10.
        if (_start == _end)
        {
            pos = CMNUtil.StrFormat(DrariLia.TextData.GetText("Mypage", 30600), new string[] { _start.ToString() });
        }
        else
        {
            pos = CMNUtil.StrFormat(DrariLia.TextData.GetText("Mypage", 30601), new string[] { _start.ToString(), _end.ToString() });
        }

		if (m_TitleLabel != null) {
			m_TitleLabel.SafeText(pos);
		}
		if (m_SubTitleLabel != null) {
			m_SubTitleLabel.SafeText(DrariLia.TextData.GetText("Mypage", 30602));
		}
		if (m_MessageLabel_1 != null) {
			m_MessageLabel_1.SafeText(DrariLia.TextData.GetText("Mypage", 30603));
		}
		if (m_MessageLabel_2 != null) {
			m_MessageLabel_2.SafeText(DrariLia.TextData.GetText("Mypage", 30604));
		}
		if (m_ButtonLabel != null) {
			m_ButtonLabel.SafeText(DrariLia.TextData.GetText("Mypage", 30605));
		}

		//初期化
		foreach(var item in m_ItemList) {
			// Every slot is hidden first, so slots filled by an earlier call with more rewards do
			// not stay visible.
			item.Disable();
		}

		for (int i = 0; i < _items.Length; ++i) {
			// Stops at the first reward with no slot. With 3 slots and 5 rewards, only the first 3
			// are shown.
			if (m_ItemList.Length <= i) {
				return;
			}
			
			m_ItemList[i].Enable();
			// A null reward makes the slot hide itself again inside SetData.
			m_ItemList[i].SetData(_items[i]);
		}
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
    #endregion
}
