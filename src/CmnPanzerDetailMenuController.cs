/*
 * A window that shows a panzer's details in either an ally or an enemy sub-window. The battle
 * overload compares the panzer's group with the current user's group, activates just one
 * sub-window, and passes the panzer to that window's CmnPanzerDetailInfo and the panzer's data to
 * its CmnPanzerDetailCharaList. The BattlePanzerData overload always uses the ally window. A
 * missing window or component is skipped.
 */
using Battle;
using UnityEngine;

public class CmnPanzerDetailMenuController : WindowBase, IWindowController
{
    [DisplayName("味方用ウィンドウ"), SerializeField]
    private GameObject m_AllyWindow = null;
    [DisplayName("敵用ウィンドウ"), SerializeField]
    private GameObject m_EnemyWindow = null;

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public void SetData(BattlePanzer data)
    {
        // 味方or敵で表示するコンポーネントを変える
        GameObject windowObj = null;
        // Only the current user's own group counts as ally; every other group value uses the enemy
        // window.
        if (data.group == BattleData.GetGroup(LantaTec.RuntimeData.UserId))
        {
            if (null != m_AllyWindow)
            {
                m_AllyWindow.SetActive(true);
            }
            if (null != m_EnemyWindow)
            {
                m_EnemyWindow.SetActive(false);
            }
            windowObj = m_AllyWindow;
        }
        else
        {
            if (null != m_AllyWindow)
            {
                m_AllyWindow.SetActive(false);
            }
            if (null != m_EnemyWindow)
            {
                m_EnemyWindow.SetActive(true);
            }
            windowObj = m_EnemyWindow;
        }

        // The other window is hidden even when the chosen one is not assigned, so in that case
        // neither window is visible.
        if (null != windowObj)
        {
            var info = windowObj.GetComponent<CmnPanzerDetailInfo>();
            if ( null != info)
            {
                info.SetData(data);
            }
            var charaList = windowObj.GetComponent<CmnPanzerDetailCharaList>();
            if( null != charaList )
            {
                // The crew list works from the static BattlePanzerData, so it gets data.data
                // rather than the battle object.
                charaList.SetData(data.data);
            }
        }
    }

    public void SetData(BattlePanzerData _panzerData)
    {
        // 味方用ウィンドウで表示する

        GameObject windowObj = null;

        // Static data carries no group, so this overload shows it in the ally layout.
        if (null != m_AllyWindow)
        {
            m_AllyWindow.SetActive(true);
        }
        if (null != m_EnemyWindow)
        {
            m_EnemyWindow.SetActive(false);
        }
        windowObj = m_AllyWindow;

        if (null != windowObj)
        {
            var info = windowObj.GetComponent<CmnPanzerDetailInfo>();
            if (null != info)
            {
                info.SetData(_panzerData);
            }

            var charaList = windowObj.GetComponent<CmnPanzerDetailCharaList>();
            if (null != charaList)
            {
                charaList.SetData(_panzerData);
            }
        }
    }

    // CloseButtonCallback
    public void OnClickCloseButton()
    {
        Close();
    }
}
