/*
 * Renders one garage slot in the factory list. OnItemShow copies the garage and the tank from
 * Data, then sets the slot name, the lock marker, the button and collider state, and either an
 * empty label or the tank's image, name, HP and repair countdown. A CountDownTimer component,
 * added the first time an item is shown, calls CountEvent to refresh the remaining-time label and
 * OnCountDounEnd to show the finished text and full HP. A click passes the stored garage to the
 * callback supplied in Data.
 */
using System;


using UnityEngine;

using DrariLia;
using LantaTec;


// ==================================================
// クラス:戦車修理（工場）リストアイテム
// 作成日：2017/02/10
// ==================================================
public class PanzerRepairFactoryListItem : ListItemGeneric<PanzerRepairFactoryListItem.Data>
{
    // ==================================================
    // データ保持
    // ==================================================
    public struct Data
    {
        /// <summary>
        /// The controller fills data, panzer and onClickFunction. selected is written only by
        /// SelectedItem, and selectNumber is not read here.
        /// </summary>
        public GarageData data;
        public PanzerData panzer;
        public Action<GarageData> onClickFunction;
        public bool selected;
        public int selectNumber;
    }


    // ==================================================
    // Unityエディタ上で使用する部品
    // ==================================================
    // 選択ボタン
    [SerializeField]
    [DisplayName("選択ボタン(GameObject)")]
    private GameObject m_ObjButtonSelect;
    /// <summary>
    /// Looked up in Awake from m_ObjButtonSelect; it stays null if that object is unassigned or has
    /// no UIButton.
    /// </summary>
    private UIButton m_ButtonSelect;

    // リストアイテム名
    [SerializeField]
    [DisplayName("リストアイテム名")]
    private UILabel m_LabelName;

    // ロック
    [SerializeField]
    [DisplayName("ロック(GameObject)")]
    private GameObject m_ObjLock;

    // 空きテキスト
    [SerializeField]
    [DisplayName("空きテキスト")]
    private UILabel m_LabelEmpty;

    // 戦車
    [SerializeField]
    [BeginGroup("戦車")]
    [DisplayName("親オブジェクト(GameObject)")]
    private GameObject m_ObjPanzer;
    [SerializeField]
    [DisplayName("画像(UITexture)")]
    private UITexture m_TexPanzer;
    [SerializeField]
    [DisplayName("名前(UILabel)")]
    private UILabel m_LabelPanzerName;
    [SerializeField]
    [DisplayName("戦車HP")]
    private DisplayObjectGroup m_GroupPanzerHp;

    // 修理時間
    [SerializeField]
    [DisplayName("修理時間[タイトル](UILabel)")]
    private UILabel m_LabelRepairTitle;
    [SerializeField]
    [DisplayName("修理時間[テキスト](UILabel)")]
    private UILabel m_LabelRepairText;
    [SerializeField]
    [DisplayName("修理時間[値](UILabel)")]
    private UILabel m_LabelRepairTime;

    [SerializeField]
    [EndGroup]
    [DisplayName("修理完了[テキスト](UILabel)")]
    private UILabel m_LabelFinishText;


    // ==================================================
    // 変数群
    // ==================================================
    // コライダー
    private int itemId;
    /// <summary>
    /// The item's own BoxCollider, switched on only while the select button is disabled.
    /// </summary>
    private BoxCollider m_Collider;

    private GarageData m_GarageData;
    private PanzerData m_PanzerData;
    private Action<GarageData> m_ClickButtonFunction;

    // カウントダウン
    private CountDownTimer m_Timer;

    // ==================================================
    // 関数
    // ==================================================
    // 開始
    private void Awake()
    {
        // Awake expects a BoxCollider on the item and starts with it disabled.
        m_Collider = gameObject.GetComponent<BoxCollider>();
        m_Collider.enabled = false;

        if (m_ObjButtonSelect != null)
        {
            m_ButtonSelect = m_ObjButtonSelect.GetComponent<UIButton>();
        }
    }

