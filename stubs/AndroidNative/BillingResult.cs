// Stand-in for the Android Native plugin's billing result: whether a billing request succeeded and, for a purchase or consume, the product.
public class BillingResult
{
	/// <summary>
	/// The product a purchase or consume was about.
	/// </summary>
	public class Purchase
	{
		public string SKU;
	}

	public bool isSuccess;
	/// <summary>
	/// The product of a purchase or consume, null for setup and product retrieval.
	/// </summary>
	public Purchase purchase;

	public BillingResult(bool isSuccess, string sku)
	{
		this.isSuccess = isSuccess;
		if (sku != null)
		{
			purchase = new Purchase();
			purchase.SKU = sku;
		}
	}
}
