// Stand-in for NGUI's UIInput: a text field whose value passes onValidate and the character limit, shows in its label and runs onChange when it changes.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : UIWidgetContainer
{
	public enum KeyboardType { Default, NamePhonePad }

	public delegate char OnValidate(string text, int charIndex, char addedChar);

	private static UIInput current;

	public UILabel label;
	public int characterLimit;
	public KeyboardType keyboardType = KeyboardType.Default;
	public OnValidate onValidate;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	// Nothing takes the keyboard focus here.
	public bool isSelected { get { return false; } }

	[SerializeField] private string mValue = "";
	[SerializeField] private string mDefaultText = "";

	public string defaultText
	{
		get { return mDefaultText; }
		set { mDefaultText = value; UpdateLabel(); }
	}

	public string value
	{
		get { return mValue; }
		set
		{
			string val = Validate(value);
			if (mValue == val) return;
			mValue = val;
			UpdateLabel();
			Execute(onChange);
		}
	}

	// Each character goes through onValidate ('\0' drops it), then the text is cut to characterLimit.
	public string Validate(string val)
	{
		if (string.IsNullOrEmpty(val)) return "";
		StringBuilder sb = new StringBuilder(val.Length);
		foreach (char ch in val)
		{
			char c = (onValidate != null) ? onValidate(sb.ToString(), sb.Length, ch) : ch;
			if (c != 0) sb.Append(c);
		}
		if (characterLimit > 0 && sb.Length > characterLimit) return sb.ToString(0, characterLimit);
		return sb.ToString();
	}

	// What the keyboard's return key does.
	public void Submit()
	{
		Execute(onSubmit);
	}

	private void Execute(List<EventDelegate> list)
	{
		if (current == null)
		{
			current = this;
			EventDelegate.Execute(list);
			current = null;
		}
	}

	private void UpdateLabel()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}
}
