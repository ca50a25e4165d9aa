/*
 * Plays the opening animation of one dropped item on this object's Animation component, and lets
 * an owner decide the order in which several items open. The public On handlers call the four
 * delegates the owner assigns, so the owner can pause, chain and finish items. When the animation
 * starts, the item pauses and hides itself, then registers through RegisterFunc, and it plays on
 * only if that call returns true. Pausing saves the clip time so a later PlayOpenAnim resumes from
 * it. OpenAnim forces the opened state once, and a coroutine resets the icon scale after the icon
 * effect stops.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DrariLia;
using LantaTec;

/// <summary>
/// ドロップアイテムのアニメ制御
/// </summary>
public class ResultOpenDropItem : CMNBehaviour
{	
	/// <summary>
	/// Optional effect created on open by both OnStartAlphaAnim and OpenAnim; each serialized
	/// reference here is null-checked before use.
	/// </summary>
	[SerializeField , DisplayName("開封演出のリンク")] private LinkPrefab m_ShineEffect;
	[SerializeField , DisplayName("アイコンの出現アニメーション")] private Animation m_IconEffect;
	[SerializeField , DisplayName("アイコンのオブジェクト")] private GameObject m_IconObj;

	/// <summary>
	/// 現在のアニメータイムを保存
	/// </summary>
	private float m_openAnimTime;
	
	/// <summary>
	/// 開錠されたかどうか
	/// </summary>
	private bool m_IsOpen = false;
	
    /// <summary>
	/// アニメ開始前の登録処理
	/// </summary>
	public Func<ResultOpenDropItem, bool> RegisterFunc { private get; set; }
	/// <summary>
	/// 次のアニメーションを再生すか判別
	/// </summary>
	public Func<ResultOpenDropItem, bool> CheckNextFunc { private get; set; }
	/// <summary>
	/// アニメーションを停止
	/// </summary>
	public Func<ResultOpenDropItem, bool> WaitFunc { private get; set; }
	/// <summary>
	/// 次のアニメーションの再生コールバック
	/// </summary>
	public Func<ResultOpenDropItem, bool> OpenNextFunc { private get; set; }


    /// <summary>
	/// アニメの開始時の処理
	/// </summary>
	public void OnStartAnim()
    {
        if(m_IconObj != null)
        {
            m_IconObj.SafeActive(false);
        }
	    // Saves the clip's current time before stopping, so the hidden item can later resume from
	    // this point instead of restarting.
	    PauseOpenAnim();
        this.gameObject.SafeActive(false);
	    // Playback continues only if the registrar returns true; ResultQuestRewardController
	    // returns true just for the first item it registers, so later items stay hidden until
	    // another item's callback plays them.
	    if (RegisterFunc != null && RegisterFunc(this))
	    {
		    PlayOpenAnim();
	    }
    }
		
	/// <summary>
	/// 開封演出開始する前のイベント
	/// </summary>
	public void OnStartAlphaAnim()
	{
		if(m_IconObj != null)
		{
			m_IconObj.SafeActive(true);
		}
		if(m_ShineEffect != null)
		{
			m_ShineEffect.Create();
		}
		if(m_IconEffect != null)
		{
			m_IconEffect.Play();
		}
        SoundData sound = SoundManager.GetSoundData("container_open", SoundType.SE);
        if (sound != null)
        {
            SoundPlayer.PlaySe(sound.clip ,sound.volume, false, 128);
        }
	}

	/// <summary>
	/// アニメを待機させる
	/// </summary>
	public void OnWaitAnim()
	{
		if (WaitFunc != null)
		{
			WaitFunc(this);
		}
	}

    /// <summary>
	/// Animationイベントから呼び次の開封へ
	/// </summary>
	public void OnCheckNext()
    {
	    if (CheckNextFunc != null)
	    {
		    CheckNextFunc(this);
	    }
    }
		
    /// <summary>
	/// アニメの終了時の処理
    /// </summary>
	public void OnEndAnim()
	{
		if (OpenNextFunc != null)
		{
			OpenNextFunc(this);
		}
		if(m_IconObj != null)
		{
			m_IconObj.SafeActive(true);
			m_IconObj.transform.localScale = Vector3.one;
		}
        m_IsOpen = true;
    }

    /// <summary>
	/// ドロップアイテムを開封するアニメ再生
	/// </summary>
	public void PlayOpenAnim()
	{
		this.gameObject.SafeActive(true);
		GetComponent<Animation>().Play();
		
		// Play() starts from the clip start, so the saved time is set afterwards to jump forward,
		// plus 0.01 seconds; for example, paused at 0.5 resumes at 0.51.
		GetComponent<Animation>()[GetComponent<Animation>().clip.name].time = m_openAnimTime+0.01f;
		
        SoundData sound = SoundManager.GetSoundData("container_open", SoundType.SE);
        if (sound != null)
        {
            SoundPlayer.PlaySe(sound.clip ,sound.volume, false, 128);
        }
	}

	/// <summary>
	/// 演出アニメの停止
	/// </summary>
	public void PauseOpenAnim()
	{
		// Needs an Animation component with a default clip; the state is looked up by that clip's
		// name.
		m_openAnimTime = GetComponent<Animation>()[GetComponent<Animation>().clip.name].time;
		GetComponent<Animation>().Stop();
	}

	/// <summary>
	/// 開封アニメーション強制終了
	/// </summary>
	public void OpenAnim()
	{
        // Skipping is idempotent: once OnEndAnim or an earlier skip has set m_IsOpen, repeated
        // taps do not recreate the effects.
        if (m_IsOpen)
        {
            return;
        }
		GetComponent<Animation>().Stop();
		
		if(m_IconObj != null)
		{
			m_IconObj.SafeActive(true);
		}
		if(m_ShineEffect != null)
		{
			m_ShineEffect.Create();
		}
		if(m_IconEffect != null)
		{
			m_IconEffect.Play();
		}
		m_IsOpen = true;
		
		// The coroutine runs on the scene object because this GameObject is deactivated on the
		// next line, and Unity stops coroutines on inactive objects.
		SceneBase.Instance.StartCoroutine(yieldFixScale(m_IconEffect));
		this.gameObject.SafeActive(false);
	}
	
    /// <summary>
	/// 中途でスキップされた場合にScaleがおかしくなることがあるので、それを修正する。
    /// </summary>
	/// <returns>The fix scale.</returns>
	private IEnumerator yieldFixScale(Animation _anim)
	{
		// Waits at least one frame, then until the icon effect stops playing, before forcing the
		// icon active at unit scale.
		yield return null;
		
		if(_anim != null)
		{
			while(_anim.isPlaying)
			{
				yield return null;
			}
		}
		
		if(m_IconObj != null)
		{
			m_IconObj.SafeActive(true);
			m_IconObj.transform.localScale = Vector3.one;
		}
	}
}
