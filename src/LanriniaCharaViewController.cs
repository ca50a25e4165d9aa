/*
 * Window that shows one character: SetData writes the name label, loads the full-size character
 * texture, then shows one randomly chosen background. Backgrounds are the child objects of
 * backgroundsRoot, collected again on every call, and all but the chosen one are hidden. Enable
 * and Disable only toggle the window's GameObject; closing goes through Close.
 */
using UnityEngine;
using System;

public class LanriniaCharaViewController : WindowBase, IWindowController
{
	public struct CharacterInfo
	{
		public string Name;
		public string ResName;
		public string ResType;
		public bool IsRegistration;

		/// <summary>
		/// Gives an entry with empty strings rather than nulls and IsRegistration false.
		/// </summary>
		public static CharacterInfo def
		{
			get
			{
				var result = new CharacterInfo();
				result.Name = string.Empty;
				result.ResName = string.Empty;
				result.ResType = string.Empty;
				result.IsRegistration = false;
				return result;
			}
		}
	}
	
	[SerializeField]
	[DisplayName("Character name")]
	UILabel characterName;
	[SerializeField]
	[DisplayName("Character texture")]
	UITexture characterTexture;
	[SerializeField]
	[DisplayName("Backgrounds Root")]
	Transform backgroundsRoot;
	GameObject[] backgrounds;
	
	public void Enable() {
		this.gameObject.SetActive(true);
	}

	public void Disable() {
		this.gameObject.SetActive(false);
	}

	public void SetData(CharacterInfo info) {
		// IsRegistration is not passed on; only the name and resource strings are used.
		SetData (info.Name, info.ResName, info.ResType);
	}

	public void SetData(string charaName, string charaRes, string resType) {
		
		UILabelExtension.SafeText(this.characterName, charaName);
		AppUtil.ChangeCharaTexture(this.characterTexture, charaRes, LantaTec.ECharaTextureType.eFull, resType);

		this.ApplyRandomBackground();
	}

	[Serializable]
	public struct BackgroundInfo
	{
		public Color backgroundDecoratorColor;
		public UIAtlas backgroundDecoratorAtlas;
		public string backgroundDecoratorSpriteName;
		public Color backgroundColor;
		public UIAtlas backgroundAtlas;
		public string backgroundSpriteName;
	}

	void ApplyRandomBackground()
	{
		if (this.backgroundsRoot == null) {
			return;
		}
		int childCount = this.backgroundsRoot.childCount;
		if (childCount == 0) {
			return;
		}
		// The array is rebuilt on each call, so children added or removed since the last call are
		// counted.
		this.backgrounds = new GameObject[childCount];
		for (int i = 0; i != childCount; i++) {
			Transform child = this.backgroundsRoot.GetChild(i);
			this.backgrounds[i] = child.gameObject;
		}
		// Random.Range with integers excludes the upper bound, so with 3 children the result is 0,
		// 1 or 2 and exactly one non-null child is shown.
		int randValue = UnityEngine.Random.Range(0, this.backgrounds.Length);
		for (int i = 0; i != this.backgrounds.Length; i++) {
			var go = this.backgrounds[i];
			if (go == null) {
				continue;
			}
			go.SetActive(i == randValue);
		}
	}

	public void OnClickClose()
	{
		this.Close();
	}
}
