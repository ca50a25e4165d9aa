/*
 * Drives one platoon tab button. SetData stores the platoon number and the press callback and
 * writes the formatted name into a child label. SetStatus switches between the active and passive
 * objects, SetCondition shows a marker when the platoon cannot sortie, and OnPressPassiiveTab
 * sends the stored number back through the callback.
 */
using UnityEngine;
using DrariLia;

public class CmnPlatoonSelectTab : CMNBehaviour
{
    [BeginGroup("切り替えるオブジェクト")]
    [DisplayName("Active")]
    [SerializeField]
    public GameObject m_ActiveObj = null;
    [DisplayName("Passive")]
    [SerializeField]
    public GameObject m_PassiveObj = null;

    [DisplayName("部隊名")]
    [SerializeField]
    public GameObject m_platoonName = null;

    [EndGroup]
    [DisplayName("出撃不可")]
    [SerializeField]
    public GameObject m_badCondition = null;

    /// <summary>
    /// ボタンステータス
    /// </summary>
    public enum Status
    {
        ACTIVE,
        PASSIVE,
        NUM,
    }

    /// <summary>
    /// Defaults to 1 until SetData runs; this is the number passed to the callback.
    /// </summary>
    public int m_platoonNum = 1;

    private UILabel m_NameLabel = null;

    Status m_Status = Status.PASSIVE;
    public Status NowStatus
    {
        get { return m_Status; }
    }

    System.Action<int> m_OnClickFunc = null;
    public System.Action<int> OnClickFunc
    {
        get { return m_OnClickFunc; }
        set { m_OnClickFunc = value; }
    }

    /// <summary>
    /// データ設定
    /// </summary>
    public void SetData(int _platoon_no, System.Action<int> _func)
    {
        m_platoonNum = _platoon_no;
        m_OnClickFunc = _func;

        string platoonName = DrariLia.TextData.GetText(LantaTec.ETextSheetID.FORMATION, 60100);
        string str = CMNUtil.StrFormat(platoonName, m_platoonNum.ToString());

        // The child label is found once and cached for later SetData calls.
        if (m_NameLabel == null)
        {
            m_NameLabel = m_platoonName.GetComponentInChildren<UILabel>();
        }

        if (m_NameLabel != null)
        {
            m_NameLabel.SafeText(str);
        }
    }

    /// <summary>
    /// Active.Passive切り替え
    /// </summary>
    public void SetStatus(Status _status)
    {
        m_Status = _status;

        // Status.NUM matches neither case and leaves both objects as they were.
        switch (m_Status)
        {
        case Status.ACTIVE:
            m_ActiveObj.SetActive(true);
            m_PassiveObj.SetActive(false);
            break;
        case Status.PASSIVE:
            m_PassiveObj.SetActive(true);
            m_ActiveObj.SetActive(false);
            break;
        }
    }

    /// <summary>
    /// 出撃可能or不可能の表示切り替え
    /// </summary>
    public void SetCondition(bool _enable)
    {
        //切り替え
        m_badCondition.SetActive(_enable == false);
    }

    /// <summary>
    /// パッシブタブを押した
    /// </summary>
    public void OnPressPassiiveTab()
    {
        // Nothing happens on a press until SetData has given the tab a callback.
        if (m_OnClickFunc != null)
        {
            m_OnClickFunc(m_platoonNum);
        }
    }
}
