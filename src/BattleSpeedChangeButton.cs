/*
 * Steps through a speed index on each click, shows the sprite for that index and runs the onChange
 * delegates. The number of sprites sets how many states exist. ChangeSpeed sets the index directly
 * from code and goes through the same delegate and sprite steps.
 */
using System.Collections.Generic;
using UnityEngine;
using DrariLia;

/// <summary>
/// バトル倍速切り替えボタン
/// </summary>
public class BattleSpeedChangeButton : CMNBehaviour
{
	public const int SPEED_NORMAL = 0;
	public const int SPEED_FAST = 1;
	public const int SPEED_SLOW = 2;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[Tooltip("ここで設定されている順番に表示が切り替わる")]
	[SerializeField]
	[DisplayName("表示するスプライト一覧")]
	private UISprite[] m_SpriteList = new UISprite[0];

	public int speedType
	{
		get;
		private set;
	}

	private void Awake()
	{
		ChangeSprite();
	}

	private void OnClick()
	{
		// Wraps past the last sprite: with three sprites, index 2 goes to 0. With an empty list
		// every click leaves 0.
		speedType++;
		if (m_SpriteList.Length <= speedType)
		{
			speedType = 0;
		}
		// Delegates run before the sprite swap but after the index update, so listeners read the
		// new speedType.
		if (EventDelegate.IsValid(this.onChange))
		{
			EventDelegate.Execute(this.onChange);
		}
		ChangeSprite();
	}

	private void ChangeSprite()
	{
		Color baseColor = Color.white;
		for (int i = 0, max = m_SpriteList.Length; i < max; i++)
		{
			if (null != m_SpriteList[i])
			{
				m_SpriteList[i].gameObject.SetActive(i == speedType);
				// The first sprite's color is copied to every other sprite, so a tint set on index
				// 0 applies to all states. A null first sprite leaves the others white.
				if (i == 0)
				{
					baseColor = m_SpriteList[i].color;
				}
				else
				{
					m_SpriteList[i].color = baseColor;
				}
			}
		}
	}

	/// <summary>
	/// 表示状態を切り替える
	/// </summary>
	/// <param name="speed"></param>
	public void ChangeSpeed(int speed)
	{
		// Out-of-range values are clamped: 5 with three sprites becomes 2.
		speedType = Mathf.Clamp(speed, 0, m_SpriteList.Length - 1);
		if (EventDelegate.IsValid(this.onChange))
		{
			EventDelegate.Execute(this.onChange);
		}
		ChangeSprite();
	}
}
