/*
 * Plays legacy Animation clips in response to press, click, long-press and animation-event
 * messages. Each handler passes an AnimationTarget array to InvokeAnimationTrigger, which skips
 * invalid entries and starts each valid one according to its PlayMode. IsPlaying reports whether
 * the first valid target of the press, click or long-press lists is playing.
 */
using UnityEngine;
using System.Collections;
using System;
using DrariLia;

[AddComponentMenu("VelveRix/Play Animation Trigger")]
public class PlayAnimationTrigger : CMNBehaviour
{

	#region member

	[SerializeField, DisplayName("On Press")]
	private AnimationTarget[] m_OnPress = new AnimationTarget[1];

	[SerializeField, DisplayName("On Click")]
	private AnimationTarget[] m_OnClick = new AnimationTarget[1];

	[SerializeField, DisplayName("On Long Press"), DrawNotification]
	private AnimationTarget[] m_OnLongPress = new AnimationTarget[1];

	[SerializeField, DisplayName("On Animation Event"), Tooltip("AnimationのイベントでOnAnimationEvent(string)を呼び出すようにしてください。\n引数に渡したstringと同じ名前のキーが存在すれば、関連付けられたアニメーションが再生されます。")]
	private AnimationTargetList m_OnAnimationEvent = new AnimationTargetList();
	#endregion


	#region method

	/// <summary>
	/// Returns true as soon as one entry has both a target and a non-empty clip name. An empty
	/// array gives false.
	/// </summary>
	public static bool IsValid(AnimationTarget[] list)
	{
		foreach (var item in list)
		{
			if (item.isValid)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Only the press-down edge plays; the release is ignored.
	/// </summary>
	void OnPress(bool press)
	{
		if (press)
			InvokeAnimationTrigger(this.m_OnPress);
	}

	void OnClick()
	{
		InvokeAnimationTrigger(this.m_OnClick);
	}

	
	void OnLongPress()
	{
		this.InvokeAnimationTrigger(this.m_OnLongPress);
	}

	/// <summary>
	/// Every entry whose name equals the key plays, not only the first match. An unknown key plays
	/// nothing.
	/// </summary>
	void OnAnimationEvent(string key)
	{
		foreach (var item in this.m_OnAnimationEvent)
		{
			if (item.name == key)
			{
				InvokeAnimationTrigger(item.list);
			}
		}
	}

	void InvokeAnimationTrigger( AnimationTarget[] list )
	{
		foreach (var anim in list)
		{
			if (anim.isValid)
			{
				switch (anim.mode)
				{
					case PlayMode.Blend:
						anim.target.Blend(anim.animationName);
						break;
					case PlayMode.Queue:
						anim.target.PlayQueued(anim.animationName);
						break;
					default:
					// Reset also handles any unlisted mode value. A target that is playing is
					// rewound, sampled and stopped before the new clip starts, so the clip begins
					// from its start pose.
					case PlayMode.Reset:
						if (anim.target.isPlaying)
						{
							anim.target.Rewind();
							anim.target.Sample();
							anim.target.Stop();
						}
						anim.target.Play(anim.animationName);
						break;
				}
			}

		}
	}

	/// <summary>
	/// 再生中かの確認
	/// </summary>
	/// <returns></returns>
	public bool IsPlaying()
	{
		// Only the first valid entry of each list is checked. Lists are checked in press, click,
		// long-press order, and checking stops once one reports playing.
		bool result = false;

		if (this.m_OnPress != null)
		{
			foreach (var item in this.m_OnPress)
			{
				if (item.isValid)
				{
					result = item.target.isPlaying;
					break;
				}
			}
		}

		if (this.m_OnClick != null && !result )
		{
			foreach (var item in this.m_OnClick)
			{
				if (item.isValid)
				{
					result = item.target.isPlaying;
					break;
				}
			}
		}
		if (this.m_OnLongPress != null && !result)
		{
			foreach (var item in this.m_OnLongPress)
			{
				if (item.isValid)
				{
					result = item.target.isPlaying;
					break;
				}
			}
		}
		return result;
	}


	#endregion

	#region class enum

	[System.Serializable]
	public class AnimationTarget
	{
		public Animation target;
		[DisplayName("再生するアニメーション名"), CallFunction("~/DrawAnimationName")]
		public string animationName;
		[DisplayName("再生モード")]
		public PlayMode mode;

		/// <summary>
		/// Needs both a target and a non-empty clip name. InvokeAnimationTrigger and IsPlaying skip
		/// entries that fail this check.
		/// </summary>
		public bool isValid
		{
			get
			{
				return target != null &&
						string.IsNullOrEmpty(this.animationName) == false;
			}
		}
	}
	[System.Serializable]
	public class NamedAnimationTarget
	{
		[HashListKey(true)]
		public string name;

		[DisplayName("ターゲット一覧")]
		public AnimationTarget[] list = new AnimationTarget[0];
	}
	[System.Serializable]
	public class AnimationTargetList : HashList<NamedAnimationTarget>{}

	public enum PlayMode
	{
		[Tooltip("現在再生中のアニメーションをリセットしてから再生します")]
		Reset = 0,
		[Tooltip("現在再生中のアニメーションとブレンドして再生します")]
		Blend ,
		[Tooltip("現在再生中のアニメーションが全て停止するのを待ってから再生します")]
		Queue ,
	}


	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	class DrawNotificationAttribute : System.Attribute, IAttributeBeforeDrawing
	{

		public void DrawBefore(AttributeVariable variable)
		{
		}
	}



	#endregion
}
