/*
 * Builds and drives a modal message dialog on top of WindowBase. CreateDialog loads one of five
 * frame prefabs by size and instantiates it. It adds a half-transparent black background and
 * creates the OK, Yes/No or Yes/No/Close buttons from LinkPrefab entries held in a name-keyed
 * table. Callers then fill in text through SetData or SetDataNotice, which call CalcSize; CalcSize
 * first restores every widget to the loaded prefab's layout, then grows or shrinks the frame and
 * shifts labels and buttons by the extra lines each label prints. A click passes YES, NO or CLOSE
 * to one callback and, with auto-close on, locks the buttons and closes the window; a push flag
 * keeps clicks ignored after creation and after each Reset until OnOpen runs.
 */
using System;
using System.Collections;
using UnityEngine;
using LantaTec;

/*ダイアログコード
  */
public class AppDialog : WindowBase
{
	/// <summary>
	/// Picks the prefab in CreateDialog; eScroll and eScrollImage also make CalcSize skip its
	/// layout pass. eL has no case of its own and takes the default branch.
	/// </summary>
	public enum EDialogSize
	{
		eS,
		eM,
		eL,
		eScroll,
		eScrollImage,
	}

	/// <summary>
	/// Decides which buttons CreateButton shows and which ones SetButtonText labels.
	/// </summary>
	public enum EDialogType
	{
		eOk,
		eYesNo,
		eYesNoClose,
	}

	/// <summary>
	/// Result codes passed to the button callback; the enums below reuse these values, so an int
	/// result can be cast to any of them.
	/// </summary>
	public const int YES = 1;
	public const int NO = 0;
	public const int CLOSE = 2;

	// ButtonFunction に渡るボタンの値
	public enum ButtonType { No = NO, Yes = YES, Close = CLOSE }
	public enum EButtonResult { eNo = NO, eYes = YES, eClose = CLOSE }
	public enum EButtonType { eOk = YES }
	public enum EResult { eNo = NO, eYes = YES, eClose = CLOSE }
	public enum EDialogResult { eNo = NO, eYes = YES, eClose = CLOSE }

	[DisplayName("タイトル")][SerializeField]private UILabel		m_LabelTitle;
	[DisplayName("メッセージ1")][SerializeField]private UILabel		m_LabelMessage1;
	[DisplayName("メッセージ2")][SerializeField]private UILabel		m_LabelMessage2;
	[DisplayName("注意文ラベル")][SerializeField]private UILabel		m_LabelMessageNotice;
	[DisplayName("Message Texture")][SerializeField]private UITexture		m_MessageTexture;
	[DisplayName("Explain Scroll View")][SerializeField]private CMNUIScrollView m_ExplainScrollView;

	[DisplayName("ボタン親")][SerializeField]private GameObject	m_ButtonParent;
	[DisplayName("閉じるボタン親")][SerializeField]private GameObject	m_CloseButtonParent;

	[DisplayName("背景")][SerializeField]private UISprite		m_BG;
	[DisplayName("フレーム")][SerializeField]private UISprite		m_Frame;
	[DisplayName("タイトル背景")][SerializeField]private UISprite		m_TitleBG;
	[DisplayName("背景フィルタ")][SerializeField]private UISprite		m_FilterBG;

	/// <summary>
	/// Extra spacing that CalcSize removes, together with the font height, when message 1 or
	/// message 2 is empty.
	/// </summary>
	[DisplayName("mess1 or mess2がない時のオフセット幅")][SerializeField]private int m_MessOffset = 4;
	/// <summary>
	/// Same role as m_MessOffset, for an empty notice label.
	/// </summary>
	[DisplayName("警告文がない時のオフセット幅")][SerializeField]private int m_NoticeOffset = 8;

