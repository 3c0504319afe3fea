using UnityEngine;

/// <summary>
/// Holds the character ids the talk screens switch on (ImageTalk). Values are the
/// Const.CHARA_*_ID, which also index Player.characters.
/// </summary>
public class Mimic {

	public enum CharacterID {
		NOMAN	= Const.CHARA_NOMAN_ID,
		CELIS	= Const.CHARA_CELIS_ID,
		LILY	= Const.CHARA_LILY_ID,
	}

}
