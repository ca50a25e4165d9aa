/*
 * Fills one reusable list row with a friend's portrait, tank, name, level and rank, then switches
 * panels by the row's display mode, and provides two static comparers for sorting friend and
 * request lists. ListItemGeneric calls OnItemShow with a Data value, which stores the friend and
 * the click and long-press callbacks; OnClickButton and OnLongPress later invoke those callbacks
 * with that stored friend. Awake must run before the first show, because it captures the inspector
 * textures that every show uses as defaults. The comparers read their sort key from RuntimeData
 * and break ties by user_id in the same direction.
 */
using UnityEngine;
using DrariLia;
using LantaTec;


/// <summary>
/// フレンドのユーザーの
/// </summary>
public class FriendUserListItem : ListItemGeneric<FriendUserListItem.Data>
{
    /// <summary>
    /// 表示モード
    /// </summary>
    public enum EDispMode
    {
        /// <summary>
        /// 通常
        /// </summary>
        eFriend = 0,       
        /// <summary>
        /// フレンド検索
        /// </summary>
        eFriendSearch,     
        /// <summary>
        /// フレンド申請
        /// </summary>
        eFriendOffer,
        /// <summary>
        /// 友軍へ連れて行くキャラ選択
        /// </summary>
        eFriendSelect,
    };

    /// <summary>
    /// ItemController用リストデータ構造
    /// </summary>
    public struct Data
    {
        /// <summary>
        /// Chooses the branch of the switch in OnItemShow, and so which of the login-time,
        /// offer-time, friend-marker and point widgets are shown.
        /// </summary>
        public EDispMode mode;                          // 表示モード
        /// <summary>
        /// The object may be a derived type: eFriendSearch reads it as FriendProfileInfoData,
        /// eFriendOffer as FriendProfileRequestData and eFriendSelect as FriendTeamData.
        /// </summary>
        public FriendProfileData friend;                // フレンド情報
        public bool is_friend;                          // フレンドかどうか
        public bool is_request;                         // フレンド申請
        /// <summary>
        /// Copied into the row on each OnItemShow and invoked by OnClickButton with this row's
        /// friend; when it is null, clicks do nothing.
        /// </summary>
        public System.Action<FriendProfileData> onClickFunction;    // ボタンを押したときの処理
        public System.Action<FriendProfileData> onLongPressFunction; //ボタン長押し時の処理
    }

    // ----------------------------------------------------------------------------
    // # Serializable Fields
    [SerializeField, DisplayName("ユーザーテクスチャ")]
    private UITexture m_uiUserTexture = null;

    [SerializeField, DisplayName("ユーザー名")]
    private UILabel m_uiUserName = null;

    [SerializeField, DisplayName("ユーザーレベル")]
    private UILabel m_uiUserLevel = null;

    [SerializeField, DisplayName("ユーザーランク")]
    private UILabel m_uiUserRank = null;

    [SerializeField, DisplayName("戦車テクスチャ")]
    private UITexture m_uiPanzerTexture = null;

    [SerializeField, DisplayName("戦車名")]
    private UILabel m_uiPanzerName = null;

    [SerializeField, DisplayName("Newフラグ親")]
    private GameObject m_objNew;

    [SerializeField, BeginGroup("フレンド情報"), DisplayName("最終ログイン時間親オブジェクト")]
    private GameObject m_objLastLoginTime;

    /// <summary>
    /// ログイン経過時間
    /// </summary>
    [SerializeField, DisplayName("ログイン経過時間"), EndGroup]
    private UILabel m_uiLoginElapsedTime;

    [SerializeField, BeginGroup("申請許可情報"), DisplayName("申請許可可能残り時間親オブジェクト")]
    private GameObject m_objOfferTime;

    /// <summary>
    /// 申請許可可能残り時間
    /// </summary>
    [SerializeField, DisplayName("残り時間"), EndGroup]
    private UILabel m_uiOfferRemainTime;

    [SerializeField, BeginGroup("他人情報"), DisplayName("フレンド表示")]
    private GameObject m_objFriend;

    [SerializeField, BeginGroup("友軍"), DisplayName("フレンドポイント"), EndGroup]
    private UILabel m_uiPointLabel;

    /// <summary>
    /// フレンドデータ
    /// </summary>
    [EndGroup]
    private FriendProfileData m_FriendData;

    /// <summary>
    /// クリックファンクション
    /// </summary>
    private System.Action<FriendProfileData> m_ClickButtonFunction;

    //長押しファンクション
    private System.Action<FriendProfileData> m_LongPressFunction;

    /// <summary>
    /// Textures set on the UITextures in the prefab, captured in Awake and put back at the start of
    /// every OnItemShow so a reused row does not start with the previous friend's images.
    /// </summary>
    private Texture m_PanzerDefaultTexture;
    private Texture m_CharaDefaultTexture;

    [System.Serializable]
    public struct LabelData
    {
        [DisplayName("LastLogin")]
        public UILabel LastLogin;
    }
    [SerializeField, DisplayName("Labels")]
    private LabelData m_Labels;


