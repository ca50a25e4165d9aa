/*
 * Shows one team row of the selected platoon. SetData sets the leader background and label,
 * decides whether the flag shows, and switches between the formed and unformed views. For a
 * complete team it also fills the panzer and character icons and the no-sortie marker. The row's
 * m_TeamNum is set by the controller when it registers, and is used for the team name.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// ソートしたチームの配列の情報を表示する
/// </summary>
public class CmnPlatoonSelectTeamInfo : CMNBehaviour
{
    [BeginGroup("チーム")]
    [DisplayName("隊長車")]
    [SerializeField]
    private bool m_IsLeader = false;
    [DisplayName("フラッグ車")]
    [SerializeField]
    private bool m_IsFlag = false;
    [DisplayName("チーム名表示用ラベル")]
    [SerializeField]
    private UILabel m_TeamNameLabel = null;
    [EndGroup]
    [DisplayName("チーム番号")]
    [SerializeField]
    public int m_TeamNum = 0;

    [EndGroup]
    [BeginGroup("戦車")]
    [DisplayName("戦車情報")]
    [SerializeField]
    private PanzerIcon m_Panzer = null;

    [EndGroup]
    [BeginGroup("キャラ")]
    [DisplayName("キャラ情報")]
    [SerializeField]
    private CharaIcon m_Chara = null;

    [BeginGroup("表示切替関連")]
    [DisplayName("編成済み")]
    [SerializeField]
    private GameObject m_ExistObj = null;
    [EndGroup]
    [DisplayName("未編成")]
    [SerializeField]
    private GameObject m_NothingObj = null;

    [BeginGroup("その他")]
    [DisplayName("フラッグ")]
    [SerializeField]
    private GameObject m_FlagObj = null;
    [DisplayName("隊長車ラベル")]
    [SerializeField]
    private GameObject m_LeaderLabelObj = null;
    [DisplayName("隊長車背景")]
    [SerializeField]
    private GameObject m_RedBG = null;
    [EndGroup]
    [DisplayName("隊長車以外背景")]
    [SerializeField]
    private GameObject m_BlueBG = null;

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// 表示切り替え情報セット
    /// </summary>
    /// <param name="_team">チームデータ</param>
    /// <param name="_pveCheck">条件があるか</param>
    public void SetData(TeamData _team, bool _pveCheck, StageData _stage, bool _leader)
    {
        // Overwrites the serialized default on every call.
        m_IsLeader = _leader;
        AppUtil.DispTeamName(m_TeamNameLabel, m_TeamNum);
        m_RedBG.SetActive(m_IsLeader);
        m_BlueBG.SetActive(!m_IsLeader);
        m_LeaderLabelObj.SetActive(m_IsLeader);

        TeamData team = _team;
        // The flag shows only when the team exists and has Flag set, and also the row is not in
        // PvE, or there is no stage, or the stage's rule_type is 1. Example: in PvE with rule_type
        // 2, the flag stays hidden even on a flag team.
        m_IsFlag = (
          (team != null) &&
          (team.Flag) &&
          (_pveCheck == false || _stage == null || _stage.rule_type == 1)
        );

        m_FlagObj.SetActive(m_IsFlag);

        bool teamComp = StageSelectUtil.IsTeamComplete(team);
        m_ExistObj.SetActive(teamComp);
        m_NothingObj.SetActive(!teamComp);

        // The code below reads the panzer and charaArray[0], so it runs only for complete teams.
        if (!teamComp) { return; }

        //自分自身の部隊編成設定情報(戦車・キャラ)
        m_Panzer.SetData(_team.panzer.data, EPanzerTextureType.eFullLD, !_pveCheck);
        // The panzer texture's active state follows CheckTeam for this mode and stage.
        m_Panzer.SetActivePanzerTexture(StageSelectUtil.CheckTeam(team, _pveCheck, _stage));

        // Finds the crew seat whose position_no matches the first character's seat_type;
        // Array.Find gives null if none matches.
        SeatData seat = System.Array.Find(_team.panzer.data.crew, x => x.position_no == _team.charaArray[0].seat_type);
        m_Chara.SetData(seat, team.charaArray[0].data);

        // The can't-sally marker shows when the boarding check is true or the panzer is not
        // available for the stage.
        bool bboarding = StageSelectUtil.CheckBoarding(team, _stage) || !StageSelectUtil.CheckPanzerAvailable(team.panzer.data, _stage);
        m_Panzer.SetVisibleCanNotSally(bboarding);
    }
}
