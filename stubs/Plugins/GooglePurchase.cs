// Stand-in for the Android billing plug-in's purchase record (one bought, not yet consumed product).
public class GooglePurchase
{
	public string orderId { get; set; }
	public string productId { get; set; }
	public string purchaseToken { get; set; }
	public string originalJson { get; set; }
	public string signature { get; set; }
}
