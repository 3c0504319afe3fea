/*
 * Caches one QuestFloor per index, filled on first request either from the blank constants or from
 * row i of "DB - QuestFloor". The enemy, treasure and event properties pass stored ids to the
 * Enemy, Treasure and QuestFloorEvent lookups on every access, so those objects load lazily too.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class QuestFloor {

	/// <summary>
	/// 싱글톤
	/// </summary>
	private static Dictionary<int, QuestFloor> __instance = new Dictionary<int, QuestFloor>();
	public static QuestFloor ID(int i)
	{
		if(!__instance.ContainsKey(i))
		{
			// Added before loading because loading assigns through __instance[i].
			__instance.Add(i, new QuestFloor());
			__instance[i].loading(i);
			return __instance[i];
		}
		else
			return __instance[i];
	}
	
	/// <summary>
	/// 인벤토리 생성자
	/// </summary>
	public QuestFloor() {}
	
	/// <summary>
	/// 데이터 테이블로 인벤토리에 넣어줌
	/// </summary>
	public void loading(int i)
	{
		
		if(i == Const.QUEST_FLOOR_BLANK_ID)
		{
			__instance[i]._id = Const.QUEST_FLOOR_BLANK_ID;
			__instance[i]._type = 0;
			__instance[i]._name = Const.QUEST_FLOOR_BLANK_NAME;
			__instance[i]._caption = string.Empty;
			// The blank floor has an empty enemy list, so enemyId and enemy need a loaded row with
			// at least one id.
			__instance[i]._enemyIds = new int[0];
			__instance[i]._treasureId = 0;
			__instance[i]._afterEventId = 0;
			__instance[i]._beforeEventId = 0;
			__instance[i]._exp = 0;
			__instance[i]._coin = 0;
		}
		else	
		{
			DBcsvData dBcsvData =  CSVManager.instance.GetDBcsvData("DB - QuestFloor");
			
			// A missing table or row leaves every field at its default, including a null enemy
			// list.
			if(dBcsvData!=null && dBcsvData.ColumnSize > i)
			{
				__instance[i]._id = dBcsvData.GetData2Int("id",i);
				__instance[i]._type = dBcsvData.GetData2Int("type",i);
				__instance[i]._name = dBcsvData.GetData("name",i);
				__instance[i]._caption = dBcsvData.GetData("caption",i);
				// Enemies are '+'-separated, e.g. "5+5+8" gives {5, 5, 8}; repeated ids are kept,
				// one per enemy.
				__instance[i]._enemyIds = Array.ConvertAll<string, int>(dBcsvData.GetData("enemy_id",i).Split('+'), (value) => {return int.Parse(value);});
				__instance[i]._treasureId = dBcsvData.GetData2Int("treasure_id",i);
				__instance[i]._afterEventId = dBcsvData.GetData2Int("after_event_id",i);
				__instance[i]._beforeEventId = dBcsvData.GetData2Int("before_event_id",i);
				__instance[i]._exp = dBcsvData.GetData2Int("exp",i);
				__instance[i]._coin = dBcsvData.GetData2Int("coin",i);
			}
		}
	}
	
	/// <summary>
	/// 인벤토리 프로퍼티
	/// </summary>
	private int _id;
	private int _type;
	private string _name;
	private string _caption;
	private int[] _enemyIds;
	private int _treasureId;
	private int _beforeEventId;		
	private int _afterEventId;
	private int _exp;
	private int _coin;
	
	public int id
	{
		get{return _id;}
	}
	public int type
	{
		get{return _type;}
	}
	public string name
	{
		get{return _name;}
	}
	public string caption
	{
		get{return _caption;}
	}
	public int enemyId
	{
		// Only the first enemy id; enemyIds holds all of them.
		get{return _enemyIds[0];}
	}
	public int[] enemyIds
	{
		get{return _enemyIds;}
	}
	public Enemy enemy
	{
		get{return Enemy.ID(_enemyIds[0]);}
	}
	public Enemy[] enemys
	{
		// Builds a new array on each call, one Enemy per stored id in order.
		get{return Array.ConvertAll<int, Enemy>(_enemyIds, (value) => {return Enemy.ID(value);});}
	}
	
	
	public int treasureId
	{
		get{return _treasureId;}
	}
	public Treasure treasure
	{
		get{return Treasure.ID(_treasureId);}
	}
	public int afterEventId
	{
		get{return _afterEventId;}
	}
	public QuestFloorEvent afterEvent
	{
		get{return QuestFloorEvent.ID(_afterEventId);}
	}
	public int beforeEventId
	{
		get{return _beforeEventId;}
	}
	public QuestFloorEvent beforeEvent
	{
		get{return QuestFloorEvent.ID(_beforeEventId);}
	}
	public int coin
	{
		get{return _coin;}
	}
	public int exp
	{
		get{return _exp;}
	}
}
