/*
 * Save data holding purchase receipts keyed by string.
 */
using System.Collections.Generic;
using DrariLia;

/// <summary>
/// 購入情報のSave用クラス
/// </summary>
public class SDPurchase : SaveDataBase
{
	public Dictionary<string, OrderReceipt> restore = new Dictionary<string, OrderReceipt>();
}
