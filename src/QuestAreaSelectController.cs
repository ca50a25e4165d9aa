/*
 * Fills the quest area list for the current quest scene, with one list item per area from server
 * data, each item given a callback that opens stage selection for its area. SetData also decides
 * the telop for limited events, shows the empty notice, runs tutorial guides, plays the top voice
 * and finally asks for an evaluation. Init lazily caches the list adapter and the scene before
 * anything uses them.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

public class QuestAreaSelectController : AppWindowBase, IWindowController
{
    [SerializeField]
    [DisplayName("イベント非開催ラベル")]
    private UILabel m_EmptyLabel;


	QuestScene m_Quest;
    ListItemAdapter m_ListItem;
    bool m_Initialized = false;
    
    /// <summary>
    /// Looks up the child list adapter and the quest scene once; later calls keep the cached
    /// values.
    /// </summary>
    void Init()
    {
        if (!m_Initialized)
        {
            m_ListItem = this.gameObject.GetComponentInChildren<ListItemAdapter>();
			m_Quest = SceneBase.Instance as QuestScene;
        }
        
        m_Initialized = true;
    }

    /// <summary>
    /// The telop text is changed only for limited quests and before SettingMenu applies the menu
    /// setup.
    /// </summary>
    public void SetData()
    {
        QuestScene quest = SceneBase.Instance as QuestScene;
        if (quest.m_SceneParam.limited)
        {
            m_TelopData.textType = "Telop";
            m_TelopData.textID = 300032;
        }
        SettingMenu();

        Init();
        // Without a list adapter in the children nothing else runs, so there are no items,
        // tutorials, voice or evaluation prompt.
        if (m_ListItem == null)
            return;

        m_ListItem.Clear();

        // Set Area data to List Item
        AreaData[] areaArray = m_Quest.m_ServerData.mapData.areaArray;
        // A null or empty area array counts as empty; the notice shows only when the area array is
        // empty and the quest is limited.
        bool isEmpty = (areaArray == null || areaArray.Length == 0);
        if (m_EmptyLabel != null)
        {
            m_EmptyLabel.gameObject.transform.parent.gameObject.SafeActive(isEmpty && quest.m_SceneParam.limited);
            m_EmptyLabel.SafeText(TextData.GetText("Quest", 40900));
        }

        if (!isEmpty)
        {
            int areaLength = areaArray.Length;
            QuestAreaSelectItem.Data[] itemData = new QuestAreaSelectItem.Data[areaLength];
            for (int i = 0; i < areaLength; i++)
            {
                AreaData area = areaArray[i];
                itemData[i] = new QuestAreaSelectItem.Data()
                {
                    area = area,
                    limited = m_Quest.m_SceneParam.limited,
                    clickFunc = OnAreaItemSelect,
                    selected = false
                };
            }
            m_ListItem.Create(itemData);
        }

        // Tutorials run only when IsNumOrver is false. While tutorial 9999 is pending, only
        // tutorial 1070 can act and points at the first list item. Otherwise tutorial 103 plays
        // for limited quests.
        if (!quest.m_SceneParam.IsNumOrver)
        {
            // 強制チュートリアル進行中、進行待ち
            if (AppUtil.IsNeedTutorial(9999))
            {
                if (AppUtil.IsNeedTutorial(1070))
                {
                    // チュートリアル強制クエストのタップガイド
                    if (m_ListItem.ItemCount > 0)
                    {
                        PlayForcedTutorial("forced_quest_area", m_ListItem.GetObject(0).gameObject, TutorialTapArrow.EType.eLeft);
                    }
                }
            }
            else
            {
                // イベントの場合はチュートリアル表示をここで再生する。
                if (quest.m_SceneParam.limited &&
                    AppUtil.IsNeedTutorial(103))
                {
                    PlayTutorial(103, "quest_event");
                }
            }
        }

        // A limited quest plays the event area voice and other quests play the normal area voice.
        if (quest.m_SceneParam.m_PlayTopVoice
            && quest.m_SceneParam.m_TopVoice != null)
        {
            quest.m_SceneParam.m_TopVoice.voice_list.Play(quest.m_SceneParam.limited
                ? CommonCharaVoiceList.EVoiceType.EventQuestArea
                : CommonCharaVoiceList.EVoiceType.QuestArea);
        }
        CheckAskEvaluate();
    }

    /// <summary>
    /// Passes the front camera's "Panel" child to the evaluation prompt, or null when there is no
    /// camera or no such child.
    /// </summary>
    private void CheckAskEvaluate()
    {
        Camera cam = SceneBase.Instance.FrontCamera();
        Transform target = cam != null ? cam.transform.Find("Panel") : null;
        AskEvaluateManager.Instance.DoAsk(target);
    }
    
    /// <summary>
    /// Clicks during window open or close animations are ignored; otherwise the area id is stored
    /// in the scene parameters before stage selection opens.
    /// </summary>
    void OnAreaItemSelect(AreaData _area)
    {
        if (m_Closing || m_Opening)
            return;

        Init();
        if (m_Quest == null)
            return;

        m_Quest.m_SceneParam.selectAreaID = _area.area_id;

        CMNDebug.Log("stage:" + _area.area_name + " ID:" + _area.area_id);
        m_Quest.OpenMenuAnimWait((int)QuestMenuController.Menu.StageSelect, true, true);
    }

    ////////////////////////////////////////////////////////
    #region IWindowController member

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
    #endregion
}
