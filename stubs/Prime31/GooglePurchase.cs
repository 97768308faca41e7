// Stands in for Prime31's GooglePurchase: one purchase as the store reports it.
namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
		public string orderId;
		public string signature;
		public string originalJson;

		public override string ToString()
		{
			return "<GooglePurchase> productId: " + productId + ", orderId: " + orderId;
		}
	}
}
