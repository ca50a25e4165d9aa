/*
 * Drives the shop's top screen from the server data held by the active ShopScene. SetData fills
 * the labels and sets the item-pack button state. For stamina and the four inventory limits, each
 * click handler compares the current value with its cap and opens either an OK dialog or a Yes/No
 * confirmation. When the user confirms with result 1, the handler checks the cap and the price
 * again and then starts a coroutine that sends the scene request, waits on RequestWait and, on a
 * successful response, shows a completion dialog and plays a voice. The item pack target is kept
 * in m_SceneParam.m_TargetItemPack from the click until the request ends, and is cleared on cancel
 * or once the request finishes.
 */
using DrariLia;
using System;
using System.Collections;
using UnityEngine;
using LantaTec;

public class ShopTopController : AppWindowBase, IWindowController
{
	/// <summary>
	/// Inspector-bound labels for the six shop tiles. InitLabel overwrites their text with
	/// localized strings, so any text set in the editor is replaced at runtime.
	/// </summary>
	[Serializable]
	public struct LabelData
	{
		[DisplayName("CharaExtend")]
		public UILabel CharaExtendLabel;

		[DisplayName("PanzerExtend")]
		public UILabel PanzerExtendLabel;

		[DisplayName("PartsExtend")]
		public UILabel PartsExtendLabel;

		[DisplayName("RepairExtend")]
		public UILabel RepairExtendLabel;

		[DisplayName("Shell")]
		public UILabel ShellLabel;

		[DisplayName("PanzerSoul")]
		public UILabel PanzerSoulLabel;
	}

	[DisplayName("Labels")]
	[SerializeField]
	private ShopTopController.LabelData m_Labels;

	/// <summary>
	/// Shown while the item pack can be bought. SetEnableItemPackButton always gives it the
	/// opposite active state to m_ItemPackDisableObj.
	/// </summary>
	[DisplayName("アイテムパック有効時")]
	[SerializeField]
	private GameObject m_ItemPackEnableObj;

	[DisplayName("アイテムパック無効時")]
	[SerializeField]
	private GameObject m_ItemPackDisableObj;

	[DisplayName("アイテムパックラベル")]
	[SerializeField]
	private UILabel m_ItemPackLabel;

	[DisplayName("アイテムパックボタン")]
	[SerializeField]
	private UIButton m_ItemPackButton;

	[DisplayName("アイテムパックバナー")]
	[SerializeField]
	private UITexture m_ItemPackBanner;

	[DisplayName("アイテムパックバナーボタン")]
	[SerializeField]
	private UIButton m_ItemPackBannerButton;

	/// <summary>
	/// The dialog fields are filled lazily by OpenDialogM or OpenDialogM2 on first use and passed
	/// back in on later calls, so each one reuses a single instance. m_DialogM1 and m_NotEnoughItem
	/// come from OpenDialogM (one button). m_DialogM2 and m_NotEnoughPanzerSoul come from
	/// OpenDialogM2 (Yes/No).
	/// </summary>
	private AppDialog m_DialogM1;

	private AppDialog m_DialogM2;

	private AppDialog m_NotEnoughPanzerSoul;

	private AppDialog m_NotEnoughItem;

	private AppDialog m_NumOverDialog;

	/// <summary>
	/// Refills all six tile labels from TextData each time SetData runs, so the labels follow the
	/// current text tables.
	/// </summary>
	private void InitLabel()
	{
		this.m_Labels.PanzerExtendLabel.text = TextData.GetText("Shop", 100200);
		this.m_Labels.CharaExtendLabel.text = TextData.GetText("Shop", 100300);
		this.m_Labels.PartsExtendLabel.text = TextData.GetText("Shop", 100800);
		this.m_Labels.RepairExtendLabel.text = TextData.GetText("Shop", 100400);
		this.m_Labels.ShellLabel.text = TextData.GetText("Shop", 100100);
		this.m_Labels.PanzerSoulLabel.text = TextData.GetText("Zalvanor", 900029);
	}

	/// <summary>
	/// Enable and Disable only toggle the GameObject. Refreshing the contents is left to SetData.
	/// </summary>
	public void Enable()
	{
		base.gameObject.SetActive(true);
	}

