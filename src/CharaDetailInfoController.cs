/*
 * A Unity window that shows one character's details and up to five footer buttons. The details are
 * name, full-size texture, five crew parameters with their expert bonuses, level, awake level, exp
 * gauge, and team and leader skills. Awake activates each serialized button object and caches its
 * UIButton and UILabel; the public setters only work on those cached references. SetData picks the
 * button layout from eButtonType, fills every widget and, for non-gacha types, registers the
 * character texture with the AppScene use-texture list. OnDisable removes that texture again. The
 * two button handlers copy the current character into the shared control parameter and ask
 * FormationScene to open another menu.
 */
using System;
using UnityEngine;
using LantaTec;
using DrariLia;

public class CharaDetailInfoController : AppWindowBase , IWindowController
{
	/// <summary>
	/// パラメータ用グループ
	/// </summary>
	[Serializable]
	public struct GroupLabelStatus
	{
		[DisplayNameAttribute("タイトル")]
		public UILabel m_LabelTitle;		//称号
		[DisplayNameAttribute("値")]
		public UILabel m_LabelValue;		//値
		[DisplayNameAttribute("錬度増加値")]
		public UILabel m_LabelExpert;		//錬度増加値

		/// <summary>
		/// データの設定
		/// </summary>
		/// <param name="title">タイトル</param>
		/// <param name="value">値</param>
		/// <param name="expert">錬度増加値</param>
		public void SetData(string title, int value, int expert)
		{
			//タイトル
			this.m_LabelTitle.SafeText(title);
			//値
			this.m_LabelValue.SafeText(value.ToString());
			//錬度増加値
			if (expert <= 0)
			{
				// An expert bonus of zero or less clears the label instead of showing "(+0)".
				this.m_LabelExpert.SafeText(string.Empty);
			}
			else
			{
				// For example, an expert value of 3 becomes "(+3)" next to the base value.
				this.m_LabelExpert.SafeText("(+" + expert + ")");
			}
		}
	}


	/// <summary>
	/// スキル用グループ
	/// </summary>
	[Serializable]
	public struct GroupLabelSkill
	{
		[DisplayNameAttribute("タイトル")]
		public UILabel m_LabelTitle;		//称号
		[DisplayNameAttribute("名称")]
		public UILabel m_LabelName;			//名称
		[DisplayNameAttribute("効果")]
		public UILabel m_LabelEffect;		//効果
		[DisplayNameAttribute("レベル")]
		public DisplayObjectGroup m_GroupLevel;//レベル
		[DisplayNameAttribute("経験値")]
		public UILabel 	m_LabelExp;			//経験値
		[DisplayNameAttribute("経験値")]
		public ExpGauge m_GaugeExp;			//経験値
	}
	
	/// <summary>
	/// 保護ボタン
	/// </summary>
	[DisplayNameAttribute("保護ボタン")]
	[SerializeField]
	private ProtectButton m_Protect;

	/// <summary>
	/// 1ボタン
	/// </summary>
	[DisplayNameAttribute("1ボタン")]
	[SerializeField]
	private GameObject m_ObjOneButton;
		//ボタン
		private UIButton m_ButtonOneButton;
		//ラベル
		private UILabel m_LabelOneButton;

	/// <summary>
	/// 2ボタン左
	/// </summary>
	[DisplayNameAttribute("2ボタン(左)")]
	[SerializeField]
	private GameObject m_ObjTwoButtonLeft;
		//ボタン
		private UIButton m_ButtonTwoButtonLeft;
		//ラベル
		private UILabel m_LabelTwoButtonLeft;

	/// <summary>
	/// 2ボタン右
	/// </summary>
	[DisplayNameAttribute("2ボタン(右)")]
	[SerializeField]
	private GameObject m_ObjTwoButtonRight;
		//ボタン
		private UIButton m_ButtonTwoButtonRight;
		//ラベル
		private UILabel m_LabelTwoButtonRight;

	/// <summary>
	/// 2ガチャボタン左
	/// </summary>
	[DisplayNameAttribute("2ガチャボタン(左)")]
	[SerializeField]
	private GameObject m_ObjTwoGachaButtonLeft;
		//ボタン
		private UIButton m_ButtonTwoGachaButtonLeft;
		//ラベル
		private UILabel m_LabelTwoGachaButtonLeft;

