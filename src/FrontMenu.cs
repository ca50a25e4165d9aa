/*
 * Holds one header and one footer, instantiated from prefabs in Awake and reached through static
 * helpers on the singleton instance. The static switches show or hide parts of each. Showing user
 * info sends a front-menu init request whenever user data or badge data is missing. Each request
 * raises m_requestCheck, and its response lowers it whether it succeeded or not; RequestWait polls
 * that counter. On resume outside a few excluded scenes, a coroutine locks input, resends the
 * request and unlocks once every pending request has answered.
 */
using UnityEngine;
using DrariLia;
using System.Collections;
using System.Collections.Generic;

public class FrontMenu : CMNBehaviour<FrontMenu> {
	protected HeaderController m_HeaderCtrl;
	protected FooterController m_FooterCtrl;

	/// <summary>
	/// Number of front-menu requests still awaiting a response; RequestWait yields until it reaches
	/// 0, so it also waits for requests started by RequestFrontMenuInit.
	/// </summary>
	private int m_requestCheck = 0;

	public HeaderController Header {
		get { return m_HeaderCtrl; }
	}
	public FooterController Footer {
		get { return m_FooterCtrl; }
	}

	/// <summary>
	/// この前メニュー内のGameObjectの生成
	/// </summary>
	protected override void Awake() {
		base.Awake();

		// Headerのインスタンス化
		GameObject obj = null;
		// Both controllers are created under this object and disabled right away, so nothing shows
		// until a SwitchDisplay call enables them.
		if (m_HeaderCtrl == null) {
			Object prefab = CMNResources.Load("Prefabs/Common/CmnHeader");
			if (prefab != null) {
				obj = CMNUtil.InstantiatePrefub(prefab, "Header", transform);
			}
			if (obj != null) {
				m_HeaderCtrl = obj.GetComponent<HeaderController>();
				m_HeaderCtrl.Disable();
			}
		}

		// Footerのインスタンス化
		if (m_FooterCtrl == null) {
			Object prefab = CMNResources.Load("Prefabs/Common/CmnFooter");
			if (prefab != null) {
				obj = CMNUtil.InstantiatePrefub(prefab, "Footer", transform);
			}
			if (obj != null) {
				m_FooterCtrl = obj.GetComponent<FooterController>();
				m_FooterCtrl.Disable();
			}
		}
	}

	/// <summary>
	/// 編集メニューをアタッチ
	/// </summary>
	/// <param name="parent"></param>
	public static void Attach(Transform parent) {
		// Reparents the singleton under parent, resets its scale to one and moves it to the
		// parent's layer; a null parent leaves it where it is.
		if (parent == null) {
			return;
		}

		if (FrontMenu.instance != null) {
			FrontMenu.instance.transform.parent = parent;
			FrontMenu.instance.transform.localScale = Vector3.one;
			FrontMenu.instance.gameObject.SetLayer(parent.gameObject.layer);
		}
	}

	/// <summary>
	/// 編集メニューをデタッチ
	/// </summary>
	public static void Detach() {
		// Moves the menu back under the __CMNBehaviourGlobal object, with the same scale reset and
		// layer change as Attach.
		if (FrontMenu.instance != null) {
			Transform parent = null;
			GameObject tmpl = GameObject.Find("__CMNBehaviourGlobal");
			if (tmpl != null) {
				parent = tmpl.transform;
			}
			FrontMenu.instance.transform.parent = parent;
			FrontMenu.instance.transform.localScale = Vector3.one;
			FrontMenu.instance.gameObject.SetLayer(tmpl.layer);
		}
	}

	/// <summary>
	/// ヘッダ表示切替
	/// </summary>
	/// <param name="caption"></param>
	/// <param name="userInfo"></param>
	public static void SwitchDisplayHeader(bool caption, bool userInfo = true) {
		// The header object stays enabled if either part is shown; for example, caption false with
		// userInfo true keeps it visible with only the user info.
		bool main = caption || userInfo;
		if (main) {
			FrontMenu.instance.Header.Enable();
		} else {
			FrontMenu.instance.Header.Disable();
		}

		if (caption) {
			FrontMenu.instance.Header.EnableCaption();
		} else {
			FrontMenu.instance.Header.DisableCaption();
		}

		if (userInfo)
		{
			FrontMenu.instance.Header.EnableUserInfo();
			// Every call that finds data missing sends a fresh request, so repeated switches
			// before the response arrives send several requests.
			if (FrontMenu.GetUserParam() == null
				|| FrontMenu.GetFooterBadgeController().GetData() == null) {
				FrontMenu.Instance.RequestFrontMenuInit();
			}
		} else {
			FrontMenu.instance.Header.DisableUserInfo();
		}
	}

	/// <summary>
	/// フッター表示切り替え
	/// </summary>
	/// <param name="menu"></param>
	/// <param name="telop"></param>
	public static void SwitchDisplayFooter(bool menu, bool telop = true) {
		// The footer stays enabled while either menu or telop is shown.
		bool main = menu || telop;
		if (main == true)
		{
			FrontMenu.instance.Footer.Enable();
		}
		else
		{
			FrontMenu.instance.Footer.Disable();
		}

		if (menu) {
			FrontMenu.instance.Footer.EnableMenu();
		} else {
			FrontMenu.instance.Footer.DisableMenu();
		}

		if (telop) {
			FrontMenu.instance.Footer.EnableTelop();
		} else {
			FrontMenu.instance.Footer.DisableTelop();
		}

		// 対戦の一括有効
		FrontMenu.instance.Footer.SetPvPActive();
	}

