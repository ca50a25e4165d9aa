/*
 * Handles the box and information buttons of the my page and their badges. The owner assigns the
 * press callbacks through write-only properties, badges may be replaced once their linked prefabs
 * are created, and the box badge shows how many present box entries there are.
 */
using UnityEngine;
using System;

/// <summary>
/// マイページガジェットボタン処理クラス.
/// </summary>
public class MypageGadget : DrariLia.CMNBehaviour
{
    [DisplayName("Infoボタンバッジ")]
    [SerializeField]
    private Badge m_InfoBadge;

    [DisplayName("Boxボタンバッジ")]
    [SerializeField]
    private Badge m_BoxBadge;

    /// <summary>
    /// Mail押下時の処理.
    /// </summary>
    private Action m_MailFunc;
    public Action MailFunc
    {
        set
        {
            m_MailFunc = value;
        }
    }

    /// <summary>
    /// Information押下時の処理.
    /// </summary>
    private Action m_InfoFunc;
    public Action InfoFunc
    {
        set
        {
            m_InfoFunc = value;
        }
    }

    /// <summary>
    /// Mailボタン押下.
    /// </summary>
    public void OnPressBox()
    {
        // The box button runs the callback assigned through MailFunc; with none assigned the press
        // does nothing.
        if( m_MailFunc != null )
        {
            m_MailFunc();
        }
    }

    /// <summary>
    /// Informationボタン押下.
    /// </summary>
    public void OnPressInfo()
    {
        if( m_InfoFunc != null )
        {
            m_InfoFunc();
        }
    }

    /// <summary>
    /// インフォメーションボタンバッジ生成完了時.
    /// </summary>
    public void OnCreateInfoBadge( LinkPrefab.SendParam _param )
    {
        // Replaces the inspector reference with the Badge on the newly created object.
        m_InfoBadge = _param.gmo.GetComponent<Badge>();
    }

    /// <summary>
    /// ボックスボタンバッジ生成完了時.
    /// </summary>
    public void OnCreateBoxBadge( LinkPrefab.SendParam _param )
    {
        m_BoxBadge = _param.gmo.GetComponent<Badge>();
    }

    /// <summary>
    /// ボックスバッジ設定.
    /// </summary>
    /// <param name="_datas">プレゼントボックスのデータ.</param>
    public void SetBoxBadge( LantaTec.PresentBoxData[] _datas )
    {
        if( m_BoxBadge != null )
        {
            // Example: three entries enable the badge and pass 99 together with the count 3, while
            // null or empty data hides it. Without a badge nothing changes.
            if( _datas != null && _datas.Length > 0 )
            {
                m_BoxBadge.Enable();
                m_BoxBadge.SetData( 99, _datas.Length );
            }
            else
            {
                m_BoxBadge.Disable();
            }
        }
    }

    /// <summary>
    /// インフォバッジを非表示にする.
    /// </summary>
    public void SetInfoBadge()
    {
        if( m_InfoBadge != null )
        {
            // This only hides the badge; nothing here shows it again.
            m_InfoBadge.Disable();
        }
    }
}
