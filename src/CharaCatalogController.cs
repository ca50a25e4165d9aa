/*
 * Runs a character list screen in four modes (catalog, sell, skill-up and awake), all fed from the
 * formation scene's server data. SetData is the entry point. It records the mode and data, flags
 * characters that sit in a platoon, sets up the footer and sell button, and builds the list
 * through CreateList, which filters by the mode's refine setting and fills the adapter. Item
 * clicks either open another scene menu or, in sell mode, add to or remove from m_ListSelect,
 * which then feeds the confirmation dialog, the sell request and its response. Refine and sort
 * choices live in static runtime data: one pair for skill-up, one for awake, and one shared by
 * catalog and sell.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * @class   CharaCatalogController
 * @brief   キャラクター図鑑画面処理
 */
public class CharaCatalogController : AppWindowBase, IWindowController
{
    /// <summary>
    /// Holds the list items. CreateList fills it, and the click, info and mode handlers read and
    /// rewrite its entries by index.
    /// </summary>
    [SerializeField]
    [DisplayName("ListItemAdapter")]
    private ListItemAdapter m_Adapter = null;

    /// <summary>
    /// Shows how many characters pass the filter, set against the server's character limit.
    /// </summary>
    [SerializeField]
    [DisplayName("リストアイテム数")]
    private UILabel m_LabelListItemCount = null;

    /// <summary>
    /// Root of the sell button. Awake copies the first UIButton and UILabel found under it into the
    /// two fields below, so both stay null when this reference is unset.
    /// </summary>
    [SerializeField]
    [DisplayName("売却ボタン[GameObject]")]
    private GameObject m_ObjSell = null;
    private UIButton m_ButtonSell = null;
    private UILabel m_LabelSell = null;

    /// <summary>
    /// Two-entry cycle button whose current entry type becomes m_DispInfo. Awake fills its entries.
    /// </summary>
    [SerializeField]
    [DisplayName("表示情報切り替えボタン")]
    private CycleButton m_ButtonDispInfo = null;

    [SerializeField]
    [DisplayName("ソートボタンラベル")]
    private UILabel m_LabelSortButton = null;

    /// <summary>
    /// Shown in place of the list when no character passes the filter. Awake caches its child label
    /// for the message.
    /// </summary>
    [SerializeField]
    [DisplayName("Nothing(GameObject)")]
    private GameObject m_ObjNothing = null;
    private UILabel  m_LabelNothing = null;

    /// <summary>
    /// Cap on m_ListSelect in sell mode. The same value is passed to the footer's select menu.
    /// </summary>
    [SerializeField]
    [DisplayName("売却時に選択可能な最大数")]
    private int m_MaxSelectNum = 10;

    /// <summary>
    /// The mode picks the title, telop, filter options, sort storage slot and click behaviour. The
    /// info value is the cycle button's current entry type and is copied into every list item.
    /// </summary>
    private CharaCatalogListItem.EDispMode  m_DispMode;
    private CharaCatalogListItem.EDispInfo  m_DispInfo;

    /// <summary>
    /// Assigned in SetData. Its character dictionary is written by SetAffiliationPlatoon and by the
    /// sell response.
    /// </summary>
    private FormationScene.FormationServerData  m_ServerData    = null;
    private FormationScene.FormationCtrlParam   m_CtrlParam     = null;

    private FooterController    m_Footer        = null;
    private CmnSortController   m_CtrlSort      = null;
    private AppDialog m_DialogConfirmation  = null;
    private AppDialog m_DialogResult        = null;

    private LantaTec.CharaData    m_CharaData     = null;

    /// <summary>
    /// Card ids picked in sell mode, in click order. An id's index plus one is the number shown on
    /// its list item.
    /// </summary>
    private List<int>   m_ListSelect    = new List<int>();

