/*
 * Shows one crew member's face texture, name, level, position name and rarity, and keeps the last
 * data so a click handler can read it. Awake stores the texture assigned in the scene as the
 * default, and SetData resets to that default before it requests the new texture. Disabling the
 * icon clears crewData, so a hidden icon reports no crew.
 */
using UnityEngine;
using LantaTec;

public class CmnPanzerDetailCharaIcon : DrariLia.CMNBehaviour
{
    [SerializeField][DisplayName("キャラテクスチャ")]
    private UITexture m_CharaTexture = null;
    [DisplayName("ポジション名ラベル"), SerializeField]
    private UILabel m_PositionNameLabel = null;
    [SerializeField][DisplayName("キャラ名ラベル")]
    private UILabel m_CharaNameLabel = null;
    [SerializeField][DisplayName("レベル数値ラベル")]
    private UILabel m_LevelLabel = null;

    [DisplayName("レアリティ")][SerializeField]
    private CharaRarity m_CharaRarity;

    public BattleCrewData crewData { get; private set; }

    private Texture m_DefaultTexture;

    private void Awake()
    {
        // This only captures the first texture, so later Awake-like calls do not overwrite the
        // default with a crew face.
        if( m_CharaTexture != null && m_DefaultTexture == null)
        {
            m_DefaultTexture = m_CharaTexture.mainTexture;
        }
    }

    private void OnDisable()
    {
        crewData = null;
    }
    public void SetData(BattleCrewData data)
    {
        // The image is reset to the default from Awake before the new face is requested, so the
        // previous crew member's face is never the starting point.
        m_CharaTexture.mainTexture = m_DefaultTexture;

        AppUtil.ChangeCharaTexture(m_CharaTexture, data.resource, LantaTec.ECharaTextureType.eFIconL, data.resource_type);
        UILabelExtension.SafeText(m_CharaNameLabel, data.short_name);
        UILabelExtension.SafeText(m_LevelLabel, data.level.ToString());
        UILabelExtension.SafeText(m_PositionNameLabel, data.position_name);

        // The rarity display is optional; without it, only the texture and labels change.
        if( m_CharaRarity != null )
        {
            m_CharaRarity.SetRarity(data.rarity);
        }
        crewData = data;
    }
}
