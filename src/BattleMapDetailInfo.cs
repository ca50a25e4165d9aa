/*
 * Shows one terrain stat modifier line: a localized text plus an up or down arrow chosen by the
 * sign of the value, or a plain message with no arrow. IsVisible records whether the line
 * currently shows anything, and Hide clears the text and both arrows.
 */
using DrariLia;
using UnityEngine;

public class BattleMapDetailInfo : DrariLia.CMNBehaviour {
	public enum ParamType {
		eAttack,
		eDefense,
		eSpeed,
		eMobile,
		eAim,
	}

	[BeginGroup("設定")][SerializeField][DisplayName("テキスト")]
	private UILabel m_Text = null;
	[SerializeField][DisplayName("Upアイコン")]
	private GameObject m_UpObj = null;
	[SerializeField][DisplayName("Downアイコン")][EndGroup]
	private GameObject m_DownObj = null;
	private bool m_IsVisible = false;

	public bool IsVisible{
		get{ return m_IsVisible; }
	}

	public void SetData(int _value, ParamType _type) {
		// A zero modifier has nothing to show, so the line is hidden and counts as invisible.
		if(_value == 0){
			Hide();
			return;
		}

		m_IsVisible = true;

		if(m_Text != null){
			m_Text.text = CreateText(_value, _type);
		}
		if(m_UpObj != null){
			m_UpObj.SetActive(_value > 0);
		}
		if(m_DownObj != null){
			m_DownObj.SetActive(_value < 0);
		}
	}

	public void SetData(string text) {
		m_IsVisible = true;

		if(m_Text != null) {
			m_Text.text = text;
		}
		if(m_UpObj != null) {
			m_UpObj.SetActive(false);
		}
		if(m_DownObj != null) {
			m_DownObj.SetActive(false);
		}
	}

	/// <summary>
	/// These replace the inspector-assigned arrows with objects handed in through
	/// LinkPrefab.SendParam.
	/// </summary>
	public void CreateUpIcon(LinkPrefab.SendParam _param){
		m_UpObj = _param.gmo;
	}

	public void CreateDownIcon(LinkPrefab.SendParam _param){
		m_DownObj = _param.gmo;
	}

	public void Hide(){
		if(m_Text != null){
			m_Text.text = string.Empty;
		}
		if(m_UpObj != null){
			m_UpObj.SetActive(false);
		}
		if(m_DownObj != null){
			m_DownObj.SetActive(false);
		}
		m_IsVisible = false;
	}

	public string CreateText(int _value, ParamType _type){
		string base_str = string.Empty;
		// The template is picked by sign and the number is passed as its absolute value, so -3
		// with eSpeed formats the non-positive template with the speed name and "3".
		if(_value > 0){
			base_str = TextData.GetText("Battle", 50300);
		}else{
			base_str = TextData.GetText("Battle", 50301);
		}

		string type_str = string.Empty;
		switch (_type) {
			case ParamType.eAttack:
				type_str = TextData.GetText("Common", 21100);
				break;
			case ParamType.eDefense:
				type_str = TextData.GetText("Common", 21101);
				break;
			case ParamType.eSpeed:
				type_str = TextData.GetText("Common", 21104);
				break;
			case ParamType.eMobile:
				type_str = TextData.GetText("Common", 21102);
				break;
			case ParamType.eAim:
				type_str = TextData.GetText("Common", 21103);
				break;
			default:
				break;
		}

		string[] arg = {type_str, Mathf.Abs(_value).ToString()};
		return CMNUtil.StrFormat(base_str, arg);
	}
}
