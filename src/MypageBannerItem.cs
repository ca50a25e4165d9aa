/*
 * A list item that shows one banner image and reports clicks on it. OnItemShow stores the click
 * callback and banner data from its entry and starts a texture download through the active scene.
 * OnClickButton later hands the stored banner data back to that callback.
 */
using UnityEngine;
using DrariLia;

/// <summary>
/// マイページのバナー.
/// </summary>
public class MypageBannerItem : ListItemGeneric<MypageBannerItem.Data>
{
    /// <summary>
    /// Entry passed in from the banner controller, pairing a banner with the callback invoked on
    /// click.
    /// </summary>
    public struct Data
    {
        public System.Action<LantaTec.BannerData> onClickFunction;
        public LantaTec.BannerData data;
    }

    [DisplayName("バナーのテクスチャ")]
    [SerializeField]
    private UITexture m_Texture;

    System.Action<LantaTec.BannerData> m_ClickButtonFunction;
    private LantaTec.BannerData m_BannerData;

    #region ListItemGeneric
    protected override void OnItemShow( int index, MypageBannerItem.Data item )
    {
        // 登録情報
        m_ClickButtonFunction = item.onClickFunction;
        m_BannerData = item.data;
        LoadTexture( m_Texture, null );
    }

    protected override void OnItemHide( int index, MypageBannerItem.Data item )
    {
    }

    protected override void OnItemRelease( int index, MypageBannerItem.Data item )
    {
    }

    public void CreateItemIcon( LinkPrefab.SendParam param )
    {
    }
    #endregion

         /// <summary>
    /// コードからURL作成
    /// </summary>
    string GetBannerURL()
    {
        // Builds the path from the banner's resource code under the banner folder and adds the
        // .png extension only when the resolved URL is not empty; with no banner data it returns
        // an empty string.
        string url = string.Empty;

        if( m_BannerData != null )
        {
            string res = "resource/banner/";
            string code = m_BannerData.resource;
            url = HttpMsgPackRequest.GetResourceUrl( res + code );
            if( !string.IsNullOrEmpty( url ) )
            {
                url += ".png";
            }
        }

        return url;
    }

    private void LoadTexture( UITexture tex, System.Action<UITexture> callback )
    {
        var uri = GetBannerURL();
        // The download is delegated to the active scene, cast to MypageScene.
        MypageScene scene = SceneBase.Instance as MypageScene;
        scene.GetWWWFileTexture( uri, tex, callback );
    }

    public void OnClickButton()
    {
        // Clicks before the item is shown do nothing, because the callback is only stored in
        // OnItemShow.
        if( m_ClickButtonFunction != null )
        {
            m_ClickButtonFunction( m_BannerData );
        }
    }
}
