/*
 * Mirrors a tutorial arrow left or right by setting the sign of its sprite's x scale and of its
 * label's x position, and fills the label text once in Awake.
 */
using UnityEngine;
using DrariLia;

/// <summary>
/// 説明付き矢印
/// </summary>
public class TutorialTapArrow : CMNBehaviour
{
    [SerializeField]
    [DisplayName("スプライト")]
    private UISprite m_Sprite;

    [DisplayName("ラベル")]
    [SerializeField]
    private UILabel m_Label;

    public enum EType
    {
        eLeft,
        eRight,
    }

    private void Awake()
    {
        m_Label.text = TextData.GetText("Zalvanor", 900078);
    }

    public void SetType(EType _type)
    {
        switch(_type)
        {
            // eLeft forces both x values positive and eRight forces them negative, so repeated
            // calls give the same result; e.g. a label at x = -40 moves to 40 for eLeft and stays
            // at -40 for eRight.
            case EType.eLeft:
                {
                    {
                        var val = m_Sprite.gameObject.transform.localScale;
                        val.x = Mathf.Abs(val.x);
                        m_Sprite.gameObject.transform.localScale = val;
                    }

                    {
                        var val = m_Label.transform.localPosition;
                        val.x = Mathf.Abs(val.x);
                        m_Label.gameObject.transform.localPosition = val;
                    }
                }
                break;
            case EType.eRight:
                {
                    {
                        var val = m_Sprite.gameObject.transform.localScale;
                        val.x = -Mathf.Abs(val.x);
                        m_Sprite.gameObject.transform.localScale = val;
                    }

                    {
                        var val = m_Label.transform.localPosition;
                        val.x = -Mathf.Abs(val.x);
                        m_Label.gameObject.transform.localPosition = val;
                    }
                }
                break;
        }
    }
}
