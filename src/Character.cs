using UnityEngine;

/// <summary>
/// One party member (Noman, Celis, Lily), saved in Player's character list. It keeps ids and
/// ints only: the equipment it wears is the EquipInv in Player's equipment list whose charaId is
/// this character's id, looked up on every access.
/// </summary>
[System.Serializable]
public abstract class Character {

	protected	int		_id;
	protected	string	_name;
	protected	string	_caption;

	private	int	_level;
	private	int	_exp;		//累計経験値
	private	int	_classType;	//クラス(桁ごとの選択)

	//装備なしのステータス(updateStatusで設定)
	private	int	_hp;
	private	int	_atk;
	private	int	_def;

	//-----------------
	//コンストラクタ
	protected Character(int level, int exp) {
		_level = level;
		_exp = exp;
		_classType = 0;
	}

	/// <summary>
	/// Sets the stats without equipment (hp, atk, def) for the current level from the
	/// character's tables. Runs in the subclass constructor and after each level-up.
	/// </summary>
	public abstract void updateStatus ();

	//-----------------
	//各値
	public	string	name {
		get {
			return _name;
		}
	}
	public	string	caption {
		get {
			return _caption;
		}
	}

	public	int	level {
		get {
			return _level;
		}
	}
	/// <summary>
	/// Cumulative, like CHARA_EXP_TABLE: level n is reached at CHARA_EXP_TABLE[n] points.
	/// </summary>
	public	int	exp {
		get {
			return _exp;
		}
	}

	public	int	classType {
		get {
			return _classType;
		}
		set {
			_classType = value;
		}
	}

	/// <summary>
	/// hp, atk and def read as totals with the worn weapon and accessory; the subclass sets
	/// the value without equipment.
	/// </summary>
	public	int	hp {
		get {
			return _hp + equipHp;
		}
		protected set {
			_hp = value;
		}
	}
	public	int	atk {
		get {
			return _atk + equipAtk;
		}
		protected set {
			_atk = value;
		}
	}
	public	int	def {
		get {
			return _def + equipDef;
		}
		protected set {
			_def = value;
		}
	}

	//装備分
	public	int	equipHp {
		get {
			return weapon.hp + acce.hp;
		}
	}
	public	int	equipAtk {
		get {
			return weapon.atk + acce.atk;
		}
	}
	public	int	equipDef {
		get {
			return weapon.def + acce.def;
		}
	}

	//属性(キャラクター自身は持たないので装備分のみ)
	public	int	fire {
		get {
			return weapon.fire + acce.fire;
		}
	}
	public	int	ice {
		get {
			return weapon.ice + acce.ice;
		}
	}
	public	int	light {
		get {
			return weapon.light + acce.light;
		}
	}
	public	int	dark {
		get {
			return weapon.dark + acce.dark;
		}
	}
	/// <summary>
	/// Neither the characters nor the Equip records carry an infect value, so a character's
	/// attacks get no random spread in BattleManager.normalDamage.
	/// </summary>
	public	int	infect {
		get {
			return 0;
		}
	}

	//-----------------
	//装備
	/// <summary>
	/// Never null: the blank entry (EquipInv.getBlank) when nothing of that type is worn.
	/// </summary>
	public	EquipInv	weapon {
		get {
			return getEquipInv(Const.EQUIP_TYPE_WEAPON);
		}
	}
	public	EquipInv	acce {
		get {
			return getEquipInv(Const.EQUIP_TYPE_ACCE);
		}
	}

	public	EquipInv	getEquipInv(int type) {
		return Player.instance.getCharaEquipInv(_id, type);
	}
	//装着(Player側で保存)
	public	void	setEquipInv(EquipInv eInv) {
		Player.instance.setCharaEquipInv(_id, eInv);
	}
	//取り外し(Player側で保存)
	public	void	setBlankEquipInv(int type) {
		Player.instance.setCharaBlankEquipInv(_id, type);
	}

	//-----------------
	//経験値加算
	/// <summary>
	/// Adds to the cumulative exp and raises the level while the next threshold is reached, up
	/// to CHARA_LEVEL_MAX, then updates the stats. Returns the number of levels gained.
	/// </summary>
	public	int	addExp(int e) {
		_exp += e;

		int levelUp = 0;
		while (_level < Const.CHARA_LEVEL_MAX && _exp >= Const.CHARA_EXP_TABLE[_level + 1]) {
			levelUp++;
			_level++;
		}
		updateStatus();
		return levelUp;
	}

}
