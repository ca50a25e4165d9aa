/*
 * Displays one reward as an icon. SetData builds the rarity star list once from the children of
 * m_CharaRank and activates the icon. It then hides every category group and shows only the group
 * that matches the item's category, setting its sprite or texture. A null item, or a category
 * without a case, leaves the icon active with no group visible.
 */
using UnityEngine;
using LantaTec;

/// <summary>
/// 報酬アイテムのアイコン
/// </summary>
public class RewardIcon : DrariLia.CMNBehaviour {
    //生主
    [SerializeField, BeginGroup("生徒"), DisplayName("親オブジェクト")]
    private GameObject m_CharaBase;
    [SerializeField, DisplayName("テクスチャ")]
    private UITexture m_CharaTex;
    [SerializeField, EndGroup, DisplayName("星の親オブジェクト")]
    private GameObject m_CharaRank;
    /// <summary>
    /// Built on the first SetData call and kept for later calls.
    /// </summary>
    private GameObject[] m_CharaStartArray;

    //戦車魂
    [SerializeField, BeginGroup("戦車魂"), DisplayName("親オブジェクト")]
    private GameObject m_SoulBase;
    [SerializeField, EndGroup, DisplayName("スプライト")]
    private UISprite m_SoulSpr;

    //軍資金
    [SerializeField, BeginGroup("資金"), DisplayName("親オブジェクト")]
    private GameObject m_MoneyBase;
    [SerializeField, EndGroup, DisplayName("スプライト")]
    private UISprite m_MoneySpr;

    //パーツ
    [SerializeField, BeginGroup("パーツ"), DisplayName("親オブジェクト")]
    private GameObject m_PartsBase;
    [SerializeField, DisplayName("アイコン")]
    private UITexture m_PartsTex;
    [SerializeField, EndGroup, DisplayName("ランク")]
    private UITexture m_PartsRankTex;

    //アイテム
    [SerializeField, BeginGroup("アイテム"), DisplayName("親オブジェクト")]
    private GameObject m_ItemBase;
    [SerializeField, EndGroup, DisplayName("テクスチャ")]
    private UITexture m_ItemTex;
    //チケット
    [SerializeField, BeginGroup("チケット"), DisplayName("親オブジェクト")]
    private GameObject m_TicketBase;
    [SerializeField, EndGroup, DisplayName("スプライト")]
    private UISprite m_TicketSpr;

    //フレンドP
    [SerializeField, BeginGroup("フレンドP"), DisplayName("親オブジェクト")]
    private GameObject m_FriendBase;
    [SerializeField, EndGroup, DisplayName("スプライト")]
    private UISprite m_FriendSpr;

    void Start() {
    }
    void Update() {
    }

    public void SetData(ItemData _item)
    {
        if (m_CharaStartArray == null)
        {
            // The star list is read from m_CharaRank's children, so m_CharaRank has to be assigned
            // before the first SetData call.
            var _charaCnt = m_CharaRank.transform.childCount;
            m_CharaStartArray = new GameObject[_charaCnt];
            for (int i = 0; i < _charaCnt; i++)
            {
                m_CharaStartArray[i] = m_CharaRank.transform.GetChild(i).gameObject;
            }
            //星の配列を名前順に整列しておく
            System.Array.Sort(m_CharaStartArray, delegate (GameObject a, GameObject b) {
                return string.Compare(a.name, b.name);
            });
        }

        // The icon is activated even when the item is null.
        gameObject.SetActive(true);
        // Every group is hidden first, so reusing the icon for a different category leaves only
        // the new group showing.
        if (m_CharaBase != null) { m_CharaBase.SetActive(false); }
        if (m_ItemBase != null) { m_ItemBase.SetActive(false); }
        if (m_TicketBase != null) { m_TicketBase.SetActive(false); }
        if (m_MoneyBase != null) { m_MoneyBase.SetActive(false); }
        if (m_SoulBase != null) { m_SoulBase.SetActive(false); }
        if (m_PartsBase != null) { m_PartsBase.SetActive(false); }
        if( m_FriendBase != null ) { m_FriendBase.SetActive( false ); }

        if (_item == null) { return; }

        switch ((ItemCategory)_item.category)
        {
            case ItemCategory.eGameMoney:
                if (m_MoneyBase != null) { m_MoneyBase.SetActive(true); }
                // An empty resource keeps whatever sprite name the sprite already had.
                if (!string.IsNullOrEmpty(_item.resource) && m_MoneySpr != null) { m_MoneySpr.spriteName = _item.resource; }
                break;
            case ItemCategory.eFriendPoint:
                if ( m_FriendBase != null ) { m_FriendBase.SetActive( true ); }
                if ( !string.IsNullOrEmpty( _item.resource ) && m_FriendSpr != null ) { m_FriendSpr.spriteName = _item.resource; }
                break;
            // Paid and free stones share the same group.
            case ItemCategory.eChargeStone:
            case ItemCategory.eFreeStone:
                if (m_SoulBase != null) { m_SoulBase.SetActive(true); }
                if (!string.IsNullOrEmpty(_item.resource) && m_SoulSpr != null) { m_SoulSpr.spriteName = _item.resource; }
                break;
            case ItemCategory.ePossession:
                if (m_ItemBase != null) { m_ItemBase.SetActive(true); }
                if (m_ItemTex != null) { m_ItemTex.mainTexture = m_ItemTex.mainTexture; }
                break;
            case ItemCategory.eGachaTicket:
                if (m_TicketBase != null) { m_TicketBase.SetActive(true); }
                if (!string.IsNullOrEmpty(_item.resource) && m_TicketSpr != null) { m_TicketSpr.spriteName = _item.resource; }
                break;
            case ItemCategory.eChara:
                if (m_CharaBase != null) { m_CharaBase.SetActive(true); }
                AppUtil.ChangeCharaTexture(m_CharaTex, _item.resource, ECharaTextureType.eFIconL, _item.resource_type);
                if (m_CharaStartArray != null)
                {
                    for (int i = 0; i < m_CharaStartArray.Length; i++)
                    {
                        // Example: rarity 3 with five stars turns on indices 0 to 2 and turns off
                        // 3 and 4; rarity 0 shows none.
                        m_CharaStartArray[i].SetActive(_item.rarity > i);
                    }
                }
                break;
            // The body and the three part categories share one group; the texture and rank frame
            // come from the category and rarity.
            case ItemCategory.ePanzerBody:
            case ItemCategory.ePartsWeapon:
            case ItemCategory.ePartsArmor:
            case ItemCategory.ePartsDrive:
                m_PartsBase.SetActive(true);
                AppUtil.ChangePanzerPartsTexture(m_PartsTex, m_PartsRankTex, _item.category, _item.rarity);
                break;
        }
    }
}
