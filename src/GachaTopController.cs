/*
 * Builds the gacha top window from the scene's server data. SetData gives each gacha group a
 * category from its first gacha and picks the starting category from the lowest order_no unless
 * the control parameter overrides it. It then sets the toggles, builds the list and may start a
 * forced tutorial or the top voice. CreateList shows only the selected category and drops groups
 * shadowed by another group, and the category buttons rebuild it. A list button shows the
 * number-over check when the inventory is full, or otherwise opens the accept window, which is
 * created on first use.
 */
using System;
using System.Collections.Generic;
using DrariLia;
using UnityEngine;
using LantaTec;

public class GachaTopController : AppWindowBase, IWindowController
{
    /// <summary>
    /// ウィジェットデータ
    /// </summary>
    [Serializable]
    public struct LabelData
    {
        [DisplayName("CharaAtc")]
        public UILabel CharaAtc;
        [DisplayName("CharaDis")]
        public UILabel CharaDis;
        [DisplayName("PanzerAtc")]
        public UILabel PanzerAtc;
        [DisplayName("PanzerDis")]
        public UILabel PanzerDis;
        [DisplayName("FriendAtc")]
        public UILabel FriendAtc;
        [DisplayName("FriendDis")]
        public UILabel FriendDis;
    }

    // アダプター
    [SerializeField]
    [DisplayName("ListItemAdapter")]
    ListItemAdapter m_Adapter;
    /// <summary>
    /// Toggle i stands for the category whose value is i + 1; SetData turns on only the one
    /// matching the selection.
    /// </summary>
    [SerializeField]
    UIToggle[] m_ToggleArray;

    // ラベル用タグ
    [SerializeField]
    [DisplayName("Labels")]
    LabelData m_Labels;

    // サーバーデータ
    GachaScene.GachaServerData m_ServerData;

    // 同意ウィンドウ
    GachaAcceptController m_CtrlAccept;

    // ナンバーオーバーダイアログ
    AppDialog m_NumOverDialog;

    // ガチャ群
    GachaData[] m_GachaArray;

    // 選択ガチャ
    EGachaCategory m_InitGachaCategory;
    /// <summary>
    /// m_InitGachaCategory stays eNone only when no gacha set it and no override came in, and then
    /// the category buttons do nothing.
    /// </summary>
    EGachaCategory m_SelectGachaCategory;

    void InitLabel()
    {
        // Each category has an active and an inactive label, and both get the same text.
        m_Labels.CharaAtc.text = TextData.GetText("Zalvanor", 900030);
        m_Labels.CharaDis.text = TextData.GetText("Zalvanor", 900030);
        m_Labels.PanzerAtc.text = TextData.GetText("Zalvanor", 900031);
        m_Labels.PanzerDis.text = TextData.GetText("Zalvanor", 900031);
        m_Labels.FriendAtc.text = TextData.GetText("Zalvanor", 900032);
        m_Labels.FriendDis.text = TextData.GetText("Zalvanor", 900032);
    }

