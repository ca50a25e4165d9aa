/*
 * Schedules and cancels Android local notifications, and obtains a push registration id through a
 * native plugin. Every static method works through the single instance that Awake stores in me, so
 * the component must be awake before any of them is called. Local notification ids cycle through
 * 0–99 and are tracked in localData so Clear can cancel them. Clear runs on Awake and whenever the
 * app resumes. RegisterDevice starts a coroutine that asks the plugin to register, then waits up
 * to RegisterTimeout seconds for OnRegisterDevice to report an id.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DrariLia;

/// <summary>
/// プッシュ通知
/// </summary>
public class NoticeManager : MonoBehaviour {
	//--------------------------------------------------------------
	// Consts
	//--------------------------------------------------------------
	public const float RegisterTimeout = 5f;

	//--------------------------------------------------------------
	// ReferenceTypes:
	//--------------------------------------------------------------
	public class PushData{
		public string[] registration_ids;
		public Details data;
		public class Details{
			public string title;
			public string text;
			public string ticker;
			public string bundleid;
		}
	};

	//--------------------------------------------------------------
	// Data
	//--------------------------------------------------------------
	private string registerId;
	private Action<string> onRegisterDevice;
	/// <summary>
	/// The next local notification id to hand out, kept in the range 0–99.
	/// </summary>
	private int localId;
	/// <summary>
	/// True from the start of a registration until OnRegisterDevice runs. It lets late replies be
	/// ignored.
	/// </summary>
	private bool isRegistering;
	private Dictionary<int, object> localData = new Dictionary<int, object>();
	
	/// <summary>
	/// The last component to run Awake becomes the one every static method uses.
	/// </summary>
	private static NoticeManager me = null;
	
	//--------------------------------------------------------------
	// MonoBehaviour
	//--------------------------------------------------------------
	void Awake()
	{
		me = this;
		// me is assigned first because Clear reads me.localData.
		Clear();
	}
	
	void OnApplicationPause(bool pause)
	{
		// Only resuming triggers this, so every notification is withdrawn when the player returns.
		if (!pause) Clear();
	}

	//--------------------------------------------------------------
	// Static
	//--------------------------------------------------------------
	/// <summary>
	/// 現在のRegisterId
	/// </summary>
	public static string RegisterId { get { return me.registerId; } }
	
	/// <summary>
	/// Register済み判定
	/// </summary>
	public static bool IsRegister { get { return RegisterId != null; } }
	
	/// <summary>
	/// ローカル通知を行います
	/// </summary>
	public static int SendLocal(string title, string text, string ticker, float seconds)
	{
		int nextId = me.localId;
		// Example: with localId at 99, this call uses 99 and the next uses 0. The Cancel call
		// below first withdraws any tracked notification holding that id, so the Add that follows
		// meets no duplicate key.
		me.localId = (me.localId + 1) % 100;
		
		// 同一のID通知を全てキャンセル
		Cancel(nextId);
		
		// 通知の設定
		object data = null;
		// The id, texts and delay in seconds are passed straight to the native scheduler.
		using (AndroidJavaClass notify = new AndroidJavaClass("dw.android.plugin.NotificationRegister")) {
			notify.CallStatic ("ScheduleLocalNotification", nextId, title, text, ticker, seconds);
		}
		
		// 通知データ保持
		me.localData.Add(nextId, data);
		
		return nextId;
	}
	
	public static void Cancel(int id)
	{
		// Ids not tracked in localData are ignored, with no native call.
		if (!me.localData.ContainsKey(id)) return;
		using (AndroidJavaClass notify = new AndroidJavaClass("dw.android.plugin.NotificationRegister")) {
			notify.CallStatic ("CancelNotification", id);
		}
		me.localData.Remove(id);
	}
	
	/// <summary>
	/// 通知を全てキャンセル
	/// </summary>
	public static void Clear()
	{
		using (AndroidJavaClass notify = new AndroidJavaClass("dw.android.plugin.NotificationRegister")) {
			// Each tracked id is cancelled individually before the plugin's clear-all call.
			foreach (int id in me.localData.Keys) {
				notify.CallStatic ("CancelNotification", id);
			}
			notify.CallStatic ("ClearAllNotifications");
		}
		me.localData.Clear();
	}

	//--------------------------------------------------------------
	// Static(Android)
	//--------------------------------------------------------------
	/// <summary>
	/// デバイス登録。登録済みの場合は処理を行いません。
	/// </summary>
	/// <param name="senderId">送信者ID</param>
	public static YieldInstruction RegisterDevice(string senderId, Action<string> callback)
	{
		// Once an id has been obtained, the callback gets it at once and this returns null.
		if(IsRegister) { if(callback != null) callback(RegisterId); return null; }
		// A second call while one registration is pending replaces the stored callback.
		me.onRegisterDevice = callback;
		return me.StartCoroutine(me.CoroutineRegisterDevice(senderId));
	}
	
	private IEnumerator CoroutineRegisterDevice(string senderId)
	{
		me.isRegistering = true;
		
		using (AndroidJavaClass gcm = new AndroidJavaClass("dw.android.plugin.NotificationRegister")) {
			// Passes the sender id and this GameObject's name to the plugin before registration
			// starts.
			gcm.CallStatic ("Initialize", senderId, me.gameObject.name);
			gcm.CallStatic ("RegisterDevice");
		}
		
		bool timeout = false;
		// realtimeSinceStartup is unaffected by timeScale, so the 5-second limit holds even when
		// the game is paused. Yielding 0 waits one frame.
		float time = Time.realtimeSinceStartup;
		while (me.isRegistering) {
			if (Time.realtimeSinceStartup - time >= RegisterTimeout) {
				timeout = true;
				break;
			} else {
				yield return 0;
			}
		}
		
		if (timeout) {
			CMNDebug.LogWarning("PushNotification deviceToken not found.");
			// A timeout goes through the same path as a failed registration: the stored id is
			// cleared and the callback receives null.
			OnRegisterDevice(null);
		}
	}
	
	/// <summary>
	/// [Callback] デバイス登録
	/// </summary>
	private void OnRegisterDevice(string registerId)
	{
		// Ignores the call when no registration is pending, such as a reply arriving after the
		// timeout has already reported null.
		if(!me.isRegistering) return;
		if (string.IsNullOrEmpty(registerId)) {
			this.registerId = null;
			// On failure, the stored id is also removed from PlayerPrefs.
			if (PlayerPrefs.HasKey("NoticeRegisterId")) PlayerPrefs.DeleteKey ("NoticeRegisterId");
		} else {
			this.registerId = registerId;
			// A non-empty id is saved to PlayerPrefs, and IsRegister becomes true.
			PlayerPrefs.SetString ("NoticeRegisterId", this.registerId);
			PlayerPrefs.Save();
		}
		me.isRegistering = false;
		// The callback receives the stored id, or null.
		if(onRegisterDevice != null) onRegisterDevice(this.registerId);
	}
}