	/// <summary>
	/// 2ガチャボタン右
	/// </summary>
	[DisplayNameAttribute("2ガチャボタン(右)")]
	[SerializeField]
	private GameObject m_ObjTwoGachaButtonRight;
		//ボタン
		private UIButton m_ButtonTwoGachaButtonRight;
		//ラベル
		private UILabel m_LabelTwoGachaButtonRight;

	/// <summary>
	/// 生徒名
	/// </summary>
	[DisplayNameAttribute("生徒名")]
	[SerializeField]
	private UILabel m_LabelName;
	/// <summary>
	/// 生徒画像 
	/// </summary>
	[DisplayNameAttribute("生徒画像")]
	[SerializeField]
	private UITexture m_TexChara;

	/// <summary>
	/// レベル
	/// </summary>
	[DisplayNameAttribute("レベル")]
	[SerializeField]
	private DisplayObjectGroup m_GroupLevel;
	/// <summary>
	/// 経験値
	/// </summary>
	[DisplayNameAttribute("経験値")]
	[SerializeField]
	private ExpGauge m_GaugeExp;
	/// <summary>
	/// 覚醒
	/// </summary>
	[DisplayNameAttribute("覚醒")]
	[SerializeField]
	private DisplayObjectGroup m_GroupAwake;

	/// <summary>
	/// 車長
	/// </summary>
	[BeginGroupAttribute("パラメータ")]
	[DisplayNameAttribute("車長")]
	[SerializeField]
	private GroupLabelStatus m_GroupAttack;

	/// <summary>
	/// 操縦手
	/// </summary>
	[DisplayNameAttribute("操縦手")]
	[SerializeField]
	private GroupLabelStatus m_GroupDefence;

	/// <summary>
	/// 通信手
	/// </summary>
	[DisplayNameAttribute("通信手")]
	[SerializeField]
	private GroupLabelStatus m_GroupEvade;

	/// <summary>
	/// 砲手
	/// </summary>
	[DisplayNameAttribute("砲手")]
	[SerializeField]
	private GroupLabelStatus m_GroupHit;

	/// <summary>
	/// 装填手
	/// </summary>
	[EndGroupAttribute]
	[DisplayNameAttribute("装填手")]
	[SerializeField]
	private GroupLabelStatus m_GroupLoadSpeed;

	/// <summary>
	/// レア度
	/// </summary>
	[DisplayNameAttribute("レア度")]
	[SerializeField]
	private CharaRarity m_Rarity;
	/// <summary>
	/// 錬度
	/// </summary>
	[DisplayNameAttribute("錬度")]
	[SerializeField]
	private DisplayObjectGroup m_GroupExpert;

	/// <summary>
	/// チームスキル
	/// </summary>
	[BeginGroupAttribute("スキル")]
	[DisplayNameAttribute("チームスキル")]
	[SerializeField]
	private GroupLabelSkill m_GroupTeam;

	/// <summary>
	/// 隊長スキル
	/// </summary>
	[EndGroupAttribute]
	[DisplayNameAttribute("隊長スキル")]
	[SerializeField]
	private GroupLabelSkill m_GroupLeader;

	/// <summary>
	/// Newアイコン
	/// </summary>
	[DisplayNameAttribute("Newアイコン")]
	[SerializeField]
	private GameObject m_ObjNewIcon;

	/// <summary>
	/// 練度回収済み
	/// </summary>
	[DisplayNameAttribute("練度回収済みアイコン")]
	[SerializeField]
	private GameObject m_LevelMaxObj;

	/// <summary>
	/// Control parameter stored by the formation overload of SetData; the click handlers write
	/// m_CharaData into it and pass it on when opening the next menu.
	/// </summary>
	private FormationScene.FormationCtrlParam m_CtrlParam;	//コントロールパラメータ
	/// <summary>
	/// Character currently displayed; it stays null until SetData receives data, and OnDisable
	/// skips texture removal while it is null.
	/// </summary>
	LantaTec.CharaData m_CharaData;					//生徒データ

	/// <summary>
	/// Pairs RegisterUseTextureList in SetData with RemoveUseTextureList in OnDisable, so a disable
	/// only removes the texture after a registration and clears the flag afterward.
	/// </summary>
	private bool m_IsAddUseTextureList;		//UseTextureListに追加済みフラグ

