/*
 * Turns a Google store SKU into a product record whose price is a number built only from the
 * digits in the SKU's price string.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

public class ProductInfo
{
	public string productId { get; private set; }
	public string name { get; private set; }
	public string description { get; private set; }
	public float price { get; private set; }

	public ProductInfo(GoogleSkuInfo sku) {

		// Every non-digit is removed, separators included: "$1.99" becomes 199, and "¥120" becomes
		// 120.
		Regex reg = new Regex("[^\\d]");
		string subPrice = reg.Replace(sku.price, string.Empty);
		float subPriceFloat = float.Parse(subPrice, NumberStyles.Any, CultureInfo.InvariantCulture);
		productId = sku.productId;
		name = sku.title;
		description = sku.description;
		price = subPriceFloat;
	}

	public override string ToString ()
	{
		return productId.ToString () + " Name:" + name + " Price " + price + "\n" + description;	
	}
}
