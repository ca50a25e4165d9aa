/*
 * Result window of a gacha draw that picks its view from the number of prizes. One character card
 * opens the character detail, one tank opens the tank detail, and more than one opens the
 * multi-result grid. Each sub-controller is created from a linked prefab the first time it is
 * needed and kept for reuse, and all of them call back into this window's back, retry and icon
 * handlers. SetData first refreshes the played gacha entry from the scene's server data, and
 * whether that entry is found decides if retry is enabled. CheckState blocks every handler while
 * any sub-window is opening or closing.
 */
using UnityEngine;
using LantaTec;
using DrariLia;
using System.Collections.Generic;

public class GachaResultController : AppWindowBase , IWindowController
{
    /// <summary>
    /// Each stays null until SetData or a handler first links its prefab, which is why every use
    /// checks for null.
    /// </summary>
    private CharaDetailInfoController m_CtrlChara;
    private GachaPluralResultController m_CtrlPlural;
    private PanzerDetailInfoController m_CtrlPanzer;
    private GachaAcceptController m_CtrlAccept;

    /// <summary>
    /// 所持数オーバーダイアログ
    /// </summary>
    private AppDialog m_NumOverDialog;

    /// <summary>
    /// コントロールパラメータ
    /// </summary>
    private GachaScene.GachaCtrlParam m_CtrlParam;

    //--------------------------------------
    // 基本メソッド
    //--------------------------------------

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public override void Close(bool deleteEnable = false)
    {
        base.Close(deleteEnable);
    }

