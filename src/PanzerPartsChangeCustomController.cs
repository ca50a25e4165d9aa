/*
 * Drives the formation scene's part-change screen for one tank slot, from listing candidate parts
 * to sending the equip or remove request. SetData copies the tank, its current part and the
 * category from the shared control parameters, then builds the list and shows the current part's
 * stats in the footer panels. A list click stores the chosen id, shows before → after values and
 * enables the decide button. Deciding applies the platoon rules and may ask for confirmation.
 * Request then sends an equip or remove HTTP call, and each response updates the shared part and
 * tank dictionaries. The sort popup writes the chosen order to RuntimeData and re-sorts the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// 編成シーンのパーツ選択画面のコントローラ
/// </summary>	
public class PanzerPartsChangeCustomController : AppWindowBase, IWindowController
{
    // Inspectorで設定する各種ディスプレイ
    [SerializeField]
    [DisplayName("ListItemAdapter")]
    private ListItemAdapter m_Adapter;
    [SerializeField]
    [DisplayName("表示情報切り替えボタン")]
    private CycleButton m_ButtonDispInfo;
    [SerializeField]
    [DisplayName("ソートボタンラベル")]
    private UILabel m_LabelSortButton;

    [SerializeField]
    [DisplayName("Nothing(GameObject)")]
    private GameObject m_ObjNothing;
    /// <summary>
    /// Found in Awake among m_ObjNothing's children, and given the empty-list message when
    /// CreateList has no rows.
    /// </summary>
    private UILabel m_LabelNothing;

    /// <summary>
    /// The four footer panels each show one stat as a title and value, or as a before → after
    /// change. GetObjGroup maps the numbers 1 to 4 onto them in a different order from these
    /// fields.
    /// </summary>
    [SerializeField]
    [BeginGroup("フッター")]
    [DisplayName("左上")]
    private DisplayObjectChange m_ChangeLT;
    [SerializeField]
    [DisplayName("左下")]
    private DisplayObjectChange m_ChangeLB;
    [SerializeField]
    [DisplayName("右上")]
    private DisplayObjectChange m_ChangeRT;
    [SerializeField]
    [DisplayName("右下")]
    private DisplayObjectChange m_ChangeRB;
    [SerializeField]
    [DisplayName("決定ボタン")]
    [EndGroup]
    private UIButton m_ButtonDecide;

    /// <summary>
    /// The aptitude row is made visible only when the category is ePartsDrive; for other categories
    /// it is hidden on every refresh.
    /// </summary>
    [DisplayName("地形適正")]
    public GameObject m_ObjLand;
    [DisplayName("地形適正(タイトル)")]
    public UILabel m_LabelTitleAptitude;
    [DisplayName("地形適正(前)")]
    public DisplayAptitude m_BeforeAptitude;
    [DisplayName("地形適正(後)")]
    public DisplayAptitude m_AfterAptitude;
    [DisplayName("地形適正(矢印)")]
    public UILabel m_LabelArrowAptitude;
    
    /// <summary>
    /// 編成シーンで使用する共有情報
    /// </summary>
    private FormationScene.FormationServerData m_ServerData;

    /// <summary>
    /// 編成シーンで使用する一時的な情報
    /// </summary>
    private FormationScene.FormationCtrlParam m_CtrlParam;

    /// <summary>
    /// Copied from m_CtrlParam in SetData: the tank being edited and the part now in the edited
    /// slot, which is null when the slot is empty.
    /// </summary>
    private PanzerData m_PanzerData;
    private PanzerPartsData m_PartsData;

    //リストの表示モード
    private PanzerPartsCatalogListItem.EDispMode m_DispMode;


    //選択中のパーツのパーツID
    private int m_SelectPartsId;

    /// <summary>
    /// Both dialogs are created on their first use and reused afterwards; each open resets their
    /// texts.
    /// </summary>
    AppDialog m_DialogCaution;
    AppDialog m_DialogConfirmation;

    /// <summary>
    /// Created on the first OnClickButtonSort and kept for later openings.
    /// </summary>
    CmnSortController m_CtrlSort;

    /// <summary>
    /// Filters CreateList by category and picks the stat layout in both footer methods; eInvalid
    /// means no category filter.
    /// </summary>
    private ItemCategory m_ItemCategory;

    /// <summary>
    /// 起動時に1回呼ばれる
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        // Builds three cycle entries with type 0, 1 and 2. OnClickButtonChangeInfo later casts
        // that type to EDispInfo and broadcasts it to the list items.
        if (m_ButtonDispInfo != null)
        {
            //リストの中身の情報の表示方法を変えるボタン
            const int MENU_SIZE = 3;
            DrariLia.CycleButton.CycleData[] menu = new DrariLia.CycleButton.CycleData[MENU_SIZE];
            for (int i = 0; i < MENU_SIZE; i++)
            {
                // The label number is one-based, so entry 0 is labelled with "1" and entry 2 with
                // "3".
                int no = (i + 1);
                menu[i].type = i;
                menu[i].name = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 20001), new string[]{no.ToString()});
            }
            m_ButtonDispInfo.SetData(menu);
            m_ButtonDispInfo.OnChanged += OnClickButtonChangeInfo;
        }

        if (m_ObjNothing != null)
        {
            m_LabelNothing = m_ObjNothing.GetComponentInChildren<UILabel>();
        }
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    //リストの中身決定
    public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
    {
        SettingMenu();

        m_ServerData = serverData;
        m_CtrlParam = ctrlParam;

        // Every row built by CreateList gets this mode, so each SetData call resets the list to
        // the remodel display.
        m_DispMode = PanzerPartsCatalogListItem.EDispMode.eRemodel;

        m_PanzerData = m_CtrlParam.m_PanzerData;
        m_PartsData = m_CtrlParam.m_PartsData;

        m_ItemCategory = ctrlParam.m_ItemCategory;


        //リストをつくる
        CreateList(m_ItemCategory);

        //現在装備しているパーツの情報
        InitSelectMenu(m_CtrlParam.m_PartsData);

        // The decide button stays disabled until OnClickButtonListItem receives select == true.
        if (m_ButtonDecide != null)
        {
            m_ButtonDecide.isEnabled = false;
        }

        // The sort type lives in RuntimeData, so the order chosen on an earlier visit is shown and
        // applied again.
        m_LabelSortButton.SafeText(GetSortTypeName(RuntimeData.PartsChangeSortTypeParam));
    }

    //リストをつくる
    void CreateList(ItemCategory category)
    {
        if (m_Adapter != null)
        {
            m_Adapter.Clear();

            //リスト
            List<PanzerPartsData> parts_list = new List<PanzerPartsData>();
            // A leading null entry becomes the "remove equipment" row, so the list always has at
            // least this one row.
            parts_list.Add(null); // 装備解除用
            // -1 marks an empty slot or a missing tank. It keeps the id comparison below from
            // matching any real part and makes remove_active false.
            int equip_parts_id = (m_PartsData != null)? m_PartsData.parts_id : (-1);
            int model_id_equip = (m_PanzerData != null)? m_PanzerData.model_id : -1;
            foreach( KeyValuePair<int, PanzerPartsData> pair in m_ServerData.m_DictParts )
            {
                //パーツ情報
                PanzerPartsData p_data = pair.Value;
                // With eInvalid every category passes; otherwise the part's int category must
                // equal the enum value.
                if ((category == ItemCategory.eInvalid) || 
                    ((int)category == p_data.category))
                {
                    // 装備中の車両のモデルで絞り込み
                    if (model_id_equip == p_data.model_id)
                    {
                        // Only parts for the same tank model are listed, and parts equipped
                        // anywhere are left out, as is the slot's own part. For example, with part
                        // 12 in the slot, part 12 and any part whose IsEquip is true are skipped.
                        if (p_data.IsEquip == false && equip_parts_id != p_data.parts_id)
                        {
                            parts_list.Add(p_data);
                        }
                    }
                }
            }

            int num = parts_list.Count;
            if (num > 0)
            {
                PanzerPartsCatalogListItem.Data[] _data = new PanzerPartsCatalogListItem.Data[num];
                for (int i = 0; i < num; i++)
                {
                    if (parts_list[i] == null)
                    {
                        _data[i].remove = true;
                        // remove_active is true only when a part with a positive id is in the
                        // slot; with the -1 sentinel it is false.
                        _data[i].remove_active = (equip_parts_id > 0);
                    }
                    else
                    {
                        _data[i].remove = false;
                    }

                    _data[i].mode = m_DispMode;

                    _data[i].data = parts_list[i];
                    _data[i].onClickFunction = OnClickButtonListItem;
                    _data[i].onClickFunctionAttackRange = OnClickButtonAttackRange; //射程範囲ボタンを押したので、射程範囲を親のシーンに送る
                    _data[i].selected = false;
                }
                // The change-sort value is copied into the temporary sort value right before the
                // adapter sorts with PanzerPartsCatalogListItem.Compare. OnClickButtonSortDecide
                // makes the same copy before it re-sorts.
                RuntimeData.PartsTmpSortTypeParam = RuntimeData.PartsChangeSortTypeParam;
                m_Adapter.Create<PanzerPartsCatalogListItem.Data>(_data, PanzerPartsCatalogListItem.Compare);
                
                // SafeActive is used on the "nothing" object so that a missing object is
                // tolerated, as the label call in the other branch does.
                m_ObjNothing.SafeActive(false);
            } else {
                m_ObjNothing.SafeActive(true);
                m_LabelNothing.SafeText(DrariLia.TextData.GetText("Panzer", 81106));
            }
        }
    }

    private void InitSelectMenu( PanzerPartsData before )
    {
        ItemCategory category = m_CtrlParam.m_ItemCategory;

        // Shows the current part with no comparison; called once per SetData.
        m_ObjLand.SafeActive( category == ItemCategory.ePartsDrive );
        m_LabelTitleAptitude.SafeText( DrariLia.TextData.GetText("Common", 21107) );
            
        // An empty slot uses the same layout as a filled one, with 0 for each value. Weapons use
        // LT, LB and RT. Armor and drive use LT and RT. RB is always blank.
        if (before == null)
        {
            switch (category)
            {
                case ItemCategory.ePartsWeapon:
                    m_ChangeLT.SetTitleValue(DrariLia.TextData.GetText("Common", 21203), 0);
                    m_ChangeLB.SetTitleValue(DrariLia.TextData.GetText("Common", 21206), 0);
                    m_ChangeRT.SetTitleValue(DrariLia.TextData.GetText("Common", 21208), 0);
                    m_ChangeRB.SetTitleValue(string.Empty, string.Empty);
                    break;
                case ItemCategory.ePartsArmor:
                    m_ChangeLT.SetTitleValue(DrariLia.TextData.GetText("Common", 21209), 0);
                    m_ChangeLB.SetTitleValue(string.Empty, string.Empty);
                    m_ChangeRT.SetTitleValue(DrariLia.TextData.GetText("Common", 21204), 0);
                    m_ChangeRB.SetTitleValue(string.Empty, string.Empty);
                    break;
                case ItemCategory.ePartsDrive:
                    m_ChangeLT.SetTitleValue(DrariLia.TextData.GetText("Common", 21205), 0);
                    m_ChangeLB.SetTitleValue(string.Empty, string.Empty);
                    m_ChangeRT.SetTitleValue(DrariLia.TextData.GetText("Common", 21207), 0);
                    m_ChangeRB.SetTitleValue(string.Empty, string.Empty);
                    if (m_BeforeAptitude != null)
                    {
                        // The before display gets true and the after display gets false as the
                        // second argument here, while SetSelectMenu passes true for both.
                        m_BeforeAptitude.SetData(0, true);
                    }
                    if (m_AfterAptitude != null)
                    {
                        m_AfterAptitude.SetData(0, false);
                    }
                    m_LabelArrowAptitude.SafeText( string.Empty );
                    break;
            }
        }
        else
        {
            switch (category)
            {
                case ItemCategory.ePartsWeapon:
                    m_ChangeLT.SetTitleValue(DrariLia.TextData.GetText("Common", 21203), before.Attack);
                    m_ChangeLB.SetTitleValue(DrariLia.TextData.GetText("Common", 21206), before.Hit);
                    m_ChangeRT.SetTitleValue(DrariLia.TextData.GetText("Common", 21208), before.LoadSpeed);
                    m_ChangeRB.SetTitleValue(string.Empty, string.Empty);
                    break;
                case ItemCategory.ePartsArmor:
                    m_ChangeLT.SetTitleValue(DrariLia.TextData.GetText("Common", 21209), before.Hp);
                    m_ChangeLB.SetTitleValue(string.Empty, string.Empty);
                    m_ChangeRT.SetTitleValue(DrariLia.TextData.GetText("Common", 21204), before.Defense);
                    m_ChangeRB.SetTitleValue(string.Empty, string.Empty);
                    break;
                case ItemCategory.ePartsDrive:
                    m_ChangeLT.SetTitleValue(DrariLia.TextData.GetText("Common", 21205), before.Evade);
                    m_ChangeLB.SetTitleValue(string.Empty, string.Empty);
                    m_ChangeRT.SetTitleValue(DrariLia.TextData.GetText("Common", 21207), before.MovingForce);
                    m_ChangeRB.SetTitleValue(string.Empty, string.Empty);
                    // The current drive part's aptitude flags go to the before display; the after
                    // display is reset to 0 until an item is picked.
                    m_BeforeAptitude.SetData(before.aptitude_flag, true);
                    m_AfterAptitude.SetData(0, false);
                    m_LabelArrowAptitude.SafeText( string.Empty );
                    break;
            }
        }
    }
    //リストの項目を選択したときに、情報を表示してやる
    private void SetSelectMenu( PanzerPartsData before, PanzerPartsData after )
    {
        // Handles four cases. When both parts are null nothing is updated. A null after previews
        // removal as before → 0. A null before previews 0 → after. Otherwise it shows before →
        // after. For example, a weapon with Attack 120 and the remove row picked shows 120 → 0.
        ItemCategory category = m_CtrlParam.m_ItemCategory;

        m_ObjLand.SafeActive( category == ItemCategory.ePartsDrive );

        // after is null whenever the clicked id is not in m_DictParts, which is how the remove row
        // reaches this branch.
        if (after == null)
        {
            if (before != null)
            {
                switch (category)
                {
                    case ItemCategory.ePartsWeapon:
                        m_ChangeLT.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21203), before.Attack, 0, "→");
                        m_ChangeLB.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21206), before.Hit, 0, "→");
                        m_ChangeRT.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21208), before.LoadSpeed, 0, "→");
                        m_ChangeRB.SetTitleChangeValue(string.Empty, string.Empty, string.Empty, string.Empty);
                        break;
                    case ItemCategory.ePartsArmor:
                        m_ChangeLT.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21209), before.Hp, 0, "→");
                        m_ChangeLB.SetTitleChangeValue(string.Empty, string.Empty, string.Empty, string.Empty);
                        m_ChangeRT.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21204), before.Defense, 0, "→");
                        m_ChangeRB.SetTitleChangeValue(string.Empty, string.Empty, string.Empty, string.Empty);
                        break;
                    case ItemCategory.ePartsDrive:
                        m_ChangeLT.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21205), before.Evade, 0, "→");
                        m_ChangeLB.SetTitleChangeValue(string.Empty, string.Empty, string.Empty, string.Empty);
                        m_ChangeRT.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21207), before.MovingForce, 0, "→");
                        m_ChangeRB.SetTitleChangeValue(string.Empty, string.Empty, string.Empty, string.Empty);
                        if (m_BeforeAptitude != null)
                        {
                            m_BeforeAptitude.SetData(before.aptitude_flag, true);
                        }
                        if (m_AfterAptitude != null)
                        {
                            m_AfterAptitude.SetData(0, true);
                        }
                        m_LabelArrowAptitude.SafeText("→");
                        break;
                }
            }
        }
        else
        {
            // An empty slot is compared from 0, so picking a part with Defense 40 shows 0 → 40.
            if (before == null)
            {
                switch (category)
                {
                    case ItemCategory.ePartsWeapon:
                        m_ChangeLT.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21203), 0, after.Attack, "→");
                        m_ChangeLB.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21206), 0, after.Hit, "→");
                        m_ChangeRT.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21208), 0, after.LoadSpeed, "→");
                        m_ChangeRB.SetTitleChangeValue(string.Empty, string.Empty, string.Empty, string.Empty);
                        break;
                    case ItemCategory.ePartsArmor:
                        m_ChangeLT.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21209), 0, after.Hp, "→");
                        m_ChangeLB.SetTitleChangeValue(string.Empty, string.Empty, string.Empty, string.Empty);
                        m_ChangeRT.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21204), 0, after.Defense, "→");
                        m_ChangeRB.SetTitleChangeValue(string.Empty, string.Empty, string.Empty, string.Empty);
                        break;
                    case ItemCategory.ePartsDrive:
                        m_ChangeLT.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21205), 0, after.Evade, "→");
                        m_ChangeLB.SetTitleChangeValue(string.Empty, string.Empty, string.Empty, string.Empty);
                        m_ChangeRT.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21207), 0, after.MovingForce, "→");
                        m_ChangeRB.SetTitleChangeValue(string.Empty, string.Empty, string.Empty, string.Empty);
                        if (m_BeforeAptitude != null)
                        {
                            m_BeforeAptitude.SetData(0, true);
                        }
                        if (m_AfterAptitude != null)
                        {
                            m_AfterAptitude.SetData(after.aptitude_flag, true);
                        }
                        m_LabelArrowAptitude.SafeText("→");
                        break;
                }
            }
            else
            {
                // Both parts exist, so each stat shows the old and the new value side by side,
                // using the same panel layout as the other branches.
                switch (category)
                {
                    case ItemCategory.ePartsWeapon:
                        m_ChangeLT.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21203), before.Attack, after.Attack, "→");
                        m_ChangeLB.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21206), before.Hit, after.Hit, "→");
                        m_ChangeRT.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21208), before.LoadSpeed, after.LoadSpeed, "→");
                        m_ChangeRB.SetTitleChangeValue(string.Empty, string.Empty, string.Empty, string.Empty);
                        break;
                    case ItemCategory.ePartsArmor:
                        m_ChangeLT.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21209), before.Hp, after.Hp, "→");
                        m_ChangeLB.SetTitleChangeValue(string.Empty, string.Empty, string.Empty, string.Empty);
                        m_ChangeRT.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21204), before.Defense, after.Defense, "→");
                        m_ChangeRB.SetTitleChangeValue(string.Empty, string.Empty, string.Empty, string.Empty);
                        break;
                    case ItemCategory.ePartsDrive:
                        m_ChangeLT.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21205), before.Evade, after.Evade, "→");
                        m_ChangeLB.SetTitleChangeValue(string.Empty, string.Empty, string.Empty, string.Empty);
                        m_ChangeRT.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21207), before.MovingForce, after.MovingForce, "→");
                        m_ChangeRB.SetTitleChangeValue(string.Empty, string.Empty, string.Empty, string.Empty);
                        if (m_BeforeAptitude != null)
                        {
                            m_BeforeAptitude.SetData(before.aptitude_flag, true);
                        }
                        if (m_AfterAptitude != null)
                        {
                            m_AfterAptitude.SetData(after.aptitude_flag, true);
                        }
                        m_LabelArrowAptitude.SafeText("→");
                        break;
                }
            }
        }
    }

    //リストの項目を押したときの処理
    private int OnClickButtonListItem(int parts_id, bool select)
    {
        // Request and OnClickButtonDecide read this id; an id of 0 or less is treated as removal
        // there.
        m_SelectPartsId = parts_id;

        PanzerPartsData after = null;
        if (m_ServerData.m_DictParts.ContainsKey(parts_id))
        {
            after = m_ServerData.m_DictParts[parts_id];
        }

        // The comparison base is the part in the slot from the control parameters, not the clicked
        // item's state.
        SetSelectMenu(m_CtrlParam.m_PartsData, after);

        if (m_ButtonDecide != null)
        {
            // The select flag comes from the list item, so deselecting an item disables the decide
            // button again.
            m_ButtonDecide.isEnabled = select;
        }

        // The return value is always 0 here.
        return 0;
    }

    /// <summary>
    /// 表示情報切替ボタンを押したときの処理
    /// </summary>
    private void OnClickButtonChangeInfo(CycleButton.CycleData data)
    {
        // BroadcastMessage reaches every component on this object and its children.
        // DontRequireReceiver means children without a ChangeDispInfo method raise no error.
        BroadcastMessage("ChangeDispInfo", (PanzerPartsCatalogListItem.EDispInfo)data.type, SendMessageOptions.DontRequireReceiver);
    }

    //決定ボタンを押したとき
    public void OnClickButtonDecide()
    {
        // Without a tank there is nothing to equip to, so the click is only logged.
        if (m_PanzerData == null)
        {
            CMNDebug.Log("No PanzerData");
            return;
        }

        bool is_request = false;
 
        int after_parts_id = m_SelectPartsId;
        // An id of 0 or less means the remove row. A tank whose IsAffiliationPlatoon is true may
        // not lose its part, so the caution dialog is shown and nothing is sent.
        if (m_PanzerData.IsAffiliationPlatoon == true && after_parts_id <= 0)
        {
            // 小隊にいる車両は装備を外してはいけないので警告
            // 戦車の補充でパーツを外すのに必要なため、小隊所属でも装備解除は表示する
            OpenDialogCaution();
        }
        else
        {
            // Ids not found in m_DictParts and parts that are not equipped go straight to Request.
            // Equipped parts go through the checks below first.
            PanzerPartsData after = null;
            if (m_ServerData.m_DictParts.ContainsKey(after_parts_id))
            {
                // For a part already on a tank: when this slot is empty and that other tank is in
                // a platoon, the caution is shown and the click ends. Otherwise the confirmation
                // dialog is shown, and its Yes answer calls Request.
                after = m_ServerData.m_DictParts[after_parts_id];
                // このパーツは装備中かどうかのチェック
                if (after.IsEquip == true)
                {
                    // まず、元の装備を外す(元の情報を使うためにこの順番である)
                    if (m_PartsData == null && m_ServerData.m_DictPanzer.ContainsKey(after.equip_tank_id))
                    {
                        PanzerData in_use_tank = m_ServerData.m_DictPanzer[after.equip_tank_id];
                        if (in_use_tank != null && in_use_tank.IsAffiliationPlatoon == true)
                        {
                            // 小隊にいる車両からパーツを外してはいけないので警告
                            OpenDialogCaution();
                            return;
                        }
                    }
                    // 先にリクエストだけ出して、取れる保証があれば表示を変更する方式にします
                    OpenDialogConfirmation();
                }
                else
                {
                    is_request = true;
                }
            }
            else
            {
                // The remove row on a tank outside a platoon lands here. Its id of 0 or less is
                // missing from the dictionary, so Request sends a removal.
                is_request = true;
            }

            // is_request stays false on the confirmation path, where the request waits for the
            // dialog's Yes.
            if (is_request == true)
            {
                Request();
            }
        }
    }

    private void OnClickButtonAttackRange(string attack_range, string model_resource)
    {
        //射程範囲ボタンが押された！

        FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
        // The cast assumes the running scene is a FormationScene; the range and model strings are
        // passed on unchanged.
        scene.OpenAttackRange(attack_range, model_resource);

        return;
    }

    #region ソート

    public void OnClickButtonSort()
    {
        GameObject _objSort = null;
        // The sort popup is created once from the "CmnSort" link prefab; later clicks reuse its
        // GameObject.
        if( m_CtrlSort == null)
        {
            FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;

            _objSort = scene.CreateLinkPrefab("CmnSort");
            m_CtrlSort = _objSort.GetComponent<CmnSortController>();
        }else{
            _objSort = m_CtrlSort.gameObject;
        }
                
        // The background is attached to the sort object's parent, and a new one is created and
        // assigned on every open.
        GameObject _objGrab = _objSort.transform.parent.gameObject;
        // No refine data is passed. The button list marks the stored sort type as selected, and
        // the callback receives the choice.
        m_CtrlSort.SetData(null, GetSortParamButton(RuntimeData.PartsChangeSortTypeParam), OnClickButtonSortDecide);
        m_CtrlSort.BackGround = AppUtil.CreateBackGround( new Color(0f, 0f, 0f, 0.5f), _objGrab );
        
        m_CtrlSort.Open();
    }

    private void OnClickButtonSortDecide(int refine_type, int sort_type)
    {
        // The old value is kept so the list is re-sorted only when the type actually changed; the
        // new value is stored either way.
        int org_sort_type = RuntimeData.PartsChangeSortTypeParam;
        RuntimeData.PartsChangeSortTypeParam = sort_type;

        //ソートタイプが変わっていたらソートを呼ぶ
        if( (org_sort_type != sort_type) && (m_Adapter != null))
        {
            // This mirrors CreateList: the temporary sort value is synced right before Compare is
            // used.
            RuntimeData.PartsTmpSortTypeParam = RuntimeData.PartsChangeSortTypeParam;
            m_Adapter.Sort<PanzerPartsCatalogListItem.Data>(PanzerPartsCatalogListItem.Compare);
        }

        m_LabelSortButton.SafeText(GetSortTypeName(RuntimeData.PartsChangeSortTypeParam));
    }

    private SortParam[] GetSortParamButton(int type)
    {
        // Four sort options: date up, date down, rank up and rank down, each with its own text.
        const int SORT_TYPE_SIZE = 4;
        SortParam[] sort = new SortParam[SORT_TYPE_SIZE];
        sort[0] = new SortParam((int)LantaTec.ESortTypeParam.eDateUp, DrariLia.TextData.GetText("Common", 23122));
        sort[1] = new SortParam((int)LantaTec.ESortTypeParam.eDateDown, DrariLia.TextData.GetText("Common", 23123));
        sort[2] = new SortParam((int)LantaTec.ESortTypeParam.eRankUp, DrariLia.TextData.GetText("Common", 23133));
        sort[3] = new SortParam((int)LantaTec.ESortTypeParam.eRankDown, DrariLia.TextData.GetText("Common", 23134));
        //気持ち悪いが、こうする
        for (int i = 0; i < SORT_TYPE_SIZE; i++)
        {
            // The loop marks only the first option whose type matches. An unknown stored type
            // leaves every option unselected.
            if (sort[i].type == type)
            {
                sort[i].select = true;
                break;
            }
        }
        return sort;
    }

    private string GetSortTypeName(int type)
    {
        // Sort types outside the four handled cases keep this empty string, so the sort button
        // label goes blank.
        string str = string.Empty;
        switch ((LantaTec.ESortTypeParam)type)
        {
            case LantaTec.ESortTypeParam.eDateUp:
                str = DrariLia.TextData.GetText("Common", 23322);
                break;
            case LantaTec.ESortTypeParam.eDateDown:
                str = DrariLia.TextData.GetText("Common", 23323);
                break;
            case LantaTec.ESortTypeParam.eRankUp:
                str = DrariLia.TextData.GetText("Common", 23340);
                break;
            case LantaTec.ESortTypeParam.eRankDown:
                str = DrariLia.TextData.GetText("Common", 23341);
                break;
        }

        return str;
    }

    #endregion

    #region アラート表示

    void OpenDialogCaution()
    {
        // The dialog is parented to the UI camera's "Panel" child, or to nothing when there is no
        // UI camera.
        if (m_DialogCaution == null)
        {
            Camera cmrUi = SceneBase.Instance.UICamera();
            m_DialogCaution = AppDialog.CreateDialog(
                AppDialog.EDialogSize.eM,
                AppDialog.EDialogType.eOk,
                "CautionDialog",
                (cmrUi != null) ? cmrUi.transform.Find("Panel") : null);
        }

        string title = DrariLia.TextData.GetText("Zalvanor", 900020); 
        string message = DrariLia.TextData.GetText("Zalvanor", 900021);
        // Title, message, header text and button text are set again on every open, so the reused
        // dialog always shows the same caution.
        m_DialogCaution.SetData(DrariLia.TextData.GetText("Zalvanor", 900022), title, message);
        m_DialogCaution.SetButtonText(DrariLia.TextData.GetText("System", 10101));
        m_DialogCaution.Open();
    }

    void OpenDialogConfirmation()
    {
        if (m_DialogConfirmation == null)
        {
            Camera cmrUi = SceneBase.Instance.UICamera();
            m_DialogConfirmation = AppDialog.CreateDialog(
                AppDialog.EDialogSize.eM,
                AppDialog.EDialogType.eYesNo,
                "DialogWindowYesNo", 
                (cmrUi != null) ? cmrUi.transform.Find("Panel") : null);
        }

        string title = DrariLia.TextData.GetText("Zalvanor", 900023); 
        string message = DrariLia.TextData.GetText("Zalvanor", 900024); 
        m_DialogConfirmation.SetData(title, message);
        // The callback is reassigned on each open, so Yes always triggers Request with the current
        // m_SelectPartsId.
        m_DialogConfirmation.ButtonFunction = OnClickDialogButtonConfirmation;
        m_DialogConfirmation.Open();
    }

    private void OnClickDialogButtonConfirmation(int result)
    {
        switch (result)
        {
        // Only eYes acts; eNo and any other result close without a request.
        case (int)(AppDialog.EDialogResult.eYes):
            Request();
            break;
        case (int)(AppDialog.EDialogResult.eNo):
            break;
        }
    }

    #endregion

    #region サーバー接続

    /// <summary>
    /// RPC:リクエスト
    /// </summary>
    private void Request()
    {
        // m_SelectPartsId is the last clicked list id, set in OnClickButtonListItem.
        int after_parts_id = m_SelectPartsId;
   
        // Removal sends the id of the part in the slot, so this path needs m_PartsData to be
        // non-null.
        if (after_parts_id <= 0)
        {
            RequestRemoveParts(m_CtrlParam.m_PanzerData.tank_id, m_PartsData.parts_id);
        }
        else
        {
            RequestEquipParts(m_CtrlParam.m_PanzerData.tank_id, after_parts_id);
        }
    }

    //HTTP通信

    void RequestEquipParts(int tank_id, int parts_id)
    {
        FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
        // Input stays locked until ResponseEquipParts unlocks it.
        scene.LockInput();

        RequestData_FormationEquipParts param = new RequestData_FormationEquipParts();
        param.tank_id = tank_id;
        param.partsIDArray = new int[]{parts_id};

        // The part id goes in a one-element array; the response handler loops over the ids the
        // server returns.
        HttpRequestManager.Request(HttpRequestDefine.FORMATION_EQUIP_PARTS, param, ResponseEquipParts);

    }
    void ResponseEquipParts(HttpMsgPackRequest response)
    {
        FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
        // Input is unlocked before any success check, so a failed call also gives control back.
        scene.UnLockInput();

        // Two checks guard the update: the transport must succeed and the payload's isSuccess must
        // be true. Otherwise no local data changes and the screen stays open.
        if (response.isSuccess) {
            ResponseData_FormationEquipParts param = response.GetResponseData<ResponseData_FormationEquipParts>();

            // The tank and part are looked up again by the ids the server returned, not by the
            // values that were sent.
            if (param != null && param.isSuccess) {
                PanzerData tank_to_equip = null;
                PanzerData in_use_tank = null;

                if (m_ServerData.m_DictPanzer.ContainsKey(param.tank_id)) {
                    tank_to_equip = m_ServerData.m_DictPanzer[param.tank_id];
                }
                if (tank_to_equip != null) {
                    foreach (int id in param.partsIDArray) {
                        // このパーツの情報記載あり
                        PanzerPartsData equip_parts = null;
                        if (m_ServerData.m_DictParts.ContainsKey(id)) {
                            equip_parts = m_ServerData.m_DictParts[id];
                        }
                        if (equip_parts != null) {
                            // このパーツは装備中かどうかのチェック
                            if (equip_parts.IsEquip == true && m_ServerData.m_DictPanzer.ContainsKey(equip_parts.equip_tank_id)) {
                                // The part's previous owner is recorded before Equip reassigns the
                                // part to the target tank.
                                in_use_tank = m_ServerData.m_DictPanzer[equip_parts.equip_tank_id];
                            }
                            // このパーツを装備する
                            equip_parts.Equip(param.tank_id);

                            // 車両の対象部位に入っていたパーツを今回装備したパーツにする
                            PanzerPartsData before_parts = tank_to_equip.EquipParts(equip_parts);
                            // EquipParts returns the part that was in the slot. It is unequipped,
                            // and if the new part came from another tank it moves there. For
                            // example, tank A held part 10 and takes part 20 from tank B: 20 goes
                            // to A, and 10 goes to B.
                            if (before_parts != null) {
                                // 装備していたパーツのユーザー情報の"装備"を外す
                                before_parts.UnEquip();

                                // 元々装備していた別の戦車がいるなら、そちらにも反映
                                if (in_use_tank != null) {
                                    before_parts.Equip(in_use_tank.tank_id);
                                    in_use_tank.EquipParts(before_parts);
                                }
                            }
                        }
                    }
                }

                // Called only after a successful response, once the local dictionaries reflect the
                // change.
                scene.ChangeBackHistory(true);
            }
        }
    }

    void RequestRemoveParts(int tank_id, int parts_id)
    {
        FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
        scene.LockInput();

        RequestData_FormationRemoveParts param = new RequestData_FormationRemoveParts();
        param.tank_id = tank_id;
        param.partsIDArray = new int[] { parts_id };

        HttpRequestManager.Request(HttpRequestDefine.FORMATION_REMOVE_PARTS, param, ResponseRemoveParts);
    }

    void ResponseRemoveParts(HttpMsgPackRequest response)
    {
        FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
        scene.UnLockInput();

        if (response.isSuccess) {
            ResponseData_FormationRemoveParts param = response.GetResponseData<ResponseData_FormationRemoveParts>();

            if (param != null && param.isSuccess) {
                // Only the shared dictionaries are changed here; m_PartsData and the list are not
                // rebuilt.
                PanzerData tank_to_equip = null;
                if (m_ServerData.m_DictPanzer.ContainsKey(param.tank_id)) {
                    tank_to_equip = m_ServerData.m_DictPanzer[param.tank_id];
                }
                if (tank_to_equip != null) {
                    // For each returned id the part is marked unequipped first. Then the tank's
                    // slot holding that id is cleared, checking weapon, armor and drive in that
                    // order and clearing only the first match.
                    foreach (int id in param.partsIDArray) {
                        // 装備していたパーツの情報
                        if (m_ServerData.m_DictParts.ContainsKey(id)) {
                            PanzerPartsData parts_rm = m_ServerData.m_DictParts[id];
                            if (parts_rm != null) {
                                // パーツの一方にのみ外しを行う
                                parts_rm.UnEquip();
                            }
                        }

                        // 装備中の車両から外す
                        if (tank_to_equip.parts_id_weapon == id) {
                            // The slot is found by comparing ids, so an id held in no slot of this
                            // tank changes only the part's own state.
                            tank_to_equip.UnEquipParts(ItemCategory.ePartsWeapon);
                        }
                        else if (tank_to_equip.parts_id_armor == id) {
                            tank_to_equip.UnEquipParts(ItemCategory.ePartsArmor);
                        }
                        else if (tank_to_equip.parts_id_drive == id) {
                            tank_to_equip.UnEquipParts(ItemCategory.ePartsDrive);
                        }

                    }
                }

                scene.ChangeBackHistory(true);
            }
        }
    }
    #endregion

    //裏側でつくるやつ(リストでみたいやつの照準)
    public void CreateUpObj(LinkPrefab.SendParam _prm)
    {
        // The object is hidden first. It is stored as m_ObjUp only when _prm.number maps to a
        // panel; otherwise it just stays hidden.
        _prm.gmo.SetActive(false);
        DisplayObjectChange _objGrab = GetObjGroup(_prm.number);
        if (_objGrab != null)
        {
            _objGrab.m_ObjUp = _prm.gmo;
        }
    }

    public void CreateDownObj(LinkPrefab.SendParam _prm)
    {
        _prm.gmo.SetActive(false);
        DisplayObjectChange _objGrab = GetObjGroup(_prm.number);
        if (_objGrab != null)
        {
            _objGrab.m_ObjDown = _prm.gmo;
        }
    }

    /// <summary>
    /// The mapping is 1 → LB, 2 → LT, 3 → RB and 4 → RT. Any other number returns null, and both
    /// create methods skip the assignment.
    /// </summary>
    private DisplayObjectChange GetObjGroup(int _num)
    {
        switch (_num)
        {
            case 1:
                return m_ChangeLB;
            case 2:
                return m_ChangeLT;
            case 3:
                return m_ChangeRB;
            case 4:
                return m_ChangeRT;
            default:
                return null;
        }
    }
}
