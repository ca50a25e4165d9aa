/*
 * Shows the player's tanks from the formation server data as a list, filtered and sorted by
 * settings kept in RuntimeData, and lets the user switch into a sell mode to pick tanks and sell
 * them through an HTTP request. SetData must run before anything else, because it stores the
 * server data and control parameters and fetches the footer that the click handlers, CreateList
 * and the sell flow all use. A nonzero m_CtrlParam.m_TargetModelID narrows the list to one model
 * and moves the filter and sort settings to a separate pair of RuntimeData slots. In sell mode,
 * taps on list items fill m_ListSelect up to m_MaxSelectNum, the footer shows the running count
 * and total price, and deciding opens a confirmation dialog. After the server confirms a sale, the
 * sold tanks' parts are unequipped, the tanks are removed from m_DictPanzer, the list is rebuilt,
 * the money display is updated and a result dialog opens.
 */
using DrariLia;
using System;
using System.Collections.Generic;
using UnityEngine;
using LantaTec;

public class PanzerCatalogController : AppWindowBase, IWindowController
{
    // パンツァーリスト
    [SerializeField]
    [DisplayName("ListItemAdapter")]
    ListItemAdapter m_Adapter;

    // リストアイテム数
    [DisplayName("リストアイテム数")]
    [SerializeField]
    private UILabel m_LabelListItemCount;

    // 売却ボタン[GameObject]
    [DisplayName("売却ボタン[GameObject]")]
    [SerializeField]
    GameObject m_ObjSell;

    // 表示情報切り替えボタン
    [SerializeField]
    [DisplayName("表示情報切り替えボタン")]
    CycleButton m_ButtonDispInfo;

    // ソートボタン
    [SerializeField]
    [DisplayName("ソートボタンラベル")]
    UILabel m_LabelSortButton;

    // Nothing(GameObject)
    [DisplayName("Nothing(GameObject)")]
    [SerializeField]
    GameObject m_ObjNothing;
    /// <summary>
    /// Filled in Awake from a child of m_ObjNothing and left null when that object is not assigned;
    /// CreateList only writes to it inside its m_ObjNothing null check.
    /// </summary>
    UILabel m_LabelNothing;

    //売却時に選択可能な最大数
    [SerializeField]
    [DisplayName("売却時に選択可能な最大数")]
    private int m_MaxSelectNum = 10;

    // SellButtonLabel
    [SerializeField]
    [DisplayName("SellButtonLabel")]
    public UILabel SellButtonLabel;


    #region Variables

    // 売却選択リスト
    List<int> m_ListSelect = new List<int>();

    // 表示モード
    PanzerCatalogListItem.EDispMode m_DispMode;

    // モデル情報
    FormationScene.FormationServerData m_ServerData;
    /// <summary>
    /// Its m_TargetModelID picks the title in SetData, limits CreateList to one model and chooses
    /// which RuntimeData slots the sort getters and setters use.
    /// </summary>
    FormationScene.FormationCtrlParam m_CtrlParam;

    // Footerの制御
    FooterController m_Footer;

    // Sortの制御
    CmnSortController m_CtrlSort;

    // 売却確認
    AppDialog m_DialogConfirmation;
    // 売却結果
    AppDialog m_DialogResult;

    #endregion Variables

    #region MonoBehaviour methods
    public override void Awake()
    {
        base.Awake();

        if (m_ButtonDispInfo != null)
        {
            // Two cycle entries with types 0 and 1, each labelled with one text formatted with a
            // 1-based number; for example, i = 0 gives type 0 with "1" substituted. The type is
            // what OnClickButtonChangeInfo broadcasts to the list items.
            int n = 2;
            CycleButton.CycleData[] data = new CycleButton.CycleData[n];
            for (int i = 0; i < n; i++)
            {
                int num = i + 1;
                data[i].type = i;
                data[i].name = CMNUtil.StrFormat(TextData.GetText("Common", 20001), new string[] { num.ToString() });
            }
            m_ButtonDispInfo.SetData(data);
            m_ButtonDispInfo.OnChanged += OnClickButtonChangeInfo;
        }

        if (m_ObjNothing != null)
        {
            // Only the first UILabel found under the Nothing object is used for the empty-list
            // message.
            m_LabelNothing = m_ObjNothing.GetComponentInChildren<UILabel>();
        }
        SellButtonLabel.text = TextData.GetText("Panzer", 81003);
    }
    #endregion