	/// <summary>
	/// Single result callback; setting ButtonFunction again replaces the previous one.
	/// </summary>
	private Action<int>		m_ButtonFunction = null;
	private EDialogSize		m_DialogSize;
	private EDialogType		m_DialogType;
	private GameObject		m_ObjButtonCenter;	// OKボタン.
	private GameObject		m_ObjButtonLeft;	// はいボタン.
	private GameObject		m_ObjButtonRight;	// いいえボタン.
	private GameObject		m_ObjButtonClose;	// とじるボタン.
	/// <summary>
	/// Component on the loaded prefab asset rather than on the instance; Reset copies positions and
	/// sizes from it, so it must be set (CreateDialog does this) before Reset or CalcSize runs.
	/// </summary>
	private AppDialog		m_Resources;

	/// <summary>
	/// LinkPrefab entries keyed by GetPrefabName(); a second entry with the same name replaces the
	/// first.
	/// </summary>
	private Hashtable       m_LinkPrefab = new Hashtable();

	/// <summary>
	/// Gates the three click handlers; false after CreateDialog and after each Reset until OnOpen
	/// sets it back.
	/// </summary>
	bool m_ButtonPushEnable = true;

	/// <summary>
	/// When true, a click locks the buttons and closes the dialog after the callback; when false
	/// the dialog stays open and the buttons stay live, so the callback can fire again.
	/// </summary>
	bool m_AutoClose = true;

	/* ------------------------------------------------------------
	 * プロパティ.
	 */
	public string Title
	{
		get { return m_LabelTitle != null ? m_LabelTitle.text : string.Empty; }
		set { m_LabelTitle.SafeText(value); }
	}

	public string Message
	{
		get { return m_LabelMessage1 != null ? m_LabelMessage1.text : string.Empty; }
		set { m_LabelMessage1.SafeText(value); }
	}

	public string Message2
	{
		get { return m_LabelMessage2 != null ? m_LabelMessage2.text : string.Empty; }
		set { m_LabelMessage2.SafeText(value); }
	}

	public string MessageNotice
	{
		get { return m_LabelMessageNotice != null ? m_LabelMessageNotice.text : string.Empty; }
		set { m_LabelMessageNotice.SafeText(value); }
	}

	public Texture MessageTexture
	{
		get { return m_MessageTexture != null ? m_MessageTexture.mainTexture : null; }
		set { m_MessageTexture.mainTexture = value; }
	}

	public UITexture MessageTextureObj
	{
		get { return m_MessageTexture; }
	}
	
	public CMNUIScrollView ExplainScrollView
	{
		get { return m_ExplainScrollView; }
	}

	/// <summary>
	/// Write-only; the click handlers read the stored callback.
	/// </summary>
	public Action<int> ButtonFunction
	{
		set { m_ButtonFunction = value; }
	}

	public GameObject ObjButtonCenter
	{
		get { return m_ObjButtonCenter; }
	}

	public GameObject ObjButtonLeft
	{
		get { return m_ObjButtonLeft; }
	}

	public GameObject ObjButtonRight
	{
		get { return m_ObjButtonRight; }
	}

	public GameObject ObjButtonClose
	{
		get { return m_ObjButtonClose; }
	}

	public bool AutoClose
	{
		set{ m_AutoClose = value;}
		get { return this.m_AutoClose; }
	}

	/* ------------------------------------------------------------
	 * メソッド.
	 */

	// ボタン押下.
	public void OnClickButtonYes()
	{
		// Colliders and the push flag are switched off before the callback runs, so a second tap
		// during the close is ignored; Close comes after the callback, so the callback still sees
		// the open dialog.
		if(m_ButtonPushEnable)
		{
			if(m_AutoClose)
			SetButtonActive(false, false);
			if (m_ButtonFunction != null)
			{
				m_ButtonFunction.Invoke(YES);
			}
			if(m_AutoClose)
			Close();
		}
	}

	// ボタン押下.
	public void OnClickButtonNo()
	{
		// Same order as the Yes handler, passing NO (0).
		if(m_ButtonPushEnable)
		{
			if(m_AutoClose)
			SetButtonActive(false, false);

			if (m_ButtonFunction != null)
			{
				m_ButtonFunction.Invoke(NO);
			}
			if(m_AutoClose)
			Close();
		}
	}

