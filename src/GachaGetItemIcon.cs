/*
 * Shows one gacha result as an icon: it keeps the texture's starting image from Awake, and SetData
 * resets to that image before drawing the drawn character's face icon, new badge, level and
 * rarity. The index field is set by the owning grid controller and used to sort icons into display
 * order. A tap hands the stored CharaData to the callback given in SetData.
 */
using System ;
using UnityEngine;
using DrariLia;
using LantaTec;

public class GachaGetItemIcon : CMNBehaviour
{
    [DisplayName("Tex")]
    [SerializeField] private UITexture m_TexIcon;

    /// <summary>
    /// Newアイコン
    /// </summary>
    [SerializeField]
    [DisplayName("Newアイコン")]
    private GameObject m_ObjeNewIcon;

    /// <summary>
    /// レベル
    /// </summary>
    [SerializeField]
    [DisplayName("レベル")]
    private UILabel m_LabelLevel;
    /// <summary>
    /// レアリティ
    /// </summary>
    [DisplayName("レアリティ")]
    [SerializeField]
    private CharaRarity m_CharaRariy;

    // 表示する順番
    public int index = 0;
    private CharaData m_CharaData;
    private Action<CharaData> m_ClickButtonFunction;
    /// <summary>
    /// Captured once in Awake, so it is the image assigned to the texture before any SetData ran.
    /// </summary>
    private Texture m_DefaultTexture = null;

    private void Awake()
    {
        if (m_TexIcon != null)
        {
            m_DefaultTexture = m_TexIcon.mainTexture;
        }
    }

    public void Enable()
    {
        gameObject.SafeActive(true);
    }

    public void Disable()
    {
        gameObject.SafeActive(false);
    }

    public void SetData(GachaResultData data, Action<CharaData> function)
    {
        m_ClickButtonFunction = function;
        // Resetting first means an icon reused for a result without a card does not keep the
        // previous character's texture.
        m_TexIcon.mainTexture = m_DefaultTexture;
        // Only results that carry a card update the character, badge, level and rarity; other
        // results leave those as they were.
        if (data != null && data.card != null)
        {
            m_CharaData = data.card;
            AppUtil.ChangeCharaTexture(m_TexIcon, m_CharaData , ECharaTextureType.eFIconL);
            m_ObjeNewIcon.SafeActive(m_CharaData.IsNewRegistration);
            m_LabelLevel.SafeText("Lv." + m_CharaData.level);
            if (m_CharaRariy != null)
            {
                m_CharaRariy.SetRarity(m_CharaData.rarity);
            }
        }
    }

    public void OnClickButton()
    {
        if (m_ClickButtonFunction != null)
        {
            // m_CharaData holds the card from the last SetData that had one, and stays null if
            // none did.
            m_ClickButtonFunction(m_CharaData);
        }
    }
}