    #region Instance methods

    /// <summary>
    /// Enable and Disable only toggle this window's GameObject; no list or selection state is
    /// touched.
    /// </summary>
    public void Enable()
    {
        this.gameObject.SetActive(true);
    }
    public void Disable()
    {
        this.gameObject.SetActive(false);
    }

    public override void Close(bool deleteEnable = false)
    {
        // Leaving sell mode before closing restores the catalog footer, shows the sell button
        // again, clears m_ListSelect and resets the telop text, so the next open starts in catalog
        // mode.
        if (m_DispMode == PanzerCatalogListItem.EDispMode.eSell)
        {
            OnClickButtonChangeMode();
        }

        base.Close(deleteEnable);
    }
    #endregion Instance methods

    #region User methods
    /// <summary>
    /// Recomputes IsAffiliationPlatoon from scratch: every tank is cleared first, then each tank
    /// referenced by a non-empty team slot of any platoon is set. This has to run before
    /// CreateList, whose platoon-based filters read the flag.
    /// </summary>
    void SetAffiliationPlatoon()
    {
        foreach (KeyValuePair<int, PanzerData> pair in m_ServerData.m_DictPanzer)
        {
            pair.Value.IsAffiliationPlatoon = false;
        }

        foreach (KeyValuePair<int, PlatoonData> pair in m_ServerData.m_DictPlatoon)
        {
            PlatoonData platoon = pair.Value;
            foreach (TeamData team in platoon.teamArray)
            {
                if (team.panzer.IsEmpty)
                {
                    continue;
                }
                int id = team.panzer.TankId;

                // A team can reference a tank id that is not in m_DictPanzer; it is skipped rather
                // than throwing on the indexer.
                if (m_ServerData.m_DictPanzer.ContainsKey(id) == false)
                {
                    continue;
                }

                m_ServerData.m_DictPanzer[id].IsAffiliationPlatoon = true;
            }
        }
    }

    public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
    {
        // Both fields are stored first because the title, the sort getters and CreateList all read
        // m_CtrlParam, and every later step reads m_ServerData.
        m_ServerData = serverData;
        m_CtrlParam = ctrlParam;

        // タイトル
        m_MenuData.SetTitle("Formation", m_CtrlParam.m_TargetModelID != 0 ? 60023 : 60004);

        SettingMenu();

        // Platoon flags are refreshed on every SetData, so the filters reflect the platoon data
        // passed in this time.
        SetAffiliationPlatoon();


        // Stored here because OnClickButtonChangeMode and OnClickButtonListItem call the footer
        // without a null check, so SetData must have run before them.
        m_Footer = FrontMenu.Instance.Footer;
        // Registers OnClickButtonDecideSell and OnClickButtonChangeMode as the footer's
        // select-menu callbacks, together with the selection cap.
        m_Footer.InitSelectMenu(TextData.GetText("Common", 20003), m_MaxSelectNum, TextData.GetText("Common", 20004), OnClickButtonDecideSell, OnClickButtonChangeMode);
        m_Footer.SetSelectMenuButtonText(TextData.GetText("System", 10104), TextData.GetText("System", 10108));


        // DispMode
        m_DispMode = PanzerCatalogListItem.EDispMode.eCatalog;


        // SortParam
        m_LabelSortButton.SafeText(GetSortTypeName(GetSortTypeParam()));

        // リスト作成
        CreateList(m_CtrlParam.m_ClearPanzerCatalog);

        // 作り直し
        m_CtrlParam.m_ClearPanzerCatalog = false;

        //チュートリアル再生
        if (AppUtil.IsNeedTutorial(90))
        {
            // PlayTutorial is only called when AppUtil.IsNeedTutorial reports that tutorial 90 is
            // still needed.
            PlayTutorial(90, "panzer_list");
        }
    }

