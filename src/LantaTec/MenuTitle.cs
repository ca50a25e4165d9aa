/*
 * Holds a menu title either as literal text or as a TextData type and ID; Text returns the literal
 * unless it is null or empty, and otherwise looks the text up.
 */
using System;
using UnityEngine;

namespace LantaTec
{
	[Serializable]
	public class MenuTitle
	{
		public string text;		// 呼び元で文字列を指定する場合 ( textIDにマイナス数を使うのもあり )
		public string textType;	// TextDataを使う場合
		public int textID;

		public MenuTitle(string _text) {
			text = _text;
		}

		// TextData から引くタイトルに設定
		public void SetTitle(string _textType, int _textID) {
			text = string.Empty;
			textType = _textType;
			textID = _textID;
		}

		public string Text {
			get {
				if (string.IsNullOrEmpty(text)) {
					return DrariLia.TextData.GetText(textType, textID);
				} else {
					return text;
				}
			}
		}
	}
}
