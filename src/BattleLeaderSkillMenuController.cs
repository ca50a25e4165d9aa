/*
 * Runs the leader skill panel: a gauge filling toward skillGaugeMax, a toggle that requests the
 * skill, and a BattleLeaderSkillButton on the same object whose style gates each step. A full
 * gauge lets buttonEnabled and effectEnabled light the button, the toggle switches to the Action
 * look through OnClickButtonAction, and UseSkill empties the gauge and starts the drain that
 * Update animates. Disable blocks gauge growth and button changes; Limit blocks button changes but
 * lets the gauge keep filling. Awake must run first, since it fetches the toggle and the button
 * component.
 */
using UnityEngine;
/// <summary>
/// 戦闘画面指揮官スキル制御用
/// </summary>
public class BattleLeaderSkillMenuController : WindowBase, IWindowController {
	/// <summary>
	/// スキルの最大値
	/// </summary>
	[DisplayName("スキルゲージ最大値")]
	public int skillGaugeMax = 20;
	/// <summary>
	/// スキルゲージ減少にかかる時間(秒)
	/// </summary>
	[DisplayName("ゲージが空になるまでの時間(秒)")]
	public float decreaseGaugeSec = 0.6f;
	/// <summary>
	/// 発動ボタン
	/// </summary>
	[SerializeField][DisplayName("発動ボタン")][DisallowNullOrEmpty]
	private UIButton m_ButtonAction = null;
	/// <summary>
	/// スキルゲージのスライダー
	/// </summary>
	[SerializeField][DisplayName("スキルゲージスライダー")][DisallowNullOrEmpty]
	private UISlider m_SkillGauge = null;
	/// <summary>
	/// スキル名ラベル
	/// </summary>
	[SerializeField][DisplayName("スキル名ラベル")]
	private UILabel m_SkillNameLabel = null;
	/// <summary>
	/// スキル名ラベルにアタッチされたボタン
	/// </summary>
	[SerializeField][DisplayName("スキル名ボタン")]
	private UIButton m_SkillNameButton = null;
	/// <summary>
	/// 発動ボタン
	/// </summary>
	private BattleLeaderSkillButton m_LeaderSkillButton = null;
	/// <summary>
	/// トグルスキルボタン
	/// </summary>
	private UIToggle m_ToggleAction = null;
	/// <summary>
	/// 現在のスキルゲージ
	/// </summary>
	private int m_CurrentValue = 0;
	/// <summary>
	/// ゲージ減少中フラグ
	/// </summary>
	private bool m_DecreaseGauge = false;
	/// <summary>
	/// ゲージ減少開始時間
	/// </summary>
	private float m_DecreaseStartTime = 0f;
	/// <summary>
	/// スキル詳細情報
	/// </summary>
	private CmnPanzerDetailSkillInfo m_SkillInfo = null;

	/// <summary>
	/// スキルの現在発動可能かどうか
	/// </summary>
	public bool buttonEnabled {
		set {
			if(m_LeaderSkillButton.style != BattleLeaderSkillButton.Style.Disable
			&& m_LeaderSkillButton.style != BattleLeaderSkillButton.Style.Limit) {
				// A Disable or Limit style is left untouched; otherwise the button returns to
				// Default, enabled only if the gauge is full, so passing true with a gauge of 12
				// out of 20 still gives a disabled button.
				m_LeaderSkillButton.ChangeStyle(BattleLeaderSkillButton.Style.Default, skillGaugeMax <= m_CurrentValue ? value : false);
			}
		}
	}

	/// <summary>
	/// スキルのボタンエフェクト表示切り替え
	/// </summary>
	public bool effectEnabled {
		set {
			// The effect shows only when asked for and the gauge is at or above the maximum.
			m_LeaderSkillButton.ChangeDefaultButtonEffect(value && !(m_CurrentValue < skillGaugeMax));
		}
	}

	/// <summary>
	/// リクエストスキル
	/// </summary>
	public bool requestSkill {
		get
		{
			return null != m_ToggleAction ? m_ToggleAction.value : false;
		}
	}

	/// <summary>
	/// ゲージが減少中かどうか
	/// </summary>
	public bool isDecreaseGauge {
		get
		{
			return m_DecreaseGauge;
		}
	}

	/// <summary>
	/// スキルゲージの値を取得する
	/// </summary>
	/// <value>ゲージの値.</value>
	public int currentSkillGauge {
		get
		{
			return m_CurrentValue;
		}
	}

	/// <summary>
	/// スキルが発動可能かどうか
	/// スキルゲージと発動ボタンの状態で判断
	/// </summary>
	public bool isInvokableSkill {
		get {
			return m_CurrentValue >= skillGaugeMax
				&& m_LeaderSkillButton.style != BattleLeaderSkillButton.Style.Disable
				&& BattleLeaderSkillButton.Style.Limit != m_LeaderSkillButton.style;
		}
	}

