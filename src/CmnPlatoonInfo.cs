/*
 * Shows one platoon in a selection panel: its name, the first team's first chara, and one panzer
 * icon per slot. SetData takes all platoons plus the chosen number. A null array resets the icons,
 * while a number that matches no platoon leaves everything except the button label unchanged. With
 * PvE checks on, icons are activated by the stage check and marked when they cannot sortie. The
 * select button invokes a callback assigned from outside.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using LantaTec;

// 部隊情報
public class CmnPlatoonInfo : DrariLia.CMNBehaviour
{
    [BeginGroup("部隊情報"),SerializeField, DisplayName("部隊名ラベル")]
    private UILabel m_PlatoonName = null;
    [DisplayName("キャラのアイコン制御"), SerializeField, EndGroup]
    private CharaIcon m_CharaIcon = null;

     [DisplayName("Select Button Label"), SerializeField]
     private UILabel m_SelectButtonLabel = null;

    private Action m_OpenPlatoonSelectFunc;
    public Action OpenPlatoonSelectFunc
    {
        get { return m_OpenPlatoonSelectFunc; }
        set { m_OpenPlatoonSelectFunc = value; }
    }

    [SerializeField, DisplayName("戦車のアイコン制御")]
    private List<PanzerIcon> m_IconList = new List<PanzerIcon>();

    public void SetData( PlatoonData[] _platoon, int _select_platoon_no, bool _pveCheck = false, LantaTec.StageData _stage = null)
    {

        // 選択ボタンのラベル設定
        m_SelectButtonLabel.text = DrariLia.TextData.GetText("Zalvanor", 900014);

        // A null array resets every icon: no panzer texture, normal status and no can-not-sally
        // mark.
        if (null == _platoon)
        {
            m_CharaIcon.SetDefaultTexture();
            for (int i = 0; i < m_IconList.Count; ++i)
            {
                m_IconList[i].SetVisiblePanzerTexture(false);
                m_IconList[i].SetStatus(PanzerStatus.eNormal);
                m_IconList[i].SetVisibleCanNotSally(false);
            }
            return;
        }

        var platoon = AppUtil.SearchPlatoon(_platoon, _select_platoon_no);

        // If no platoon has the number, the method returns and the name and icons from the
        // previous call stay.
        if (null == platoon)
        {
            return;
        }

        var name = CMNUtil.StrFormat
                            (
                                DrariLia.TextData.GetText("Formation", 60100),
                                _select_platoon_no.ToString()
                            );

        // 部隊名設定
        m_PlatoonName.SafeText(name);

        // Finds the seat in the first team's panzer crew whose position_no equals the first
        // chara's seat_type. Array.Find gives null when no seat matches.
        SeatData seat = Array.Find(platoon.teamArray[0].panzer.data.crew, x => x.position_no == platoon.teamArray[0].charaArray[0].seat_type);
        m_CharaIcon.SetData(seat, platoon.teamArray[0].charaArray[0].data, null) ;

        // 戦車アイコンを設定
        var order = AppUtil.GetSortTeamArray(platoon);

        // The loop runs over the icon count and indexes order[i], so the sorted team array needs
        // at least as many entries as there are icons.
        for (int i = 0; i < m_IconList.Count; ++i)
        {
            // The visibility, status and mark are reset for each slot before the checks, so
            // nothing from the previous SetData call stays.
            bool visible = StageSelectUtil.IsTeamComplete(order[i]);

            m_IconList[i].SetVisiblePanzerTexture(visible);
            m_IconList[i].SetStatus(PanzerStatus.eNormal);
            m_IconList[i].SetVisibleCanNotSally(false);

            if (!visible)
            {
                continue;
            }

            m_IconList[i].SetData(order[i].panzer.data,EPanzerTextureType.eFullLD);

            // This stage check decides whether the panzer texture is active; it runs for PvE and
            // non-PvE calls alike.
            visible = StageSelectUtil.CheckTeam(order[i], _pveCheck, _stage);
            m_IconList[i].SetActivePanzerTexture(visible);

            if (_pveCheck)
            {
                // The mark is shown when CheckBoarding is true or when the panzer is not available
                // for the stage.
                visible =
                        StageSelectUtil.CheckBoarding(order[i], _stage) ||
                        !StageSelectUtil.CheckPanzerAvailable(order[i].panzer.data, _stage);
                m_IconList[i].SetVisibleCanNotSally(visible);
            }

            if (!_pveCheck)
            {
                m_IconList[i].SetStatus(PanzerStatus.eNormal);
            }
        }

    }

    // 部隊選択を開く
    public void OnClickButtonPlatoonSelect()
    {
        // Nothing happens if no callback has been assigned.
        if (null != m_OpenPlatoonSelectFunc)
        {
            m_OpenPlatoonSelectFunc();
        }
    }
}
