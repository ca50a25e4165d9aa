/*
 * Plays a one-shot sound effect through SEPlayer when the UI event chosen by trigger occurs. Every
 * path plays audioClip when it is set and otherwise plays by audioName, using the set volume and
 * pitch. No event handler plays for Custom, so that trigger sounds only through Play.
 */
using UnityEngine;
using DrariLia;

/// <summary>
/// 元のUIPlaySoundが呼び出す前にSEPlayer経由で呼ぶ
/// </summary>
public class UIPlaySoundExtension : CMNBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		Custom,
	}

	[CallFunction("DrawSoundList" , false)]
	public int key;
	public AudioClip audioClip;

	[HideInInspector]
	public string audioName = string.Empty;

	[Range(0f, 1f)] public float volume = 1f;
	[Range(0f, 2f)] public float pitch = 1f;
	public Trigger trigger = Trigger.OnClick;

	/// <summary>
	/// Last hover or press state seen, shared by the OnMouseOver and OnPress triggers to drop
	/// repeated states.
	/// </summary>
	bool mIsOver = false;

	void DrawSoundList(AttributeVariable variable)
	{

	}

	void OnHover(bool isOver)
	{
		if (this.trigger == Trigger.OnMouseOver)
		{
			// Only under OnMouseOver, a hover state equal to the last one is dropped. A second
			// true with no false in between plays nothing.
			if (mIsOver == isOver) return;
			mIsOver = isOver;
		}

		if (enabled)
		{
			if (isOver && trigger == Trigger.OnMouseOver || !isOver && trigger == Trigger.OnMouseOut)
			{
				if (this.audioClip != null)
				{
					SEPlayer.PlayOneShot(this.audioClip, this.volume, this.pitch);
				}
				else
				{
					SEPlayer.PlayOneShot(this.audioName, this.volume, this.pitch);
				}
			}
		}
	}

	void OnPress(bool isPressed)
	{
		if (trigger == Trigger.OnPress)
		{
			// Under OnPress the same flag drops duplicate press states. OnRelease plays on every
			// release.
			if (mIsOver == isPressed) return;
			mIsOver = isPressed;
		}

		if (enabled)
		{
			if (isPressed && trigger == Trigger.OnPress || !isPressed && trigger == Trigger.OnRelease)
			{
				if (this.audioClip != null)
				{
					SEPlayer.PlayOneShot(this.audioClip, this.volume, this.pitch);
				}
				else
				{
					SEPlayer.PlayOneShot(this.audioName, this.volume, this.pitch);
				}
			}
		}
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick)
		{
			if (this.audioClip != null)
			{
				SEPlayer.PlayOneShot(this.audioClip, this.volume, this.pitch);
			}
			else
			{
				SEPlayer.PlayOneShot(this.audioName, this.volume, this.pitch);
			}
		}
	}

	void OnSelect(bool isSelected)
	{
		if (enabled)
		{
			// Deselection always counts as hover-out. Selection counts as hover-in only under
			// controller input.
			if (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller)
				OnHover(isSelected);
		}
	}

	public void Play()
	{
		if (this.audioClip != null)
		{
			SEPlayer.PlayOneShot(this.audioClip, this.volume, this.pitch);
		}
		else
		{
			SEPlayer.PlayOneShot(this.audioName, this.volume, this.pitch);
		}

	}
}