    public void SetData(GachaScene.GachaCtrlParam ctrlParam)
    {
        m_CtrlParam = ctrlParam;
        List<CharaData> _ChaDataList = new List<CharaData>();

        // 引いたガチャの最新データを取り直す
        GachaScene scene = SceneBase.Instance as GachaScene;
        // Becomes true only when the played gacha id is found inside the played group; it enables
        // the retry buttons below.
        bool isRetry = false;

        // Requires SceneBase.Instance to be a GachaScene.
        for (int index = 0; index < scene.m_ServerData.gachaArray.Length; index++)
        {
            GachaData pageData = scene.m_ServerData.gachaArray[index];
            if (pageData.gacha_group_id == scene.m_CtrlParam.m_PlayGroupID)
            {
                isRetry = false;
                for (int indexChild = 0; indexChild < pageData.gacha.Length; indexChild++)
				{
                    GachaData.Gacha gachaData = pageData.gacha[indexChild];
                    if (gachaData.gacha_id == scene.m_CtrlParam.m_PlayGacha.gacha_id)
                    {
                        // The stored gacha is replaced with the fresh server entry so a retry uses
                        // current data; the two breaks end both loops.
                        scene.m_CtrlParam.m_PlayGacha = gachaData;
                        isRetry = true;
                        break;
                    }
                }
                if (isRetry)
                {
                    break;
                }
            }
        }

        // The prize and bonus loops only write debug logs and change no state.
        if (ctrlParam.m_PrizeArray != null)
        {
            foreach (GachaResultData dat in ctrlParam.m_PrizeArray)
            {
                if (dat != null)
                {
                    if (dat.item != null)
                    {
                        CMNDebug.Log(dat.item.name);
                    }
                    if (dat.card != null)
                    {
                        CMNDebug.Log(dat.card.name);
                    }
                    if (dat.tank != null)
                    {
                        CMNDebug.Log(dat.tank.name);
                    }
                }
            }
        }

        if (ctrlParam.m_BonusArray != null)
        {
            foreach (GachaResultData dat in ctrlParam.m_BonusArray)
            {
                if (dat != null)
                {
                    if (dat.item != null)
                    {
                        CMNDebug.Log(dat.item.name);
                    }
                    if (dat.card != null)
                    {
                        CMNDebug.Log(dat.card.name);
                    }
                    if (dat.tank != null)
                    {
                        CMNDebug.Log(dat.tank.name);
                    }
                }
            }
        }
        // count picks the view: 1 opens a single detail, above 1 the grid, and 0 or a null array
        // opens nothing but still sets up the header and tutorial below.
        int count = ctrlParam.m_PrizeArray != null ? ctrlParam.m_PrizeArray.Length : 0;

        if (count == 1)
        {
            GachaResultData dat = ctrlParam.m_PrizeArray[0];
            // A single prize that has both a card and a tank, or neither, reaches the empty branch
            // and opens no view.
            if (dat.card != null && dat.tank == null)
            {
                m_TelopData.text = DrariLia.TextData.GetText("Telop", 300047);
                if (m_CtrlChara == null)
                {
                    // キャラ連結
                    GameObject objectLink = scene .CreateLinkPrefab("CmnChrDetailInfo");
                    m_CtrlChara = objectLink.GetComponent<CharaDetailInfoController>();
                }
                m_CtrlChara.TwoGachaButtonLText = DrariLia.TextData.GetText("Gacha", 170100);
                m_CtrlChara.TwoGachaButtonLFunc = new EventDelegate.Callback(OnClickButtonRetry);
                // The left button retries and is enabled only when the played gacha was refreshed;
                // the right button goes back.
                m_CtrlChara.TwoGachaButtonLIsEnable = isRetry;
                m_CtrlChara.TwoGachaButtonRText = DrariLia.TextData.GetText("Gacha", 170101);
                m_CtrlChara.TwoGachaButtonRFunc = new EventDelegate.Callback(OnClickButtonBack);
                m_CtrlChara.SetData(dat.card, CharaDetailInfoController.eButtonType.eGachaTwo , false);
                m_CtrlChara.Open();

                _ChaDataList.Add(dat.card);


                // The notice gets the drawn characters, here just the single card; a tank result
                // makes no such call.
                scene.OpenNoticeExpertUp(_ChaDataList.ToArray());
            }
            else if (dat.card == null && dat.tank != null)
            {
                m_TelopData.text = DrariLia.TextData.GetText("Telop", 300058);
                //戦車
                if (m_CtrlPanzer == null)
                {
                    // 戦車連結
                    GameObject objectLink = scene.CreateLinkPrefab("CmnPanzerDetailInfo");
                    m_CtrlPanzer = objectLink.GetComponent<PanzerDetailInfoController>();
                }
                m_CtrlPanzer.ButtonGachaReturnFunc = new EventDelegate.Callback(OnClickButtonBack);
                m_CtrlPanzer.ButtonGachaRetryFunc = new EventDelegate.Callback(OnClickButtonRetry);
                // The tank view gets the same back and retry handlers and the same retry enable
                // rule as the character view.
                m_CtrlPanzer.ButtonGachaRetryIsEnable = isRetry;
                m_CtrlPanzer.SetData(dat.tank, PanzerDetailInfoController.EDispMode.eGacha , false);
                m_CtrlPanzer.Open();
            }
            else
            {
            }
        }
        else if (count > 1)
        {
            // The telop template receives the prize count as text, e.g. "10" for a ten-draw.
            m_TelopData.text = CMNUtil.StrFormat(DrariLia.TextData.GetText("Telop", 300048), count.ToString());
            // 複数表示の内容
            if (m_CtrlPlural == null)
            {
                GameObject objectLink = scene.CreateLinkPrefab("GachaTenContinueResult");
                m_CtrlPlural = objectLink.GetComponent<GachaPluralResultController>();
            }
            m_CtrlPlural.ButtonGachaReturnFunc = new EventDelegate.Callback(OnClickButtonBack);
            m_CtrlPlural.ButtonGachaRetryFunc = new EventDelegate.Callback(OnClickButtonRetry);
            m_CtrlPlural.ButtonGachaRetryIsEnable = isRetry;
            // Icon taps go to OnClickButtonIcon, which swaps the grid for the single character
            // detail.
            m_CtrlPlural.SetData(ctrlParam.m_PrizeArray, OnClickButtonIcon);
            m_CtrlPlural.Open();

            // Collects each prize's card field in prize order for the expert-up notice.
            foreach (var data in ctrlParam.m_PrizeArray)
            {
                _ChaDataList.Add(data.card);
            }
            // エキスパートUP
            scene.OpenNoticeExpertUp(_ChaDataList.ToArray());

        }
        else
        {
        }

        SettingMenu();
        // The header back button runs the same OnClickButtonBack, which clears it again on exit.
        CMNBehaviour<FrontMenu>.Instance.Header.ButtonBackFunction = OnClickButtonBack;
        CMNBehaviour<FrontMenu>.Instance.Header.Title = DrariLia.TextData.GetText("System", 10112);

        // Tutorial 1050 is tried first and 1100 only if 1050 is not needed, so at most one plays,
        // pointing at footer menu entry 3 or 0 respectively. Each is marked finished right after
        // it starts.
        if (ctrlParam.m_TutorialType != 0)
        {
            if (AppUtil.IsNeedTutorial(1050))
            {
                GameObject objTutorialBtPos = CMNBehaviour<FrontMenu>.Instance.Footer.GetGlobalMenuObj(3);
                PlayForcedTutorial("forced_chara_gacha_result", objTutorialBtPos, TutorialTapArrow.EType.eLeft);
                AppUtil.TutorialFinish(1050, false);
            }
            else if(AppUtil.IsNeedTutorial(1100))
            {
                GameObject objTutorialBtPos = CMNBehaviour<FrontMenu>.Instance.Footer.GetGlobalMenuObj(0);
                PlayForcedTutorial("forced_panzer_gacha_result", objTutorialBtPos, TutorialTapArrow.EType.eLeft);
                AppUtil.TutorialFinish(1100, false);
            }
        }
        else
        {
            
        }
    }

