/*
 * Handles the menu's ready button. Its enabled state is set together with an effect object, and
 * clicks go to a callback that the owner assigns. The effect object is not serialized: it is
 * stored by NotifyCreatePrefabEffectRing, and the readyButtonEnabled setter can only toggle it
 * after that call.
 */
using System;
using UnityEngine;

/// <summary>
/// バトルオペレーションメニュー
/// </summary>
public class BattleOperationMenuController : WindowBase, IWindowController
{
	/// <summary>
	/// [準備完了ボタン]を押したときの処理
	/// </summary>
	[HideInInspector]
	public Action clickReadyCallback;

	[DisplayName("準備完了ボタン")]
	[SerializeField]
	private UIButton m_ReadyButton;

	private GameObject m_ReadyButtonEffect;

	/// <summary>
	/// [準備完了ボタン]を押せるか
	/// </summary>
	public bool readyButtonEnabled
	{
		// Reports false when no button is assigned, so a missing button and a disabled one read
		// the same.
		get { return (null != m_ReadyButton) ? m_ReadyButton.isEnabled : false; }

		set
		{
			if (null != m_ReadyButton)
			{
				m_ReadyButton.isEnabled = value;
			}

			// The effect follows the same value even when no button is assigned.
			m_ReadyButtonEffect.SafeActive(value);
		}
	}

	public GameObject readyButtonObj
	{
		get { return (null != m_ReadyButton) ? m_ReadyButton.gameObject : null; }
	}

	public override void Awake()
	{
		base.Awake();
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void NotifyCreatePrefabEffectRing(LinkPrefab.SendParam param)
	{
		m_ReadyButtonEffect = param.gmo;
	}

	/// <summary>
	/// [準備完了ボタン]を押したときの処理
	/// </summary>
	public void OnClickButtonReady()
	{
		// Clicks do nothing until an owner assigns clickReadyCallback.
		if (null != clickReadyCallback)
		{
			clickReadyCallback();
		}
	}

	public void OnValueChangeVisibleButton(bool value)
	{
	}
}
