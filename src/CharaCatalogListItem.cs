/*
 * Shows one character card as a row in a scrolling list, with its name, level, image, five status
 * values, rarity, team and leader skills, protect toggle and a condition label, and decides per
 * display mode whether the row's button may be pressed. The list calls OnItemShow with a Data
 * entry; that entry's optional callback can supply a SettingData, and SetData then fills every
 * widget and applies the button rules. OnClickButton asks the owner's click callback for a
 * selection number, then rewrites the selection numbers of the list's entries through
 * parentAdapter so the numbering stays contiguous. The character image path is loaded on show and
 * released on hide, and the static Compare and CompareMaterial order entries by a sort type kept
 * in RuntimeData.
 */
using System;
using UnityEngine;
using LantaTec;

/// <summary>
/// 生徒一覧アイテム。
/// </summary>
public class CharaCatalogListItem : CmnUnloadListItem<CharaCatalogListItem.Data>
{
    /// <summary>
    /// The screen purpose the row serves; SetData and OnItemShow branch on it to decide cursor
    /// visibility, protect-toggle clickability and whether the button is enabled.
    /// </summary>
    public enum EDispMode
    {
        eCatalog,
        eSell,
        eSkillUp,
        eAwake,
        eSource,
        eDestination,
    }

    /// <summary>
    /// Which of the info objects is visible; eMax is a count that sizes m_ObjInfoArray and bounds
    /// the loop in ChangeDispInfo, not a display option.
    /// </summary>
    public enum EDispInfo
    {
        eInfo1,
        eInfo2,
        eMax,
    }

    /// <summary>
    /// Selection cursor, shown only while the entry is selected in modes that keep selection; its
    /// child label is found in Awake and shows the selection order.
    /// </summary>
    [DisplayNameAttribute("選択カーソル")]
    [SerializeField]
    private GameObject m_ObjSelect = null;
    /// <summary>
    /// Filled in Awake from the first UILabel under m_ObjSelect; stays null if no cursor object is
    /// assigned.
    /// </summary>
    private UILabel m_LabelSelect = null;

    /// <summary>
    /// One object per EDispInfo value, indexed by that value; ChangeDispInfo shows exactly the one
    /// whose index matches.
    /// </summary>
    [DisplayNameAttribute("表示情報(GameObject)")]
    [SerializeField]
    private GameObject[] m_ObjInfoArray = new GameObject[(int)EDispInfo.eMax];

    [SerializeField]
    private UIButton m_ButtonListItem = null;

    [SerializeField]
    [DisplayNameAttribute("生徒名")]
    private UILabel m_LabelName = null;

    [SerializeField]
    [DisplayNameAttribute("生徒レベル")]
    private UILabel m_LabelLevel = null;

    [SerializeField]
    [DisplayNameAttribute("生徒画像")]
    private UITexture m_TexChara = null;

    /// <summary>
    /// The five status groups are filled in SetData with a title from the Common text table and the
    /// matching CharaData value; they are matched by the SetData calls, not by field name.
    /// </summary>
    [BeginGroup("パラメータ")]
    [DisplayNameAttribute("車長")]
    [SerializeField]
    private GroupLabelStatus m_GroupAttack;

    [SerializeField]
    [DisplayNameAttribute("操縦手")]
    private GroupLabelStatus m_GroupDefence;
  
    [SerializeField]
    [DisplayNameAttribute("通信手")]
    private GroupLabelStatus m_GroupEvade;

    [DisplayNameAttribute("砲手")]
    [SerializeField]
    private GroupLabelStatus m_GroupHit;

    [SerializeField]
    [DisplayNameAttribute("装填手")]
    private GroupLabelStatus m_GroupLoadSpeed;

    [EndGroup]
    [SerializeField]
    [DisplayNameAttribute("レア度")]
    private CharaRarity m_Rarity;

    [BeginGroup("スキル")]
    [DisplayNameAttribute("チームスキル")]
    [SerializeField]
    private GroupLabelSkill m_GroupTeam;

    [EndGroup]
    [DisplayNameAttribute("隊長スキル")]
    [SerializeField]
    private GroupLabelSkill m_GroupLeader;