	/// <summary>
	/// スキルボタン
	/// </summary>
	public UIButton leaderSkillButton {
		get
		{
			return m_LeaderSkillButton.targetButton;
		}
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	public override void Awake() {
		base.Awake();

		// ゲージ設定
		m_SkillGauge.value = 0f;
		m_CurrentValue = 0;	

		m_ToggleAction = m_ButtonAction.GetComponent<UIToggle>();
		
		m_SkillInfo = GetComponentInChildren<CmnPanzerDetailSkillInfo>();
		if(null != m_SkillInfo) {
			m_SkillInfo.gameObject.SetActive(false);
		}

		// BattleLeaderSkillButton is expected on this same GameObject; it starts in the Default
		// look but disabled.
		m_LeaderSkillButton = GetComponent<BattleLeaderSkillButton>();
		m_LeaderSkillButton.ChangeStyle(BattleLeaderSkillButton.Style.Default, false);
	}

	/// <summary>
	/// 表示フラグオン
	/// </summary>
	public void Enable() {
		gameObject.SetActive(true);
	}
	/// <summary>
	/// 表示フラグをオフ
	/// </summary>
	public void Disable() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// スキルのセットアップ
	/// </summary>
	/// <param name="data">スキルのデータ</param>
	public void SetData(LantaTec.SkillData data) {
		if(data != null && 0 < data.level) {
			// スキルの名前ラベル差し替え
			m_LeaderSkillButton.ChangeStyle(BattleLeaderSkillButton.Style.Default, true);
			m_SkillNameLabel.SafeText(data.name);
			if(null != m_SkillInfo) {
				m_SkillInfo.SetData(data);
			}
			// A non-positive interval falls back to 1, which keeps the gauge division in
			// AddSkillGauge away from zero.
			skillGaugeMax = data.invoke_interval > 0 ? data.invoke_interval : 1;
		}
		else {
			// スキルをアクティブにしない
			// 発動ボタンを押せない（グレーにしておく）
			m_SkillNameLabel.SafeText(DrariLia.TextData.GetText("Battle", 50600));
			if(null != m_SkillNameButton) {
				m_SkillNameButton.isEnabled = false;
			}
			// The Disable style also makes AddSkillGauge ignore further gauge gains.
			DisableSkillButton();
		}
	}

	/// <summary>
	/// 指揮官スキル使用不可にする
	/// </summary>
	public void DisableSkillButton() {
		m_LeaderSkillButton.ChangeStyle(BattleLeaderSkillButton.Style.Disable, false);
	}

	/// <summary>
	/// 指揮官スキル使用制限をかける（ボタングレー表示）
	/// </summary>
	public void LimitSkillButton() {
		m_LeaderSkillButton.ChangeStyle(BattleLeaderSkillButton.Style.Limit, false);
	}

	/// <summary>
	/// スキルゲージの増加
	/// </summary>
	/// <param name="value">増加させる値</param>
	public void AddSkillGauge(int value, bool skip_mode=false) {
		if(m_LeaderSkillButton.style != BattleLeaderSkillButton.Style.Disable) {
			m_CurrentValue += value;

			// The sum is clamped to 0..skillGaugeMax: with a maximum of 20, a gauge at 18 plus 5
			// stops at 20 and the slider shows 1.0, and a negative result becomes 0.
			if(0 >= m_CurrentValue) {
				m_CurrentValue = 0;
			}
			else if(skillGaugeMax <= m_CurrentValue) {
				m_CurrentValue = skillGaugeMax;
			}
			m_SkillGauge.value = m_CurrentValue / (float)skillGaugeMax;

			// The effect is shown only when skip_mode is true and the gauge is full; otherwise it
			// is turned off.
			effectEnabled = skip_mode;
		}
	}

	/// <summary>
	/// スキル使用リクエスト
	/// スキルゲージを0にしゲージ減算の演出開始
	/// </summary>
	public void UseSkill() {
		// Does nothing unless the toggle is on; the toggle is cleared, the button greyed, and the
		// slider is left for Update to drain rather than set to 0 here.
		if(m_ToggleAction.value) {
			m_ToggleAction.value = false;
			buttonEnabled = false;
			m_CurrentValue = 0;
			m_DecreaseGauge = true;
			m_DecreaseStartTime = Time.time;
		}
	}

	/// <summary>
	/// Update処理
	/// </summary>
	void Update() {
		if(m_DecreaseGauge) {
			// ゲージの減少処理
			var progress = (Time.time - m_DecreaseStartTime) / decreaseGaugeSec;
			progress = Mathf.Clamp(1f - progress, 0f, 1f);
			m_SkillGauge.value = progress;

			if(progress <= 0f) {
				m_DecreaseGauge = false;
			}
		}
	}

	/// <summary>
	/// 指揮官スキル発動リクエストが入った時処理の切り替え
	/// </summary>
	public void OnClickButtonAction(bool toggle) {
		if(m_LeaderSkillButton.style != BattleLeaderSkillButton.Style.Disable
			&& m_LeaderSkillButton.style != BattleLeaderSkillButton.Style.Limit) {
			// Neither branch runs in Disable or Limit. Sliding back re-evaluates through
			// buttonEnabled, so the button stays disabled unless the gauge is full.
			if(toggle) {
				// 右にスライドするとき
				m_LeaderSkillButton.ChangeStyle(BattleLeaderSkillButton.Style.Action, true);
			}
			else {
				// 左にスライドして戻るとき
				buttonEnabled = true;
			}
		}
	}

	/// <summary>
	/// スキル名押下時の詳細表示トグル切り替え
	/// </summary>
	public void OnClickButtonSkillName() {
		if(null != m_SkillInfo) {
			if(m_SkillInfo.gameObject.activeSelf) {
				m_SkillInfo.Close();
			}
			else {
				m_SkillInfo.Open();
			}
		}
	}

}