    /// <summary>
    /// With clear true, the adapter is emptied before rebuilding. With false, the existing list is
    /// rebuilt and only the scroll limit is recalculated, so the scroll position is kept. If
    /// m_Adapter is null, nothing happens at all, including the count label.
    /// </summary>
    void CreateList(bool clear)
    {
        if (m_Adapter != null)
        {
            // リストクリア
            if (clear)
            {
                m_Adapter.Clear();
            }


            List<PanzerData> list = new List<PanzerData>();

            // Read once before the loop. The value is whatever the sort dialog last returned, cast
            // to ERefineTypeParam in the switch.
            int refineType = GetSortTypeRefine();
            foreach (KeyValuePair<int, PanzerData> pair in m_ServerData.m_DictPanzer)
            {
                bool bAdd = false;
                PanzerData panzer = pair.Value;

                // 特定の戦車モデルだけの表示
                if (m_CtrlParam.m_TargetModelID != 0 && panzer.model_id != m_CtrlParam.m_TargetModelID)
                {
                    continue;
                }

                // A refine value that matches none of the cases leaves bAdd false, so no tank is
                // listed and the Nothing message appears.
                switch ((ERefineTypeParam)refineType)
                {
                    // 0.なし(すべて)
                    case ERefineTypeParam.eNone:
                        {
                            bAdd = true;
                        }
                        break;

                    // 1.編成中だけ
                    case ERefineTypeParam.eOrganization:
                        {
                            bAdd = panzer.IsOrganization;
                        }
                        break;

                    // 2.非編成中だけ
                    case ERefineTypeParam.eNotOrganization:
                        {
                            bAdd = !panzer.IsOrganization;
                        }
                        break;

                    // 7.小隊所属していない
                    case ERefineTypeParam.eNotAffiliationPlatoon:
                    {
                        bAdd = !panzer.IsAffiliationPlatoon;
                    }
                    break;

                    //お気に入り以外
                    case ERefineTypeParam.eNotAffiliationPlatoonAndNotProtect:
                    {
                        // Hides tanks that are in a platoon and also tanks marked as protected;
                        // only tanks that are neither are listed.
                        bAdd = !panzer.IsAffiliationPlatoon && !panzer.IsProtect;
                    }
                    break;
                }

                if (bAdd)
                {
                    list.Add(panzer);
                }
            }
            int cnt = list.Count;

            if (cnt> 0)
            {

                PanzerCatalogListItem.Data[] listItemData = new PanzerCatalogListItem.Data[cnt];
                for (int i = 0; i < cnt; i++)
                {
                    listItemData[i].mode = m_DispMode;
                    listItemData[i].data = list[i];
                    listItemData[i].onClickFunction = OnClickButtonListItem;
                    listItemData[i].selected = false;
                    listItemData[i].selectNumber = 0;
                    // Restores the selection marks across rebuilds. selectNumber is the 1-based
                    // position in m_ListSelect; for example, with m_ListSelect = [42, 17], tank 17
                    // gets selected = true and selectNumber = 2. This matches the order
                    // OnClickButtonListItem returns.
                    for (int j = 0; j < m_ListSelect.Count; j++)
                    {
                        if (m_ListSelect[j] == list[i].tank_id)
                        {
                            listItemData[i].selected = true;
                            listItemData[i].selectNumber = (j + 1);
                            break;
                        }
                    }
                }
                // Written just before the adapter sorts with PanzerCatalogListItem.Compare.
                // OnClickButtonSortDecide writes the same field before its in-place Sort.
                RuntimeData.PanzerTmpSortTypeParam = GetSortTypeParam();

                // リスト作成
                m_Adapter.Create(listItemData, PanzerCatalogListItem.Compare);

                // スクロール位置を保つための
                if (!clear)
                {
                    // Only the incremental rebuild recalculates the scroll limit; after a clear,
                    // the adapter was already reset.
                    m_Adapter.ReCalcScrollLimit();
                }

                if (m_ObjNothing != null)
                {
                    m_ObjNothing.SafeActive(false);
                }
            }
            else
            {
                //表示するものがない場合
                if (m_ObjNothing != null)
                {
                    // Shows the empty-state message and clears the adapter so no stale items stay
                    // visible when the filter matches nothing.
                    m_ObjNothing.SafeActive(true);
                    m_LabelNothing.SafeText(TextData.GetText("Panzer", 81002));
                }
                m_Adapter.Clear();
            }


            // 表示数
            string countText = cnt.ToString();
            // The count is the filtered count, not the total owned. When it reaches LimitPanzer it
            // is wrapped in colour tags; for example, 100 of 100 renders red, while 99 of 100
            // stays plain.
            if (cnt >= m_ServerData.LimitPanzer)
            {
                countText = "[FF0000]" + countText + "[FFFFFF]";
            }
            m_LabelListItemCount.SafeText(CMNUtil.StrFormat(TextData.GetText("Panzer", 81001), 
                new string[] { countText, m_ServerData.LimitPanzer.ToString()}));
        }
    }

