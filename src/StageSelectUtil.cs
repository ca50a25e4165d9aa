/*
 * Validates platoons and teams against a stage's rules and turns the results into text for the
 * player. The checks share a few building blocks. IsTeamComplete requires every indispensable seat
 * to be filled, GetPanzerStatus sorts a vehicle by HP and repair state, CheckBoarding looks for
 * forbidden characters, and CheckPanzerAvailable matches the vehicle model against the stage's
 * allowed list. The CheckPlatoon overloads combine these into a pass/fail answer, and one of them
 * also opens a dialog, while the two Get...ConditionText methods build newline-joined reasons.
 * Stage and area progress are derived separately from play, clear and mission counts.
 */
using UnityEngine;
using System;

using LantaTec;

public class StageSelectUtil
{
    /// <summary>
    /// Runs the same checks as the silent overload, but gathers one message line per failure and
    /// counts them; it returns true only when count stays 0. When _dialog is null, a new dialog is
    /// created under the front camera's Panel. Unlike the silent overload, the cost limit is read
    /// from the stage, and the status, boarding and model checks do not depend on a pve flag.
    /// </summary>
    public static bool CheckPlatoon (PlatoonData _platoon, StageData _stage, AppDialog _dialog)
    {
        string message = string.Empty;
        int count = 0;
        
        Camera cam_sub = DrariLia.SceneBase.Instance.FrontCamera();
        
        PlatoonData platoon = _platoon;
        // CostLimit
        if (_stage != null && _stage.cost_limit > 0 && platoon.Cost > _stage.cost_limit){
            // This is skipped when there is no stage or its cost_limit is 0 or less. With limit
            // 100 and platoon cost 120, text 40408 is added with 100 filled in.
            message += CreateText(40408, _stage.cost_limit.ToString());
            count++;
        }
        
        // mainTeam
        TeamData team = AppUtil.SearchTeam(platoon, 1);
        // This is the label for the main team, substituted into every main-team message below.
        string text = DrariLia.TextData.GetText("Quest", 40350);
        if(IsTeamComplete(team))
        {
            // Only eSerious, eRepair and eRepairComplete add a message; eNormal, eSlight and eHalf
            // pass.
            switch (GetPanzerStatus(team.panzer.data))
            {
                case PanzerStatus.eSerious:
                    message += CreateText(40412, text);
                    count++;
                    break;
                case PanzerStatus.eRepair:
                    message += CreateText(40411, text);
                    count++;
                    break;
                case PanzerStatus.eRepairComplete:
                    message += CreateText(40413, text);
                    count++;
                    break;
            }
        }
        else
        {
            message += CreateText(40414, text);
            count++;
        }
        
        // Boarding
        if(CheckBoarding(team, _stage))
        {
            // CheckBoarding returns true when a forbidden character is aboard, so reaching here
            // counts as a failure.
            message += CreateText(40410, text);
            count++;
        }
        
        // Limit_tank
        if(!CheckPanzerAvailable(team.panzer.data, _stage))
        {
            message += CreateText(40409, text);
            count++;
        }
        
        // subTeam
        if (_stage == null || _stage.rule_type == 1)
        {
            // Sub-team checks run when no stage is given or the stage's rule_type is 1. The sub
            // team is the first team in teamArray whose Flag is set.
            string sub_text = DrariLia.TextData.GetText("Quest", 40351);
            TeamData sub_team = null;
            foreach (TeamData tmpTeam in platoon.teamArray)
            {
                if (tmpTeam.Flag)
                {
                    sub_team = tmpTeam;
                    break;
                }
            }
            // A missing sub team is counted here and counted again by the incomplete branch below,
            // because IsTeamComplete(null) is false; count therefore rises by two.
            if (sub_team == null)
            {
                message += DrariLia.TextData.GetText("PvpMenu", 181410) + '\n';
                count++;
            }
            if(IsTeamComplete(sub_team))
            {
                switch (GetPanzerStatus(sub_team.panzer.data))
                {
                    case PanzerStatus.eSerious:
                        message += CreateText(40412, sub_text);
                        count++;
                        break;
                    case PanzerStatus.eRepair:
                        message += CreateText(40411, sub_text);
                        count++;
                        break;
                    case PanzerStatus.eRepairComplete:
                        message += CreateText(40413, sub_text);
                        count++;
                        break;
                }
            }
            else
            {
                message += CreateText(40414, sub_text);
                count++;
            }
            // The null guards keep these two checks from reading a team that was not found.
            if(sub_team != null && CheckBoarding(sub_team, _stage))
            {
                message += CreateText(40410, sub_text);
                count++;
            }
            if(sub_team != null && !CheckPanzerAvailable(sub_team.panzer.data, _stage))
            {
                message += CreateText(40409, sub_text);
                count++;
            }
        }
        // Each CreateText line ends in a newline, and only the final one is stripped here.
        message = message.TrimEnd('\n');

        // With one problem, the message itself becomes the body. With several, the header text
        // 40416 is passed first and the joined lines second.
        if (count == 1)
        {
            if(_dialog == null)
            {
                _dialog = AppDialog.CreateDialog(
                                                AppDialog.EDialogSize.eL,
                                                AppDialog.EDialogType.eOk,
                                                "DialogWindowYesNo",
                                                cam_sub != null ? cam_sub.transform.Find ("Panel"): null);
            }
            _dialog.SetData(
                                message,
                                DrariLia.TextData.GetText("Quest", 40415),
                                null);
            _dialog.SetButtonText(DrariLia.TextData.GetText("System", 10100));
            _dialog.Open();
        }
        else if (count > 1)
        {
            if(_dialog == null)
            {
                _dialog = AppDialog.CreateDialog(
                                                AppDialog.EDialogSize.eL,
                                                AppDialog.EDialogType.eOk,
                                                "DialogWindowYesNo",
                                                cam_sub != null ? cam_sub.transform.Find ("Panel"): null);
            }
            _dialog.SetData(
                                DrariLia.TextData.GetText("Quest", 40416),
                                message,
                                DrariLia.TextData.GetText("Quest", 40415),
                                null);
            _dialog.SetButtonText(DrariLia.TextData.GetText("System", 10100));
            _dialog.Open();
        }
        // The result is true only when no check added a message.
        return count == 0;

    }