    /// <summary>
    /// Returns false while any created sub-window is mid open or close, so taps during a transition
    /// are ignored.
    /// </summary>
    private bool CheckState()
    {
        if (m_CtrlChara != null)
        {
            if (m_CtrlChara.IsOpening || m_CtrlChara.IsClosing)
            {
                return false;
            }
        }
        if (m_CtrlPlural != null)
        {
            if (m_CtrlPlural.IsOpening || m_CtrlPlural.IsClosing)
            {
                return false;
            }
        }
        if (m_CtrlPanzer != null)
        {
            if (m_CtrlPanzer.IsOpening || m_CtrlPanzer.IsClosing)
            {
                return false;
            }
        }
        return true;
    }

    private void OnClickButtonBack()
    {
        if (!CheckState())
        {
            return;
        }
        // Going back from a character detail while a grid controller exists closes the detail and
        // reopens the grid with the same prizes instead of leaving.
        if (m_CtrlPlural != null && m_CtrlChara != null && m_CtrlChara.IsOpen)
        {
            // 一枚のやつを閉じて
            m_CtrlChara.Close();
            // 連続でひくを開いて
            m_CtrlPlural.SetData(m_CtrlParam.m_PrizeArray, OnClickButtonIcon);
            m_CtrlPlural.Open();
            return;
        }
        // Otherwise every open view is closed and the result screen is left.
        if (m_CtrlPlural != null && m_CtrlPlural.IsOpen)
        {
            // 終わり
            m_CtrlPlural.Close();            
        }
        if (m_CtrlChara != null && m_CtrlChara.IsOpen)
        {
            // 終わり
            m_CtrlChara.Close();
        }
        if (m_CtrlPanzer != null && m_CtrlPanzer.IsOpen)
        {
            m_CtrlPanzer.Close();
        }
        // The header back handler is cleared so it no longer leads here once the screen is left.
        CMNBehaviour<FrontMenu>.Instance.Header.ButtonBackFunction = null;
        GachaScene scene = SceneBase.Instance as GachaScene;
        GachaScene.GachaCtrlParam _param = scene.GetSceneParamCtrl() as GachaScene.GachaCtrlParam;
        // The played category is copied into the initial category before the menu is opened.
        _param.m_InitCategory = _param.m_PlayCategory;
        scene.OpenMenuAnimWait(0, null , false , true);
    }


