/*
 * Fills the start-of-operation cut-in's labels from the text table on Start. The main label and
 * its shadow share one entry, and the remain and turn labels each get their own.
 */
using UnityEngine;

public class BattleCutinStartOperation : MonoBehaviour {
	//ターン表記
	[SerializeField]
	[DisallowNullOrEmpty]
    [DisplayName("TextLabel")]
    UILabel TextLabel;

	[SerializeField]
	[DisallowNullOrEmpty]
    [DisplayName("TextShadowLabel")]
    UILabel TextShadowLabel;

	//残りターン表記
	[SerializeField]
	[DisallowNullOrEmpty]
    [DisplayName("RemainLabel")]
    UILabel RemainLabel;
	//残りターン数
	[SerializeField]
	[DisallowNullOrEmpty]
    [DisplayName("TurnLabel")]
    UILabel TurnLabel;


	/// <summary>
	/// 開始処理。
	/// </summary>
	/// <returns>
	/// The start.
	/// </returns>
	void Start () {

		TextLabel.text = DrariLia.TextData.GetText("Zalvanor", 900056);
		TextShadowLabel.text = DrariLia.TextData.GetText("Zalvanor", 900056);

		// Both labels get fixed text entries; this code writes no turn count.
		RemainLabel.text = DrariLia.TextData.GetText("Zalvanor", 900057);
		TurnLabel.text = DrariLia.TextData.GetText("Zalvanor", 900058);
	}
}
