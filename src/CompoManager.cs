using UnityEngine;

/// <summary>
/// Crafting rules that depend on the craft level: the chances of the extra skills a crafted
/// item gets (Const.COMPO_EX_RANK, one row per craft level, one column per skill power).
/// </summary>
public class CompoManager {

	private static CompoManager __instance = null;

	public static CompoManager instance {
		get {
			if (__instance == null) {
				__instance = new CompoManager();
			}
			return __instance;
		}
	}

	private CompoManager() {}

	//--------------------
	//特殊効果の確率(％)
	/// <summary>
	/// Percent for skill power pow at the player's current craft level. At EQUIP_EX_POW_MIN it
	/// is the chance that a crafted item gets a skill at all, so 0 means crafting gives no
	/// skills (CompoMain then skips the crystal screens).
	/// </summary>
	public int getExPowPercent(int pow) {
		return getExPowPercent(Player.instance.compoLevel, pow);
	}

	public int getExPowPercent(int compoLevel, int pow) {
		return Const.COMPO_EX_RANK[compoLevel, pow];
	}

	//--------------------
	//特殊効果の強さ抽選
	/// <summary>
	/// Rolls one extra skill: returns its power (EQUIP_EX_POW_MIN up to EQUIP_EX_POW_MAX - 1), or
	/// -1 for none. The skill comes with getExPowPercent(EQUIP_EX_POW_MIN) percent times exBonus;
	/// then each higher power is reached from the one below with its own percent times powBonus,
	/// stopping at the first miss. With the rows 25, 50, 25, 15, 5 and no crystals: a skill one
	/// time in four, and half of those go past power 0.
	/// </summary>
	public int rollExPow(int compoLevel, float exBonus, float powBonus) {
		if (!Util.CheckProbabilityHit((int)(getExPowPercent(compoLevel, Const.EQUIP_EX_POW_MIN) * exBonus))) {
			return -1;
		}
		int pow = Const.EQUIP_EX_POW_MIN;
		while (pow + 1 < Const.EQUIP_EX_POW_MAX
			&& Util.CheckProbabilityHit((int)(getExPowPercent(compoLevel, pow + 1) * powBonus))) {
			pow++;
		}
		return pow;
	}

}