    /// <summary>
    /// 表示を有効にするよ
    /// </summary>
    public void Enable()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 表示を無効にするよ
    /// </summary>
    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public void SetData(GachaScene.GachaServerData serverData, GachaScene.GachaCtrlParam ctrlParam)
    {
        InitLabel();

        // タイトル演出
        m_MenuData.SetTitle("Gacha", 170000);

        // メニュー設定
        SettingMenu();

        m_ServerData = serverData;
        // The array is shared with the scene's server data, so the categories assigned below are
        // written into it.
        m_GachaArray = m_ServerData.gachaArray;

        int num = int.MaxValue;
        m_InitGachaCategory = EGachaCategory.eNone;
        if (m_GachaArray != null)
        {
            int length = m_GachaArray.Length;
            for (int i = 0; i < length; ++i)
            {
                if (m_GachaArray[i] != null)
                {
                    // Each group needs at least one gacha, and the first decides the category. A
                    // piece-priced button makes it a friend gacha before the type is checked;
                    // groups matching no rule keep their existing category.
                    GachaData.Gacha gacha = m_GachaArray[i].gacha[0];
                    if((ItemCategory)gacha.available_button.item.category == ItemCategory.ePiece )
                    {
                        m_GachaArray[i].category = EGachaCategory.eFriend;
                    }
                    else if (m_GachaArray[i].gacha[0].gacha_type == (int)EGachaType.eChara)
                    {
                        m_GachaArray[i].category = EGachaCategory.eChara;
                    }
                    else if (m_GachaArray[i].gacha[0].gacha_type == (int)EGachaType.ePanzer)
                    {
                        m_GachaArray[i].category = EGachaCategory.ePanzer;
                    }

                    // The strict comparison keeps the first of equal order numbers; for order_no
                    // 3, 1, 1 the second group's category is chosen.
                    if (num > m_GachaArray[i].order_no)
                    {
                        num = m_GachaArray[i].order_no;
                        m_InitGachaCategory = m_GachaArray[i].category;
                    }
                }
            }
        }

        // An override from the control parameter wins and is then reset to eNone so it applies
        // only once; the play category is cleared too.
        if (ctrlParam.m_InitCategory != EGachaCategory.eNone)
        {
            m_InitGachaCategory = ctrlParam.m_InitCategory;
        }
        ctrlParam.m_InitCategory = EGachaCategory.eNone;
        ctrlParam.m_PlayCategory = EGachaCategory.eNone;

        m_SelectGachaCategory = m_InitGachaCategory;
        {
            int length = m_ToggleArray.Length;
            for (int i = 0; i < length; ++i)
            {
                if (m_ToggleArray[i] != null)
                {
                    // optionCanBeNone is allowed while values are assigned, so each toggle,
                    // including ones being switched off, takes the assigned value; it is
                    // disallowed again afterwards.
                    m_ToggleArray[i].optionCanBeNone = true;
                    // For example, with a selected category value of 2 only toggle 1 is on.
                    if (i + 1 == (int)m_SelectGachaCategory)
                    {
                        m_ToggleArray[i].value = true;
                    }
                    else
                    {
                        m_ToggleArray[i].value = false;
                    }
                    m_ToggleArray[i].optionCanBeNone = false;
                }
            }
        }

        // リスト生成
        CreateList();

        // 追撃チュートリアル中
        if (AppUtil.IsNeedTutorial(9999))
        {
            // Inside tutorial 9999, 1040 is finished at once and 1050 is shown before 1100. The
            // arrow points at the first list item, or at nothing when the list is empty.
            if (AppUtil.IsNeedTutorial(1040))
            {
                AppUtil.TutorialFinish(1040, true);
            }

            if (AppUtil.IsNeedTutorial(1050))
            {
                GameObject obj = null;
                if (m_Adapter.ItemCount > 0)
                {
                    obj = m_Adapter.GetObject(0).gameObject;
                }
                PlayForcedTutorial("forced_chara_gacha", obj, TutorialTapArrow.EType.eLeft);
            }
            else if (AppUtil.IsNeedTutorial(1100))
            {
                GameObject obj = null;
                if (m_Adapter.ItemCount > 0)
                {
                    obj = m_Adapter.GetObject(0).gameObject;
                }
                PlayForcedTutorial("forced_panzer_gacha", obj, TutorialTapArrow.EType.eLeft);
            }
        }

        GachaScene scene = (SceneBase.Instance as GachaScene);
        // The top voice plays only when the scene flagged it; GachaScene.OpenMenu clears the flag
        // after this call returns.
        if(scene.m_CtrlParam.m_PlayTopVoice && scene.m_CtrlParam.m_TopVoice != null)
        {
            scene.m_CtrlParam.m_TopVoice.voice_list.Play(CommonCharaVoiceList.EVoiceType.eGachaTop,-1,true);
        }
    }

