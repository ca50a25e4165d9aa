/*
 * Holds a bracketed RGBA colour code string meant for embedding in label text.
 */
using UnityEngine;

namespace LantaTec
{
	//文字色のコードのEnum定義　文字列で呼ばず、これを呼ぶことで自動入力できる
	public class TextColor
	{
		public const string DEFAULT					= "[414141FF]";		//灰色
	}

}