    // ----------------------------------------------------------------------------
    // # private method

    private void InitLabel()
    {
        // Fixed caption text, set once from Awake rather than per item.
        m_Labels.LastLogin.SafeText(TextData.GetText("Zalvanor", 900109));
    }

    // ----------------------------------------------------------------------------
    // # override 用メソッド

    protected virtual void Awake()
    {
        // The null check on the default keeps a texture already captured, so only the first value
        // seen becomes the fallback.
        if (m_uiPanzerTexture != null && m_PanzerDefaultTexture == null)
            m_PanzerDefaultTexture = m_uiPanzerTexture.mainTexture;

        if (m_uiUserTexture != null && m_CharaDefaultTexture == null)
            m_CharaDefaultTexture = m_uiUserTexture.mainTexture;

        InitLabel();
    }

    protected override void OnItemShow(int index, FriendUserListItem.Data item)
    {
        m_FriendData = item.friend;

        // Reset to the defaults first; the AppUtil calls below then apply the friend's leader and
        // tank resources.
        m_uiUserTexture.mainTexture = m_CharaDefaultTexture;
        m_uiPanzerTexture.mainTexture = m_PanzerDefaultTexture;

        // 凸データ表示
        AppUtil.ChangeCharaTexture(m_uiUserTexture, item.friend.leader_resource, ECharaTextureType.eFIconL, item.friend.leader_resource_type);
        AppUtil.ChangePanzerTexture(m_uiPanzerTexture, item.friend.model_resource, EPanzerTextureType.eFullLD);

        // ユーザ名
        if (m_uiUserName != null)
            m_uiUserName.SafeText(item.friend.name);

        // 戦車名
        if (m_uiPanzerName != null)
            m_uiPanzerName.SafeText(item.friend.short_name_model);
        
        // レベル
        if (m_uiUserLevel != null)
            m_uiUserLevel.SafeText(item.friend.level.ToString());

        // ランク
        if (m_uiUserRank != null)
            m_uiUserRank.SafeText(AppUtil.ConvertRankTeam(item.friend.team_rank_param.Rank));

        // Unread friends show the New marker; the eFriendSearch branch below hides it again
        // whatever is_read says.
        if (m_uiUserRank != null && m_objNew != null)
        {
            // Newアイコン
            m_objNew.SetActive(!item.friend.is_read);
        }

        // Each mode sets its own subset of widgets; eFriendSelect leaves the login-time and
        // offer-time groups as a previous show left them.
        switch(item.mode)
        {
        case EDispMode.eFriend:
            // Friend list: the login-time group is shown, and StrAboutTime turns last_access_sec
            // into an approximate elapsed time that is inserted into the text template.
            m_objLastLoginTime.SetActive(true);
            m_objOfferTime.SetActive(false);
            // ログイン経過時間
            m_uiLoginElapsedTime.SafeText(TextData.GetText("Friend", 130510).StrFormat(CMNUtil.StrAboutTime(item.friend.last_access_sec)));
            m_objFriend.SetActive(false);
            break;
        case EDispMode.eFriendSearch:
            m_objLastLoginTime.SetActive(false);
            m_objOfferTime.SetActive(false);
            // Whether the friend marker shows comes from the search-result type's is_friend, not
            // from Data.is_friend.
            FriendProfileInfoData friendInfo = item.friend as FriendProfileInfoData;
            if (friendInfo.is_friend)
                m_objFriend.SetActive(true);
            else
                m_objFriend.SetActive(false);
            m_objNew.SetActive(false);
            break;
        case EDispMode.eFriendOffer:
            m_objLastLoginTime.SetActive(false);
            m_objOfferTime.SetActive(true);

            // The remaining-time label is only written when the friend is a request; otherwise it
            // keeps its earlier text.
            FriendProfileRequestData req = item.friend as FriendProfileRequestData;
            if (req != null)
                m_uiOfferRemainTime.SafeText(TextData.GetText("Friend", 130520).StrFormat(CMNUtil.StrAboutTime(req.valid_to_sec)));
            m_objFriend.SetActive(false);
            break;
        case EDispMode.eFriendSelect://友軍
            FriendTeamData data = (item.friend as FriendTeamData);
            // The point label is filled with aquire_friend_point and then shown only when that
            // value is above zero, so 0 points hides it.
            m_uiPointLabel.SafeText(TextData.GetText("Quest", 40605).StrFormat(data.aquire_friend_point.ToString()));
            if (m_uiPointLabel != null)
                m_uiPointLabel.gameObject.SafeActive(data.aquire_friend_point > 0);
            m_objFriend.SetActive(data.is_friend);
            break;
        }

        // Replaced on every show, so a recycled row always calls the handlers of the item it
        // currently displays.
        m_ClickButtonFunction = item.onClickFunction;

        //長押しファンクションも取得しておく
        m_LongPressFunction = item.onLongPressFunction;
    }