    /// <summary>
    /// Holds the condition label; SetData hides it each time and shows it again only when a
    /// condition text was chosen.
    /// </summary>
    [SerializeField]
    [DisplayNameAttribute("状態")]
    private GameObject m_ObjCondition = null;
    private UILabel m_LabelCondition = null;

    /// <summary>
    /// Protect toggle; its change callback is OnToggleValueChange, which writes the value back into
    /// the CharaData and redraws the row.
    /// </summary>
    [DisplayNameAttribute("保護ボタン")]
    [SerializeField]
    private ProtectButton m_Protect = null;

    /// <summary>
    /// Shown when the current scene's server data reports the character via CheckAlreadyLevelMax.
    /// </summary>
    [DisplayNameAttribute("練度回収済みアイコン")]
    [SerializeField]
    private GameObject m_LevelMaxObj;

    /// <summary>
    /// Per-row override returned by Data.onItemShowFuction: text becomes the condition text and
    /// enable the button state in eAwake and eDestination, and a non-null instance forces enable to
    /// be applied even when there is no text.
    /// </summary>
    public class SettingData
    {
        public bool enable;
        public string text;

        public SettingData(bool _enable, string _text)
        {
            enable = _enable;
            text = _text;
        }
    };

    /// <summary>
    /// A title label and a value label; the int value is written with ToString, so 120 shows as
    /// "120".
    /// </summary>
    [Serializable]
    public struct GroupLabelStatus
    {
        [DisplayNameAttribute("タイトル")]
        public UILabel m_LabelTitle;

        [DisplayNameAttribute("値")]
        public UILabel m_LabelValue;

        /// <summary> グループのデータ設定 </summary>
        public void SetData(string title, int value)
        {
            m_LabelTitle.SafeText(title);
            m_LabelValue.SafeText(value.ToString());
        }
    };

    /// <summary>
    /// Name, effect and level labels for one skill; a null skill shows dashes instead.
    /// </summary>
    [Serializable]
    public struct GroupLabelSkill
    {
        [DisplayNameAttribute("名称")]
        public UILabel m_LabelName;

        [DisplayNameAttribute("効果")]
        public UILabel m_LabelEffect;

        [DisplayNameAttribute("レベル")]
        public UILabel m_LabelLevel;

        /// <summary> グループのデータ設定 </summary>
        public void SetData(SkillData data)
        {
            // A character with no skill of this kind gives "-" for name and effect and "Lv(-/-)"
            // for level.
            if (data == null)
            {
                m_LabelName.SafeText("-");
                m_LabelEffect.SafeText("-");

                const string formatNone = "Lv(-/-)";
                m_LabelLevel.SafeText(formatNone);
            }
            else
            {
                m_LabelName.SafeText(data.Name);
                m_LabelEffect.SafeText(data.Description);

                // For example level 3 of max 10 gives "Lv(3/10)".
                string strLavel = string.Format("Lv({0:D}/{1:D})", data.level, data.max_level);
                m_LabelLevel.SafeText(strLavel);
            }
        }
    };

    /// <summary>
    /// One list entry, stored in the list's adapter and copied out, changed and written back by
    /// index, since it is a struct.
    /// </summary>
    public struct Data
    {
        public EDispMode mode;
        public EDispInfo info;
        public SettingData setting;
        public bool selected;
        public int selectNumber;
        public CharaData data;
        /// <summary>
        /// Click callback taking the card id and the requested new selected state; a negative
        /// result means deselect, a positive one is the selection order, and zero leaves the entry
        /// unchanged.
        /// </summary>
        public Func<int, bool, int> onClickFunction;
        /// <summary>
        /// Called on every show with the row index and character to produce the SettingData for
        /// that row; its result replaces the entry's setting for that SetData call.
        /// </summary>
        public Func<int, CharaData, SettingData> onItemShowFuction;
    };

    /// <summary>
    /// Index of the entry this row currently shows, set in OnItemShow; SelectedItem uses it to tell
    /// this entry from the others.
    /// </summary>
    private int itemId = 0;
    private EDispMode m_DispMode = EDispMode.eCatalog;
    private CharaData m_CharaData = null;
    private Func<int, bool, int> m_ClickButtonFunction = null;

