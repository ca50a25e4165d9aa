/*
 * Drives one character icon slot for team and character lists. Awake caches the buttons, the empty
 * label and the lock toggle from the assigned objects, and remembers the texture's starting image.
 * The SetData overloads store the seat, seat type, character and click callback, switch between
 * the empty panel and the status panel, and start loading the character image. The TeamCharaData
 * overloads also set up the lock toggle and the long press. The click, long-press and toggle
 * handlers pass the stored seat and character to the callbacks from the most recent SetData call.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// キャラアイコンの動作
/// チーム編成やキャラリストで使用する
/// </summary>
public class CharaIcon : DrariLia.CMNBehaviour
{
    [SerializeField]
    [DisplayName("ButtonChara")]
    private GameObject m_ObjChara = null;
    [SerializeField]
    [DisplayName("Empty")]
    private GameObject m_ObjEmpty = null;
    [SerializeField]
    [DisplayName("Status")]
    private GameObject m_ObjStatus = null;
    [SerializeField]
    [DisplayName("ロックボタン")]
    private GameObject m_ObjLock = null;
    [SerializeField]
    [DisplayName("キャラテクスチャ")]
    private UITexture m_TexChara = null;
    [SerializeField]
    [DisplayName("ポジション名ラベル")]
    private UILabel m_LabelPositionName = null;
    [SerializeField]
    [DisplayName("キャラ名ラベル")]
    private UILabel m_LabelCharaName = null;
    [DisplayName("レベル")]
    [SerializeField]
    private LantaTec.DisplayObjectGroup m_GroupLevel = null;
    [DisplayName("星")]
    [SerializeField]
    private GameObject[] m_StarList = null;

    // キャラクリック時の処理
    private UIButton m_ButtonChara = null;
    // ポジションクリック時の処理
    private UIButton m_ButtonEmpty = null;
    // ステータス表示ボタンクリック時の処理
    private UIButton m_ButtonStatus = null;
    // 空欄のラベル（空席、配置不可）
    private UILabel m_LabelEmpty = null;
    // ロックトグル
    private UIToggle m_ToggleLock = null;

    // シート番号（0-3）
    private LantaTec.ESeatType m_SeatType;
    // シートデータ
    private LantaTec.SeatData m_SeatData = null;
    // キャラステータス
    private LantaTec.CharaData m_CharaData = null;

    // ボタンクリック時の処理
    private System.Action<LantaTec.SeatData, LantaTec.CharaData> m_ClickButtonFunction = null;
    /// <summary>
    /// Receives the seat type and the new lock state; when it is null, the TeamCharaData overloads
    /// hide the lock object.
    /// </summary>
    private System.Action<LantaTec.ESeatType, bool> m_ToggleChangeValueFunction = null;
    /// <summary>
    /// Receives the stored character on a long press; when it is null, a long press does nothing.
    /// </summary>
    private System.Action<LantaTec.CharaData> m_LongPressFunction = null;

    // アイコンテクスチャリセット用
    private Texture m_DefaultTexture = null;
    /// <summary>
    /// キャラアイコンテクスチャ
    /// </summary>
    public UITexture IconTexture { get { return m_TexChara; } }

    /// <summary>
    /// Each lookup runs only when its object is assigned; otherwise the cached component stays
    /// null.
    /// </summary>
    void Awake()
    {
        if (m_ObjChara != null)
        {
            m_ButtonChara = m_ObjChara.GetComponent<UIButton>();
        }
        if (m_ObjEmpty != null)
        {
            m_LabelEmpty = m_ObjEmpty.GetComponentInChildren<UILabel>();
            m_ButtonEmpty = m_ObjEmpty.GetComponent<UIButton>();
        }
        if (m_ObjStatus != null)
        {
            m_ButtonStatus = m_ObjStatus.GetComponent<UIButton>();
        }
        if (m_ObjLock != null)
        {
            m_ToggleLock = m_ObjLock.GetComponent<UIToggle>();
        }
        if (m_TexChara != null)
        {
            // Kept so that SetData and SetDefaultTexture can restore the placeholder before a new
            // image loads.
            m_DefaultTexture = m_TexChara.mainTexture;
        }
    }

    /// <summary>
    /// 表示ON
    /// </summary>
    public void Enable()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 表示OFF
    /// </summary>
    public void Disable()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// キャラアイコン表示
    /// </summary>
    /// <param name="seat">シートデータ</param>
    /// <param name="team_chara">チーム内キャラデータ</param>
    /// <param name="btnFunc">キャラクリック後の処理</param>
    public void SetData(LantaTec.SeatData seat, LantaTec.TeamCharaData team_chara, System.Action<LantaTec.SeatData, LantaTec.CharaData> btnFunc, System.Action<LantaTec.ESeatType, bool> toggleFunc, System.Action<LantaTec.CharaData> longpressFunc = null)
    {
        // The team entry is unwrapped to its character, so a null team entry is shown as an empty
        // seat.
        LantaTec.CharaData chara = team_chara != null ? team_chara.data : null;
        SetData(seat, chara, btnFunc);
        // トグル機能
        m_ToggleChangeValueFunction = toggleFunc;
        m_LongPressFunction = longpressFunc;

        // The lock is shown only when a toggle callback exists and the seat holds a character.
        if (m_ToggleChangeValueFunction != null && chara != null)
        {
            m_ObjLock.SafeActive(true);
        }
        else
        {
            m_ObjLock.SafeActive(false);
        }

        // The toggle takes the entry's lock_recommend flag; with no team entry it keeps its
        // current value.
        if(team_chara != null && m_ToggleLock != null)
        {
            m_ToggleLock.value = team_chara.lock_recommend;
        }
    }

    /// <summary>
    /// キャラアイコン表示
    /// </summary>
    /// <param name="seat">シートデータ</param>
    /// <param name="team_chara">チーム内キャラデータ</param>
    /// <param name="btnFunc">キャラクリック後の処理</param>
    public void SetData(LantaTec.ESeatType type, LantaTec.TeamCharaData team_chara, System.Action<LantaTec.SeatData, LantaTec.CharaData> btnFunc, System.Action<LantaTec.ESeatType, bool> toggleFunc, System.Action<LantaTec.CharaData> longpressFunc = null)
    {
        // Same as the SeatData variant, except the seat is known only by its type, so m_SeatData
        // keeps whatever it held before.
        LantaTec.CharaData chara = team_chara != null ? team_chara.data : null;
        SetData(type, chara, btnFunc);
        // トグル機能
        m_ToggleChangeValueFunction = toggleFunc;
        m_LongPressFunction = longpressFunc;

        if (m_ToggleChangeValueFunction != null && chara != null)
        {
            m_ObjLock.SafeActive(true);
        }
        else
        {
            m_ObjLock.SafeActive(false);
        }

        if (team_chara != null && m_ToggleLock != null)
        {
            m_ToggleLock.value = team_chara.lock_recommend;
        }
    }

    /// <summary>
    /// キャラアイコン表示
    /// </summary>
    /// <param name="seat">シートデータ</param>
    /// <param name="team_chara">チーム内キャラデータ</param>
    /// <param name="btnFunc">キャラクリック後の処理</param>
    public void SetData(LantaTec.SeatData seat, LantaTec.CharaData data, System.Action<LantaTec.SeatData, LantaTec.CharaData> btnFunc = null, float wait_sec = 0f)
    {
        // Enable runs first so that an icon hidden earlier becomes visible before it is filled.
        Enable();

        m_SeatData = seat;
        // seat is dereferenced here, so this overload needs a non-null seat; position_no is cast
        // directly to the seat type.
        m_SeatType = (LantaTec.ESeatType)seat.position_no;
        m_CharaData = data;
        m_ClickButtonFunction = btnFunc;

        // ボタン処理が空なら機能OFF
        if (m_ButtonChara != null)
        {
            // All three buttons are enabled only when a click callback is given, so an icon used
            // only for display ignores taps.
            m_ButtonChara.isEnabled = (m_ClickButtonFunction != null);
        }
        if (m_ButtonEmpty != null)
        {
            m_ButtonEmpty.isEnabled = (m_ClickButtonFunction != null);
        }
        if (m_ButtonStatus != null)
        {
            m_ButtonStatus.isEnabled = (m_ClickButtonFunction != null);
        }

        // ポジション名
        AppUtil.SetPanzerPositionName(m_LabelPositionName, (LantaTec.ESeatType)seat.position_no, seat.position_name);

        // キャラ名
        if (m_CharaData == null || m_CharaData.character_id <= 0)
        {
            // データなし
            m_ObjStatus.SafeActive(false);
            // A null character, or a character_id of 0 or less, counts as empty; the empty-label
            // text depends on whether the seat is indispensable.
            m_ObjEmpty.SafeActive(true);

            // 空欄ラベル
            if (seat.indispensable)
            {
                m_LabelEmpty.SafeText(DrariLia.TextData.GetText("Zalvanor", 900001));
            }
            else
            {
                m_LabelEmpty.SafeText(DrariLia.TextData.GetText("Zalvanor", 900002));
            }
        }
        else
        {
            // データあり
            m_ObjStatus.SafeActive(true);
            m_ObjEmpty.SafeActive(false);

            m_LabelCharaName.SafeText(data.name);
            m_GroupLevel.SetTitleValue(DrariLia.TextData.GetText("Common", 20017) + ".", data.level);
            if (m_StarList != null && m_StarList.Length > 0)
            {
                for (int i = 0; i < m_StarList.Length; i++)
                {
                    if (m_StarList[i] != null)
                    {
                        // Star i lights when rarity is greater than i, so rarity 3 with five stars
                        // lights indices 0 to 2; null entries are skipped.
                        bool use = data.rarity > i;
                        m_StarList[i].SetActive(use);
                    }
                }

            }

            // Cancels any delayed load still pending from an earlier call, so an older character's
            // image cannot replace this one after its wait ends.
            StopAllCoroutines();
            // The placeholder shows until the new image arrives.
            m_TexChara.mainTexture = m_DefaultTexture;
            if (wait_sec <= 0f)
            {
                // キャラ画像は時間がかかるので非同期読み込み
                AppUtil.ChangeCharaTexture(m_TexChara, m_CharaData.resource, LantaTec.ECharaTextureType.eFIconL, m_CharaData.resource_type);
            }
            else
            {
                // A positive wait_sec delays the load; the resource names are passed as arguments,
                // so their values at call time are the ones used.
                StartCoroutine(WaitChangeCharaTex(m_CharaData.resource, m_CharaData.resource_type,wait_sec));
            }

        }
    }

    /// <summary>
    /// Loads the large icon after the delay; the StopAllCoroutines in the next SeatData-based
    /// SetData call cancels it.
    /// </summary>
    IEnumerator WaitChangeCharaTex(string _res, string _res_type,float _wait_sec)
    {
        yield return new WaitForSeconds(_wait_sec); // _wait_sec秒待機
        AppUtil.ChangeCharaTexture(m_TexChara, _res, LantaTec.ECharaTextureType.eFIconL, _res_type);
    }

    /// <summary>
    /// キャラアイコン表示
    /// </summary>
    /// <param name="seat">シートタイプ</param>
    /// <param name="charaData">キャラデータ</param>
    /// <param name="btnFunc">キャラクリック後の処理</param>
    public void SetData(LantaTec.ESeatType type, LantaTec.CharaData data, System.Action<LantaTec.SeatData, LantaTec.CharaData> btnFunc = null)
    {
        Enable();

        // This overload leaves m_SeatData and the rarity stars unchanged and loads the image at
        // once, with no delay option.
        m_SeatType = type;
        m_CharaData = data;
        m_ClickButtonFunction = btnFunc;

        // ボタン処理が空なら機能OFF
        if (m_ButtonChara != null)
        {
            m_ButtonChara.isEnabled = (m_ClickButtonFunction != null);
        }
        if (m_ButtonEmpty != null)
        {
            m_ButtonEmpty.isEnabled = (m_ClickButtonFunction != null);
        }
        if (m_ButtonStatus != null)
        {
            m_ButtonStatus.isEnabled = (m_ClickButtonFunction != null);
        }

        // ポジション名
        AppUtil.SetPanzerPositionName(m_LabelPositionName, type, string.Empty);

        // キャラ名
        if (m_CharaData == null || m_CharaData.character_id <= 0)
        {
            // データなし
            m_ObjStatus.SafeActive(false);
            m_ObjEmpty.SafeActive(true);

            // 空欄ラベル
            switch (type)
            {
                // 必須
                case LantaTec.ESeatType.eCaptain:
                case LantaTec.ESeatType.eGunner:
                case LantaTec.ESeatType.eDriver:
                    m_LabelEmpty.SafeText(DrariLia.TextData.GetText("Zalvanor", 900001));
                    break;
                default:
                    m_LabelEmpty.SafeText(DrariLia.TextData.GetText("Zalvanor", 900001));
                    break;
            }
        }
        else
        {
            // データあり
            m_ObjStatus.SafeActive(true);
            m_ObjEmpty.SafeActive(false);

            m_LabelCharaName.SafeText(data.name);
            m_GroupLevel.SetTitleValue(DrariLia.TextData.GetText("Common", 20017) + ".", data.level);

            m_TexChara.mainTexture = m_DefaultTexture;
            // キャラ画像は時間がかかるので非同期読み込み
            AppUtil.ChangeCharaTexture(m_TexChara, m_CharaData.resource, LantaTec.ECharaTextureType.eFIconL, m_CharaData.resource_type);
        }
    }

    /// <summary>
    /// デフォルト画像に戻す
    /// </summary>
    public void SetDefaultTexture()
    {
        m_TexChara.mainTexture = m_DefaultTexture;
    }

    /// <summary>
    /// パーティ編集画面に遷移
    /// </summary>
    public void OnClickButton()
    {
        if (m_ClickButtonFunction != null)
        {
            // When the icon was filled by seat type alone, a SeatData carrying only position_no is
            // built, so the callback always gets a seat.
            if (m_SeatData == null)
            {
                LantaTec.SeatData seat = new LantaTec.SeatData();
                seat.position_no = (int)m_SeatType;
                m_ClickButtonFunction(seat, m_CharaData);
            }
            else
            {
                m_ClickButtonFunction(m_SeatData, m_CharaData);
            }
        }
    }

    void OnLongPress()
    {
        if (m_LongPressFunction != null)
        {
            // Forwards the stored character, which can be null for an empty seat.
            m_LongPressFunction(m_CharaData);
        }
    }

    public void OnToggleChangeValue()
    {
        if (m_ToggleChangeValueFunction != null)
        {
            // Reads the toggle's current value, so m_ToggleLock must exist whenever a toggle
            // callback is set.
            m_ToggleChangeValueFunction(m_SeatType, m_ToggleLock.value);
        }
    }

}
