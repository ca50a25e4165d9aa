/*
 * Shows a rarity as a row of child sprites: SetRarity turns on the first rarity sprites, in
 * hierarchy order, and turns off the rest, so rarity 2 of 5 leaves sprites 0 and 1 on.
 */
using UnityEngine;

public class CharaRarity : DrariLia.CMNBehaviour
{
    UISprite[] m_SpriteArray = null;

    void Awake()
    {
        m_SpriteArray = this.gameObject.GetComponentsInChildren<UISprite>();
    }

    public void SetRarity(int rarity)
    {
        int index = 0;
        int count = m_SpriteArray.Length;

        for (; index < rarity && index < count; index++)
        {
            m_SpriteArray[index].gameObject.SetActive(true);
        }
        for (; index < count; index++)
        {
            m_SpriteArray[index].gameObject.SetActive(false);
        }
    }
}
