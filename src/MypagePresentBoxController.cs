/*
 * Runs the present box window. SetData rebuilds the list adapter from an array of presents,
 * toggles the empty message and the receive-all buttons, stops a playing top voice, and may play a
 * random present voice. Receiving one present or all of them starts a coroutine that sends the
 * mail ids through the scene and waits for the request. The coroutine then redraws the list from
 * the server's present data without a voice and runs UpdateFunc. If any present succeeded, it
 * totals the received amounts by category into a dialog and adds money and soul to the user
 * parameters. m_ReceiveNum carries the requested count from the click to the coroutine.
 */
using UnityEngine;
using System.Collections.Generic;
/* ==========================================================================
 * プレゼントボックス
 * ========================================================================== */
public class MypagePresentBoxController : WindowBase, IWindowController
{
    #region ローカル構造体
    [System.Serializable]
    public struct LabelData
    {
        [DisplayName("Title")] public UILabel Title;
        [DisplayName("AllRecieve")] public UILabel AllRecieve;
        [DisplayName("MessageNoPresent")] public UILabel MessageNoPresent;
        [DisplayName("MessageNoPresentShadow")] public UILabel MessageNoPresentShadow;
    }
    #endregion
	
    #region プロパティ
	#region SerializeField
	[SerializeField, BeginGroup("設定"), DisplayName("アダプタ")] private ListItemAdapter m_Adapter = null;
	[SerializeField, DisplayName("プレゼントがないラベル")] private UILabel m_NothingLabel = null;
	[SerializeField, DisplayName("プレゼントがないラベル(影)")] private UILabel m_NothingShadowLabel = null;
	[SerializeField, EndGroup, DisplayName("一括受取りボタンオブジェ")] private GameObject m_AllObj = null;
	/// <summary>
	/// InitLabel writes fixed texts into these labels on every SetData call.
	/// </summary>
	[DisplayName("Labels")] [SerializeField] private LabelData m_Labels = new LabelData();

	#endregion
	#region メンバ
	/// <summary>
	/// 受け取り機能(ループ)
	/// </summary>
	private System.Action m_UpdateFunc = null;
	/// <summary>
	/// All UIButton components on the receive-all object, looked up once in Init. They are enabled
	/// only when there are presents.
	/// </summary>
	private UIButton[] m_AllButtonList = null;
	private MypageScene m_Mypage = null;
	private bool m_Initialized = false;
	/// <summary>
	/// Created on the first successful receive and reused for later results.
	/// </summary>
	private AppDialog m_ReceiveDialog = null;
	/// <summary>
	/// Number of mail ids in the current request. It is compared with the success count to decide
	/// whether the partial-receive message is kept, and it is reset to 0 when the coroutine ends.
	/// </summary>
	private int m_ReceiveNum = 0;
	
	#endregion
	
	public System.Action UpdateFunc { 
		get {return m_UpdateFunc;}
		set {m_UpdateFunc = value;}
	}

    #endregion

	#region メソッド
	private void InitLabel()
	{
		m_Labels.Title.text = DrariLia.TextData.GetText("Mypage", 30100);
		m_Labels.AllRecieve.text = DrariLia.TextData.GetText("Zalvanor", 900040);
		m_Labels.MessageNoPresent.text = DrariLia.TextData.GetText("Zalvanor", 900039);
		m_Labels.MessageNoPresentShadow.text = DrariLia.TextData.GetText("Zalvanor", 900039);
	}

	/// <summary>
	/// The scene and the button list are cached on the first call only, so the button list reflects
	/// m_AllObj as it was at that time.
	/// </summary>
	private void Init()
	{
		if (m_Initialized == false) {
			m_Mypage = DrariLia.SceneBase.Instance as MypageScene;
			if (m_AllObj != null) {
				m_AllButtonList = m_AllObj.GetComponents<UIButton>();
			}
		}

		m_Initialized = true;
	}
	
