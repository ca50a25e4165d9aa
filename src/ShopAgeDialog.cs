/*
 * Runs a two-step yes/no dialog with texts from the Shop table and reports 1 or 0 to the caller's
 * callback. A result of 1 on the first dialog reports 1 at once. Any other result waits on the
 * caller's MonoBehaviour for the close animation, reopens the same dialog with a second message,
 * and reports 1 for a result of 1 and 0 otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopAgeDialog
{
	System.Action<int> m_ResultFunc;
	AppDialog		m_DialogM2			= null;
	MonoBehaviour m_Beh;
	// Use this for initialization
	public ShopAgeDialog()
	{
	}

	public AppDialog CreateAgeDialog( MonoBehaviour beh, AppDialog dialog, System.Action<int> func )
	{
		m_Beh				= beh;
		m_ResultFunc		= func;
		m_DialogM2			= dialog;

		m_DialogM2 = OpenDialogM2( dialog , DrariLia.TextData.GetText( "Shop", 100600 ), DrariLia.TextData.GetText( "Shop", 100610 ), DrariLia.TextData.GetText( "Shop", 100620 ), string.Empty, OnClickButton_PanzerSoul_Age );
		return m_DialogM2;
	}

	private void OnClickButton_PanzerSoul_Age( int result )
	{
		if( result == 1 )
		{
			m_ResultFunc( 1 );
		}
		else
		{
			m_Beh.StartCoroutine( yieldOnClickButton_PanzerSoul_Guardian() );
		}
	}

	public IEnumerator yieldOnClickButton_PanzerSoul_Guardian()
	{
		while( m_DialogM2.CheckCloseAnimation() )
		{
			yield return null;
		}
		// The reopen happens with the shared popup counter raised by one, which is restored right
		// after.
		WindowBase.g_PopupZCount++;
		m_DialogM2 = OpenDialogM2( m_DialogM2, DrariLia.TextData.GetText( "Shop", 100600 ), DrariLia.TextData.GetText( "Shop", 100630 ), string.Empty, string.Empty, OnClickButton_PanzerSoul_Guardian );
		WindowBase.g_PopupZCount--;
	}
	public void OnClickButton_PanzerSoul_Guardian( int result )
	{
		if( result == 1 )
		{
			m_ResultFunc( 1 );
		}
		else
		{
			m_ResultFunc( 0 );
		}
	}

	public AppDialog OpenDialogM2( AppDialog dialog ,string title, string mess1, string mess2 = "", string messNotice = "", System.Action<int> func = null )
	{
		// With no dialog to reuse, a new medium yes/no dialog is made under the UI camera's Panel
		// child, or with no parent if there is no camera.
		if( dialog == null )
		{
			Camera cameraObj = DrariLia.SceneBase.Instance.UICamera();
			dialog							= AppDialog.CreateDialog( AppDialog.EDialogSize.eM , AppDialog.EDialogType.eYesNo , "DialogWindowYesNo", ( cameraObj != null ? cameraObj.transform.Find("Panel") : null ) );
		}
		
		dialog.SetDataNotice( title, mess1, mess2, messNotice , null );
		dialog.ButtonFunction = func;
		dialog.Open();
		return dialog;
	}
}
