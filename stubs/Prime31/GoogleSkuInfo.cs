// Stands in for Prime31's GoogleSkuInfo: a product's store details.
namespace Prime31
{
	public class GoogleSkuInfo
	{
		public string productId;
		public string title;
		public string description;
		public string price;

		public override string ToString()
		{
			return "<GoogleSkuInfo> productId: " + productId + ", price: " + price;
		}
	}
}
