/*
 * Shows a quest's rewards, meaning user experience, money and dropped items, and orders the
 * opening animations of the items. Each item's data carries four callbacks bound to this
 * controller. As items start, they register in m_AnimCtrlList in order, and only the first plays
 * on its own. Each later item is started by its predecessor through CheckNextAnimCtrlFunc or
 * OpenNextAnimCtrlFunc, and the end of the last item shows the Next button. A tap outside the
 * tutorial skips every registered item, while the tutorial coroutine holds the skip and pauses
 * each item at its wait point.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DrariLia;

/// <summary>
/// 受け取りCtrl
/// </summary>
public class ResultQuestRewardController : AppWindowBase , IWindowController
{
	[SerializeField , DisplayName("ユーザー獲得経験値")] private UILabel m_UserExpLabel;
	[SerializeField , DisplayName("獲得資金")] private UILabel m_MoneyLabel;
	[DisplayName("アイテムリストのアダプタ") , SerializeField] ListItemAdapter m_ItemList;
	[DisplayName("獲得アイテムなしラベル") , SerializeField] private UILabel m_NonItmeLabel;
	[SerializeField , DisplayName("次へボタン")] private GameObject m_NextButtonObj;
	/// <summary>
	/// Assigned only in Init, which SetData calls before any use.
	/// </summary>
	private ResultScene m_Result;
	
	/// <summary>
	///	初期化済みかフラグ
	/// </summary>
	private bool m_Initialized = false;
	
	/// <summary>
	/// 開封演出管理リスト
	/// </summary>
	private List<ResultOpenDropItem> m_AnimCtrlList = new List<ResultOpenDropItem>();
	
	/// <summary>
	/// チュートリアルフラグ
	/// </summary>
	private bool m_Tutorial = false;
	/// <summary>
	/// Languageのラベル
	/// </summary>
	[DisplayName("Labels")]
	[SerializeField]
	private LabelData m_Labels = new LabelData ();
	[System.Serializable] public struct LabelData
	{
		[DisplayName("RewardTitleLabel")]public UILabel RewardTitle;
		[DisplayName("NextPageButtonLabel")]public UILabel NextPageButton;
		[DisplayName("GetExp")]public UILabel GetExp;
		[DisplayName("GetMoney")]public UILabel GetMoney;
	}
	/// <summary>
	/// Labelの初期化処理
	/// </summary>
	private void InitLabel()
	{
		m_Labels.RewardTitle.text = TextData.GetText("Result", 59053);  	// 受け取りメニュー
		m_Labels.NextPageButton.text = TextData.GetText("Result", 59301); 	// 次へボタン
		m_Labels.GetExp.text = TextData.GetText("Result", 59051);			// 獲得経験値
		m_Labels.GetMoney.text = TextData.GetText("Result", 59052);			// 獲得資金
		
	}

	/// <summary>
	/// 初期化処理（後から必要な情報を読み込むため、コール箇所強制にしてコンストラクタに移す）
	/// </summary>
	private void	Init()
	{
		// The scene is cached on the first call only, but the labels are refreshed on every call.
		if(m_Initialized == false)
		{
			m_Result = SceneBase.Instance as ResultScene;
		}
		m_Initialized = true;
		
		InitLabel();
	}

    /// <summary>
    /// 更新処理
	/// チャンスS演出なしの場合は、タッチするとすぐに再生
    /// </summary>
    void Update()
    {
		// Any left click or touch outside the tutorial forces every registered item open and shows
		// the Next button, even when no item is registered yet.
		if(Input.GetMouseButtonDown(0) == true && m_Tutorial == false)
		{
	        SkipOpenAnim();
	        m_NextButtonObj.SafeActive(true);
		}
    }

    /// <summary>
    /// データのセットを行う。
    /// </summary>
    public void SetData()
    {
	    Init();
        SettingMenu();
        if (m_Result.CommonData == null)
        {
	        return;
        }

        m_UserExpLabel.text = m_Result.CommonData.user_exp.ToString();
	    m_MoneyLabel.text = m_Result.CommonData.money.ToString();
        // With no item array, only the "no item" text is set; the Next button keeps whatever state
        // it had.
        if (m_Result.CommonData.get_item == null)
        {
            m_NonItmeLabel.text = TextData.GetText("Result",59054);	// アイテムなし	
        }
        else
        {
	        m_NonItmeLabel.gameObject.SafeActive(false);
	        if (m_NextButtonObj != null)
	        {
		        m_NextButtonObj.SafeActive(false);
	        }

            //--------------------------------------------------------------
            // GetItemData.cs に情報が追加されたらここを変更必要あり
            //--------------------------------------------------------------
            ResultItemListItem.Data[] itemDataList = new ResultItemListItem.Data[m_Result.CommonData.get_item.Length];
            for (int val = 0; val < m_Result.CommonData.get_item.Length; ++val)
            {
                itemDataList[val].itemData = m_Result.CommonData.get_item[val];
                itemDataList[val].registerFunc = RegisterAnimCtrlFunc;
                itemDataList[val].checkNextFunc = CheckNextAnimCtrlFunc;
                itemDataList[val].waitFunc = WaitAnimFunc;
                itemDataList[val].openNextFunc = OpenNextAnimCtrlFunc;
            }

            // リスト作成
            m_ItemList.Create(itemDataList, null);

	        // Set before the coroutine so Update stops skipping at once and WaitAnimFunc pauses
	        // every item.
	        if (AppUtil.IsNeedTutorial(Tutorial.RESULT_BATTLE))
	        {
		        m_Tutorial = true;
		        StartCoroutine(PlayTutorial());
	        }
        }
    }

    /// <summary>
    /// 開封演出のスキップ
    /// </summary>
    public void SkipOpenAnim()
    {
	    foreach (ResultOpenDropItem ctrl in m_AnimCtrlList)
	    {
		    ctrl.OpenAnim();
	    }
    }

	/// <summary>
    /// アニメの再生コール予定の登録
	/// </summary>
	/// <returns><c>true</c>, if anim ctrl func was registered, <c>false</c> otherwise.</returns>
	/// <param name="_ctrl">Ctrl.</param>
	public bool RegisterAnimCtrlFunc(ResultOpenDropItem _ctrl)
	{
		m_AnimCtrlList.Add(_ctrl);
		// True only when this is the first entry; for three items registering in turn the results
		// are true, false, false.
		return m_AnimCtrlList.Count == 1;
	}

	/// <summary>
	/// Wait animation.
	/// </summary>
	/// <param name="_ctrl">Ctrl.</param>
	public bool WaitAnimFunc(ResultOpenDropItem _ctrl)
	{
		// Pauses when more than one item is registered or the tutorial is running; a lone item
		// outside the tutorial plays straight through. Returns whether it paused.
		if (m_AnimCtrlList.Count > 1 || m_Tutorial == true)
		{
			_ctrl.PauseOpenAnim();
			return true;
		}
		return false;
	}

	/// <summary>
    /// 次のアニメションの確認
	/// </summary>
	/// <param name="_ctrl">Ctrl.</param>
	public bool CheckNextAnimCtrlFunc(ResultOpenDropItem _ctrl)
	{
		if (m_AnimCtrlList.Contains(_ctrl) == true)
		{
			int index = m_AnimCtrlList.IndexOf(_ctrl);
			// With three items, index 1 plays index 2 and returns true; the last, index 2, resumes
			// index 0 and returns false; a single item at index 0 plays nothing.
			bool hasNext = index < m_AnimCtrlList.Count - 1;
			
			if (hasNext == false)
			{
				if (index > 0)
				{
					m_AnimCtrlList[0].PlayOpenAnim();
				}
			}
			else
			{
				m_AnimCtrlList[index + 1].PlayOpenAnim();
			}
			
			return hasNext;
		}
		return false;
	}

	/// <summary>
    /// 次のアニメの再生
	/// </summary>
	/// <returns><c>true</c>, if anim ctrl func was opened, <c>false</c> otherwise.</returns>
	/// <param name="_ctrl">Ctrl.</param>
	public bool OpenNextAnimCtrlFunc(ResultOpenDropItem _ctrl)
	{
		if (m_AnimCtrlList.Contains(_ctrl) == true)
		{
			int index = m_AnimCtrlList.IndexOf(_ctrl);
			// When an item finishes, the next one is played again, resuming from its saved time;
			// when the last one finishes, the Next button is shown. With three items, index 0
			// plays index 1 and index 2 shows the button.
			bool hasNext = index < m_AnimCtrlList.Count - 1;
			
			if (hasNext == true)
			{
				m_AnimCtrlList[index + 1].PlayOpenAnim();
			}
			else
			{
				if (m_NextButtonObj != null)
				{
					m_NextButtonObj.SafeActive(true);
				}
			}

			return hasNext;
		}
		return false;
	}
		
    /// <summary>
    /// メニューを表示をする
    /// </summary>
    public void Enable()
    {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// メニューを非表示にする
    /// </summary>
    public void Disable()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 次へボタンを押した時の処理。
    /// </summary>
    public void OnPressNextButton()
    {
        // Moves on to the next result menu, which belongs to the scene.
        m_Result.OpenNextMenu();
    }

    /// <summary>
    /// チュートリアル再生
    /// </summary>
    private IEnumerator PlayTutorial()
    {
        TutorialManager mng = TutorialManager.Load();
        yield return StartCoroutine(mng.Play("battle_second_result_1"));

        // 開封アニメ開始
        if (0 < m_AnimCtrlList.Count)
        {
            // Resumes the first item once the tutorial step ends; items that reached their wait
            // point were paused because m_Tutorial is set.
            m_AnimCtrlList[0].PlayOpenAnim();
        }

        // アニメ表示まで待つ
        if (null != m_NextButtonObj) {
            // Polls each frame until the button is active; OpenNextAnimCtrlFunc turns it on when
            // the last item finishes.
            while (!m_NextButtonObj.activeSelf) { yield return null; }
        }

        yield return StartCoroutine(mng.Play("battle_second_result_2"));
        mng.DisplayClickArrow(m_NextButtonObj, TutorialTapArrow.EType.eLeft);

        // スキップしても良いようにしておく
        yield return null;
        m_Tutorial = false;
    }
}