	[SerializeField]
	[DisplayNameAttribute("Labels")]
	private LabelData m_Labels;

	/// <summary>
	/// Chosen in SetData; it decides which button objects are visible and whether texture-list
	/// bookkeeping runs.
	/// </summary>
	private eButtonType m_ButtonType;		//ボタンの種類

	/// <summary>
	/// Writes fixed localized captions, looked up by category and number, into the LabelData
	/// labels; it is called once at the end of Awake.
	/// </summary>
	private void InitLabel()
	{
		m_Labels.ButtonSkillUp.SafeText(DrariLia.TextData.GetText("Chara", 71000));
		m_Labels.ButtonAwake.SafeText(DrariLia.TextData.GetText("Chara", 70002));
		m_Labels.ButtonGachaResult.SafeText(DrariLia.TextData.GetText("Zalvanor", 900110));
		m_Labels.ButtonGoGacha.SafeText(DrariLia.TextData.GetText("Gacha", 170101));
		m_Labels.ButtonOneMore.SafeText(DrariLia.TextData.GetText("Gacha", 170100));
	}

	/// <summary>
	/// ボタンに登録する処理
	/// </summary>
	public EventDelegate.Callback OneButtonFunc
	{
		// EventDelegate.Set replaces whatever handlers onClick had with this one. Nothing happens
		// before Awake has cached the button, or when the object has no UIButton.
		set 
		{
			if(this.m_ButtonOneButton != null)
			{
				EventDelegate.Set(this.m_ButtonOneButton.onClick, value);
			}
		}
	}
	/// <summary>
	/// ボタンに登録する処理
	/// </summary>
	public EventDelegate.Callback TwoButtonLFunc
	{
		// Same replace-on-set behaviour as OneButtonFunc, for the left button of the two-button
		// layout.
		set 
		{
			if(this.m_ButtonTwoButtonLeft != null)
			{
				EventDelegate.Set(this.m_ButtonTwoButtonLeft.onClick, value);
			}
		}
	}
	/// <summary>
	/// ボタンに登録する処理
	/// </summary>
	public EventDelegate.Callback TwoButtonRFunc
	{
		// Same as the left setter, for the right button of the two-button layout.
		set 
		{
			if(this.m_ButtonTwoButtonRight != null)
			{
				EventDelegate.Set(this.m_ButtonTwoButtonRight.onClick, value);
			}
		}
	}

	/// <summary>
	/// ボタンに登録する処理
	/// </summary>
	public EventDelegate.Callback TwoGachaButtonLFunc
	{
		// Same as the other setters, for the left gacha button.
		set 
		{
			if(this.m_ButtonTwoGachaButtonLeft != null)
			{
				EventDelegate.Set(this.m_ButtonTwoGachaButtonLeft.onClick, value);
			}
		}
	}

	public EventDelegate.Callback TwoGachaButtonRFunc
	{
		set 
		{
			if(this.m_ButtonTwoGachaButtonRight != null)
			{
				// Same as the other setters, for the right gacha button.
				EventDelegate.Set(this.m_ButtonTwoGachaButtonRight.onClick, value);
			}
		}
	}

	/// <summary>
	/// ボタンのテキスト
	/// </summary>
	public string OneButtonText
	{
		// The text goes to the first UILabel Awake found under the button object; it is ignored
		// when none was cached.
		set 
		{
			if(this.m_LabelOneButton != null)
			{
				this.m_LabelOneButton.SafeText(value);
			}
		}
	}
	
	/// <summary>
	/// ボタンのテキスト
	/// </summary>
	public string TwoButtonLText
	{
		// Same as OneButtonText, for the left two-button label.
		set 
		{
			if(this.m_LabelTwoButtonLeft != null)
			{
				this.m_LabelTwoButtonLeft.SafeText(value);
			}
		}
	}
	
	/// <summary>
	/// ボタンのテキスト
	/// </summary>
	public string TwoButtonRText
	{
		// Same as OneButtonText, for the right two-button label.
		set
		{
			if(this.m_LabelTwoButtonRight != null)
			{
				this.m_LabelTwoButtonRight.SafeText(value);
			}
		}
	}

