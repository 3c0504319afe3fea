// Stand-in for Prime31's GoogleSkuInfo, written from this game's calls: title, price and
// description of a product, and the text the game logs; productId is what the GoogleIAB
// stand-in matches against the ids the game asks for.
// Global namespace: the game's callers have no `using Prime31`.
public class GoogleSkuInfo
{
	public string productId { get; set; }
	public string title { get; set; }
	public string price { get; set; }
	public string description { get; set; }

	public override string ToString()
	{
		return "<GoogleSkuInfo> productId: " + productId + ", title: " + title + ", price: " + price + ", description: " + description;
	}
}