	/// <summary>
	/// ユーザーパラメータをセットする
	/// </summary>
	/// <param name="_param">Parameter.</param>
	public static void SetUserParam(LantaTec.UserParamData _param) {
		FrontMenu.instance.Header.SetUserParam(_param);
	}

	/// <summary>
	/// ユーザーパラメータを取得する
	/// </summary>
	public static LantaTec.UserParamData GetUserParam() {
		return FrontMenu.instance.Header.GetUserParam();
	}

	/// <summary>
	/// UserInfoController を取得する
	/// </summary>
	public static UserInfoController GetUserParamController() {
		return FrontMenu.instance.Header.GetUserParamController();
	}

	/// <summary>
	/// フッターのバッジ表示制御クラス取得
	/// </summary>
	/// <returns>The footer badge controller.</returns>
	public static FooterBadgeController GetFooterBadgeController() {
		return FrontMenu.instance.Footer.BadgeCtrl;
	}

	private void OnApplicationPause(bool pause) {
		// Scenes listed here get no refresh on resume; a refresh is triggered only by resuming,
		// when pause is false, in any other scene.
		switch (AppScene.ActiveSceneName) {
			case "Title":
			case "Tutorial":
			case "Battle":
			case "Startup":
			case "Result":
				return;
		}

		if (!pause) {
			// サスペンド復帰
			Suspend();
		}
	}

	private void Suspend() {
		StartCoroutine(this.yieldRequestFrontMenuSuspend());
	}

	/// <summary>
	/// フロントメニュー部分の共通初期化リクエスト
	/// </summary>
	public void RequestFrontMenuInit() {
		// Incremented before sending so that RequestWait treats the request as pending; the
		// response handler decrements the counter again.
		m_requestCheck++;
		HttpRequestManager.Request(HttpRequestDefine.FRONTMENU_INIT, null, this.ResponseFrontMenuInit);
	}

	/// <summary>
	/// フロントメニュー部分の共通初期化レスポンス受信
	/// </summary>
	/// <param name="response"></param>
	private void ResponseFrontMenuInit(HttpMsgPackRequest response) {
		// On failure nothing is updated, but the counter is still decremented below, so a failed
		// request still ends the wait.
		if (response.isSuccess) {
			// 正常にレスポンス
			ResponseData_FrontMenuInit data = response.GetResponseData<ResponseData_FrontMenuInit>();
			// ユーザーパラメータの設定
			data.userData.Init();
			// The limited-quest button is updated only while the user info controller is active in
			// the hierarchy; otherwise the header keeps its previous stored flag.
			SetUserParam(data.userData);

			// UserPramController が有効になっていたらイベント関連に関する処理を行う
			if (FrontMenu.GetUserParamController().gameObject.activeInHierarchy) {
				// ヘッダーの開催中バナー
				FrontMenu.Instance.Header.SetLimitedQuestButton(data.limited_quest_enable);
			}

			// フッターの対戦(PvP)バナー
			FrontMenu.Instance.Footer.SetPvPActive(data.competition_enable);
			// バッジ表示
			LantaTec.FooterBadgeData badgeData = new LantaTec.FooterBadgeData();
			// Badge data is rebuilt from the response fields and replaces the footer's badge data
			// in a single SetData call.
			badgeData.quest_new = data.quest_new_enable;
			badgeData.formation_data = data.formation_badge_data;
			badgeData.gacha_data = data.gacha_badge_data;
			badgeData.menu_new = data.menuNewEnable;
			FrontMenu.GetFooterBadgeController().SetData(badgeData);
		}
		m_requestCheck--;
	}

	/// <summary>
	/// Suspendの時の処理.
	/// </summary>
	private IEnumerator yieldRequestFrontMenuSuspend() {
		// Input stays locked from sending the request until every pending front-menu request has
		// answered.
		AppScene scene = SceneBase.Instance as AppScene;
		scene.LockInput();
		m_requestCheck++;
		HttpRequestManager.Request(HttpRequestDefine.FRONTMENU_INIT, null, this.ResponseFrontMenuSuspend);
		yield return StartCoroutine(this.RequestWait());
		scene.UnLockInput();
	}

	/// <summary>
	/// Suspend通常時レスポンス.
	/// </summary>
	/// <param name="response">レスポンス結果.</param>
	private void ResponseFrontMenuSuspend(HttpMsgPackRequest response) {
		// Same handling as ResponseFrontMenuInit, including the counter decrement that ends the
		// suspend coroutine's wait.
		if (response.isSuccess) {
			// 正常にレスポンス
			ResponseData_FrontMenuInit data = response.GetResponseData<ResponseData_FrontMenuInit>();
			// ユーザーパラメータの設定
			data.userData.Init();
			SetUserParam(data.userData);

			// UserPramController が有効になっていたらイベント関連に関する処理を行う
			if (FrontMenu.GetUserParamController().gameObject.activeInHierarchy) {
				// ヘッダーの開催中バナー
				FrontMenu.Instance.Header.SetLimitedQuestButton(data.limited_quest_enable);
			}

			// フッターの対戦(PvP)バナー
			FrontMenu.Instance.Footer.SetPvPActive(data.competition_enable);
			// バッジ表示
			LantaTec.FooterBadgeData badgeData = new LantaTec.FooterBadgeData();
			badgeData.quest_new = data.quest_new_enable;
			badgeData.formation_data = data.formation_badge_data;
			badgeData.gacha_data = data.gacha_badge_data;
			badgeData.menu_new = data.menuNewEnable;
			FrontMenu.GetFooterBadgeController().SetData(badgeData);
		}
		m_requestCheck--;
	}

	public IEnumerator RequestWait() {
		// Polls once per frame and returns at once when no request is pending.
		while (m_requestCheck > 0) {
			yield return 0;
		}
	}
}