    int GetSortTypeRefine()
    {
        // The per-model view and the full catalog keep separate filter settings in RuntimeData, so
        // changing one leaves the other as it was.
        return (m_CtrlParam.m_TargetModelID != 0) ? RuntimeData.PanzerAvailableSortTypeRefine : RuntimeData.PanzerCatalogSortTypeRefine;
    }
    void SetSortTypeRefine(int type)
    {
        // Mirrors GetSortTypeRefine's choice of slot, so a value written here is the value the
        // getter returns in the same mode.
        if (m_CtrlParam.m_TargetModelID != 0)
        {
            RuntimeData.PanzerAvailableSortTypeRefine = type;
        }
        else
        {
            RuntimeData.PanzerCatalogSortTypeRefine = type;
        }
    }
    int GetSortTypeParam()
    {
        // Same two-slot split as the filter setting, applied to the sort order.
        return (m_CtrlParam.m_TargetModelID != 0) ? RuntimeData.PanzerAvailableSortTypeParam : RuntimeData.PanzerCatalogSortTypeParam;
    }
    void SetSortTypeParam(int type)
    {
        if (m_CtrlParam.m_TargetModelID != 0)
        {
            RuntimeData.PanzerAvailableSortTypeParam = type;
        }
        else
        {
            RuntimeData.PanzerCatalogSortTypeParam = type;
        }
    }

    int CalcSellPrice()
    {
        // Sums sell_price over the selected ids that are still in m_DictPanzer; missing ids add
        // nothing, and an empty selection gives 0.
        int sellPrice = 0;
        foreach (int tank_id in m_ListSelect)
        {
            if (!m_ServerData.m_DictPanzer.ContainsKey(tank_id))
            {
                continue;
            }

            sellPrice += m_ServerData.m_DictPanzer[tank_id].sell_price;
        }
        return sellPrice;
    }

    #endregion User methods

    #region OnClick Event
    /// <summary>
    /// Returns the selection order for the tapped item. In catalog mode it opens the detail menu
    /// and returns 0; the panzer passed on is null when the id is not in the dictionary. In sell
    /// mode it returns the new 1-based position when a tank is added, 0 when the cap blocks it, and
    /// -1 when it is deselected. Either way the footer gets the new count and total price.
    /// </summary>
    int OnClickButtonListItem(int tank_id, bool select)
    {
        int selectOrder = 0;
        if (m_DispMode == PanzerCatalogListItem.EDispMode.eCatalog)
        {
            // 選択されたパンツァーを開く
            PanzerData panzerData = m_ServerData.m_DictPanzer.ContainsKey(tank_id) ? m_ServerData.m_DictPanzer[tank_id] : null;
            m_CtrlParam.SetDetailPanzer(panzerData, 0);

            FormationScene scene = SceneBase.Instance as FormationScene;
            scene.OpenMenuAnimWait(13, m_CtrlParam, true, true);
        }
        else
        {
            if (select)
            {
                // With a cap of 10: 9 selected means the add succeeds and 10 is returned; 10
                // selected means the list is unchanged, a log is written and 0 is returned.
                if (m_ListSelect.Count < m_MaxSelectNum)
                {
                    m_ListSelect.Add(tank_id);
                    selectOrder = m_ListSelect.Count;
                }
                else
                {
                    CMNDebug.Log("Over Select: " + m_ListSelect.Count);
                }
            }
            else
            {
                if (m_ListSelect.Contains(tank_id))
                {
                    m_ListSelect.Remove(tank_id);
                }
                // -1 is returned even when the id was not in the list, since Remove is skipped but
                // the order is still reported as cleared.
                selectOrder = -1;
            }

            m_Footer.SetSelectMenu(m_ListSelect.Count, CalcSellPrice());
        }
        return selectOrder;
    }

