/*
 * Shows a speech balloon over a unit for a set time, then closes it, following the target's
 * position each frame until the close animation ends.
 */
using System.Collections;

using DrariLia;
using UnityEngine;

public class BattleMessageBalloonController : WindowBase, IWindowController {
	[DisplayName("テキストラベル")][SerializeField]
	private UILabel m_LabelMessage = null;
	/// <summary>
	/// セリフ表示時間（秒)
	/// </summary>
	[DisplayName("セリフ表示時間(秒)")][FloatClamp(0f)]
	public float showMessageInterval = 1.50f;
	/// <summary>
	/// 吹き出しの追従対象トランスフォーム
	/// </summary>
	private Transform m_TargetTransform = null;

	public void Enable() {
		gameObject.SetActive (true);
	}

	public void Disable() {
		gameObject.SetActive (false);
	}

	/// <summary>
	/// 開く際のコルーチン
	/// </summary>
	public IEnumerator Open(string message, Transform target) {
		m_LabelMessage.SafeText(message);
		m_TargetTransform = target;
		Open();
		myAnimation [m_OpenAnimation.name].speed = BattleData.animationSpeed;

		// ２倍速/スロー時はこのメッセージ表示時間の伸び縮みをさせる
		var interval = (BattleData.doubleSpeed) ? showMessageInterval / 2.0f :
			(BattleData.slowSpeed) ? showMessageInterval * 2.0f :
				showMessageInterval;
		yield return new WaitForSeconds(interval);
		// エフェクトを閉じる
		Close ();
		myAnimation [m_CloseAnimation.name].speed = BattleData.animationSpeed;

		// The target is cleared only after the close animation has finished, so the balloon keeps
		// following it while it closes.
		while (IsOpen || IsClosing) {
			yield return null;
		}

		m_TargetTransform = null;
	}

	/// <summary>
	/// タイミング的にLateが良さげ
	/// </summary>
	void LateUpdate() {
		if(null != m_TargetTransform) {
			// アニメーションチェックより前に行うためOpenの前に記述
			transform.position = m_TargetTransform.position;
		}
	}
}