    /// <summary>
    /// A silent check that returns at the first failure. The cost limit comes from _cost_limit
    /// rather than the stage. Each checked team must be complete, but the status, boarding and
    /// model checks run only when _pveCheck is set. For example, a complete main team whose vehicle
    /// has 0 HP passes with _pveCheck false and fails with it true.
    /// </summary>
    public static bool CheckPlatoon (PlatoonData _platoon, bool _pveCheck = false, StageData _stage = null, int _cost_limit = 0)
    {
        PlatoonData platoon = _platoon;
        // A cost limit of 0 or less turns the cost check off.
        if (_cost_limit > 0 && platoon.Cost > _cost_limit) return false;
        
        // mainTeam
        TeamData team = AppUtil.SearchTeam(platoon, 1);
        if (IsTeamComplete(team))
        {
            if (_pveCheck)
            {
                if (!CheckPanzerStatus(team.panzer.data)) return false;
                if(CheckBoarding(team, _stage)) return false;
                if(!CheckPanzerAvailable(team.panzer.data, _stage)) return false;
                if(!CheckPanzerAvailable(team.panzer.data, _stage)) return false;
            }
        }
        else
        {
            return false;
        }
        
        // subTeam
        if (_stage == null || _stage.rule_type == 1)
        {
            // The sub-team rule is the same as in the dialog overload: a sub team is required
            // whenever _stage is null or rule_type is 1, and a missing flagged team fails at once.
            TeamData sub_team = null;
            foreach (TeamData tmpTeam in platoon.teamArray)
            {
                if (tmpTeam.Flag)
                {
                    sub_team = tmpTeam;
                    break;
                }
            }
            if (sub_team == null) return false;
            
            if (IsTeamComplete(sub_team))
            {
                if (_pveCheck)
                {
                    if (!CheckPanzerStatus(sub_team.panzer.data)) return false;
                    if (CheckBoarding(sub_team, _stage)) return false;
                    if (!CheckPanzerAvailable(sub_team.panzer.data, _stage)) return false;
                    if (!CheckPanzerAvailable(sub_team.panzer.data, _stage)) return false;
                }
            }
            else
            {
                return false;
            }
        }

        return true;
    }
    /// <summary>
    /// CreateText
    /// </summary>
    /// <param name="_id">ID</param>
    /// <param name="_replace">Replace</param>
    /// <returns>返回字串</returns>
    public static string CreateText (int _id, string _replace)
    {
        // Looks up the Quest text for _id, formats it with _replace through CMNUtil.StrFormat, and
        // adds a newline so that results can be concatenated.
        return CMNUtil.StrFormat(
            DrariLia.TextData.GetText("Quest", _id), _replace) + '\n';
    }

