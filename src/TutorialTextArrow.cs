/*
 * Places a text arrow at the given local x and y, keeping its z, and sets its label text.
 */
using UnityEngine;
using DrariLia;

/// <summary>
/// 説明付き矢印
/// </summary>
public class TutorialTextArrow : CMNBehaviour
{
    [SerializeField]
    [DisplayName("ラベル")]
    private UILabel m_LabelText = null;

    public void SetData(int posX,int posY, string text)
    {
        {
            var pos = transform.localPosition;
            pos.x = posX;
            pos.y = posY;
            transform.localPosition = pos;
        }

        m_LabelText.SafeText(text);
    }
}
