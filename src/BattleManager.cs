/*
 * Lazily created singleton holding battle formulas: turn-pattern checks, randomized physical
 * damage with a floor of 1, and an element bonus; creating the instance also caches
 * Player.instance.
 */
using UnityEngine;

public class BattleManager {
	// DamageRecord.m_iType: 0-4 は属性、ABSORB (5) は回復
	public enum ResultType { NORMAL, FIRE, ICE, LIGHT, DARK, ABSORB }
	private static BattleManager __instance = null;
	private static BattleManager getInstance() {
		if (__instance != null) {
			return __instance;
		}
		__instance = new BattleManager();
		_player = Player.instance;
		return __instance;
	}
	private static Player _player;
	public static BattleManager instance { get { return getInstance(); } }
	private	BattleManager() {}
	~BattleManager() {}

	public bool extraActionTurn(int turn) {
		// True when turn%5 is 0, 2 or 4, so turns 5, 7 and 9 are true and 6 and 8 are false.
		return (turn%5)%2==0 ? true : false;
	}

	public bool bossActionTurn(int turn) {
		return (turn%5)==0 ? true : false;
	}
	public int normalDamage(int atk, int def, int infect) {
		// Random.Range(0,infect) yields 0..infect-1, so with atk 100, def 40, infect 20 the
		// multiplier is 0.90..1.09 and the base 80 becomes 72..87.
		int iWork = (int)( ( atk - def *0.5 )*( (100d+(Random.Range(0,infect)-infect*0.5) )*0.01 ));
		return ((iWork>0)? iWork : 1);
	}

	public int elementDamage(int atk, int atkElement, int defElement) {
		// With atk 100, atkElement 30, defElement 10: 100*0.30*0.90 = 27, plus 20 gives 47.
		return ((atkElement>0 && atkElement>defElement)? (int)(atk*atkElement*0.01*((100-defElement)*0.01)) + atkElement - defElement : 0);
	}

	public int[] actionTurn() {
		int[] iCourse;
		iCourse = new int[] {0,1,2,3,-1,-1};
		return iCourse;
	}
}