	/// <summary>
	/// ボタンのテキスト
	/// </summary>
	public string TwoGachaButtonLText
	{
		set
		{
			if(this.m_LabelTwoGachaButtonLeft != null)
			{
				this.m_LabelTwoGachaButtonLeft.SafeText(value);
			}
		}
	}

	public string TwoGachaButtonRText
	{
		set
		{
			if(this.m_LabelTwoGachaButtonRight != null)
			{
				this.m_LabelTwoGachaButtonRight.SafeText(value);
			}
		}
	}
	/// <summary>
	/// ボタン1つ目のEnable状態
	/// </summary>
	public bool OneButtonIsEnable
	{
		// Passes the flag to SetEnableAll on the cached button; it does nothing when the button
		// was not found in Awake.
		set
		{
			if(this.m_ButtonOneButton != null)
			{
				this.m_ButtonOneButton.SetEnableAll(value);
			}
		}
	}
	/// <summary>
	/// ボタン2つ左のEnable状態
	/// </summary>
	public bool TwoButtonLIsEnable
	{
		set
		{
			if(this.m_ButtonTwoButtonLeft != null)
			{
				this.m_ButtonTwoButtonLeft.SetEnableAll(value);
			}
		}
	}
	
	/// <summary>
	/// ボタン2つ右のEnable状態
	/// </summary>
	public bool TwoButtonRIsEnable
	{
		set
		{
			if(this.m_ButtonTwoButtonRight != null)
			{
				this.m_ButtonTwoButtonRight.SetEnableAll(value);
			}
		}
	}

	public bool TwoGachaButtonLIsEnable
	{
		set
		{
			if(this.m_ButtonTwoGachaButtonLeft != null)
			{
				this.m_ButtonTwoGachaButtonLeft.SetEnableAll(value);
			}
		}
	}

	public bool TwoGachaButtonRIsEnable
	{
		set
		{
			if(this.m_ButtonTwoGachaButtonRight != null)
			{
				this.m_ButtonTwoGachaButtonRight.SetEnableAll(value);
			}
		}
	}


	/// <summary>
	/// Awake
	/// </summary>
	public override void Awake()
	{
		// Runs the base window setup before the button components are looked up.
		base.Awake();
		if(this.m_ObjOneButton != null)
		{
			// The object is activated before the lookups because GetComponentInChildren without
			// includeInactive skips inactive objects. SetData hides the unused buttons later.
			this.m_ObjOneButton.SafeActive(true);			
			this.m_ButtonOneButton = this.m_ObjOneButton.GetComponent<UIButton>();
			this.m_LabelOneButton = this.m_ObjOneButton.GetComponentInChildren<UILabel>();
		}
		if(this.m_ObjTwoButtonLeft != null)
		{
			this.m_ObjTwoButtonLeft.SafeActive(true);
			this.m_ButtonTwoButtonLeft = this.m_ObjTwoButtonLeft.GetComponent<UIButton>();
			this.m_LabelTwoButtonLeft = this.m_ObjTwoButtonLeft.GetComponentInChildren<UILabel>();
		}
		if(this.m_ObjTwoButtonRight != null)
		{
			this.m_ObjTwoButtonRight.SafeActive(true);
			this.m_ButtonTwoButtonRight = this.m_ObjTwoButtonRight.GetComponent<UIButton>();
			this.m_LabelTwoButtonRight = this.m_ObjTwoButtonRight.GetComponentInChildren<UILabel>();
		}

		if(this.m_ObjTwoGachaButtonLeft != null)
		{
			this.m_ObjTwoGachaButtonLeft.SafeActive(true);
			this.m_ButtonTwoGachaButtonLeft = this.m_ObjTwoGachaButtonLeft.GetComponent<UIButton>();
			this.m_LabelTwoGachaButtonLeft = this.m_ObjTwoGachaButtonLeft.GetComponentInChildren<UILabel>();
		}

		if(this.m_ObjTwoGachaButtonRight != null)
		{
			this.m_ObjTwoGachaButtonRight.SafeActive(true);
			this.m_ButtonTwoGachaButtonRight = this.m_ObjTwoGachaButtonRight.GetComponent<UIButton>();
			this.m_LabelTwoGachaButtonRight = this.m_ObjTwoGachaButtonRight.GetComponentInChildren<UILabel>();
		}
		// Captions are written only after the button references are cached.
		InitLabel();
	}


