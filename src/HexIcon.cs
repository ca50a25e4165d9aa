/*
 * Shows a coloured icon by looking up an EColor in an inspector-filled table and assigning the
 * matching sprite name to one NGUI sprite.
 */
using UnityEngine;
using System;
using DrariLia;

public class HexIcon : CMNBehaviour {
	//公開用のEnum定義
	public enum EColor {
		[DisplayName("Black")]
		eBlack = 0,
		[DisplayName("Red")]
		eRed,
		[DisplayName("Blue")]
		eBlue,
		[DisplayName("Pink")]
		ePink,
		[DisplayName("SkyBlue")]
		eSkyBlue,
		[DisplayName("Green")]
		eGreen,
		[DisplayName("Yellow")]
		eYellow,
		[DisplayName("White")]
		eWhite,
		[DisplayName("Gray")]
		eGray
	}
	//スプライト管理用のクラス
	[Serializable]
	private class SpriteData {
		[DisplayName("色タイプ")]
		public EColor		color;
		[DisplayName("スプライト名"), CallFunction("~/DrawIconSpriteName", false)]
		public string		spriteName;
	}
	//メンバ変数
	[SerializeField][DisplayName("アイコンスプライト")]
	private UISprite m_IconSprite;							//色アイコンのスプライト
	[SerializeField][DisplayName("色別スプライトデータ")]
	private SpriteData[]m_SpriteData = new SpriteData[0];	//色管理用の配列

	//プロパティ
	public EColor color { set {
			// Linear search in which the first entry with the matching colour wins; with no match,
			// the sprite keeps its current name. The property is write-only.
			foreach(SpriteData _info in m_SpriteData) {
				if(value == _info.color) {
					m_IconSprite.spriteName = _info.spriteName;
					break;			
				}
			}
		}
	}

}
