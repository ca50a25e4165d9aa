/*
 * Runs the confirmation window shown before playing a gacha. SetData picks captions and buttons
 * from the cost item's category and from whether the player holds enough of it.
 * OnClickButtonDecide then either asks GachaScene to play or sends the player off to get more
 * currency. The purchase path opens a shop, created on first use, whose BuyVMoneyFunc writes new
 * balances back into GachaScene's server data and recalculates each affected play count. m_Lock
 * blocks repeated decide presses from the first press until Close or the next SetData clears it,
 * and both button handlers ignore input while the window is opening or closing.
 */
using System;
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// ガチャの受け答えウィンドウコントローラ.
/// </summary>
public class GachaAcceptController : WindowBase, IWindowController
{
    /// <summary>
    /// タイトル.
    /// </summary>
    [SerializeField, DisplayName("タイトル")]
    private UILabel m_LabelTitle = null;

    /// <summary>
    /// 説明.
    /// </summary>
    [SerializeField, DisplayName("説明")]
    private UILabel m_LabelNote = null;

    /// <summary>
    /// 警告.
    /// </summary>
    [SerializeField, DisplayName("警告")]
    private UILabel m_LabelCaution = null;

    /// <summary>
    /// 価格.
    /// </summary>
    [SerializeField, DisplayName("価格")]
    private DisplayObjectGroup m_GroupPrice = null;

    /// <summary>
    /// 所持数.
    /// </summary>
    [SerializeField, DisplayName("所持数")]
    private DisplayObjectGroup m_GroupPossession = null;

    /// <summary>
    /// 決定ボタン(GameObject).
    /// </summary>
    [SerializeField, DisplayName("決定ボタン(GameObject)")]
    private GameObject m_ObjButtonDecide = null;

    /// <summary>
    /// 決定ボタンラベル.
    /// </summary>
    private UILabel m_LabelButtonDecide = null;

    /// <summary>
    /// キャンセルボタン(GameObject).
    /// </summary>
    [SerializeField, DisplayName("キャンセルボタン(GameObject)")]
    private GameObject m_ObjButtonCancel = null;

    /// <summary>
    /// キャンセルボタンラベル.
    /// </summary>
    private UILabel m_LabelButtonCancel = null;

    /// <summary>
    /// 中央キャンセルボタン(GameObject).
    /// </summary>
    [SerializeField, DisplayName("中央キャンセルボタン(GameObject)")]
    private GameObject m_ObjButtonCancelCenter = null;

    /// <summary>
    /// 中央キャンセルボタンラベル.
    /// </summary>
    private UILabel m_LabelButtonCancelCenter = null;

    /// <summary>
    /// チュートリアルタイプ.
    /// </summary>
    private int m_TutorialType;

    /// <summary>
    /// ガチャグループID.
    /// </summary>
    private int m_GachaGroupId;

    /// <summary>
    /// ガチャデータ.
    /// </summary>
    private GachaData.Gacha m_Gacha;

    /// <summary>
    /// ガチャカテゴリ.
    /// </summary>
    private EGachaCategory m_GachaCategory;

    /// <summary>
    /// キャンセル時のイベント.
    /// </summary>
    private Action m_ActButtonCancel;

    /// <summary>
    /// 多重押下防止.
    /// </summary>
    private bool m_Lock;

    /// <summary>
    /// ショップリスト.
    /// </summary>
    private ShopListController m_ShopCtrlList;

    public GameObject ObjButtonDecide
    {
        get { return m_ObjButtonDecide; }
    }

    public GameObject ObjButtonCancel
    {
        get { return m_ObjButtonCancel; }
    }

    /// <summary>
    /// Passed unchanged to GachaScene.RequestPlay when the player decides.
    /// </summary>
    public int TutorialType
    {
        get { return m_TutorialType; }
        set { m_TutorialType = value; }
    }

