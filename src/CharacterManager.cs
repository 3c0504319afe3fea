using UnityEngine;

/// <summary>
/// Holds the battle slot of each character's elementary class (EnemyActor). A slot is the
/// character's index in Player.characters: the warrior is Noman (cover), the mage Celis and the
/// archer Lily.
/// </summary>
public class CharacterManager {

	public enum SLOT_POS {
		WARRIOR_ELEMENTARY	= Const.CHARA_NOMAN_ID,
		MAGE_ELEMENTARY		= Const.CHARA_CELIS_ID,
		ARCHER_ELEMENTARY	= Const.CHARA_LILY_ID,
	}

}
