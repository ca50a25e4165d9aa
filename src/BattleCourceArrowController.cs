/*
 * Direction buttons that follow a 3D target on screen. Open stores the target transform and a
 * callback. Each LateUpdate projects the target through the background camera to screen space and
 * back through the UI camera, so the window sits over the target. An arrow button looks up its
 * direction in m_DirectionData, passes it to the callback, and closes the window. A click on the
 * window itself closes it without calling back. Close clears both the target and the callback.
 */
using UnityEngine;

public class BattleCourceArrowController : WindowBase, IWindowController {

	[System.Serializable]
	private class DirectionData
	{
		[DisplayName("ボタンオブジェクト")]
		public GameObject buttonGameObject;
		[DisplayName("方向")]
		public Battle.Direction dir;
	}
	[SerializeField]
    [DisplayName("ボタンと方向の対応データ")]
	private DirectionData[] m_DirectionData = new DirectionData[0];
	
	private Transform	m_TargetTransform;
	private Camera 		m_UICamera;
	private Camera		m_BGCamera;
	
	// callback
	private SelectArrowCallback					m_SelectArrowCallback;
	public delegate void SelectArrowCallback	(Battle.Direction dir);
	//-----------------------------------------------------------------------
	public override void Start()
	{
		base.Start();
		
		DrariLia.SceneBase scene = DrariLia.SceneBase.Instance;
		m_UICamera = scene.UICamera();
		m_BGCamera = scene.BGCamera();
	}

	//-----------------------------------------------------------------------

	public void Enable()
	{
		gameObject.SetActive(true);
	}
	
	public void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// パネルを生成したい位置をセット
	/// </summary>
	public void Open(Transform target, SelectArrowCallback callback)
	{
		// なんか消えてるようです。
		if(null == m_UICamera || null == m_BGCamera)
		{
			// Fetches the cameras here too when either is null, so LateUpdate has both even if
			// Open is reached without them.
			DrariLia.SceneBase scene = DrariLia.SceneBase.Instance;
			m_UICamera = scene.UICamera();
			m_BGCamera = scene.BGCamera();
		}

		m_TargetTransform = target;
		m_SelectArrowCallback = callback;
		base.Open();
	}

	public override void Close (bool deleteEnable = false)
	{
		m_TargetTransform = null;
		m_SelectArrowCallback = null;
		
		base.Close(deleteEnable);
	}

	/// <summary>
	/// フレーム毎更新
	/// </summary>
	private void LateUpdate()
	{
		if(null != m_TargetTransform)
		{
			// 3D->2D->UIスクリーン
			Vector3 pos = m_TargetTransform.transform.position;
			pos = m_BGCamera.WorldToScreenPoint(pos);
			pos = m_UICamera.ScreenToWorldPoint(pos);

			transform.position = pos;
		}
	}

	/// <summary>
	/// ボタン押下時
	/// </summary>
	public void OnClickButtonArrow(GameObject go)
	{
		// Array.Find returns the first entry whose button matches, or null. An unlisted button
		// sends no direction but still closes the window.
		var data = System.Array.Find(m_DirectionData, x => x.buttonGameObject == go);

		// どの方向に行くか通知
		if (null != data && null != m_SelectArrowCallback)
		{
			m_SelectArrowCallback(data.dir);
		}

		// Skips Close while a close is already in progress.
		if (!IsClosing)
		{
			Close();
		}
	}

	// 直進
	void OnClick()
	{
		if (!IsClosing)
		{
			Close();
		}
	}
}
