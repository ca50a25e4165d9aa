/*
 * Represents one aptitude icon. Its visibility follows the GameObject's own active flag. SetData
 * picks the sprite, stacks the depth by index and renames the sprite's parent object.
 */
using UnityEngine;
using DrariLia;

/// <summary>
/// 適正アイコン
/// </summary>
public class AptitudeIcon : CMNBehaviour
{
    [SerializeField, DisplayName("アイコンスプライト")]
    private UISprite m_IconSprite;

    /// <summary>
    /// 表示状態を取得・設定する
    /// </summary>
    public bool isEnable
    {
        get { return this.gameObject.activeSelf; }
        set { this.gameObject.SafeActive(value); }
    }

    /// <summary>
    /// データを設定する
    /// </summary>
    public void SetData(string _icon_resource, int _index, int _base_depth)
    {
        if (m_IconSprite != null) {
            m_IconSprite.spriteName = _icon_resource;
            // Example: a base depth of 10 and index 2 give depth 12, so each later icon draws
            // above the earlier ones.
            m_IconSprite.depth = _base_depth + _index;
            m_IconSprite.transform.parent.name = _index.ToString() + "_" + _icon_resource;
        }
    }
}
