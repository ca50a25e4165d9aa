/*
 * Shows the maintenance screen using the title scene's server data. The title, info title and
 * caution label texts are chosen by the maintenance type, and the info message is the server's own
 * text. When the app resumes from pause, it asks the scene to check maintenance again.
 */
using UnityEngine;
using DrariLia;

/// <summary>
/// メンテナンス画面
/// </summary>
public class TitleMaintenanceController : AppWindowBase, IWindowController
{
	[DisplayName("タイトル")]
	[SerializeField]
	UILabel m_TitleLabel;

	[SerializeField]
	[DisplayName("情報タイトル")]
	UILabel m_InfoTitleLabel;

	[DisplayName("情報メッセージ")]
	[SerializeField]
	UILabel m_InfoMessageLabel;

	[SerializeField]
	[DisplayName("注意文言")]
	UILabel m_CautionLabel;

	public void Enable()
	{
		this.gameObject.SetActive( true );
	}

	public void Disable()
	{
		this.gameObject.SetActive( false );
	}

	public void SetData()
	{
		var scene = SceneBase.Instance as TitleScene;
		int type = scene.m_ServerData.maintenance_type;

		if (m_TitleLabel != null)
		{
			m_TitleLabel.SafeText(GetTitle(type));
		}
		if (m_InfoTitleLabel != null)
		{
			m_InfoTitleLabel.SafeText(GetInfoTitle(type));
		}

		m_InfoMessageLabel.SafeText(scene.m_ServerData.maintenance_message);

		if (m_CautionLabel != null)
		{
			m_CautionLabel.SafeText(GetCaution(type));
		}
	}

	private string GetTitle(int _type)
	{
		// Each maintenance type owns a block of ten text IDs: type 2 gives 201021 here, 201022 for
		// the info title and 201023 for the caution.
		return TextData.GetText("Title", 201001 + _type * 10);
	}

	private string GetInfoTitle(int _type)
	{
		return TextData.GetText("Title", 201002 + _type * 10);
	}

	private string GetCaution(int _type)
	{
		return TextData.GetText("Title", 201003 + _type * 10);
	}

	/// <summary>
	/// ポーズから復帰した瞬間再チェック
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (pause == false)
		{
			var scene = SceneBase.Instance as TitleScene;
			scene.RequestCheckMaintenance();
		}
	}
}
