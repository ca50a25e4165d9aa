/*
 * Shows a dropped item's rarity by swapping the container sprite. The rarity setter picks one of
 * three sprite names set in the inspector and writes it to the assigned UISprite, and does nothing
 * when no sprite is assigned.
 */
using UnityEngine;

/// <summary>
/// 戦闘画面ドロップアイテムUI制御用
/// </summary>
public class BattleDropItem : DrariLia.CMNBehaviour {
	/// <summary>
	/// コンテナランク画像
	/// </summary>
	[SerializeField][DisplayName("コンテナスプライト")]
	private UISprite m_RaritySprite = null;

	/// <summary>
	/// レアABCスプライト
	/// </summary>
	[CallFunction("DrawSelectSpriteName", false)]
	[SerializeField][DisplayName("金コンテナスプライト名")]
	private string m_RareASpriteName = string.Empty;
	[CallFunction("DrawSelectSpriteName", false)]
	[SerializeField][DisplayName("銀コンテナスプライト名")]
	private string m_RareBSpriteName = string.Empty;
	[CallFunction("DrawSelectSpriteName", false)]
	[SerializeField][DisplayName("銅コンテナスプライト名")]
	private string m_RareCSpriteName = string.Empty;

	//---------------------------------------------------------------------.
	//-- 公開プロパティ.
	//---------------------------------------------------------------------.
	/// <summary>
	/// ランクの設定
	/// </summary>
	public int rarity {
		set {
			if (null != m_RaritySprite) {
				var spriteName = string.Empty;
				// Only 3 and 2 have their own sprites; every other value, for example 1, 0 or 5,
				// falls through to the C sprite.
				switch (value) {
				case 3: spriteName = m_RareASpriteName; break;
				case 2: spriteName = m_RareBSpriteName; break;
				default: spriteName = m_RareCSpriteName; break;
				}
				m_RaritySprite.spriteName = spriteName;
			}
		}
	}
}