    /// <summary>
    /// パネルの状態を取得
    /// </summary>
    /// <param name="_data">PanzerData</param>
    /// <returns>返回狀態</returns>
    public static PanzerStatus GetPanzerStatus (PanzerData _data)
    {
        // A missing vehicle counts as eNormal, which CheckPanzerStatus treats as usable.
        if (_data == null) {
            return PanzerStatus.eNormal;
        }
        // A vehicle in the warehouse is judged only by its repair time, not by its HP.
        if (_data.in_warehouse)
        {
            if (_data.RepairTime > 0) {
                return PanzerStatus.eRepair;
            } else {
                // Side effect: once repair time has run out, the vehicle's current HP is reset to
                // its maximum before eRepairComplete is reported. Calling this method for display
                // therefore also changes the data.
                _data.hp_current = _data.MaxHp;
                return PanzerStatus.eRepairComplete;
            }
        }
        else
        {
            if (_data.Hp <= 0) {
                return PanzerStatus.eSerious;
            } else if (_data.Hp == _data.MaxHp) {
                return PanzerStatus.eNormal;
            } else {
                // HP ratio bands: from 0.5 up to (but not including) full gives eNormal, 0.3 up to
                // 0.5 gives eSlight, and below 0.3 gives eHalf. For MaxHp 100, Hp 70 is eNormal,
                // 40 is eSlight and 20 is eHalf.
                float rate = (float)_data.Hp / (float)_data.MaxHp;
                if (0.3f <= rate && rate < 0.5f) {
                    return PanzerStatus.eSlight;
                } else if (rate < 0.3f) {
                    return PanzerStatus.eHalf;
                } else {
                    return PanzerStatus.eNormal;
                }
            }
        }
    }

    /// <summary>
    /// エリアの状態を取得
    /// </summary>
    /// <param name="_data">AreaData</param>
    /// <returns>返回狀態</returns>
    public static AreaStatus GetAreaStatus (AreaData _data)
    {
        // There is one counter per StageStatus value, indexed by the enum's integer value.
        int[] statusCount = new int[4];
        int stageCount = _data.stageArray.Length;
        for (int i = 0; i < stageCount; i++) {
            statusCount[(int)GetStageStatus(_data.stageArray[i])]++;
        }
        // Priority order: any unplayed stage makes the area eNew. After that, all eClear gives
        // eClear, all eComplete gives eComplete, and a mix of only those two gives eClear;
        // anything else is eOther. An empty stageArray gives eClear, because 0 clears equals a
        // stage count of 0.
        if (statusCount[(int)StageStatus.eNew] > 0) {
            return AreaStatus.eNew;
        } else if (statusCount[(int)StageStatus.eClear] == stageCount) {
            return AreaStatus.eClear;
        } else if (statusCount[(int)StageStatus.eComplete] == stageCount) {
            return AreaStatus.eComplete;
        } else if (statusCount[(int)StageStatus.eClear] + statusCount[(int)StageStatus.eComplete] == stageCount) {
            return AreaStatus.eClear;
        } else {
            return AreaStatus.eOther;
        }
    }

    /// <summary>
    /// ミッションの状態を取得
    /// </summary>
    /// <param name="_data">StageData</param>
    /// <returns>返回狀態</returns>
    public static StageStatus GetStageStatus (StageData _data)
    {
        // Conditions are checked in order. A stage never played is eNew. With mission_no_max above
        // 0, clearing that many missions is eComplete; with mission_no_max 0, one clear is already
        // eComplete. Otherwise one clear is eClear, and a stage that was played but not cleared is
        // eOther. Example: max 3, missions cleared 2 and clear_count 1 give eClear.
        if (_data.play_count <= 0) {
            return StageStatus.eNew;
        } else if (_data.mission_no_clear >= _data.mission_no_max && _data.mission_no_max > 0) {
            return StageStatus.eComplete;
        } else if(_data.mission_no_max == 0 && _data.clear_count >= 1){
            return StageStatus.eComplete;
        } else if (_data.clear_count >= 1) {
            return StageStatus.eClear;
        } else {
            return StageStatus.eOther;
        }
    }

