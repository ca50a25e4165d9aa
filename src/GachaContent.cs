/*
 * Shows one gacha group as a banner block. SetData fills in the name and term and picks a one- or
 * two-button layout from the number of gachas. It also turns poster file names into resource URLs
 * for the cross-fade banner and shows the friend-point count and badge when the first gacha costs
 * item category 102. The button handlers pass the group id, a gacha and the category to the
 * callback given to SetData. The private texture helpers move a sequence counter between 0, 1 and
 * 2 and load poster images through GachaScene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// ガチャコンテンツ
/// </summary>
public class GachaContent : CMNBehaviour
{
    [SerializeField, DisplayName("ガチャ名称")]
    private UILabel m_LabelName = null;

    [SerializeField, DisplayName("期間")]
    private UILabel m_LabelTerm = null;

    [SerializeField, DisplayName("クロスフェード")]
    private CmnCrossFadeBanner m_Fade = null;

    [SerializeField, DisplayName("フレンドP")]
    private GameObject m_ObjFriend = null;

    [SerializeField, DisplayName("フレンドP")]
    private DisplayObjectGroup m_GroupFriendPoint = null;

    [SerializeField, DisplayName("フレンドPバッジ")]
    private Badge m_BadgeFriend = null;

    [SerializeField, DisplayName("2ボタン")]
    private TwoButton m_TwoButton = null;

    [SerializeField, DisplayName("1ボタン")]
    private PlayButton m_OneButton = null;

    /// <summary>
    /// Kept for the click handlers, which index its gacha array directly.
    /// </summary>
    private GachaData m_GachaData;
    private Action<int, GachaData.Gacha, EGachaCategory> m_ClickButtonFunction;
    private int m_PosterIndex = 0;
    private UITexture m_TexFront;
    private UITexture m_TexBack;
    private int m_Sequence = 0;
    /// <summary>
    /// The current sequence step and the time spent in it; NextSequence advances the step and
    /// restarts the timer.
    /// </summary>
    private float m_DeltaTime = 0.0f;

    /// <summary>
    /// White with zero alpha, used so a newly swapped texture starts fully transparent.
    /// </summary>
    private Color m_ColorClear = new Color(1.0f, 1.0f, 1.0f, 0.0f);

    /// <summary>
    /// Replaces the inspector badge with the Badge found on the linked prefab's object.
    /// </summary>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        //受け取る処理はLinkPrefab.SendParamパラメータを使用する
        m_BadgeFriend = param.gmo.GetComponent<Badge>();
    }

    // 表示.
    public void Enable()
    {
        this.gameObject.SafeActive(true);
    }

    // 非表示.
    public void Disable()
    {
        this.gameObject.SafeActive(false);
    }


    // 表示.
    public void SetData(GachaData data, int point, Action<int, GachaData.Gacha, EGachaCategory> function)
    {
        m_GachaData = data;
        m_ClickButtonFunction = function;
        // The sequence restarts on every call, and a null group hides the whole block after the
        // callback has been stored.
        m_Sequence = 0;
        if (data == null)
        {
            CMNDebug.Log("none GachaData");
            Disable();
            return;
        }

        // データ表示.
        Enable();
        m_LabelName.SafeText(m_GachaData.gacha_group_name);
        m_LabelTerm.SafeText(m_GachaData.Term);

        // ボタン表示.
        GachaData.Gacha selectGacha = null;
        int num = m_GachaData.gacha != null ? m_GachaData.gacha.Length : 0;
        // One gacha uses the single button. Two or more fill the left and right buttons from the
        // first two entries and ignore the rest. None hides both layouts.
        if (num == 1)
        {
            if (m_OneButton != null) m_OneButton.Enable();
            if (m_TwoButton != null) m_TwoButton.Disable();

            m_OneButton.SetData(m_GachaData.gacha[0]);
            selectGacha = m_GachaData.gacha[0];
        }
        else if (num > 1)
        {
            if (m_OneButton != null) m_OneButton.Disable();
            if (m_TwoButton != null)
            {
                m_TwoButton.Enable();

                m_TwoButton.m_ButtonL.SetData(m_GachaData.gacha[0]);
                m_TwoButton.m_ButtonR.SetData(m_GachaData.gacha[1]);
            }

            // The first gacha is the one whose cost decides the friend-point display below.
            selectGacha = m_GachaData.gacha[0];
        }
        else
        {
            if (m_OneButton != null) m_OneButton.Disable();
            if (m_TwoButton != null) m_TwoButton.Disable();
        }

        //URLを解決
        List<string> TexturePath = new List<string>();

        if (m_GachaData != null
            && m_GachaData.poster != null && m_GachaData.poster.Length > 0)
        {

            //リクエストURL作る
            string url = "resource/gacha/";

            // Each poster name becomes the URL for "resource/gacha/" plus the name, with ".png"
            // added. Names for which GetResourceUrl returns empty are skipped, so the banner may
            // get fewer images than there are posters.
            foreach (string str in m_GachaData.poster)
            {
                string all_url = HttpMsgPackRequest.GetResourceUrl(url + str);
                if (!string.IsNullOrEmpty(all_url))
                    TexturePath.Add(all_url + ".png");
            }
        }

        if (m_Fade != null)
        {
            m_Fade.SetData(TexturePath.ToArray(), true);
        }

        // フレンドP
        m_ObjFriend.SafeActive(false);
        GachaData.Gacha.GachaButton button = selectGacha != null ? selectGacha.available_button : null;
        // The friend-point group, hidden just above, is shown only when the first gacha's
        // available button costs category 102.
        if (selectGacha != null && button != null && button.item != null
            && button.item.category == 102)
        {
            m_ObjFriend.SafeActive(true);

            m_GroupFriendPoint.SetTitleValue(TextData.GetText("Gacha", 170001), button.possession_count);

            if (m_BadgeFriend != null)
            {
                if (button.num > 0)
                {
                    m_BadgeFriend.Enable();
                    // The badge shows how many plays the points cover, with 99 passed as the
                    // limit: 250 points at 100 per play gives 2. A zero cost hides the badge.
                    int count = button.possession_count / button.num;
                    int limit = 99;
                    m_BadgeFriend.SetData(limit, count);
                }
                else
                {
                    m_BadgeFriend.Disable();
                }
            }
        }
    }

    /// <summary>
    /// ブロックに貼り付けた<see cref="UIButton"/>のコールバックに登録してください
    /// </summary>
    public void OnClickButton()
    {
        // Both this and OnClickButtonSingle report the first gacha; OnClickButtonPlural reports
        // the second.
        if (m_ClickButtonFunction != null)
        {
            m_ClickButtonFunction(m_GachaData.gacha_group_id, m_GachaData.gacha[0], m_GachaData.category);
        }
    }

    /// <summary>
    /// ブロックに貼り付けた<see cref="UIButton"/>のコールバックに登録してください
    /// </summary>
    public void OnClickButtonSingle()
    {
        if (m_ClickButtonFunction != null)
        {
            m_ClickButtonFunction(m_GachaData.gacha_group_id, m_GachaData.gacha[0], m_GachaData.category);
        }
    }

    /// <summary>
    /// ブロックに貼り付けた<see cref="UIButton"/>のコールバックに登録してください
    /// </summary>
    public void OnClickButtonPlural()
    {
        // Reads index 1, for which SetData only fills a button when the group has two or more
        // gachas.
        if (m_ClickButtonFunction != null)
        {
            m_ClickButtonFunction(m_GachaData.gacha_group_id, m_GachaData.gacha[1], m_GachaData.category);
        }
    }

    /// <summary>
    /// シーケンスを進める.
    /// </summary>
    private void NextSequence()
    {
        m_Sequence++;
        m_DeltaTime = 0.0f;
    }

    /// <summary>
    /// ポスターURL取得処理.
    /// </summary>
    /// <returns>ポスターURL</returns>
    private string GetPosterURL()
    {
        string wwwfile = string.Empty;

        if (m_GachaData != null)
        {

            //リクエストURL作る
            string url = "resource/gacha/";
            // Uses the poster at m_PosterIndex; an empty resolved URL is returned without the
            // ".png" suffix.
            string filename = m_GachaData.poster[m_PosterIndex];
            wwwfile = HttpMsgPackRequest.GetResourceUrl(url + filename);
            if (!string.IsNullOrEmpty(wwwfile))
                wwwfile += ".png";

        }

        return wwwfile;
    }

    /// <summary>
    /// テクスチャ読込処理.
    /// </summary>
    /// <param name="tex">テクスチャ</param>
    /// <param name="callback">コールバック</param>
    private void LoadTexture(UITexture tex, Action<UITexture> callback)
    {
        // Resets the sequence to 0 and hands the URL, the target texture and the callback to
        // GachaScene.GetWWWFileTexture.
        m_Sequence = 0;
        string url = GetPosterURL();
        var scene = SceneBase.Instance as GachaScene;
        scene.GetWWWFileTexture(url, tex, callback);
    }

    /// <summary>
    /// テクスチャ初期設定処理.
    /// </summary>
    /// <param name="tex">テクスチャ</param>
    private void InitTexture(UITexture tex)
    {
        // Puts the sequence at step 2 with a fresh timer and makes the texture visible.
        m_Sequence = 2;
        m_DeltaTime = 0.0f;
        if (tex != null)
        {
            tex.gameObject.SafeActive(true);
        }
    }

    /// <summary>
    /// テクスチャ差し替え処理.
    /// </summary>
    /// <param name="tex">テクスチャ</param>
    private void ChangeTexture(UITexture tex)
    {
        // Step 1: the texture is shown fully transparent and stored as the back texture.
        m_Sequence = 1;
        m_DeltaTime = 0.0f;
        if (tex != null)
        {
            tex.gameObject.SafeActive(true);
            tex.color = m_ColorClear;
            m_TexBack = tex;
        }
    }

    [Serializable]
    private class PlayButton
    {
        // 本体
        [DisplayName("本体")]
        public GameObject m_Obj = null;

        // 名称
        [DisplayName("名称")]
        public UILabel m_LabelName = null;

        // 説明
        [DisplayName("説明")]
        public UILabel m_LabelInfo = null;

        // 表示.
        public void Enable()
        {
            m_Obj.SafeActive(true);
        }

        // 非表示.
        public void Disable()
        {
            m_Obj.SafeActive(false);
        }

        /// <summary>
        /// ガチャの情報をセットする
        /// </summary>
        /// <param name="gacha">ガチャデータ</param>
        public void SetData(GachaData.Gacha gacha)
        {
            // Labels come from the entry in gacha.button whose button_id matches
            // available_button's; the first match wins, and no match leaves the labels unchanged.
            if (gacha != null && gacha.button != null && gacha.available_button != null)
            {
                // 使用可能のボタンを完全一致で検索する
                foreach (GachaData.Gacha.GachaButton button in gacha.button)
                {
                    if (button != null && button.button_id == gacha.available_button.button_id)
                    {
                        m_LabelName.SafeText(button.button_text);
                        m_LabelInfo.SafeText(button.special_text);
                        break;
                    }
                }

            }
        }
    }

    /// <summary>
    /// Holds the left and right buttons under one parent object, which Enable and Disable toggle.
    /// </summary>
    [Serializable]
    private class TwoButton
    {
        // 本体
        [DisplayName("本体")]
        public GameObject m_Obj = null;

        // 左
        [DisplayName("Lボタン")]
        public PlayButton m_ButtonL = null;

        // 右
        [DisplayName("Rボタン")]
        public PlayButton m_ButtonR = null;

        // 表示.
        public void Enable()
        {
            m_Obj.SafeActive(true);
        }

        // 非表示.
        public void Disable()
        {
            m_Obj.SafeActive(false);
        }
    }
}
