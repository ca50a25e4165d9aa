/*
 * Controls the top header: a caption with a back button, the user info, and a limited-quest event
 * button shown in an active or a not-ready form. The caption and the user info play their
 * Animation only when they go from inactive to active, one frame after activation.
 * SetLimitedQuestButton stores the event button state, and EnableUserInfo reapplies it. Disabling
 * user info hides both event buttons without clearing that stored state.
 */
using UnityEngine;
using System.Collections;
using System;
using DrariLia;

/// <summary>
/// Header画面のコントローラークラス
/// </summary>
public class HeaderController : WindowBase, IWindowController {
	
	//メンバ変数
	[SerializeField][DisplayName("初期位置")]
	private Vector3 m_InitPosition = new Vector3(0, 320, 0);

	[SerializeField][DisplayName("タイトル")]
	private UILabel title;					//タイトルのラベル
	[SerializeField][DisplayName("見出し")]
	private GameObject m_ObjCaption;				//各シーンの見出しなど
	private Animation m_ObjCaptionAnim; // アニメーション

	[SerializeField][DisplayName("イベントボタン(開催中)")]
	private GameObject m_ObjEventActiveButton;		//開催中のイベントボタン.
	[SerializeField][DisplayName("イベントボタン(準備中)")]
	private GameObject m_ObjEventDesableButton;		//準備中のイベントボタン.
	[SerializeField][DisplayName("イベントボタンUIButton")]
	private UIButton m_LimitedQuestButton;									//イベントボタンのUIButton.

	[SerializeField][DisplayName("ユーザ情報")]
	private UserInfoController m_CtrlUserInfo;		//ユーザ情報（ライフ・体力）
	private Animation m_UserInfoAnim;				// アニメーション

	[SerializeField][DisplayName("戻るボタンオブジェ")]
	private GameObject m_ObjBackButton;				//戻るボタン

	/// <summary>
	/// When set, this action replaces the default history back in OnClickButtonBack, and it stays
	/// in effect until another value, including null, is assigned.
	/// </summary>
	private Action m_ButtonBackFunction;			//戻るボタンが押下された時に実行する関数(unity標準機能で決められていない動作を行う場合, ParamListで指定を行う)

	private bool m_IsEnableEventButton;

	public string Title {
		set { title.SafeText(value); }
	}

	public GameObject ObjBackButton {
		get { return m_ObjBackButton; }
	}

	public Action ButtonBackFunction {
		set { m_ButtonBackFunction = value; }
	}

	/// <summary>
	/// headerコントローラーの初期化
	/// </summary>
	public override void Awake() {
		// positionの設定
		transform.localPosition = this.m_InitPosition;

		// NOTE: アニメの取得タイミング(できる限り早めの方がいいので・・・)
		if (this.m_ObjCaption != null) {
			// Animations are cached once here; a caption or user info without an Animation
			// component simply skips playback.
			this.m_ObjCaptionAnim = this.m_ObjCaption.GetComponent<Animation>();
		}
		if (this.m_CtrlUserInfo != null) {
			this.m_UserInfoAnim = this.m_CtrlUserInfo.gameObject.GetComponent<Animation>();
		}
	}

	/// <summary>
	/// この画面の表示
	/// </summary>
	public void Enable() {
		this.gameObject.SetActive(true);
	}