	public void Enable()
	{
		base.gameObject.SetActive(true);
	}
	
	public void Disable()
	{
		base.gameObject.SetActive(false);
	}

	public void SetData(LantaTec.PresentBoxData[] _data, bool _playVoice = true)
	{
        // InitLabel runs before the adapter check, so the labels are set even when there is no
        // adapter.
        InitLabel();
        Init();

		if (m_Adapter == null) {
			return;
		}
		
		m_Adapter.Clear();

		// True for null or empty data. In that case the empty labels are shown, the receive-all
		// buttons are disabled, and no list is built.
		bool flag = _data == null || _data.Length <= 0;
		if (m_NothingLabel != null) {
			m_NothingLabel.gameObject.SetActive(flag);
		}
		if (m_NothingShadowLabel != null) {
			m_NothingShadowLabel.gameObject.SetActive(flag);
		}
		
		if (m_AllButtonList != null) {
			foreach (var obj in m_AllButtonList) {
				obj.isEnabled = !flag;
			}
		}
		
		//トップボイスがあれば止める
		if (m_Mypage.m_SceneParam.m_TopVoice != null && m_Mypage.m_SceneParam.m_TopVoice.voice_list != null && m_Mypage.m_SceneParam.m_TopVoice.voice_list.isPlaying) {
			m_Mypage.m_SceneParam.m_TopVoice.voice_list.Stop();
		}
		
		//ボイス
		if (_playVoice && m_Mypage.m_SceneParam.m_PresentVoiceList != null && m_Mypage.m_SceneParam.m_PresentVoiceList.Count > 0) {
			//他のプレゼントボイスがあれば止める
			foreach (var voice_group in m_Mypage.m_SceneParam.m_PresentVoiceList) {
				if (voice_group != null && voice_group.voice_list != null && voice_group.voice_list.isPlaying) {
					voice_group.voice_list.Stop();
				}
			}
			
			// Random.Range with int arguments excludes the upper bound, so index is always a valid
			// position in the list.
			var index = UnityEngine.Random.Range(0, m_Mypage.m_SceneParam.m_PresentVoiceList.Count);
			var voice_list = m_Mypage.m_SceneParam.m_PresentVoiceList[index].voice_list;
			if (voice_list != null) {
				voice_list.Play(CommonCharaVoiceList.EVoiceType.eMypageMail);
			}
		}

		if (flag) {
			//NoDataなのでリストを作らない
			return;
		}
		
		int dataCount = _data.Length;
		var itemData = new MypagePresentBoxItem.Data[dataCount];
		
		for (int ii = 0; ii < dataCount; ++ii) {
			MypagePresentBoxItem.Data item;
			item.onClickFunction = OnClickReceiveButton;
			item.data = _data[ii];
			itemData[ii] = item;
		}
		
		// The scale is forced to 1 while the adapter creates the items and restored afterwards, so
		// the items are built at unit scale whatever the window's scale is at that moment.
		Vector3 vec = base.gameObject.transform.localScale;
		base.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		m_Adapter.Create<MypagePresentBoxItem.Data>(itemData);
		base.gameObject.transform.localScale = vec;
	}
	
	public void OnClickCloseButton()
	{
		this.Close();
	}
	
	public void OnClickReceiveButton(MypagePresentBoxItem _item)
	{
		var item = _item.ItemData;
		var data = item.data;
		
		CMNDebug.Log("MailID:" + data.mail_id);
		
		// Input is locked before the coroutine starts, and the coroutine unlocks it at its end.
		m_Mypage.LockInput();
		int[] idList = {data.mail_id};
		m_ReceiveNum = idList.Length;
		StartCoroutine(yieldReceivePresentRequest(idList));
	}
	
