/*
 * Cycles a list of banner textures by cross-fading between two UITexture layers. SetData removes
 * duplicate names, shows the first banner on the front layer and deactivates the object when the
 * list is empty. Update then loops through four states: show front, fade front out, show back,
 * fade back out. The two layers swap depth at each step. While one layer is on view, the hidden
 * layer preloads the following banner, and all textures are fetched through the current AppScene
 * by resource name. Nothing animates with fewer than two distinct resources.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DrariLia;


/// <summary>
/// バナーをCROSSFADEさせる 最初と最後が同じになる部分も考慮しておく
/// 仕様：2つのUIセットを利用して、A-B-A-Bのような順序で再生するようにする
/// </summary>
public class CmnCrossFadeBanner : CMNBehaviour 
{
    /// <summary>
    /// 現在のView更新状態
    /// </summary>
    private enum ViewStatus
    {
        VIEW_FORE,      //Foreテクスチャを見せる
        CHANGE_BACK,    //Backテクスチャへ変更する
        VIEW_BACK,      //Backテクスチャを見せる
        CHANGE_FORE,    //Foreテクスチャへ変更する
    }

    [DisplayName("基準とするデプス")]
    [BeginGroup("設定")]
    [SerializeField]
    private int m_BaseDepth = 50;

    [DisplayName("1スプライトの表示時間(秒)")]
    [SerializeField]
    private float m_ViewSec = 1.5f;

    /// <summary>
    /// SetData uses the reciprocal of this value as the fade rate. For example, 0.5 s makes alpha
    /// fall by 2 per second.
    /// </summary>
    [DisplayName("切り替わりにかかる時間(秒)")]
    [SerializeField, EndGroup]
    private float m_ChangeSec = 0.5f;

    [BeginGroup("テクスチャ")]
    [DisplayName("前")]
    [SerializeField]
    private UITexture m_ForeTexture;

    [DisplayName("後")]
    [SerializeField, EndGroup]
    private UITexture m_BackTexture;

    private string[] m_ResourceArray = null;
    /// <summary>
    /// Index of the banner being shown or faded in.
    /// </summary>
    private int m_CurrentIndex = 0;
    private ViewStatus m_CurrentStatus = ViewStatus.VIEW_FORE;
    /// <summary>
    /// Seconds spent in the current state, reset on the first frame of each state.
    /// </summary>
    private float m_CurrentSec = 0f;
    private float m_ChangeSecScale = 1f;

    /// <summary>
    /// 切り替え処理が必要か確認する ※2つ以上の場合に必要
    /// </summary>
    private bool m_IsNeedChange = false;
    /// <summary>
    /// Set when a state is entered, so that state's first Update frame runs its setup and resets
    /// the timer.
    /// </summary>
    private bool m_IsChangeStatus = false;

    /// <summary>
    /// データを設定する
    /// </summary>
    public void SetData(string[] _res_list, bool _clear=false)
    {
        if(_clear){
            m_ForeTexture.mainTexture = null;
            m_BackTexture.mainTexture = null;
        }

        List<string> list = new List<string>();
        if (_res_list != null) {
            foreach (string res in _res_list) {
                // Duplicates are dropped keeping first-seen order, so the wrap-around never fades
                // a banner into itself. Example: {a, b, a} becomes {a, b}.
                if (!list.Contains(res)) list.Add(res);
            }
        }
        m_ResourceArray = list.ToArray();
        
        m_IsNeedChange = (m_ResourceArray != null && m_ResourceArray.Length > 1);
        m_ChangeSecScale = 1f / m_ChangeSec;
        m_CurrentIndex = 0;

        bool isEnabled = (m_ResourceArray != null && m_ResourceArray.Length > 0);
        // Null or empty input deactivates the whole banner, and the layers are left as they were.
        this.gameObject.SafeActive(isEnabled);

        if (!isEnabled) return;

        LoadTexture(m_ForeTexture, m_ResourceArray[m_CurrentIndex]);
        m_ForeTexture.alpha = 1f;
        m_ForeTexture.depth = m_BaseDepth;
        m_BackTexture.alpha = 0f;
        // The back layer starts invisible and one depth below, so the front layer covers it.
        m_BackTexture.depth = m_BaseDepth-1;

        m_CurrentStatus = ViewStatus.VIEW_FORE;
        // On the first VIEW_FORE frame, Update resets the timer and preloads the next banner into
        // the back layer.
        m_IsChangeStatus = true;
    }

    /// <summary>
    /// 毎フレーム呼びだして、更新を行う
    /// </summary>
    private void Update()
    {
        // A single banner stays static on the front layer.
        if (m_IsNeedChange == false) return;

        //経過時間を更新
        m_CurrentSec += Time.deltaTime;

        //現在の状態を判定して、表示を切り替える
        switch (m_CurrentStatus)
        {
            case ViewStatus.VIEW_FORE:

                //状態変更の場合は時間を0にして、B側へ切り替える
                if (m_IsChangeStatus) {
                    m_CurrentSec = 0f;
                    m_IsChangeStatus = false;

                    // The back layer loads the following banner while still invisible, so it is
                    // ready when the fade begins.
                    LoadNextTexture(m_BackTexture);
                }

                //次の状態へ以降するのに必要な秒数か判定する
                if (m_CurrentSec >= m_ViewSec){

                    //次のIndex値をつくっておく
                    //重複考慮済みリストの前提
                    m_CurrentIndex += 1;
                    // Wraps to 0 after the last entry. With 3 banners, the order is 0, 1, 2, 0,
                    // and so on.
                    if (m_CurrentIndex >= m_ResourceArray.Length) {
                        m_CurrentIndex = 0;
                    }
                    
                    m_CurrentStatus = ViewStatus.CHANGE_BACK;
                    m_IsChangeStatus = true;
                }

                break;

            case ViewStatus.CHANGE_BACK:

                //状態変更の場合は時間を0にしつつ、Alphaを調整する
                if (m_IsChangeStatus) {
                    m_CurrentSec = 0f;
                    m_ForeTexture.depth = m_BaseDepth;
                    m_ForeTexture.alpha = 1f;
                    m_BackTexture.depth = m_BaseDepth - 1;
                    m_BackTexture.alpha = 1f;
                    // Requests the same resource LoadNextTexture already asked for, now at full
                    // alpha behind the fading front layer.
                    LoadTexture(m_BackTexture, m_ResourceArray[m_CurrentIndex]);
                    m_IsChangeStatus = false;
                }

                //Alpha値を下げる
                m_ForeTexture.alpha -= 1f * Time.deltaTime * m_ChangeSecScale;

                //次の状態へ以降するのに必要な秒数か判定する
                if (m_CurrentSec >= m_ChangeSec){
                    // Final values are set outright because per-frame steps can stop short of 0 or
                    // pass it. At 60 fps and 0.5 s, alpha drops about 0.033 a frame, over roughly
                    // 30 frames. The depth swap puts the back layer on top.
                    m_ForeTexture.alpha = 0f;
                    m_ForeTexture.depth = m_BaseDepth - 1;
                    m_BackTexture.alpha = 1f;
                    m_BackTexture.depth = m_BaseDepth;
                    m_CurrentStatus = ViewStatus.VIEW_BACK;
                    m_IsChangeStatus = true;
                }
                break;

            // Mirrors VIEW_FORE with the layers' roles swapped: the front layer, now hidden,
            // preloads the following banner.
            case ViewStatus.VIEW_BACK:

                //状態変更の場合は時間を0にして、F側へ切り替える
                if (m_IsChangeStatus) {
                    m_CurrentSec = 0f;
                    m_IsChangeStatus = false;

                    LoadNextTexture(m_ForeTexture);
                }

                //次の状態へ以降するのに必要な秒数か判定する
                if (m_CurrentSec >= m_ViewSec) {

                    //次のIndex値をつくっておく
                    //重複考慮済みリストの前提
                    m_CurrentIndex += 1;
                    if (m_CurrentIndex >= m_ResourceArray.Length) {
                        m_CurrentIndex = 0;
                    }

                    m_CurrentStatus = ViewStatus.CHANGE_FORE;
                    m_IsChangeStatus = true;
                }

                break;

            // Mirrors CHANGE_BACK: the back layer fades out over the front one, then the front
            // layer returns on top and the cycle restarts.
            case ViewStatus.CHANGE_FORE:

                //状態変更の場合は時間を0にしつつ、Alphaを調整する
                if (m_IsChangeStatus) {
                    m_CurrentSec = 0f;
                    m_BackTexture.depth = m_BaseDepth;
                    m_BackTexture.alpha = 1f;
                    m_ForeTexture.depth = m_BaseDepth - 1;
                    m_ForeTexture.alpha = 1f;
                    LoadTexture(m_ForeTexture, m_ResourceArray[m_CurrentIndex]);
                    m_IsChangeStatus = false;
                }

                //Alpha値を下げる
                m_BackTexture.alpha -= 1f * Time.deltaTime * m_ChangeSecScale;

                //次の状態へ以降するのに必要な秒数か判定する
                if (m_CurrentSec >= m_ChangeSec) {
                    m_BackTexture.alpha = 0f;
                    m_BackTexture.depth = m_BaseDepth - 1;
                    m_ForeTexture.alpha = 1f;
                    m_ForeTexture.depth = m_BaseDepth;
                    m_CurrentStatus = ViewStatus.VIEW_FORE;
                    m_IsChangeStatus = true;
                }
                break;
        }
    }

    /// <summary>
    /// リソースを指定して読み込みを行う
    /// </summary>
    private void LoadTexture(UITexture tex, string res)
    {
        AppScene scene = SceneBase.Instance as AppScene;
        // The current scene instance, cast to AppScene, fetches the texture by resource name into
        // the given UITexture.
        scene.GetWWWFileTexture(res, tex);
    }

    /// <summary>
    /// 次に表示するリソースを読み込む
    /// </summary>
    private void LoadNextTexture(UITexture tex)
    {
        // The index after the current one, wrapping around. With the current index at the last
        // entry, entry 0 is loaded.
        int index = m_CurrentIndex + 1;
        if( index >= m_ResourceArray.Length){
            index = 0;
        }
        LoadTexture(tex, m_ResourceArray[index]);
    }

}
