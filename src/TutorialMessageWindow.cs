/*
 * Shows one tutorial message at a time and lets a coroutine wait until the player taps it away.
 * Each message takes a new number, and Skip records the current one. A waiting call ends when its
 * number is skipped or a newer message replaces it.
 */
using System.Collections;
using UnityEngine;
using DrariLia;

/// <summary>
/// チュートリアルの会話ウィンドウ。Skip されるまで表示する。
/// </summary>
public class TutorialMessageWindow : CMNBehaviour
{
	[SerializeField]
	[DisplayName("名前ラベル")]
	private UILabel m_LabelName = null;

	[SerializeField]
	[DisplayName("メッセージラベル")]
	private UILabel m_LabelMessage = null;

	[SerializeField]
	[DisplayName("キャラテクスチャ")]
	private UITexture m_TextureChara = null;

	// 表示したメッセージの番号と、Skip されたメッセージの番号
	private int m_MessageNo = 0;
	private int m_SkipNo = 0;

	/// <summary>
	/// メッセージを表示して Skip されるまで待つ。次のメッセージが表示されたら待つのをやめる。
	/// </summary>
	/// <param name="isJobByAttributeType">true なら名前にプレイヤーのジョブ名(ユーザー名)を出す</param>
	public IEnumerator ShowMessage(string displayName, string resource, string resource_type, string message, bool isJobByAttributeType)
	{
		int no = ++m_MessageNo;
		gameObject.SetActive(true);
		m_LabelName.SafeText(isJobByAttributeType ? LantaTec.RuntimeData.UserName : displayName);
		m_LabelMessage.SafeText(message);
		if (null != m_TextureChara && !string.IsNullOrEmpty(resource))
		{
			AppUtil.ChangeCharaTexture(m_TextureChara, resource, LantaTec.ECharaTextureType.eFull, resource_type);
		}

		while (m_MessageNo == no && m_SkipNo != no)
		{
			yield return null;
		}
		// Only the newest call hides the window. A replaced call returns without hiding, so the
		// newer message stays visible.
		if (m_MessageNo == no)
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 表示中のメッセージを閉じる(ウィンドウのタップ)
	/// </summary>
	public void Skip()
	{
		m_SkipNo = m_MessageNo;
	}
}
