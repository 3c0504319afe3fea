/*
 * Loads one enemy action per id from the "DB - EnemyAction" table on first request and keeps it in
 * a static cache. The blank id is built in code with power, speed and target all 0.
 * Enemy.getAction looks actions up here by the ids in its action columns.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// "DB - EnemyAction" の1行分(敵の行動)。IDごとにキャッシュする。
/// </summary>
public class EnemyAction {

	/// <summary>
	/// 싱글톤
	/// </summary>
	private static Dictionary<int, EnemyAction> __instance = new Dictionary<int, EnemyAction>();
	/// <summary>
	/// The object is added to the dictionary before loading, because loading writes through
	/// __instance[i]. An id with no row is still cached and is not reloaded.
	/// </summary>
	public static EnemyAction ID(int i)
	{
		if(!__instance.ContainsKey(i))
		{
			__instance.Add(i, new EnemyAction());
			__instance[i].loading(i);
			return __instance[i];
		}
		else
			return __instance[i];
	}

	private EnemyAction() {}

	/// <summary>
	/// データ読み込み
	/// </summary>
	public void loading(int i)
	{
		// 行動なし(回数0)
		if(i == Const.ENEMY_ACTION_BLANK_ID)
		{
			// This branch never touches the CSV, so the blank action is available even when the
			// table is missing.
			__instance[i]._id		= Const.ENEMY_ACTION_BLANK_ID;
			__instance[i]._name		= string.Empty;
			__instance[i]._type		= Const.ENEMY_ACTION_TYPE_ATTACK;
			__instance[i]._element	= Const.ENEMY_ACTION_ELEMENT_NONE;
			__instance[i]._pow		= 0;
			__instance[i]._speed	= 0;
			__instance[i]._target	= 0;
		}
		else
		{
			DBcsvData data = CSVManager.instance.GetDBcsvData("DB - EnemyAction");

			// A missing table or row leaves every field at 0 and the name null. A type of 0 and a
			// speed of 0 then follow from those defaults.
			if(data != null && data.ColumnSize > i)
			{
				__instance[i]._id		= data.GetData2Int("id", i);
				__instance[i]._name		= data.GetData("name", i);
				__instance[i]._type		= data.GetData2Int("type", i);
				__instance[i]._element	= data.GetData2Int("element", i);
				__instance[i]._pow		= data.GetData2Int("pow", i);
				__instance[i]._speed	= data.GetData2Int("speed", i);
				__instance[i]._target	= data.GetData2Int("target", i);
			}
		}
	}

	private int		_id;
	private string	_name;
	private int		_type;
	private int		_element;
	private int		_pow;
	private int		_speed;
	private int		_target;

	public	int		id		{ get { return _id; } }
	public	string	name	{ get { return _name; } }
	/// <summary>
	/// Const.ENEMY_ACTION_TYPE_* (0攻撃 1回復 2吸収 3割合 4即死)
	/// </summary>
	public	int		type	{ get { return _type; } }
	/// <summary>
	/// Const.ENEMY_ACTION_ELEMENT_* (0無 1火 2氷 3光 4闇)
	/// </summary>
	public	int		element	{ get { return _element; } }
	/// <summary>
	/// 威力(%)、回復・割合の%、即死の確率(%)
	/// </summary>
	public	int		pow		{ get { return _pow; } }
	/// <summary>
	/// 1ターンの攻撃回数
	/// </summary>
	public	int		speed	{ get { return _speed; } }
	/// <summary>
	/// 対象 0単体 1全体 2自分
	/// </summary>
	public	int		target	{ get { return _target; } }
}
