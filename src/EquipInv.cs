using UnityEngine;

/// <summary>
/// One owned piece of equipment, saved in Player's equipment list: either not yet created (the
/// material of an Equip) or crafted, with the bonus stats and extra skills fixed when crafting.
/// Keeps ids and ints only; the Equip record is looked up on every access.
/// </summary>
[System.Serializable]
public class EquipInv : BaseInv {

	private	int		_equipId;
	private	int		_charaId;		//装備中のキャラ(-1:なし)
	private	int		_created;		//EQUIP_NOT_CREATED / EQUIP_CREATED
	private	bool	_equipped;		//一度でも装備されたか

	//作成時のボーナス
	private	int		_hp;
	private	int		_atk;
	private	int		_def;
	private	int		_fire;
	private	int		_ice;
	private	int		_light;
	private	int		_dark;

	//特殊効果(種類と強さ)
	private	int		_exState;
	private	int		_exStatePow;
	private	int		_exElement;
	private	int		_exElementPow;

	//----------------
	//コンストラクタ
	public EquipInv(int equipId = 0, int charaId = Const.CHARA_NONE_ID, int created = 0) {
		_equipId = equipId;
		_charaId = charaId;
		_created = created;
	}

	private static EquipInv	_blank;

	/// <summary>
	/// The shared "nothing" entry (EQUIP_BLANK_ID, worn by no one), returned by Player's look-ups
	/// when nothing matches and listed as the unequip choice.
	/// </summary>
	public static new EquipInv getBlank() {
		if (_blank == null) {
			_blank = new EquipInv(Const.EQUIP_BLANK_ID, Const.CHARA_NONE_ID, Const.EQUIP_NOT_CREATED);
		}
		return _blank;
	}

	//----------------
	//各値
	public	int	equipId {
		get {
			return _equipId;
		}
	}

	public	Equip	equip {
		get {
			return Equip.ID(_equipId);
		}
	}

	/// <summary>
	/// Setting a character (not -1) also marks the entry as equipped once.
	/// </summary>
	public	int	charaId {
		get {
			return _charaId;
		}
		set {
			_charaId = value;
			if (value != Const.CHARA_NONE_ID) {
				_equipped = true;
			}
		}
	}

	public	int	created {
		get {
			return _created;
		}
	}

	public	bool	equipped {
		get {
			return _equipped;
		}
	}

	public	int	type {
		get {
			return equip.type;
		}
	}

	/// <summary>
	/// The Equip name behind the skill prefix, if any: element name, a space if there is one,
	/// state name, a space (the text StatusMain strips to show the bare name).
	/// </summary>
	public	string	name {
		get {
			string prefix = Util.GetExPrefixName(this);
			return (prefix.Length != 0 ? prefix + " " : string.Empty) + equip.name;
		}
	}

	public	override int rarity {
		get {
			return equip.rarity;
		}
	}

	public	override int price {
		get {
			return equip.price;
		}
	}

	//Equipの値＋作成時のボーナス
	public	int	hp		{ get { return equip.hp + _hp; } }
	public	int	atk		{ get { return equip.atk + _atk; } }
	public	int	def		{ get { return equip.def + _def; } }
	public	int	fire	{ get { return equip.fire + _fire; } }
	public	int	ice		{ get { return equip.ice + _ice; } }
	public	int	light	{ get { return equip.light + _light; } }
	public	int	dark	{ get { return equip.dark + _dark; } }

	/// <summary>
	/// Row and column of the EQUIP_EX_STATE_* and EQUIP_EX_ELEMENT_* tables. No skill is kind 0
	/// with power 0, so both stay valid indexes.
	/// </summary>
	public	int	exState			{ get { return _exState; } }
	public	int	exStatePow		{ get { return _exStatePow; } }
	public	int	exElement		{ get { return _exElement; } }
	public	int	exElementPow	{ get { return _exElementPow; } }

	//----------------
	//作成
	/// <summary>
	/// Turns this not-yet-created entry into a crafted item: adds the bonus (the chosen stat
	/// boosts plus the materials' stats) and rolls the extra skills for the craft level.
	/// </summary>
	public	void	compoEquip(int compoLevel, EquipBonus eb, float exBonus, float powBonus) {
		_created = Const.EQUIP_CREATED;

		_hp		+= eb.hp;
		_atk	+= eb.atk;
		_def	+= eb.def;
		_fire	+= eb.fire;
		_ice	+= eb.ice;
		_light	+= eb.light;
		_dark	+= eb.dark;

		rollEx(compoLevel, exBonus, powBonus);
	}

	//再作成
	/// <summary>
	/// Re-rolls the extra skills of a crafted item; the stats stay.
	/// </summary>
	public	void	recompoEquip(int compoLevel, float exBonus, float powBonus) {
		rollEx(compoLevel, exBonus, powBonus);
	}

	/// <summary>
	/// One roll for a state skill and one for an element skill, each of a random kind.
	/// </summary>
	private	void	rollEx(int compoLevel, float exBonus, float powBonus) {
		int pow = CompoManager.instance.rollExPow(compoLevel, exBonus, powBonus);
		if (pow < 0) {
			_exState = Const.EQUIP_EX_STATE_NONE;
			_exStatePow = Const.EQUIP_EX_POW_MIN;
		} else {
			_exState = Random.Range(Const.EQUIP_EX_STATE_NONE + 1, Const.EQUIP_EX_STATE_MAX);
			_exStatePow = pow;
		}

		pow = CompoManager.instance.rollExPow(compoLevel, exBonus, powBonus);
		if (pow < 0) {
			_exElement = Const.EQUIP_EX_ELEMENT_NONE;
			_exElementPow = Const.EQUIP_EX_POW_MIN;
		} else {
			_exElement = Random.Range(Const.EQUIP_EX_ELEMENT_NONE + 1, Const.EQUIP_EX_ELEMENT_MAX);
			_exElementPow = pow;
		}
	}

}
