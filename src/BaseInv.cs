using UnityEngine;

/// <summary>
/// Common base of the persisted inventory entries (ItemInv, EquipInv). Serializable, since
/// BinaryFormatter needs every base class of a saved type marked.
/// </summary>
[System.Serializable]
public abstract class BaseInv {

	public static BaseInv getBlank() {
		return null;
	}

	public abstract int rarity { get; }

	public abstract int price { get; }

}