    #region OnClick Button

    // Sort
    public void OnClickButtonSort()
    {
        GameObject objSort = null;
        // The CmnSort prefab is created once and its controller cached; later opens reuse the same
        // object.
        if (m_CtrlSort == null)
        {
            FormationScene scene = SceneBase.Instance as FormationScene;
            objSort = scene.CreateLinkPrefab("CmnSort");
            m_CtrlSort = objSort.GetComponent<CmnSortController>();
        }
        else
        {
            objSort = m_CtrlSort.gameObject;
        }

        GameObject objParent = objSort.transform.parent.gameObject;


        // Passes the current filter and sort so the dialog opens with them preselected;
        // OnClickButtonSortDecide receives the user's choice.
        m_CtrlSort.SetData(GetSortParamCheckBox(GetSortTypeRefine()), GetSortParamButton(GetSortTypeParam()), OnClickButtonSortDecide);

        // A half-transparent black background is created under the sort object's parent on each
        // open.
        m_CtrlSort.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f), objParent);
        m_CtrlSort.Open();
    }
    // Sort決定
    void OnClickButtonSortDecide(int refine_type, int sort_type)
    {
        // The old values must be read before the setters run, because the setters overwrite the
        // RuntimeData fields they come from.
        int refineOld = GetSortTypeRefine();
        int sortOld = GetSortTypeParam();

        // 変更結果を保存
        SetSortTypeRefine(refine_type);
        SetSortTypeParam(sort_type);

        // フィルタ切り替え
        if (refineOld != refine_type)
        {
            // A filter change alters which tanks belong in the list, so the list is fully rebuilt
            // with a clear instead of being resorted.
            CreateList(true);
        }
        // ソートのみ変更
        else
        {
            // A sort-only change reorders the existing items in place; nothing is done when the
            // order is unchanged or the list is empty.
            if (sortOld != sort_type && m_Adapter != null && m_Adapter.ItemCount > 0)
            {
                RuntimeData.PanzerTmpSortTypeParam = GetSortTypeParam();

                m_Adapter.Sort(PanzerCatalogListItem.Compare);
            }
        }

        //ソートボタンのテキスト変更
        m_LabelSortButton.SafeText(GetSortTypeName(GetSortTypeParam()));
    }


    // 表示情報の切り替え
    void OnClickButtonChangeInfo(CycleButton.CycleData data)
    {
        // Sends the chosen cycle type (0 or 1) to every child. DontRequireReceiver means children
        // without ChangeDispInfo are ignored instead of raising an error.
        this.gameObject.BroadcastMessage("ChangeDispInfo", data.type, SendMessageOptions.DontRequireReceiver);
    }


    public void OnClickButtonChangeMode()
    {
        // Toggles between catalog and sell mode, switching the footer menu, broadcasting the mode
        // to each list item, showing or hiding the sell button and replacing the telop text.
        switch (m_DispMode)
        {
            case PanzerCatalogListItem.EDispMode.eCatalog:
                {
                    // Footerの売却モードに切り替え
                    m_Footer.ChangeMenu();
                    // The footer starts at zero because m_ListSelect is always empty in catalog
                    // mode: it is cleared when sell mode ends and after a sale, and catalog taps
                    // never add to it.
                    m_Footer.SetSelectMenu(0, 0);

                    m_DispMode = PanzerCatalogListItem.EDispMode.eSell;

                    // アイテムリスト各リストアイテムに送信
                    this.gameObject.BroadcastMessage("ChangeDispMode", PanzerCatalogListItem.EDispMode.eSell, SendMessageOptions.DontRequireReceiver);

                    m_ObjSell.SafeActive(false);


                    // TelopWindowのTextを差し替え
                    m_TelopData.text = TextData.GetText("Telop", 300021);

                    // UpdateTextは１フレームしか動かないので強制で書き換える
                    if (FrontMenu.Instance.Footer.Telop != null)
                    {
                        FrontMenu.Instance.Footer.Telop.SetText(m_TelopData.Text);
                    }

                }
                break;

            case PanzerCatalogListItem.EDispMode.eSell:
                {
                    // Footerの売却モードに切り替え
                    m_Footer.ChangeMenu();

                    m_DispMode = PanzerCatalogListItem.EDispMode.eCatalog;

                    // アイテムリスト各リストアイテムに送信
                    this.gameObject.BroadcastMessage("ChangeDispMode", PanzerCatalogListItem.EDispMode.eCatalog, SendMessageOptions.DontRequireReceiver);


                    m_ObjSell.SafeActive(true);

                    if (m_ListSelect != null)
                    {
                        // Leaving sell mode drops the whole selection, so reentering starts from
                        // nothing.
                        m_ListSelect.Clear();
                    }

                    // TelopWindowのTextを差し替え
                    m_TelopData.text = TextData.GetText("Telop", 300020);

                    // UpdateTextは１フレームしか動かないので強制で書き換える
                    if (FrontMenu.Instance.Footer.Telop != null)
                    {
                        FrontMenu.Instance.Footer.Telop.SetText(m_TelopData.Text);
                    }
                }
                break;
        }
    }

    public void OnClickButtonDecideSell()
    {
        OpenDialogConfirmation();
    }

    #endregion OnClick Button

    #endregion OnClick Event

    /// <summary>
    /// Five filter options with types 0, 1, 2, 7 and 8. The one matching the current setting is
    /// marked selected; if none match, none is marked. The type of the chosen option comes back as
    /// refine_type in OnClickButtonSortDecide.
    /// </summary>
    LantaTec.SortParam[] GetSortParamCheckBox(int type)
    {
        int n = 5;
        LantaTec.SortParam[] arrayRefine = new LantaTec.SortParam[n];
        arrayRefine[0] = new LantaTec.SortParam(0, TextData.GetText("Common", 23000));
        arrayRefine[1] = new LantaTec.SortParam(1, TextData.GetText("Common", 23002));
        arrayRefine[2] = new LantaTec.SortParam(2, TextData.GetText("Common", 23003));
        arrayRefine[3] = new LantaTec.SortParam(7, TextData.GetText("Common", 23016));
        arrayRefine[4] = new LantaTec.SortParam(8, TextData.GetText("Common", 23017));


        for (int i = 0; i < n; i++)
        {
            if (arrayRefine[i].type == type)
            {
                arrayRefine[i].select = true;
                break;
            }
        }

        return arrayRefine;
    }
    LantaTec.SortParam[] GetSortParamButton(int type)
    {
        // Six sort options: types 0 to 3 plus two enum values. The current setting is marked the
        // same way as the filter options.
        int n = 6;
        LantaTec.SortParam[] arraySort = new LantaTec.SortParam[n];
        arraySort[0] = new LantaTec.SortParam(0, TextData.GetText("Common", 23122));
        arraySort[1] = new LantaTec.SortParam(1, TextData.GetText("Common", 23123));
        arraySort[2] = new LantaTec.SortParam(2, TextData.GetText("Common", 23124));
        arraySort[3] = new LantaTec.SortParam(3, TextData.GetText("Common", 23125));
        arraySort[4] = new LantaTec.SortParam((int)ESortTypeParam.eUniqueIDUp, TextData.GetText("Common", 23136));
        arraySort[5] = new LantaTec.SortParam((int)ESortTypeParam.ePriceDown, TextData.GetText("Common", 23137));

        for (int i = 0; i < n; i++)
        {
            if (arraySort[i].type == type)
            {
                arraySort[i].select = true;
                break;
            }
        }

        return arraySort;
    }
    string GetSortTypeName(int type)
    {
        // Returns the sort button label; a type outside the six cases gives an empty string. The
        // last two cases reuse the same text ids as their options in GetSortParamButton.
        string name = string.Empty;

        switch ((ESortTypeParam)type)
        {
            case LantaTec.ESortTypeParam.eDateUp:
                name = TextData.GetText("Common", 23322);
                break;
            case LantaTec.ESortTypeParam.eDateDown:
                name = TextData.GetText("Common", 23323);
                break;
            case LantaTec.ESortTypeParam.eRankUp:
                name = TextData.GetText("Common", 23324);
                break;
            case LantaTec.ESortTypeParam.eRankDown:
                name = TextData.GetText("Common", 23325);
                break;
            case LantaTec.ESortTypeParam.eUniqueIDUp:
                name = TextData.GetText("Common", 23136);
                break;
            case LantaTec.ESortTypeParam.ePriceDown:
                name = TextData.GetText("Common", 23137);
                break;

        }

        return name;
    }



    // 売却確認ダイアログ
    void OpenDialogConfirmation()
    {
        // Created once and reused. It is parented under the UI camera's Panel child when a camera
        // exists, otherwise with a null parent. The texts and callback are set again on every
        // open.
        if (m_DialogConfirmation == null)
        {
            Camera uiCamera = SceneBase.Instance.UICamera();
            m_DialogConfirmation = AppDialog.CreateDialog(AppDialog.EDialogSize.eL,
                                                          AppDialog.EDialogType.eYesNo,
                                                          "DialogWindowYesNo",
                                                          uiCamera != null ? uiCamera.transform.Find("Panel") : null);
        }

        // テキスト設定
        string title = TextData.GetText("Panzer", 81003);
        // The count and total price are computed when the dialog opens, from the current
        // m_ListSelect.
        int cnt = m_ListSelect.Count;
        string mess1 = CMNUtil.StrFormat(TextData.GetText("Panzer", 81004), new string[] { cnt.ToString() });
        int sell_price = CalcSellPrice();
        string mess2 = CMNUtil.StrFormat(TextData.GetText("Panzer", 81005), new string[] { sell_price.ToString() });
        string mess3 = TextData.GetText("Panzer", 81006);
        m_DialogConfirmation.SetDataNotice(title, mess1, mess2, mess3, null);
        m_DialogConfirmation.ButtonFunction = OnClickDialogButtonConfirmation;
        m_DialogConfirmation.SetButtonText(TextData.GetText("System", 10101), TextData.GetText("System", 10102));
        m_DialogConfirmation.Open();
    }
    // 売却確認ダイアログ
    void OnClickDialogButtonConfirmation(int result)
    {
        // Only a result of 1 starts the sale. Any other result leaves the selection and sell mode
        // as they were.
        if (result == 1)
        {
            // 売却
            RequestSellPanzer(m_ListSelect.ToArray());
        }
    }

    // 結果ダイアログ
    void OpenDialogResult(int price)
    {
        // Created lazily in the same way as the confirmation dialog, as a medium OK dialog.
        if (m_DialogResult == null)
        {
            Camera uiCamera = SceneBase.Instance.UICamera();
            m_DialogResult = AppDialog.CreateDialog(AppDialog.EDialogSize.eM,
                                                    AppDialog.EDialogType.eOk,
                                                    "Result",
                                                    uiCamera != null ? uiCamera.transform.Find("Panel") : null);
        }

        // テキスト設定
        string title = TextData.GetText("Panzer", 81007);
        string mess = CMNUtil.StrFormat(TextData.GetText("Panzer", 81008), new string[] { price.ToString() });
        m_DialogResult.SetData(title, mess, null);
        m_DialogResult.Open();

    }




    #region 売却

    // 売却
    void RequestSellPanzer(int[] array)
    {
        FormationScene scene = SceneBase.Instance as FormationScene;
        // Input stays locked until ResponseSellPanzer unlocks it. The request carries a copy of
        // the selection made by ToArray, so later changes to m_ListSelect do not alter it.
        scene.LockInput();

        RequestData_FormationSellPanzer requestData = new RequestData_FormationSellPanzer();
        requestData.tankIDArray = array;
        HttpRequestManager.Request(HttpRequestDefine.FORMATION_SELL_PANZER, requestData, ResponseSellPanzer);
    }
    // 売却
    void ResponseSellPanzer(HttpMsgPackRequest response)
    {
        FormationScene scene = SceneBase.Instance as FormationScene;
        // Unlocked before checking the outcome, so a failed request does not leave input locked.
        // On failure nothing else changes: the selection and sell mode remain.
        scene.UnLockInput();

        if (response.isSuccess)
        {
            ResponseData_FormationSellPanzer responseData = response.GetResponseData<ResponseData_FormationSellPanzer>();
            if (responseData != null && responseData.isSuccess)
            {
                // 売却した戦車のパーツ表示削除用。
                if (responseData.tankIDArray != null)
                {
                    // サーバデータから売却した戦車を削除
                    foreach (int tank_id in responseData.tankIDArray)
                    {
                        // The ids the server returns decide what is removed, not the local
                        // selection; ids already absent from m_DictPanzer are skipped.
                        if (m_ServerData.m_DictPanzer.ContainsKey(tank_id))
                        {
                            //売却前に装備しているパーツを表示から除外しておく
                            //これをしておかないとマザータンクの編成が変わった時にパーツ表示がおかしくなる
                            PanzerData removePanzerData = m_ServerData.m_DictPanzer[tank_id];
                            if (removePanzerData != null)
                            {
                                // For each of the weapon, armor and drive slots, the part on the
                                // tank and the dictionary entry with the same parts_id are both
                                // unequipped. This only happens when that id exists in
                                // m_DictParts.
                                if (removePanzerData.parts_weapon != null && m_ServerData.m_DictParts.ContainsKey(removePanzerData.parts_weapon.parts_id))
                                {
                                    removePanzerData.parts_weapon.UnEquip();
                                    if (m_ServerData.m_DictParts[removePanzerData.parts_weapon.parts_id] != null)
                                    {
                                        m_ServerData.m_DictParts[removePanzerData.parts_weapon.parts_id].UnEquip();
                                    }
                                }
                                if (removePanzerData.parts_armor != null && m_ServerData.m_DictParts.ContainsKey(removePanzerData.parts_armor.parts_id))
                                {
                                    removePanzerData.parts_armor.UnEquip();
                                    if (m_ServerData.m_DictParts[removePanzerData.parts_armor.parts_id] != null)
                                    {
                                        m_ServerData.m_DictParts[removePanzerData.parts_armor.parts_id].UnEquip();
                                    }
                                }
                                if (removePanzerData.parts_drive != null && m_ServerData.m_DictParts.ContainsKey(removePanzerData.parts_drive.parts_id))
                                {
                                    removePanzerData.parts_drive.UnEquip();
                                    if (m_ServerData.m_DictParts[removePanzerData.parts_drive.parts_id] != null)
                                    {
                                        m_ServerData.m_DictParts[removePanzerData.parts_drive.parts_id].UnEquip();
                                    }
                                }
                            }

                            // The tank is removed only after its parts are released, because the
                            // removed entry is the only link to those part ids.
                            m_ServerData.m_DictPanzer.Remove(tank_id);
                        }
                    }

                    // リスト作成
                    CreateList(false);
                }

                // リストクリア
                m_ListSelect.Clear();
                // The selection is cleared after CreateList has run; the sold tanks are already
                // gone from the dictionary, so no stale marks remain in the rebuilt list.
                m_Footer.SetSelectMenu(m_ListSelect.Count, 0);

                //所持金を更新
                UserInfoController ctrlUserPara = FrontMenu.GetUserParamController();
                if (ctrlUserPara != null)
                {
                    // Sets the money to the total reported by the server rather than adding the
                    // sale price locally.
                    ctrlUserPara.SetMoney(responseData.game_money);
                }

                // ダイアログ表示
                OpenDialogResult(responseData.sell_price);
            }
        }
    }

    #endregion 売却
}