    void CreateList()
    {
        if (m_Adapter != null)
        {
            // リスト初期化
            m_Adapter.Clear();
            // Clearing first means a null array leaves an empty list.
            if (m_GachaArray == null)
            {
                return;
            }

            List<int> group_list = new List<int>();
            foreach (GachaData gachas in m_GachaArray)
            {
                if (gachas == null)
                {
                    continue;
                }

                group_list.Add(gachas.gacha_group_id);
            }

            // A group is hidden when another group has its id plus 1000000000; for ids 5 and
            // 1000000005, group 5 is dropped and 1000000005 stays.
            List<int> upper_list = new List<int>();
            foreach (int id in group_list)
            {
                int uid = id - 1000000000;
                if (uid <= 0)
                {
                    continue;
                }

                if (group_list.Contains(uid))
                {
                    upper_list.Add(uid);
                }
            }

            // Only groups of the selected category are listed, in array order.
            List<GachaData> array = new List<GachaData>();
            foreach (GachaData gachas in m_GachaArray)
            {
                if (gachas != null && gachas.category == m_SelectGachaCategory)
                {
                    if (upper_list.Contains(gachas.gacha_group_id))
                    {
                        continue;
                    }
                    array.Add(gachas);
                }
            }
            
            int length = array.Count;
            // With no matching groups the adapter is left cleared and nothing is created.
            if (length > 0)
            {
                GachaPageListItem.Data[] dataArray = new GachaPageListItem.Data[length];
                for (int i = 0; i < length; ++i)
                {
                    dataArray[i].data1 = array[i];
                    dataArray[i].selected = false;
                    dataArray[i].onClickButton = OnClickButton;
                }

                m_Adapter.Create(dataArray);
            }
        }
    }

    void OnClickButton(int gacha_group_id, GachaData.Gacha gacha, EGachaCategory category)
    {
        GachaScene scene = (SceneBase.Instance as GachaScene);
        // CheckInventory returns true for a full inventory and for any gacha type it does not
        // handle, so those go to the number-over check instead of the accept window.
        if (scene.CheckInventory(gacha.gacha_type))
        {
            // ナンバーオーバー
            NumMax fake = new NumMax(0, 1);
            NumMax card = new NumMax(0, 1);
            NumMax parts = new NumMax(0, 1);

            switch ((EGachaType)gacha.gacha_type)
            {
                case EGachaType.eChara:
                    card.num = m_ServerData.cardManageData.card_num;
                    card.max = m_ServerData.cardManageData.card_num_max;
                    break;
                case EGachaType.ePanzer:
                    fake.num = m_ServerData.tankManageData.tank_num;
                    fake.max = m_ServerData.tankManageData.tank_num_max;
                    parts.num = m_ServerData.tankManageData.parts_num;
                    parts.max = m_ServerData.tankManageData.parts_num_max;
                    break;
            }

            AppUtil.CheckNumOver(m_NumOverDialog, card, fake, parts, true);
        }
        else
        {
            GameObject obj = null;
            // The accept window is created once from its prefab and reused; its data, background
            // and tutorial state are set again on every click.
            if (m_CtrlAccept == null)
            {
                // 生成
                obj = scene.CreateLinkPrefab("GachaWindowAccept");
                m_CtrlAccept = obj.GetComponent<GachaAcceptController>();
            }
            else
            {
                obj = m_CtrlAccept.gameObject;
            }

            m_CtrlAccept.SetData(gacha_group_id, gacha, category, Enable);
            // The dim background is placed under the accept window's parent.
            m_CtrlAccept.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f), obj.transform.parent.gameObject);
            m_CtrlAccept.Open();

            // During tutorial 9999 the accept window gets the tutorial type, 1050 taking priority
            // over 1100, and the arrow points at its decide button.
            if (AppUtil.IsNeedTutorial(9999))
            {
                if (AppUtil.IsNeedTutorial(1050))
                {
                    m_CtrlAccept.TutorialType = 1050;
                    PlayForcedTutorial("forced_chara_gacha_draw", m_CtrlAccept.ObjButtonDecide, TutorialTapArrow.EType.eLeft);
                }
                else if (AppUtil.IsNeedTutorial(1100))
                {
                    m_CtrlAccept.TutorialType = 1100;
                    PlayForcedTutorial("forced_panzer_gacha_draw", m_CtrlAccept.ObjButtonDecide, TutorialTapArrow.EType.eLeft);
                }
            }
        }
    }

    public void OnButtonChara()
    {
        // Each category button switches the selection and rebuilds the list; the toggles are not
        // changed here.
        if (m_InitGachaCategory != EGachaCategory.eNone)
        {
            m_SelectGachaCategory = EGachaCategory.eChara;
            CreateList();
        }
    }

    public void OnButtonPanzer()
    {
        if (m_InitGachaCategory != EGachaCategory.eNone)
        {
            m_SelectGachaCategory = EGachaCategory.ePanzer;
            CreateList();
        }
    }

    public void OnButtonFriend()
    {
        if (m_InitGachaCategory != EGachaCategory.eNone)
        {
            m_SelectGachaCategory = EGachaCategory.eFriend;
            CreateList();
        }
    }
}