	// ボタン押下.
	public void OnClickButtonClose()
	{
		// Same order, passing CLOSE (2); only the eYesNoClose type shows this button.
		if(m_ButtonPushEnable)
		{
			if(m_AutoClose)
			SetButtonActive(false, false);
			if (m_ButtonFunction != null)
			{
				m_ButtonFunction.Invoke(CLOSE);
			}
			if(m_AutoClose)
			Close();
		}
	}

	/// <summary>
	/// pushEnable gates the click handlers in code, while boxEnable switches the BoxCollider on
	/// each button; a button or collider not yet created is skipped. CreateDialog and Reset use
	/// (false, true), leaving buttons touchable but ignored, while the click handlers use (false,
	/// false).
	/// </summary>
	public void SetButtonActive(bool pushEnable, bool boxEnable)
	{
		m_ButtonPushEnable = pushEnable;

		if (m_ObjButtonCenter != null)
		{
			BoxCollider box = m_ObjButtonCenter.GetComponent<BoxCollider>();
			if (box != null)
			{
				box.enabled = boxEnable;
			}
		}
		if (m_ObjButtonLeft != null)
		{
			BoxCollider box = m_ObjButtonLeft.GetComponent<BoxCollider>();
			if (box != null)
			{
				box.enabled = boxEnable;
			}
		}
		if (m_ObjButtonRight != null)
		{
			BoxCollider box = m_ObjButtonRight.GetComponent<BoxCollider>();
			if (box != null)
			{
				box.enabled = boxEnable;
			}
		}
		if (m_ObjButtonClose != null)
		{
			BoxCollider box = m_ObjButtonClose.GetComponent<BoxCollider>();
			if (box != null)
			{
				box.enabled = boxEnable;
			}
		}
	}

