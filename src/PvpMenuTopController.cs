/*
 * Drives the top screen of the PvP menu, filling its icons and labels from the scene's server data
 * and sending button presses on to the practice and tournament modes. SetData reads
 * PvpMenuScene.Instance's m_ServerData to set the practice stage icon. It shows either the
 * tournament-held or not-held objects, and reveals the rule and stage widgets only when the event
 * is in its open schedule. The platoon info panel is handed over through CreateCmnPlatoonInfo and
 * refreshed by SetData and by OnSelectPlatoon, which the platoon-select dialog calls after a
 * choice. The tournament button asks the server for event data and changes display mode only once
 * user data has arrived.
 */
using DrariLia;
using System.Collections;
using UnityEngine;
using LantaTec;

public class PvpMenuTopController : AppWindowBase, IWindowController
{
    // 練習試合部分
    [DisplayName("ステージ種類アイコン")]
    [SerializeField, EndGroup, BeginGroup("練習試合")] UISprite m_uiStageType;

    // 公式戦部分
    [DisplayName("開催時オブジェ")]
    [SerializeField, BeginGroup("公式戦")] GameObject m_EventEnableObj;
    [DisplayName("非開催時オブジェクト")]
    [SerializeField]                       GameObject m_EventDisableObj;
    [DisplayName("ステージ種類アイコン")]
    [SerializeField]                       UISprite m_uiEventStageType;
    [DisplayName("試合ルール:テキスト")]
    [SerializeField]                       UILabel m_uiEventRuleTextLabel;
    [DisplayName("試合ルール:値")]
    [SerializeField]                       UILabel m_uiEventRuleValueLabel;
    [DisplayName("期間")]
    [SerializeField]  [EndGroup]           UILabel m_uiEventLimitLabel;


    /// <summary>
    /// Set only by CreateCmnPlatoonInfo; SetData and OnSelectPlatoon skip the platoon refresh while
    /// it is still null.
    /// </summary>
    CmnPlatoonInfo m_PlatoonInfo;
    /// <summary>
    /// Created on the first OpenPlatoonSelectDialog call and reused for every later opening.
    /// </summary>
    CmnPlatoonSelectController m_CtrlPlatoon;

    #region IWindowController
    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
    #endregion

    public void SetData()
    {
        // タイトル設定
        m_MenuData.text = DrariLia.TextData.GetText("PvpMenu", 180220);

        SettingMenu();

        var scene = PvpMenuScene.Instance as PvpMenuScene;

        if( m_PlatoonInfo != null )
        {
            m_PlatoonInfo.SetData(scene.m_ServerData.m_PlatoonList, scene.m_ServerData.m_FormationSetting.select_platoon_no);
        }

        m_uiStageType.spriteName = scene.m_ServerData.m_StageIcon;

        //（公式戦）開催状況のセット
        bool isEvent = scene.m_ServerData.m_PvSEventData != null;
        m_EventEnableObj.SafeActive(isEvent);
        m_EventDisableObj.SafeActive(!isEvent);

        // isEventSchedule is true only when event data exists, the current schedule type is eOpen,
        // and that schedule's Limit is above zero. A Limit of 0, for example, keeps the rule and
        // stage widgets hidden and puts the fallback text in the period label.
        bool isEventSchedule = false;
        if( isEvent )
        {
            if( scene.m_ServerData.m_PvSEventData != null
                && scene.m_ServerData.m_PvSEventData.current_schedule_type == (int)EPvSScheduleType.eOpen
                && scene.m_ServerData.m_PvSEventData.CurrentSchedule != null
                && 0 < scene.m_ServerData.m_PvSEventData.CurrentSchedule.Limit )
            {
                isEventSchedule = true;
            }
        }

        if( m_uiEventRuleTextLabel != null )
        {
            m_uiEventRuleTextLabel.gameObject.SafeActive(isEventSchedule);
        }

        if( m_uiEventRuleValueLabel != null )
        {
            m_uiEventRuleValueLabel.gameObject.SafeActive(isEventSchedule);
        }

        if( m_uiEventStageType != null )
        {
            m_uiEventStageType.gameObject.SafeActive(isEventSchedule);
        }

        string strRemain = string.Empty;
        if( isEventSchedule )
        {
            // The period comes from the eOpen schedule fetched through GetSchedule rather than
            // from CurrentSchedule, shown as its StartDay and EndDay joined by a wave dash.
            var schedule = scene.m_ServerData.m_PvSEventData.GetSchedule(EPvSScheduleType.eOpen);
            strRemain = schedule.StartDay + "～" + schedule.EndDay;

            if( m_uiEventStageType != null )
            {
                m_uiEventStageType.spriteName = scene.m_ServerData.m_PvSEventData.topographical_icon;
            }

            if( m_uiEventRuleTextLabel != null )
            {
                m_uiEventRuleTextLabel.SafeText(DrariLia.TextData.GetText("PvpMenu", 181111));
            }

            if( m_uiEventRuleValueLabel != null )
            {
                m_uiEventRuleValueLabel.SafeText(AppUtil.GetGameTypeName(scene.m_ServerData.m_PvSEventData.rule_type));
            }
        }
        else
        {
            strRemain = DrariLia.TextData.GetText("PvpMenu", 181101);
        }

        if( m_uiEventLimitLabel != null )
        {
            m_uiEventLimitLabel.SafeText(strRemain);
        }

        // The tutorial plays only while AppUtil reports that tutorial 60 is still needed.
        if( AppUtil.IsNeedTutorial(60) )
        {
            PlayTutorial(60, "pvp_top");
        }

        // 音声再生
        if( scene.m_SceneParam.m_PlayTopVoice && scene.m_SceneParam.m_TopVoice != null )
        {
            // The top voice plays only when the scene parameters ask for it and a voice holder is
            // set.
            scene.m_SceneParam.m_TopVoice.voice_list.Play(CommonCharaVoiceList.EVoiceType.ePvPTop);
        }
    }