    /// <summary>初期化、生成時に実行する処理記述</summary>
    protected override void Awake()
    {
        // 初期化
        ChangeDispInfo(0);

        // The cursor label is looked up once here; OnItemShow later writes the selection order
        // into it.
        if (m_ObjSelect != null)
        {
            m_LabelSelect = m_ObjSelect.GetComponentInChildren<UILabel>();
        }

        // 条件表示
        if (m_ObjCondition != null)
        {
            // The condition object is activated before the lookup because GetComponentInChildren
            // without includeInactive skips inactive objects, so the label would not be found
            // while hidden; SetData hides it again later.
            m_ObjCondition.SafeActive(true);
            m_LabelCondition = m_ObjCondition.GetComponentInChildren<UILabel>();
        }

        // リストのローディング解放対象に画像をセットする
        m_MainTexture = m_TexChara;

        // 基底クラスで諸々設定
        base.Awake();
    }

    /// <summary>
    /// Fills the row from a character and applies the mode's button rules; the cursor is toggled
    /// before the null check, so a null character still updates the cursor while every other widget
    /// keeps what it showed before.
    /// </summary>
    public void SetData(CharaData chara, EDispMode mode, bool selected = false, SettingData setting = null)
    {
        m_DispMode = mode;
        // Catalog, skill-up and awake rows never show the selection cursor, whatever selected
        // says; sell, source and destination rows keep it.
        switch(m_DispMode)
        {
            case EDispMode.eCatalog:
            case EDispMode.eSkillUp:
            case EDispMode.eAwake:
                selected = false;
                break;
        }
        m_ObjSelect.SafeActive(selected);

        // データが存在していなければ何もしない
        if (chara == null)
        {
            return;
        }
        m_CharaData = chara;

        // 基本情報設定
        m_LabelName.SafeText(m_CharaData.name);
        // For example level 12 of max 50 shows "Lv 12/50".
        m_LabelLevel.SafeText("Lv " + m_CharaData.Level + "/" + m_CharaData.LevelMax);

        // 生徒画像復元
        string textureName = AppUtil.GetPathCharaTexture(m_CharaData.resource, ECharaTextureType.eFull, m_CharaData.resource_type);
        // 生徒テクスチャロード
        OnItemShowFunc(textureName);

        // ステータス復元
        m_GroupAttack.SetData(DrariLia.TextData.GetText("Common", 21300), m_CharaData.Attack);
        // Each status title comes from a fixed id in the Common text table, paired with the
        // CharaData property on the same line.
        m_GroupDefence.SetData(DrariLia.TextData.GetText("Common", 21304), m_CharaData.Defense);
        m_GroupEvade.SetData(DrariLia.TextData.GetText("Common", 21301), m_CharaData.Evade);
        m_GroupHit.SetData(DrariLia.TextData.GetText("Common", 21302), m_CharaData.Hit);
        m_GroupLoadSpeed.SetData(DrariLia.TextData.GetText("Common", 21303), m_CharaData.LoadSpeed);
        // レアリティ復元
        m_Rarity.SetRarity(m_CharaData.rarity);

        // スキル復元
        m_GroupTeam.SetData(m_CharaData.TeamSkill);
        // Either skill may be null; GroupLabelSkill.SetData then shows dashes.
        m_GroupLeader.SetData(m_CharaData.LeaderSkill);

        // 条件表示
        m_ObjCondition.SafeActive(false);

        // お気に入りボタン
        if (m_Protect != null)
        {
            // The value is set before SetData registers the change callback.
            m_Protect.Value = m_CharaData.IsProtect;
            m_Protect.SetData(m_CharaData.category, m_CharaData.card_id, OnToggleValueChange);
            // In sell and source modes the toggle's collider is off, so protection cannot be
            // changed there; every other mode turns it back on, since the row may have been
            // disabled by an earlier mode.
            if (m_DispMode == EDispMode.eSell || m_DispMode == EDispMode.eSource)
            {
                m_Protect.ColliderEnabled = false;
            }
            else
            {
                m_Protect.ColliderEnabled = true;
            }
        }

        // 練度回収済み表示
        if (m_LevelMaxObj != null)
        {
            // Reads the current scene as FormationScene and asks its server data whether the
            // character has already reached max level.
            FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
            m_LevelMaxObj.SafeActive(scene.m_ServerData.CheckAlreadyLevelMax(m_CharaData));
        }

        // リスト選択状態のよって、ボタンの多重クリック防止系の処理
        if (m_ButtonListItem != null)
        {
            // ボタンの有効設定
            m_ButtonListItem.isEnabled = true;
            // The button, its component and its collider are all switched back on first, because a
            // row reused from another mode may have been left disabled.
            m_ButtonListItem.enabled = true;
            BoxCollider buttonCol = m_ButtonListItem.GetComponent<BoxCollider>();
            if (buttonCol != null)
            {
                buttonCol.enabled = true;
            }
            // Catalog rows stop here with the button fully enabled and no condition text.
            if (m_DispMode == EDispMode.eCatalog)
            {
                return;
            }

            // Source rows disable the UIButton component and its collider so clicks are ignored,
            // but isEnabled stays true, so the button keeps its normal look.
            if (m_DispMode == EDispMode.eSource)
            {
                m_ButtonListItem.enabled = false;
                BoxCollider col = m_ButtonListItem.GetComponent<BoxCollider>();
                if (col != null)
                {
                    col.enabled = false;
                }
            }
            else
            {
                // text is the condition message to show and enable the button state that goes with
                // it; they are only applied by the checks after the switch.
                string text = string.Empty;
                bool enable = true;
                switch(m_DispMode)
                {
                    // A sell row starts disabled, but that is applied only when a condition text
                    // is found or a setting exists.
                    case EDispMode.eSell:
                        enable = false;
                        break;
                    // Skill-up is blocked when there is no team skill or the team skill has
                    // reached its level limit, each with its own message.
                    case EDispMode.eSkillUp:
                        {
                            if (m_CharaData.TeamSkill == null)
                            {
                                text = DrariLia.TextData.GetText("Common", 20011);
                                enable = false;
                            }
                            else if (m_CharaData.TeamSkill.IsLimitLevel)
                            {
                                text = DrariLia.TextData.GetText("Common", 20012);
                                enable = false;
                            }
                        }
                        break;
                    // A character at its awake limit is blocked regardless of setting; otherwise
                    // the per-row setting decides text and enable.
                    case EDispMode.eAwake:
                        if (m_CharaData.IsLimitAwake)
                        {
                            text = DrariLia.TextData.GetText("Common", 20016);
                            enable = false;
                        }
                        else if (setting != null)
                        {
                            text = setting.text;
                            enable = setting.enable;
                        }
                        break;
                    // A destination row that is already selected stays enabled even when the
                    // setting says otherwise, so it can still be clicked; without a setting it is
                    // disabled.
                    case EDispMode.eDestination:
                        if (setting != null)
                        {
                            text = setting.text;
                            // For example setting.enable false with selected true gives enable
                            // true.
                            enable = setting.enable || selected;
                        }
                        else
                        {
                            enable = false;
                        }
                        break;
                }

                // Protection is checked before platoon membership, so a character that is both
                // shows only the protect message; these checks run only when no mode-specific text
                // was chosen.
                if (string.IsNullOrEmpty(text))
                {
                    if (m_CharaData.IsProtect)
                    {
                        text = DrariLia.TextData.GetText("Common", 20008);
                        if (m_DispMode == EDispMode.eDestination)
                        {
                            enable = false;
                        }
                    }
                    else if (m_CharaData.IsAffiliationPlatoon)
                    {
                        text = DrariLia.TextData.GetText("Common", 20010);
                        if (m_DispMode == EDispMode.eDestination)
                        {
                            enable = false;
                        }
                    }
                }

                // When a condition text exists, the label is shown and enable decides isEnabled,
                // for example a skill-up row at its limit becomes disabled.
                if (string.IsNullOrEmpty(text) == false)
                {
                    m_ObjCondition.SafeActive(true);
                    m_LabelCondition.SafeText(text);

                    m_ButtonListItem.isEnabled = enable;
                }
                else if (setting != null)
                {
                    // With no text but a setting, the setting's enable is applied; with neither,
                    // isEnabled keeps the true set above, so a sell row with no condition text and
                    // no setting stays enabled.
                    m_ButtonListItem.isEnabled = enable;
                }
            }
        }
    }

