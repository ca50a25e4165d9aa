/*
 * Keeps server-provided feature switches by numeric ID and gates the app menu's external pages on
 * them. RequestSwitchInfo asks the server for the switch list, merges each returned flag into
 * featureFlags, then runs its callback. The Open methods either use the stored flags or refresh
 * them first and act in the callback. An ID the server never sent reads as disabled, and
 * ignoreFlag bypasses the check.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using DrariLia;

public class ZalvanorFeatures : CMNBehaviour<ZalvanorFeatures>
{
#region Constants
	public const string ZalvanorSupportUrl = "http://www.publisher.example/mobile/app_service/service_login.aspx?srv=20161123&T=1";

	public const int FEATURE_ID_SERVICE = 1;
	// SHOW/HIDE the serive page.
	public const int FEATURE_ID_FACEBOOK = 2;
	// SHOW/HIDE the FACEBOOK icon.
	public const int FEATURE_ID_APPSTORE = 3;
	// SHOW/HIDE the "RATE US!" button.
	public const int FEATURE_ID_THIRDPARTYPAYMENT = 4;
	// SHOW/HIDE the the other payment method, 
	public const int FEATURE_ID_INTRODUCTION = 5;
	// SHOW/HIDE the the introduction.
	public const int FEATURE_ID_REDEEM = 6;
	// SHOW/HIDE the "REDEEM!" button.

	// アプリメニューのボタンごとの機能ID
	public enum eFeatureType {
		/// <summary>
		/// Values are feature IDs, so a menu button casts straight to its ID; GMSupport uses the
		/// same ID as FEATURE_ID_FACEBOOK.
		/// </summary>
		LogOut = FEATURE_ID_SERVICE,
		GMSupport = FEATURE_ID_FACEBOOK,
		PromoPage = FEATURE_ID_INTRODUCTION,
		Redeem = FEATURE_ID_REDEEM,
	}
#endregion

#region Private members
	/// <summary>
	/// Maps a feature ID to the raw server flag; any nonzero value means enabled.
	/// </summary>
	readonly Dictionary<int, int> featureFlags = new Dictionary<int, int>();
#endregion

#region Public methods
	public bool IsFeatureEnabled(int featureId)
	{
		int flagValue = 0;
		// TryGetValue leaves flagValue at 0 when the ID is absent, so unknown IDs count as
		// disabled.
		this.featureFlags.TryGetValue(featureId, out flagValue);
		return flagValue != 0;
	}

	public bool IsFeatureEnabled(eFeatureType featureType)
	{
		return IsFeatureEnabled((int)featureType);
	}

	public void RequestSwitchInfo(Action onResponse = null)
	{
		var requestData = new RequestData_SwitchInfo();
		Action<HttpMsgPackRequest> handler = delegate(HttpMsgPackRequest response) {	// 内部コール関数
			if (response.isSuccess) {
				var responseData = response.GetResponseData<ResponseData_SwitchInfo>();
				if (responseData.isSuccess) {
					if (responseData.flags != null) {
						foreach (var flag in responseData.flags) {
							if (flag == null) continue;
							// Flags are overwritten per ID but never removed, so an ID missing
							// from a later response keeps its earlier value.
							this.featureFlags[flag.app_id] = flag.flag;
						}
					} else {
						CMNDebug.LogWarning("Response data 'ResponseData_SwitchInfo' is null.");
					}
				}
			}
			// The callback runs whether or not the request succeeded, so callers act on whatever
			// flags are already stored.
			if (onResponse != null) {
				onResponse();
			}
		};
		HttpRequestManager.Request(HttpRequestDefine.ZALVANOR_SWITCH_INFO, requestData, handler);
	}

	public void OpenZalvanorLogout(bool clearUserData = false)
	{
		// While IsFromAppMenuLogout is set, further calls return at once, so the logout is not
		// started twice.
		if (TitleTopController.IsFromAppMenuLogout) // フラグが立っていたら戻る
			return;
		if (clearUserData) {
			AppSystem.ClearUserData();
		}
		TitleTopController.IsFromAppMenuLogout = true;	//  フラグを立てて
		AppSystem.Instance.ResetRequest();				//  ログインロジックを呼ぶ
		SceneBase.Instance.ChangeScene("Title", null, true, true);
	}

	public void OpenZalvanorSupportPage(bool ignoreFlag = false, bool dontRequest = false)
	{
		if (dontRequest) {
			OpenZalvanorSupportPageCore(ignoreFlag);
		} else {
			// Refreshes the flags first, so the page opens only after the server answers; if the
			// request fails, the stored flags decide.
			this.RequestSwitchInfo(delegate() {
				OpenZalvanorSupportPageCore(ignoreFlag);
			});
		}
	}

	void OpenZalvanorSupportPageCore(bool ignoreFlag)
	{
		if (ignoreFlag || IsFeatureEnabled(FEATURE_ID_SERVICE)) {
			Application.OpenURL(ZalvanorFeatures.ZalvanorSupportUrl);
		}
	}

	public void OpenFacebookPage(bool ignoreFlag = false, bool dontRequest = false)
	{
		if (dontRequest) {
			OpenOpenFacebookPageCore(ignoreFlag);
		} else {
			this.RequestSwitchInfo(delegate() {
				OpenOpenFacebookPageCore(ignoreFlag);
			});
		}
	}

	void OpenOpenFacebookPageCore(bool ignoreFlag)
	{
		if (ignoreFlag || IsFeatureEnabled(FEATURE_ID_FACEBOOK)) {
			Application.OpenURL("https://www.facebook.com/ExampleGamePage/");
		}
	}

	public void OpenIntroductionPage(bool ignoreFlag = false)
	{
		// Unlike the other pages, this one never refreshes the flags and uses only the stored
		// values.
		if (ignoreFlag || IsFeatureEnabled(FEATURE_ID_INTRODUCTION)) {
			Application.OpenURL("http://www.publisher.example/event/GP20161101/people.html#open");
		}
	}

	public bool IsOpenRedeemDialog(bool ignoreFlag = false)
	{
		// Only reports whether the redeem dialog may open; it opens nothing itself.
		return ignoreFlag || IsFeatureEnabled(FEATURE_ID_REDEEM);
	}
#endregion
}
