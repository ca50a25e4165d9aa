/*
 * Fills the result screen after a character awakening: title and result text, maximum level before
 * and after, and the number of awakenings left. The "continue" button is enabled only while the
 * character is below its awakening limit. SetData also refreshes the detail character from the
 * server dictionary when it is the same card. Decide and cancel both return through the scene
 * history. Continue reloads the character from the dictionary and opens menu 8.
 */
using UnityEngine;
using DrariLia;
using LantaTec;
/// <summary>
/// 生徒進化結果コントローラー
/// </summary>
public class CharaAwakeResultController : AppWindowBase, IWindowController
{
    [SerializeField, DisplayName("タイトル")]
    private UILabel m_LabelTitle = null;
    [SerializeField, DisplayName("結果")]
    private UILabel m_LabelResult = null;
    [SerializeField, DisplayName("レベル")]
    private LantaTec.DisplayObjectGroup m_GroupLevel = null;
    [SerializeField, DisplayName("残り覚醒回数")]
    private LantaTec.DisplayObjectGroup m_GroupAwake = null;
    [SerializeField, DisplayName("生徒画像")]
    private UITexture m_TexMain = null;

    [SerializeField, DisplayName("決定ボタン")]
    private UIButton m_ButtonDecide = null;
    [SerializeField, DisplayName("決定ボタンラベル")]
    private UILabel m_LabelButton = null;
    [SerializeField, DisplayName("続けて覚醒ボタン")]
    private UIButton m_ButtonContinue = null;
    [SerializeField, DisplayName("続けて覚醒ラベル")]
    private UILabel m_LabelButtonContinue = null;
    
    private FormationScene.FormationServerData m_ServerData = null;
    private FormationScene.FormationCtrlParam  m_CtrlParam  = null;

    public override void Awake()
    {
        base.Awake();
        // Button captions are fixed, so they are set once in Awake and not on each SetData.
        m_LabelButton.SafeText(TextData.GetText("System",10105));
        m_LabelButtonContinue.SafeText(TextData.GetText("Chara",72104));
    }
    
    public void Enable()
	{
		gameObject.SetActive(true);
	}
    public void Disable()
	{
		gameObject.SetActive(false);
    }

    /// <summary>
    /// 情報を設定
    /// </summary>
    public void SetData(FormationScene.FormationServerData serverData , FormationScene.FormationCtrlParam ctrlParam )
    {
        SettingMenu();
        m_ServerData = serverData;
        m_CtrlParam = ctrlParam;
        m_LabelTitle.SafeText(TextData.GetText("Chara",72100));
        m_LabelResult.SafeText(TextData.GetText("Chara",72101));
        CharaData charaData = ctrlParam.m_CharaData;
        if(charaData != null)
        {
            AppUtil.ChangeCharaTexture(m_TexMain,charaData);
            // Shows the new LevelMax next to the value saved in m_BeforeLevelMax before the
            // awakening.
            m_GroupLevel.SetTitleMaxValue(TextData.GetText("Chara",72102), charaData.LevelMax,ctrlParam.m_BeforeLevelMax);
            // Remaining awakenings are the maximum minus the current step. For example,
            // awaken_step_max 5 with awaken_step 2 shows 3.
            m_GroupAwake.SetTitleValue(TextData.GetText("Chara",72103), (charaData.awaken_step_max - charaData.awaken_step));

            m_ButtonDecide.isEnabled   = true;
            m_ButtonContinue.SetEnableAll(!charaData.IsLimitAwake);

            // The detail character is replaced only when it is the same card and the dictionary
            // holds that card; otherwise it keeps its old reference.
            if( m_CtrlParam.m_DetailChara != null && m_CtrlParam.m_DetailChara.card_id == charaData.card_id && m_ServerData.m_DictChara.ContainsKey(charaData.card_id) )
	    	{
				m_CtrlParam.m_DetailChara = m_ServerData.m_DictChara[charaData.card_id];
			}
        }
        else
        {
            CMNDebug.Log("none CharaData");
        }
    }

    /// <summary>
    /// 決定を押下
    /// </summary>
    public void OnClickButtonDecide()
    {
        FormationScene scene = SceneBase.Instance as FormationScene;
        scene.ChangeBackHistory(true);
    }
    /// <summary>
    /// キャンセルを押下
    /// </summary>
    public void OnClickButtonCancel()
    {
        FormationScene scene = SceneBase.Instance as FormationScene;
        scene.ChangeBackHistory(true);
    }
    /// <summary>
    /// 続けて覚醒を押下
    /// </summary>
    public void OnClickButtonContinue()
    {
        AppScene scene = SceneBase.Instance as AppScene;
        // Needs m_CharaData to be set. The dictionary copy replaces it when present, so the next
        // awakening menu starts from the server's current data.
        int cardId  = m_CtrlParam.m_CharaData.card_id;
        if(m_ServerData.m_DictChara.ContainsKey(cardId))
    	{
			m_CtrlParam.m_CharaData = m_ServerData.m_DictChara[cardId];
		}
        scene.OpenMenuAnimWait(8,false,true);
    }
}