    private void OnClickButtonIcon(CharaData data)
    {
        if (!CheckState())
        {
            return;
        }
        // The grid is closed, not just hidden, and the back handler's first branch reopens it once
        // the character detail is open.
        if (m_CtrlPlural != null)
        {
            m_CtrlPlural.Close();
        }
        GameObject linkObject = null;
        if (m_CtrlChara == null)
        {
            GachaScene scene = SceneBase.Instance as GachaScene;
            // キャラ連結
            linkObject = scene.CreateLinkPrefab("CmnChrDetailInfo");
            m_CtrlChara = linkObject.GetComponent<CharaDetailInfoController>();
        }
        else
        {
            linkObject = m_CtrlChara.gameObject;
        }
        // One-button mode; that button runs OnClickButtonBack, which returns to the grid.
        m_CtrlChara.SetData(data, CharaDetailInfoController.eButtonType.eGachaOne , false);
        m_CtrlChara.OneButtonFunc = OnClickButtonBack;
        m_CtrlChara.Open();
    }

    private void OnClickButtonRetry()
    {
        if (!CheckState())
        {
            return;
        }
         GachaScene scene = SceneBase.Instance as GachaScene;
         // When CheckInventory returns true, the over-limit dialog is shown instead of the accept
         // window and the retry stops here.
         if (scene.CheckInventory(scene.m_CtrlParam.m_PlayGacha.gacha_type))
         {
             // Types not being drawn keep their constructed values; only the played type's counts
             // are copied from server data.
             LantaTec.NumMax card = new NumMax(0, 1) ;
             LantaTec.NumMax tank = new NumMax(0, 1);
             LantaTec.NumMax parts = new NumMax(0, 1);
             switch ((EGachaType)scene.m_CtrlParam.m_PlayGacha.gacha_type)
             {
             case EGachaType.eChara:
                    card.num = scene.m_ServerData.cardManageData.card_num;
                    card.max = scene.m_ServerData.cardManageData.card_num_max;
                    break;
             case EGachaType.ePanzer:
                    tank.num = scene.m_ServerData.tankManageData.tank_num;
                    tank.max = scene.m_ServerData.tankManageData.tank_num_max;
                    parts.num = scene.m_ServerData.tankManageData.parts_num;
                    parts.max = scene.m_ServerData.tankManageData.parts_num_max;
                    break;
             }

             AppUtil.CheckNumOver(m_NumOverDialog, card, tank, parts, true, AppDialog.EDialogType.eYesNoClose);
             return;
         }
         GameObject linkObject = null;
         if (m_CtrlAccept == null)
         {
             // ガチャへ連結
             linkObject = scene.CreateLinkPrefab("GachaWindowAccept");
             m_CtrlAccept = linkObject.GetComponent<GachaAcceptController>();
         }
         else
         {
             linkObject = m_CtrlAccept.gameObject;
         }
         // The accept window receives the played group, gacha and category, plus this window's
         // Enable method.
         m_CtrlAccept.SetData(scene.m_CtrlParam.m_PlayGroupID, scene.m_CtrlParam.m_PlayGacha, scene.m_CtrlParam.m_PlayCategory, Enable);
         // linkObject is either the newly linked object or the existing controller's object, so in
         // both cases a half-transparent black background is created under its parent and handed
         // to the accept window.
         m_CtrlAccept.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f), linkObject.transform.parent.gameObject);
         m_CtrlAccept.Open();
    }

}
