/*
 * Switches a leader skill button between four looks by turning its child objects on and off, and
 * records the chosen style so callers can test it. Disable and Limit share the same look and
 * differ only in the recorded style.
 */
using UnityEngine;

public class BattleLeaderSkillButton : DrariLia.CMNBehaviour {
	public enum Style {
		Default,	// 通常
		Action,		// 発動時
		Disable,	// 使用不可（ボタンイベント受け取らない）
		Limit,		// 使用回数制限中
	};

	[SerializeField][DisplayName("対象UIButton")][DisallowNullOrEmpty]
	private UIButton m_TargetButton = null;
	[SerializeField][DisplayName("ボタンオブジェクト")][DisallowNullOrEmpty][BeginGroup("通常時")]
	private GameObject m_DefaultButton = null;
	[SerializeField][DisplayName("エフェクトオブジェクト")][DisallowNullOrEmpty][EndGroup]
	private GameObject m_DefaultButtonEffect = null;
	[SerializeField][DisplayName("発動時ボタンオブジェクト")][DisallowNullOrEmpty]
	private GameObject m_ActionButton = null;
	[SerializeField][DisplayName("使用不可時ボタンオブジェクト")][DisallowNullOrEmpty]
	private GameObject m_DisableButton = null;

	public Style style { get; private set; }

	public UIButton targetButton {
		get
		{
			return m_TargetButton;
		}
	}

	/// <summary>
	/// The enable flag sets the UIButton's isEnabled in every style and, only in Default, also
	/// shows or hides the glow effect.
	/// </summary>
	public void ChangeStyle(Style style, bool enable) {
		switch(style) {
		case Style.Default:
			// 通常ボタン
			m_DefaultButton.SafeActive(true);
			m_DefaultButtonEffect.SafeActive(enable);
			m_ActionButton.SafeActive(false);
			m_DisableButton.SafeActive(false);
			break;
		case Style.Action:
			// 発動
			m_DefaultButton.SafeActive(false);
			m_DefaultButtonEffect.SafeActive(false);
			m_ActionButton.SafeActive(true);
			m_DisableButton.SafeActive(false);
			break;
		case Style.Disable:
		case Style.Limit:
			// 使用不可
			m_DefaultButton.SafeActive(false);
			m_DefaultButtonEffect.SafeActive(false);
			m_ActionButton.SafeActive(false);
			m_DisableButton.SafeActive(true);
			break;
		}
		m_TargetButton.isEnabled	= enable;
		this.style					= style;
	}

	/// <summary>
	/// スキル起動時のエフェクト表示非表示切り替え
	/// </summary>
	/// <param name="enable"></param>
	public void ChangeDefaultButtonEffect(bool enable) {
		// Effect changes are ignored outside Default, so they cannot bring the effect back while
		// the Action or disabled look is shown.
		if(style != Style.Default){
			return;
		}
		m_DefaultButtonEffect.SafeActive(enable);
	}
}