    /// <summary>
    /// Called by the list when an entry becomes visible in this row; it keeps the index and click
    /// callback, then redraws from the entry.
    /// </summary>
    protected override void OnItemShow(int index, Data item)
    {
        itemId = index;
        m_ClickButtonFunction = item.onClickFunction;
        
        // リストアイテムの表示状態のよって、ボタンの多重クリック防止系の処理
        if (item.onItemShowFuction != null)
        {
            // The callback's result goes into the local copy of the entry only, so it affects this
            // SetData call and is not written back to the adapter.
            item.setting = item.onItemShowFuction.Invoke(index, item.data);
        }

        // 表示情報更新
        SetData(item.data, item.mode, item.selected, item.setting);
        // A selected entry shows its order in the cursor label; a stored 0 is shown as 1.
        if (item.selected)
        {
            // For example selectNumber 0 shows 1 and selectNumber 3 shows 3, through the Common
            // text format for the selection label.
            int selectNumber = (item.selectNumber == 0) ? 1 : item.selectNumber;
            string text = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 20007), new string[] { selectNumber.ToString() });
            m_LabelSelect.SafeText(text);
        }

        // Applied after SetData so the entry's info choice wins over the eInfo1 default set in
        // Awake.
        ChangeDispInfo((int)item.info);
    }

    /// <summary>表示が解除されたときの処理</summary>
    protected override void OnItemHide(int index, Data item)
    {      
        // 生徒テクスチャの参照を解放
        if (item.data == null)
        {
            // Entries without a character have no texture to release.
            return;
        }
        // The path is built with the same arguments as in SetData, so the release names the same
        // texture that was loaded on show.
        string textureName = AppUtil.GetPathCharaTexture(item.data.resource, ECharaTextureType.eFull, item.data.resource_type);
        OnItemHideFunc(textureName);
    }

    /// <summary>解放されたときの処理</summary>
    protected override void OnItemRelease(int index, Data item)
    {
    }

    /// <summary>リストアイテムを選択したときの処理</summary>
    private void SelectedItem(bool selected)
    {
        // 選択している選択している情報をそれ以外は解除する
        int itemCount = parentAdapter.ItemCount;
        // Gives the selected state to this row's entry and clears it on every other entry, so at
        // most one stays selected.
        for (int i = 0; i < itemCount; i++)
        {
            Data data = (Data)parentAdapter[i];
            if (i == itemId)
            {
                data.selected = selected;
            }
            else 
            {
                data.selected = false;
            }
            parentAdapter[i] = data;
        }
    }

    /// <summary>リストアイテムのボタンを押したときの処理</summary>
    public void OnClickButton()
    {
        // Nothing happens without a click callback or without a character in the current entry.
        if (m_ClickButtonFunction != null)
        {
            if (ItemData.data != null)
            {
                // The callback receives the card id and the opposite of the current selected
                // state, that is the state the click asks for.
                int cardId = ItemData.data.card_id;
                // オーナーのクリック関数を取得、実行して値を取得
                int selectNumber = m_ClickButtonFunction(cardId, !ItemData.selected);

                Data data = ItemData;
                // On deselection, every selected entry ordered after this one moves up by one; for
                // example orders 1, 2, 3 with 2 cancelled become 1 and 2.
                if (selectNumber < 0)
                {
                    // キャンセルの場合は、対象以外の数字をシフトして対象を消す
                    int itemCount = parentAdapter.ItemCount;
                    // This entry is not changed in the loop because its own number is not greater
                    // than itself; it is cleared after the loop.
                    for (int i = 0; i < itemCount; ++i)
                    {
                        Data elm = (Data)parentAdapter[i];
                        if (elm.selected && elm.selectNumber > data.selectNumber)
                        {
                            elm.selectNumber--;
                            parentAdapter[i] = elm;
                        }
                    }
                    // The entry's order is set to -1 and it is stored back as ItemData.
                    data.selected = false;
                    data.selectNumber = -1;
                    ItemData = data;
                }
                else if (selectNumber > 0) 
                {
                    // 選択の場合は、対象を選択、選択順を設定する
                    data.selected = !data.selected;
                    // A positive result flips the selected flag and stores the returned order; a
                    // result of zero changes nothing.
                    data.selectNumber = selectNumber;
                    ItemData = data;
                }
            }
        }
    }

    // すべてのアイテムの比較メソッド。
    public static int Compare(Data x, Data y)
    {
        // データがnullの場合は後に回して正常終了処理
        if (x.data == null)
        {
            // Whenever either entry has no character the result is -1, before the sort type is
            // even read.
            return -1;
        }

        if (y.data == null)
        {
            return -1;
        }

        // 引数
        int argareX = 0;
        int argareY = 0;

        // ソートタイプを取得
        ESortTypeParam type = (ESortTypeParam)RuntimeData.CharaTmpSortTypeParam;
        // 入手日時の場合は、デフォルトが降順不のため、フラグを逆にする
        bool b = true;
        // Each case picks one integer key for both entries and sets b; b true orders ascending, so
        // for eLevelUp a level 10 entry against a level 5 entry returns 1 and goes after it.
        switch (type)
        {
            case ESortTypeParam.eDateUp:
            case ESortTypeParam.eDateDown:
                // For the date sorts the key is card_id and b is true for eDateDown, so eDateDown
                // orders card_id ascending and eDateUp orders it descending.
                argareX = x.data.card_id;
                argareY = y.data.card_id;
                b = (type == ESortTypeParam.eDateDown);
                break;
            case ESortTypeParam.eRankUp:
            case ESortTypeParam.eRankDown:
                argareX = x.data.rarity;
                argareY = y.data.rarity;
                b = (type == ESortTypeParam.eRankUp);
                break;
            case ESortTypeParam.eLevelUp:
            case ESortTypeParam.eLevelDown:
                argareX = x.data.Level;
                argareY = y.data.Level;
                b = (type == ESortTypeParam.eLevelUp);
                break;
            case ESortTypeParam.eAttackUp:
            case ESortTypeParam.eAttackDown:
                argareX = x.data.Attack;
                argareY = y.data.Attack;
                b = (type == ESortTypeParam.eAttackUp);
                break;
            case ESortTypeParam.eEvadeUp:
            case ESortTypeParam.eEvadeDown:
                argareX = x.data.Evade;
                argareY = y.data.Evade;
                b = (type == ESortTypeParam.eEvadeUp);
                break;
            case ESortTypeParam.eHitUp:
            case ESortTypeParam.eHitDown:
                argareX = x.data.Hit;
                argareY = y.data.Hit;
                b = (type == ESortTypeParam.eHitUp);
                break;
            case ESortTypeParam.eDefenseUp:
            case ESortTypeParam.eDefenseDown:
                argareX = x.data.Defense;
                argareY = y.data.Defense;
                b = (type == ESortTypeParam.eDefenseUp);
                break;
            case ESortTypeParam.eLoadSpeedUp:
            case ESortTypeParam.eLoadSpeedDown:
                argareX = x.data.LoadSpeed;
                argareY = y.data.LoadSpeed;
                b = (type == ESortTypeParam.eLoadSpeedUp);
                break;
            case ESortTypeParam.eUniqueIDUp:
            case ESortTypeParam.eUniqueIDDown:
                argareX = x.data.character_id;
                argareY = y.data.character_id;
                b = (type == ESortTypeParam.eUniqueIDUp);
                break;
            case ESortTypeParam.ePriceUp:
            case ESortTypeParam.ePriceDown:
                argareX = x.data.sell_price;
                argareY = y.data.sell_price;
                b = (type == ESortTypeParam.ePriceUp);
                break;
            // An entry without a team skill gets key -1, so it sorts below any skill level.
            case ESortTypeParam.eSkillLvUp:
            case ESortTypeParam.eSkillLvDown:
                if (x.data.TeamSkill != null)
                {
                    argareX = x.data.team_skill_level;
                }
                else
                {
                    argareX = -1;
                }
                if (y.data.TeamSkill != null)
                {
                    argareY = y.data.team_skill_level;
                }
                else
                {
                    argareY = -1;
                }
                b = (type == ESortTypeParam.eSkillLvUp);
                break;
            // An entry whose AwakeLevelMax is 0 or less gets key -1, below any awaken step.
            case ESortTypeParam.eAwakeLvUp:
            case ESortTypeParam.eAwakeLvDown:                
                if (x.data.AwakeLevelMax > 0)
                {
                    argareX = x.data.awaken_step;
                }
                else {
                    argareX = -1;
                }
                if (y.data.AwakeLevelMax > 0)
                {
                    argareY = y.data.awaken_step;
                }
                else
                {
                    argareY = -1;
                }
                b = (type == ESortTypeParam.eAwakeLvUp);
                break;
            case ESortTypeParam.eSchoolUp:
            case ESortTypeParam.eSchoolDown:
                argareX = x.data.school_id;
                argareY = y.data.school_id;
                b = (type == ESortTypeParam.eSchoolUp);
                break;
        }

        // Equal keys, including any sort type not matched by a case, where both keys stay 0, fall
        // back to item_id in the same direction.
        if (argareX == argareY)
        {
            argareX = x.data.item_id;
            argareY = y.data.item_id;
            if (argareX == argareY)
            {
                // 指定されたソートタイプで判定がつかなかった場合に、指定ソート : ラベルid : 入手順で、昇順でソートをする（ユニークのため、がれません）
                argareX = x.data.card_id;
                argareY = y.data.card_id;
                // If item_id also ties, card_id is compared with b false, so the larger card_id
                // comes first.
                b = false;
            }
        }

        // b true returns -1 when x's key is smaller, b false returns 1, so the same key pair gives
        // opposite orders.
        if (b)
        {
            if (argareX < argareY)
            {
                return -1;
            }
            else if (argareX > argareY)
            {
                return 1;
            }
        }
        else
        {
            if (argareX < argareY)
            {
                return 1;
            }
            else if (argareX > argareY)
            {
                return -1;
            }

        }

        // 0 is returned only when every key compared is equal, including card_id.
        return 0;
    }
    /// <summary>
    /// Same rules as Compare, but the sort type comes from RuntimeData.CharaMaterialSortTypeParam
    /// and there are no price, skill level, awake or school cases; those types go straight to the
    /// item_id and card_id fallback.
    /// </summary>
    public static int CompareMaterial(Data x, Data y)
    {
        // データがnullの場合は後に回して正常終了処理
        if (x.data == null)
        {
            return -1;
        }

        if (y.data == null)
        {
            return -1;
        }

        // 引数
        int argareX = 0;
        int argareY = 0;

        // ソートタイプを取得
        ESortTypeParam type = (ESortTypeParam)RuntimeData.CharaMaterialSortTypeParam;
        // 入手日時の場合は、デフォルトが降順不のため、フラグを逆にする
        // 素材の場合はレア度をすべて降順にしたいので工夫
        bool b = true;
        // For example eRankDown sets b false, so higher rarity comes first.
        switch (type)
        {
            case ESortTypeParam.eDateUp:
            case ESortTypeParam.eDateDown:
                argareX = x.data.card_id;
                argareY = y.data.card_id;
                b = (type == ESortTypeParam.eDateDown);
                break;
            case ESortTypeParam.eRankUp:
            case ESortTypeParam.eRankDown:
                argareX = x.data.rarity;
                argareY = y.data.rarity;
                b = (type == ESortTypeParam.eRankUp);
                break;
            case ESortTypeParam.eLevelUp:
            case ESortTypeParam.eLevelDown:
                argareX = x.data.Level;
                argareY = y.data.Level;
                b = (type == ESortTypeParam.eLevelUp);
                break;
            case ESortTypeParam.eAttackUp:
            case ESortTypeParam.eAttackDown:
                argareX = x.data.Attack;
                argareY = y.data.Attack;
                b = (type == ESortTypeParam.eAttackUp);
                break;
            case ESortTypeParam.eEvadeUp:
            case ESortTypeParam.eEvadeDown:
                argareX = x.data.Evade;
                argareY = y.data.Evade;
                b = (type == ESortTypeParam.eEvadeUp);
                break;
            case ESortTypeParam.eHitUp:
            case ESortTypeParam.eHitDown:
                argareX = x.data.Hit;
                argareY = y.data.Hit;
                b = (type == ESortTypeParam.eHitUp);
                break;
            case ESortTypeParam.eDefenseUp:
            case ESortTypeParam.eDefenseDown:
                argareX = x.data.Defense;
                argareY = y.data.Defense;
                b = (type == ESortTypeParam.eDefenseUp);
                break;
            case ESortTypeParam.eLoadSpeedUp:
            case ESortTypeParam.eLoadSpeedDown:
                argareX = x.data.LoadSpeed;
                argareY = y.data.LoadSpeed;
                b = (type == ESortTypeParam.eLoadSpeedUp);
                break;
            case ESortTypeParam.eUniqueIDUp:
            case ESortTypeParam.eUniqueIDDown:
                argareX = x.data.character_id;
                argareY = y.data.character_id;
                b = (type == ESortTypeParam.eUniqueIDUp);
                break;
        }

        // The tie-break steps are the same as in Compare: item_id in the chosen direction, then
        // card_id with the larger first.
        if( argareX == argareY )
        {
            argareX = x.data.item_id;
            argareY = y.data.item_id;
            if( argareX == argareY )
            {
                // 指定されたソートタイプで判定がつかなかった場合に、指定ソート : ラベルid : 入手順で、昇順でソートをする（ユニークのため、がれません）
                argareX = x.data.card_id;
                argareY = y.data.card_id;
                b = false;
            }
        }

        if (b)
        {
            if (argareX < argareY)
            {
                return -1;
            }
            else if (argareX > argareY)
            {
                return 1;
            }
        }
        else
        {
            if (argareX < argareY)
            {
                return 1;
            }
            else if (argareX > argareY)
            {
                return -1;
            }

        }

        return 0;
    }
    /// <summary> モードを変更する。</summary>
    private void ChangeDispMode(EDispMode mode)
    {
        // The entries are left untouched when the mode does not change.
        if (m_DispMode == mode)
        {
            return;
        }

        // 現在のモードと違うので、変更されたと判定。
        m_DispMode = mode;

        // 切り替える際は、選択状態は初期化する。
        int itemCount = parentAdapter.ItemCount;
        // A mode change writes the new mode into every entry and clears its selection, setting the
        // order back to 0.
        for (int i = 0; i < itemCount; i++)
        {
            Data data = (Data)parentAdapter[i];
            data.mode = mode;
            data.selected = false;
            data.selectNumber = 0;
            parentAdapter[i] = data;
        }
    }

    /// <summary> 表示情報の変更 </summary>
    public void ChangeDispInfo(int info)
    {
        // The loop runs to eMax, so an info value outside 0 to eMax minus 1 hides every info
        // object.
        if (m_ObjInfoArray != null)
        {
            for (int i = 0; i < (int)EDispInfo.eMax; i++)
            {
                m_ObjInfoArray[i].SafeActive(i == info);
            }
        }
    }

    // このアイテムの「保護」チェックを付け外ししたときに、リストのれよだしを防ぐために逐一データ更新
    public void OnToggleValueChange(bool value)
    {
        // The change is written straight into the CharaData so the list's data and the redrawn row
        // agree without reloading.
        if (m_CharaData != null)
        {
            m_CharaData.IsProtect = value;
        }

        // Redrawing lets the protect message show or clear and the button state follow the new
        // value.
        SetData(m_CharaData, m_DispMode, ItemData.selected, ItemData.setting);

        // A selected entry then goes through OnClickButton, which asks the owner for deselection
        // because the callback receives the opposite of the current selected state.
        if (ItemData.selected)
        {
            OnClickButton();
        }
    }
};
