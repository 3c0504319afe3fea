// Stand-in for the NGUI inventory example's InvGameItem: one item made from an InvBaseItem
// template. Written from the calls of the copied example scripts (new InvGameItem(id, template),
// quality cast from 0..11, itemLevel).
[System.Serializable]
public class InvGameItem
{
	// Twelve grades; the example scripts pick one by number (0..11).
	public enum Quality
	{
		Broken,
		Poor,
		Worn,
		Plain,
		Sturdy,
		Fine,
		Polished,
		Superior,
		Rare,
		Epic,
		Heroic,
		Legendary,
	}

	public Quality quality = Quality.Plain;
	public int itemLevel = 1;

	InvBaseItem mBaseItem;

	public InvGameItem(int id, InvBaseItem baseItem)
	{
		mBaseItem = baseItem;
	}

	public InvBaseItem baseItem { get { return mBaseItem; } }
}
