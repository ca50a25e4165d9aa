// Stand-in for NGUI's UILabel: holds its text and measures it plainly (one em per character, wrapped at the width).
using UnityEngine;

public class UILabel : UIWidget
{
	public int fontSize = 16;
	public int spacingY;

	public string text = "";

	public Vector2 printedSize
	{
		get
		{
			if (string.IsNullOrEmpty(text)) return Vector2.zero;
			int perLine = (width > 0) ? Mathf.Max(1, width / Mathf.Max(1, fontSize)) : int.MaxValue;
			int lines = 0;
			int longest = 0;
			foreach (string line in text.Split('\n'))
			{
				lines += (line.Length == 0) ? 1 : (line.Length - 1) / perLine + 1;
				longest = Mathf.Max(longest, Mathf.Min(line.Length, perLine));
			}
			return new Vector2(longest * fontSize, lines * fontSize + (lines - 1) * spacingY);
		}
	}
}