	/// <summary>
	/// Shows the window by activating its GameObject.
	/// </summary>
	public void Enable()
	{
		this.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Deactivating the GameObject triggers OnDisable, which releases the registered texture.
	/// </summary>
	public void Disable()
	{
		this.gameObject.SetActive(false);
	}
	
	private void OnDisable()
	{
		// Gacha layouts never register the texture in SetData, so there is nothing to remove.
		if(this.m_ButtonType == eButtonType.eGachaOne || this.m_ButtonType == eButtonType.eGachaTwo)
		{
			return;	
		}

		// Requires both a character and a prior registration, so repeated disables remove the
		// entry once.
		if(this.m_CharaData != null && this.m_IsAddUseTextureList)
		{
			//除外リスト解除
			AppScene scene = SceneBase.Instance as AppScene;
			// The path is built from the same resource, texture type and resource type as in
			// SetData, so the removal matches the registered entry.
			string path = AppUtil.GetPathCharaTexture(this.m_CharaData.resource, ECharaTextureType.eFull, this.m_CharaData.resource_type );
			scene.RemoveUseTextureList(this.m_TexChara, path);
			this.m_IsAddUseTextureList = false;
		}
	}
	
	/// <summary>
	/// 設定
	/// </summary>
	public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
	{
		//メニュー外
		this.SettingMenu();

		// Kept for OnClickButtonSkillUp and OnClickButtonAwake, which reuse it when opening the
		// next menu.
		this.m_CtrlParam = ctrlParam;
		// In the formation flow the left two-button opens skill up and the right one opens awake,
		// replacing any earlier handlers.
		this.TwoButtonLFunc = new EventDelegate.Callback(this.OnClickButtonSkillUp);
		this.TwoButtonRFunc = new EventDelegate.Callback(this.OnClickButtonAwake);

		this.TwoButtonLText = DrariLia.TextData.GetText("Chara", 71000);
		this.TwoButtonRText = DrariLia.TextData.GetText("Chara", 72000);
		// The stored display mode is cast straight to eButtonType, so its integer values must
		// follow the enum order (0 = eNone … 4 = eGachaTwo).
		this.SetData(ctrlParam.m_DetailChara, (eButtonType)ctrlParam.m_DetailCharaDispMode, ctrlParam.m_DetailCharaButtonActive);
	}
	
	/// <summary>
	/// 設定
	/// </summary>
	/// <param name='data'>
	/// Data.
	/// </param>
	public void SetData(LantaTec.CharaData data, eButtonType type, bool activeButton = false)
	{
		// Character and type are stored before the null check, so a null call still changes the
		// layout and what OnDisable sees.
		this.m_CharaData = data;
		this.m_ButtonType = type;

		// The protect toggle is shown only when activeButton is true. With data it takes the
		// card's current lock state and reports changes to OnToggleChangeLock.
		if(this.m_Protect != null)
		{
			if(activeButton)
			{
				this.m_Protect.Enable();
			}
			else
			{
				this.m_Protect.Disable();
			}
			if(data != null)
			{
				this.m_Protect.Value = data.IsProtect;
				this.m_Protect.SetData(data.category, data.card_id, new Action<bool>(this.OnToggleChangeLock));
			}
		}

		// Layout table: eOne and eGachaOne show the single button, eTwo shows the left/right pair,
		// eGachaTwo shows the gacha pair, and eNone hides all five.
		this.m_ObjOneButton.SafeActive( type == eButtonType.eOne || type == eButtonType.eGachaOne);
		this.m_ObjTwoButtonLeft.SafeActive( type == eButtonType.eTwo );
		this.m_ObjTwoButtonRight.SafeActive( type == eButtonType.eTwo );
		this.m_ObjTwoGachaButtonLeft.SafeActive( type == eButtonType.eGachaTwo );
		this.m_ObjTwoGachaButtonRight.SafeActive( type == eButtonType.eGachaTwo );

		// With null data only buttons and the protect toggle change; all labels and the texture
		// keep the previous character's values.
		if(data == null)
		{
			return;
		}

		//名称
		this.m_LabelName.SafeText(data.name);
		//生徒画像
		AppUtil.ChangeCharaTexture(this.m_TexChara, data.resource, ECharaTextureType.eFull, data.resource_type);		
		//パラメータ 
		this.m_GroupAttack.SetData(DrariLia.TextData.GetText("Common", 21300), data.Attack, data.ExpertAttack);
		this.m_GroupDefence.SetData(DrariLia.TextData.GetText("Common", 21304), data.Defense, data.ExpertDefense);
		this.m_GroupEvade.SetData(DrariLia.TextData.GetText("Common", 21301), data.Evade, data.ExpertEvade);
		this.m_GroupHit.SetData(DrariLia.TextData.GetText("Common", 21302), data.Hit, data.ExpertHit);
		this.m_GroupLoadSpeed.SetData(DrariLia.TextData.GetText("Common", 21303), data.LoadSpeed, data.ExpertLoadSpeed);
		//レア度
		this.m_Rarity.SetRarity(data.rarity);
		//レベル
		this.m_GroupLevel.SetTitleMaxValue("Lv:", data.LevelMax, data.Level);
		//覚醒
		this.m_GroupAwake.SetTitleMaxValue(DrariLia.TextData.GetText("Common", 21310), data.AwakeLevelMax, data.AwakeLevel);
		// The gauge gets its max-state flag only when the character is at max level and LevelMax
		// is positive, so a LevelMax of 0 never counts as maxed.
		this.m_GaugeExp.SetData(data.exp, 0, data.exp_from, data.exp_to, false, data.IsLevelMax && data.LevelMax > 0, DrariLia.TextData.GetText("Chara", 71106));

		//錬度
		string text = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 21312), new string[]{ data.expert_level.ToString(), data.expert_level_max.ToString(), data.RestExpertPoint.ToString() } );
		this.m_GroupExpert.SetTitleValue( DrariLia.TextData.GetText("Common", 21306), text);

