/*
 * Shows a toggle that marks a character, panzer or part as protected and sends that state to the
 * server when the user flips it. SetData names the item and the callback, and OnToggleValueChange
 * picks the request by category. A successful response runs the callback with the toggle's value.
 * A failed one flips the toggle back through Value, whose flag keeps that change from sending
 * another request.
 */
using UnityEngine;
using System;


public class ProtectButton : DrariLia.CMNBehaviour
{
	[SerializeField]
	[DisplayName("UIToggle")]
	private UIToggle m_Toggle		= null;
	/// <summary>
	/// Taken from the toggle's own object in Awake. It stays null when the toggle or its
	/// BoxCollider is missing, and ColliderEnabled then ignores sets and reports false.
	/// </summary>
	private BoxCollider m_Collider	= null;
	private Action<bool> m_ChangeFunction	= null;
	/// <summary>
	/// Set in Start, so toggle changes reported before then are ignored.
	/// </summary>
	private bool m_Started			= false;

	// コールバック抑制用
	bool m_CallProgram				= false;

	LantaTec.ItemCategory m_ItemCategory;
	int m_Id							= 0;
	// Use this for initialization
	void Awake () 
	{
		if( m_Toggle != null )
		{
			m_Collider = m_Toggle.GetComponent< BoxCollider >();
		}
	}
	void Start()
	{
		m_Started = true;
	}
	public void Enable()
	{
		gameObject.SetActive(true);
	}
	
	public void Disable()
	{
		gameObject.SetActive(false);
	}
	/// <summary>
	/// Lets the owner replace the callback without changing the item set by SetData.
	/// </summary>
	public Action< bool > ChangeFunction { set { m_ChangeFunction = value; } }
	public bool Value
	{
		set
		{
			if( m_Toggle != null )
			{
				// The flag is raised only when the value really changes, so the change
				// notification that follows consumes it and it does not swallow a later user
				// change.
				if( m_Toggle.value != value )
				{
					m_CallProgram = true;
				}
				m_Toggle.value = value;
			}
		}
		get
		{
			return m_Toggle != null ? m_Toggle.value : false;
		}
	}
	public bool ColliderEnabled
	{
		set
		{
			if( m_Collider != null )
			{
				m_Collider.enabled = value;
			}
		}
		get
		{
			return m_Collider != null ? m_Collider.enabled : false;
		}
	}	
	
	public void SetData( int category, int id, Action< bool > function )
	{
		// The category arrives as an int and must match a LantaTec.ItemCategory value. Any other
		// value makes a toggle change send no request.
		m_ItemCategory	= (LantaTec.ItemCategory)category;
		m_Id			= id;
		m_ChangeFunction= function;
	}
	// Toggle Delegate
	public void OnToggleValueChange()
	{
		// お初期化抑制
		if( !m_Started || m_CallProgram )
		{
			// Clearing here means each programmatic change skips exactly one notification.
			m_CallProgram = false;
			return;
		}
		switch( m_ItemCategory )
		{
		case LantaTec.ItemCategory.eChara:
			// The value sent is the state the toggle already shows. If the request fails the
			// toggle is set back to the previous state, and the callback is not run.
			RequestProtectChara( m_Id, m_Toggle.value );
			break;
		case LantaTec.ItemCategory.eBasePanzer:
		case LantaTec.ItemCategory.ePanzerBody:
			RequestProtectPanzer( m_Id, m_Toggle.value );
			break;
		case LantaTec.ItemCategory.ePartsWeapon:
		case LantaTec.ItemCategory.ePartsArmor:
		case LantaTec.ItemCategory.ePartsDrive:
			RequestProtectParts( m_Id, m_Toggle.value );
			break;
		}
	}
	// ---------------------------------------------------------------------------
	// キャラをプロテクト状態(保護)にするリクエスト
	// ---------------------------------------------------------------------------
	private void RequestProtectChara( int id, bool flag )
	{
		RequestData_FormationProtectChara requestData = new RequestData_FormationProtectChara( id, flag );
		HttpRequestManager.Request( HttpRequestDefine.FORMATION_PROTECT_CHARA, requestData, ResponseProtectChara );
	}
	private void ResponseProtectChara( HttpMsgPackRequest response )
	{
		if( response.isSuccess )
		{
			ResponseData_FormationProtectChara responseData = response.GetResponseData< ResponseData_FormationProtectChara >();
			if( responseData != null && responseData.isSuccess )
			{
				if( m_ChangeFunction != null )
				{
					m_ChangeFunction( m_Toggle.value );
				}
				return;
			}
		}
		// On a transport error or a negative reply the toggle is set back; Value raises the
		// suppression flag, so this revert sends no new request and runs no callback.
		Value = !m_Toggle.value;
	}

	// ---------------------------------------------------------------------------
	// 機体をプロテクト状態(保護)にするリクエスト
	// ---------------------------------------------------------------------------
	private void RequestProtectPanzer( int id, bool flag )
	{
		RequestData_FormationProtectPanzer requestData = new RequestData_FormationProtectPanzer( id, flag );
		HttpRequestManager.Request( HttpRequestDefine.FORMATION_PROTECT_PANZER, requestData, ResponseProtectPanzer );
	}
	/// <summary>
	/// Same handling as the character response, for the panzer request.
	/// </summary>
	private void ResponseProtectPanzer( HttpMsgPackRequest response )
	{
		if( response.isSuccess )
		{
			ResponseData_FormationProtectPanzer responseData = response.GetResponseData< ResponseData_FormationProtectPanzer >();
			if( responseData != null && responseData.isSuccess )
			{
				if( m_ChangeFunction != null )
				{
					m_ChangeFunction( m_Toggle.value );
				}
				return;
			}
		}
		Value = !m_Toggle.value;
	}

	// ---------------------------------------------------------------------------
	// パーツをプロテクト状態(保護)にするリクエスト
	// ---------------------------------------------------------------------------
	private void RequestProtectParts( int id, bool flag )
	{
		RequestData_FormationProtectParts requestData = new RequestData_FormationProtectParts( id, flag );
		HttpRequestManager.Request( HttpRequestDefine.FORMATION_PROTECT_PARTS, requestData, ResponseProtectParts );
	}
	private void ResponseProtectParts( HttpMsgPackRequest response )
	{
		if( response.isSuccess )
		{
			ResponseData_FormationProtectParts responseData = response.GetResponseData< ResponseData_FormationProtectParts >();
			if( responseData != null && responseData.isSuccess )
			{
				if( m_ChangeFunction != null )
				{
					m_ChangeFunction( m_Toggle.value );
				}
				return;
			}
		}
		Value = !m_Toggle.value;
	}


}