    /// <summary>
    /// チームのチェック
    /// </summary>
    /// <param name="_team">TeamData</param>
    /// <param name="_pveCheck">pve Check</param>
    /// <param name="_stage">StageData</param>
    /// <returns>返回狀態</returns>
    public static bool CheckTeam (TeamData _team, bool _pveCheck, StageData _stage)
    {
        // This is the team-level version of the CheckPlatoon rules: completeness is always
        // required, while the status, forbidden-crew and model checks apply only when _pveCheck is
        // set.
        if (!IsTeamComplete (_team)) {
            return false;
        }
        if (_pveCheck) {
            PanzerStatus panzerStatus = GetPanzerStatus(_team.panzer.data);
            if(!CheckPanzerStatus(panzerStatus)) {
                return false;
            }
            if(CheckBoarding(_team, _stage)) {
                return false;
            }
            if(!CheckPanzerAvailable(_team.panzer.data, _stage)) {
                return false;
            }
        }
        return true;
    }

    public static bool CheckPanzerStatus (PanzerStatus _status)
    {
        // Only eNormal, eSlight and eHalf may sortie; the rest, and any value not listed, are
        // rejected.
        switch (_status) {
        case PanzerStatus.eNormal:
        case PanzerStatus.eSlight:
        case PanzerStatus.eHalf:
            return true;
        case PanzerStatus.eSerious:
        case PanzerStatus.eRepair:
        case PanzerStatus.eRepairComplete:
        default:
            return false;
        }
    }

    public static bool CheckPanzerStatus (PanzerData _data)
    {
        PanzerStatus panzerStatus = GetPanzerStatus(_data);

        return CheckPanzerStatus(panzerStatus);
    }