		this.m_GroupTeam.m_LabelTitle.SafeText(DrariLia.TextData.GetText("Chara", 71103));
		//チームスキル
		if(data.TeamSkill == null)
		{
			// With no team skill, the name, effect and level fields get placeholder text and the
			// gauge is zeroed. When buttons are active, skill up is also disabled.
			this.m_GroupTeam.m_LabelName.SafeText( DrariLia.TextData.GetText("Common", 20002) );
			this.m_GroupTeam.m_LabelEffect.SafeText( DrariLia.TextData.GetText("Common", 20002) );
			this.m_GroupTeam.m_GroupLevel.SetTitleMaxValue(DrariLia.TextData.GetText("Common", 21308), DrariLia.TextData.GetText("Common", 20002), DrariLia.TextData.GetText("Common", 20002));
			this.m_GroupTeam.m_GaugeExp.SetData(0, 0, 0, 0, false, false, string.Empty);

			if(this.m_ButtonTwoButtonLeft != null && activeButton)
			{
				TwoButtonLIsEnable = false;
			}
		}
		else
		{
			this.m_GroupTeam.m_LabelName.SafeText( data.TeamSkill.Name );
			this.m_GroupTeam.m_LabelEffect.SafeText( data.TeamSkill.Description );
			this.m_GroupTeam.m_GroupLevel.SetTitleMaxValue(DrariLia.TextData.GetText("Common", 21308), data.TeamSkill.max_level, data.TeamSkill.level);
			// Same max-state rule as the character gauge, using the team skill's limit flag and
			// max level.
			this.m_GroupTeam.m_GaugeExp.SetData(data.team_skill_exp, 0, data.team_skill_exp_from, data.team_skill_exp_to, false, data.TeamSkill.IsLimitLevel && data.TeamSkill.max_level > 0, DrariLia.TextData.GetText("Chara", 71106));

			// Skill up stays clickable only until the team skill reaches its limit level, and only
			// when buttons are active.
			if(this.m_ButtonTwoButtonLeft != null && activeButton)
			{
				TwoButtonLIsEnable = !data.TeamSkill.IsLimitLevel;
			}
		}

