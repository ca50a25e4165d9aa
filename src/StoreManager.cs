using System;
using System.Collections.Generic;
using DrariLia;

/// <summary>
/// ストア(課金プラグイン)の窓口
/// AppSystem calls the billing plug-in only through this class.
/// </summary>
public static class StoreManager
{
	private static string m_PublicKey = null;

	/// <summary>
	/// Bought and not yet consumed purchases of the current products, by productId, from the last
	/// query.
	/// </summary>
	private static Dictionary<string, GooglePurchase> m_Purchased = new Dictionary<string, GooglePurchase>();

	/// <summary>
	/// 初期化。 Purchases still owned and not consumed at start are handed to purchasedFunc, so
	/// their receipts can be kept for sending.
	/// </summary>
	public static void Init( string publicKey, Action<object> purchasedFunc )
	{
		m_PublicKey = publicKey;
		GoogleIAB.init( m_PublicKey );
		GoogleIAB.queryPurchases( list => {
			foreach( GooglePurchase p in list ) {
				purchasedFunc( p );
			}
		}, error => CMNDebug.LogWarning( "StoreManager.Init: " + error ) );
	}

	/// <summary>
	/// ストア接続開始。 readyFunc is told whether the billing service is bound.
	/// </summary>
	public static void Begin( Action<bool> readyFunc )
	{
		if( !GoogleIAB.isBound ) {
			GoogleIAB.init( m_PublicKey );
		}
		readyFunc( GoogleIAB.isBound );
	}

	/// <summary>
	/// ストア接続終了
	/// </summary>
	public static void Stop()
	{
		GoogleIAB.unbindService();
		m_Purchased.Clear();
	}

	/// <summary>
	/// 購入。 Returns false when the store cannot be reached, and then no callback runs.
	/// Pending purchases are not reported by this billing plug-in, so deferredFunc is not called.
	/// </summary>
	public static bool Purchase( string productId, Action<object> successFunc, Action<string> cancelledFunc, Action<string, string> failedFunc, Action<object> deferredFunc )
	{
		if( !GoogleIAB.isBound ) {
			return false;
		}
		GoogleIAB.purchaseProduct( productId, p => {
			m_Purchased[ p.productId ] = p;
			successFunc( p );
		}, ( error, response ) => {
			if( response == GoogleIAB.RESULT_USER_CANCELED ) {
				cancelledFunc( error );
			} else {
				failedFunc( productId, error );
			}
		} );
		return true;
	}

	/// <summary>
	/// 未消費の購入の復元。 Without a bound service nothing is restored, and productListFunc
	/// gets false so the shop start still gets its answer.
	/// </summary>
	public static void RestoreTransaction( Action successFunc, Action failedFunc, Action<bool> productListFunc, string[] productIds )
	{
		if( !GoogleIAB.isBound ) {
			productListFunc( false );
			return;
		}
		GoogleIAB.queryPurchases( list => {
			SetPurchased( list, productIds, false );
			successFunc();
		}, error => {
			CMNDebug.LogWarning( "StoreManager.RestoreTransaction: " + error );
			failedFunc();
		} );
	}

	/// <summary>
	/// 商品情報の取得。 Owned purchases of products that are not in productIds are consumed: their
	/// receipts are kept by AppSystem and sent from there.
	/// </summary>
	public static void LoadProductList( Action<bool> func, string[] productIds )
	{
		if( !GoogleIAB.isBound ) {
			func( false );
			return;
		}
		GoogleIAB.queryPurchases( list => {
			SetPurchased( list, productIds, true );
			func( true );
		}, error => {
			CMNDebug.LogWarning( "StoreManager.LoadProductList: " + error );
			func( false );
		} );
	}

	/// <summary>
	/// 未消費の購入 (null when the product has none)
	/// </summary>
	public static object GetPurchasedProduct( string productId )
	{
		GooglePurchase p = null;
		m_Purchased.TryGetValue( productId, out p );
		return p;
	}

	/// <summary>
	/// 消費 (the server has granted the purchase)
	/// </summary>
	public static void RemovePurchasedProduct( object obj )
	{
		GooglePurchase p = obj as GooglePurchase;
		if( p == null ) {
			return;
		}
		GoogleIAB.consumeProduct( p );
		m_Purchased.Remove( p.productId );
	}

	private static void SetPurchased( List<GooglePurchase> list, string[] productIds, bool consumeOthers )
	{
		m_Purchased.Clear();
		foreach( GooglePurchase p in list ) {
			if( productIds != null && Array.IndexOf( productIds, p.productId ) >= 0 ) {
				m_Purchased[ p.productId ] = p;
			} else if( consumeOthers && productIds != null ) {
				GoogleIAB.consumeProduct( p );
			}
		}
	}
}
