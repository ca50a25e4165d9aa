// Stand-in for the Android billing plug-in's product details record.
public class GoogleSkuInfo
{
	public string productId { get; set; }
	public string title { get; set; }
	public string description { get; set; }
	public string price { get; set; }
}
