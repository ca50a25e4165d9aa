/*
 * Tutorial reward dialog: it sets a localized title and splits one localized text on newlines,
 * putting each line in its own reward label in order. Lines beyond the number of labels are
 * dropped and unused labels are hidden. The button closes the window.
 */
using UnityEngine;
using System;
using DrariLia;
using LantaTec;

/// <summary>
/// チュートリアル報酬のCtrl
/// </summary>
public class ResultTutorialRewardController : WindowBase , IWindowController
{
	[DisplayName("Labels")] [SerializeField] private LabelData m_Labels = new LabelData();	/// 各種ラベル	
	[DisplayName("報酬ラベル")] [SerializeField] private UILabel[] m_RewardLabels = new UILabel[0];	

	[System.Serializable] public struct LabelData
	{
		[DisplayName("Title")] public UILabel Title;
	}
	/// <summary>
	/// ラベルの初期化
	/// </summary>
	private void InitLabel()
	{
		m_Labels.Title.text = TextData.GetText("Zalvanor", 900099); /// 獲得報酬
	}
    /// <summary>
    /// データのセットを行う
    /// </summary>
    public void SetData()
    {
	    InitLabel();
		
		string rewards= TextData.GetText("Result", 59100);
		string[] rewardList = rewards.Split('\n');
		int valueCount = rewardList.Length;
		int labelCount = m_RewardLabels.Length;
		// For example, 3 lines and 5 labels fill labels 0 to 2 and hide 3 and 4; 6 lines and 5
		// labels drop the sixth line.
		if (valueCount > labelCount) valueCount = labelCount;
		int i = 0;
		for (; i<valueCount; ++i)
			m_RewardLabels[i].text=rewardList[i];
		// i continues from the first loop, so only labels left without text are deactivated.
		for (; i<labelCount; ++i)
			m_RewardLabels[i].gameObject.SetActive(false);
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
	/// ボタン押下
	/// </summary>
	public void OnClickButton()
	{	
		Close();
	}
}