    /**
     * @brief     Awake()
     */
    public override void Awake()
    {
        // The base setup runs before this class's own wiring.
        base.Awake();

        if (m_ButtonDispInfo != null) {
            // Builds two entries with types 0 and 1. Their labels come from one text template
            // formatted with 1 and 2, and the type is later cast to EDispInfo.
            int num = 2;
            CycleButton.CycleData[] data = new CycleButton.CycleData[num];
            for (int i=0; i<num; ++i) {
                int count = i+1;
                data[i].type = i;
                data[i].name = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 20001), new string[]{count.ToString()});
            }
            m_ButtonDispInfo.SetData(data);
            // The handler is subscribed only here. Unity calls Awake once per instance, so it is
            // added once.
            m_ButtonDispInfo.OnChanged += OnClickButtonChangeInfo;
        }

        if (m_ObjSell != null) {
            // GetComponentInChildren also searches the root object itself and returns null when
            // nothing is found.
            m_ButtonSell = m_ObjSell.GetComponentInChildren<UIButton>();
            m_LabelSell = m_ObjSell.GetComponentInChildren<UILabel>();
        }

        if (m_ObjNothing != null) {
            m_LabelNothing = m_ObjNothing.GetComponentInChildren<UILabel>();
        }
    }

    /**
     * @brief   Enable操作
     */
    public void Enable()
    {
        gameObject.SetActive( true );
    }

    /**
     * @brief   Disable操作
     */
    public void Disable()
    {
        gameObject.SetActive( false );
    }

    /**
     * @brief   隊編成に加入状態格納
     */
    private void SetAffiliationPlatoon()
    {
        // Every flag is reset first, so a character taken out of all platoons since the last call
        // loses its mark.
        foreach (KeyValuePair<int, LantaTec.CharaData> item in m_ServerData.m_DictChara) {
            item.Value.IsAffiliationPlatoon = false;
        }

        foreach (KeyValuePair<int, LantaTec.PlatoonData> item in m_ServerData.m_DictPlatoon) {
            LantaTec.PlatoonData platoon = item.Value;

            foreach (LantaTec.TeamData team in platoon.teamArray) {
                foreach (LantaTec.TeamCharaData t_chara in team.charaArray) {
                    // Empty slots are skipped. A slot whose card id is missing from the dictionary
                    // is ignored rather than looked up.
                    if (t_chara.IsEmpty == false) {
                        int card_id = t_chara.data.card_id;
                        if (m_ServerData.m_DictChara.ContainsKey(card_id)) {
                            m_ServerData.m_DictChara[card_id].IsAffiliationPlatoon = true;
                        }
                    }
                }
            }
        }
    }

    /**
     * @brief   Dataセット
     */
    public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam, CharaCatalogListItem.EDispMode mode)
    {
        // The list is cleared only when the mode differs from the last call or when the control
        // parameter requests it. For example, opening the skill-up mode after the catalog mode
        // clears the list. Reopening the same mode keeps the adapter contents and scroll position.
        bool clear  = (m_DispMode != mode);

        // The flag is a one-shot request: it is reset as soon as it is read.
        if (ctrlParam.m_ClearCharaCatalog) {
            clear                           = true;
            ctrlParam.m_ClearCharaCatalog   = false;
        }
        m_DispMode = mode;

        // The default branch covers the catalog mode. Skill-up is the only mode that starts on the
        // second info entry.
        switch (m_DispMode) {
            default:
                m_MenuData.SetTitle("Formation", 60005);
                m_TelopData.text = DrariLia.TextData.GetText("Telop", 300013);
                m_ButtonDispInfo.SetIndex(0);
                break;

            case CharaCatalogListItem.EDispMode.eSell:
                m_MenuData.SetTitle("Formation", 60005);
                m_TelopData.text = DrariLia.TextData.GetText("Telop", 300014);
                m_ButtonDispInfo.SetIndex(0);
                break;

            case CharaCatalogListItem.EDispMode.eSkillUp:
                m_MenuData.SetTitle("Formation", 60019);
                m_TelopData.text = DrariLia.TextData.GetText("Telop", 300017);
                m_ButtonDispInfo.SetIndex(1);
                break;

            case CharaCatalogListItem.EDispMode.eAwake:
                m_MenuData.SetTitle("Formation", 60020);
                m_TelopData.text = DrariLia.TextData.GetText("Telop", 300016);
                m_ButtonDispInfo.SetIndex(0);
                break;
        }
        // Runs once m_MenuData and m_TelopData hold this mode's values.
        SettingMenu();

        // Both are stored before SetAffiliationPlatoon and CreateList, because those read
        // m_ServerData.
        m_ServerData    = serverData;
        m_CtrlParam     = ctrlParam;

        SetAffiliationPlatoon();

        // The sell button is hidden in the skill-up and awake modes. In the other modes it is
        // shown, enabled and relabelled.
        switch (m_DispMode) {
            case CharaCatalogListItem.EDispMode.eSkillUp:
            case CharaCatalogListItem.EDispMode.eAwake:
                m_ObjSell.SafeActive( false );
                break;

            default:
                m_ObjSell.SafeActive( true );
                m_ButtonSell.isEnabled = true;
                m_LabelSell.SafeText( DrariLia.TextData.GetText("Chara", 70003) );
                break;
        }

        // The footer's select menu gets the selection cap and two callbacks: decide-sell and
        // change-mode. If FrontMenu is absent, m_Footer keeps whatever a previous call stored.
        if (FrontMenu.Instance != null) {
            m_Footer                = FrontMenu.Instance.Footer;

            if (m_Footer != null) {
                m_Footer.InitSelectMenu(
                    DrariLia.TextData.GetText("Common", 20003),
                    m_MaxSelectNum,
                    DrariLia.TextData.GetText("Common", 20004),
                    OnClickButtonDecideSell,
                    OnClickButtonChangeMode
                );
                m_Footer.SetSelectMenuButtonText(DrariLia.TextData.GetText("System", 10104), DrariLia.TextData.GetText("System", 10108));
            }
        }

        // The sort label shows the stored sort type for the current mode, matching what CreateList
        // sorts by.
        m_LabelSortButton.SafeText( GetSortTypeName(GetSortTypeParam()) );
        CreateList(clear);

        // Each mode except sell may start its own tutorial, and only when AppUtil reports it is
        // still needed.
        switch (m_DispMode) {
            default:
                if (AppUtil.IsNeedTutorial(80))    { PlayTutorial(80, "character_list"); }
                break;

            case CharaCatalogListItem.EDispMode.eSell:
                break;

            case CharaCatalogListItem.EDispMode.eSkillUp:
                if (AppUtil.IsNeedTutorial(81))    { PlayTutorial(81, "character_skill_up"); }
                break;

            case CharaCatalogListItem.EDispMode.eAwake:
                if (AppUtil.IsNeedTutorial(82))    { PlayTutorial(82, "character_awake"); }
                break;
        }
    }

    /**
     * @brief   リストデータ作成
     */
    private void CreateList(bool clear=false)
    {
        // If there is no adapter, nothing happens, including the count label update.
        if (m_Adapter != null) {
            if (clear == true) {
                m_Adapter.Clear();
            }

            // Filters by refine type. "Except affiliation" keeps characters that are neither in a
            // platoon nor protected. "Skill-up" keeps those with a team skill below its level
            // limit. "Awake" keeps those below the awake limit that pass CheckAwakeDst. Any other
            // type keeps everyone. Null entries are always dropped. For example, three characters
            // where one is in a platoon and one is protected leave one item under "except
            // affiliation".
            int type                    = GetSortTypeRefine();
            List<LantaTec.CharaData> list = new List<LantaTec.CharaData>();
            foreach (KeyValuePair<int, LantaTec.CharaData> item in m_ServerData.m_DictChara) {
                LantaTec.CharaData chara = item.Value;

                if (chara != null) {
                    if (type == (int)LantaTec.ECharaSortTypeRefine.eExceptAffiliation) {
                        if ((chara.IsAffiliationPlatoon == false) && (chara.IsProtect == false)) {
                            list.Add(chara);
                        }
                    } else if (type == (int)LantaTec.ECharaSortTypeRefine.eSkillUp) {
                        if ((chara.TeamSkill != null) && (chara.TeamSkill.IsLimitLevel == false)) {
                            list.Add(chara);
                        }
                    } else if (type == (int)LantaTec.ECharaSortTypeRefine.eAwake) {
                        // CheckAwakeDst returns true outside the awake mode, so there only
                        // IsLimitAwake narrows this filter.
                        if ((chara.IsLimitAwake == false) && CheckAwakeDst(chara)) {
                            list.Add(chara);
                        }
                    } else {
                        list.Add(chara);
                    }
                }
            }

            // The count is of filtered characters, not of the whole dictionary, and it also drives
            // the count label.
            int visible_count = list.Count;
            if (visible_count > 0) {
                CharaCatalogListItem.Data[] data = new CharaCatalogListItem.Data[visible_count];

                int i = 0;
                foreach (LantaTec.CharaData chara in list) {
                    // Fields are written straight into the array element. This works for the
                    // struct Data because array elements are variables, unlike the adapter's
                    // indexer used elsewhere.
                    data[i].mode                = m_DispMode;
                    data[i].info                = m_DispInfo;
                    data[i].data                = chara;
                    data[i].onClickFunction     = OnClickButtonListItem;

                    data[i].selected            = false;
                    data[i].selectNumber        = 0;

                    // In the awake mode each item carries setting data. The item is enabled with
                    // empty text when another character shares its item_id, and disabled with a
                    // message otherwise. Under the awake refine the filter already dropped the
                    // second kind, so disabled items appear only under other refine types.
                    if (m_DispMode == CharaCatalogListItem.EDispMode.eAwake) {
                        bool enable = CheckAwakeDst(chara);
                        data[i].setting = new CharaCatalogListItem.SettingData(
                            enable,
                            enable ? (string.Empty) : (DrariLia.TextData.GetText("Common", 20019))
                        );
                    } else {
                        data[i].setting = null;
                    }

                    // Restores selection marks from m_ListSelect. For example, with m_ListSelect
                    // holding 42 then 7, card 7 is marked selected with number 2. Cards not in the
                    // list keep selected false and number 0.
                    if (m_CharaData == null) {
                        for (int s=0; s<m_ListSelect.Count; ++s) {
                            if (m_ListSelect[s] == chara.card_id) {
                                data[i].selected    = true;
                                data[i].selectNumber = s+1;
                                break;
                            }
                        }
                    }

                    ++i;
                }

                // The current sort type is copied into runtime data just before the adapter is
                // created with CharaCatalogListItem.Compare.
                LantaTec.RuntimeData.CharaTmpSortTypeParam = GetSortTypeParam();

                m_Adapter.Create(data, CharaCatalogListItem.Compare);
                m_ObjNothing.SafeActive( false );
            } else {
                // When the list is empty, the "nothing" label is shown with its message and the
                // adapter is emptied.
                m_ObjNothing.SafeActive( true );
                m_LabelNothing.SafeText( DrariLia.TextData.GetText("Chara", 70005) );
                
                m_Adapter.Clear();
            }

            // The scroll limit is recalculated only when the adapter was not cleared at the start,
            // so a partial refresh keeps valid bounds.
            if (clear == false) {
                m_Adapter.ReCalcScrollLimit();
            }

            // The count text is wrapped in color markup once the visible count reaches the limit.
            // For example, 100 of a 100 limit is tagged, while 99 is not. The template receives
            // both the count text and the limit.
            string num_text = visible_count.ToString();
            if (visible_count >= m_ServerData.LimitChara) {
                num_text = "[FF0000]" + num_text + "[FFFFFF]";
            }
            m_LabelListItemCount.SafeText( CMNUtil.StrFormat(DrariLia.TextData.GetText("Chara", 70004), new string[]{num_text, m_ServerData.LimitChara.ToString()}) );
        }
    }

    /**
     * @brief   リストアイテム選択されたデータ取得
     */
    private LantaTec.CharaData SelectListItem()
    {
        // Returns the data of the first item flagged selected, or null when none is flagged or the
        // adapter is empty.
        LantaTec.CharaData data    = null;
        int num                 = m_Adapter.ItemCount;

        for (int i=0; i<num; ++i) {
            CharaCatalogListItem.Data item = (CharaCatalogListItem.Data)m_Adapter[i];
            if (item.selected) {
                data = item.data;
                break;
            }
        }
        return data;
    }

    /**
     * @brief   売却のキャラクターの売却金額計算
     */
    private int CalcSellPrice()
    {
        // Sums sell_price over the selected ids still in the dictionary and skips ids that are
        // gone. For example, two picks priced 300 and 500 give 800, and an empty selection gives
        // 0.
        int price = 0;
        foreach (int card_id in m_ListSelect) {
            if (m_ServerData.m_DictChara.ContainsKey(card_id) == true) {
                price += m_ServerData.m_DictChara[card_id].sell_price;
            }
        }
        return price;
    }

    /**
     * @brief   覚醒対象のチェック
     */
    private bool CheckAwakeDst(LantaTec.CharaData _chara)
    {
        // Outside the awake mode every character counts as a valid target.
        if (m_DispMode != CharaCatalogListItem.EDispMode.eAwake) {
            return true;
        }

        // In the awake mode it scans the current FormationScene's dictionary for a different card
        // with the same item_id. Cards 1 and 2 sharing item_id 50 each return true, while a lone
        // copy returns false.
        FormationScene  scene   = DrariLia.SceneBase.Instance as FormationScene;
        foreach (KeyValuePair<int, LantaTec.CharaData> item in scene.m_ServerData.m_DictChara) {
            LantaTec.CharaData chara = item.Value;

            // 自分は無視
            if (_chara.card_id == chara.card_id) {
                continue;
            }

            // キャララベルが一致する
            if (_chara.item_id == chara.item_id) {
                return true;
            }
        }
        return false;
    }

    /**
     * @brief   リストアイテムクリック
     */
    private int OnClickButtonListItem(int card_id, bool select)
    {
        // Returns the selection number after adding, 0 when the cap blocks the add or in a
        // non-sell mode, and -1 after a deselect.
        int result = 0;

        FormationScene  scene   = DrariLia.SceneBase.Instance as FormationScene;

        switch (m_DispMode) {
            case CharaCatalogListItem.EDispMode.eCatalog:
                // The catalog mode opens the detail menu for the clicked character.
                m_CtrlParam.SetDetailChara( m_ServerData.GetChara(card_id), true, 2 );
                scene.OpenMenuAnimWait( (int)FormationScene.EMenu.eSpecificDetail, true, true );
                break;

            case CharaCatalogListItem.EDispMode.eSkillUp:
                // The character is stored only when present in the dictionary, but the menu opens
                // in either case.
                if (m_ServerData.m_DictChara.ContainsKey(card_id) == true) {
                    m_CtrlParam.m_CharaData = m_ServerData.m_DictChara[card_id];
                }
                scene.OpenMenuAnimWait( (int)FormationScene.EMenu.eSkillUp, true, true );
                break;

            case CharaCatalogListItem.EDispMode.eAwake:
                if (m_ServerData.m_DictChara.ContainsKey(card_id) == true) {
                    m_CtrlParam.m_CharaData = m_ServerData.m_DictChara[card_id];
                }
                scene.OpenMenuAnimWait( (int)FormationScene.EMenu.eAwake, true, true );
                break;

            default:
                // Sell mode. A select appends the id while fewer than m_MaxSelectNum are held. For
                // example, with a cap of 10 and 10 held, the click only logs and returns 0.
                if (select == true) {
                    if (m_ListSelect.Count < m_MaxSelectNum) {
                        m_ListSelect.Add( card_id );
                        result = m_ListSelect.Count;
                    } else {
                        CMNDebug.Log( "Over Select: " + m_ListSelect.Count );
                    }
                } else {
                    // Remove takes out only the first matching id. The result is -1 whether or not
                    // the id was present.
                    if (m_ListSelect.Contains( card_id ) == true) {
                        m_ListSelect.Remove( card_id );
                    }
                    result = -1;
                }

                // After every sell-mode click the footer gets the new count and the recomputed
                // total price.
                m_Footer.SetSelectMenu( m_ListSelect.Count, CalcSellPrice() );
                break;
        }
        return result;
    }

    /**
     * @brief   ソートボタンクリック
     */
    public void OnClickButtonSort()
    {
        GameObject parent = null;
        // The sort controller is created from a scene prefab on first use and cached afterwards.
        if (m_CtrlSort == null) {
            FormationScene  scene   = DrariLia.SceneBase.Instance as FormationScene;
            parent          = scene.CreateLinkPrefab("CmnSort");
            m_CtrlSort      = parent.GetComponent<CmnSortController>();
        } else {
            parent          = m_CtrlSort.gameObject;
        }
        // The dimming background is parented to the panel that holds the sort controller's object.
        GameObject panel    = parent.transform.parent.gameObject;

        // The refine and sort choices stored for the current mode are passed in preselected, along
        // with the callback that applies the user's decision.
        m_CtrlSort.SetData(
            GetSortParamCheckBox(GetSortTypeRefine()),
            GetSortParamButton(GetSortTypeParam()),
            OnClickButtonSortDecide
        );

        // 黒背景作成
        m_CtrlSort.BackGround   = AppUtil.CreateBackGround( new Color(0.0f, 0.0f, 0.0f, 0.5f), panel );
        m_CtrlSort.Open();
    }

    /**
     * @brief   ソートボタン決定
     */
    private void OnClickButtonSortDecide(int refine_type, int sort_type)
    {
        //  リスト絞込み変更時はリストデータ作成でリスト位置リセット付きで再作成する
        int old_refine  = GetSortTypeRefine();
        // Both old values are read before the setters overwrite them, because the getters read the
        // same runtime slots.
        int old_param   = GetSortTypeParam();

        SetSortTypeRefine( refine_type );
        SetSortTypeParam( sort_type );

        // A refine change rebuilds the list with a reset, while a sort-only change re-sorts the
        // existing items in place. If neither changed, only the label is refreshed.
        if (old_refine != refine_type) {
            CreateList( true );
        } else if (old_param != sort_type) {
            // This must be stored before Sort, just as CreateList does before Create.
            LantaTec.RuntimeData.CharaTmpSortTypeParam = GetSortTypeParam();

            if (m_Adapter != null) {
                m_Adapter.Sort( CharaCatalogListItem.Compare );
            }
        }

        m_LabelSortButton.SafeText( GetSortTypeName(GetSortTypeParam()) );
    }

    /**
     * @brief   表示情報切り替えボタンクリック
     */
    private void OnClickButtonChangeInfo(CycleButton.CycleData data)
    {
        // Stored so that later CreateList calls give new items the same info value.
        m_DispInfo = (CharaCatalogListItem.EDispInfo)data.type;

        int count       = m_Adapter.ItemCount;
        for (int i=0; i<count; ++i) {
            // Data is a struct. Each item is copied out, changed and written back through the
            // indexer, and without the write-back the change would be lost.
            CharaCatalogListItem.Data item  = (CharaCatalogListItem.Data)m_Adapter[i];
            item.info                        = m_DispInfo;
            m_Adapter[i]                    = item;
        }
    }

    /**
     * @brief   モード切り替えボタンクリック
     */
    public void OnClickButtonChangeMode()
    {
        switch (m_DispMode) {
            case CharaCatalogListItem.EDispMode.eCatalog:
                // Catalog to sell: the footer switches menus with zero count and price, child
                // objects are told the new mode, the sell button is hidden and the telop shows
                // sell text.
                m_Footer.ChangeMenu();
                m_Footer.SetSelectMenu( 0, 0 );
                m_DispMode = CharaCatalogListItem.EDispMode.eSell;

                gameObject.BroadcastMessage( "ChangeDispMode", CharaCatalogListItem.EDispMode.eSell, SendMessageOptions.DontRequireReceiver );

                m_ObjSell.SafeActive( false );
                m_TelopData.text = DrariLia.TextData.GetText("Telop", 300014);
                // The footer telop is updated only when it exists, so the new text also shows
                // there.
                if (DrariLia.CMNBehaviour<FrontMenu>.Instance.Footer.Telop != null) {
                    DrariLia.CMNBehaviour<FrontMenu>.Instance.Footer.Telop.SetText( m_TelopData.Text );
                }
                break;

            case CharaCatalogListItem.EDispMode.eSell:
                m_Footer.ChangeMenu();
                // Sell to catalog: the footer and child objects return to the catalog mode and the
                // sell button reappears.
                m_DispMode  = CharaCatalogListItem.EDispMode.eCatalog;
                gameObject.BroadcastMessage( "ChangeDispMode", CharaCatalogListItem.EDispMode.eCatalog, SendMessageOptions.DontRequireReceiver );

                m_ObjSell.SafeActive( true );

                // Every item's mark is cleared with number -1, and the selection list is emptied
                // so later item numbering restarts at 1.
                for (int i=0; i<m_Adapter.ItemCount; ++i) {
                    CharaCatalogListItem.Data item  = (CharaCatalogListItem.Data)m_Adapter[i];
                    item.selected                   = false;
                    item.selectNumber               = -1;
                    m_Adapter[i]                    = item;
                }

                if (m_ListSelect != null) {
                    m_ListSelect.Clear();
                }

                m_TelopData.text = DrariLia.TextData.GetText("Telop", 300013);
                if (DrariLia.CMNBehaviour<FrontMenu>.Instance.Footer.Telop != null) {
                    DrariLia.CMNBehaviour<FrontMenu>.Instance.Footer.Telop.SetText( m_TelopData.Text );
                }
                break;

            case CharaCatalogListItem.EDispMode.eSkillUp:
                // In the skill-up and awake modes this button acts as confirm. It passes the first
                // selected item, which may be null, and opens the matching menu.
                m_CtrlParam.m_CharaData = SelectListItem();
                {
                    FormationScene  scene = DrariLia.SceneBase.Instance as FormationScene;
                    scene.OpenMenuAnimWait( (int)FormationScene.EMenu.eSkillUp, true, true );
                }
                break;

            case CharaCatalogListItem.EDispMode.eAwake:
                m_CtrlParam.m_CharaData = SelectListItem();
                {
                    FormationScene  scene = DrariLia.SceneBase.Instance as FormationScene;
                    scene.OpenMenuAnimWait( (int)FormationScene.EMenu.eAwake, true, true );
                }
                break;
        }
    }

    /**
     * @brief   売却ボタンクリック
     */
    public void OnClickButtonDecideSell()
    {
        OpenDialogConfirmation();
    }

    /**
     * @brief   閉じる操作
     */
    public override void Close(bool deleteEnable=false)
    {
        // If the window closes while in sell mode, it is first returned to catalog mode and the
        // selection list is emptied, so the footer and broadcast state match the catalog mode.
        if (m_DispMode == CharaCatalogListItem.EDispMode.eSell) {
            m_Footer.ChangeMenu();
            m_DispMode  = CharaCatalogListItem.EDispMode.eCatalog;
            gameObject.BroadcastMessage( "ChangeDispMode", CharaCatalogListItem.EDispMode.eCatalog, SendMessageOptions.DontRequireReceiver );

            m_ObjSell.SafeActive( true );

            if (m_ListSelect != null) {
                m_ListSelect.Clear();
            }
        }
        base.Close(deleteEnable);
    }

    /**
     * @brief   ソートチェックボタンData取得
     */
    private LantaTec.SortParam[] GetSortParamCheckBox(int type)
    {
        // The list always starts with "all", followed by one option tied to the mode. Catalog and
        // sell both add "except affiliation".
        List<LantaTec.SortParam> list = new List<LantaTec.SortParam>();

        list.Add( new LantaTec.SortParam( (int)LantaTec.ECharaSortTypeRefine.eAll,                 DrariLia.TextData.GetText("Common", 23000) ) );
        switch (m_DispMode) {
            case CharaCatalogListItem.EDispMode.eCatalog:
                list.Add( new LantaTec.SortParam( (int)LantaTec.ECharaSortTypeRefine.eExceptAffiliation,   DrariLia.TextData.GetText("Common", 23019) ) );
                break;

            case CharaCatalogListItem.EDispMode.eSell:
                list.Add( new LantaTec.SortParam( (int)LantaTec.ECharaSortTypeRefine.eExceptAffiliation,   DrariLia.TextData.GetText("Common", 23019) ) );
                break;

            case CharaCatalogListItem.EDispMode.eSkillUp:
                list.Add( new LantaTec.SortParam( (int)LantaTec.ECharaSortTypeRefine.eSkillUp,   DrariLia.TextData.GetText("Common", 23007) ) );
                break;

            case CharaCatalogListItem.EDispMode.eAwake:
                list.Add( new LantaTec.SortParam( (int)LantaTec.ECharaSortTypeRefine.eAwake,   DrariLia.TextData.GetText("Common", 23018) ) );
                break;
        }

        int max = list.Count;
        for (int i=0; i<max; ++i) {
            // Marks the first option whose type matches. If none matches, no option is marked.
            // Assigning a member through the list indexer compiles only because SortParam is a
            // class.
            if (list[i].type == type) {
                list[i].select  = true;
                break;
            }
        }

        return list.ToArray();
    }

    /**
     * @brief   ソートボタンData取得
     */
    private LantaTec.SortParam[] GetSortParamButton(int type)
    {
        // Fourteen fixed sort buttons in display order. Only the one matching the stored type is
        // marked.
        int max                     = 14;
        LantaTec.SortParam[] param    = new LantaTec.SortParam[max];

        param[0] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eDateUp,             DrariLia.TextData.GetText("Common", 23122) );
        param[1] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eDateDown,           DrariLia.TextData.GetText("Common", 23123) );
        param[2] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eLevelDown,          DrariLia.TextData.GetText("Common", 23126) );
        param[3] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eLevelUp,            DrariLia.TextData.GetText("Common", 23127) );
        param[4] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eAttackDown,         DrariLia.TextData.GetText("Common", 23128) );
        param[5] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eDefenseDown,        DrariLia.TextData.GetText("Common", 23129) );
        param[6] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eHitDown,            DrariLia.TextData.GetText("Common", 23130) );
        param[7] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eEvadeDown,          DrariLia.TextData.GetText("Common", 23132) );
        param[8] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eLoadSpeedDown,      DrariLia.TextData.GetText("Common", 23131) );
        param[9] = new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eRankDown,           DrariLia.TextData.GetText("Common", 23135) );
        param[10]= new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eUniqueIDUp,         DrariLia.TextData.GetText("Common", 23140) );
        param[11]= new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eSkillLvDown,        DrariLia.TextData.GetText("Common", 23141) );
        param[12]= new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eAwakeLvDown,        DrariLia.TextData.GetText("Common", 23142) );
        param[13]= new LantaTec.SortParam( (int)LantaTec.ESortTypeParam.eSchoolUp,           DrariLia.TextData.GetText("Common", 23143) );

        for (int i=0; i<max; ++i) {
            if (param[i].type == type) {
                param[i].select  = true;
                break;
            }
        }

        return param;
    }

    /**
     * @brief   ソートタイプ名取得
     */
    private string GetSortTypeName(int type)
    {
        // Types not listed yield an empty label.
        string name = string.Empty;

        switch ((LantaTec.ESortTypeParam)type) {
            case LantaTec.ESortTypeParam.eDateUp:             name = DrariLia.TextData.GetText("Common", 23322);  break;
            case LantaTec.ESortTypeParam.eDateDown:           name = DrariLia.TextData.GetText("Common", 23323);  break;
            case LantaTec.ESortTypeParam.eLevelDown:          name = DrariLia.TextData.GetText("Common", 23326);  break;
            case LantaTec.ESortTypeParam.eLevelUp:            name = DrariLia.TextData.GetText("Common", 23327);  break;
            case LantaTec.ESortTypeParam.eAttackDown:         name = DrariLia.TextData.GetText("Common", 23328);  break;
            case LantaTec.ESortTypeParam.eEvadeDown:          name = DrariLia.TextData.GetText("Common", 23329);  break;
            case LantaTec.ESortTypeParam.eHitDown:            name = DrariLia.TextData.GetText("Common", 23330);  break;
            case LantaTec.ESortTypeParam.eDefenseDown:        name = DrariLia.TextData.GetText("Common", 23331);  break;
            case LantaTec.ESortTypeParam.eLoadSpeedDown:      name = DrariLia.TextData.GetText("Common", 23332);  break;
            case LantaTec.ESortTypeParam.eUniqueIDUp:         name = DrariLia.TextData.GetText("Common", 23342);  break;
            case LantaTec.ESortTypeParam.eRankDown:           name = DrariLia.TextData.GetText("Common", 23347);  break;
            case LantaTec.ESortTypeParam.eSchoolUp:           name = DrariLia.TextData.GetText("Common", 23348);  break;
            case LantaTec.ESortTypeParam.eSkillLvDown:        name = DrariLia.TextData.GetText("Common", 23349);  break;
            case LantaTec.ESortTypeParam.eAwakeLvDown:        name = DrariLia.TextData.GetText("Common", 23350);  break;
        }

        return name;
    }

    /**
     * @brief   抽出タイプ設定取得
     */
    private int GetSortTypeRefine()
    {
        // Catalog and sell share one refine slot, so switching between them keeps the filter.
        // Skill-up and awake each have their own.
        switch (m_DispMode) {
            case CharaCatalogListItem.EDispMode.eSkillUp:
                return LantaTec.RuntimeData.CharaSkillSortTypeRefine;

            case CharaCatalogListItem.EDispMode.eAwake:
                return LantaTec.RuntimeData.CharaAwakeSortTypeRefine;

            case CharaCatalogListItem.EDispMode.eSell:
            default:
                return LantaTec.RuntimeData.CharaCatalogSortTypeRefine;
        }
    }

    /**
     * @brief   抽出タイプ設定変更
     */
    private void SetSortTypeRefine(int _type)
    {
        // Must use the same mode-to-slot mapping as GetSortTypeRefine, or a stored value would be
        // read from a different slot.
        switch (m_DispMode) {
            case CharaCatalogListItem.EDispMode.eSkillUp:
                LantaTec.RuntimeData.CharaSkillSortTypeRefine = _type;
                break;

            case CharaCatalogListItem.EDispMode.eAwake:
                LantaTec.RuntimeData.CharaAwakeSortTypeRefine = _type;
                break;

            case CharaCatalogListItem.EDispMode.eSell:
            default:
                LantaTec.RuntimeData.CharaCatalogSortTypeRefine = _type;
                break;
        }
    }

    /**
     * @brief   ソートタイプ設定取得
     */
    private int GetSortTypeParam()
    {
        // Uses the same per-mode mapping as the refine getter, this time for the sort type.
        switch (m_DispMode) {
            case CharaCatalogListItem.EDispMode.eSkillUp:
                return LantaTec.RuntimeData.CharaSkillSortTypeParam;

            case CharaCatalogListItem.EDispMode.eAwake:
                return LantaTec.RuntimeData.CharaAwakeSortTypeParam;

            case CharaCatalogListItem.EDispMode.eSell:
            default:
                return LantaTec.RuntimeData.CharaCatalogSortTypeParam;
        }
    }

    /**
     * @brief   ソートタイプ設定変更
     */
    private void SetSortTypeParam(int _type)
    {
        // Mirrors GetSortTypeParam's mapping so that decided sort types are read back from the
        // same slot.
        switch (m_DispMode) {
            case CharaCatalogListItem.EDispMode.eSkillUp:
                LantaTec.RuntimeData.CharaSkillSortTypeParam = _type;
                break;

            case CharaCatalogListItem.EDispMode.eAwake:
                LantaTec.RuntimeData.CharaAwakeSortTypeParam = _type;
                break;

            case CharaCatalogListItem.EDispMode.eSell:
            default:
                LantaTec.RuntimeData.CharaCatalogSortTypeParam = _type;
                break;
        }
    }

    /**
     * @brief   確認ダイアログ表示
     */
    private void OpenDialogConfirmation()
    {
        // Created once and reused. It is parented under the UI camera's "Panel" child, or under
        // nothing when no camera is found.
        if (m_DialogConfirmation == null) {
            Camera cam = DrariLia.SceneBase.Instance.UICamera();
            m_DialogConfirmation = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogWindowYesNo", cam != null ? cam.transform.Find("Panel") : null);
        }

        // The notice variant is used when any selected character still in the dictionary has
        // rarity of at least 3. For example, picks with rarities 1 and 3 show the notice, while 1
        // and 2 do not.
        int     rank    = 3;
        string  title   = DrariLia.TextData.GetText("Chara", 70100);
        string  text    = CMNUtil.StrFormat( DrariLia.TextData.GetText("Chara", 70101), new string[]{m_ListSelect.Count.ToString()} );
        string  price   = CMNUtil.StrFormat( DrariLia.TextData.GetText("Chara", 70102), new string[]{CalcSellPrice().ToString()} );
        string  notice  = CMNUtil.StrFormat( DrariLia.TextData.GetText("Chara", 70104), new string[]{rank.ToString()} );

        bool    is_notice   = false;
        foreach (int item in m_ListSelect) {
            if (m_ServerData.m_DictChara.ContainsKey( item )) {
                if (m_ServerData.m_DictChara[item].rarity >= rank) {
                    is_notice = true;
                    break;
                }
            }
        }

        if (is_notice)  { m_DialogConfirmation.SetDataNotice(title, text, price, notice); }
        else            { m_DialogConfirmation.SetData(title, text, price); }


        // The callback and button texts are set again on every open, before Open is called.
        m_DialogConfirmation.ButtonFunction = OnClickDialogButtonConfirmation;
        m_DialogConfirmation.SetButtonText( DrariLia.TextData.GetText("System", 10101), DrariLia.TextData.GetText("System", 10102) );
        m_DialogConfirmation.Open();
    }
    private void OnClickDialogButtonConfirmation(int result)
    {
        // Only the OK button sends the request. The current selection is copied into an array at
        // that moment.
        if (result == (int)AppDialog.EButtonType.eOk) {
            RequestSellChara(m_ListSelect.ToArray());
        }
    }

    /**
     * @brief   結果ダイアログ表示
     */
    private void OpenDialogResult(int price)
    {
        // Created once and reused, with the same parenting rule as the confirmation dialog.
        if (m_DialogResult == null) {
            Camera cam = DrariLia.SceneBase.Instance.UICamera();
            m_DialogResult = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "Result", cam != null ? cam.transform.Find("Panel") : null);
        }

        string title   = DrariLia.TextData.GetText("Chara", 70100);
        // The price shown is the one returned by the server, not CalcSellPrice.
        string text    = CMNUtil.StrFormat( DrariLia.TextData.GetText("Chara", 70103), new string[]{price.ToString()} );

        m_DialogResult.SetData(title, text);

        m_DialogResult.Open();
    }


    /**
     * @brief   キャラクター売却、リクエスト
     */
    private void RequestSellChara(int[] array)
    {
        FormationScene  scene   = DrariLia.SceneBase.Instance as FormationScene;
        // Scene input stays locked until ResponseSellChara runs.
        scene.LockInput();

        RequestData_FormationSellChara data = new RequestData_FormationSellChara();
        data.cardIDArray    = array;
        HttpRequestManager.Request( HttpRequestDefine.FORMATION_SELL_CHARA, data, ResponseSellChara );
    }

    /**
     * @brief   キャラクター売却、返答
     */
    private void ResponseSellChara(HttpMsgPackRequest response)
    {
        FormationScene  scene   = DrariLia.SceneBase.Instance as FormationScene;
        // Input is unlocked before any check, so failed responses also release it.
        scene.UnLockInput();

        if (response.isSuccess) {
            ResponseData_FormationSellChara response_data = response.GetResponseData<ResponseData_FormationSellChara>();
            // On failure, the selection, list and money stay unchanged.
            if (response_data != null && response_data.isSuccess) {
                if (response_data.cardIDArray != null) {
                    foreach (int card_id in response_data.cardIDArray) {
                        // Removes only the ids the server returned, then rebuilds the list without
                        // clearing, which keeps the scroll position.
                        m_ServerData.m_DictChara.Remove( card_id );
                    }

                    CreateList();
                }

                // The selection is cleared and the footer reset even when no card ids came back.
                m_ListSelect.Clear();
                m_Footer.SetSelectMenu( m_ListSelect.Count, 0 );

                UserInfoController  user_ctrl   = FrontMenu.GetUserParamController();
                if (user_ctrl != null) {
                    user_ctrl.SetMoney( response_data.game_money );
                }

                OpenDialogResult( response_data.sell_price );
            }
        }
    }
}
