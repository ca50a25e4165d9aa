/*
 * Cycles a list of sprite names by cross-fading between two UISprite layers. SetData removes
 * duplicate names, shows the first sprite on the front layer and deactivates the object when the
 * list is empty. Update loops through show front, fade front out, show back and fade back out,
 * swapping the layers' depths. The hidden sprite only gets its new name when its fade begins.
 * Nothing animates with fewer than two distinct names.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DrariLia;

/// <summary>
/// スプライトをCROSSFADEさせる
/// </summary>
public class CmnCrossFadeSprite : CMNBehaviour
{
    /// <summary>
    /// 現在のView更新状態
    /// </summary>
    private enum ViewStatus
    {
        VIEW_FORE,      //Foreスプライトを見せる
        CHANGE_BACK,    //Backスプライトへ変更する
        VIEW_BACK,      //Backスプライトを見せる
        CHANGE_FORE,    //Foreスプライトへ変更する
    }

    [BeginGroup("設定")]
    [DisplayName("基準とするデプス")]
    [SerializeField]
    private int m_BaseDepth = 50;

    [SerializeField]
    [DisplayName("1スプライトの表示時間(秒)")]
    private float m_ViewSec = 1.5f;

    [DisplayName("切り替わりにかかる時間(秒)")]
    [SerializeField,EndGroup]
    private float m_ChangeSec = 0.5f;

    [BeginGroup("スプライト")]
    [DisplayName("前")]
    [SerializeField]
    private UISprite m_ForeSprite;

    [DisplayName("後")]
    [SerializeField, EndGroup]
    private UISprite m_BackSprite;


    private string[] m_ResourceArray = null;
    /// <summary>
    /// Index of the sprite being shown or faded in.
    /// </summary>
    private int m_CurrentIndex = 0;
    private ViewStatus m_CurrentStatus = ViewStatus.VIEW_FORE;
    /// <summary>
    /// Seconds in the current state, reset on the first frame of each state.
    /// </summary>
    private float m_CurrentSec = 0f;
    private float m_ChangeSecScale = 1f;

    /// <summary>
    /// 切り替え処理が必要か確認する ※2つ以上の場合に必要
    /// </summary>
    private bool m_IsNeedChange = false;
    /// <summary>
    /// Set on entering a state, so that state's first Update frame resets the timer and does its
    /// setup.
    /// </summary>
    private bool m_IsChangeStatus = false;


    /// <summary>
    /// データを設定する
    /// </summary>
    public void SetData(string[] _res_list)
    {
        List<string> list = new List<string>();
        if (_res_list != null)
        {
            foreach (string res in _res_list)
            {
                if (list.Contains(res) == false)
                {
                    // Keeps first-seen order without repeats, so the wrap-around never fades a
                    // sprite into itself. Example: {a, b, a} becomes {a, b}.
                    list.Add(res);
                }
            }
        }
        m_ResourceArray = list.ToArray();
        
        m_IsNeedChange = (m_ResourceArray != null && m_ResourceArray.Length > 1);
        m_ChangeSecScale = 1f / m_ChangeSec;
        m_CurrentIndex = 0;

        bool isEnabled = (m_ResourceArray != null && m_ResourceArray.Length > 0);
        // Null or empty input deactivates the object and leaves both sprites untouched.
        this.gameObject.SafeActive(isEnabled);
        if (isEnabled == false)
        {
            return;
        }

        m_ForeSprite.spriteName = m_ResourceArray[m_CurrentIndex];
        m_ForeSprite.alpha = 1f;
        m_ForeSprite.depth = m_BaseDepth;
        m_BackSprite.alpha = 0f;
        // The back sprite starts invisible and below the front one.
        m_BackSprite.depth = m_BaseDepth-1;

        m_CurrentStatus = ViewStatus.VIEW_FORE;
        m_IsChangeStatus = true;
    }


    /// <summary>
    /// 毎フレーム呼びだして、更新を行う
    /// </summary>
    private void Update()
    {
        // With a single sprite there is nothing to alternate, so it stays on the front layer.
        if (m_IsNeedChange == false)
        {
            return;
        }

        //経過時間を更新
        m_CurrentSec += Time.deltaTime;

        //現在の状態を判定して、表示を切り替える
        switch (m_CurrentStatus)
        {
            case ViewStatus.VIEW_FORE:

                //状態変更の場合は時間を0にして、B側へ切り替える
                if (m_IsChangeStatus)
                {
                    // Only the timer resets here. Unlike the banner version, nothing is preloaded,
                    // because sprite names switch instantly.
                    m_CurrentSec = 0f;
                    m_IsChangeStatus = false;
                }

                //次の状態へ以降するのに必要な秒数か判定する
                if (m_CurrentSec >= m_ViewSec)
                {

                    //次のIndex値をつくっておく
                    //重複考慮済みリストの前提
                    m_CurrentIndex += 1;
                    // Wraps to 0 after the last entry. With 3 sprites, the order is 0, 1, 2, 0,
                    // and so on.
                    if (m_CurrentIndex >= m_ResourceArray.Length)
                    {
                        m_CurrentIndex = 0;
                    }
                    
                    m_CurrentStatus = ViewStatus.CHANGE_BACK;
                    m_IsChangeStatus = true;
                }

                break;

            case ViewStatus.CHANGE_BACK:

                //状態変更の場合は時間を0にしつつ、Alphaを調整する
                if (m_IsChangeStatus)
                {
                    m_CurrentSec = 0f;
                    m_ForeSprite.depth = m_BaseDepth;
                    m_ForeSprite.alpha = 1f;
                    m_BackSprite.depth = m_BaseDepth - 1;
                    m_BackSprite.alpha = 1f;
                    // The back sprite takes the next name at full alpha behind the front one, and
                    // the front fade reveals it.
                    m_BackSprite.spriteName = m_ResourceArray[m_CurrentIndex];
                    m_IsChangeStatus = false;
                }

                //Alpha値を下げる
                m_ForeSprite.alpha -= 1f * Time.deltaTime * m_ChangeSecScale;

                //次の状態へ以降するのに必要な秒数か判定する
                if (m_CurrentSec >= m_ChangeSec)
                {
                    // Final values are set outright because per-frame steps can stop short of 0 or
                    // overshoot it. The depth swap puts the back sprite on top.
                    m_ForeSprite.alpha = 0f;
                    m_ForeSprite.depth = m_BaseDepth - 1;
                    m_BackSprite.alpha = 1f;
                    m_BackSprite.depth = m_BaseDepth;
                    m_CurrentStatus = ViewStatus.VIEW_BACK;
                    m_IsChangeStatus = true;
                }
                break;

            // Mirrors VIEW_FORE with the roles swapped: the back sprite is now on view.
            case ViewStatus.VIEW_BACK:

                //状態変更の場合は時間を0にして、F側へ切り替える
                if (m_IsChangeStatus)
                {
                    m_CurrentSec = 0f;
                    m_IsChangeStatus = false;
                }

                //次の状態へ以降するのに必要な秒数か判定する
                if (m_CurrentSec >= m_ViewSec)
                {

                    //次のIndex値をつくっておく
                    //重複考慮済みリストの前提
                    m_CurrentIndex += 1;
                    if (m_CurrentIndex >= m_ResourceArray.Length)
                    {
                        m_CurrentIndex = 0;
                    }

                    m_CurrentStatus = ViewStatus.CHANGE_FORE;
                    m_IsChangeStatus = true;
                }

                break;

            // Mirrors CHANGE_BACK: the front sprite takes the next name behind the fading back
            // one, then returns on top and the cycle restarts.
            case ViewStatus.CHANGE_FORE:

                //状態変更の場合は時間を0にしつつ、Alphaを調整する
                if (m_IsChangeStatus)
                {
                    m_CurrentSec = 0f;
                    m_BackSprite.depth = m_BaseDepth;
                    m_BackSprite.alpha = 1f;
                    m_ForeSprite.depth = m_BaseDepth - 1;
                    m_ForeSprite.alpha = 1f;
                    m_ForeSprite.spriteName = m_ResourceArray[m_CurrentIndex];
                    m_IsChangeStatus = false;
                }

                //Alpha値を下げる
                m_BackSprite.alpha -= 1f * Time.deltaTime * m_ChangeSecScale;

                //次の状態へ以降するのに必要な秒数か判定する
                if (m_CurrentSec >= m_ChangeSec)
                {
                    m_BackSprite.alpha = 0f;
                    m_BackSprite.depth = m_BaseDepth - 1;
                    m_ForeSprite.alpha = 1f;
                    m_ForeSprite.depth = m_BaseDepth;
                    m_CurrentStatus = ViewStatus.VIEW_FORE;
                    m_IsChangeStatus = true;
                }
                break;
        }
    }
}
