// Stand-in for Prime31's GooglePurchase, written from this game's calls: productId and
// purchaseState (compared with GooglePurchaseState.Purchased), and the text the game logs.
// Global namespace: the game's callers have no `using Prime31`.
public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased,
	}

	public string productId { get; set; }
	public GooglePurchaseState purchaseState { get; set; }

	public override string ToString()
	{
		return "<GooglePurchase> productId: " + productId + ", purchaseState: " + purchaseState;
	}
}
