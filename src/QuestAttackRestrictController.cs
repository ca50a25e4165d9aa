/*
 * Fills a quest restriction dialog. SetData writes a title, a list of forbidden characters and a
 * list of limited tanks into labels, and falls back to fixed texts when a list is empty. Character
 * names are coloured red when the given platoon contains that character. CreateButton can replace
 * the button label, so it must run before SetData for the button text to reach that label.
 */
using UnityEngine;

/// <summary>
/// クエスト　補正ダイアログ コントローラー
/// </summary>
public class QuestAttackRestrictController : WindowBase, IWindowController
{
	// タイトルラベル
	[SerializeField]
	[DisplayName("タイトルラベル")]
	private UILabel m_TitleLabel;

	// 生徒タイトルラベル
	[SerializeField]
	[DisplayName("生徒タイトルラベル")]
	private UILabel m_CharaTitleLabel;

	// 生徒メッセージラベル
	[SerializeField]
	[DisplayName("生徒メッセージラベル")]
	private UILabel m_CharaMessageLabel;

	// 生徒タイトルラベル
	[SerializeField]
	[DisplayName("生徒タイトルラベル")]
	private UILabel m_PanzerTitleLabel;

	// 生徒メッセージラベル
	[SerializeField]
	[DisplayName("生徒メッセージラベル")]
	private UILabel m_PanzerMessageLabel;

	// ボタンテキスト
	[SerializeField]
	[DisplayName("ボタンテキスト")]
	private UILabel m_ButtonLabel;

	/// <summary>
	/// ウィンドウの表示
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive( true );
	}

	/// <summary>
	/// ウィンドウの非表示
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive( false );
	}

	/// <summary>
	/// データの設定
	/// </summary>
	public void SetData( LantaTec.StageData _stage, LantaTec.PlatoonData _platoon = null )
	{
		// タイトル
		if ( m_TitleLabel != null ) {
			// Every label is optional, and a null label is skipped without error.
			m_TitleLabel.SafeText( DrariLia.TextData.GetText( "Quest", 40800 ) );
		}

		// 生徒タイトル
		if ( m_CharaTitleLabel != null ) {
			m_CharaTitleLabel.SafeText( DrariLia.TextData.GetText( "Quest", 40801 ) );
		}

		// 生徒メッセージ
		string charaMsg = DrariLia.TextData.GetText( "Quest", 40802 );
		// Text 40802 is kept only when forbidden_chara is null or empty; otherwise the message is
		// rebuilt from the names.
		if ( _stage.forbidden_chara != null && _stage.forbidden_chara.Length > 0 ) {
			// 生徒名
			charaMsg = string.Empty;
			for ( int i = 0, count = _stage.forbidden_chara.Length; i < count; i++ ) {
				// 名前が設定されていた場合、区切りを入れる
				if ( !string.IsNullOrEmpty( charaMsg ) ) {
					charaMsg += "[414141FF], [-]";
				}

				// 所属している場合は赤くする
				bool isBoarding = false;
				if ( _platoon != null ) {
					// Without a platoon no name is highlighted. With one, CheckBoarding decides
					// for each character_id whether that name gets the red tag.
					isBoarding = StageSelectUtil.CheckBoarding( _platoon, _stage.forbidden_chara[ i ].character_id );
				}
				string add = ( isBoarding ? "[FF0000]" : "[414141FF]" ) + _stage.forbidden_chara[ i ].name + "[-]";

				// 表示用文章に追加
				charaMsg += add;
				// 3つに1回改行
				if ( i > 0 && i < count - 1 && ( i + 1 ) % 3 == 0 ) {
					// A break follows every third name except the last one. For example, 7 names
					// get breaks after the 3rd and 6th (i = 2 and 5). With 6 names there is only
					// one break, because i = 5 is the last index.
					charaMsg += "\n";
				}
			}
		}
		if ( m_CharaMessageLabel != null ) {
			// The label tint is reset to white, because the colours come from the tags embedded in
			// the text.
			m_CharaMessageLabel.color = Color.white;
			// The whole message is wrapped in the grey tag, so the fallback text is grey too. Each
			// name's own tag is opened and closed inside that wrapper.
			m_CharaMessageLabel.SafeText( "[414141FF]" + charaMsg + "[-]" );
		}


		// 戦車タイトル
		if ( m_PanzerTitleLabel != null ) {
			m_PanzerTitleLabel.SafeText( DrariLia.TextData.GetText( "Quest", 40803 ) );
		}

		// 戦車メッセージ
		string panzerMsg = DrariLia.TextData.GetText( "Quest", 40804 );
		if ( _stage.limit_tank != null && _stage.limit_tank.Length > 0 ) {
			// 戦車名
			panzerMsg = string.Empty;
			for ( int i = 0, count = _stage.limit_tank.Length; i < count; i++ ) {
				// 名前が設定されていた場合、区切りを入れる
				if ( !string.IsNullOrEmpty( panzerMsg ) ) {
					panzerMsg += ", ";
				}

				// 表示用文章に追加
				panzerMsg += _stage.limit_tank[ i ].short_name;
				// 3つに1回改行
				if ( i > 0 && i < count - 1 && ( i + 1 ) % 3 == 0 ) {
					panzerMsg += "\n";
				}
			}
		}
		if ( m_PanzerMessageLabel != null ) {
			m_PanzerMessageLabel.SafeText( panzerMsg );
		}

		// ボタンテキスト
		if ( m_ButtonLabel != null ) {
			// Unlike the other labels, this one is set through text directly rather than SafeText.
			m_ButtonLabel.text = DrariLia.TextData.GetText( "System", 10105 );
		}
	}

	/// <summary>
	/// 閉じるボタンコールバック
	/// </summary>
	public void OnClickCloseButton()
	{
		Close();
	}

	/// <summary>
	/// ボタンの生成
	/// </summary>
	public void CreateButton( LinkPrefab.SendParam param )
	{
		// Takes the first UILabel under the created button object, replacing the serialized
		// reference that SetData writes to.
		m_ButtonLabel = param.gmo.GetComponentInChildren<UILabel>();
	}
}
