/*
 * Fills the start-of-action cut-in's label and its shadow label with the same text entry on Start.
 */
using UnityEngine;

public class BattleCutinStartAction : MonoBehaviour {

	[SerializeField]
	[DisallowNullOrEmpty]
    [DisplayName("TextLabel")]
	UILabel TextLabel;

	[SerializeField]
	[DisallowNullOrEmpty]
    [DisplayName("TextShadowLabel")]
    UILabel TextShadowLabel;


	// Use this for initialization
	void Start () {

		TextLabel.text = DrariLia.TextData.GetText("Zalvanor", 900059);
		TextShadowLabel.text = DrariLia.TextData.GetText("Zalvanor", 900059);
	}
	
}
