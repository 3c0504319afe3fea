/*
 * Loads one enemy record per id from the "DB - Enemy" table on its first request through ID and
 * keeps it in a static cache for the rest of the run. It also picks the EnemyAction for a battle
 * turn, using BattleManager's turn tests. Id 0 is filled in code without reading the table.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// "DB - Enemy" の1行分(敵のカタログ)。IDごとにキャッシュする。
/// ID 0は空き枠(HP 0)。
/// </summary>
public class Enemy {

	/// <summary>
	/// 싱글톤
	/// </summary>
	private static Dictionary<int, Enemy> __instance = new Dictionary<int, Enemy>();
	/// <summary>
	/// An id is loaded only the first time it is asked for. An id whose load found no row is cached
	/// too, so later calls return the same empty object and do not retry.
	/// </summary>
	public static Enemy ID(int i)
	{
		if(!__instance.ContainsKey(i))
		{
			// The entry must be added before loading runs, because loading writes through
			// __instance[i]. In the other order the indexer would throw.
			__instance.Add(i, new Enemy());
			__instance[i].loading(i);
			return __instance[i];
		}
		else
			return __instance[i];
	}

	private Enemy() {}

	/// <summary>
	/// データ読み込み
	/// </summary>
	public void loading(int i)
	{
		// 空き枠(DungeonBattleManagerの new EnemyActor(i,0,0))
		if(i == 0)
		{
			__instance[i]._id		= 0;
			__instance[i]._type		= Const.ENEMY_TYPE_NORMAL;
			__instance[i]._name		= string.Empty;
			__instance[i]._hp		= 0;
			__instance[i]._atk		= 0;
			__instance[i]._def		= 0;
			__instance[i]._fire		= 0;
			__instance[i]._ice		= 0;
			__instance[i]._light	= 0;
			__instance[i]._dark		= 0;
			__instance[i]._infect	= 0;
			__instance[i]._imageID	= 0;
			__instance[i]._earthHeight	= 0f;
			__instance[i]._action1	= Const.ENEMY_ACTION_BLANK_ID;
			__instance[i]._action2	= Const.ENEMY_ACTION_BLANK_ID;
			__instance[i]._action3	= Const.ENEMY_ACTION_BLANK_ID;
		}
		else
		{
			DBcsvData data = CSVManager.instance.GetDBcsvData("DB - Enemy");

			// Runs only when the table exists and has a row for id i. Otherwise every field keeps
			// its default (0 or null) and the actions are 0, not ENEMY_ACTION_BLANK_ID.
			if(data != null && data.ColumnSize > i)
			{
				__instance[i]._id		= data.GetData2Int("id", i);
				__instance[i]._type		= data.GetData2Int("type", i);
				__instance[i]._name		= data.GetData("name", i);
				__instance[i]._hp		= data.GetData2Int("hp", i);
				__instance[i]._atk		= data.GetData2Int("atk", i);
				__instance[i]._def		= data.GetData2Int("def", i);
				__instance[i]._fire		= data.GetData2Int("fire", i);
				__instance[i]._ice		= data.GetData2Int("ice", i);
				__instance[i]._light	= data.GetData2Int("light", i);
				__instance[i]._dark		= data.GetData2Int("dark", i);
				__instance[i]._infect	= data.GetData2Int("infect", i);
				__instance[i]._imageID	= data.GetData2Int("image_id", i);
				// 正: 地上(その高さに降ろす) 負: 空中
				__instance[i]._earthHeight	= data.GetData2Int("earth_height", i);
				__instance[i]._action1	= data.GetData2Int("action1", i);
				__instance[i]._action2	= data.GetData2Int("action2", i);
				__instance[i]._action3	= data.GetData2Int("action3", i);
			}
		}
	}

	private int		_id;
	private int		_type;
	private string	_name;
	private int		_hp;
	private int		_atk;
	private int		_def;
	private int		_fire;
	private int		_ice;
	private int		_light;
	private int		_dark;
	private int		_infect;
	private int		_action1;	// 通常行動
	private int		_action2;	// 偶数ターン(BattleManager.extraActionTurn)の行動
	private int		_action3;	// ボスの5ターン毎(BattleManager.bossActionTurn)の行動

	/// <summary>
	/// 画像番号(アニメーション "Enemy_{0:D2}_")と地面の高さ。EnemyActorから直接読む。
	/// </summary>
	public	int		_imageID;
	public	float	_earthHeight;

	public	int		id		{ get { return _id; } }
	public	int		type	{ get { return _type; } }
	public	string	name	{ get { return _name; } }
	public	int		hp		{ get { return _hp; } }
	public	int		atk		{ get { return _atk; } }
	public	int		def		{ get { return _def; } }
	public	int		fire	{ get { return _fire; } }
	public	int		ice		{ get { return _ice; } }
	public	int		light	{ get { return _light; } }
	public	int		dark	{ get { return _dark; } }
	public	int		infect	{ get { return _infect; } }

	/// <summary>
	/// そのターンの行動。QUEST_TIMEUP_TURN以降は時間切れの行動、
	/// ボスは5ターン毎に3つ目、偶数ターン(5で割った余り)は2つ目、他は1つ目。
	/// 例: 1ターン目→1つ目 2ターン目→2つ目 5ターン目→ボスは3つ目、ボス以外は2つ目
	/// </summary>
	public EnemyAction getAction(int turn)
	{
		// The order of checks matters. Time-up comes first, so it overrides everything. The boss
		// test comes before the even-turn test, so a boss turn that also passes extraActionTurn
		// uses action3.
		if(turn >= Const.QUEST_TIMEUP_TURN)
		{
			return EnemyAction.ID(Const.ENEMY_TIMEUP_ACTION_ID);
		}
		if(_type == Const.ENEMY_TYPE_BOSS && BattleManager.instance.bossActionTurn(turn))
		{
			return EnemyAction.ID(_action3);
		}
		if(BattleManager.instance.extraActionTurn(turn))
		{
			return EnemyAction.ID(_action2);
		}
		return EnemyAction.ID(_action1);
	}
}