    #region 練習試合
    public void OpenPlatoonSelectDialog()
    {
        var scene = PvpMenuScene.Instance as PvpMenuScene;

        if( m_CtrlPlatoon == null )
        {
            // The dialog prefab is created through the scene once; its UpdateFunc points back at
            // OnSelectPlatoon so the info panel follows the dialog's selection.
            var gmo = scene.CreateLinkPrefab("CmnWinPlatoonSelect");
            m_CtrlPlatoon = gmo.GetComponent<CmnPlatoonSelectController>();
            m_CtrlPlatoon.UpdateFunc = OnSelectPlatoon;
        }

        m_CtrlPlatoon.SetData(this.gameObject, scene.m_ServerData.m_PlatoonList, scene.m_ServerData.m_FormationSetting, CmnPlatoonSelectController.EType.ePvP);

        // A new half-transparent black background is created on every opening and handed to the
        // dialog.
        m_CtrlPlatoon.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));

        m_CtrlPlatoon.Open();
    }

    public void OnClickButton_Practice()
    {
        var scene = PvpMenuScene.Instance as AppScene;
        scene.OpenMenuAnimWait((int)PvpMenuScene.DisplayMode.ePractice, true, true);
    }
    #endregion

    #region 公式戦
    public void OnClickButton_Tournament()
    {
        StartCoroutine(yieldRequestEventInit());
    }

    /// <summary>
    /// Input stays locked from the event-init request until the scene's RequestWait coroutine
    /// finishes. If the response left m_PvSUserData null, input is unlocked but the screen stays on
    /// the top menu.
    /// </summary>
    public IEnumerator yieldRequestEventInit()
    {
        var scene = PvpMenuScene.Instance as PvpMenuScene;

        scene.LockInput();
        scene.RequestEventInit();
        yield return StartCoroutine(scene.RequestWait());
        scene.UnLockInput();
        if( scene.m_ServerData.m_PvSUserData != null )
        {
            scene.OpenMenuAnimWait((int)PvpMenuScene.DisplayMode.eEvent, true, true);
        }
    }
    #endregion

    /// <summary>
    /// Runs when the linked platoon info prefab has been created; it keeps the component and wires
    /// the panel's select action to OpenPlatoonSelectDialog.
    /// </summary>
    public void CreateCmnPlatoonInfo(LinkPrefab.SendParam _param)
    {
        m_PlatoonInfo = _param.gmo.GetComponent<CmnPlatoonInfo>();
        m_PlatoonInfo.OpenPlatoonSelectFunc = OpenPlatoonSelectDialog;
    }

    /// <summary>
    /// Re-reads the platoon list and selected platoon number from the scene so the panel matches
    /// the selection just made in the dialog.
    /// </summary>
    public void OnSelectPlatoon()
    {
        if( m_PlatoonInfo != null )
        {
            var scene = PvpMenuScene.Instance as PvpMenuScene;
            m_PlatoonInfo.SetData(scene.m_ServerData.m_PlatoonList, scene.m_ServerData.m_FormationSetting.select_platoon_no);
        }
    }
}