    /// <summary>
    /// Enable処理.
    /// </summary>
    public void Enable()
    {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Disable処理.
    /// </summary>
    public void Disable()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// ウィンドウを閉じる.
    /// </summary>
    /// <param name="deleteEnable">Delete Enable.</param>
    public override void Close(bool deleteEnable = false)
    {
        // Calls made during an open or close animation are dropped, and the lock is left as it is.
        if (m_Opening || m_Closing)
        {
            return;
        }
        // Clearing the lock here lets the decide button work again the next time the window is
        // shown.
        m_Lock = false;
        base.Close(deleteEnable);
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public override void Awake()
    {
        // Each button's label is the first UILabel found under its object; a missing button object
        // leaves its label null.
        base.Awake();
        if (m_ObjButtonDecide != null)
        {
            m_LabelButtonDecide = m_ObjButtonDecide.GetComponentInChildren<UILabel>();
        }
        if (m_ObjButtonCancel != null)
        {
            m_LabelButtonCancel = m_ObjButtonCancel.GetComponentInChildren<UILabel>();
        }
        if (m_ObjButtonCancelCenter != null)
        {
            m_LabelButtonCancelCenter = m_ObjButtonCancelCenter.GetComponentInChildren<UILabel>();
        }
    }

    /// <summary>
    /// 引く確認ウィンドウ表示処理.
    /// </summary>
    /// <param name="gacha_group_id">ガチャグループID</param>
    /// <param name="gacha">ガチャデータ</param>
    /// /// <param name="category">ガチャカテゴリ</param>
    /// <param name="act">キャンセルタイミングで起動するイベント</param>
    public void SetData(int gacha_group_id, GachaData.Gacha gacha, EGachaCategory category, Action act = null)
    {
        // Resets the lock and stores the arguments that OnClickButtonDecide and
        // OnClickButtonCancel use later.
        m_Lock = false;
        m_GachaGroupId = gacha_group_id;
        m_Gacha = gacha;
        m_GachaCategory = category;
        m_ActButtonCancel = act;
        GachaData.Gacha.GachaButton button = gacha.available_button;

        bool isItemAvailable = false;
        ItemData gachaItem = button.item;
        string priceCaution = string.Empty;
        string buttonLabelDecide = string.Empty;
        string caution = string.Empty;
        // The cost item's category sets the price caption and the decide label used on the
        // purchase path. eChargeStone also adds an extra caution line. Gacha tickets and unknown
        // categories set isItemAvailable, which means that when the player lacks the item only a
        // single centre cancel button is offered.
        switch (gachaItem.category)
        {
            case (int)ItemCategory.eGameMoney:
                priceCaution = TextData.GetText("Gacha", 170003);
                buttonLabelDecide = TextData.GetText("System", 10113);
                break;
            case (int)ItemCategory.eFriendPoint:
                priceCaution = TextData.GetText("Gacha", 170004);
                buttonLabelDecide = TextData.GetText("System", 10113);
                break;
            case (int)ItemCategory.eBasseStone:
                priceCaution = TextData.GetText("Gacha", 170002);
                buttonLabelDecide = TextData.GetText("System", 10111);
                break;
            case (int)ItemCategory.eChargeStone:
                priceCaution = TextData.GetText("Gacha", 170002);
                buttonLabelDecide = TextData.GetText("System", 10111);
                caution += TextData.GetText("Gacha", 170008);
                break;
            case (int)ItemCategory.eFreeStone:
                priceCaution = TextData.GetText("Gacha", 170002);
                buttonLabelDecide = TextData.GetText("System", 10111);
                break;
            case (int)ItemCategory.eGachaTicket:
            default:
                isItemAvailable = true;
                break;
        }
        m_LabelTitle.SafeText(gacha.gacha_name);
        m_LabelNote.SafeText(button.confirm_text);
        string itemName = button.item.name;
        // Starts from the two-button layout; the centre cancel button replaces it only when a
        // ticket-type item is short.
        if (m_ObjButtonDecide != null)
        {
            m_ObjButtonDecide.SafeActive(true);
        }
        if (m_ObjButtonCancel != null)
        {
            m_ObjButtonCancel.SafeActive(true);
        }
        if (m_ObjButtonCancelCenter != null)
        {
            m_ObjButtonCancelCenter.SafeActive(false);
        }
        // The needed count is num times play_count_min: num 5 and play_count_min 10 need 50, so
        // holding 30 counts as short.
        int reach_count = button.num*button.play_count_min;
        if (reach_count>button.possession_count)
        {
            // 厳密には 現在の所持数 VS モジュールの必要数 でアイテムを判定する
            if (!string.IsNullOrEmpty(caution)) caution += "\n";
            // The shortage line is appended after any category caution, separated by a newline.
            caution += TextData.GetText("Gacha", 170005).StrFormat(itemName);
            // For ticket-type items, decide and cancel are hidden and only the centre cancel
            // button remains.
            if (isItemAvailable)
            {
                if (m_ObjButtonDecide != null)
                {
                    m_ObjButtonDecide.SafeActive(false);
                }
                if (m_ObjButtonCancel != null)
                {
                    m_ObjButtonCancel.SafeActive(false);
                }
                if (m_ObjButtonCancelCenter != null)
                {
                    m_ObjButtonCancelCenter.SafeActive(true);
                }
                if (m_LabelButtonCancelCenter != null)
                {
                    m_LabelButtonCancelCenter.SafeText(TextData.GetText("System", 10108));
                }
            }
            else
            {
                // For other items, the decide button keeps its category label, so pressing it
                // leads to the purchase path in OnClickButtonDecide.
                m_LabelButtonDecide.SafeText(buttonLabelDecide);
                m_LabelButtonCancel.SafeText(TextData.GetText("System", 10108));
            }

        }
        else
        {
            // When enough is held, the decide button gets the play label and OnClickButtonDecide
            // will request the play.
            m_LabelButtonDecide.SafeText(TextData.GetText("System", 10112));
            m_LabelButtonCancel.SafeText(TextData.GetText("System", 10108));
        }
        m_LabelCaution.SafeText(caution);

        // The price is num times play_count when play_count is positive, otherwise num times
        // play_count_min: num 5 with play_count 3 shows 15, and with play_count 0 and
        // play_count_min 1 shows 5.
        m_GroupPrice.SetTitleValueUnit(TextData.GetText("Gacha", 170006).StrFormat(itemName), button.num * (button.play_count > 0 ? button.play_count : button.play_count_min), priceCaution);
        m_GroupPossession.SetTitleValueUnit(TextData.GetText("Gacha", 170007).StrFormat(itemName), button.possession_count, priceCaution);
    }

    /// <summary>
    /// ShopListのインスタンス化.
    /// </summary>
    /// <returns>ウィンドウ</returns>
    public WindowBase CreateShopList()
    {
        // The shop prefab is created once on first use, and the same controller is reused on later
        // calls.
        if (m_ShopCtrlList == null)
        {
            var scene = SceneBase.Instance as AppScene;
            var obj = scene.CreateLinkPrefab("CmnShopPanzerSoul");
            m_ShopCtrlList = obj.GetComponent<ShopListController>();

        }

        // Each call re-applies the quest shop mode, the end callback and the purchase handler
        // before opening.
        if (m_ShopCtrlList != null)
        {
            // シーン固有
            m_ShopCtrlList.SetData(ShopListController.SHOP_MODE.QUEST, ShopListEnd);
            m_ShopCtrlList.BuyVMoneyFunc = BuyVMoneyFunc;
            m_ShopCtrlList.Open();
        }

        return m_ShopCtrlList;
    }
    /// <summary>
    /// End callback passed to the shop; it does nothing.
    /// </summary>
    public void ShopListEnd()
    {

    }
    /// <summary>
    /// 戦車の魂購入ウィンドウ処理
    /// </summary>
    /// <param name="_vmoney"></param>
    private void BuyVMoneyFunc(ShopVMoneyData _vmoney)
    {
        // A null purchase result changes nothing.
        if (_vmoney == null)
            return;

        UserInfoController ctrl = global::FrontMenu.Instance.Header.GetUserParamController();
        if (ctrl != null)
        {
            // Updates the header's currency display with the new total.
            ctrl.SetPanzerSoul(_vmoney.vmoney_total, string.Empty);
        }
        // データ書き換え
        GachaScene scene = SceneBase.Instance as GachaScene;

        // Walks every gacha in the scene's server data and skips entries that lack a group, a
        // button or an item.
        if (scene.m_ServerData.gachaArray != null
            && scene.m_ServerData.gachaArray.Length > 0)
        {

            foreach (GachaData data in scene.m_ServerData.gachaArray)
            {
                if (data == null || data.gacha == null || data.gacha.Length <= 0) continue;

                foreach (GachaData.Gacha gacha in data.gacha)
                {
                    if (gacha == null) continue;
                    if (gacha.available_button == null) continue;
                    if (gacha.available_button == null) continue;
                    if (gacha.available_button.item == null) continue;

                    bool apply = false;
                    // Category 200 takes vmoney_total, 201 takes vmoney_charge and 202 takes
                    // vmoney_free; other categories keep their possession count.
                    switch (gacha.available_button.item.category)
                    {
                        case 200:
                            gacha.available_button.possession_count = _vmoney.vmoney_total;
                            apply = true;
                            break;
                        case 201:
                            gacha.available_button.possession_count = _vmoney.vmoney_charge;
                            apply = true;
                            break;
                        case 202:
                            gacha.available_button.possession_count = _vmoney.vmoney_free;
                            apply = true;
                            break;
                        default:
                            break;
                    }
                    if (apply)
                    {
                        // The play count becomes how many times num fits into the new holding,
                        // capped at play_count_max: 250 held with num 50 gives 5, and a max of 3
                        // reduces it to 3.
                        int count = gacha.available_button.possession_count / gacha.available_button.num;
                        if (count > gacha.available_button.play_count_max)
                            count = gacha.available_button.play_count_max;

                        gacha.available_button.play_count = count;
                    }
                }
            }
        }

    }

    #region ボタンコールバック

    /// <summary>
    /// 「引く」ボタン処理.
    /// </summary>
    public void OnClickButtonDecide()
    {
        // Ignored while the window is animating or after a first press; the lock stays set until
        // Close or SetData clears it.
        if (m_Opening || m_Closing || m_Lock)
        {
            return;
        }
        m_Lock = true;
        GachaData.Gacha.GachaButton button = m_Gacha.available_button;
        // The same need as SetData (num times play_count_min), which labelled the button for the
        // purchase path.
        if (button.num * button.play_count_min > button.possession_count)
        {
            // 厳密には 現在の所持数 VS モジュールの必要数 でアイテムを判定する
            ItemData gachaItem = button.item;
            // A player short of game money or friend points is sent to the Quest scene; every
            // other category opens the shop and closes this window.
            switch (gachaItem.category)
            {
                case (int)ItemCategory.eGameMoney:
                case (int)ItemCategory.eFriendPoint:
                    SceneBase.Instance.ChangeScene("Quest", null, true, true);
                    break;
                case (int)ItemCategory.eBasseStone:
                case (int)ItemCategory.eChargeStone:
                case (int)ItemCategory.eFreeStone:
                default:
                    // ショップを開きマネー購入させる
                    CreateShopList();
                    Close();
                    break;
            }
        } 
        else
        {
            // The play request goes only to a GachaScene; under any other scene nothing happens
            // and the lock stays set.
            var scene = SceneBase.Instance as GachaScene;
            if (scene != null)
            {
                scene.RequestPlay(m_GachaGroupId, m_Gacha, m_GachaCategory, m_TutorialType);
            }
        }
    }

    /// <summary>
    /// 「やめる」ボタン処理.
    /// </summary>
    public void OnClickButtonCancel()
    {
        if (m_Opening || m_Closing)
        {
            return;
        }
        // The optional cancel action runs before the window closes; this handler does not check
        // m_Lock, so cancelling still works after a decide press.
        if (m_ActButtonCancel != null)
        {
            m_ActButtonCancel();
        }
        Close();
    }

    #endregion ボタンコールバック
}
