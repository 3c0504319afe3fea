/*
 * Inventory entry that stores only an item id and a used value and resolves the shared Item
 * through Item.ID on every property access.
 */
using UnityEngine;

[System.Serializable]
public class ItemInv : BaseInv {

    private	int	_itemId;
    private	int	_used;

    //----------------
    //コンストラクタ
    public ItemInv(int itemId = 0, int used = 0) {
        _itemId = itemId;
        _used = used;
    }

    ~ItemInv (){}

    private static ItemInv	_blank;

    /// <summary>
    /// Lazily creates one shared (0, 0) instance; the new modifier hides the base class getBlank
    /// instead of overriding it.
    /// </summary>
    public static new ItemInv getBlank() {
        if (_blank == null) {
            _blank = new ItemInv(0, 0);
        }
        return _blank;
    }

    /// <summary>
    /// Equality is object identity, so two entries with the same item id and used value stay
    /// distinct; the constant hash code stays consistent with that.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (object.ReferenceEquals(this, obj)) {
            return true;
        }

        return false;
    }
    public override int GetHashCode()
    {
        return 0;
    }

    //----------------
    //各値
    public	int	id {
        get {
            return _itemId;
        }
    }

    public	Item item {
        get {
            return Item.ID(_itemId);
        }
    }

    public	int	used {
        get {
            return _used;
        }
    }

    public	int	type {
        get {
            return item.type;
        }
    }

    public	override int rarity {
        get {
            return item.rarity;
        }
    }

    public	override int price {
        get {
            return item.price;
        }
    }

}
