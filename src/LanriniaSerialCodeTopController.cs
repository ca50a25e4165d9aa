/*
 * Popup for entering a serial code. SetData clears the code label and fills the title, button text
 * and message; OnOkClick passes the code label's text to the callback set through ButtonFunction,
 * or does nothing if none is set. Update hides the message label while the window is opening or
 * closing. SetTextureAsChara sizes the character texture for its type, then ties height to width
 * and narrows it to 220 before loading.
 */
using UnityEngine;
using System;

public class LanriniaSerialCodeTopController : WindowBase, IWindowController
{
	[DisplayName("Title")]
	[SerializeField]
	private UILabel TitleLabel;
	[DisplayName("Message")]
	[SerializeField]
	private UILabel MessageLabel;
	[DisplayName("Chara texture")]
	[SerializeField]
	private UITexture CharaTexture;
	[ SerializeField ]
	[DisplayName("Button")]
	private UILabel ButtonLabel;
	[DisplayName("Explain Scroll View")]
	[SerializeField]
	private CMNUIScrollView m_ExplainScrollView;
	[DisplayName("Serial code value")]
	[SerializeField]
	private UILabel SerialCodeLabel;
	[DisplayName("Serial code input")]
	[SerializeField]
	private UIInput SerialCodeInput;
	private Action<string> m_ButtonFunction;

	//POPUPの中身のプロパティ
	public CMNUIScrollView ExplainScrollView{
		get{return m_ExplainScrollView;}
	}
	public Texture MessageTexture
	{
		get { return CharaTexture != null ? CharaTexture.mainTexture : null; }
		set { this.CharaTexture.mainTexture = value; }
	}
	public UITexture MessageTextureObj{
		get{return this.CharaTexture;}
	}
	public Action<string> ButtonFunction{
		set{m_ButtonFunction = value;}
	}

	public void Enable() {
		this.gameObject.SetActive(true);
	}

	public void Disable() {
		this.gameObject.SetActive(false);
	}
	public void Update() {
		var isTransitioning = (this.m_Opening || this.m_Closing);
		this.MessageLabel.gameObject.SafeActive(!isTransitioning);
	}
	public void SetData(string title, string message, string buttonText)
	{
		this.ClearSerialCode();
		this.TitleLabel.SafeText(title);
		this.ButtonLabel.SafeText(buttonText);
		this.SetMessage (message);
	}
	public void SetMessage(string message)
	{
		this.MessageLabel.SafeText (message);
	}
	public void ClearSerialCode()
	{
		this.SerialCodeLabel.text = string.Empty;
	}
	public void SetTextureAsChara(string resource, LantaTec.ECharaTextureType type, string resType)
	{
		// Aspect ratio is freed first, so width and height can be set independently.
		this.CharaTexture.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		switch (type) {
		case LantaTec.ECharaTextureType.eCutInL:
		case LantaTec.ECharaTextureType.eCutInR:
			{
				this.CharaTexture.width = 384;
				this.CharaTexture.height = 384;
				break;
			}
		case LantaTec.ECharaTextureType.eFIconL:
		case LantaTec.ECharaTextureType.eFIconR:
			{
				this.CharaTexture.width = 256;
				this.CharaTexture.height = 256;
				break;
			}
		case LantaTec.ECharaTextureType.eFull:
			{
				this.CharaTexture.width = 384;
				this.CharaTexture.height = 960;
				break;
			}
		default:
			this.CharaTexture.width = 384;
			this.CharaTexture.height = 960;
			break;
		}
		// With BasedOnWidth the height follows the width, so setting width 220 on an eFull texture
		// sized 384 by 960 gives a height of 550.
		this.CharaTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		this.CharaTexture.width = 220;
		AppUtil.ChangeCharaTexture(this.CharaTexture, resource, type, resType);
	}
	public void OnClickClose()
	{
		this.Close();
	}
	public void OnOkClick()
	{
		if (m_ButtonFunction != null) {
			// Sends SerialCodeLabel's text, not the SerialCodeInput value; ClearSerialCode empties
			// it on each SetData.
			m_ButtonFunction (SerialCodeLabel.text);
		}
	}
}