	/// <summary>
	/// Returns null when the prefab cannot be loaded or the instance has no AppDialog; in those
	/// cases no buttons or background are made.
	/// </summary>
	public static AppDialog CreateDialog(EDialogSize sizeType, EDialogType type, string name, Transform trans = null)
	{
		AppDialog dialog = null;

		// ダイアログプレハブ生成.
		string prefab = "Prefabs/Dialog/";
		switch (sizeType)
		{
		case EDialogSize.eScrollImage:
			prefab += "DialogWindowScrollListImage";
			break;
		case EDialogSize.eScroll:
			prefab += "DialogWindowScrollList";
			break;
		case EDialogSize.eS:
			prefab += "DialogWindowFrameS";
			break;
		case EDialogSize.eM:
			prefab += "DialogWindowFrameM";
			break;
		default:
			prefab += "DialogWindowFrameL";
			break;
		}

		GameObject obj = CMNResources.Load(prefab) as GameObject;
		if (obj != null)
		{
			GameObject objbase = Instantiate<GameObject>(obj);
			if (objbase != null)
			{
				// With trans null the dialog goes to the scene root and keeps the prefab's own
				// layer.
				objbase.transform.parent = trans;
				objbase.name = name;
				if (trans != null)
				{
					objbase.SetLayer(trans.gameObject.layer);
				}

				dialog = objbase.GetComponent<AppDialog>();
				if (dialog != null)
				{
					// 背景追加
					GameObject BackObj = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f));
					if (trans != null)
					{
						BackObj.SetLayer(trans.gameObject.layer);
					}
					dialog.BackGround = BackObj;
					// Taken from the asset, not the instance, so Reset has the untouched prefab
					// layout to copy even after CalcSize has moved the instance's widgets.
					dialog.m_Resources = obj.GetComponent<AppDialog>();
				}
			}
		}

		// Size and type are stored before CreateButton, since SetButtonText and CalcSize read them
		// on later calls.
		if (dialog != null)
		{
			dialog.m_DialogSize = sizeType;
			dialog.m_DialogType = type;

			// ダイアログ生成終了までにボタンを作成.
			dialog.CreateButton(type);

			// ボタンを一度無効にしておく.
			dialog.SetButtonActive(false, true);

			// 画面演出後にボタンが押せるよう関数を登録.
			dialog.OpenFunction = dialog.OnOpen;
		}

		return dialog;
	}

	/// <summary>
	/// Reuses buttons already made and only toggles which are active, so calling it again with
	/// another type switches the visible set. Buttons come from GetLinkPrefab by name, so the
	/// matching entries must be registered first; for eOk, CmnButtonDecideAqua is used when
	/// CmnButtonDecide is not registered.
	/// </summary>
	public void CreateButton(EDialogType type)
	{
		switch (type)
		{
		case EDialogType.eOk:
			if (m_ObjButtonCenter == null)
			{
				LinkPrefab link = GetLinkPrefab("CmnButtonDecide");
				if(link != null)
				{
					m_ObjButtonCenter = link.Create();
				}
				else
				{
					m_ObjButtonCenter = GetLinkPrefab("CmnButtonDecideAqua").Create();
				}
			}
			m_ObjButtonCenter.SetActive(true);
			if (m_ObjButtonLeft != null)
			{
				m_ObjButtonLeft.SetActive(false);
			}
			if (m_ObjButtonRight != null)
			{
				m_ObjButtonRight.SetActive(false);
			}
			if (m_ObjButtonClose != null)
			{
				m_ObjButtonClose.SetActive(false);
			}
			break;

		case EDialogType.eYesNo:
			if (m_ObjButtonCenter != null)
			{
				m_ObjButtonCenter.SetActive(false);
			}
			if (m_ObjButtonLeft == null)
			{
				m_ObjButtonLeft = this.GetLinkPrefab("CmnButtonYes").Create();
			}
			m_ObjButtonLeft.SetActive(true);
			if (m_ObjButtonRight == null)
			{
				m_ObjButtonRight = this.GetLinkPrefab("CmnButtonNo").Create();
			}
			m_ObjButtonRight.SetActive(true);
			if(m_ObjButtonClose != null)
			{
				m_ObjButtonClose.SetActive(false);
			}
			break;

		case EDialogType.eYesNoClose:
			if (m_ObjButtonCenter != null)
			{
				m_ObjButtonCenter.SetActive(false);
			}
			if (m_ObjButtonLeft == null)
			{
				m_ObjButtonLeft = GetLinkPrefab("CmnButtonYes").Create();
			}
			m_ObjButtonLeft.SetActive(true);
			if (m_ObjButtonRight == null)
			{
				m_ObjButtonRight = GetLinkPrefab("CmnButtonNo").Create();
			}
			m_ObjButtonRight.SetActive(true);
			if (m_ObjButtonClose == null)
			{
				m_ObjButtonClose = GetLinkPrefab("CmnButtonClose").Create();
			}
			m_ObjButtonClose.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Assigned as OpenFunction by CreateDialog; it only reopens the push gate, because
	/// CreateDialog already left the colliders enabled.
	/// </summary>
	public void OnOpen()
	{
		m_ButtonPushEnable = true;
	}

	/// <summary>
	/// Sets one message and clears message 2 and the notice, so CalcSize collapses their space. The
	/// message is wrapped in an NGUI color tag over the white label color; because of the tag, an
	/// empty mess still gives non-empty label text and CalcSize keeps its line. CalcSize also runs
	/// Reset, which closes the push gate until OnOpen is called again.
	/// </summary>
	public void SetData(string title, string mess, Transform trans = null)
	{
		if (m_LabelMessage1 != null)
		{
			m_LabelMessage1.color = Color.white;
		}
		if (m_LabelMessage2 != null)
		{
			m_LabelMessage2.color = Color.white;
		}

		if (m_LabelTitle != null)
		{
			m_LabelTitle.SafeText(title);
		}
		if (m_LabelMessage1 != null)
		{
			m_LabelMessage1.SafeText("[414141FF]" + mess + "[-]");
		}
		if (m_LabelMessage2 != null)
		{
			m_LabelMessage2.SafeText(string.Empty);
		}
		if (m_LabelMessageNotice != null)
		{
			m_LabelMessageNotice.SafeText(string.Empty);
		}
		this.CalcSize();
	}

	/// <summary>
	/// Both messages get the same color tag, so neither collapses in CalcSize even when empty; the
	/// notice is cleared.
	/// </summary>
	public void SetData(string title, string mess1, string mess2, Transform trans = null)
	{
		if (m_LabelMessage1 != null)
		{
			m_LabelMessage1.color = Color.white;
		}
		if (m_LabelMessage2 != null)
		{
			m_LabelMessage2.color = Color.white;
		}

		if (m_LabelTitle != null)
		{
			m_LabelTitle.SafeText(title);
		}
		if (m_LabelMessage1 != null)
		{
			m_LabelMessage1.SafeText("[414141FF]" + mess1 + "[-]");
		}
		if (m_LabelMessage2 != null)
		{
			m_LabelMessage2.SafeText("[414141FF]" + mess2 + "[-]");
		}
		if (m_LabelMessageNotice != null)
		{
			m_LabelMessageNotice.SafeText(string.Empty);
		}
		this.CalcSize();
	}

	//注意文付きデータ設定用メソッド.
	public void SetDataNotice(string title, string mess, string messNotice, Transform trans = null)
	{
		// The notice text is set without the color tag, so it keeps the label's own color, and an
		// empty messNotice still collapses the notice space in CalcSize.
		if (m_LabelMessage1 != null)
		{
			m_LabelMessage1.color = Color.white;
		}
		if (m_LabelMessage2 != null)
		{
			m_LabelMessage2.color = Color.white;
		}

		if (m_LabelTitle != null)
		{
			m_LabelTitle.SafeText(title);
		}
		if (m_LabelMessage1 != null)
		{
			m_LabelMessage1.SafeText("[414141FF]" + mess + "[-]");
		}
		if (m_LabelMessage2 != null)
		{
			m_LabelMessage2.SafeText(string.Empty);
		}
		if (m_LabelMessageNotice != null)
		{
			m_LabelMessageNotice.SafeText(messNotice);
		}
		this.CalcSize();
	}
	/// <summary>
	/// Same as the two-message SetData, plus a notice text left untagged.
	/// </summary>
	public void SetDataNotice(string title, string mess1, string mess2, string messNotice, Transform trans = null)
	{
		if (m_LabelMessage1 != null)
		{
			m_LabelMessage1.color = Color.white;
		}
		if (m_LabelMessage2 != null)
		{
			m_LabelMessage2.color = Color.white;
		}

		if (m_LabelTitle != null)
		{
			m_LabelTitle.SafeText(title);
		}
		if (m_LabelMessage1 != null)
		{
			m_LabelMessage1.SafeText("[414141FF]" + mess1 + "[-]");
		}
		if (m_LabelMessage2 != null)
		{
			m_LabelMessage2.SafeText("[414141FF]" + mess2 + "[-]");
		}
		if (m_LabelMessageNotice != null)
		{
			m_LabelMessageNotice.SafeText(messNotice);
		}
		this.CalcSize();
	}

	/// <summary>
	/// Relies on m_DialogType from CreateDialog: eOk puts button1Text on the center button only,
	/// and both Yes/No types put button1Text on the left button and button2Text on the right one.
	/// The close button is never relabeled, and the first UILabel found under each button gets the
	/// text.
	/// </summary>
	public void SetButtonText(string button1Text, string button2Text = null)
	{
		switch (m_DialogType)
		{
		case EDialogType.eOk:
			if (m_ObjButtonCenter != null)
			{
				UILabel label = m_ObjButtonCenter.GetComponentInChildren<UILabel>();
				if (label != null)
				{
					label.SafeText(button1Text);
				}
			}
			break;

		case EDialogType.eYesNo:
		case EDialogType.eYesNoClose:
			if (m_ObjButtonLeft != null)
			{
				UILabel label = m_ObjButtonLeft.GetComponentInChildren<UILabel>();
				if (label != null)
				{
					label.SafeText(button1Text);
				}
			}
			if (m_ObjButtonRight != null)
			{
				UILabel label = m_ObjButtonRight.GetComponentInChildren<UILabel>();
				if (label != null)
				{
					label.SafeText(button2Text);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Restores label, texture and button-parent positions and the BG and frame sizes from the
	/// prefab asset, so CalcSize starts from the original layout instead of adding onto its last
	/// result. TitleBG and FilterBG are not copied because CalcSize sets their Y outright. It ends
	/// by closing the push gate with colliders left on.
	/// </summary>
	public void Reset()
	{
		if (m_LabelTitle != null)
		{
			m_LabelTitle.transform.localPosition = m_Resources.m_LabelTitle.transform.localPosition;
		}
		if (m_LabelMessage1 != null)
		{
			m_LabelMessage1.transform.localPosition = m_Resources.m_LabelMessage1.transform.localPosition;
		}
		if (m_LabelMessage2 != null)
		{
			m_LabelMessage2.transform.localPosition = m_Resources.m_LabelMessage2.transform.localPosition;
		}
		if (m_LabelMessageNotice != null)
		{
			m_LabelMessageNotice.transform.localPosition = m_Resources.m_LabelMessageNotice.transform.localPosition;
		}
		if (m_MessageTexture != null)
		{
			m_MessageTexture.transform.localPosition = m_Resources.m_MessageTexture.transform.localPosition;
		}
		if (m_BG != null)
		{
			m_BG.SetDimensions(m_Resources.m_BG.width, m_Resources.m_BG.height);
			m_BG.transform.localPosition = m_Resources.m_BG.transform.localPosition;
		}
		if (m_Frame != null)
		{
			m_Frame.SetDimensions(m_Resources.m_Frame.width, m_Resources.m_Frame.height);
			m_Frame.transform.localPosition = m_Resources.m_Frame.transform.localPosition;
		}
		if (m_ButtonParent != null)
		{
			m_ButtonParent.transform.localPosition = m_Resources.m_ButtonParent.transform.localPosition;
		}
		if (m_CloseButtonParent != null)
		{
			m_CloseButtonParent.transform.localPosition = m_Resources.m_CloseButtonParent.transform.localPosition;
		}
		this.SetButtonActive(false, true);
	}

	/// <summary>
	/// For each of the title, message 1, message 2 and notice, nowY is the printed height minus one
	/// font line, that is, the extra lines. A filled label adds nowY to the frame height (addY) and
	/// shifts the other up-offsets by half of it. An empty label removes its font size (plus
	/// m_MessOffset or m_NoticeOffset) and shifts the others by half that. All four labels must be
	/// assigned for non-scroll sizes.
	/// </summary>
	public void CalcSize()
	{
		float addY = 0f;
		float nowY = 0f;
		float offset = 0f;

		float mess1Up = 0;
		float mess2Up = 0;
		float noticeUp = 0;
		float buttonUp = 0;

		//一度リセット
		Reset();

		// Scroll frames keep the prefab layout as it is; Reset has still run.
		if (m_DialogSize == EDialogSize.eScroll ||
			m_DialogSize == EDialogSize.eScrollImage)
		{
			return;
		}

		//タイトル、メッセージ1、メッセージ2、補足1

		// タイトル.
		nowY = m_LabelTitle.printedSize.y - m_LabelTitle.fontSize;
		// Example: a one-line title with fontSize 24 prints 24 high, so nowY is 0 and nothing
		// changes. An empty title lowers addY by 24 and raises the messages, notice and buttons by
		// 12; fontSize / 2 is integer division, so 25 gives 12.
		if (String.IsNullOrEmpty(m_LabelTitle.text))
		{
			addY = addY - m_LabelTitle.fontSize;

			mess1Up = mess1Up + m_LabelTitle.fontSize / 2;
			mess2Up = mess2Up + m_LabelTitle.fontSize / 2;
			noticeUp = noticeUp + m_LabelTitle.fontSize / 2;
			buttonUp = buttonUp + m_LabelTitle.fontSize / 2;
		}
		else
		{
			addY = addY + nowY;

			mess1Up = mess1Up - nowY / 2;
			mess2Up = mess2Up - nowY / 2;
			noticeUp = noticeUp - nowY / 2;
			buttonUp = buttonUp - nowY / 2;
		}

		// メッセージ 1.
		nowY = m_LabelMessage1.printedSize.y - m_LabelMessage1.fontSize;
		// Example: message 1 with fontSize 24 printing 72 high gives nowY 48. The frame grows 48,
		// message 1 moves up 24, and message 2, the notice and the buttons move down 24.
		if (String.IsNullOrEmpty(m_LabelMessage1.text))
		{
			addY = addY - m_LabelMessage1.fontSize - m_MessOffset;
			mess2Up = mess2Up + m_LabelMessage1.fontSize / 2 + m_MessOffset;
			noticeUp = noticeUp + m_LabelMessage1.fontSize / 2 + m_MessOffset;
			buttonUp = buttonUp + m_LabelMessage1.fontSize / 2 + m_MessOffset;
		}
		else
		{
			addY = addY + nowY;
			mess1Up = mess1Up + nowY / 2;
			mess2Up = mess2Up - nowY / 2;
			noticeUp = noticeUp - nowY / 2;
			buttonUp = buttonUp - nowY / 2;
		}

		// メッセージ 2.
		nowY = m_LabelMessage2.printedSize.y - m_LabelMessage2.fontSize;
		// An empty message 2 moves message 1 down and the notice and buttons up, each by fontSize
		// / 2 plus m_MessOffset, closing the gap from both sides.
		if (String.IsNullOrEmpty(m_LabelMessage2.text))
		{
			addY = addY - m_LabelMessage2.fontSize - m_MessOffset;
			mess1Up = mess1Up - m_LabelMessage2.fontSize / 2 - m_MessOffset;
			noticeUp = noticeUp + m_LabelMessage2.fontSize / 2 + m_MessOffset;
			buttonUp = buttonUp + m_LabelMessage2.fontSize / 2 + m_MessOffset;
		}
		else
		{
			addY = addY + nowY;
			mess1Up = mess1Up + nowY / 2;
			mess2Up = mess2Up + nowY / 2;
			noticeUp = noticeUp - nowY / 2;
			buttonUp = buttonUp - nowY / 2;
		}

		// 補足 1.
		nowY = m_LabelMessageNotice.printedSize.y - m_LabelMessageNotice.fontSize;
		// Example: an empty notice with fontSize 20 and m_NoticeOffset 8 drops addY by 28, moves
		// both messages down 18 and moves the buttons up 18.
		if (String.IsNullOrEmpty(m_LabelMessageNotice.text))
		{
			addY = addY - m_LabelMessageNotice.fontSize - m_NoticeOffset;
			mess1Up = mess1Up - m_LabelMessageNotice.fontSize / 2 - m_NoticeOffset;
			mess2Up = mess2Up - m_LabelMessageNotice.fontSize / 2 - m_NoticeOffset;
			buttonUp = buttonUp + m_LabelMessageNotice.fontSize / 2 + m_NoticeOffset;
		}
		else
		{
			addY = addY + nowY;
			mess1Up = mess1Up + nowY / 2;
			mess2Up = mess2Up + nowY / 2;
			noticeUp = noticeUp + nowY / 2;
			buttonUp = buttonUp - nowY / 2; 
		}

		// addY is truncated to int for the sprite sizes; BG and Frame were reset first, so the
		// change is applied only once.
		if (m_BG != null)
		{
			m_BG.SetDimensions(m_BG.width, (m_BG.height + (int)addY));
		}
		if (m_Frame != null)
		{
			m_Frame.SetDimensions(m_Frame.width, (m_Frame.height + (int)addY));
		}
		// The title background sits at the top edge of the resized BG plus 2 and the filter at the
		// bottom edge; BG.height / 2 is integer division.
		if (m_TitleBG != null && m_BG != null)
		{
			m_TitleBG.transform.localPosition = new Vector3(m_TitleBG.transform.localPosition.x,
			                                                 m_BG.height / 2 + 2,
			                                                 m_TitleBG.transform.localPosition.z);
		}
		if (m_FilterBG != null && m_BG != null)
		{
			m_FilterBG.transform.localPosition = new Vector3(m_FilterBG.transform.localPosition.x,
			                                                 -(m_BG.height / 2),
			                                                 m_FilterBG.transform.localPosition.z);
		}
		if (m_LabelMessage1 != null)
		{
			m_LabelMessage1.transform.localPosition = new Vector3(m_LabelMessage1.transform.localPosition.x,
			                                                      m_LabelMessage1.transform.localPosition.y + mess1Up,
			                                                      m_LabelMessage1.transform.localPosition.z);
		}
		if (m_LabelMessage2 != null)
		{
			m_LabelMessage2.transform.localPosition = new Vector3(m_LabelMessage2.transform.localPosition.x,
			                                                      m_LabelMessage2.transform.localPosition.y +  mess2Up,
			                                                      m_LabelMessage2.transform.localPosition.z);
		}
		if (m_LabelMessageNotice != null)
		{
			m_LabelMessageNotice.transform.localPosition = new Vector3(m_LabelMessageNotice.transform.localPosition.x,
			                                                           m_LabelMessageNotice.transform.localPosition.y + noticeUp,
			                                                           m_LabelMessageNotice.transform.localPosition.z);
		}
		if (m_ButtonParent != null)
		{
			m_ButtonParent.transform.localPosition = new Vector3(m_ButtonParent.transform.localPosition.x,
			                                                     m_ButtonParent.transform.localPosition.y + buttonUp,
			                                                     m_ButtonParent.transform.localPosition.z);
		}
		// The close-button parent moves by half the height change, truncated to int.
		if (m_CloseButtonParent != null)
		{
			m_CloseButtonParent.transform.localPosition = new Vector3(m_CloseButtonParent.transform.localPosition.x,
			                                                          m_CloseButtonParent.transform.localPosition.y +  (int)(addY / 2),
			                                                          m_CloseButtonParent.transform.localPosition.z);
		}
	}

	/// <summary>
	/// A later entry under the same prefab name replaces the earlier one.
	/// </summary>
	private void AwakeLinkPrefab(LinkPrefab link)
	{
		m_LinkPrefab[link.GetPrefabName()] = link;
	}

	/// <summary>
	/// Returns null for a name never registered, because the Hashtable indexer gives null for a
	/// missing key and the as-cast keeps it null.
	/// </summary>
	public LinkPrefab GetLinkPrefab(string prefabName)
	{
		return m_LinkPrefab[prefabName] as LinkPrefab;
	}

	//画像登録.
	public void SetMessageTextureAsChara(string resource, ECharaTextureType type, string res_type)
	{
		// Sizes are set while the aspect ratio is free, for example 384 by 960 for eFull. The
		// ratio then switches to width-based and the width is fixed at 260, leaving the height to
		// the widget's ratio handling. Types not listed keep their current size before that step.
		m_MessageTexture.keepAspectRatio = UIWidget.AspectRatioSource.Free;

		switch (type)
		{
		case ECharaTextureType.eCutInL:
		case ECharaTextureType.eCutInR:
			m_MessageTexture.width = 384;
			m_MessageTexture.height = 384;
			break;
		case ECharaTextureType.eFIconL:
		case ECharaTextureType.eFIconR:
			m_MessageTexture.width = 256;
			m_MessageTexture.height = 256;
			break;
		case ECharaTextureType.eFull:
			m_MessageTexture.width = 384;
			m_MessageTexture.height = 960;
			break;
		}

		m_MessageTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		m_MessageTexture.width = 260;

		AppUtil.ChangeCharaTexture(m_MessageTexture, resource, type, res_type);
	}

	//ピクセルパーフェクト.
	private IEnumerator MakePixelPerfectAsync(Action onDone)
    {
        // Wait until texture is not null
        float startTime = Time.unscaledTime;
        // Polls once per frame until a texture is assigned; unscaled time keeps the 30-second
        // limit running when Time.timeScale is 0. On timeout neither MakePixelPerfect nor onDone
        // is called. If the texture widget is destroyed, the loop ends and onDone still runs.
        while (m_MessageTexture != null && m_MessageTexture.mainTexture == null)
        {
            if ((Time.unscaledTime - startTime) > 30.0f)
            {
                yield break;
            }
            yield return null;
        }

        if (m_MessageTexture != null)
        {
            m_MessageTexture.MakePixelPerfect();
        }

        if (onDone != null)
        {
            onDone();
        }
    }
}