    /// <summary>
    /// プラトーンの搭乗チェック
    /// </summary>
    /// <param name="_platoon">PlatoonData</param>
    /// <param name="_stage">StageData</param>
    /// <returns>返回狀態</returns>
    public static bool CheckBoarding (PlatoonData _platoon, StageData _stage)
    {
        // Returns true as soon as any team carries a forbidden character.
        foreach (TeamData team in _platoon.teamArray) {
            if (CheckBoarding(team, _stage)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reports whether the character id sits in any team of the platoon. Null teams, null entries
    /// and null character data are skipped, and a null platoon gives false.
    /// </summary>
    public static bool CheckBoarding (PlatoonData _platoon, int _charaId)
    {
        if (_platoon == null) {
            return false;
        }
        foreach (TeamData team in _platoon.teamArray) {
            if (team == null) {
                continue;
            }
            foreach (TeamCharaData tcd in team.charaArray) {
                if (tcd == null || tcd.data == null) {
                    continue;
                }
                if (tcd.data.character_id == _charaId) {
                    return true;
                }
            }
        }
        return false;
    }
        
    /// <summary>
    /// チームの搭乗チェック
    /// </summary>
    /// <param name="_team">TeamData</param>
    /// <param name="_stage">StageData</param>
    /// <returns>返回狀態</returns>
    public static bool CheckBoarding (TeamData _team, StageData _stage)
    {
        // With no stage or no forbidden list, nothing is forbidden, so the result is false
        // (allowed).
        if (_stage == null || _stage.forbidden_chara == null) {
            return false;
        }
        // Empty seats (null data) are skipped; the first crew member matching any forbidden
        // character_id ends the search with true.
        foreach (TeamCharaData team_chara_data in _team.charaArray) {
            if (team_chara_data.data == null) {
                continue;
            }
            foreach (ForbiddenCharaData forbidden_chara_data in _stage.forbidden_chara) {
                if (team_chara_data.data.character_id == forbidden_chara_data.character_id) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// プラトーンのパネル制限チェック
    /// </summary>
    /// <param name="_platoon">PlatoonData</param>
    /// <param name="_stage">StageData</param>
    /// <returns>返回狀態</returns>
    public static bool CheckPanzerAvailable (PlatoonData _platoon, StageData _stage)
    {
        // A null platoon, stage or limit_tank means there is no model restriction.
        if (_platoon == null || _stage == null || _stage.limit_tank == null) {
            return true;
        }
        foreach (TeamData team in _platoon.teamArray) {
            if (!CheckPanzerAvailable(team.panzer.data, _stage)) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// パネルの制限チェック
    /// </summary>
    /// <param name="_panzer">PanzerData</param>
    /// <param name="_stage">StageData</param>
    /// <returns>返回狀態</returns>
    public static bool CheckPanzerAvailable (PanzerData _panzer, StageData _stage)
    {
        // A null vehicle is treated as allowed. A non-null but empty limit_tank rejects every
        // vehicle, because Array.Find then returns null.
        if (_panzer == null || _stage == null || _stage.limit_tank == null) {
            return true;
        }
        // The model is allowed when some entry's model_id equals the vehicle's model_id.
        AvailablePanzerData resultData = Array.Find<AvailablePanzerData>(_stage.limit_tank, x => x.model_id == _panzer.model_id);
        return resultData != null;
    }

    /// <summary>
    /// プラトーン選択の非活性理由のテキスト生成
    /// </summary>
    /// <param name="_platoon">PlatoonData</param>
    /// <param name="_pveCheck">pve Check</param>
    /// <param name="_stage">StageData</param>
    /// <returns>返回狀態</returns>
    public static string GetPlatoonSelectConditionText (PlatoonData _platoon, bool _pveCheck, StageData _stage, int _cost_limit)
    {
        string condition_text = string.Empty;
        // When either argument is null, this returns an empty string without checking anything.
        if (_platoon == null || _stage == null) {
            return condition_text;
        }
        string textBoarding = DrariLia.TextData.GetText("Quest", 40403) + '\n';
        string textAvailable = DrariLia.TextData.GetText("Quest", 40404) + '\n';
        string textCost = DrariLia.TextData.GetText("Quest", 40405) + '\n';

        // Costチェック
        if (_cost_limit > 0 && _cost_limit < _platoon.Cost) {
            // This uses the passed _cost_limit, not the stage's own limit; a value of 0 or less
            // disables the check.
            condition_text += CMNUtil.StrFormat(textCost, _cost_limit.ToString());
        }
            
        bool bBoarding = false;
        bool bAvailable = false;
        // Neither reason is checked unless _pveCheck is set. Each reason is added once, however
        // many teams trip it, and the loop stops early once both have been found.
        if (_pveCheck) {
            foreach (TeamData team in _platoon.teamArray) {
                if (!bBoarding) {
                    bBoarding = CheckBoarding(team, _stage);
                }
                if (!bAvailable) {
                    bAvailable = !CheckPanzerAvailable(team.panzer.data, _stage);
                }
                if (bBoarding && bAvailable) {
                    break;
                }
            }
        }
        if (bBoarding) {
            condition_text += textBoarding;
        }
        if (bAvailable) {
            condition_text += textAvailable;
        }
        // The trailing newline is removed so the text ends with the last reason.
        return condition_text.TrimEnd('\n');
    }

    /// <summary>
    /// ステージ出撃のチェック
    /// </summary>
    /// <param name="_platoon">PlatoonData</param>
    /// <param name="_stage">StageData</param>
    /// <returns>返回狀態</returns>
    public static string GetStageCheckConditionText (PlatoonData _platoon, StageData _stage)
    {
        // Unlike GetPlatoonSelectConditionText, this method uses _stage and _platoon without null
        // checks and applies the stage's own cost_limit.
        string condition_text = string.Empty;
        string textStatus = DrariLia.TextData.GetText("Quest", 40400) + '\n';
        string textSerious = DrariLia.TextData.GetText("Quest", 40401) + '\n';
        string textRepairComplete = DrariLia.TextData.GetText("Quest", 40402) + '\n';
        string textBoarding = DrariLia.TextData.GetText("Quest", 40403) + '\n';
        string textAvailable = DrariLia.TextData.GetText("Quest", 40404) + '\n';
        string textCost = DrariLia.TextData.GetText("Quest", 40405) + '\n';
        
        // Costチェック
        if (_stage.cost_limit > 0 && _stage.cost_limit < _platoon.Cost) {
            condition_text += CMNUtil.StrFormat(textCost, _stage.cost_limit.ToString());
        }
        
        // メイン車輌の耐久チェック
        TeamData team = AppUtil.SearchTeam(_platoon, 1);
        PanzerStatus panzerStatus = GetPanzerStatus(team.panzer.data);
        string platoonLeader = DrariLia.TextData.GetText("Quest", 40350);
        // eRepair uses text 40400, eSerious uses 40401 and eRepairComplete uses 40402; healthier
        // states add nothing.
        switch (panzerStatus)
        {
            case PanzerStatus.eSerious:
                condition_text += CMNUtil.StrFormat(textSerious, platoonLeader);
                break;
            case PanzerStatus.eRepair:
                condition_text += CMNUtil.StrFormat(textStatus, platoonLeader);
                break;
            case PanzerStatus.eRepairComplete:
                condition_text += CMNUtil.StrFormat(textRepairComplete, platoonLeader);
                break;
        }

        if (_stage.rule_type == 1) {
            // サブ車輌の耐久チェック
            string submarineLeader = DrariLia.TextData.GetText("Quest", 40351);
            TeamData subTeam = null;
            foreach (TeamData t in _platoon.teamArray) {
                if (t.Flag) {
                    subTeam = t;
                    break;
                }
            }
            // A missing sub team adds no reason here, unlike in the dialog overload of
            // CheckPlatoon.
            if (subTeam != null && subTeam.panzer != null) {
                PanzerStatus subStatus = GetPanzerStatus(subTeam.panzer.data);
                switch (subStatus)
                {
                    case PanzerStatus.eSerious:
                        condition_text += CMNUtil.StrFormat(textSerious, submarineLeader);
                        break;
                    case PanzerStatus.eRepair:
                        condition_text += CMNUtil.StrFormat(textStatus, submarineLeader);
                        break;
                    case PanzerStatus.eRepairComplete:
                        condition_text += CMNUtil.StrFormat(textRepairComplete, submarineLeader);
                        break;
                }
            }
        }

        bool bBoarding = false;
        bool bAvailable = false;
        // Boarding and model checks run over every team in teamArray, not only the main and sub
        // teams, and each reason is added at most once.
        foreach (TeamData team2 in _platoon.teamArray) {
            if (!bBoarding) {
                bBoarding = CheckBoarding(team2, _stage);
            }
            if (!bAvailable) {
                bAvailable = !CheckPanzerAvailable(team2.panzer.data, _stage);
            }
            if (bBoarding && bAvailable) {
                break;
            }
        }
        if (bBoarding) {
            condition_text += textBoarding;
        }
        if (bAvailable) {
            condition_text += textAvailable;
        }
        return condition_text.TrimEnd('\n');
    }

    /// <summary>
    ///チーム編成内容
    /// </summary>
    /// <param name="_team">TeamData</param>
    /// <returns>返回狀態</returns>
    public static bool IsTeamComplete (TeamData _team)
    {
        // チーム未設定
        if(_team == null)    return false;
        // パネル未設定
        if(_team.panzer.data == null)    return false;
        // 乗員未設定
        if(_team.charaArray == null)    return false;
        
        // Each indispensable seat needs a crew member whose seat_type equals its position_no and
        // whose data is set. Example: with seat 1 indispensable and seat 2 optional, a team with
        // only a seat-2 crew member fails, and one with seat 1 filled passes.
        foreach (SeatData panzerSeat in _team.panzer.data.SeatArray) {
            if (panzerSeat.indispensable) {
                bool exist = false;
                foreach (TeamCharaData charaData in _team.charaArray) {
                    if (panzerSeat.position_no == charaData.seat_type && charaData.data != null) {
                        exist = true;
                    }
                }
                if (!exist) {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    ///プラトーン編成内容
    /// </summary>
    /// <param name="_platoon">PlatoonData</param>
    /// <returns>返回狀態</returns>
    public static bool IsPlatoonComplete (PlatoonData _platoon, StageData _stage)
    {
        // プラトン未設定
        if(_platoon == null)    return false;
        // チーム未設定
        foreach (TeamData team in _platoon.teamArray) {
            // メイン
            if (team.IsLeader) {
                // Every team flagged IsLeader must be complete.
                if (!IsTeamComplete(team)) return false;
            }


            // サブ
            if (_stage.rule_type == 1) {
                // Sub teams (Flag set) are checked only under rule_type 1, and _stage is read
                // inside the loop once per team.
                if (team.Flag) {
                    if (!IsTeamComplete(team)) return false;
                }
            }                  

        }
        
        return true;
    }
    
    /// <summary>
    /// This works like the overload above but checks flagged teams regardless of rule. A null
    /// platoon is incomplete, and an empty teamArray counts as complete.
    /// </summary>
    public static bool IsPlatoonComplete (PlatoonData _platoon)
    {
        // プラトン未設定
        if(_platoon == null)    return false;
        // チーム未設定
        foreach (TeamData team in _platoon.teamArray) {
            // メイン
            if (team.IsLeader) {
                if (!IsTeamComplete(team)) return false;
            }

            // サブ
            if (team.Flag) {
                if (!IsTeamComplete(team)) return false;
            }                           
        }
        
        return true;
    }
    
}
