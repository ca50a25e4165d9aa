/*
 * Maps numeric error codes to the dialog to show, as a message and a dialog type. The editor
 * stores a serialized array of code/dialog pairs. After deserialization, OnAfterDeserialize
 * indexes that array into a dictionary by code, and ContainsErrorCode and GetDialogData answer
 * from the dictionary. Before the first deserialization the dictionary is null, and every lookup
 * reports the code as absent.
 */
using System.Collections.Generic;

public class ErrorDialogSetting : CMNScriptableObject<ErrorDialogSetting>, UnityEngine.ISerializationCallbackReceiver
{
	/**
	 * ダイアログの種類
	 */
	public enum EDialogType {
		eClose,				//!< 閉じる(システムを初期化)
		eRetry,				//!< 再試行
		eRetryClose,		//!< 再試行 & 閉じる
		eRetryTitle,		//!< 再試行 & タイトルに戻る

		eMainte,			//!< メンテナンス
		eVersionUp,			//!< バージョンアップ
		eTitle,				//!< タイトルに戻る
		eArena,				//!< アリーナに戻る
		eUnitOver,			//!< 所持上限オーバー
		eDeckCostOver,		//!< 部隊コストオーバー
		eRealMoney,			//!< 実通貨ダイアログに遷移する
		eDisableDialog,		//!< 再試行の他ボタンを出さない
		eLogout,			//!< 認証切れ
	}
	
	/**
	 * ダイアログ表示項目
	 */
	[System.Serializable]
	public class DialogData
	{
		public string message;			//!< メッセージ
		public EDialogType type;		//!< ダイアログタイプ

		public DialogData( string _message, EDialogType _type ) {
			this.message = _message;
			this.type = _type;
		}
	}

	//------------------------------------------------------------.
	/**
	 * データ管理用
	 */
	[System.Serializable]
	public class ErrorDialogSettingData
	{
		public int error_code;				//!< エラーコード
		public DialogData dialog_data;		//!< ダイアログ設定
	}
	/// <summary>
	/// The field is private but serialized through this attribute. The array is what the asset
	/// stores, and the dictionary below is derived from it.
	/// </summary>
	[UnityEngine.SerializeField]
	ErrorDialogSettingData[] m_SerializeData = null;
	
	// デシリアライズしたデータ
	Dictionary<int, ErrorDialogSettingData> m_DictSettingData = null;


	public bool ContainsErrorCode( int _error_code )
	{
		// Before the first deserialization the table does not exist, so every code reads as
		// absent.
		if( this.m_DictSettingData == null ) {
			return false;
		}
		
		return this.m_DictSettingData.ContainsKey( _error_code );
	}
	
	public DialogData GetDialogData( int _error_code )
	{
		if( this.ContainsErrorCode( _error_code ) == true )
		{
			// An unknown code and an entry whose dialog_data is null both give null, so callers
			// must handle a null result.
			return this.m_DictSettingData[ _error_code ] != null ? this.m_DictSettingData[ _error_code ].dialog_data : null;
		}
		
		return null;
	}


	//! シリアライズ時コールバック
	public void OnBeforeSerialize()
	{

	}
	//! デシリアライズ後コールバック
	public void OnAfterDeserialize()
	{
		if( this.m_DictSettingData == null )
		{
			this.m_DictSettingData = new Dictionary<int, ErrorDialogSetting.ErrorDialogSettingData>();
		}
		this.m_DictSettingData.Clear();
		if( this.m_SerializeData != null && this.m_SerializeData.Length > 0 )
		{
			foreach( var serializeData in this.m_SerializeData )
			{
				if( serializeData == null ) {
					continue;
				}
				
				// For a duplicate error code the first entry in array order is kept, and later
				// entries for that code are ignored.
				if( m_DictSettingData.ContainsKey( serializeData.error_code ) == false )
				{
					this.m_DictSettingData.Add( serializeData.error_code, serializeData );
				}
				else
				{
					// キー重複.
				}
			}
		}
	}
}