	public void OnClickReceiveAllButton()
	{
		// Collects the mail id of every present the scene holds, in order. With three presents,
		// the request carries three ids and m_ReceiveNum becomes 3.
		var ids = new int[m_Mypage.presentData.Length];
		int index = 0;
		foreach(var data in m_Mypage.presentData) {
			ids[index] = data.mail_id;
			index++;
		}
		m_ReceiveNum = ids.Length;
		StartCoroutine(yieldReceivePresentRequest(ids));
	}
	
	private System.Collections.IEnumerator yieldReceivePresentRequest(int[] _mailIds)
	{
		var scene = DrariLia.SceneBase.Instance as MypageScene;
		scene.LockInput();
		scene.ReceivePresentRequest(_mailIds);
		// Waits for the scene's request to complete before reading the refreshed server data.
		yield return StartCoroutine(m_Mypage.RequestWait());
		//一括受取りのタイミングによっては可能性が無いわけではないので
		SetData(scene.m_ServerData.presentData, false);
		//タブに反映
		if (m_UpdateFunc != null) {
			m_UpdateFunc();
		}

		if (scene.m_ServerData.successPresentData != null &&  scene.m_ServerData.successPresentData.Length > 0)
		{
			string title = DrariLia.TextData.GetText("Mypage", 30101);
			string result = string.Empty;
			string message = DrariLia.TextData.GetText("Mypage", 30102);
			// Totals amounts per category name over the first attachment of each received present.
			// For example, two presents of 100 and 50 in the same category give one entry of 150.
			var Category = new Dictionary<string, int>();
			foreach (var present in scene.m_ServerData.successPresentData) {
				var item = present.attachment[0];
				if (item == null) {continue;}
				var name = AppUtil.GetCategoryName(item.category);
				if (Category.ContainsKey(name) == false) {
					Category.Add(name, item.num);
				} else {
					Category[name] += item.num;
				}
			}

			// Dictionary keys and values enumerate in matching order, so keys[i] pairs with
			// values[i]. Each line reads "name × amount", with a newline between lines but none
			// after the last.
			var keys = new string[Category.Count];
			Category.Keys.CopyTo(keys, 0);
			var values = new int[Category.Count];
			Category.Values.CopyTo(values, 0);
			int cnt = 0;
			
			while (cnt < Category.Count) {
				result += keys[cnt] + " × " + values[cnt];
				if (cnt < Category.Count - 1) {
					result += '\n';
				}
				cnt++;
			}
			
			//全件受け取れたらメッセージは削る
			if (scene.m_ServerData.successPresentData.Length == m_ReceiveNum) {
				message = string.Empty;
			}
			
			var camera = DrariLia.SceneBase.Instance.FrontCamera();
			if (m_ReceiveDialog == null) {
				// The dialog is placed under the front camera's child named Panel when a front
				// camera exists; otherwise null is passed as the parent.
				m_ReceiveDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogWindowYesNo", camera != null ? camera.transform.Find("Panel") : null);
			}
			m_ReceiveDialog.SetData(title, result, message);
			m_ReceiveDialog.SetButtonText(DrariLia.TextData.GetText("System", 10101), DrariLia.TextData.GetText("System", 10102));
			m_ReceiveDialog.Open();
			
			// ↑の後に増やさないと、資金か魂が足りない状況で増えてOver表示になってしまう
			var money = DrariLia.TextData.GetText("Common", 24101);
			var soul = DrariLia.TextData.GetText("Common", 24200);
			var ctrl = FrontMenu.GetUserParamController();
			
			if (Category.ContainsKey(money)) {ctrl.AddMoney(Category[money]);}
			if (Category.ContainsKey(soul)) {ctrl.AddPanzerSoul(Category[soul]);}
		}
		
		// Runs on every path out of the coroutine, including when nothing succeeded, so the next
		// click starts from zero.
		m_ReceiveNum = 0;
		// Clearing the success list stops these results from being read again unless the next
		// request sets it.
		scene.m_ServerData.successPresentData = null;
		scene.UnLockInput();
	}
    #endregion
}