    // 表示イベント
    protected override void OnItemShow(int index, PanzerRepairFactoryListItem.Data item)
    {
        // 何番目かを取得
        itemId = index;

        // ガレージ情報を代入
        m_GarageData = item.data;

        // 戦車情報を代入
        m_PanzerData = item.panzer;


        // A null garage hides the tank and returns before the name, lock and button are set, so
        // those keep whatever values this pooled item last showed.
        if (m_GarageData == null)
        {
            // 各非表示
            m_ObjPanzer.SafeActive(false);

            // 空きテキスト
            m_LabelEmpty.SafeText(string.Empty);

            // A null garage shows a blank item; the earlier click callback and timer are cleared.
            m_ClickButtonFunction = null;
            if (m_Timer != null)
            {
                m_Timer.Reset();
            }
            return;
        }


        //////////////////////////
        // 共通表示
        //////////////////////////

        // 空きテキスト
        m_LabelEmpty.SafeText(string.Empty);

        // クリック時のイベントを格納
        m_ClickButtonFunction = item.onClickFunction;

        // タイマーが無ければ取得
        if (m_Timer == null)
        {
            // The timer is added once per pooled item and reused, so the count and end
            // handlers are subscribed only once.
            m_Timer = gameObject.AddComponent<CountDownTimer>();
            // The handlers are subscribed only when the timer is created, so a reused item never
            // subscribes twice.
            m_Timer.m_CountEvent += CountEvent;
            m_Timer.m_EndEvent += OnCountDounEnd;
        }

        // 初期化
        m_Timer.Reset();


        // 名前
        m_LabelName.SafeText(AppUtil.StrFormat(TextData.GetText("Panzer", 84007), m_GarageData.slot_no.ToString()));

        // ロック
        m_ObjLock.SafeActive(m_GarageData.locked);

        // Example: an unlocked slot gets an enabled button and a disabled collider. A locked slot
        // on sale also gets an enabled button. A locked slot not on sale gets a disabled button
        // and an enabled collider.
        if (m_ButtonSelect != null)
        {
            m_ButtonSelect.isEnabled = true;

            if (m_GarageData.locked)
            {
                m_ButtonSelect.isEnabled = m_GarageData.sale;
            }

            m_Collider.enabled = !m_ButtonSelect.isEnabled;
        }


        // 修理完了テキスト
        m_LabelFinishText.SafeText(string.Empty);


        // ガレージ情報が空、戦車情報が無い
        if (m_GarageData.IsEmpty || m_PanzerData == null)
        {
            // 各非表示
            m_ObjPanzer.SafeActive(false);

            // 空きテキスト
            m_LabelEmpty.SafeText((!m_GarageData.locked ? TextData.GetText("Panzer", 84008) : string.Empty));
        }
        else
        {
            ////////////////////////
            // 戦車情報描画
            ////////////////////////

            // 戦車
            m_ObjPanzer.SafeActive(true);

            // 空きテキスト
            m_LabelEmpty.SafeText(string.Empty);

            // 戦車texture取得
            AppUtil.ChangePanzerTexture(m_TexPanzer, m_PanzerData, EPanzerTextureType.eFullLD);

            // 戦車名
            m_LabelPanzerName.SafeText(m_PanzerData.ShortName);

            // 修理完了か
            if(m_PanzerData.IsCompleteRepair)
            {
                // A finished repair shows MaxHp as both the maximum and the current HP.
                m_GroupPanzerHp.SetTitleMaxValue(TextData.GetText("Panzer", 84004), m_PanzerData.MaxHp, m_PanzerData.MaxHp);
            }
            else
            {
                // 戦車HP
                m_GroupPanzerHp.SetTitleMaxValue(TextData.GetText("Panzer", 84004), m_PanzerData.MaxHp, m_PanzerData.Hp);
            }
            
            // 修理完了時間
            m_LabelRepairTitle.SafeText(TextData.GetText("Panzer", 84005));

            // 「修理中」
            m_LabelRepairText.SafeText(TextData.GetText("Panzer", 84006));

            // カウントダウン
            if (m_Timer != null)
            {
                // The countdown starts from the garage's repair time, not the tank's.
                m_Timer.SetCount(m_GarageData.RepairTime);
            }
        }
    }

    // 非表示イベント
    protected override void OnItemHide(int index, PanzerRepairFactoryListItem.Data item)
    {

    }

    // 解放イベント
    protected override void OnItemRelease(int index, PanzerRepairFactoryListItem.Data item)
    {

    }


    // 選択したListItemもしくはオブジェクトとしてListItemの描画を違くする
    private void SelectedItem()
    {
        // Only the entry at this item's index is marked selected. Each struct is copied out and
        // written back, because Data is a value type.
        for (int i = 0, max = parentAdapter.ItemCount; i < max; i++)
        {
            var item = (PanzerRepairFactoryListItem.Data)parentAdapter[i];
            item.selected = (i == itemId);
            parentAdapter[i] = item;
        }
    }


    // ==================================================
    // イベント
    // ==================================================
    // ボタンクリック時
    public void OnClickButton()
    {
        if (m_ClickButtonFunction != null)
        {
            // With no callback stored, as after a null-garage show, a click does nothing.
            m_ClickButtonFunction(m_GarageData);
        }
    }

    // カウント中
    private void CountEvent()
    {
        // Called on each timer tick with the remaining time formatted by the timer.
        m_LabelRepairTime.SafeText(m_Timer.GetCountString());
    }

    // カウント終了時
    private void OnCountDounEnd()
    {
        m_LabelFinishText.SafeText(TextData.GetText("Panzer", 80104));
        m_LabelRepairTitle.SafeText(string.Empty);
        m_LabelRepairText.SafeText(string.Empty);
        m_LabelRepairTime.SafeText(string.Empty);

        // The repair labels are cleared and the HP bar is filled, matching what OnItemShow draws
        // for a finished repair.
        m_GroupPanzerHp.SetTitleMaxValue(TextData.GetText("Panzer", 84004), m_PanzerData.MaxHp, m_PanzerData.MaxHp);
    }
}
