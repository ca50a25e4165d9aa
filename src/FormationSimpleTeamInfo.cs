/*
 * Shows one team slot on the formation screen: either an empty placeholder or the team's tank,
 * crew icons, cost, captain label and flag toggle. SetData fills the slot from a TeamData (or from
 * a bare number) and works out whether the slot is empty and whether it is short of crew. Drag
 * handlers let the player swap slot numbers with another slot through TempTeamNumber. ChangeMode
 * turns dragging on and off, and FinishSort commits or discards the swap. Each child collider's
 * enabled state is saved when a drag starts and restored when it ends. Click, flag and long-press
 * events pass the team number to callbacks given to SetData.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DrariLia;
using LantaTec;

/// <summary>
/// 編成シーン用の簡易チーム情報
/// </summary>
public class FormationSimpleTeamInfo : CMNBehaviour
{
    #region フィールド変数
    [SerializeField][DisplayName("編成前")] private GameObject m_ObjEmpty;
    [SerializeField][DisplayName("編成前背景")] private GameObject m_ObjEmptyBG;
    [SerializeField][DisplayName("編成後")] private GameObject m_ObjTeam;
    [SerializeField][DisplayName("編成後背景")] private GameObject m_ObjTeamBG;
    [SerializeField][DisplayName("DragOver時背景")] private GameObject m_ObjDragOver;
    [SerializeField][DisplayName("チーム名")] private UILabel m_LabelTeamName;
    [SerializeField][DisplayName("隊長車")] private UILabel m_LabelCaptain;
    [SerializeField][DisplayName("戦車")] private PanzerIcon m_PanzerIcon;
    [SerializeField][DisplayName("戦車画像のボタン")] private UIButton m_ButtonPanzer;
    [SerializeField][DisplayName("コスト")] private DisplayObjectGroup m_GroupCost;
    [SerializeField][DisplayName("キャラ")] private CharaIcon[] m_CharaIconArray;
    [SerializeField][DisplayName("フラッグ")] private GameObject m_ObjFlag;

    /// <summary>
    /// Filled in OnDragStart, so OnDragEnd lowers the depth of exactly the widgets that were
    /// raised.
    /// </summary>
    private UIWidget[] m_WidgetArray;
    private BoxCollider m_DragDropCollider;
    private UIDragDropItem m_DragDropItem;
    
    private System.Action<int> m_ClickButtonFunction;
    private System.Action<int> m_ClickButtonFlagFunction;
    private System.Action m_FuncLongPress;

    public System.Action m_FuncDrag;

    /// <summary>
    /// Maps each child BoxCollider's instance ID to its enabled state from before the drag.
    /// OnDragEnd restores these states and then clears the map.
    /// </summary>
    private Dictionary<int, bool> m_DictColliderState = new Dictionary<int, bool>();

    private TeamData m_TeamData;

    private UIToggle m_ToggleFlag;
    private BoxCollider m_ColliderFlag;
    /// <summary>
    /// Set only by SetData. It also chooses which background ChangeBG toggles.
    /// </summary>
    private bool m_Empty;

    private int m_TeamNumber = 1;
    /// <summary>
    /// Working number while sorting. It is swapped between slots on drop and only copied into
    /// TeamNumber when FinishSort(true) runs.
    /// </summary>
    private int m_TempTeamNumber;

    private bool m_CrewShortage;

    /// <summary>
    /// int.MinValue means no drag is in progress. Drag events from any other touch are ignored.
    /// </summary>
    protected int mTouchID = int.MinValue;
    #endregion

    #region プロパティ
    public bool IsEmpty { get { return m_Empty; } }
    /// <summary>
    /// The setter also redraws the name label, so assigning the same value refreshes the display.
    /// </summary>
    public int TeamNumber
    {
        get { return m_TeamNumber; }
        set
        {
            this.m_TeamNumber = value;
            AppUtil.DispTeamName(this.m_LabelTeamName, this.m_TeamNumber);
        }
    }

    /// <summary>
    /// The setter shows the temporary number and the captain text, so a pending swap is visible
    /// before it is committed.
    /// </summary>
    public int TempTeamNumber
    {
        get { return m_TempTeamNumber; }
        set
        {
            this.m_TempTeamNumber = value;
            AppUtil.DispTeamName(this.m_LabelTeamName, this.m_TempTeamNumber);

            if (IsTempLeader)
            {
                this.m_LabelCaptain.SafeText(TextData.GetText("Common", 21500));
            }
            else
            {
                this.m_LabelCaptain.SafeText(string.Empty);
            }
        }
    }
    /// <summary>
    /// The slot numbered 1 counts as the leader during a sort.
    /// </summary>
    public bool IsTempLeader{ get { return TempTeamNumber == 1; } }
    public bool IsCrewShortage { get { return m_CrewShortage; } }
    #endregion

    /// <summary>
    /// Dragging starts disabled, so the slot cannot be dragged until ChangeMode(true) runs.
    /// </summary>
    private void Awake()
    {
        if (this.m_ObjFlag != null)
        {
            this.m_ToggleFlag = this.m_ObjFlag.GetComponent<UIToggle>();
            this.m_ColliderFlag = this.m_ObjFlag.GetComponent<BoxCollider>();
        }

        this.m_DragDropCollider = this.gameObject.GetComponent<BoxCollider>();
        if (this.m_DragDropCollider != null)
        {
            this.m_DragDropCollider.enabled = false;
        }

        this.m_DragDropItem = this.gameObject.GetComponent<UIDragDropItem>();
        if (this.m_DragDropItem != null)
        {
            this.m_DragDropItem.enabled = false;
        }

        if (this.m_ObjEmpty != null)
        {
            UILabel label = this.m_ObjEmpty.GetComponentInChildren<UILabel>();
            label.SafeText(TextData.GetText("Common", 21411));
        }

        // Both the empty view and the team view stay hidden until SetData picks one of them.
        this.m_ObjEmpty.SafeActive(false);
        this.m_ObjTeam.SafeActive(false);
    }

    /// <summary>
    /// Sets the number first and then passes null data. The other overload skips taking No from the
    /// data, keeps this number, and marks the slot empty.
    /// </summary>
    public void SetData(int team_no, bool is_max, System.Action<int> function, System.Action<int> flagFunction, System.Action longpress = null)
    {
        this.TeamNumber = team_no;
        this.SetData(null, is_max, function, flagFunction, longpress);
    }

    public void SetData(TeamData data, bool is_max, System.Action<int> function, System.Action<int> flagFunction, System.Action longpress = null)
    {
        this.m_TeamData = data;
        this.m_ClickButtonFunction = function;
        this.m_ClickButtonFlagFunction = flagFunction;
        this.m_FuncLongPress = longpress;

        FormationScene scene = SceneBase.Instance as FormationScene;

        if (this.m_TeamData != null)
        {
            this.TeamNumber = this.m_TeamData.No;
        }

        // Toggles that share a group act as radio buttons, so only one flag per platoon can be on.
        // optionCanBeNone is allowed during setup so the value can be set to false, then turned
        // off again at the end.
        if (this.m_ToggleFlag != null)
        {
            this.m_ToggleFlag.group = this.m_TeamData != null? this.m_TeamData.PlatoonNo : 0;
            this.m_ToggleFlag.optionCanBeNone = true;
        }

        AppUtil.DispTeamName(this.m_LabelTeamName, this.TeamNumber);

        this.m_CrewShortage = false;
        this.m_Empty = false;
        
        // The slot is empty with no data, with a team number of zero or less, or with a missing or
        // empty tank.
        if (this.m_TeamData == null || this.TeamNumber <= 0)
        {
            this.m_Empty = true;
        }
        else
        {
            if (this.m_TeamData.panzer == null || this.m_TeamData.panzer.IsEmpty)
            {
                this.m_Empty = true;
            }
        }

        if (this.m_Empty)
        {
            this.m_ObjEmpty.SafeActive(true);
            this.m_ObjTeam.SafeActive(false);
            this.m_LabelCaptain.SafeText(string.Empty);
        }
        else
        {
            this.m_ObjEmpty.SafeActive(false);
            this.m_ObjTeam.SafeActive(true);

            //戦車
            PanzerData panzer_data = this.m_TeamData.panzer.data;

            // Cleared when the team cannot sortie: a required seat has no crew member, or the tank
            // is badly damaged or under repair while is_max is false.
            bool appear = true;

            if (this.m_TeamData.IsLeader)
            {
                this.m_LabelCaptain.SafeText(TextData.GetText("Common", 21500));
            }
            else
            {
                this.m_LabelCaptain.SafeText(string.Empty);
            }

            //コスト
            this.m_GroupCost.SetTitleValue(TextData.GetText("Common", 21410), this.m_TeamData.Cost);

            //キャラ
            int charaIndex = 0;
            // Crew icons follow the seat order. Each seat's position_no becomes an ESeatType and
            // is used to look up the crew member for that seat. Icons shrink by 0.5 when the
            // scene's m_ReductionPlatoonCustom is set.
            if (panzer_data != null && panzer_data.SeatArray != null)
            {
                foreach (SeatData seat in panzer_data.crew)
                {
                    ESeatType type = (ESeatType)seat.position_no;
                    TeamCharaData chara = AppUtil.SearchTeamChara(this.m_TeamData.charaArray, type);

                    if (this.m_CharaIconArray[charaIndex] != null)
                    {
                        float reductionSize = 0f;
                        if (scene.m_CtrlParam.m_ReductionPlatoonCustom)
                        {
                            reductionSize += 0.5f;
                        }
                        this.m_CharaIconArray[charaIndex].SetData(seat, chara != null ? chara.data : null, null, reductionSize);
                    }

                    // An empty required seat blocks the sortie and marks the crew as short. Leader
                    // swaps in OnDragEnd check this flag.
                    if (seat.indispensable)
                    {
                        if (chara == null || chara.data == null)
                        {
                            appear = false;
                            m_CrewShortage = true;
                        }
                    }

                    charaIndex++;
                }
            }

            //余っているキャラは非表示を保障
            for (int i = charaIndex, n = this.m_CharaIconArray.Length; i < n; i++)
            {
                this.m_CharaIconArray[i].Disable();
            }

            //戦車
            if (this.m_PanzerIcon != null)
            {
                float reductionPanzerSize = 0f;
                if (scene.m_CtrlParam.m_ReductionPlatoonCustom)
                {
                    reductionPanzerSize += 0.5f;
                }

                this.m_PanzerIcon.SetData(panzer_data, EPanzerTextureType.eFullLD, is_max, reductionPanzerSize);

                if (panzer_data != null)
                {
                    // When is_max is true, damage or repair does not block the sortie, but a crew
                    // shortage still does.
                    if (!is_max)
                    {
                        if (panzer_data.Status == PanzerStatus.eSerious || panzer_data.IsRepair)
                        {
                            appear = false;
                        }
                    }

                    this.m_PanzerIcon.SetVisibleCanNotSally(!appear);
                    this.m_PanzerIcon.SetActivePanzerTexture(appear);
                }
            }

            // The tank button reacts only when the tank is seriously damaged or under repair,
            // whatever is_max is.
            if (this.m_ButtonPanzer != null)
            {
                this.m_ButtonPanzer.EnabledCollider(false);

                if (panzer_data != null)
                {
                    if (panzer_data.Status == PanzerStatus.eSerious || panzer_data.IsRepair)
                    {
                        this.m_ButtonPanzer.EnabledCollider(true);
                    }
                }
            }

            //フラッグ
            if (this.m_ToggleFlag != null)
            {
                this.m_ToggleFlag.value = this.m_TeamData.Flag;
            }
        }

        if (this.m_ToggleFlag != null)
        {
            this.m_ToggleFlag.optionCanBeNone = false;
        }
    }

    /// <summary>
    /// true starts sort mode: it copies the current number into the temporary one, enables
    /// dragging, and disables the flag collider so flag taps are not raised mid-sort. false
    /// reverses each of these steps.
    /// </summary>
    private void ChangeMode(bool flag)
    {
        if (flag)
        {
            this.m_TempTeamNumber = this.m_TeamNumber;

            if (this.m_DragDropItem != null)
            {
                this.m_DragDropItem.enabled = true;
            }

            this.m_DragDropCollider.enabled = true;
            this.m_ColliderFlag.enabled = false;
        }
        else
        {
            if (this.m_DragDropItem != null)
            {
                this.m_DragDropItem.enabled = false;
            }

            this.m_DragDropCollider.enabled = false;
            this.m_ColliderFlag.enabled = true;
        }
    }

    /// <summary>
    /// fix commits the swapped number to TeamNumber and to the team data. Otherwise it reassigns
    /// TeamNumber to itself, so the setter redraws the label with the committed number and the
    /// temporary label is dropped.
    /// </summary>
    private void FinishSort(bool fix)
    {
        if (fix)
        {
            this.TeamNumber = this.TempTeamNumber;

            if (this.m_TeamData != null)
            {
                this.m_TeamData.No = TeamNumber;
            }
        }
        else
        {
            this.TeamNumber = this.TeamNumber;
        }

        this.ChangeMode(false);
    }

    /// <summary>
    /// Raises child widget depth by 10000 so the dragged slot draws above the others. ContainsKey
    /// keeps the first saved state if a second drag starts before the map is cleared.
    /// </summary>
    private void OnDragStart()
    {
        this.mTouchID = UICamera.currentTouchID;

        this.m_WidgetArray = this.gameObject.GetComponentsInChildren<UIWidget>();

        foreach (UIWidget item in this.m_WidgetArray)
        {
            item.depth += 10000;
        }

        //due to BtlnWindow.AddActiveColliderName, their enabled will change false
        //so we have to change temporarily and change to original states when we finish moving
        BoxCollider[] boxColliders = gameObject.GetComponentsInChildren<BoxCollider>();
        foreach (var item in boxColliders)
        {
            if (!m_DictColliderState.ContainsKey(item.GetInstanceID()))
            {
                m_DictColliderState.Add(item.GetInstanceID(), item.enabled);
            }

            item.enabled = false;
        }
    }

    /// <summary>
    /// m_FuncDrag runs on every move. A slot under the pointer gets ChangeBG(false), which shows
    /// its drag-over highlight.
    /// </summary>
    private void OnDrag(Vector2 delta)
    {
        if (!this.enabled || mTouchID != UICamera.currentTouchID) return;

        if (this.m_FuncDrag != null)
        {
            this.m_FuncDrag();
        }

        if (UICamera.hoveredObject != null)
        {
            FormationSimpleTeamInfo info = UICamera.hoveredObject.GetComponent<FormationSimpleTeamInfo>();

            if (info != null)
            {
                info.ChangeBG(false);
            }
        }
    }

    /// <summary>
    /// Reverses OnDragStart by lowering depth by the same 10000 and restoring the saved collider
    /// states. Then it tries to swap numbers with the slot under the pointer.
    /// </summary>
    private void OnDragEnd()
    {
        if (!this.enabled || mTouchID != UICamera.currentTouchID) return;

        FormationScene scene = SceneBase.Instance as FormationScene;

        foreach (UIWidget item in this.m_WidgetArray)
        {
            item.depth -= 10000;
        }
        
        //due to BtlnWindow.AddActiveColliderName, their enabled will change false
        //so we have to change temporarily and change to original states when we finish moving
        BoxCollider[] boxColliders = gameObject.GetComponentsInChildren<BoxCollider>();
        foreach (var item in boxColliders)
        {
            if (m_DictColliderState.ContainsKey(item.GetInstanceID()))
            {
                item.enabled = m_DictColliderState[item.GetInstanceID()];
            }
        }

        m_DictColliderState.Clear();

        if (UICamera.hoveredObject != null)
        {
            FormationSimpleTeamInfo info = UICamera.hoveredObject.GetComponent<FormationSimpleTeamInfo>();

            if (info != null)
            {
                // Slot 1 must never receive an empty or crew-short team. For example, if this slot
                // is 1 and the target is empty, an error dialog opens and nothing is swapped.
                if ((this.IsTempLeader && (info.IsEmpty || info.IsCrewShortage)) 
                    || (info.IsTempLeader && (this.IsEmpty || this.IsCrewShortage)))
                {
                    AppDialog dlg = scene.OpenErrorDialog();
                    if (dlg != null)
                    {
                        string title = TextData.GetText("Formation", 60210);
                        string msg = TextData.GetText("Formation", 60211);

                        dlg.SetData(title, msg);
                        dlg.Open();
                    }
                }
                else
                {
                    // For example, if this slot is 2 and the target is 4, afterwards this slot is
                    // 4 and the target is 2. Both labels update through the setter.
                    int forExchange = this.TempTeamNumber;
                    this.TempTeamNumber = info.TempTeamNumber;
                    info.TempTeamNumber = forExchange;
                }
            }
        }

        if (m_FuncDrag != null)
        {
            this.m_FuncDrag();
        }
        
        // Ends the drag so later drag events from this touch are ignored.
        this.mTouchID = int.MinValue;
    }

    /// <summary>
    /// ボタンイベント
    /// </summary>
    public void OnClickButton()
    {
        // Passes the committed number, not the temporary one used while sorting.
        if (this.enabled && this.m_ClickButtonFunction != null)
        {
            this.m_ClickButtonFunction(this.m_TeamNumber);
        }
    }


    /// <summary>
    /// Flagボタンイベント
    /// </summary>
    public void OnClickButtonFlag()
    {
        // Runs only when the flag is currently off, so tapping a flag that is already set calls
        // nothing.
        if (this.enabled && this.m_ClickButtonFlagFunction != null && this.m_ToggleFlag != null && !this.m_ToggleFlag.value)
        {
            this.m_ClickButtonFlagFunction(this.m_TeamNumber);
        }
    }


    /// <summary>
    /// Icon長押し
    /// </summary>
    public void OnLongPress()
    {
        if (this.m_FuncLongPress != null)
        {
            this.m_FuncLongPress();
        }
    }


    /// <summary>
    /// Toggleのチェックマーク変更
    /// </summary>
    public void OnToggleValueChange()
    {
        // Copies the toggle's state back into the team data so the flag choice is kept.
        if (this.m_TeamData != null && this.m_ToggleFlag != null)
        {
            this.m_TeamData.Flag = this.m_ToggleFlag.value;
        }
    }

    /// <summary>
    /// true shows the normal background for the empty or team view and hides the drag-over
    /// highlight. false does the opposite.
    /// </summary>
    public void ChangeBG(bool flag)
    {
        if (this.IsEmpty)
        {
            this.m_ObjEmptyBG.SafeActive(flag);
        }
        else
        {
            this.m_ObjTeamBG.SafeActive(flag);
        }

        this.m_ObjDragOver.SafeActive(!flag);
    }
}
