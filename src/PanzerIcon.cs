/*
 * Drives one tank icon's UI. SetData takes a PanzerData record, loads its texture either at once
 * or after a delay, picks the full or short name, works out a damage or repair status, and fills
 * the endurance slider and labels. SetStatus alone decides which status labels hold text. Hidden
 * labels get an empty string rather than being deactivated, and SetVisibleCanNotSally reads those
 * strings to keep the can't-sally label exclusive. On the first SetData a CountDownTimer is added
 * to the same GameObject to count down repair time, and Update copies its text to the value label
 * every frame while the status is eRepair.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

public class PanzerIcon : CMNBehaviour
{
    //----------------------------------------------
    // 戦車アイコン
    //----------------------------------------------
    [SerializeField][DisplayName("戦車テクスチャ")][BeginGroup("戦車")]
    private UITexture m_PanzerTexture;

    [SerializeField][EndGroup][DisplayName("名前ラベル")]
    private UILabel m_NameLabel;

    /// <summary>
    /// 戦車の状態
    /// </summary>
    [BeginGroup("ステータス")]
    [SerializeField][DisplayName("ダメージラベル")]
    private UILabel m_DamageLabel;

    /// <summary>
    /// Public, unlike the other status labels, and may be replaced by ReceiveDamageStatus.
    /// SetStatus clears it in exclusive mode whenever a damage or repair label is shown.
    /// </summary>
    [SerializeField][DisplayName("出撃不可ラベル")]
    public UILabel m_CanNotSallyTextLabel;

    [SerializeField][DisplayName("修理中ラベル")]
    private UILabel m_RepairLabel;

    [SerializeField][DisplayName("修理完了ラベル")]
    private UILabel m_RepairCompLabel;

    [SerializeField][DisplayName("回復時間(テキスト)ラベル")]
    private UILabel m_RepairTimeTextLabel;

    [SerializeField][DisplayName("回復時間(値)ラベル")]
    [EndGroup]
    private UILabel m_RepairTimeValueLabel;

    /// <summary>
    /// 耐久力
    /// </summary>
    [BeginGroup("耐久力")]
    [SerializeField][DisplayName("スライダー")]
    private UISlider m_EnduranceSlider;

    [SerializeField][DisplayName("現在値ラベル")]
    private UILabel m_EnduranceValueLabel;

    [SerializeField][DisplayName("最大値ラベル")]
    [EndGroup]
    private UILabel m_EnduranceMaxLabel;

    /// <summary>
    /// 「出撃不可」を他のステータスと排他的に表示するかどうか
    /// </summary>
    [SerializeField][DisplayName("『出撃不可』を他のステータスと排他表示にする")]
    [EndGroup]
    private bool m_IsExclusive = false;


    public enum Angle
    {
        //----------------------------------------------
        // 戦車の向き
        //----------------------------------------------

        // 左右
        LEFT = 0,
        RIGHT,

        // 斜め
        DIAGD_LEFT,
        DIAGD_RIGHT,

        BATTLE
    }

    //----------------------------------------------
    // カウントダウンタイマー
    //----------------------------------------------
    private CountDownTimer m_Timer = null;

    // 表示設定
    [BeginGroup("表示設定")]
    [SerializeField][DisplayName("戦車名は短縮名を表示する")]
    private bool m_IsShortName = true;

    [SerializeField][DisplayName("『小破』を表示する")]
    private bool m_IsSlight = true;

    [SerializeField][DisplayName("『中破』を表示する")]
    private bool m_IsHalf = true;

    [SerializeField][DisplayName("『大破』を表示する")]
    private bool m_IsSerious = true;

    [SerializeField][DisplayName("『修理中』を表示する")]
    private bool m_IsRepair = true;

    [SerializeField][DisplayName("『修理完了』を表示する")]
    private bool m_IsRepairComplete = true;

    /// <summary>
    /// The last status passed through SetStatus. Update reads it each frame to decide whether the
    /// repair time label is driven by the timer.
    /// </summary>
    private PanzerStatus m_Status = PanzerStatus.eNormal;

    private PanzerData m_PanzerData;

    /// <summary>
    /// Whatever texture the UITexture held at Awake. It is put back when the data is null and
    /// before each new load, so a previous tank's image never stays up while a delayed load waits.
    /// </summary>
    private Texture m_DefaultTexture = null;

    private Color m_PanzerActiveColor   = Color.white;
    /// <summary>
    /// A grey multiplier of about 0.39 per channel, applied by SetActivePanzerTexture(false) to dim
    /// the tank.
    /// </summary>
    private Color m_PanzerDisableColor  = new Color(100f/255f,100f/255f,100f/255f);

    //----------------------------------------------
    // UnityMessage
    //----------------------------------------------
    //=====================================================================//
    // Awake
    //=====================================================================//
    void Awake()
    {
        // Caches the texture only once, so a later Awake cannot overwrite the placeholder with a
        // tank texture already loaded.
        if (m_PanzerTexture != null && m_DefaultTexture == null) {
            m_DefaultTexture = m_PanzerTexture.mainTexture;
        }
    }

    //=====================================================================//
    // Update
    //=====================================================================//
    void Update()
    {
        // Any other status, or a missing timer, blanks the value label on every frame.
        if (m_Status == PanzerStatus.eRepair && m_RepairTimeValueLabel != null && m_Timer != null) {
            m_RepairTimeValueLabel.SafeText(m_Timer.GetCountString());
        }
        else {
            m_RepairTimeValueLabel.SafeText(string.Empty);
        }
    }

    //----------------------------------------------
    // パブリック
    //----------------------------------------------
    //=====================================================================//
    // SetData
    //=====================================================================//
    public void SetData(PanzerData _data, EPanzerTextureType _type=EPanzerTextureType.eFullLD, bool _is_max = false, float wait_sec = 0.0f)
    {
        // The timer is created lazily and reused. Resetting it here stops a countdown left over
        // from the previous tank.
        if (m_Timer == null)
            m_Timer = gameObject.AddComponent<CountDownTimer>();

        m_Timer.Reset();

        m_PanzerData = _data;

        // With null data the icon shows the placeholder texture and a generic name from the
        // "Common" table, with no status. The endurance values are left as they were.
        if (_data == null) {

            if (m_PanzerTexture != null) {
                m_PanzerTexture.mainTexture = m_DefaultTexture;
            }

            m_NameLabel.SafeText(TextData.GetText("Common", 20002));

            SetStatus(PanzerStatus.eNormal);

            return;
        }

        // Cancels a pending WaitChangePanzerTex, so a delayed load for an earlier tank cannot land
        // after this one.
        StopAllCoroutines();

        if (m_PanzerTexture != null) {

            m_PanzerTexture.mainTexture = m_DefaultTexture;

            // A zero or negative wait loads synchronously. Otherwise the default texture stays
            // until the coroutine fires.
            if (wait_sec <= 0.0f) {
                AppUtil.ChangePanzerTexture(m_PanzerTexture, _data.resource, _type);

            } else {
                StartCoroutine(WaitChangePanzerTex(_data.resource, _type, wait_sec));
            }
        }

        if (m_NameLabel != null) {
            if (m_IsShortName) {
                // An empty model name falls back to a text from the "Zalvanor" table, with a
                // different id for the short and full forms.
                if (!string.IsNullOrEmpty(_data.short_name_model)) {
                    m_NameLabel.SafeText(_data.short_name_model);
                } else {
                    m_NameLabel.SafeText(TextData.GetText("Zalvanor", 900012));
                }
            } else {
                if (!string.IsNullOrEmpty(_data.name_model)) {
                    m_NameLabel.SafeText(_data.name_model);
                } else {
                    m_NameLabel.SafeText(TextData.GetText("Zalvanor", 900013));
                }
            }
        }

        // _is_max shows the tank as undamaged: the status is forced to eNormal and the endurance
        // is drawn at MaxHp/MaxHp, whatever the real Hp is.
        m_Status = _is_max ? PanzerStatus.eNormal : StageSelectUtil.GetPanzerStatus(_data);

        // 修理完了までのカウントを設定
        if (m_Status == PanzerStatus.eRepair && m_Timer != null) {
            // Must run before SetStatus, because the eRepair case reads GetCountString straight
            // away to fill the value label.
            m_Timer.SetCount(_data.RepairTime, string.Empty);
        }

        SetStatus(m_Status);
        SetEndurance(_is_max ? _data.MaxHp : _data.Hp, _data.MaxHp);
    }

    //=====================================================================//
    // WaitChangePanzerTex
    //=====================================================================//
    System.Collections.IEnumerator WaitChangePanzerTex(string _res, EPanzerTextureType _type, float _wait_sec)
    {
        yield return new WaitForSeconds(_wait_sec);

        AppUtil.ChangePanzerTexture(m_PanzerTexture, _res, _type);
    }

    //=====================================================================//
    // SetStatus
    //=====================================================================//
    public void SetStatus(PanzerStatus _status)
    {
        m_Status = _status;

        // Each case writes every status label it owns, with empty strings for hidden ones, so a
        // label from the previous status never lingers. The text ids are looked up in the "Panzer"
        // table.
        switch (_status)
        {
        case PanzerStatus.eNormal:
            // すべて非表示
            if (m_Timer != null)
                m_Timer.Reset();
            SafeSetText(m_RepairTimeTextLabel, string.Empty, false);
            SafeSetText(m_RepairTimeValueLabel, string.Empty, false);

            SafeSetText(m_DamageLabel, string.Empty, false);
            SafeSetText(m_RepairLabel, string.Empty, false);
            SafeSetText(m_RepairCompLabel, string.Empty, false);
            break;

        // The damage cases differ only in text id and visibility flag. With m_IsSlight false the
        // damage label is emptied, and in exclusive mode the can't-sally label is then left alone.
        case PanzerStatus.eSlight:
            if (m_Timer != null)
                m_Timer.Reset();
            SafeSetText(m_RepairTimeTextLabel, string.Empty, false);
            SafeSetText(m_RepairTimeValueLabel, string.Empty, false);

            SafeSetText(m_RepairLabel, string.Empty, false);
            SafeSetText(m_RepairCompLabel, string.Empty, false);

            SafeSetText(m_DamageLabel, 80100, m_IsSlight);

            if (m_IsExclusive && m_IsSlight) {
                SafeSetText(m_CanNotSallyTextLabel, string.Empty, false);
            }
            break;

        case PanzerStatus.eHalf:
            if (m_Timer != null)
                m_Timer.Reset();
            SafeSetText(m_RepairTimeTextLabel, string.Empty, false);
            SafeSetText(m_RepairTimeValueLabel, string.Empty, false);

            SafeSetText(m_RepairLabel, string.Empty, false);
            SafeSetText(m_RepairCompLabel, string.Empty, false);

            SafeSetText(m_DamageLabel, 80101, m_IsHalf);

            if (m_IsExclusive && m_IsHalf) {
                SafeSetText(m_CanNotSallyTextLabel, string.Empty, false);
            }
            break;

        case PanzerStatus.eSerious:
            if (m_Timer != null)
                m_Timer.Reset();
            SafeSetText(m_RepairTimeTextLabel, string.Empty, false);
            SafeSetText(m_RepairTimeValueLabel, string.Empty, false);

            SafeSetText(m_RepairLabel, string.Empty, false);
            SafeSetText(m_RepairCompLabel, string.Empty, false);

            SafeSetText(m_DamageLabel, 80102, m_IsSerious);

            if (m_IsExclusive && m_IsSerious) {
                SafeSetText(m_CanNotSallyTextLabel, string.Empty, false);
            }
            break;

        // The only case that keeps the timer running. The text label and value label are shown or
        // hidden together with the repair label by m_IsRepair.
        case PanzerStatus.eRepair:
            SafeSetText(m_RepairTimeTextLabel, 80105, m_IsRepair);

            var time_text = string.Empty;
            if (m_Timer != null) {
                time_text = m_Timer.GetCountString();
            }

            SafeSetText(m_RepairTimeValueLabel, time_text, m_IsRepair);

            SafeSetText(m_DamageLabel, string.Empty, false);
            SafeSetText(m_RepairCompLabel, string.Empty, false);

            SafeSetText(m_RepairLabel, 80103, m_IsRepair);

            if (m_IsExclusive && m_IsRepair) {
                SafeSetText(m_CanNotSallyTextLabel, string.Empty, false);
            }
            break;

        case PanzerStatus.eRepairComplete:
            if (m_Timer != null)
                m_Timer.Reset();
            SafeSetText(m_RepairTimeTextLabel, string.Empty, false);
            SafeSetText(m_RepairTimeValueLabel, string.Empty, false);

            SafeSetText(m_DamageLabel, string.Empty, false);
            SafeSetText(m_RepairLabel, string.Empty, false);

            SafeSetText(m_RepairCompLabel, 80104, m_IsRepairComplete);

            if (m_IsExclusive && m_IsRepairComplete) {
                SafeSetText(m_CanNotSallyTextLabel, string.Empty, false);
            }
            break;
        }
    }

    //----------------------------------------------
    // プライベート
    //----------------------------------------------
    //=====================================================================//
    // SetEndurance
    //=====================================================================//
    public void SetEndurance(int _value, int _max)
    {
        if (m_EnduranceSlider != null) {
            // A ratio in 0..1. For example, 30 of 120 gives 0.25. With a _max of 0 the float
            // division gives NaN or infinity instead of throwing.
            m_EnduranceSlider.value = (float)_value / (float)_max;
        }
        // The two-argument call means visible, so these labels always receive the numbers.
        SafeSetText(m_EnduranceValueLabel, _value.ToString());
        SafeSetText(m_EnduranceMaxLabel, _max.ToString());
    }

    //=====================================================================//
    // SafeSetText
    // ラベルに文字列を設定（非表示の安全設定含む）
    //=====================================================================//
    private bool SafeSetText(UILabel _label, string _text, bool _visible = true)
    {
        // Returns false only for a missing label. Hiding writes an empty string instead of
        // deactivating the object, which SetVisibleCanNotSally relies on.
        if (_label == null)
            return false;

        if (!_visible) {
            _label.SafeText(string.Empty);
            return true;
        }

        _label.SafeText(_text);
        return true;
    }

    private bool SafeSetText(UILabel _label, int _textid, bool _visible = true)
    {
        if (_label == null)
            return false;

        if (!_visible) {
            _label.SafeText(string.Empty);
            return true;
        }

        // The id is always resolved against the "Panzer" text table.
        var text = TextData.GetText("Panzer", _textid);

        _label.SafeText(text);
        return true;
    }

    //=====================================================================//
    // OnCountDounEnd
    //=====================================================================//
    private void OnCountDounEnd()
    {
        // Marks the repair as finished by restoring hp_current to MaxHp in the shared PanzerData
        // record, then redraws the status and endurance from it.
        m_Status = PanzerStatus.eRepairComplete;
        m_PanzerData.hp_current = m_PanzerData.MaxHp;

        SetStatus(m_Status);
        SetEndurance(m_PanzerData.Hp, m_PanzerData.MaxHp);
    }

    //=====================================================================//
    // SetVisibleCanNotSally
    //=====================================================================//
    public void SetVisibleCanNotSally(bool _visible)
    {
        if (m_CanNotSallyTextLabel == null) {
            return;
        }

        // Outside exclusive mode the caller's flag is used as given.
        bool visible = _visible;

        // 他のステータスが設定されていた場合
        if (m_IsExclusive) {
            // Since && binds tighter than ||, this hides the label if any existing status label
            // currently holds non-empty text. Call it after SetStatus, because only then are those
            // texts current.
            if (m_DamageLabel != null && !string.IsNullOrEmpty(m_DamageLabel.text)
             || m_RepairLabel != null && !string.IsNullOrEmpty(m_RepairLabel.text)
             || m_RepairCompLabel != null && !string.IsNullOrEmpty(m_RepairCompLabel.text))

                visible = false;

            // 座標を戻す
            m_CanNotSallyTextLabel.gameObject.transform.localPosition = Vector3.zero;
        }

        SafeSetText(m_CanNotSallyTextLabel, 80106, visible);
    }

    //=====================================================================//
    // SetActivePanzerTexture
    //=====================================================================//
    public void SetActivePanzerTexture(bool _active)
    {
        if (m_PanzerTexture == null) {
            return;
        }

        if (_active) {
            m_PanzerTexture.color = m_PanzerActiveColor;

        } else {
            m_PanzerTexture.color = m_PanzerDisableColor;
        }
    }

    //=====================================================================//
    // SetVisiblePanzerTexture
    //=====================================================================//
    public void SetVisiblePanzerTexture(bool _visible)
    {
        if (m_PanzerTexture == null) {
            return;
        }

        // Toggles the whole texture GameObject. Tinting is handled separately by
        // SetActivePanzerTexture.
        m_PanzerTexture.gameObject.SetActive(_visible);
    }

    //=====================================================================//
    // ReceiveDamageStatus
    //=====================================================================//
    public void ReceiveDamageStatus(PanzerDamageStatus _items)
    {
        // Redirects every status label except the endurance ones to those held by another
        // component, so later SetStatus calls write there.
        m_DamageLabel           = _items.m_DamageLabel;
        m_RepairLabel           = _items.m_RepairLabel;
        m_RepairCompLabel       = _items.m_RepairCompLabel;
        m_CanNotSallyTextLabel  = _items.m_CanNotSallyTextLabel;
        m_RepairTimeTextLabel   = _items.m_RepairTimeTextLabel;
        m_RepairTimeValueLabel  = _items.m_RepairTimeValueLabel;

        // Starts the new can't-sally label empty. SetData redraws everything else but never
        // touches this label.
        SafeSetText(m_CanNotSallyTextLabel, string.Empty, false);

        // Redraws with default arguments: full texture type, no delay, real Hp. A null stored
        // record takes the placeholder path.
        SetData(m_PanzerData);
    }

    //=====================================================================//
    // CreateDamageStatus
    //=====================================================================//
    public void CreateDamageStatus(LinkPrefab.SendParam _param)
    {
        // Does nothing when the linked GameObject has no PanzerDamageStatus component.
        var status = _param.gmo.GetComponent<PanzerDamageStatus>();

        if (status != null) {
            ReceiveDamageStatus(status);
        }
    }
}