	public void Disable()
	{
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Prepares the screen. The labels and menu come first, then the item pack state, and only
	/// after that the tutorial and the entry voice.
	/// </summary>
	public void SetData()
	{
		this.InitLabel();
		// SetData expects the active scene to be a ShopScene. The as-cast yields null for any
		// other scene type.
		ShopScene shopScene = SceneBase.Instance as ShopScene;
		this.m_MenuData.text = TextData.GetText("Shop", 100010);
		this.SettingMenu();
		// Only the first entry of shop_list feeds the item pack row. A null or empty list, or a
		// null first entry, leaves the button disabled.
		if (shopScene.m_ServerData.m_ShopInitData.shop_list != null && shopScene.m_ServerData.m_ShopInitData.shop_list.Length > 0 && shopScene.m_ServerData.m_ShopInitData.shop_list[0] != null)
		{
			if (this.m_ItemPackLabel != null)
			{
				// An empty pack name falls back to a default text before it is formatted into the
				// label.
				string arg = (!string.IsNullOrEmpty(shopScene.m_ServerData.m_ShopInitData.shop_list[0].name)) ? shopScene.m_ServerData.m_ShopInitData.shop_list[0].name : TextData.GetText("Shop", 101110);
				this.m_ItemPackLabel.SafeText(CMNUtil.StrFormat(TextData.GetText("Shop", 101130), new string[]
				{
					arg
				}));
			}
			// The pack's isEnableCount alone decides whether the buy button is active.
			this.SetEnableItemPackButton(shopScene.m_ServerData.m_ShopInitData.shop_list[0].isEnableCount);
		}
		else
		{
			this.SetEnableItemPackButton(false);
		}
		if (AppUtil.IsNeedTutorial(102))
		{
			this.PlayTutorial(102, "shop_top");
		}
		// The entry voice needs both the scene flag and a voice object. Otherwise the screen opens
		// silently.
		if (shopScene.m_SceneParam.m_PlayTopVoice && shopScene.m_SceneParam.m_TopVoice != null)
		{
			shopScene.m_SceneParam.m_TopVoice.voice_list.Play(CommonCharaVoiceList.EVoiceType.eShopTop, -1, true, 1f);
		}
	}

	/// <summary>
	/// Stamina purchase. Stamina at or above its max opens a one-button notice and nothing else.
	/// For example, stamina 50 of max 50 shows the notice, while 30 of 50 opens a confirmation that
	/// names stamina_vmoney_value as the cost.
	/// </summary>
	public void OnClickButton_ChargeBullet()
	{
		ShopScene shopScene = SceneBase.Instance as ShopScene;
		int stamina = shopScene.m_ServerData.m_ShopInitData.user_data.stamina;
		int stamina_max = shopScene.m_ServerData.m_ShopInitData.user_data.stamina_max;
		int stamina_vmoney_value = shopScene.m_ServerData.m_ShopInitData.stamina_vmoney_value;
		if (stamina >= stamina_max)
		{
			this.m_DialogM1 = this.OpenDialogM(this.m_DialogM1, TextData.GetText("Shop", 100100), TextData.GetText("Shop", 100130), string.Empty, string.Empty, TextData.GetText("System", 10101), null);
		}
		else
		{
			this.m_DialogM2 = this.OpenDialogM2(this.m_DialogM2, TextData.GetText("Shop", 100100), CMNUtil.StrFormat(TextData.GetText("Shop", 100110), new string[]
			{
				stamina_vmoney_value.ToString()
			}), string.Empty, string.Empty, new Action<int>(this.OnClickButton_ChargeBullet_Action));
		}
	}

	/// <summary>
	/// Result 1 is the Yes button of the OpenDialogM2 dialog. Any other result ends the flow with
	/// no further dialog.
	/// </summary>
	private void OnClickButton_ChargeBullet_Action(int result)
	{
		if (result == 1)
		{
			ShopScene shopScene = SceneBase.Instance as ShopScene;
			int stamina_vmoney_value = shopScene.m_ServerData.m_ShopInitData.stamina_vmoney_value;
			// Affordability is judged against real_money from FrontMenu's user param, not the shop
			// init data. With a cost of 5 and real_money 3, the not-enough dialog opens instead of
			// a request.
			if (stamina_vmoney_value > FrontMenu.GetUserParam().real_money)
			{
				this.OpenNotEnoughPanzerSoul();
			}
			else
			{
				base.StartCoroutine(this.yieldRequestShopUserRecoverStamina());
			}
		}
	}

	/// <summary>
	/// The category name from AppUtil is put into both the title and the message, so one dialog
	/// instance serves every price category.
	/// </summary>
	private void OpenNotEnoughItem(int _category)
	{
		string categoryName = AppUtil.GetCategoryName(_category);
		this.m_NotEnoughItem = this.OpenDialogM(this.m_NotEnoughItem, CMNUtil.StrFormat(TextData.GetText("Shop", 101125), new string[]
		{
			categoryName
		}), CMNUtil.StrFormat(TextData.GetText("Shop", 101126), new string[]
		{
			categoryName
		}), string.Empty, string.Empty, TextData.GetText("Shop", 101127), null);
	}

	/// <summary>
	/// Choosing Yes in this dialog leads to the same menu call as OnClickButton_PanzerSoul.
	/// </summary>
	private void OpenNotEnoughPanzerSoul()
	{
		this.m_NotEnoughPanzerSoul = this.OpenDialogM2(this.m_NotEnoughPanzerSoul, TextData.GetText("Shop", 100710), TextData.GetText("Shop", 100711), string.Empty, string.Empty, new Action<int>(this.OnClickButton_NotEnoughPanzerSoul));
	}

	private void OnClickButton_NotEnoughPanzerSoul(int result)
	{
		if (result == 1)
		{
			AppScene appScene = SceneBase.Instance as AppScene;
			appScene.OpenMenuAnimWait(1, true, true);
		}
	}

	/// <summary>
	/// Sends the stamina request and waits for RequestWait to finish before reading m_Response.
	/// Reading the response earlier would see the previous request's result.
	/// </summary>
	private IEnumerator yieldRequestShopUserRecoverStamina()
	{
		ShopScene scene = SceneBase.Instance as ShopScene;
		if (scene != null)
		{
			scene.RequestShopUserRecoverStamina();
			yield return base.StartCoroutine(scene.RequestWait());
			// On a null or failed response no dialog or voice follows here, and the coroutine just
			// ends.
			if (scene.m_SceneParam.m_Response != null && scene.m_SceneParam.m_Response.isSuccess)
			{
				this.m_DialogM1 = this.OpenDialogM(this.m_DialogM1, TextData.GetText("Shop", 100100), TextData.GetText("Shop", 100120), string.Empty, string.Empty, TextData.GetText("System", 10101), null);
				// This voice needs both the voice object and its voice_list to be present.
				if (scene.m_SceneParam.m_TopVoice != null && scene.m_SceneParam.m_TopVoice.voice_list != null)
				{
					scene.m_SceneParam.m_TopVoice.voice_list.Play(CommonCharaVoiceList.EVoiceType.eShopAction, -1, true, 1f);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Tank inventory extension. The preview shows the current max and the max after buying. For
	/// example, tank_num_max 100 and tank_extend_num 5 give "100" and "105". Once tank_num_max
	/// reaches tank_extend_max, only the limit notice opens.
	/// </summary>
	public void OnClickButton_PanzerEx()
	{
		ShopScene shopScene = SceneBase.Instance as ShopScene;
		int tank_num_max = shopScene.m_ServerData.m_ShopInitData.tank_manage.tank_num_max;
		int tank_extend_max = shopScene.m_ServerData.m_ShopInitData.tank_extend_max;
		int tank_extend_num = shopScene.m_ServerData.m_ShopInitData.tank_extend_num;
		int tank_extend_vmoney_value = shopScene.m_ServerData.m_ShopInitData.tank_extend_vmoney_value;
		string arg = (tank_num_max + tank_extend_num).ToString();
		if (tank_num_max >= tank_extend_max)
		{
			this.m_DialogM1 = this.OpenDialogM(this.m_DialogM1, TextData.GetText("Shop", 100200), TextData.GetText("Shop", 100240), string.Empty, string.Empty, TextData.GetText("System", 10101), null);
		}
		else
		{
			// The fourth argument, text 100700, goes into the dialog's notice slot through
			// OpenDialogM2.
			this.m_DialogM2 = this.OpenDialogM2(this.m_DialogM2, TextData.GetText("Shop", 100200), CMNUtil.StrFormat(TextData.GetText("Shop", 100210), new string[]
			{
				tank_extend_vmoney_value.ToString(),
				tank_extend_num.ToString()
			}), CMNUtil.StrFormat(TextData.GetText("Shop", 100220), new string[]
			{
				tank_num_max.ToString(),
				arg
			}), TextData.GetText("Shop", 100700), new Action<int>(this.OnClickButton_PanzerEx_Action));
		}
	}

	/// <summary>
	/// Repeats the cap check from the click handler, then compares the price with real_money. The
	/// request starts only when both checks pass.
	/// </summary>
	private void OnClickButton_PanzerEx_Action(int result)
	{
		if (result == 1)
		{
			ShopScene shopScene = SceneBase.Instance as ShopScene;
			int tank_num_max = shopScene.m_ServerData.m_ShopInitData.tank_manage.tank_num_max;
			int tank_extend_max = shopScene.m_ServerData.m_ShopInitData.tank_extend_max;
			int tank_extend_vmoney_value = shopScene.m_ServerData.m_ShopInitData.tank_extend_vmoney_value;
			if (tank_num_max >= tank_extend_max)
			{
				this.m_DialogM1 = this.OpenDialogM(this.m_DialogM1, TextData.GetText("Shop", 100200), TextData.GetText("Shop", 100240), string.Empty, string.Empty, TextData.GetText("System", 10101), null);
			}
			else if (tank_extend_vmoney_value > FrontMenu.GetUserParam().real_money)
			{
				this.OpenNotEnoughPanzerSoul();
			}
			else
			{
				base.StartCoroutine(this.yieldRequestShopExtendTankInventory());
			}
		}
	}

	/// <summary>
	/// Same request pattern as the stamina coroutine, with the tank-extension request and texts.
	/// </summary>
	private IEnumerator yieldRequestShopExtendTankInventory()
	{
		ShopScene scene = SceneBase.Instance as ShopScene;
		if (scene != null)
		{
			scene.RequestShopExtendTankInventory();
			yield return base.StartCoroutine(scene.RequestWait());
			if (scene.m_SceneParam.m_Response != null && scene.m_SceneParam.m_Response.isSuccess)
			{
				this.m_DialogM1 = this.OpenDialogM(this.m_DialogM1, TextData.GetText("Shop", 100200), TextData.GetText("Shop", 100230), string.Empty, string.Empty, TextData.GetText("System", 10101), null);
				if (scene.m_SceneParam.m_TopVoice != null && scene.m_SceneParam.m_TopVoice.voice_list != null)
				{
					scene.m_SceneParam.m_TopVoice.voice_list.Play(CommonCharaVoiceList.EVoiceType.eShopAction, -1, true, 1f);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Parts inventory extension. It works like OnClickButton_PanzerEx but uses parts_num_max,
	/// tank_parts_extend_max and tank_parts_extend_num. For example, parts 200 with an extend count
	/// of 10 previews "200" and "210".
	/// </summary>
	public void OnClickButton_PanzerPartsEx()
	{
		ShopScene shopScene = SceneBase.Instance as ShopScene;
		int parts_num_max = shopScene.m_ServerData.m_ShopInitData.tank_manage.parts_num_max;
		int tank_parts_extend_max = shopScene.m_ServerData.m_ShopInitData.tank_parts_extend_max;
		int tank_parts_extend_num = shopScene.m_ServerData.m_ShopInitData.tank_parts_extend_num;
		int tank_parts_extend_vmoney_value = shopScene.m_ServerData.m_ShopInitData.tank_parts_extend_vmoney_value;
		string arg = (parts_num_max + tank_parts_extend_num).ToString();
		if (parts_num_max >= tank_parts_extend_max)
		{
			this.m_DialogM1 = this.OpenDialogM(this.m_DialogM1, TextData.GetText("Shop", 100800), TextData.GetText("Shop", 100840), string.Empty, string.Empty, TextData.GetText("System", 10101), null);
		}
		else
		{
			this.m_DialogM2 = this.OpenDialogM2(this.m_DialogM2, TextData.GetText("Shop", 100800), CMNUtil.StrFormat(TextData.GetText("Shop", 100810), new string[]
			{
				tank_parts_extend_vmoney_value.ToString(),
				tank_parts_extend_num.ToString()
			}), CMNUtil.StrFormat(TextData.GetText("Shop", 100820), new string[]
			{
				parts_num_max.ToString(),
				arg
			}), TextData.GetText("Shop", 100700), new Action<int>(this.OnClickButton_PanzerPartsEx_Action));
		}
	}

	/// <summary>
	/// Order of checks: cap first, then price against real_money, then the parts request coroutine.
	/// </summary>
	private void OnClickButton_PanzerPartsEx_Action(int result)
	{
		if (result == 1)
		{
			ShopScene shopScene = SceneBase.Instance as ShopScene;
			int parts_num_max = shopScene.m_ServerData.m_ShopInitData.tank_manage.parts_num_max;
			int tank_parts_extend_max = shopScene.m_ServerData.m_ShopInitData.tank_parts_extend_max;
			int tank_parts_extend_vmoney_value = shopScene.m_ServerData.m_ShopInitData.tank_parts_extend_vmoney_value;
			if (parts_num_max >= tank_parts_extend_max)
			{
				this.m_DialogM1 = this.OpenDialogM(this.m_DialogM1, TextData.GetText("Shop", 100800), TextData.GetText("Shop", 100840), string.Empty, string.Empty, TextData.GetText("System", 10101), null);
			}
			else if (tank_parts_extend_vmoney_value > FrontMenu.GetUserParam().real_money)
			{
				this.OpenNotEnoughPanzerSoul();
			}
			else
			{
				base.StartCoroutine(this.yieldRequestShopExtendTankPartsInventory());
			}
		}
	}

	/// <summary>
	/// Sends the parts-extension request and reports success with the 100830 text.
	/// </summary>
	private IEnumerator yieldRequestShopExtendTankPartsInventory()
	{
		ShopScene scene = SceneBase.Instance as ShopScene;
		if (scene != null)
		{
			scene.RequestShopExtendTankPartsInventory();
			yield return base.StartCoroutine(scene.RequestWait());
			if (scene.m_SceneParam.m_Response != null && scene.m_SceneParam.m_Response.isSuccess)
			{
				this.m_DialogM1 = this.OpenDialogM(this.m_DialogM1, TextData.GetText("Shop", 100800), TextData.GetText("Shop", 100830), string.Empty, string.Empty, TextData.GetText("System", 10101), null);
				if (scene.m_SceneParam.m_TopVoice != null && scene.m_SceneParam.m_TopVoice.voice_list != null)
				{
					scene.m_SceneParam.m_TopVoice.voice_list.Play(CommonCharaVoiceList.EVoiceType.eShopAction, -1, true, 1f);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Character inventory extension. The figures come from card_manage.card_num_max and the
	/// card_extend values. For example, 80 with an extend count of 5 previews "80" and "85".
	/// </summary>
	public void OnClickButton_CharacterEx()
	{
		ShopScene shopScene = SceneBase.Instance as ShopScene;
		int card_num_max = shopScene.m_ServerData.m_ShopInitData.card_manage.card_num_max;
		int card_extend_max = shopScene.m_ServerData.m_ShopInitData.card_extend_max;
		int card_extend_num = shopScene.m_ServerData.m_ShopInitData.card_extend_num;
		int card_extend_vmoney_value = shopScene.m_ServerData.m_ShopInitData.card_extend_vmoney_value;
		string arg = (card_num_max + card_extend_num).ToString();
		if (card_num_max >= card_extend_max)
		{
			this.m_DialogM1 = this.OpenDialogM(this.m_DialogM1, TextData.GetText("Shop", 100300), TextData.GetText("Shop", 100340), string.Empty, string.Empty, TextData.GetText("System", 10101), null);
		}
		else
		{
			this.m_DialogM2 = this.OpenDialogM2(this.m_DialogM2, TextData.GetText("Shop", 100300), CMNUtil.StrFormat(TextData.GetText("Shop", 100310), new string[]
			{
				card_extend_vmoney_value.ToString(),
				card_extend_num.ToString()
			}), CMNUtil.StrFormat(TextData.GetText("Shop", 100320), new string[]
			{
				card_num_max.ToString(),
				arg
			}), TextData.GetText("Shop", 100700), new Action<int>(this.OnClickButton_CharacterEx_Action));
		}
	}

	/// <summary>
	/// Same cap, then price, then request sequence as the other extension confirmations, here for
	/// cards.
	/// </summary>
	private void OnClickButton_CharacterEx_Action(int result)
	{
		if (result == 1)
		{
			ShopScene shopScene = SceneBase.Instance as ShopScene;
			int card_num_max = shopScene.m_ServerData.m_ShopInitData.card_manage.card_num_max;
			int card_extend_max = shopScene.m_ServerData.m_ShopInitData.card_extend_max;
			int card_extend_vmoney_value = shopScene.m_ServerData.m_ShopInitData.card_extend_vmoney_value;
			if (card_num_max >= card_extend_max)
			{
				this.m_DialogM1 = this.OpenDialogM(this.m_DialogM1, TextData.GetText("Shop", 100300), TextData.GetText("Shop", 100340), string.Empty, string.Empty, TextData.GetText("System", 10101), null);
			}
			else if (card_extend_vmoney_value > FrontMenu.GetUserParam().real_money)
			{
				this.OpenNotEnoughPanzerSoul();
			}
			else
			{
				base.StartCoroutine(this.yieldRequestShopExtendCharaInventory());
			}
		}
	}

	/// <summary>
	/// Sends the character-extension request and shows its completion dialog only on a successful
	/// response.
	/// </summary>
	private IEnumerator yieldRequestShopExtendCharaInventory()
	{
		ShopScene scene = SceneBase.Instance as ShopScene;
		if (scene != null)
		{
			scene.RequestShopExtendCharaInventory();
			yield return base.StartCoroutine(scene.RequestWait());
			if (scene.m_SceneParam.m_Response != null && scene.m_SceneParam.m_Response.isSuccess)
			{
				this.m_DialogM1 = this.OpenDialogM(this.m_DialogM1, TextData.GetText("Shop", 100300), TextData.GetText("Shop", 100330), string.Empty, string.Empty, TextData.GetText("System", 10101), null);
				if (scene.m_SceneParam.m_TopVoice != null && scene.m_SceneParam.m_TopVoice.voice_list != null)
				{
					scene.m_SceneParam.m_TopVoice.voice_list.Play(CommonCharaVoiceList.EVoiceType.eShopAction, -1, true, 1f);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Repair slot extension. The increment is fixed at 1 rather than read from server data, so a
	/// max of 3 previews "3" and "4". The cap is tank_repair_extend_max.
	/// </summary>
	public void OnClickButton_RepairEx()
	{
		ShopScene shopScene = SceneBase.Instance as ShopScene;
		int tank_repair_num_max = shopScene.m_ServerData.m_ShopInitData.tank_repair_num_max;
		int tank_repair_extend_max = shopScene.m_ServerData.m_ShopInitData.tank_repair_extend_max;
		int num = 1;
		int tank_repair_extend_vmoney_value = shopScene.m_ServerData.m_ShopInitData.tank_repair_extend_vmoney_value;
		string arg = (tank_repair_num_max + num).ToString();
		if (tank_repair_num_max >= tank_repair_extend_max)
		{
			this.m_DialogM1 = this.OpenDialogM(this.m_DialogM1, TextData.GetText("Shop", 100400), TextData.GetText("Shop", 100440), string.Empty, string.Empty, TextData.GetText("System", 10101), null);
		}
		else
		{
			this.m_DialogM2 = this.OpenDialogM2(this.m_DialogM2, TextData.GetText("Shop", 100400), CMNUtil.StrFormat(TextData.GetText("Shop", 100410), new string[]
			{
				tank_repair_extend_vmoney_value.ToString(),
				num.ToString()
			}), CMNUtil.StrFormat(TextData.GetText("Shop", 100420), new string[]
			{
				tank_repair_num_max.ToString(),
				arg
			}), TextData.GetText("Shop", 100700), new Action<int>(this.OnClickButton_RepairEx_Action));
		}
	}

	/// <summary>
	/// Confirmation for the repair slot. Cap and real_money are checked before the request starts.
	/// </summary>
	private void OnClickButton_RepairEx_Action(int result)
	{
		if (result == 1)
		{
			ShopScene shopScene = SceneBase.Instance as ShopScene;
			int tank_repair_num_max = shopScene.m_ServerData.m_ShopInitData.tank_repair_num_max;
			int tank_repair_extend_max = shopScene.m_ServerData.m_ShopInitData.tank_repair_extend_max;
			int tank_repair_extend_vmoney_value = shopScene.m_ServerData.m_ShopInitData.tank_repair_extend_vmoney_value;
			if (tank_repair_num_max >= tank_repair_extend_max)
			{
				this.m_DialogM1 = this.OpenDialogM(this.m_DialogM1, TextData.GetText("Shop", 100400), TextData.GetText("Shop", 100440), string.Empty, string.Empty, TextData.GetText("System", 10101), null);
			}
			else if (tank_repair_extend_vmoney_value > FrontMenu.GetUserParam().real_money)
			{
				this.OpenNotEnoughPanzerSoul();
			}
			else
			{
				base.StartCoroutine(this.yieldRequestShopExtendTankRepairSlot());
			}
		}
	}

	/// <summary>
	/// Sends the repair-slot request. The completion text is 100430.
	/// </summary>
	private IEnumerator yieldRequestShopExtendTankRepairSlot()
	{
		ShopScene scene = SceneBase.Instance as ShopScene;
		if (scene != null)
		{
			scene.RequestShopExtendTankRepairSlot();
			yield return base.StartCoroutine(scene.RequestWait());
			if (scene.m_SceneParam.m_Response != null && scene.m_SceneParam.m_Response.isSuccess)
			{
				this.m_DialogM1 = this.OpenDialogM(this.m_DialogM1, TextData.GetText("Shop", 100400), TextData.GetText("Shop", 100430), string.Empty, string.Empty, TextData.GetText("System", 10101), null);
				if (scene.m_SceneParam.m_TopVoice != null && scene.m_SceneParam.m_TopVoice.voice_list != null)
				{
					scene.m_SceneParam.m_TopVoice.voice_list.Play(CommonCharaVoiceList.EVoiceType.eShopAction, -1, true, 1f);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Opens the same menu as the Yes choice in the not-enough dialog, without any checks.
	/// </summary>
	public void OnClickButton_PanzerSoul()
	{
		AppScene appScene = SceneBase.Instance as AppScene;
		appScene.OpenMenuAnimWait(1, true, true);
	}

	/// <summary>
	/// Item pack click. It retargets m_TargetItemPack to shop_list[0] whenever the list has
	/// entries. With an empty list, an earlier target is kept, and with none the method returns
	/// before any dialog opens.
	/// </summary>
	public void OnClickButton_ItemPack()
	{
		ShopScene shopScene = SceneBase.Instance as ShopScene;
		if (shopScene.m_ServerData != null && shopScene.m_ServerData.m_ShopInitData != null && shopScene.m_ServerData.m_ShopInitData.shop_list != null && shopScene.m_ServerData.m_ShopInitData.shop_list.Length > 0)
		{
			shopScene.m_SceneParam.m_TargetItemPack = shopScene.m_ServerData.m_ShopInitData.shop_list[0];
		}
		if (shopScene.m_SceneParam.m_TargetItemPack == null)
		{
			return;
		}
		// The name and description fall back to default texts when empty. The price is shown with
		// the category name from AppUtil.
		string arg = (!string.IsNullOrEmpty(shopScene.m_SceneParam.m_TargetItemPack.name)) ? shopScene.m_SceneParam.m_TargetItemPack.name : TextData.GetText("Shop", 101110);
		string arg2 = (!string.IsNullOrEmpty(shopScene.m_SceneParam.m_TargetItemPack.description)) ? shopScene.m_SceneParam.m_TargetItemPack.description : TextData.GetText("Shop", 101102);
		string categoryName = AppUtil.GetCategoryName(shopScene.m_SceneParam.m_TargetItemPack.price_category);
		string text = shopScene.m_SceneParam.m_TargetItemPack.price_num.ToString();
		// Prices in categories 200, 201 and 202 get an extra suffix from the Gacha text table
		// appended to the number.
		if (shopScene.m_SceneParam.m_TargetItemPack.price_category == 200 || shopScene.m_SceneParam.m_TargetItemPack.price_category == 201 || shopScene.m_SceneParam.m_TargetItemPack.price_category == 202)
		{
			text += TextData.GetText("Gacha", 170002);
		}
		string messNotice = CMNUtil.StrFormat(TextData.GetText("Shop", 101100), new string[]
		{
			arg
		});
		string mess = CMNUtil.StrFormat(TextData.GetText("Shop", 101101), new string[]
		{
			categoryName,
			text,
			arg
		});
		// Only category 201 adds a further notice line. Every other category passes an empty
		// string.
		string mess2 = (shopScene.m_SceneParam.m_TargetItemPack.price_category != 201) ? string.Empty : TextData.GetText("Shop", 101103);
		// The formatted name is the dialog title, the price line is the first message, the
		// description the second, and mess2 becomes the notice.
		this.m_DialogM2 = this.OpenDialogM2(this.m_DialogM2, messNotice, mess, arg2, mess2, new Action<int>(this.OnClickButton_ItemPack_Action));
	}

	/// <summary>
	/// Cancelling clears m_TargetItemPack. On Yes the target stays set until
	/// yieldRequestShopBuyEventShop clears it.
	/// </summary>
	private void OnClickButton_ItemPack_Action(int result)
	{
		ShopScene shopScene = SceneBase.Instance as ShopScene;
		if (result == 1)
		{
			if (shopScene.m_SceneParam.m_TargetItemPack != null)
			{
				bool flag = false;
				// Picks the balance that matches the price category: 200 total vmoney, 201 charge,
				// 202 free, 101 game_money, 102 friend_point. A balance equal to the price counts
				// as enough. For example, price_num 300 against vmoney_charge 250 in category 201
				// leaves flag false. Any category not listed also leaves flag false.
				switch (shopScene.m_SceneParam.m_TargetItemPack.price_category)
				{
				case 200:
					flag = (shopScene.m_ServerData.m_ShopInitData.vmoney_data.vmoney_total >= shopScene.m_SceneParam.m_TargetItemPack.price_num);
					break;
				case 201:
					flag = (shopScene.m_ServerData.m_ShopInitData.vmoney_data.vmoney_charge >= shopScene.m_SceneParam.m_TargetItemPack.price_num);
					break;
				case 202:
					flag = (shopScene.m_ServerData.m_ShopInitData.vmoney_data.vmoney_free >= shopScene.m_SceneParam.m_TargetItemPack.price_num);
					break;
				case 101:
					flag = (shopScene.m_ServerData.m_ShopInitData.user_data.game_money >= shopScene.m_SceneParam.m_TargetItemPack.price_num);
					break;
				case 102:
					flag = (shopScene.m_ServerData.m_ShopInitData.user_data.friend_point >= shopScene.m_SceneParam.m_TargetItemPack.price_num);
					break;
				}
				if (!flag)
				{
					// Shortfalls in 200 and 201 open the purchase dialog. Shortfalls in 202, 101
					// and 102 open the category-named dialog. An unlisted category opens neither,
					// so the click ends with no feedback.
					switch (shopScene.m_SceneParam.m_TargetItemPack.price_category)
					{
					case 200:
					case 201:
						this.OpenNotEnoughPanzerSoul();
						break;
					case 202:
					case 101:
					case 102:
						this.OpenNotEnoughItem(shopScene.m_SceneParam.m_TargetItemPack.price_category);
						break;
					}
				}
				else
				{
					// Each counter starts as 0 of 1. It only takes real counts when need_num_check
					// is set and the pack contains items with the matching ids.
					NumMax num = new NumMax(0, 1);
					NumMax num2 = new NumMax(0, 1);
					NumMax num3 = new NumMax(0, 1);
					if (shopScene.m_SceneParam.m_TargetItemPack.need_num_check)
					{
						if (shopScene.m_SceneParam.m_TargetItemPack.GetItemNum(401) > 0)
						{
							num.num = shopScene.m_ServerData.m_ShopInitData.card_manage.card_num;
							num.max = shopScene.m_ServerData.m_ShopInitData.card_manage.card_num_max;
						}
						if (shopScene.m_SceneParam.m_TargetItemPack.GetItemNum(501) > 0)
						{
							num2.num = shopScene.m_ServerData.m_ShopInitData.tank_manage.tank_num;
							num2.max = shopScene.m_ServerData.m_ShopInitData.tank_manage.tank_num_max;
						}
						if (shopScene.m_SceneParam.m_TargetItemPack.GetItemNum(504) > 0 || shopScene.m_SceneParam.m_TargetItemPack.GetItemNum(503) > 0 || shopScene.m_SceneParam.m_TargetItemPack.GetItemNum(504) > 0)
						{
							num3.num = shopScene.m_ServerData.m_ShopInitData.tank_manage.parts_num;
							num3.max = shopScene.m_ServerData.m_ShopInitData.tank_manage.parts_num_max;
						}
					}
					// The buy request starts either when the pack needs no count check or when
					// CheckNumOver returns false. A true result stops the purchase here.
					if (!shopScene.m_SceneParam.m_TargetItemPack.need_num_check || !AppUtil.CheckNumOver(this.m_NumOverDialog, num, num2, num3, true, AppDialog.EDialogType.eYesNoClose))
					{
						base.StartCoroutine(this.yieldRequestShopBuyEventShop(shopScene.m_SceneParam.m_TargetItemPack.event_id));
					}
				}
			}
		}
		else
		{
			shopScene.m_SceneParam.m_TargetItemPack = null;
		}
	}

	/// <summary>
	/// Sends the event-shop purchase and waits for it to finish. On success it reports the pack
	/// name, plays the voice and updates the button from the pack's isEnableCount.
	/// </summary>
	private IEnumerator yieldRequestShopBuyEventShop(int _event_id)
	{
		ShopScene scene = SceneBase.Instance as ShopScene;
		if (scene != null)
		{
			scene.RequestShopBuyEventShop(_event_id);
			yield return base.StartCoroutine(scene.RequestWait());
			if (scene.m_SceneParam.m_Response != null && scene.m_SceneParam.m_Response.isSuccess)
			{
				// Falls back to the default pack name when the target is gone or its name is
				// empty.
				string arg = TextData.GetText("Shop", 101110);
				if (scene.m_SceneParam.m_TargetItemPack != null && !string.IsNullOrEmpty(scene.m_SceneParam.m_TargetItemPack.name))
				{
					arg = scene.m_SceneParam.m_TargetItemPack.name;
				}
				this.m_DialogM1 = this.OpenDialogM(this.m_DialogM1, CMNUtil.StrFormat(TextData.GetText("Shop", 101120), new string[]
				{
					arg
				}), TextData.GetText("Shop", 101121), string.Empty, string.Empty, TextData.GetText("System", 10101), null);
				if (scene.m_SceneParam.m_TopVoice != null && scene.m_SceneParam.m_TopVoice.voice_list != null)
				{
					scene.m_SceneParam.m_TopVoice.voice_list.Play(CommonCharaVoiceList.EVoiceType.eShopAction, -1, true, 1f);
				}
				if (scene.m_SceneParam.m_TargetItemPack != null)
				{
					this.SetEnableItemPackButton(scene.m_SceneParam.m_TargetItemPack.isEnableCount);
				}
			}
			// The target is cleared whether the request succeeded or failed, so the next click
			// always rebuilds it from shop_list.
			scene.m_SceneParam.m_TargetItemPack = null;
		}
		yield break;
	}

	/// <summary>
	/// Each reference is null-checked so unassigned inspector fields are skipped. The enable and
	/// disable objects always receive opposite states, and the button's isEnabled follows the
	/// enable state.
	/// </summary>
	private void SetEnableItemPackButton(bool _enable)
	{
		if (this.m_ItemPackEnableObj != null)
		{
			this.m_ItemPackEnableObj.SafeActive(_enable);
		}
		if (this.m_ItemPackDisableObj != null)
		{
			this.m_ItemPackDisableObj.SafeActive(!_enable);
		}
		if (this.m_ItemPackButton != null)
		{
			this.m_ItemPackButton.isEnabled = _enable;
		}
	}

	/// <summary>
	/// Creates a Yes/No dialog only when none is passed in. It is parented under the UI camera's
	/// "Panel" child, or under null when there is no camera. Every call resets the texts, the
	/// callback and both button labels before opening. The caller stores the returned dialog for
	/// reuse.
	/// </summary>
	public AppDialog OpenDialogM2(AppDialog dialog, string title, string mess1, string mess2 = "", string messNotice = "", Action<int> func = null)
	{
		if (dialog == null)
		{
			Camera camera = SceneBase.Instance.UICamera();
			dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eYesNo, "DialogWindowYesNo", (!(camera != null)) ? null : camera.transform.Find("Panel"));
		}
		dialog.SetDataNotice(title, mess1, mess2, messNotice, null);
		dialog.ButtonFunction = func;
		dialog.SetButtonText(TextData.GetText("System", 10100), TextData.GetText("System", 10103));
		dialog.Open();
		return dialog;
	}

	/// <summary>
	/// One-button counterpart of OpenDialogM2, using the OK dialog type. messButton labels the
	/// single button and the second label is null. The callback is set after the texts.
	/// </summary>
	public AppDialog OpenDialogM(AppDialog dialog, string title, string mess1, string mess2 = "", string messNotice = "", string messButton = "", Action<int> func = null)
	{
		if (dialog == null)
		{
			Camera camera = SceneBase.Instance.UICamera();
			dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "DialogWindowYesNo", (!(camera != null)) ? null : camera.transform.Find("Panel"));
		}
		dialog.SetDataNotice(title, mess1, mess2, messNotice, null);
		dialog.SetButtonText(messButton, null);
		dialog.ButtonFunction = func;
		dialog.Open();
		return dialog;
	}
}
