/*
 * A popup window that builds a formation recommendation setting from three controls: a group of
 * check boxes chooses a lock type, a group of buttons chooses a parameter type, and a toggle sets
 * an overlap flag. Awake wraps every UIButton found under the two parent objects in a ButtonData
 * and routes its click, with its index, to the matching click handler. SetData fills labels and
 * selections from Param arrays and hides both groups. AfterOpen, assigned to m_OpenFunction, shows
 * the groups again and re-sorts their grids by the generated names. OnClickButtonDecide reads the
 * first active selected entry of each group and the toggle, passes them to the stored callback,
 * and closes the window.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System;

public class FormationRecommendController : WindowBase, IWindowController
{
    [DisplayName("タイトル")]
    [SerializeField] private UILabel m_Title;

    [DisplayName("CheckBox")]
    [SerializeField] private GameObject m_ObjCheckBoxParent;
    [DisplayName("Button")]
    [SerializeField] private GameObject m_ObjButtonParent;
    [BeginGroup("トグル")]
    [DisplayName("親オブジェクト")]
    [SerializeField]
    private GameObject  m_ToggleBaseObj;
    [DisplayName("タイトル")]
    [SerializeField]
    private UILabel     m_ToggleTitle;
    [DisplayName("トグル")]
    [SerializeField]
    private UIToggle    m_Toggle;
    [DisplayName("テキスト(ON)")]
    [SerializeField]
    private UILabel     m_ToggleTextON;
    [EndGroup]
    [DisplayName("テキスト(OFF)")]
    [SerializeField]
    private UILabel     m_ToggleTextOFF;

    // 決定ボタン
    [DisplayName("決定ボタン")]
    [SerializeField] private GameObject m_DecideButtonObj;
    // キャンセルボタン
    [DisplayName("キャンセルボタン")]
    [SerializeField] private GameObject m_CancelButtonObj;

    [DisplayName("DecideLabel")]
    [SerializeField] UILabel DecideLabel;
    [DisplayName("CancelLabel")]
    [SerializeField] UILabel CancelLabel;

    // 決定ボタン
    public GameObject DecideButtonObj { get { return m_DecideButtonObj; } }
    // キャンセルボタン
    public GameObject CancelButtonObj { get { return m_CancelButtonObj; } }

    // ボタン情報
    private class ButtonData
    {
        public GameObject gmo;
        public UIButton button;
        public UILabel label;
        public UIToggle toggle;
        public BoxCollider collider;
        /// <summary>
        /// Index given by SetButtonEvent; the click handlers compare it with the clicked index.
        /// </summary>
        public int no;
        /// <summary>
        /// Param.type copied in Enable and reset to 0 by Disable; OnClickButtonDecide casts it to
        /// the matching enum.
        /// </summary>
        public int type;

        /// <summary>
        /// Used for plain buttons: the button's own object is the root, so label, toggle and
        /// collider are searched on it and its children.
        /// </summary>
        public ButtonData(UIButton _button)
        {
            button = _button;
            gmo = _button.gameObject;
            label = gmo.GetComponentInChildren<UILabel>();
            toggle = gmo.GetComponentInChildren<UIToggle>();
            collider = gmo.GetComponentInChildren<BoxCollider>();
        }

        /// <summary>
        /// Used for check boxes: the root is the button's parent, so the search also covers the
        /// button's siblings under that parent.
        /// </summary>
        public ButtonData(UIButton _button, GameObject _gmo)
        {
            button = _button;
            gmo = _gmo;
            label = gmo.GetComponentInChildren<UILabel>();
            toggle = gmo.GetComponentInChildren<UIToggle>();
            collider = gmo.GetComponentInChildren<BoxCollider>();
        }

        /// <summary>
        /// Makes a click call the named method on target with this index boxed as an object. It
        /// reuses or adds a UIButtonParameter, and the delegate's first parameter reads that
        /// component's "value" field. The Init methods only reach this while their arrays are null,
        /// so each button gets one delegate.
        /// </summary>
        public void SetButtonEvent(MonoBehaviour target, string method, int value)
        {
            this.no = value;
            EventDelegate ed = new EventDelegate();
            ed.target = target;
            ed.methodName = method;
            UIButtonParameter param = button.gameObject.GetComponent<UIButtonParameter>();
            if (param == null)
            {
                param = button.gameObject.AddComponent<UIButtonParameter>();
            }
            param.value = value;
            ed.parameters[0].obj = param;
            ed.parameters[0].field = "value";
            EventDelegate.Add(button.onClick, ed);
        }
        
        public void Enable(string text, int _type)
        {
            this.type = _type;
            gmo.SafeActive(true);
            label.SafeText(text);
        }

        public void Disable()
        {
            this.type = 0;
            gmo.SafeActive(false);
        }

        /// <summary>
        /// The getter is false when there is no toggle. The setter turns the collider and button
        /// off while selected, so a selected entry cannot be clicked again; deselecting turns them
        /// back on.
        /// </summary>
        public bool IsSelect
        {
            get
            {
                return toggle != null ? toggle.value : false;
            }
            set
            {
                if (toggle != null)
                {
                    toggle.value = value;
                }
                if (collider != null)
                {
                    collider.enabled = !value;
                }
                if (button != null)
                {
                    button.enabled = !value;
                }
            }
        }

        /// <summary>
        /// Uses activeInHierarchy, so it is false while the parent group is hidden as well as after
        /// Disable.
        /// </summary>
        public bool IsActive
        {
            get { return gmo != null ? gmo.activeInHierarchy : false; }
        }
    }

    /// <summary>
    /// These stay null until an Init method finds at least one UIButton under the parent.
    /// </summary>
    private ButtonData[] m_CheckBoxArray;
    private ButtonData[] m_ButtonArray;

    private DecideButtonCallback m_ClickButtonDecide;
    private UIGrid m_GridCheckBox;
    private UIGrid m_GridButton;
    /// <summary>
    /// Taken from the button parent in InitButton; SetData restores its Y when check box data is
    /// given.
    /// </summary>
    private Vector3 m_DefaultLocalPosition = new Vector3(0f, 0f, 0f);

    private void InitLabel()
    {
        DecideLabel.text = DrariLia.TextData.GetText("System", 10104);
        CancelLabel.text = DrariLia.TextData.GetText("System", 10103);
    }


    public void Enable()
    {
        this.gameObject.SetActive(true);
    }

    public void Disable()
    {
        this.gameObject.SetActive(false);
    }

    // Window初期化時処理
    public override void Awake()
    {
        // The arrays must be built here, before SetData, so the Param arrays have entries to fill.
        base.Awake();
        this.InitCheckBox();
        this.InitButton();
        InitLabel();
        this.m_OpenFunction = AfterOpen;
    }

    // チェックボックス初期化
    private void InitCheckBox()
    {
        // The null check on the array makes repeat calls from SetData do nothing once the array is
        // built.
        if (m_ObjCheckBoxParent != null && m_CheckBoxArray == null)
        {
            UIButton[] btns = m_ObjCheckBoxParent.GetComponentsInChildren<UIButton>();
            int max = btns.Length;
            if (max > 0)
            {
                m_CheckBoxArray = new ButtonData[max];
                for (int i = 0; i < max; i++)
                {
                    // The parent is renamed, not the button, because the parent is the object the
                    // grid arranges. The index suffix lets CustomCompare order the boxes
                    // numerically, for example Button2 before Button10.
                    btns[i].transform.parent.gameObject.name = "Button" + i;
                    m_CheckBoxArray[i] = new ButtonData(btns[i], btns[i].transform.parent.gameObject);
                    m_CheckBoxArray[i].SetButtonEvent(this, "OnClickButtonCheckBox", i);
                }
            }

            // The custom sort replaces the grid's default order with NameComparison on the
            // generated names.
            m_GridCheckBox = m_ObjCheckBoxParent.GetComponentInChildren<UIGrid>();
            if (m_GridCheckBox != null)
            {
                m_GridCheckBox.sorting = UIGrid.Sorting.Custom;
                m_GridCheckBox.onCustomSort = CustomCompare;
            }
        }
    }

    // ボタン初期化
    private void InitButton()
    {
        if (m_ObjButtonParent != null && m_ButtonArray == null)
        {
            UIButton[] btns = m_ObjButtonParent.GetComponentsInChildren<UIButton>();
            int max = btns.Length;
            if (max > 0)
            {
                m_ButtonArray = new ButtonData[max];
                for (int i = 0; i < max; i++)
                {
                    // Plain buttons are renamed on their own object, because here the button
                    // itself is the grid child.
                    btns[i].gameObject.name = "Button" + i;
                    m_ButtonArray[i] = new ButtonData(btns[i]);
                    m_ButtonArray[i].SetButtonEvent(this, "OnClickButtonSelect", i);
                }
            }

            m_GridButton = m_ObjButtonParent.GetComponentInChildren<UIGrid>();
            if (m_GridButton != null)
            {
                m_GridButton.sorting = UIGrid.Sorting.Custom;
                m_GridButton.onCustomSort = CustomCompare;
            }
            // Recorded once, so SetData can later move the group back to this Y.
            m_DefaultLocalPosition = m_ObjButtonParent.transform.localPosition;
        }
    }

    /// <summary>
    /// 選択情報インスタンス
    /// </summary>
    public class Param
    {
        /// <summary> 独自タイプ </summary>
        public int type;

        /// <summary> 表示名 </summary>
        public string name;

        /// <summary> 選択状態 </summary>
        public bool select;

        public Param(int _type, string _name)
        {
            this.type = _type;
            this.name = _name;
            this.select = false;
        }
    }

    public void SetData(Param[] _boxParamArray, Param[] _btnParamArray, bool _overlap, bool _show_toggle, DecideButtonCallback _callback)
    {
        if(m_Title != null)
        {
            m_Title.SafeText(DrariLia.TextData.GetText("Formation", 60700));
        }
        this.m_ClickButtonDecide = _callback;
        // i is shared with the disable loop below. Example: 3 box entries and 5 check boxes enable
        // 0 to 2 and disable 3 and 4. A null box array leaves i at 0, so every check box is
        // disabled.
        int i = 0;
        this.InitCheckBox();
        this.InitButton();
        int max = m_CheckBoxArray.Length;
        if (_boxParamArray != null) {
            int count = _boxParamArray.Length;
            for (i = 0; i < count && i < max; i++)
            {
                m_CheckBoxArray[i].Enable(_boxParamArray[i].name, _boxParamArray[i].type);
                m_CheckBoxArray[i].IsSelect = _boxParamArray[i].select;
            }
            // The button group's Y is reset only when check box data is given.
            m_ObjButtonParent.transform.SetLocalPositionY(m_DefaultLocalPosition.y);
        }
        for (; i < max; i++)
        {
            m_CheckBoxArray[i].Disable();
        }

        // ButtonParameter

        {
            int count = _btnParamArray.Length;
            max = m_ButtonArray.Length;
            // i is restarted because the button group has its own count and length.
            i = 0;
            for (; i < count && i < max; i++)
            {
                m_ButtonArray[i].Enable(_btnParamArray[i].name, _btnParamArray[i].type);
                m_ButtonArray[i].IsSelect = _btnParamArray[i].select;
            }
            for (; i < max; i++)
            {
                m_ButtonArray[i].Disable();
            }
        }

        // Both groups stay hidden until AfterOpen shows them and repositions their grids.
        this.m_ObjCheckBoxParent.SafeActive(false);
        this.m_ObjButtonParent.SafeActive(false);

        // トグル
        {
            if(m_ToggleBaseObj != null)
            {
                m_ToggleBaseObj.SafeActive(_show_toggle);
            }
            if(m_ToggleTitle != null)
            {
                m_ToggleTitle.SafeText(DrariLia.TextData.GetText("Formation", 60730));
            }
            if(m_ToggleTextON != null)
            {
                m_ToggleTextON.SafeText(DrariLia.TextData.GetText("Formation", 60731));
            }
            if(m_ToggleTextOFF != null)
            {
                m_ToggleTextOFF.SafeText(DrariLia.TextData.GetText("Formation", 60732));
            }
            if(m_Toggle != null)
            {
                // The toggle starts on only when it is shown and overlap was requested.
                m_Toggle.value = _show_toggle && _overlap;
            }
        }
    }

    //Openコールバック
    public void AfterOpen()
    {
        // Showing the groups first lets Reposition place only the active children.
        this.m_ObjCheckBoxParent.SafeActive(true);
        this.m_ObjButtonParent.SafeActive(true);
        if (m_GridCheckBox != null)
        {
            m_GridCheckBox.Reposition();
        }
        if (m_GridButton != null)
        {
            m_GridButton.Reposition();
        }
    }

    // チェックボックス選択
    public void OnClickButtonCheckBox(object value)
    {
        // The argument is the boxed int from UIButtonParameter.value; any other type is ignored.
        if (value.GetType() == typeof(int))
        {
            int num = (int)value;
            foreach (ButtonData data in this.m_CheckBoxArray)
            {
                if (data != null)
                {
                    // Every other entry is deselected, which turns its collider back on. The
                    // clicked entry is not selected here; only its collider is turned off.
                    if (data.no != num)
                    {
                        data.IsSelect = false;
                    }
                    else
                    {
                        data.collider.enabled = false;
                    }
                }
            }
        }
    }

    // ボタン選択
    public void OnClickButtonSelect(object value)
    {
        if (value.GetType() == typeof(int))
        {
            int num = (int)value;
            foreach (ButtonData data in this.m_ButtonArray)
            {
                if (data != null)
                {
                    if (data.no != num)
                    {
                        data.IsSelect = false;
                    }
                    else
                    {
                        data.collider.enabled = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 閉じる ボタンイベント
    /// </summary>
    public void OnClickButtonClose()
    {
        this.Close();
    }

    /// <summary>
    /// 決定 ボタンイベント
    /// </summary>
    public void OnClickButtonDecide()
    {
        // With no callback the window closes without building any setting.
        if (this.m_ClickButtonDecide != null)
        {
            // チェックボックス コンフィグ
            FormationRecommend.RecommendLockType eLock = FormationRecommend.RecommendLockType.NONE;
            // 編成お任せコンフィグ
            FormationRecommend.RecommendParamType eParam = FormationRecommend.RecommendParamType.NONE;
            // 自動補充優先コンフィグ
            bool bOverlap = false;

            // 選択されているチェックボックスを取得
            foreach (ButtonData data in this.m_CheckBoxArray)
            {
                // The first active selected check box wins; if none matches, the lock type stays
                // NONE.
                if (data != null && data.IsActive && data.IsSelect)
                {
                    eLock = (FormationRecommend.RecommendLockType)data.type;
                    break;
                }
            }

            // 選択されているボタンを取得
            foreach (ButtonData data in this.m_ButtonArray)
            {
                // Same rule for the button group; with no selected entry the parameter type stays
                // NONE.
                if (data != null && data.IsActive && data.IsSelect)
                {
                    eParam = (FormationRecommend.RecommendParamType)data.type;
                    break;
                }
            }

            // With no toggle assigned, overlap is reported as true.
            bOverlap = this.m_Toggle != null ? m_Toggle.value : true;

            this.m_ClickButtonDecide(new FormationRecommend.RecommendConfigData(eLock, eParam, bOverlap));
        }
        // The window closes whether or not a callback was set.
        this.Close();
    }

    private int CustomCompare(Transform x, Transform y)
    {
        return NameComparison(x.name, y.name);
    }

    /// <summary>
    /// 名前比較（Nから始まる文字列+数値で比較）
    /// </summary>
    /// <param name="a">比較元</param>
    /// <param name="b">比較先</param>
    /// <returns></returns>
    private int NameComparison(string a, string b)
    {
        bool useNumParse = true;
        // The lazy prefix stops at the first run of digits, and anything after that run is
        // ignored. Example: "Button12" gives prefix "Button" and number 12; "a1b2" gives "a" and
        // 1.
        string pattern = @"^(.*?)([0-9]+).*?$";

        Regex regex = new Regex(pattern);

        string orgNameA = a;
        string orgNameB = b;

        if (a == b)
        {
            return 0;
        }

        int? valNumA = null;
        int? valNumB = null;
        if (useNumParse)
        {
            //名前の最後列の数値を置換する
            Match match = regex.Match(a);
            if (match.Success)
            {
                a = match.Groups[1].Value;
                // Convert.ToInt32 throws for a digit run too large for an int.
                valNumA = Convert.ToInt32(match.Groups[2].Value);
            }
            match = regex.Match(b);
            if (match.Success)
            {
                b = match.Groups[1].Value;
                valNumB = Convert.ToInt32(match.Groups[2].Value);
            }
        }

        // Only the prefixes are compared first; the numbers decide order only when the prefixes
        // are equal.
        int ret = string.Compare(a, b);

        if (useNumParse && ret == 0)
        {
            //指定された名前が『Name1』と『Name』の場合。Name < Name1にする
            if (!valNumA.HasValue && valNumB.HasValue)
            {
                ret = -1;
            }
            else if (valNumA.HasValue && !valNumB.HasValue)
            {
                ret = 1;
            }
            else if (!valNumA.HasValue && !valNumB.HasValue)
            {
                ret = string.Compare(orgNameA, orgNameB);
            }

            else
            {
                // Both numbers exist in this branch, so the difference gives the order. Example:
                // Button2 against Button10 gives 2 - 10 = -8, so Button2 comes first.
                int? valRet = valNumA.HasValue && valNumB.HasValue ? valNumA.Value - valNumB.Value : (int?)null;
                ret = valRet.Value;
                if (ret == 0)
                {
                    // Equal numbers, as in "Button02" and "Button2", fall back to comparing the
                    // full names.
                    ret = string.Compare(orgNameA, orgNameB);
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Receives the lock type, parameter type and overlap flag read in OnClickButtonDecide.
    /// </summary>
    public delegate void DecideButtonCallback(FormationRecommend.RecommendConfigData _config);
}
