/*
 * A serializable record of one purchase. The default constructor sets all five fields to empty
 * strings so none start null, and the other constructor leaves purchaseToken empty unless one is
 * given.
 */
using System;

[Serializable]
public class OrderReceipt
{
	public string	productId;									//! プロダクトID
	public string	orderId;									//! オーダーID
	public string	receipt;									//! レシート
	public string	signature;									//! 署名
	public string	purchaseToken;								//! 購入トークン

	/// <summary>
	/// デフォルトコンストラクタ
	/// </summary>
	public OrderReceipt()
	{
		productId = string.Empty;
		orderId = string.Empty;
		receipt = string.Empty;
		signature = string.Empty;
		purchaseToken = string.Empty;
	}

	public OrderReceipt(string pro, string order, string rec, string sig, string token = "")
	{
		productId = pro;
		orderId = order;
		receipt = rec;
		signature = sig;
		purchaseToken = token;
	}
}