	/// <summary>
	/// この画面の非表示
	/// </summary>
	public void Disable() {
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Captionの有効化
	/// </summary>
	public void EnableCaption() {
		// Only a caption that was inactive before this call animates, so repeated calls do not
		// restart the animation.
		var active = m_ObjCaption.activeSelf == false ? true : false;
		m_ObjCaption.SafeActive(true);
		if (m_ObjCaptionAnim != null && active) {
			StartCoroutine(this.yieldPlayCaptionAnim());
		}

		// The back button is hidden on the Mypage scene and shown on every other scene.
		m_ObjBackButton.SafeActive(AppScene.ActiveSceneName != "Mypage");
	}

	private IEnumerator yieldPlayCaptionAnim() {
		yield return null; // NOTE: GameObject有効になった後じゃないとアニメが動かない(Unityのバグ)
		if (m_ObjCaptionAnim != null) {
			m_ObjCaptionAnim.Play();
		}
	}

	/// <summary>
	/// Captionの無効化
	/// </summary>
	public void DisableCaption() {
		m_ObjCaption.SafeActive(false);
	}

	/// <summary>
	/// ユーザ情報の有効
	/// </summary>
	public void EnableUserInfo() {
		//一緒に呼ばれるイベントボタン(開催中表示)もアクティブづけしてやる
		SetLimitedQuestButton(this.m_IsEnableEventButton);

		// Same rule as the caption: the animation starts only when the user info object was
		// inactive before Enable.
		if (m_CtrlUserInfo != null) {
			var active = m_CtrlUserInfo.gameObject.activeSelf == false ? true : false;
			// アニメーション
			m_CtrlUserInfo.Enable();
			if (active) {
				this.StartCoroutine(this.yieldPlayUserInfoAnim());
			}
		}
	}

	private IEnumerator yieldPlayUserInfoAnim() {
		yield return null; // NOTE: GameObject有効になった後じゃないとアニメが動かない(Unityのバグ)
		if (m_UserInfoAnim != null) {
			m_UserInfoAnim.Play();
		}
	}

	/// <summary>
	/// ユーザ情報の無効
	/// </summary>
	public void DisableUserInfo() {
		// Leaves m_IsEnableEventButton unchanged, so the next EnableUserInfo restores the same
		// event button state.
		m_LimitedQuestButton.isEnabled = false;
		m_ObjEventActiveButton.SafeActive(false);							//開催中のイベントボタンの非表示.
		m_ObjEventDesableButton.SafeActive(false);							//準備中のイベントボタンの非表示.

		if (m_CtrlUserInfo != null) {
			m_CtrlUserInfo.Disable();
		}
	}

	/// <summary>
	/// イベントボタンの有効化.
	/// </summary>
	public void SetLimitedQuestButton(bool _enable) {
		// The not-ready and active buttons always take opposite states, and touch input follows
		// the active one.
		m_ObjEventDesableButton.SafeActive(!_enable);						//準備中ボタン
		m_ObjEventActiveButton.SafeActive(_enable);							//開催中ボタン
		m_LimitedQuestButton.isEnabled = _enable;							//イベントボタンのタッチ

		m_IsEnableEventButton = _enable;									//FrontMenuからのリクエストしてきた時
	}

	/// <summary>
	/// 戻るボタンの有効化
	/// </summary>
	public void EnableBackButton() {
		m_ObjBackButton.SafeActive(true);
	}

	/// <summary>
	/// 戻るボタンが生成された時にオブジェクトを保持する
	/// </summary>
	public void OnCreateBackButton(LinkPrefab.SendParam _param) {
		// Replaces the serialized back button with the linked instance, so later show and hide
		// calls act on it.
		m_ObjBackButton = _param.gmo;
	}

	/// <summary>
	/// 戻るボタンの無効化
	/// </summary>
	public void DisableBackButton() {
		m_ObjBackButton.SafeActive(false);
	}

	/// <summary>
	/// 開催中クエストボタンを押したときに実行されるメソッド
	/// </summary>
	public void OnClickButtonEvnet() {
		// Opens the limited quest scene with a quest parameter flagged as limited.
		var questCtrlParam = new QuestScene.QuestCtrlParam();
		questCtrlParam.limited = true;
		var _schemeParam = new AppScene.SceneParam(0, questCtrlParam);
		SceneBase.Instance.ChangeScene("Quest_Limited", _schemeParam);
	}

	/// <summary>
	/// 戻るボタンを押したときに実行されるメソッド
	/// </summary>
	/// <param name="value">Value.</param>
	public void OnClickButtonBack(object value) {
		if (m_ButtonBackFunction != null) {
			m_ButtonBackFunction();
		}
		else {
			SceneBase.Instance.ChangeBackHistory();
		}
	}

	/// <summary>
	/// ユーザパラメータのセッター.
	/// </summary>
	public void SetUserParam(LantaTec.UserParamData _param) {
		if (m_CtrlUserInfo != null) {
			m_CtrlUserInfo.SetData(_param);
		}
	}

	/// <summary>
	/// ユーザパラメータのゲッター.
	/// </summary>
	public LantaTec.UserParamData GetUserParam() {
		// Returns null when no user info controller is assigned; FrontMenu.SwitchDisplayHeader
		// treats null as missing data and sends an init request.
		LantaTec.UserParamData _result = null;
		if (m_CtrlUserInfo != null) {
			_result = m_CtrlUserInfo.UserParam;
		}
		return _result;
	}

	/// <summary>
	/// ユーザーパラメータコントローラーのゲッター.
	/// </summary>
	public UserInfoController GetUserParamController() {
		return m_CtrlUserInfo;
	}
}