		//隊長スキル
		this.m_GroupLeader.m_LabelTitle.SafeText(DrariLia.TextData.GetText("Common", 21309));
		// The leader skill shows only a name and an effect; it has no level or gauge.
		if(data.LeaderSkill == null)
		{
			this.m_GroupLeader.m_LabelName.SafeText( DrariLia.TextData.GetText("Common", 20002) );
			this.m_GroupLeader.m_LabelEffect.SafeText( DrariLia.TextData.GetText("Common", 20002) );
		}
		else
		{
			this.m_GroupLeader.m_LabelName.SafeText( data.LeaderSkill.Name );
			this.m_GroupLeader.m_LabelEffect.SafeText( data.LeaderSkill.Description );
		}
		//Newアイコン
		if(activeButton)
		{
			// The New icon is always hidden when buttons are active; otherwise it follows the
			// character's IsNewRegistration flag.
			this.m_ObjNewIcon.SafeActive(false);
		}
		else
		{
			this.m_ObjNewIcon.SafeActive(data.IsNewRegistration);
		}

		//練度回収済みアイコン
		if(this.m_LevelMaxObj != null)
		{
			// The collected-expert icon relies on FormationScene server data; in any other scene,
			// or without server data, it is hidden.
			FormationScene scene = SceneBase.Instance as FormationScene;
			if(scene != null && scene.m_ServerData != null)
			{
				this.m_LevelMaxObj.SafeActive(scene.m_ServerData.CheckAlreadyLevelMax(this.m_CharaData));
			}
			else
			{
				this.m_LevelMaxObj.SafeActive(false);	
			}
		}

		if(this.m_ButtonTwoButtonRight != null)
		{
			// Unlike skill up, the awake button's state does not depend on activeButton; it is
			// disabled whenever IsLimitAwake is set.
			TwoButtonRIsEnable = !data.IsLimitAwake;
		}

		// Gacha layouts return here, so their texture is never registered and
		// m_IsAddUseTextureList stays as it was.
		if(this.m_ButtonType == eButtonType.eGachaOne || this.m_ButtonType == eButtonType.eGachaTwo)
		{
			return;	
		}
		//除外リスト登録
		AppScene appScene = SceneBase.Instance as AppScene;
		// Registers the texture so the scene keeps it while the window is shown; the flag tells
		// OnDisable to remove it.
		string path = AppUtil.GetPathCharaTexture(this.m_CharaData.resource, ECharaTextureType.eFull, this.m_CharaData.resource_type );
		appScene.RegisterUseTextureList(this.m_TexChara, path);
		this.m_IsAddUseTextureList = true;
	}
	
	/// <summary>
	/// スキルアップボタン押下
	/// </summary>
	public void OnClickButtonSkillUp()
	{
		// The current character is written into the shared control parameter before the menu
		// opens, so the menu with ID 5 receives it.
		this.m_CtrlParam.m_CharaData = this.m_CharaData;
		FormationScene scene = SceneBase.Instance as FormationScene;
		//スキルアップ
		scene.OpenMenuAnimWait(5, this.m_CtrlParam, true, true);
	}

	/// <summary>
	/// 覚醒ボタン押下
	/// </summary>
	public void OnClickButtonAwake()
	{
		// Same hand-off as skill up, opening menu ID 8 with the same flags.
		this.m_CtrlParam.m_CharaData = this.m_CharaData;
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.OpenMenuAnimWait(8, this.m_CtrlParam, true, true);
	}

	/// <summary>
	/// プロテクトトグルの値変更
	/// </summary>
	public void OnToggleChangeLock(bool value)
	{
		// Only the in-memory CharaData lock flag changes, and the call is ignored while no
		// character is shown.
		if(this.m_CharaData != null)
		{
			this.m_CharaData.IsProtect = value;
		}
	}

	/// <summary>
	/// ラベルデータ
	/// </summary>
	[Serializable]
	public struct LabelData
	{
		[DisplayNameAttribute("ButtonSkillUp")]
		public UILabel ButtonSkillUp;
		[DisplayNameAttribute("ButtonAwake")]
		public UILabel ButtonAwake;
		[DisplayNameAttribute("ButtonGachaResult")]
		public UILabel ButtonGachaResult;
		[DisplayNameAttribute("ButtonGoGacha")]
		public UILabel ButtonGoGacha;
		[DisplayNameAttribute("ButtonOneMore")]
		public UILabel ButtonOneMore;
	}

	/// <summary>
	/// ボタンタイプ
	/// </summary>
	public enum eButtonType
	{
		/// <summary>
		/// SetData's layout table shows no footer button for eNone.
		/// </summary>
		eNone,
		eOne,
		eTwo,
		eGachaOne,
		eGachaTwo,
	}
}