    /// <summary>
    /// Nothing is cleared on hide; the friend data and callbacks stay set until the next
    /// OnItemShow.
    /// </summary>
    protected override void OnItemHide(int index, FriendUserListItem.Data item)
    {
    }

    protected override void OnItemRelease(int index, FriendUserListItem.Data item)
    {
    }

    // ----------------------------------------------------------------------------
    // # イベント系コールバック
    public void OnClickButton()
    {
        //押したときに呼ぶ
        if (m_ClickButtonFunction != null)
            m_ClickButtonFunction(m_FriendData);

    }

    /// <summary>
    /// Works like OnClickButton for a long press, using the callback stored at the last show.
    /// </summary>
    public void OnLongPress()
    {
        //長押ししたときに呼ぶ
        if (m_LongPressFunction != null)
            m_LongPressFunction(m_FriendData);
    }

    // ----------------------------------------------------------------------------
    // # public method

    /// <summary>
    /// フレンド一覧比較
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public static int CompareFriend(Data x, Data y)
    {
        // A null friend ends the comparison early with -1, before any sort key is read.
        if (x.friend == null || y.friend == null)
            return -1;

        int a = 0, b = 0;
        // The sort key is read from RuntimeData on every call, so it must not change while a sort
        // is running.
        ESortTypeFriend type = (ESortTypeFriend)RuntimeData.FriendListSortTypeParam;

        bool upSort = true;

        switch (type)
        {
        // Login and entry times sort ascending; level and rank set upSort to false to sort
        // descending.
        case ESortTypeFriend.eLogin:
            a = x.friend.last_access_sec;
            b = y.friend.last_access_sec;
            break;
        case ESortTypeFriend.eEntry:
            a = x.friend.friend_sec;
            b = y.friend.friend_sec;
            break;
        case ESortTypeFriend.eLevel:
            a = x.friend.level;
            b = y.friend.level;
            upSort = false;
            break;
        case ESortTypeFriend.eRank:
            a = x.friend.team_rank_param.Rank;
            b = y.friend.team_rank_param.Rank;
            upSort = false;
            break;
        }

        // Equal keys fall back to user_id, compared in the same direction: two level-10 friends
        // with user_id 5 and 8 under eLevel give a=5 and b=8, and a<b returns 1, so user 8 sorts
        // first.
        if (a == b)
        {
            //何かしらの原因で値が同じの場合はuser_idで比較する
            a = x.friend.user_id;
            b = y.friend.user_id;
        }


        // Returns -1 when x belongs before y; with upSort false the signs flip, so levels 30 and
        // 20 return -1 and the higher level comes first.
        if (upSort)
        {
            if (a < b) return -1;
            if (a > b) return 1;
        }
        else
        {
            if (a < b) return 1;
            if (a > b) return -1;
        }

        // Zero only when both the key and user_id are equal; an unrecognised sort type leaves a
        // and b at 0 and so compares by user_id alone.
        return 0;
    }

    /// <summary>
    /// 申請一覧比較
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public static int CompareRequest(Data x, Data y)
    {
        // Both entries must be request data; if either cast fails the method returns -1 at once.
        FriendProfileRequestData px = x.friend as FriendProfileRequestData;
        FriendProfileRequestData py = y.friend as FriendProfileRequestData;

        if (px == null || py == null)
            return -1;

        int a = 0, b = 0;
        ESortTypeFriendRequest type = (ESortTypeFriendRequest)RuntimeData.FriendListSortTypeRequest;

        bool upSort = true;

        switch (type)
        {
        // eEntry and eLimit read the same valid_to_sec field in opposite directions: with 3600 and
        // 7200, eEntry puts 7200 first and eLimit puts 3600 first.
        case ESortTypeFriendRequest.eEntry:
            a = px.valid_to_sec;
            b = py.valid_to_sec;
            upSort = false;
            break;
        case ESortTypeFriendRequest.eLimit:
            a = px.valid_to_sec;
            b = py.valid_to_sec;
            break;
        // The remaining keys match CompareFriend: login ascending, level and rank descending.
        case ESortTypeFriendRequest.eLogin:
            a = x.friend.last_access_sec;
            b = y.friend.last_access_sec;
            break;
        case ESortTypeFriendRequest.eLevel:
            a = x.friend.level;
            b = y.friend.level;
            upSort = false;
            break;
        case ESortTypeFriendRequest.eRank:
            a = x.friend.team_rank_param.Rank;
            b = y.friend.team_rank_param.Rank;
            upSort = false;
            break;

        }

        // Same user_id tie-break and sign rules as CompareFriend.
        if (a == b)
        {
            //何かしらの原因で値が同じの場合はuser_idで比較する
            a = x.friend.user_id;
            b = y.friend.user_id;
        }

        if (upSort)
        {
            if (a < b) return -1;
            if (a > b) return 1;
        }
        else
        {
            if (a < b) return 1;
            if (a > b) return -1;
        }

        return 0;
    }
}
