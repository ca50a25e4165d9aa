/*
 * Shows one frame shop entry: the tank image and name, its price, and which of the weapon, armor
 * and drive parts it includes. The controller supplies each row's Data with a click callback.
 * OnItemShow caches the goods and the callback, and OnClickButton hands the cached goods back
 * through it. When an entry has no frame data, OnItemShow changes no visuals.
 */
#region Header
using System;
using UnityEngine;

using LantaTec;
#endregion

/// <summary>
/// 戦車フレーム購入  リストアイテム 
/// </summary>
public class PanzerFrameBuyListItem : ListItemGeneric<PanzerFrameBuyListItem.Data>
{
    #region Structure
    public struct Data
    {
        public FrameShopGoodsData data;

        public bool isPartsWeapon;
        public bool isPartsArmor;
        public bool isPartsDrive;

        // ボタンを押した時に実行
        public Action<FrameShopGoodsData> onClickFunction;
    }
    #endregion

    #region Variable

    [DisplayName("画像")]
    [SerializeField]
    [BeginGroup("戦車")]
    private UITexture m_TexPanzer;

    [DisplayName("名前")]
    [SerializeField]
    [EndGroup]
    private UILabel m_LabelPanzerName;


    [BeginGroup("費用")]
    [SerializeField]
    [DisplayName("費用[テキスト](UILabel)")]
    private UILabel m_LabelCostText;

    [SerializeField]
    [DisplayName("費用[値](UILabel)")]
    [EndGroup]
    private UILabel m_LabelCostValue;

    [BeginGroup("必要パーツ")]
    [SerializeField]
    [DisplayName("必要パーツ(UILabel)")]
    private UILabel m_LabelNeed;

    [SerializeField]
    [DisplayName("武装パーツ(UISprite)")]
    private UISprite m_SpriteWeapon;

    [SerializeField]
    [DisplayName("装甲パーツ(UISprite)")]
    private UISprite m_SpriteArmor;

    [SerializeField]
    [DisplayName("駆動パーツ(UISprite)")]
    [EndGroup]
    private UISprite m_SpriteDrive;

    [BeginGroup("パーツ不足")]
    [SerializeField]
    [DisplayName("パーツ不足(UILabel)")]
    [EndGroup]
    private UILabel m_LabelShortage;
    /// <summary>
    /// GameObject of m_LabelShortage, cached in Awake so the shortage text can be shown or hidden
    /// as a whole.
    /// </summary>
    private GameObject m_ObjShortage;

    // 購入ボタンを押した際に実行する処理
    private Action<FrameShopGoodsData> m_ClickButtonFunction;

    // ショップデータ
    private FrameShopGoodsData m_GoodsData;

    // フレームデータ
    private PanzerFrameData m_FrameData;

    // Prefab上のデフォルトのテクスチャを保持しておく
    private Texture m_DefaultTexture;
    #endregion

    #region Accessor

    #endregion


    #region Properties

    #endregion

    #region Method
    /// <summary>
    /// 起動
    /// </summary>
    void Awake()
    {
        if (m_LabelShortage != null)
        {
            m_ObjShortage = m_LabelShortage.gameObject;
        }
        // Captured once, before any frame image is applied, so each OnItemShow can start from the
        // prefab image.
        if (m_TexPanzer != null)
        {
            // Prefab上でのデフォルトのテクスチャ
            m_DefaultTexture = m_TexPanzer.mainTexture;
        }
    }

    #region コールバック
    /// <summary>
    /// 表示
    /// </summary>
    /// <param name="index"></param>
    /// <param name="item"></param>
    protected override void OnItemShow(int index, Data item)
    {
        m_GoodsData = item.data;
        // item.data must be non-null here, since its tank_item is read directly.
        m_FrameData = item.data.tank_item; // フレーム

        // ボタンを押した際に実行する処理
        m_ClickButtonFunction = item.onClickFunction;

        // Without frame data the visuals stay as they were, though the goods and the callback are
        // still replaced.
        if (m_FrameData != null)
        {
            // Reset to the prefab texture before ChangePanzerTexture applies this frame's
            // resource, so each show starts from the same base image.
            m_TexPanzer.mainTexture = m_DefaultTexture;
            AppUtil.ChangePanzerTexture(m_TexPanzer, m_FrameData.resource, EPanzerTextureType.eFullLD);

            UILabelExtension.SafeText(m_LabelPanzerName, m_FrameData.short_name);
            // The cost labels are written only when a pay item exists; otherwise they keep their
            // earlier text.
            if (m_GoodsData.pay_item != null)
            {
                UILabelExtension.SafeText(m_LabelCostText, DrariLia.TextData.GetText("Panzer", 83001));
                UILabelExtension.SafeText(m_LabelCostValue, m_GoodsData.pay_item.num.ToString());
            }

            UILabelExtension.SafeText(m_LabelNeed, DrariLia.TextData.GetText("Panzer", 83002));

            if (m_SpriteWeapon != null)
            {
                // Each part icon uses its "_off" sprite when the entry lacks that part.
                m_SpriteWeapon.spriteName = (item.isPartsWeapon == true) ? "mrk_icon_parts_turret" : "mrk_icon_parts_turret_off";
            }
            if (m_SpriteArmor != null)
            {
                m_SpriteArmor.spriteName = (item.isPartsArmor == true) ? "mrk_icon_parts_armor" : "mrk_icon_parts_armor_off";
            }
            if (m_SpriteDrive != null)
            {
                m_SpriteDrive.spriteName = (item.isPartsDrive == true) ? "mrk_icon_parts_drive" : "mrk_icon_parts_drive_off";
            }

            // Only an entry with all three parts hides the shortage text; lacking any one part
            // shows it.
            if (item.isPartsWeapon == true && item.isPartsArmor == true && item.isPartsDrive == true)
            {
                GameObjectExtension.SafeActive(m_ObjShortage, false);
                UILabelExtension.SafeText(m_LabelShortage, string.Empty);
            }
            else
            {
                GameObjectExtension.SafeActive(m_ObjShortage, true);
                UILabelExtension.SafeText(m_LabelShortage, DrariLia.TextData.GetText("Panzer", 83003));
            }
        }
    }

    /// <summary>
    /// 非表示
    /// </summary>
    /// <param name="index"></param>
    /// <param name="item"></param>
    protected override void OnItemHide(int index, Data item) { }

    /// <summary>
    /// 解放
    /// </summary>
    /// <param name="index"></param>
    /// <param name="item"></param>
    protected override void OnItemRelease(int index, Data item) { }
    #endregion

    /// <summary>
    /// 選択ボタンを押した
    /// </summary>
    public void OnClickButton()
    {
        if (m_ClickButtonFunction != null)
        {
            // Sends the goods cached by the last OnItemShow; the controller then opens either the
            // purchase dialog or the limit error.
            m_ClickButtonFunction(m_GoodsData); // ボタンを押した際に実行する処理
        }
    }
    #endregion
}
